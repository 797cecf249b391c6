/*
 * Three permission hint intents; Info holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioPermissionHintIntent
    {
        Info,
        Warning,
        Error
    }
}
