/*
 * Three ribbon visibility modes; AlwaysShow holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioRibbonVisibilityMode
    {
        AlwaysShow,
        TabsOnly,
        AutoHide,
    }
}
