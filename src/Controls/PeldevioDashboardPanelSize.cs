/*
 * Four dashboard panel sizes; Fixed holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioDashboardPanelSize
    {
        Fixed,
        Half,
        Third,
        Fluid
    }
}
