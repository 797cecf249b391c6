/*
 * Three summary surface densities, roomiest first; Comfortable holds value 0, the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioSummarySurfaceDensity
    {
        Comfortable,
        Medium,
        Compact
    }
}
