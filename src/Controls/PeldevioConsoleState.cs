/*
 * Seven console states; Offline holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioConsoleState
    {
        Offline,
        ResolvingTicket,
        Connecting,
        Connected,
        Disconnected,
        Expired,
        Error
    }
}
