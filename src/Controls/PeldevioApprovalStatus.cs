/*
 * Eight approval statuses with implicit values 0 to 7; Draft is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioApprovalStatus
    {
        Draft,
        Pending,
        Approved,
        Rejected,
        Observed,
        Cancelled,
        Expired,
        Locked
    }
}
