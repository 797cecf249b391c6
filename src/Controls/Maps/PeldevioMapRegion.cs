using Avalonia;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls.Maps;

/// <summary>
/// PeldevioMapControl에서 렌더링하는 지역을 나타냅니다.
/// </summary>
public sealed class PeldevioMapRegion
{
    /// <summary>
    /// 지역 코드입니다.
    /// </summary>
    public required string Code { get; init; }

    /// <summary>
    /// 지역 표시 이름입니다.
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// 상위 지역 코드입니다. 최상위 지역이면 <see langword="null"/>입니다.
    /// </summary>
    public string? ParentCode { get; init; }

    /// <summary>
    /// 지역의 지리 도형입니다.
    /// </summary>
    public required Geometry Geometry { get; init; }

    /// <summary>
    /// 지역 경계 상자입니다.
    /// </summary>
    public required Rect Bounds { get; init; }

    /// <summary>
    /// 지역 중심점입니다.
    /// </summary>
    public Point Centroid { get; init; }

    /// <summary>
    /// Geometry is cloned so the copy never shares the source's geometry object. Code, Name and
    /// ParentCode are immutable strings, and Bounds and Centroid are value types, so plain
    /// assignment already gives the copy its own values.
    /// </summary>
    internal PeldevioMapRegion Clone()
    {
        return new PeldevioMapRegion
        {
            Code = Code,
            Name = Name,
            ParentCode = ParentCode,
            Geometry = Geometry.Clone(),
            Bounds = Bounds,
            Centroid = Centroid
        };
    }
}
