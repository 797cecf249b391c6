using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls
{
    partial class PeldevioSummarySurface
    {
        /// <summary>
        /// Builds the summary surface tree. Each part name can be registered only once in
        /// nameScope.
        /// </summary>
        internal static Control BuildTemplate(PeldevioSummarySurface owner, INameScope nameScope)
        {
            var root = new Grid();

            var frame = new Border();
            frame.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            frame.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            frame.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            frame.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            // Padding is kept off the frame and applied to PART_ContentPadding instead, so the
            // accent bars reach the frame's inner edges.
            frame.SetValue(Decorator.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            root.Children.Add(frame);

            // Single-cell grid: the accents and content overlap, and later children draw on top,
            // so content paints over the 4-unit bars.
            var layers = new Grid();
            frame.Child = layers;

            // All four bars show whenever AccentColor is non-null; hiding individual sides has to
            // happen outside this method.
            var accentTop = Register(new Border(), "PART_AccentTop", nameScope);
            // Top and bottom bars stretch the full width and left and right bars the full height,
            // so they overlap in the corners.
            accentTop.SetValue(Layoutable.HeightProperty, 4d, BindingPriority.Template);
            accentTop.Bind(Border.BackgroundProperty, new TemplateBinding(AccentColorProperty));
            accentTop.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            accentTop.Bind(Visual.IsVisibleProperty, new TemplateBinding(AccentColorProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull });
            layers.Children.Add(accentTop);

            var accentBottom = Register(new Border(), "PART_AccentBottom", nameScope);
            accentBottom.SetValue(Layoutable.HeightProperty, 4d, BindingPriority.Template);
            accentBottom.Bind(Border.BackgroundProperty, new TemplateBinding(AccentColorProperty));
            accentBottom.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom, BindingPriority.Template);
            accentBottom.Bind(Visual.IsVisibleProperty, new TemplateBinding(AccentColorProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull });
            layers.Children.Add(accentBottom);

            var accentLeft = Register(new Border(), "PART_AccentLeft", nameScope);
            accentLeft.SetValue(Layoutable.WidthProperty, 4d, BindingPriority.Template);
            accentLeft.Bind(Border.BackgroundProperty, new TemplateBinding(AccentColorProperty));
            accentLeft.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
            accentLeft.Bind(Visual.IsVisibleProperty, new TemplateBinding(AccentColorProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull });
            layers.Children.Add(accentLeft);

            var accentRight = Register(new Border(), "PART_AccentRight", nameScope);
            accentRight.SetValue(Layoutable.WidthProperty, 4d, BindingPriority.Template);
            accentRight.Bind(Border.BackgroundProperty, new TemplateBinding(AccentColorProperty));
            accentRight.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
            accentRight.Bind(Visual.IsVisibleProperty, new TemplateBinding(AccentColorProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull });
            layers.Children.Add(accentRight);

            var contentPadding = Register(new Border(), "PART_ContentPadding", nameScope);
            contentPadding.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            layers.Children.Add(contentPadding);

            var contentRoot = Register(new StackPanel(), "PART_ContentRoot", nameScope);
            contentRoot.SetValue(StackPanel.SpacingProperty, 16d, BindingPriority.Template);
            contentPadding.Child = contentRoot;

            // Header: icon, title/description and actions.
            var header = Register(new StackPanel(), "PART_Header", nameScope);
            // Unlike the footer, the header starts visible, though its icon, title, description
            // and actions start hidden.
            header.SetValue(Visual.IsVisibleProperty, true, BindingPriority.Template);
            header.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
            contentRoot.Children.Add(header);

            // Icon and actions take their natural width and the text column gets the rest, which
            // gives the description a finite width to wrap in.
            var headerGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto")
            };
            headerGrid.SetValue(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);
            header.Children.Add(headerGrid);

            var icon = Register(new ContentPresenter(), "PART_Icon", nameScope);
            icon.Bind(ContentPresenter.ContentProperty, new TemplateBinding(IconProperty));
            icon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            icon.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            headerGrid.Children.Add(icon);

            var headerText = new StackPanel();
            headerText.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            headerText.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);
            headerGrid.Children.Add(headerText);

            var title = Register(new TextBlock(), "PART_Title", nameScope);
            title.Bind(TextBlock.TextProperty, new TemplateBinding(TitleProperty));
            title.SetValue(TextBlock.FontSizeProperty, 18d, BindingPriority.Template);
            title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            // Bound at the default local-value priority, unlike the stat card's Template-priority
            // resource bindings, so a style setter cannot replace this foreground.
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextHeading"));
            title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            headerText.Children.Add(title);

            var description = Register(new TextBlock(), "PART_Description", nameScope);
            description.Bind(TextBlock.TextProperty, new TemplateBinding(DescriptionProperty));
            description.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("PeldevioBrushTextSecondary"));
            description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            headerText.Children.Add(description);

            var actions = Register(new ContentPresenter(), "PART_Actions", nameScope);
            actions.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            actions.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ActionsProperty));
            actions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            actions.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            headerGrid.Children.Add(actions);

            // Body.
            var contentScroll = Register(new ScrollViewer(), "PART_ContentScroll", nameScope);
            // The StackPanel above measures this viewer with unbounded height, so unless
            // ContentMaxHeight is finite the viewer grows to fit the content and never scrolls.
            contentScroll.Bind(Layoutable.MaxHeightProperty, new TemplateBinding(ContentMaxHeightProperty));
            contentScroll.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, BindingPriority.Template);
            // Disabled, not Hidden, so content is measured at the viewport width and text wraps
            // instead of scrolling sideways.
            contentScroll.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled, BindingPriority.Template);
            contentRoot.Children.Add(contentScroll);

            var content = new ContentPresenter();
            content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            contentScroll.Content = content;

            // Footer: divider, last update, source and extra content.
            var footer = Register(new StackPanel(), "PART_Footer", nameScope);
            // Hidden at Template priority along with the divider and FooterContent. The whole
            // footer shows only when a value above Template priority makes it visible.
            footer.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            footer.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
            contentRoot.Children.Add(footer);

            var divider = new Border();
            divider.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
            divider.Bind(Border.BackgroundProperty, divider.GetResourceObservable("PeldevioBrushDivider"));
            divider.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 0, 8), BindingPriority.Template);
            footer.Children.Add(divider);

            var lastUpdated = Register(new TextBlock(), "PART_LastUpdated", nameScope);
            lastUpdated.Bind(TextBlock.TextProperty, new TemplateBinding(LastUpdatedTextProperty));
            lastUpdated.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            lastUpdated.Bind(TextBlock.ForegroundProperty, lastUpdated.GetResourceObservable("PeldevioBrushTextMuted"));
            lastUpdated.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            footer.Children.Add(lastUpdated);

            var source = Register(new TextBlock(), "PART_Source", nameScope);
            source.Bind(TextBlock.TextProperty, new TemplateBinding(SourceTextProperty));
            source.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            source.Bind(TextBlock.ForegroundProperty, source.GetResourceObservable("PeldevioBrushTextMuted"));
            source.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            footer.Children.Add(source);

            var footerContent = new ContentPresenter();
            footerContent.Bind(ContentPresenter.ContentProperty, new TemplateBinding(FooterContentProperty));
            // No visibility binding here; FooterContent shows whenever the footer does.
            footer.Children.Add(footerContent);

            return root;
        }

        /// <summary>
        /// Sets Name and registers the control under the same key so both lookups agree. A null
        /// nameScope throws NullReferenceException here.
        /// </summary>
        private static T Register<T>(T control, string name, INameScope nameScope)
            where T : Control
        {
            control.Name = name;
            nameScope.Register(name, control);
            return control;
        }
    }
}
