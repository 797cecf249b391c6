/*
 * Four easing curves for accordion motion; an unset field holds Linear, value 0.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioAccordionMotionEasing
    {
        Linear,
        SineOut,
        CubicOut,
        CubicInOut
    }
}
