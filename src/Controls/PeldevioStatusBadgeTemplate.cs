/*
 * Builds the badge's control template in code: a Border that follows the badge's background,
 * corner radius, padding and minimum height, wrapping a centered TextBlock that shows the badge's
 * Text with its font size, weight and foreground. Template bindings keep these parts in step with
 * the badge after the template is applied.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;

namespace SolleVo.UiKit.Avalonia.Controls;

public static class PeldevioStatusBadgeTemplate
{
    #region Method
    public static IControlTemplate Build()
    {
        return new FuncControlTemplate<PeldevioStatusBadge>((badge, scope) =>
        {
            var border = new Border();
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            border.Bind(Border.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            border.Bind(Layoutable.MinHeightProperty, new TemplateBinding(Layoutable.MinHeightProperty));

            var text = new TextBlock();
            border.Child = text;
            // Binds to the badge's own Text, so the shown string is the value after any "chip-"
            // prefix has been removed.
            text.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioStatusBadge.TextProperty));
            text.Bind(TextBlock.FontSizeProperty, new TemplateBinding(TemplatedControl.FontSizeProperty));
            text.Bind(TextBlock.FontWeightProperty, new TemplateBinding(TemplatedControl.FontWeightProperty));
            text.Bind(TextBlock.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty));
            text.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            text.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

            return border;
        });
    }
    #endregion
}
