/*
 * Four approval banner variants; Compact holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioApprovalBannerVariant
    {
        Compact,
        Standard,
        Detailed,
        Inline
    }
}
