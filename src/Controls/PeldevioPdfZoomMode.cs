/*
 * Four PDF zoom modes; FitWidth holds value 0 and is default, Custom is 3.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioPdfZoomMode
    {
        FitWidth,
        FitHeight,
        FitBoth,
        Custom
    }
}
