/*
 * Four authorize behaviors; Hidden holds value 0, so an unset field holds it.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAuthorizeBehavior
    {
        Hidden,
        Disabled,
        ReadOnly,
        Placeholder
    }
}
