/*
 * Gives the accordion item its default background, border brush, border thickness and corner
 * radius by looking them up in the running application's resources, with transparent brushes and a
 * radius of 6 used when nothing usable is found.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioAccordionItem
{
    /// <summary>
    /// A static constructor runs once per type, so these lookups happen only once; resources added
    /// later do not change these defaults.
    /// </summary>
    static PeldevioAccordionItem()
    {
        BackgroundProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushControlBase", Brushes.Transparent));
        BorderBrushProperty.OverrideDefaultValue<PeldevioAccordionItem>(
            ResolveBrushOrDefault("PeldevioBrushControlBorderSubtle", Brushes.Transparent));
        BorderThicknessProperty.OverrideDefaultValue<PeldevioAccordionItem>(new Thickness(0));
        CornerRadiusProperty.OverrideDefaultValue<PeldevioAccordionItem>(PeldevioControlShapeResources.GetContentCornerRadius());
    }

    /// <summary>
    /// A missing application, a missing key or a non-brush value under the key all return the
    /// fallback.
    /// </summary>
    private static IBrush ResolveBrushOrDefault(string key, IBrush fallback) =>
        Application.Current?.TryFindResource(key, out var resource) == true && resource is IBrush brush ? brush : fallback;
}

/// <summary>Corner radii shared by the kit's content surfaces.</summary>
internal static class PeldevioControlShapeResources
{
    /// <summary>
    /// Same pattern as the brush lookup: a non-CornerRadius value or no application gives 6 on
    /// every corner.
    /// </summary>
    public static CornerRadius GetContentCornerRadius() =>
        Application.Current?.TryFindResource("PeldevioCornerRadiusContent", out var resource) == true && resource is CornerRadius radius ? radius : new CornerRadius(6);
}

/// <summary>A row shown in the expanded part of a <see cref="PeldevioAccordionItem"/> (its Rows).</summary>
public class PeldevioAccordionRow : ContentControl
{
}
