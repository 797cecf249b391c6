/*
 * Three validation severities, most severe first; Error holds value 0, the default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioValidationErrorSeverity
    {
        Error,
        Warning,
        Info
    }
}
