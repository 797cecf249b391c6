/*
 * Three tree check modes; None holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTreeCheckMode
    {
        None,
        Checkbox,
        RadioLike
    }
}
