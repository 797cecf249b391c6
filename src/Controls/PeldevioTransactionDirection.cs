/*
 * Two transaction directions; Incoming holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTransactionDirection
    {
        Incoming,
        Outgoing
    }
}
