/*
 * Six tones; Neutral holds value 0, so an unset tone is Neutral.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTone
    {
        Neutral,
        Primary,
        Success,
        Warning,
        Danger,
        Info
    }
}
