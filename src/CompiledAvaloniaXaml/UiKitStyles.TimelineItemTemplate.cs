/*
 * Builds in code the visual tree for a timeline item's control template. A two-column root grid
 * puts a narrow rail, an icon badge above a thin connector line, on the left, and a vertical stack
 * of title, description, timestamp and content presenter on the right. Each PART_ element is named
 * and registered in the supplied name scope so it can be found by name. Text, icon background and
 * content arrive through template bindings from the templated parent. Brushes come from dynamic
 * resources, so theme changes reach them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml;

public partial class UiKitStyles
{
    /// <summary>
    /// Control template of <see cref="PeldevioTimelineItem"/>: icon badge and connector
    /// on the left, title, description, timestamp and content on the right.
    /// </summary>
    internal static class TimelineItemTemplate
    {
        /// <summary>
        /// Returns the root grid without attaching it anywhere. Fixed values are set at template
        /// priority, so a local value set later on one of these parts takes precedence over them.
        /// Each BeginInit is paired with an EndInit only after that element's children and
        /// properties are in place, so inner elements finish initialising before their parents.
        /// </summary>
        public static Control Build(INameScope nameScope)
        {
            var root = new Grid();
            ((System.ComponentModel.ISupportInitialize)root).BeginInit();
            var columns = new ColumnDefinitions();
            columns.Capacity = 2;
            // The 36 px first column matches the rail width set below, so the rail exactly fills
            // it and the badge and line centre within it.
            columns.Add(new ColumnDefinition(new GridLength(36, GridUnitType.Pixel)));
            columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            root.ColumnDefinitions = columns;
            // Places a 12 px gap between the rail column and the text column.
            root.SetValue(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);
            // The root's minimum height follows the templated item's MinHeight.
            root.Bind(Layoutable.MinHeightProperty, new TemplateBinding(Layoutable.MinHeightProperty));

            var rail = new Grid();
            ((System.ComponentModel.ISupportInitialize)rail).BeginInit();
            root.Children.Add(rail);
            var rows = new RowDefinitions();
            rows.Capacity = 2;
            // The Auto row takes the badge's height. The star row takes whatever height remains,
            // which is what lets the connector stretch down the rest of the item.
            rows.Add(new RowDefinition(new GridLength(0, GridUnitType.Auto)));
            rows.Add(new RowDefinition(new GridLength(1, GridUnitType.Star)));
            rail.RowDefinitions = rows;
            rail.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            rail.SetValue(Layoutable.WidthProperty, 36d, BindingPriority.Template);

            var iconHost = new Border();
            ((System.ComponentModel.ISupportInitialize)iconHost).BeginInit();
            rail.Children.Add(iconHost);
            // The name is both set on the element and registered under the same string in the name
            // scope.
            iconHost.Name = "PART_IconHost";
            nameScope.Register("PART_IconHost", iconHost);
            iconHost.SetValue(Layoutable.WidthProperty, 28d, BindingPriority.Template);
            iconHost.SetValue(Layoutable.HeightProperty, 28d, BindingPriority.Template);
            // A radius of 14 is half the 28 px width and height, which turns the border into a
            // circle.
            iconHost.SetValue(Border.CornerRadiusProperty, new CornerRadius(14), BindingPriority.Template);
            iconHost.Bind(Border.BackgroundProperty, new TemplateBinding(PeldevioTimelineItem.IconBackgroundProperty));
            iconHost.SetValue(Border.BorderThicknessProperty, new Thickness(0), BindingPriority.Template);
            iconHost.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            iconHost.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            // The 2 px top margin lines the badge up with the body, which starts 4 px down.
            iconHost.SetValue(Layoutable.MarginProperty, new Thickness(0, 2, 0, 0), BindingPriority.Template);
            // The badge starts hidden. Nothing in this template makes it visible, so it stays
            // hidden unless its visibility is changed from outside the template.
            iconHost.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var iconText = new TextBlock();
            ((System.ComponentModel.ISupportInitialize)iconText).BeginInit();
            iconHost.Child = iconText;
            iconText.Name = "PART_IconText";
            nameScope.Register("PART_IconText", iconText);
            // The badge text comes from the item's IconText property, drawn in the accent brush at
            // 12 px.
            iconText.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTimelineItem.IconTextProperty));
            iconText.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            iconText.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("PeldevioBrushAccent"));
            iconText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            iconText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            ((System.ComponentModel.ISupportInitialize)iconText).EndInit();
            ((System.ComponentModel.ISupportInitialize)iconHost).EndInit();

            var connector = new Rectangle();
            ((System.ComponentModel.ISupportInitialize)connector).BeginInit();
            rail.Children.Add(connector);
            connector.Name = "PART_Connector";
            nameScope.Register("PART_Connector", connector);
            // Row 1 places the line under the badge, in the star row that takes the leftover
            // height.
            connector.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            connector.SetValue(Layoutable.WidthProperty, 1d, BindingPriority.Template);
            connector.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            connector.Bind(Shape.FillProperty, new DynamicResourceExtension("PeldevioBrushBorder"));
            // The top 2 px leaves a gap under the badge. The -4 bottom margin makes the line run 4
            // px past the rail's bottom edge.
            connector.SetValue(Layoutable.MarginProperty, new Thickness(0, 2, 0, -4), BindingPriority.Template);
            ((System.ComponentModel.ISupportInitialize)connector).EndInit();
            ((System.ComponentModel.ISupportInitialize)rail).EndInit();

            // The body's height, margins included, mainly sets the root's height, because the
            // rail's star row only stretches to fill it.
            var body = new StackPanel();
            ((System.ComponentModel.ISupportInitialize)body).BeginInit();
            root.Children.Add(body);
            body.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            body.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);
            // The 16 px bottom margin spaces consecutive items apart. Because the rail stretches
            // to the full row height, the connector also spans this gap.
            body.SetValue(Layoutable.MarginProperty, new Thickness(0, 4, 0, 16), BindingPriority.Template);

            var title = new TextBlock();
            ((System.ComponentModel.ISupportInitialize)title).BeginInit();
            body.Children.Add(title);
            title.Name = "PART_Title";
            nameScope.Register("PART_Title", title);
            title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTimelineItem.TitleProperty));
            title.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            title.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("PeldevioBrushTextHeading"));
            title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            // Like the badge, the title starts hidden at template priority.
            title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            ((System.ComponentModel.ISupportInitialize)title).EndInit();

            var description = new TextBlock();
            ((System.ComponentModel.ISupportInitialize)description).BeginInit();
            body.Children.Add(description);
            description.Name = "PART_Description";
            nameScope.Register("PART_Description", description);
            description.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTimelineItem.DescriptionProperty));
            description.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            description.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("PeldevioBrushTextSecondary"));
            description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            // The description starts hidden in the same way.
            description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            ((System.ComponentModel.ISupportInitialize)description).EndInit();

            var timestamp = new TextBlock();
            ((System.ComponentModel.ISupportInitialize)timestamp).BeginInit();
            body.Children.Add(timestamp);
            timestamp.Name = "PART_Timestamp";
            nameScope.Register("PART_Timestamp", timestamp);
            timestamp.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTimelineItem.TimestampProperty));
            timestamp.SetValue(TextBlock.FontSizeProperty, 11d, BindingPriority.Template);
            timestamp.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("PeldevioBrushTextMuted"));
            // The timestamp starts hidden in the same way. It does not wrap, unlike the title and
            // description.
            timestamp.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            ((System.ComponentModel.ISupportInitialize)timestamp).EndInit();

            var content = new ContentPresenter();
            ((System.ComponentModel.ISupportInitialize)content).BeginInit();
            body.Children.Add(content);
            content.Name = "PART_Content";
            nameScope.Register("PART_Content", content);
            // Whatever the item's Content holds is shown below the three text lines.
            content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            // Unlike the other parts, visibility here is bound rather than fixed. The IsNotNull
            // converter shows the presenter only while Content is non-null, so an item with null
            // content leaves no space for it.
            content.Bind(Visual.IsVisibleProperty, new TemplateBinding(ContentControl.ContentProperty) { Converter = Avalonia.Data.Converters.ObjectConverters.IsNotNull });
            ((System.ComponentModel.ISupportInitialize)content).EndInit();
            ((System.ComponentModel.ISupportInitialize)body).EndInit();

            ((System.ComponentModel.ISupportInitialize)root).EndInit();
            return root;
        }
    }
}
