/*
 * Three filter panel placements; Left holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioFilterPanelPlacement
    {
        Left,
        Right,
        Top
    }
}
