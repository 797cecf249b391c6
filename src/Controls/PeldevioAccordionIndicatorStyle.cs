/*
 * Picks the accordion indicator shape; Chevron holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAccordionIndicatorStyle
    {
        Chevron,
        PlusMinus
    }
}
