namespace SolleVo.UiKit.Avalonia.Controls.Maps;

/// <summary>
/// PeldevioMapControl용 히트맵 항목을 나타냅니다.
/// </summary>
public sealed class PeldevioMapHeatPoint
{
    /// <summary>
    /// 히트 위도입니다.
    /// </summary>
    public double Latitude { get; set; }

    /// <summary>
    /// 히트 경도입니다.
    /// </summary>
    public double Longitude { get; set; }

    /// <summary>
    /// 히트 가중치입니다.
    /// </summary>
    public double Weight { get; set; } = 1d;

    internal PeldevioMapHeatPoint Clone()
    {
        return new PeldevioMapHeatPoint
        {
            Latitude = Latitude,
            Longitude = Longitude,
            Weight = Weight
        };
    }
}
