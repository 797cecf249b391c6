/*
 * Eleven Vm runtime states, values 0 to 10; Unknown is default, NoVm is 10.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioVmRuntimeState
    {
        Unknown,
        Creating,
        Cloning,
        Running,
        Stopped,
        Suspended,
        Provisioning,
        Ready,
        Error,
        Deleted,
        NoVm,
    }
}
