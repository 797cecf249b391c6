/*
 * Five attachment panel variants; List holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAttachmentPanelVariant
    {
        List,
        Card,
        Compact,
        DropZone,
        ReadOnly
    }
}
