/*
 * Five summary surface variants; the member named Default also holds value 0.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioSummarySurfaceVariant
    {
        Default,
        Elevated,
        Outlined,
        Subtle,
        Dashboard
    }
}
