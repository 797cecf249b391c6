/*
 * Four toast corners; TopRight holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioToastPosition
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }
}
