/*
 * Builds in code the visual tree for the audit panel: a bordered vertical stack holding a header,
 * the item list, an empty-state line and a footer. Each text part gets its text from the panel
 * through template bindings and its colour from a named resource. The header, title, description,
 * empty text and footer are registered by name and start hidden, and nothing in this builder ever
 * makes them visible. Create wraps Build in a template that is applied to PeldevioAuditPanel
 * instances.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using SolleVo.UiKit.Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Styles.Components
{
    /// <summary>
    /// Control template for PeldevioAuditPanel.
    /// </summary>
    public static class PeldevioAuditPanelTemplate
    {
        /// <summary>
        /// Build runs for each panel the template is applied to, so every panel gets its own tree
        /// and its own name scope entries.
        /// </summary>
        public static IControlTemplate Create() =>
            new FuncControlTemplate<PeldevioAuditPanel>(Build);

        private static Control Build(PeldevioAuditPanel panel, INameScope scope)
        {
            var border = new Border();
            // These four template bindings pass the panel's own Background, BorderBrush,
            // BorderThickness and CornerRadius to the outer border, so setting them on the panel
            // restyles the frame.
            border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

            var root = new StackPanel();
            // Spacing is set at template priority rather than as a local value, so it stays a
            // template default instead of a fixed local setting.
            root.SetValue(StackPanel.SpacingProperty, 12d, BindingPriority.Template);
            border.Child = root;

            // Header
            var header = new StackPanel { Name = "PART_Header" };
            // Registering under the PART_ name lets the part be found through the template's name
            // scope; the Name property alone does not add it there.
            scope.Register("PART_Header", header);
            header.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);
            // The actions presenter sits inside this header, so while the header is hidden any
            // HeaderActions content is hidden with it.
            header.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            root.Children.Add(header);

            // The star column gives the title and description all remaining width, and the Auto
            // column sizes to the actions content, keeping the actions at the right edge.
            var headerGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
            header.Children.Add(headerGrid);

            var textStack = new StackPanel();
            textStack.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);
            headerGrid.Children.Add(textStack);

            var title = new TextBlock { Name = "PART_Title" };
            scope.Register("PART_Title", title);
            title[!TextBlock.TextProperty] = new TemplateBinding(PeldevioAuditPanel.TitleProperty);
            title.SetValue(TextBlock.FontSizeProperty, 16d, BindingPriority.Template);
            title.SetValue(TextBlock.FontWeightProperty, FontWeight.Bold, BindingPriority.Template);
            // The resource observable follows the PeldevioBrushTextHeading key, so the foreground
            // updates whenever that resource changes, for example on a theme switch.
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextHeading"), BindingPriority.Template);
            title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            textStack.Children.Add(title);

            var description = new TextBlock { Name = "PART_Description" };
            scope.Register("PART_Description", description);
            description[!TextBlock.TextProperty] = new TemplateBinding(PeldevioAuditPanel.DescriptionProperty);
            description.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("PeldevioBrushTextMuted"), BindingPriority.Template);
            // Wrapping lets a long description grow downward inside the star column instead of
            // pushing the actions column aside.
            description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            textStack.Children.Add(description);

            var actions = new ContentPresenter();
            // HeaderActions is typed object, so the presenter can show either a control or plain
            // data through its content handling.
            actions[!ContentPresenter.ContentProperty] = new TemplateBinding(PeldevioAuditPanel.HeaderActionsProperty);
            actions.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            actions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            headerGrid.Children.Add(actions);

            // Items
            root.Children.Add(new ItemsPresenter());

            // Empty state
            var emptyText = new TextBlock { Name = "PART_EmptyText" };
            // The children are added in display order: header, then the item list, then this
            // empty-state line, then the footer.
            scope.Register("PART_EmptyText", emptyText);
            emptyText[!TextBlock.TextProperty] = new TemplateBinding(PeldevioAuditPanel.EmptyTextProperty);
            emptyText.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            emptyText.Bind(TextBlock.ForegroundProperty, emptyText.GetResourceObservable("PeldevioBrushTextDisabled"), BindingPriority.Template);
            emptyText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            // The 24-unit top and bottom margin gives the empty message vertical room in the space
            // the items would otherwise fill.
            emptyText.SetValue(Layoutable.MarginProperty, new Thickness(0d, 24d, 0d, 24d), BindingPriority.Template);
            emptyText.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            root.Children.Add(emptyText);

            // Footer
            var footerText = new TextBlock { Name = "PART_FooterText" };
            scope.Register("PART_FooterText", footerText);
            footerText[!TextBlock.TextProperty] = new TemplateBinding(PeldevioAuditPanel.FooterTextProperty);
            footerText.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            footerText.Bind(TextBlock.ForegroundProperty, footerText.GetResourceObservable("PeldevioBrushTextDisabled"), BindingPriority.Template);
            // Right alignment places the footer text at the trailing edge under the items.
            footerText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
            footerText.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            root.Children.Add(footerText);

            // The border is the root of the tree, so the panel's own border and background wrap
            // everything else.
            return border;
        }
    }
}
