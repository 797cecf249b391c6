/*
 * Four split collapse behaviors; None holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioSplitCollapseBehavior
    {
        None,
        CollapsePrimary,
        CollapseSecondary,
        CollapseBoth
    }
}
