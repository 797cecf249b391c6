using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace SolleVo.UiKit.Avalonia.Controls.Maps
{
    /// <summary>
    /// 지도 자산 하나: 투영된 좌표계의 경계(Bounds)와 지리 경계(GeographicBounds), 지역 목록입니다.
    /// </summary>
    public sealed class PeldevioMapData
    {
        public required string Id { get; init; }
        public required string Projection { get; init; }
        public Rect Bounds { get; init; }
        public Rect GeographicBounds { get; init; }
        public required IReadOnlyList<PeldevioMapRegion> Regions { get; init; }

        public PeldevioMapData Clone() => new()
        {
            Id = Id,
            Projection = Projection,
            Bounds = Bounds,
            GeographicBounds = GeographicBounds,
            Regions = Regions.Select(r => r.Clone()).ToArray()
        };
    }

    public enum PeldevioMapRegionLevel
    {
        Admin1
    }

    public interface IPeldevioMapDataProvider
    {
        Task<PeldevioMapData> LoadWorldAsync();
        Task<PeldevioMapData?> LoadCountryRegionsAsync(string countryCode, PeldevioMapRegionLevel level);
    }

    public interface IPeldevioMapDataProviderEx : IPeldevioMapDataProvider
    {
        IReadOnlySet<string> GetAvailableCountries(PeldevioMapRegionLevel level);
    }

    public static class PeldevioThemeResource
    {
        public static IBrush XamlMapActiveRegionHalo { get; } = new ImmutableSolidColorBrush(Color.FromArgb(0x66, 0x0F, 0x6C, 0xBD));
    }
}

namespace SolleVo.UiKit.Avalonia.Controls.Maps.Model
{
    /// <summary>How the map's bounds are fitted into the control: keeping the aspect ratio, or filling it.</summary>
    public enum MapRenderMode
    {
        Uniform,
        Fill
    }
}

namespace SolleVo.UiKit.Avalonia.Controls.Maps.Data
{
    [JsonSerializable(typeof(MapDataSerializer.MapAssetDto))]
    internal sealed partial class MapDataSerializerJsonContext : JsonSerializerContext
    {
    }
}
