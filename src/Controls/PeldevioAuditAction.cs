/*
 * Ten audit actions with values 0 to 9; Created, at 0, is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAuditAction
    {
        Created,
        Updated,
        Deleted,
        Approved,
        Rejected,
        Viewed,
        Exported,
        Restored,
        Locked,
        Unlocked
    }
}
