/*
 * Nine attachment statuses with values 0 to 8; None, at 0, is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAttachmentStatus
    {
        None,
        Pending,
        Uploading,
        Uploaded,
        PendingValidation,
        Validated,
        Rejected,
        Error,
        Locked
    }
}
