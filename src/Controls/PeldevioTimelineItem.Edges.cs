using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Single event entry within a <see cref="PeldevioTimelinePanel"/>.
/// </summary>
/// <remarks>
/// Renders a dot + vertical rule on the left edge, then Title + Description +
/// Timestamp on the right. Multiple timeline-items inside a panel link to one
/// another via ITimelineAware — the connector is drawn based on whether the
/// item has a previous sibling and whether it has a next sibling. Reuses
/// PELDEVIO Timeline tokens (PeldevioBrushAccent etc.).
/// </remarks>
public partial class PeldevioTimelineItem : ContentControl, ITimelineAware
{
    /// <summary>
    /// Optional Fluent System Icons icon name to render inside the timeline dot circle.
    /// Setting this replaces the default round dot with an icon-stamped circle.
    /// </summary>
    public static readonly StyledProperty<string?> IconProperty =
        AvaloniaProperty.Register<PeldevioTimelineItem, string?>(nameof(Icon));

    private Rectangle? _connector;

    /// <inheritdoc />
    public bool    HasPrevious { get; private set; } = true;

    /// <inheritdoc />
    public bool    HasNext     { get; private set; } = true;
    
    protected override Type StyleKeyOverride => typeof(PeldevioTimelineItem);

    public string? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <inheritdoc />
    public void SetEdges(bool hasPrevious, bool hasNext)
    {
        HasPrevious = hasPrevious;
        HasNext     = hasNext;

        if (_connector is not null)
        {
            _connector.IsVisible = hasNext;
        }
    }
}
