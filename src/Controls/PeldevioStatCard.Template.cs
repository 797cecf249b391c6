/*
 * Builds two control templates in code: the visual trees, their template bindings to the templated
 * control, and named parts. BuildTextBorder wraps a centered TextBlock in a Border whose size,
 * background, corner radius and text styling all follow the templated control. BuildStatCard
 * builds a shadowed Border around a four-row grid: a header with icon and title, a large value, a
 * footer with delta and caption, and a content presenter. Each named part is registered in the
 * INameScope taken from the service provider so it can be looked up by name. Theme brushes come
 * from resources through BindResource and follow later changes to those resources.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class CompiledTemplates
{
    internal partial class StatCardTemplates
    {
        public static object BuildTextBorder(IServiceProvider serviceProvider)
        {
            var border = new Border();
            border.Bind(Layoutable.WidthProperty, new TemplateBinding(Layoutable.WidthProperty));
            border.Bind(Layoutable.HeightProperty, new TemplateBinding(Layoutable.HeightProperty));
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var text = new TextBlock();
            border.Child = text;
            // The control's Content becomes the text, and the foreground and font bindings that
            // follow carry styling set on the control down to this TextBlock.
            text.Bind(TextBlock.TextProperty, new TemplateBinding(ContentControl.ContentProperty));
            text.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
            text.Bind(TextBlock.FontFamilyProperty, new TemplateBinding(TemplatedControl.FontFamilyProperty));
            text.Bind(TextBlock.FontSizeProperty, new TemplateBinding(TemplatedControl.FontSizeProperty));
            text.Bind(TextBlock.FontWeightProperty, new TemplateBinding(TemplatedControl.FontWeightProperty));
            // Fixed values use Template priority, the same level as the template bindings, so they
            // act as the template's own defaults rather than local values.
            text.SetValue(TextBlock.LineHeightProperty, 10d, BindingPriority.Template);
            text.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            text.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            text.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center, BindingPriority.Template);
            // With centered alignment, a 1-unit bottom margin shrinks the layout slot at the
            // bottom and moves the text up by half a unit inside the border.
            text.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 1d), BindingPriority.Template);
            return border;
        }

        public static object BuildStatCard(IServiceProvider serviceProvider)
        {
            // The name scope can be null when no provider is passed or it has no INameScope; every
            // Register call below uses the null-conditional operator, so the parts are still
            // built, just not registered.
            var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

            var root = new Border { Name = "PART_Root" };
            nameScope?.Register("PART_Root", root);
            root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            // Two shadow layers are parsed from this string on each template build and set at
            // Template priority instead of being bound, so the control's own properties do not
            // change them.
            root.SetValue(Border.BoxShadowProperty, BoxShadows.Parse("0 2 6 0 #10000000, 0 3 10 0 #0C000000"), BindingPriority.Template);
            root.Bind(InputElement.CursorProperty, new TemplateBinding(InputElement.CursorProperty));

            var grid = new Grid();
            root.Child = grid;
            // All four rows are Auto, so each row is only as tall as its content, with 4 units of
            // RowSpacing between rows.
            grid.RowDefinitions = new RowDefinitions
            {
                new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                new RowDefinition(new GridLength(0d, GridUnitType.Auto))
            };
            grid.SetValue(Grid.RowSpacingProperty, 4d, BindingPriority.Template);

            // The header gets no Grid.Row, so it sits in row 0.
            var header = new StackPanel();
            grid.Children.Add(header);
            header.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            header.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

            var icon = new ContentPresenter { Name = "PART_Icon" };
            header.Children.Add(icon);
            nameScope?.Register("PART_Icon", icon);
            icon.Bind(ContentPresenter.ContentProperty, new TemplateBinding(PeldevioStatCard.IconProperty));
            icon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // Starts hidden, as do the title, value, delta and caption; neither builder sets
            // IsVisible back to true, and a hidden element takes no space in its row.
            icon.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var title = new TextBlock { Name = "PART_Title" };
            header.Children.Add(title);
            nameScope?.Register("PART_Title", title);
            title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioStatCard.TitleProperty));
            title.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            // The foreground comes from a theme resource rather than the control's Foreground, so
            // setting Foreground on the card does not recolor the title.
            BindResource(title, TextBlock.ForegroundProperty, "PeldevioBrushTextSecondary");
            title.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var value = new TextBlock { Name = "PART_Value" };
            grid.Children.Add(value);
            nameScope?.Register("PART_Value", value);
            // Row 1 places the value directly under the header.
            value.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            value.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioStatCard.ValueProperty));
            value.SetValue(TextBlock.FontSizeProperty, 26d, BindingPriority.Template);
            value.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            BindResource(value, TextBlock.ForegroundProperty, "PeldevioBrushTextHeading");
            value.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var footer = new StackPanel();
            grid.Children.Add(footer);
            // The footer takes row 2, between the value and the content presenter.
            footer.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
            footer.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            footer.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

            var delta = new TextBlock { Name = "PART_Delta" };
            footer.Children.Add(delta);
            nameScope?.Register("PART_Delta", delta);
            delta.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioStatCard.DeltaTextProperty));
            delta.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            delta.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            // The delta is drawn with the success brush whatever its text says; this template
            // applies no other tone.
            BindResource(delta, TextBlock.ForegroundProperty, "PeldevioBrushSuccess");
            delta.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var caption = new TextBlock { Name = "PART_Caption" };
            footer.Children.Add(caption);
            nameScope?.Register("PART_Caption", caption);
            caption.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioStatCard.CaptionProperty));
            caption.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            BindResource(caption, TextBlock.ForegroundProperty, "PeldevioBrushTextSecondary");
            caption.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            caption.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var content = new ContentPresenter { Name = "PART_Content" };
            grid.Children.Add(content);
            nameScope?.Register("PART_Content", content);
            content.SetValue(Grid.RowProperty, 3, BindingPriority.Template);
            content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            // Unlike the other parts, the presenter's visibility is bound: the IsNotNull converter
            // shows it only while Content is non-null, so row 3 collapses to zero height when
            // there is no content.
            content.Bind(Visual.IsVisibleProperty, new TemplateBinding(ContentControl.ContentProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull });

            return root;
        }

        /// <summary>
        /// Binds a property to the resource found under key from the target's position in the tree.
        /// The observable emits again when resources change, for example on a theme switch, so the
        /// brush updates without rebuilding the template. Template priority keeps it at the same
        /// level as the other template values.
        /// </summary>
        private static void BindResource(Control target, AvaloniaProperty property, string key)
        {
            target.Bind(property, target.GetResourceObservable(key), BindingPriority.Template);
        }
    }
}
