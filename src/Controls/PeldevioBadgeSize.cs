/*
 * Three badge sizes, smallest first; Small holds value 0 and is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioBadgeSize
    {
        Small,
        Medium,
        Large
    }
}
