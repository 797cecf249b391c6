/*
 * Turns a map JSON asset into PeldevioMapData. The stream is first read into transfer objects
 * through a source-generated System.Text.Json context. Numeric arrays then become Avalonia
 * rectangles and points, and each region's path string becomes a StreamGeometry. A malformed
 * shape, such as a bounds array without exactly four numbers, ends the whole load with
 * InvalidDataException.
 */
using Avalonia;
using Avalonia.Media;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;

namespace SolleVo.UiKit.Avalonia.Controls.Maps.Data;

internal static class MapDataSerializer
{
    public static async Task<PeldevioMapData> DeserializeAsync(Stream stream)
    {
        var dto = await JsonSerializer.DeserializeAsync(
            stream,
            MapDataSerializerJsonContext.Default.MapAssetDto);

        // A JSON document that is just null deserializes to null rather than throwing, hence this
        // check.
        if (dto == null)
            throw new InvalidDataException("No se pudo leer el mapa.");

        return new PeldevioMapData
        {
            Id = dto.Id,
            Projection = dto.Projection,

            Bounds = ToRect(dto.Bounds),
            GeographicBounds = ToGeographicRect(dto.GeographicBounds),

            Regions = Array.AsReadOnly(
                dto.Regions
                    .Select(region =>
                        new PeldevioMapRegion
                        {
                            Code = region.Code,
                            Name = region.Name,
                            ParentCode = region.ParentCode,

                            Geometry = StreamGeometry.Parse(region.Path),

                            Bounds = ToRect(region.Bounds),
                            Centroid = ToPoint(region.Centroid)
                        })
                    .ToArray())
        };
    }

    internal static Rect ToRect(double[] values)
    {
        if (values == null || values.Length != 4)
            throw new InvalidDataException("Bounds inválidos en el asset.");

        // Unlike geographic bounds, these arrays are already x, y, width, height and pass through
        // unchanged; their values get no finiteness check.
        return new Rect(
            values[0],
            values[1],
            values[2],
            values[3]);
    }

    /// <summary>
    /// Example: [-82, -19, -68, 0] gives Rect(-82, -19, 14, 19).
    /// </summary>
    internal static Rect ToGeographicRect(double[] values)
    {
        if (values == null || values.Length != 4)
            throw new InvalidDataException("GeographicBounds inválidos en el asset.");

        // El formato es [minX, minY, maxX, maxY], se convierte a Rect(X, Y, W, H)
        return new Rect(
            values[0],
            values[1],
            values[2] - values[0],
            values[3] - values[1]);
    }

    internal static Point ToPoint(double[] values)
    {
        // Both coordinates must be finite, so NaN or infinity is rejected.
        if (values == null || values.Length != 2 || !values.All(double.IsFinite))
            throw new InvalidDataException("Centroide inválido en el asset.");

        return new Point(values[0], values[1]);
    }

    #region Serialization Models

    /// <summary>
    /// Required members make System.Text.Json reject a document that omits them; ParentCode in the
    /// region DTO is the only optional field.
    /// </summary>
    internal sealed class MapAssetDto
    {
        public required string Id { get; init; }
        public required string Projection { get; init; }
        public required double[] Bounds { get; init; }
        public required double[] GeographicBounds { get; init; }
        public required List<MapRegionDto> Regions { get; init; }
    }

    internal sealed class MapRegionDto
    {
        public required string Code { get; init; }
        public required string Name { get; init; }
        public string? ParentCode { get; init; }
        public required string Path { get; init; }
        public required double[] Bounds { get; init; }
        public required double[] Centroid { get; init; }
    }
    #endregion
}
