using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;
using Avalonia.Platform;
using FluentIcons.Common;
using SkiaSharp;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Resolves icon names to glyphs of the Fluent System Icons font shipped by the FluentIcons packages.
/// The names are those of <see cref="Symbol"/>; the glyphs are the regular variant of its resizable font.
/// </summary>
public static class FluentIconGlyphs
{
    private const int SymbolCodepointBase = 0xF0000;
    private const int VariantsPerSymbol = 4;

    public static FontFamily FontFamily { get; } =
        new("avares://FluentIcons.Resources.Avalonia/Assets#Seagull Fluent Icons");

    public static Func<string, StreamGeometry?>? CustomSvgResolver { get; set; }

    public static bool TryResolve(string? key, [NotNullWhen(true)] out string? glyph)
    {
        glyph = null;
        if (string.IsNullOrWhiteSpace(key) || !char.IsLetter(key.Trim()[0]) || !Enum.TryParse<Symbol>(key.Trim(), ignoreCase: true, out var symbol)
            || !Enum.IsDefined(symbol))
            return false;

        glyph = char.ConvertFromUtf32(SymbolCodepointBase + (int)symbol * VariantsPerSymbol + (int)IconVariant.Regular);
        return true;
    }

    private static readonly Lazy<SKTypeface> IconTypeface = new(() =>
        SKTypeface.FromStream(AssetLoader.Open(new Uri("avares://FluentIcons.Resources.Avalonia/Assets/SeagullFluentIcons.otf"))));

    // The icon font carries outlines only as glyphs: the glyph's outline is read as path data.
    public static bool TryResolvePathData(string key, out string? pathData)
    {
        pathData = null;
        if (!TryResolve(key, out var glyph))
            return false;
        using var font = new SKFont(IconTypeface.Value, 24);
        using var path = font.GetGlyphPath(font.GetGlyph(char.ConvertToUtf32(glyph, 0)));
        pathData = path?.ToSvgPathData();
        return !string.IsNullOrEmpty(pathData);
    }
}
