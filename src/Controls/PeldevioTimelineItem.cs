using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Cada elemento en un objeto <see cref="PeldevioTimeline"/> con título, descripción, marca de tiempo y un marcador circular.
/// </summary>
public partial class PeldevioTimelineItem : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty = AvaloniaProperty.Register<PeldevioTimelineItem, string?>(
        nameof(Title));

    /// <summary>Obtiene o establece el título.</summary>
    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<PeldevioTimelineItem, string?>(
        nameof(Description));

    /// <summary>Obtiene o establece el texto descriptivo.</summary>
    public string? Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public static readonly StyledProperty<string?> TimestampProperty = AvaloniaProperty.Register<PeldevioTimelineItem, string?>(
        nameof(Timestamp));

    /// <summary>Obtiene o establece la marca de tiempo.</summary>
    public string? Timestamp
    {
        get => GetValue(TimestampProperty);
        set => SetValue(TimestampProperty, value);
    }

    public static readonly StyledProperty<string?> IconTextProperty = AvaloniaProperty.Register<PeldevioTimelineItem, string?>(
        nameof(IconText));

    /// <summary>Obtiene o establece un glifo o iniciales opcionales del icono.</summary>
    public string? IconText
    {
        get => GetValue(IconTextProperty);
        set => SetValue(IconTextProperty, value);
    }

    public static readonly StyledProperty<string?> IconKeyProperty = AvaloniaProperty.Register<PeldevioTimelineItem, string?>(
        nameof(IconKey));

    /// <summary>
    /// Clave del icono Fluent (glifo de la fuente Fluent System Icons). p. ej. <c>"check"</c>, <c>"warning"</c>, <c>"dismiss"</c>, <c>"star"</c>.
    /// </summary>
    public string? IconKey
    {
        get => GetValue(IconKeyProperty);
        set => SetValue(IconKeyProperty, value);
    }

    public static readonly StyledProperty<IBrush?> IconBackgroundProperty = AvaloniaProperty.Register<PeldevioTimelineItem, IBrush?>(
        nameof(IconBackground));

    /// <summary>Obtiene o establece el pincel de relleno del marcador.</summary>
    public IBrush? IconBackground
    {
        get => GetValue(IconBackgroundProperty);
        set => SetValue(IconBackgroundProperty, value);
    }

    public PeldevioTimelineItem()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty
            || change.Property == DescriptionProperty
            || change.Property == TimestampProperty
            || change.Property == IconTextProperty
            || change.Property == IconKeyProperty || change.Property == IconProperty
            || change.Property == IconBackgroundProperty)
        {
            if (change.Property == IconKeyProperty || change.Property == IconProperty)
            {
                ApplyIconKey();
            }

            RefreshState();
        }
    }

    private void ApplyIconKey()
    {
        if (FluentIconGlyphs.TryResolve(IconKey ?? Icon, out var glyph))
        {
            SetCurrentValue(IconTextProperty, glyph);
        }
    }

    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("has-timestamp", !string.IsNullOrWhiteSpace(Timestamp));
        Classes.Set("has-icon", !string.IsNullOrWhiteSpace(IconText) || !string.IsNullOrWhiteSpace(IconKey ?? Icon));
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        if (e.NameScope.Find<TextBlock>("PART_IconText") is { } iconText)
        {
            iconText.FontFamily = FluentIconGlyphs.FontFamily;
        }

        _connector = e.NameScope.Find<Rectangle>("PART_Connector");
        SetEdges(HasPrevious, HasNext);

        ApplyIconKey();
        RefreshState();
    }
}
