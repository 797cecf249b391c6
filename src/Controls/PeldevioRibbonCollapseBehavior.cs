/*
 * Four ribbon collapse behaviors; Never holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioRibbonCollapseBehavior
    {
        Never,
        ToCompact,
        ToIconOnly,
        ToOverflow
    }
}
