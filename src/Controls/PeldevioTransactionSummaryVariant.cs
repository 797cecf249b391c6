/*
 * Six transaction summary variants; OperationSummary holds value 0, so it is default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTransactionSummaryVariant
    {
        OperationSummary,
        MovementList,
        Confirmation,
        Receipt,
        Audit,
        Compact
    }
}
