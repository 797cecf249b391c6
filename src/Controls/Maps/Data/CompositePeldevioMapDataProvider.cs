/*
 * Tries a fixed list of map data providers in order and takes the first usable answer, so several
 * sources can sit behind one provider. World loading returns the first success and rethrows the
 * last failure only when every provider failed. Region loading skips both failures and null
 * results. Country lists are the union of what each extended provider reports.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SolleVo.UiKit.Avalonia.Controls.Maps.Data;

public sealed class CompositePeldevioMapDataProvider : IPeldevioMapDataProviderEx
{
    private readonly IPeldevioMapDataProvider[] _providers;

    /// <summary>
    /// A null array throws, but an empty one is accepted; with no providers, LoadWorldAsync then
    /// throws InvalidOperationException.
    /// </summary>
    public CompositePeldevioMapDataProvider(params IPeldevioMapDataProvider[] providers)
    {
        _providers = providers ?? throw new ArgumentNullException(nameof(providers));
    }

    public async Task<PeldevioMapData> LoadWorldAsync()
    {
        Exception? lastException = null;

        foreach (var provider in _providers)
        {
            try
            {
                return await provider.LoadWorldAsync();
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
        }

        throw lastException ?? new InvalidOperationException("No hay proveedores registrados.");
    }

    public async Task<PeldevioMapData?> LoadCountryRegionsAsync(string countryCode, PeldevioMapRegionLevel level)
    {
        Exception? last = null;

        foreach (var provider in _providers)
        {
            try
            {
                var result = await provider.LoadCountryRegionsAsync(countryCode, level);
                if (result != null)
                    return result;
            }
            catch (Exception ex)
            {
                last = ex;
            }
        }

        // With several providers a failure counts as "not found" and the method returns null; with
        // exactly one provider its error is rethrown instead.
        if (last != null && _providers.Length == 1)
            throw last;

        return null;
    }

    public IReadOnlySet<string> GetAvailableCountries(PeldevioMapRegionLevel level)
    {
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var provider in _providers)
        {
            try
            {
                if (provider is IPeldevioMapDataProviderEx ex)
                    result.UnionWith(ex.GetAvailableCountries(level));
            }
            catch
            {
                // proveedor opcional / no soporta enumeración
            }
        }

        return result;
    }
}
