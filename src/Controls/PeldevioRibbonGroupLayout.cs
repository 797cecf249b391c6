/*
 * Five ribbon group layouts; Auto holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioRibbonGroupLayout
    {
        Auto,
        LargeButtons,
        SmallStack,
        Mixed,
        CompactRow
    }
}
