/*
 * Forwards each call unchanged to the PeldevioDrawerStack given to the constructor and keeps no
 * state of its own. Opening, closing with a result, closing children and closing all therefore
 * behave exactly as the stack implements them.
 */
using System.Collections;
using System.Threading.Tasks;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioDrawerService
{
    public PeldevioDrawerService(PeldevioDrawerStack stack)
    {
        Stack = stack;
    }

    public PeldevioDrawerStack Stack { get; }

    public Task<PeldevioDrawerResult> OpenAsync(PeldevioDrawerRequest request)
    {
        return Stack.OpenAsync(request);
    }

    /// <summary>
    /// Typed variant; how the result becomes TResult is left to the stack.
    /// </summary>
    public Task<TResult> OpenAsync<TResult>(PeldevioDrawerRequest request)
    {
        return Stack.OpenAsync<TResult>(request);
    }

    public Task<bool> CloseActiveAsync()
    {
        return Stack.CloseActiveAsync();
    }

    public Task<bool> CloseWithResultAsync(object? result)
    {
        return Stack.CloseWithResultAsync(result);
    }

    public Task CloseChildrenOfAsync(string drawerId)
    {
        return Stack.CloseChildrenOfAsync(drawerId);
    }

    public Task CloseAllAsync()
    {
        return Stack.CloseAllAsync();
    }
}
