/*
 * Five search panel variants; Inline holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioSearchPanelVariant
    {
        Inline,
        Panel,
        Dialog,
        Lookup,
        Compact
    }
}
