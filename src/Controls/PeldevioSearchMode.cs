/*
 * Three search modes; Manual holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioSearchMode
    {
        Manual,
        Auto,
        Debounced
    }
}
