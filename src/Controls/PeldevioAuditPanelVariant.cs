/*
 * Three audit panel variants; Timeline holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAuditPanelVariant
    {
        Timeline,
        List,
        Compact
    }
}
