/*
 * Three ribbon group sizes; Auto holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioRibbonGroupSize
    {
        Auto,
        Compact,
        Classic
    }
}
