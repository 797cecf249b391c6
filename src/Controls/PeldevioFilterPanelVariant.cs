/*
 * Three filter panel variants; the member named Default also holds value 0.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioFilterPanelVariant
    {
        Default,
        Compact,
        Dense
    }
}
