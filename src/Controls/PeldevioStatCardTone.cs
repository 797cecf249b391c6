/*
 * Five stat card tones; Accent holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioStatCardTone
    {
        Accent,
        Neutral,
        Success,
        Warning,
        Danger
    }
}
