/*
 * Serves map data from Avalonia resource assets: a default world map, a built-in Peru admin1 map,
 * and any country maps or world replacement registered at runtime. Every load goes through one
 * per-key cache of lazily started tasks, so concurrent requests for the same map share one read
 * and parse. A failed load is evicted so the next call retries it. Registering or resetting a map
 * evicts its cache entry, which is what makes the new URI take effect, and callers get the result
 * of Clone rather than the cached instance.
 */
using Avalonia.Platform;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SolleVo.UiKit.Avalonia.Controls.Maps.Data
{
    public sealed class EmbeddedPeldevioMapDataProvider : IPeldevioMapDataProviderEx
    {
        public static EmbeddedPeldevioMapDataProvider Instance { get; } = new();

        /// <summary>
        /// Cache keys are map ids such as "world-countries", "pe-admin1" or keys built by
        /// NormalizeCountryKey.
        /// </summary>
        private readonly ConcurrentDictionary<string, Lazy<Task<PeldevioMapData>>> _cache = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Registrations are keyed by NormalizeCountryKey; the stored level lets
        /// GetAvailableCountries filter without parsing the level part of the key.
        /// </summary>
        private readonly ConcurrentDictionary<string, (PeldevioMapRegionLevel Level, Uri Uri)> _registeredCountries = new(StringComparer.OrdinalIgnoreCase);

        private static readonly Uri WorldAssetUri =
            new("avares://SolleVo.UiKit.Avalonia/Assets/Maps/world/world-countries.json");

        private static readonly Uri PeruAdmin1AssetUri =
            new("avares://SolleVo.UiKit.Avalonia/Assets/Maps/countries/PE/pe-admin1.json");

        private Uri? _worldUri = WorldAssetUri;

        public async Task<PeldevioMapData> LoadWorldAsync()
        {
            var assetUri = _worldUri ?? WorldAssetUri;

            var world = await LoadCachedAsync(
                "world-countries",
                assetUri);

            return world.Clone();
        }

        public async Task<PeldevioMapData?> LoadCountryRegionsAsync(
            string countryCode,
            PeldevioMapRegionLevel level)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
                return null;

            var key = NormalizeCountryKey(countryCode, level);

            // Registrations are checked first, so registering PE at Admin1 overrides the built-in
            // asset; its key "PE:Admin1" never collides with the built-in "pe-admin1" cache entry.
            if (_registeredCountries.TryGetValue(key, out var registered))
            {
                var dynamicMap = await LoadCachedAsync(key, registered.Uri);
                return dynamicMap.Clone();
            }

            if (level == PeldevioMapRegionLevel.Admin1 &&
                string.Equals(countryCode, "PE", StringComparison.OrdinalIgnoreCase))
            {
                var peMap = await LoadCachedAsync("pe-admin1", PeruAdmin1AssetUri);
                return peMap.Clone();
            }

            return null;
        }

        public IReadOnlySet<string> GetAvailableCountries(PeldevioMapRegionLevel level)
        {
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var (key, value) in _registeredCountries)
            {
                var (regionLevel, _) = value;
                if (regionLevel != level)
                    continue;

                // Keys look like "PE:Admin1", so the text before the colon is the already
                // upper-cased country code.
                var countryCode = key.Split(':')[0];
                result.Add(countryCode);
            }

            if (level == PeldevioMapRegionLevel.Admin1)
                result.Add("PE");

            return result;
        }

        public void RegisterWorld(Uri assetUri)
        {
            _worldUri = assetUri ?? throw new ArgumentNullException(nameof(assetUri));
            // The cached task was built with the old URI, so without this eviction the previous
            // world map would keep being served.
            _cache.TryRemove("world-countries", out _);
        }

        public void ResetWorld()
        {
            _worldUri = WorldAssetUri;
            _cache.TryRemove("world-countries", out _);
        }

        /// <summary>
        /// Example: " pe " at Admin1 becomes "PE:Admin1", so differences in case and surrounding
        /// spaces don't create separate entries.
        /// </summary>
        private static string NormalizeCountryKey(string countryCode, PeldevioMapRegionLevel level)
            => $"{countryCode.Trim().ToUpperInvariant()}:{level}";

        public void RegisterCountry(
            string countryCode,
            PeldevioMapRegionLevel level,
            Uri assetUri)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
                throw new ArgumentException(
                    "El código de país no puede ser nulo o vacío.",
                    nameof(countryCode));

            ArgumentNullException.ThrowIfNull(assetUri);

            var key = NormalizeCountryKey(countryCode, level);

            _registeredCountries[key] = (level, assetUri);

            // Invalidar caché anterior
            _cache.TryRemove(key, out _);
        }

        public bool UnregisterCountry(
            string countryCode,
            PeldevioMapRegionLevel level)
        {
            var key = NormalizeCountryKey(countryCode, level);

            _cache.TryRemove(key, out _);

            return _registeredCountries.TryRemove(
                key,
                out _);
        }

        private async Task<PeldevioMapData> LoadCachedAsync(string mapId, Uri uri)
        {
            // The factory captures the uri of the first caller for this id; a later caller passing
            // another uri gets the cached map until the entry is removed.
            var lazy = _cache.GetOrAdd(
                mapId,
                _ => new Lazy<Task<PeldevioMapData>>(
                    () => LoadAsync(uri),
                    System.Threading.LazyThreadSafetyMode.ExecutionAndPublication));

            try
            {
                return await lazy.Value;
            }
            catch
            {
                // This overload removes the entry only if it still holds this same Lazy, so an
                // entry added by another caller after the failure is kept.
                _cache.TryRemove(new KeyValuePair<string, Lazy<Task<PeldevioMapData>>>(mapId, lazy));
                throw;
            }
        }

        private static async Task<PeldevioMapData> LoadAsync(Uri uri)
        {
            await using var stream = AssetLoader.Open(uri);
            return await MapDataSerializer.DeserializeAsync(stream);
        }
    }
}
