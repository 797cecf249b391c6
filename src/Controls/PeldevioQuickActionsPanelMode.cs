/*
 * Four quick actions panel modes; CardGrid holds value 0, so it is default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioQuickActionsPanelMode
    {
        CardGrid,
        Horizontal,
        Vertical,
        IconOnly
    }
}
