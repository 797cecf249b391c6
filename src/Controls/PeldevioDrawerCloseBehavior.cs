/*
 * Three drawer close behaviors; ActiveOnly holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioDrawerCloseBehavior
    {
        ActiveOnly,
        CascadeChildren,
        All
    }
}
