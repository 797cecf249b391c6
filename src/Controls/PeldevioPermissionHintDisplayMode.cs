/*
 * Three permission hint display modes; Badge holds value 0, so it is default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioPermissionHintDisplayMode
    {
        Badge,
        Inline,
        IconOnly
    }
}
