/*
 * Three ribbon button sizes, smallest first; Small holds value 0, the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioRibbonButtonSize
    {
        Small,
        Medium,
        Large
    }
}
