/*
 * Four Vm card roles; Instructor holds value 0, so it is the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioVmCardRole
    {
        Instructor,
        Participant,
        Student,
        ReadOnly
    }
}
