/*
 * Names two accordion indicator sides; Left holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAccordionIndicatorPlacement
    {
        Left,
        Right
    }
}
