/*
 * Six operational tray statuses; Pending holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioOperationalTrayStatus
    {
        Pending,
        InProgress,
        Completed,
        Rejected,
        OnHold,
        Cancelled
    }
}
