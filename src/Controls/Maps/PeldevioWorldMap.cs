/*
 * Gives a world map control a set of styleable appearance settings and a render mode: country
 * fill, border brush and thickness, hover and selected looks, region label color and an active
 * region halo. Each one is an Avalonia styled property, so styles, bindings or code can set it.
 * The static constructor hooks each property's change notification. The eight appearance
 * properties all call RefreshMapTheme. A RenderMode change calls ReloadCurrentMapKeepingRegion
 * instead, so a mode switch takes a different path than a color change.
 */
using Avalonia;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls.Maps;

public sealed partial class PeldevioWorldMap : PeldevioMapControl
{
    /// <summary>
    /// Brush properties registered without a default start as null, which is default(T) for a
    /// reference type.
    /// </summary>
    public static readonly StyledProperty<IBrush?> DefaultCountryFillProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(DefaultCountryFill));

    public static readonly StyledProperty<IBrush?> CountryBorderBrushProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(CountryBorderBrush));

    /// <summary>
    /// The thickness is 0.75 until a style, binding or local value sets it.
    /// </summary>
    public static readonly StyledProperty<double> CountryBorderThicknessProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, double>(nameof(CountryBorderThickness), .75);

    public static readonly StyledProperty<IBrush?> HoverFillProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(HoverFill));

    public static readonly StyledProperty<IBrush?> SelectedFillProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(SelectedFill));

    public static readonly StyledProperty<IBrush?> SelectedBorderBrushProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(SelectedBorderBrush));

    public static readonly StyledProperty<IBrush?> RegionLabelForegroundProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(RegionLabelForeground));

    /// <summary>
    /// This is the only brush given a non-null default. It comes from
    /// PeldevioThemeResource.XamlMapActiveRegionHalo.
    /// </summary>
    public static readonly StyledProperty<IBrush?> ActiveRegionHaloBrushProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, IBrush?>(nameof(ActiveRegionHaloBrush),
            defaultValue: PeldevioThemeResource.XamlMapActiveRegionHalo);

    /// <summary>
    /// With no explicit default, this starts at the enum's zero value.
    /// </summary>
    public static readonly StyledProperty<Controls.Maps.Model.MapRenderMode> RenderModeProperty =
        AvaloniaProperty.Register<PeldevioWorldMap, Controls.Maps.Model.MapRenderMode>(nameof(RenderMode));

    /// <summary>
    /// Class handlers are added once for the type and then run for every instance whose property
    /// changes. The lambda's first argument is that instance.
    /// </summary>
    static PeldevioWorldMap()
    {
        DefaultCountryFillProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        CountryBorderBrushProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        CountryBorderThicknessProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        HoverFillProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        SelectedFillProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        SelectedBorderBrushProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        RegionLabelForegroundProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        ActiveRegionHaloBrushProperty.Changed.AddClassHandler<PeldevioWorldMap>((host, _) => host.RefreshMapTheme());
        // This goes to ReloadCurrentMapKeepingRegion rather than RefreshMapTheme, so setting
        // RenderMode does not trigger the theme refresh path.
        RenderModeProperty.Changed.AddClassHandler<PeldevioWorldMap>((map, _) => map.ReloadCurrentMapKeepingRegion());
    }

    /// <summary>
    /// Each wrapper reads and writes through GetValue and SetValue. A value set in code is a local
    /// value, which takes priority over style setters and fires the same change handlers.
    /// </summary>
    public IBrush? DefaultCountryFill
    {
        get => GetValue(DefaultCountryFillProperty);
        set => SetValue(DefaultCountryFillProperty, value);
    }

    public IBrush? CountryBorderBrush
    {
        get => GetValue(CountryBorderBrushProperty);
        set => SetValue(CountryBorderBrushProperty, value);
    }

    public double CountryBorderThickness
    {
        get => GetValue(CountryBorderThicknessProperty);
        set => SetValue(CountryBorderThicknessProperty, value);
    }

    public IBrush? HoverFill
    {
        get => GetValue(HoverFillProperty);
        set => SetValue(HoverFillProperty, value);
    }

    public IBrush? SelectedFill
    {
        get => GetValue(SelectedFillProperty);
        set => SetValue(SelectedFillProperty, value);
    }

    public IBrush? SelectedBorderBrush
    {
        get => GetValue(SelectedBorderBrushProperty);
        set => SetValue(SelectedBorderBrushProperty, value);
    }

    public IBrush? RegionLabelForeground
    {
        get => GetValue(RegionLabelForegroundProperty);
        set => SetValue(RegionLabelForegroundProperty, value);
    }

    public IBrush? ActiveRegionHaloBrush
    {
        get => GetValue(ActiveRegionHaloBrushProperty);
        set => SetValue(ActiveRegionHaloBrushProperty, value);
    }

    public Controls.Maps.Model.MapRenderMode RenderMode
    {
        get => GetValue(RenderModeProperty);
        set => SetValue(RenderModeProperty, value);
    }
}
