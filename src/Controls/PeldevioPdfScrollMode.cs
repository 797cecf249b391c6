/*
 * Three PDF scroll modes; SinglePage holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioPdfScrollMode
    {
        SinglePage,
        Continuous,
        TwoUp
    }
}
