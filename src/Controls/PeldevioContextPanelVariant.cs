/*
 * Three context panel variants; Inline holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioContextPanelVariant
    {
        Inline,
        Sidebar,
        Overlay
    }
}
