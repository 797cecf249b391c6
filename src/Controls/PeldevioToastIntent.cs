/*
 * Four toast intents; Info holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioToastIntent
    {
        Info,
        Success,
        Warning,
        Error
    }
}
