/*
 * Four Vm action display modes; IconsOnly holds value 0, so it is default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioVmActionDisplayMode
    {
        IconsOnly,
        IconsAndLabels,
        LabelsOnly,
        Adaptive,
    }
}
