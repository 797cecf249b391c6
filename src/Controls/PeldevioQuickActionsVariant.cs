/*
 * Four quick actions variants; CardGrid holds value 0 here too, the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioQuickActionsVariant
    {
        CardGrid,
        CompactBar,
        CommandList,
        IconOnly
    }
}
