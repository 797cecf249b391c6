using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls.Maps;

/// <summary>
/// PeldevioMapControl용 마커 항목을 나타냅니다.
/// </summary>
public sealed class PeldevioMapMarker
{
    /// <summary>
    /// 마커 식별자입니다.
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// 마커 제목입니다.
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// 마커 보조 텍스트입니다.
    /// </summary>
    public string? Subtitle { get; set; }

    /// <summary>
    /// 마커 위도입니다.
    /// </summary>
    public double Latitude { get; set; }

    /// <summary>
    /// 마커 경도입니다.
    /// </summary>
    public double Longitude { get; set; }

    /// <summary>
    /// 마커 반지름입니다.
    /// </summary>
    public double Size { get; set; } = 8d;

    /// <summary>
    /// 채우기 브러시입니다.
    /// </summary>
    public IBrush? Fill { get; set; }

    /// <summary>
    /// 선 색상입니다.
    /// </summary>
    public IBrush? Stroke { get; set; }

    /// <summary>
    /// 원본 바인딩 데이터입니다.
    /// </summary>
    public object? Data { get; set; }

    internal PeldevioMapMarker Clone()
    {
        return new PeldevioMapMarker
        {
            Id = Id,
            Title = Title,
            Subtitle = Subtitle,
            Latitude = Latitude,
            Longitude = Longitude,
            Size = Size,
            Fill = Fill,
            Stroke = Stroke,
            Data = Data
        };
    }
}
