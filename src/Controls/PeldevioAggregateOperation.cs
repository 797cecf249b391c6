/*
 * Five aggregate operations; Sum holds value 0, so an unset operation means Sum.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>
    /// Aggregate operation.
    /// </summary>
    public enum PeldevioAggregateOperation
    {
        Sum,
        Average,
        Max,
        Min,
        Count
    }
}
