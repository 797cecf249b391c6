/*
 * Outcome of a drawer: its id plus either a result object or a canceled flag, built through the
 * Canceled and FromResult factories.
 */
namespace SolleVo.UiKit.Avalonia.Controls;

public sealed class PeldevioDrawerResult
{
    public string? DrawerId { get; init; }
    public object? Result { get; init; }
    public bool IsCanceled { get; init; }

    public static PeldevioDrawerResult Canceled(string? drawerId = null) => new()
    {
        DrawerId = drawerId,
        IsCanceled = true
    };

    public static PeldevioDrawerResult FromResult(object? result, string? drawerId = null) => new()
    {
        DrawerId = drawerId,
        Result = result
    };
}
