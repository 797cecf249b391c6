using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>One line of a log console, shown by the kit's log line template.</summary>
public class LogConsoleLineItem
{
    public IBrush? BackgroundBrush { get; set; }
    public IBrush? Brush { get; set; }
    public string? Glyph { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? Category { get; set; }
}
