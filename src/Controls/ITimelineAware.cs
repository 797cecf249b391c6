namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>A timeline entry that draws its connector by whether it has a previous and a next sibling.</summary>
public interface ITimelineAware
{
    bool HasPrevious { get; }
    bool HasNext { get; }
    void SetEdges(bool hasPrevious, bool hasNext);
}
