/*
 * Four ribbon display modes; Classic is 0 and the default, Auto is 3.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioRibbonDisplayMode
    {
        Classic,
        SingleLine,
        TabsOnly,
        Auto
    }
}
