/*
 * Five compliance statuses; Passed holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioComplianceStatus
    {
        Passed,
        Failed,
        Warning,
        Pending,
        Skipped
    }
}
