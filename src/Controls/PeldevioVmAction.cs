/*
 * Ten Vm actions with values 0 to 9; Start is default, Minimize is 9.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioVmAction
    {
        Start,
        Stop,
        Restart,
        Resize,
        Console,
        Clone,
        MarkReady,
        Delete,
        Maximize,
        Minimize,
    }
}
