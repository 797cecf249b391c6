/*
 * Three tree selection modes; None holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTreeSelectionMode
    {
        None,
        Single,
        Multiple
    }
}
