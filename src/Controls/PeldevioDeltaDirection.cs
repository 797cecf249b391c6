/*
 * Four delta directions; None, value 0, is the default and differs from Stable.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioDeltaDirection
    {
        None,
        Up,
        Down,
        Stable
    }
}
