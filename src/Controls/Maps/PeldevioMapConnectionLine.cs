using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls.Maps;

/// <summary>
/// PeldevioMapControl용 연결선 항목을 나타냅니다.
/// </summary>
public sealed class PeldevioMapConnectionLine
{
    /// <summary>
    /// 연결선 식별자입니다.
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// 출발지 위도입니다.
    /// </summary>
    public double FromLatitude { get; set; }

    /// <summary>
    /// 출발지 경도입니다.
    /// </summary>
    public double FromLongitude { get; set; }

    /// <summary>
    /// 도착지 위도입니다.
    /// </summary>
    public double ToLatitude { get; set; }

    /// <summary>
    /// 도착지 경도입니다.
    /// </summary>
    public double ToLongitude { get; set; }

    /// <summary>
    /// 선 색상입니다.
    /// </summary>
    public IBrush? Stroke { get; set; }

    /// <summary>
    /// 선 두께입니다.
    /// </summary>
    public double StrokeThickness { get; set; } = 1d;

    /// <summary>
    /// 원본 바인딩 데이터입니다.
    /// </summary>
    public object? Data { get; set; }

    internal PeldevioMapConnectionLine Clone()
    {
        return new PeldevioMapConnectionLine
        {
            Id = Id,
            FromLatitude = FromLatitude,
            FromLongitude = FromLongitude,
            ToLatitude = ToLatitude,
            ToLongitude = ToLongitude,
            Stroke = Stroke,
            StrokeThickness = StrokeThickness,
            Data = Data
        };
    }
}
