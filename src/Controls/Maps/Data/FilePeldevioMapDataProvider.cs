/*
 * Reads map data from JSON files in one directory: "world-countries.json" for the world and
 * "{code}-{level}.json", lower-cased, for country regions. Loads share a per-key cache of lazily
 * started tasks, so each file is read once and reused. A failed load is evicted so it can be
 * retried. Available countries come from scanning file names and are remembered only for the last
 * level asked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SolleVo.UiKit.Avalonia.Controls.Maps.Data;

public sealed class FilePeldevioMapDataProvider : IPeldevioMapDataProviderEx
{
    private readonly string _basePath;
    private readonly ConcurrentDictionary<string, Lazy<Task<PeldevioMapData>>> _cache = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Holds the scan for the last level queried only; asking for another level rescans and
    /// replaces it, and files added later aren't seen while the same level keeps being asked.
    /// </summary>
    private IReadOnlySet<string>? _cachedCountries;
    private PeldevioMapRegionLevel _cachedLevel;

    public FilePeldevioMapDataProvider(string basePath)
    {
        _basePath = basePath ?? throw new ArgumentNullException(nameof(basePath));
    }

    public async Task<PeldevioMapData> LoadWorldAsync()
    {
        var worldPath = Path.Combine(_basePath, "world-countries.json");

        // A missing world file is an error, unlike a missing country file, which yields null.
        if (!File.Exists(worldPath))
            throw new FileNotFoundException("No se encontró el mapa mundial en la ruta especificada.", worldPath);

        var world = await LoadCachedAsync("world-countries", worldPath);
        return world.Clone();
    }

    public async Task<PeldevioMapData?> LoadCountryRegionsAsync(string countryCode, PeldevioMapRegionLevel level)
    {
        if (string.IsNullOrWhiteSpace(countryCode))
            return null;

        // Example: " PE " at Admin1 gives "pe-admin1.json".
        var fileName = $"{countryCode.Trim().ToLowerInvariant()}-{level.ToString().ToLowerInvariant()}.json";
        var path = Path.Combine(_basePath, fileName);

        if (!File.Exists(path))
            return null;

        // The cache key uses the code as passed, compared case-insensitively, so "pe" and "PE"
        // share one entry.
        var map = await LoadCachedAsync($"{countryCode}:{level}", path);
        return map.Clone();
    }

    public IReadOnlySet<string> GetAvailableCountries(PeldevioMapRegionLevel level)
    {
        if (_cachedCountries != null && _cachedLevel == level)
            return _cachedCountries;

        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        if (Directory.Exists(_basePath))
        {
            var suffix = $"-{level.ToString().ToLowerInvariant()}";
            var pattern = $"*{suffix}.json";

            foreach (var file in Directory.EnumerateFiles(_basePath, pattern))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                // Example: "pe-admin1.json" gives the name "pe-admin1"; cutting the
                // seven-character suffix "-admin1" leaves "pe", stored as "PE".
                if (name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    result.Add(name[..^suffix.Length].ToUpperInvariant());
            }
        }

        _cachedCountries = result;
        _cachedLevel = level;
        return result;
    }

    private async Task<PeldevioMapData> LoadCachedAsync(string key, string filePath)
    {
        var lazy = _cache.GetOrAdd(
            key,
            _ => new Lazy<Task<PeldevioMapData>>(() => LoadFromFileAsync(filePath), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication));

        try
        {
            return await lazy.Value;
        }
        catch
        {
            _cache.TryRemove(new KeyValuePair<string, Lazy<Task<PeldevioMapData>>>(key, lazy));
            throw;
        }
    }

    private static async Task<PeldevioMapData> LoadFromFileAsync(string filePath)
    {
        await using var stream = File.OpenRead(filePath);
        return await MapDataSerializer.DeserializeAsync(stream);
    }
}
