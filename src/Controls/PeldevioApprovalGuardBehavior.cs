/*
 * Four approval guard behaviors; Hidden holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioApprovalGuardBehavior
    {
        Hidden,
        Disabled,
        ReadOnly,
        Placeholder
    }
}
