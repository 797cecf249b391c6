/*
 * Five transaction statuses; Completed, not Pending, holds value 0 and is default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTransactionStatus
    {
        Completed,
        Pending,
        Failed,
        Cancelled,
        Processing
    }
}
