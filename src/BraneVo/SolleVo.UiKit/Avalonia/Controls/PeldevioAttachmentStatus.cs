namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAttachmentStatus
    {
        None,
        Uploading,
        Uploaded,
        PendingValidation,
        Validated,
        Rejected,
        Error,
        Locked
    }
}
