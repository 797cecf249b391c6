using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

public sealed partial class PeldevioAccordionItem : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, string?>(nameof(Title));

    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, string?>(nameof(Subtitle));

    public static readonly StyledProperty<double> TitleFontSizeProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(TitleFontSize), 13);

    public static readonly StyledProperty<double> SubtitleFontSizeProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(SubtitleFontSize), 11);

    public static readonly StyledProperty<IBrush?> TitleForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(TitleForeground));

    public static readonly StyledProperty<IBrush?> SubtitleForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(SubtitleForeground));

    public static readonly StyledProperty<IBrush?> IndicatorForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(IndicatorForeground));

    public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(HeaderBackground));

    public static readonly StyledProperty<IBrush?> ContentBorderBrushProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(ContentBorderBrush));

    public static readonly StyledProperty<double> HeaderColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(HeaderColumnSpacing), 12);

    public static readonly StyledProperty<double> ContentColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(ContentColumnSpacing), 12);

    public static readonly StyledProperty<Thickness> HeaderPaddingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, Thickness>(nameof(HeaderPadding), new Thickness(14, 12));

    public static readonly StyledProperty<Thickness> ContentPaddingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, Thickness>(nameof(ContentPadding), new Thickness(14, 0, 14, 12));

    static PeldevioAccordionItem()
    {
        BackgroundProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushControlBase", Brushes.Transparent));
        BorderBrushProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushControlBorderSubtle", Brushes.Transparent));
        BorderThicknessProperty.OverrideDefaultValue<PeldevioAccordionItem>(new Thickness(0));
        CornerRadiusProperty.OverrideDefaultValue<PeldevioAccordionItem>(PeldevioControlShapeResources.GetContentCornerRadius());
        TitleForegroundProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushTextPrimary", Brushes.Transparent));
        SubtitleForegroundProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushTextSecondary", Brushes.Transparent));
        IndicatorForegroundProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushTextSecondary", Brushes.Transparent));
        HeaderBackgroundProperty.OverrideDefaultValue<PeldevioAccordionItem>(Brushes.Transparent);
        ContentBorderBrushProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushControlBorderSubtle", Brushes.Transparent));
    }

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Subtitle
    {
        get => GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public double TitleFontSize
    {
        get => GetValue(TitleFontSizeProperty);
        set => SetValue(TitleFontSizeProperty, value);
    }

    public double SubtitleFontSize
    {
        get => GetValue(SubtitleFontSizeProperty);
        set => SetValue(SubtitleFontSizeProperty, value);
    }

    public IBrush? TitleForeground
    {
        get => GetValue(TitleForegroundProperty);
        set => SetValue(TitleForegroundProperty, value);
    }

    public IBrush? SubtitleForeground
    {
        get => GetValue(SubtitleForegroundProperty);
        set => SetValue(SubtitleForegroundProperty, value);
    }

    public IBrush? IndicatorForeground
    {
        get => GetValue(IndicatorForegroundProperty);
        set => SetValue(IndicatorForegroundProperty, value);
    }

    public IBrush? HeaderBackground
    {
        get => GetValue(HeaderBackgroundProperty);
        set => SetValue(HeaderBackgroundProperty, value);
    }

    public IBrush? ContentBorderBrush
    {
        get => GetValue(ContentBorderBrushProperty);
        set => SetValue(ContentBorderBrushProperty, value);
    }

    public double HeaderColumnSpacing
    {
        get => GetValue(HeaderColumnSpacingProperty);
        set => SetValue(HeaderColumnSpacingProperty, value);
    }

    public double ContentColumnSpacing
    {
        get => GetValue(ContentColumnSpacingProperty);
        set => SetValue(ContentColumnSpacingProperty, value);
    }

    public Thickness HeaderPadding
    {
        get => GetValue(HeaderPaddingProperty);
        set => SetValue(HeaderPaddingProperty, value);
    }

    public Thickness ContentPadding
    {
        get => GetValue(ContentPaddingProperty);
        set => SetValue(ContentPaddingProperty, value);
    }
}
