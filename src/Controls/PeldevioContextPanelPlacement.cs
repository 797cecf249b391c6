/*
 * Two context panel sides; Left holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioContextPanelPlacement
    {
        Left,
        Right
    }
}
