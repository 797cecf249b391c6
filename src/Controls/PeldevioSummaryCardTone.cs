/*
 * Five summary card tones; Accent holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioSummaryCardTone
    {
        Accent,
        Neutral,
        Success,
        Warning,
        Danger
    }
}
