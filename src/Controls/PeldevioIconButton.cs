/*
 * Turns a set of styled properties into an icon-only button's style classes, tooltip and visual
 * content. Changes to appearance, intent, size or selection reset the style classes through
 * RefreshState. Changes to icon, title, key, icon type, size or tooltip flag rebuild the content
 * through UpdateContent. Content is chosen in order: the Icon object, then the IconKey string read
 * as SVG path geometry or a font glyph, and otherwise a one-letter text block. Parsed geometries
 * go into a static concurrent cache shared by every instance, keyed by the raw key string; failed
 * lookups are not cached, so they are tried again each time.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Accessible icon-only button with design-system appearance, intent, size, and state.
/// </summary>
public partial class PeldevioIconButton : Button
{
    /// <summary>
    /// Accepts a string, which goes through the same key lookup as IconKey, a StreamGeometry drawn
    /// as a PathIcon, or any other object hosted in a ContentPresenter; when set, it takes priority
    /// over IconKey.
    /// </summary>
    public static readonly StyledProperty<object?> IconProperty =
        AvaloniaProperty.Register<PeldevioIconButton, object?>(nameof(Icon));

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioIconButton, string?>(nameof(Title));

    public static readonly StyledProperty<string?> IconKeyProperty =
        AvaloniaProperty.Register<PeldevioIconButton, string?>(nameof(IconKey));

    /// <summary>
    /// Normalized to "auto", "svg" or "font"; any other value, including null, behaves as "auto".
    /// </summary>
    public static readonly StyledProperty<string?> IconTypeProperty =
        AvaloniaProperty.Register<PeldevioIconButton, string?>(nameof(IconType), "Auto");

    public static readonly StyledProperty<string?> AppearanceProperty =
        AvaloniaProperty.Register<PeldevioIconButton, string?>(nameof(Appearance), "Subtle");

    public static readonly StyledProperty<string?> IntentProperty =
        AvaloniaProperty.Register<PeldevioIconButton, string?>(nameof(Intent), "Neutral");

    public static readonly StyledProperty<string?> SizeProperty =
        AvaloniaProperty.Register<PeldevioIconButton, string?>(nameof(Size), "Medium");

    public static readonly StyledProperty<bool> IsSelectedProperty =
        AvaloniaProperty.Register<PeldevioIconButton, bool>(nameof(IsSelected));

    public static readonly StyledProperty<bool> ShowToolTipProperty =
        AvaloniaProperty.Register<PeldevioIconButton, bool>(nameof(ShowToolTip), true);

    /// <summary>
    /// Holds only successful parses, because CacheAndReturn is the only writer and is never given
    /// null.
    /// </summary>
    private static readonly ConcurrentDictionary<string, StreamGeometry?> SvgCache = new();

    public object? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
    public string? IconKey
    {
        get => GetValue(IconKeyProperty);
        set => SetValue(IconKeyProperty, value);
    }
    public string? IconType
    {
        get => GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }
    public string? Appearance
    {
        get => GetValue(AppearanceProperty);
        set => SetValue(AppearanceProperty, value);
    }
    public string? Intent
    {
        get => GetValue(IntentProperty);
        set => SetValue(IntentProperty, value);
    }
    public string? Size
    {
        get => GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public bool IsSelected
    {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public bool ShowToolTip
    {
        get => GetValue(ShowToolTipProperty);
        set => SetValue(ShowToolTipProperty, value);
    }

    /// <summary>
    /// Both steps run here so an instance left with default values still gets one class per family
    /// and content (a "?" block when no icon or title is set).
    /// </summary>
    public PeldevioIconButton()
    {
        HorizontalContentAlignment = HorizontalAlignment.Center;
        VerticalContentAlignment = VerticalAlignment.Center;
        RefreshState();
        UpdateContent();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Size is in both condition lists because it drives the size class and also the pixel size
        // of the rebuilt icon.
        if (change.Property == AppearanceProperty
            || change.Property == IntentProperty
            || change.Property == SizeProperty
            || change.Property == IsSelectedProperty)
        {
            RefreshState();
        }

        if (change.Property == IconProperty
            || change.Property == TitleProperty
            || change.Property == IconKeyProperty
            || change.Property == IconTypeProperty
            || change.Property == SizeProperty
            || change.Property == ShowToolTipProperty)
        {
            UpdateContent();
        }
    }

    /// <summary>
    /// Each normalizer returns exactly one of its known values, so exactly one appearance, one
    /// intent and one size class end up set; for example, Appearance "Filled" normalizes to
    /// "filled-subtle" and turns on only appearance-filled-subtle.
    /// </summary>
    private void RefreshState()
    {
        string appearance = NormalizeAppearance(Appearance);
        string intent = NormalizeIntent(Intent);
        string size = NormalizeSize(Size);

        Classes.Set("appearance-subtle", appearance == "subtle");
        Classes.Set("appearance-standard", appearance == "standard");
        Classes.Set("appearance-filled-subtle", appearance == "filled-subtle");
        Classes.Set("appearance-primary", appearance == "primary");
        Classes.Set("appearance-outline", appearance == "outline");

        Classes.Set("intent-neutral", intent == "neutral");
        Classes.Set("intent-positive", intent == "positive");
        Classes.Set("intent-destructive", intent == "destructive");
        Classes.Set("intent-warning", intent == "warning");
        Classes.Set("intent-accent", intent == "accent");

        Classes.Set("is-selected", IsSelected);
        Classes.Set("size-sm", size == "small");
        Classes.Set("size-md", size == "medium");
        Classes.Set("size-lg", size == "large");
    }

    private void UpdateContent()
    {
        string? label = ResolveAccessibleLabel();
        // The tooltip is cleared, not left stale, when ShowToolTip is off or neither Title nor
        // IconKey has visible text.
        if (ShowToolTip && !string.IsNullOrWhiteSpace(label))
        {
            ToolTip.SetTip(this, label);
        }
        else
        {
            ToolTip.SetTip(this, null);
        }

        Control? resolvedIcon = ResolveIcon();
        if (resolvedIcon is not null)
        {
            Content = resolvedIcon;
            return;
        }

        // Reached when there is no icon source or every lookup failed, so the button never ends up
        // without content.
        Content = CreateFallbackBlock();
    }

    private Control? ResolveIcon()
    {
        string normalized = NormalizeIconType(IconType);
        double iconSize = ResolveIconSize();

        if (Icon is not null)
        {
            return CreateIconControl(Icon, normalized, iconSize);
        }

        if (!string.IsNullOrWhiteSpace(IconKey))
        {
            return CreateIconFromString(IconKey!, normalized, iconSize);
        }

        return null;
    }

    /// <summary>
    /// A string goes through the same path as IconKey, so Icon = "add.svg" and IconKey = "add.svg"
    /// give the same result.
    /// </summary>
    private Control? CreateIconControl(object icon, string iconType, double iconSize)
    {
        if (icon is string iconKey)
        {
            return CreateIconFromString(iconKey, iconType, iconSize);
        }

        if (icon is StreamGeometry geometry)
        {
            var path = new PathIcon
            {
                Data = geometry,
                Width = iconSize,
                Height = iconSize
            };
            // Binding instead of copying the value keeps the icon colour in step when style
            // classes later change the button's Foreground.
            path[!PathIcon.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty];
            return path;
        }

        if (icon is not null)
        {
            // Any other object is centred in a presenter clamped to the icon box, so a large
            // custom visual cannot grow the button.
            return new ContentPresenter
            {
                Content = icon,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Width = iconSize,
                Height = iconSize
            };
        }

        return null;
    }

    private Control? CreateIconFromString(string key, string iconType, double iconSize)
    {
        // With "auto", only keys ending in ".svg" are tried as geometry: "home.svg" takes the SVG
        // branch, while "home" goes straight to the glyph lookup.
        bool isSvg = iconType == "svg"
            || (iconType == "auto" && key.EndsWith(".svg", StringComparison.OrdinalIgnoreCase));

        if (isSvg)
        {
            StreamGeometry? svgGeometry = ResolveSvgGeometry(key);
            if (svgGeometry is not null)
            {
                var path = new PathIcon
                {
                    Data = svgGeometry,
                    Width = iconSize,
                    Height = iconSize
                };
                path[!PathIcon.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty];
                return path;
            }

            // An explicit "svg" type gives up here, but an "auto" key ending in ".svg" whose
            // geometry failed still falls through to the glyph lookup below.
            if (iconType == "svg")
            {
                return null;
            }
        }

        bool isFont = iconType == "font" || iconType == "auto";
        if (isFont && FluentIconGlyphs.TryResolve(key, out string? glyph))
        {
            var text = new TextBlock
            {
                Text = glyph,
                FontFamily = FluentIconGlyphs.FontFamily,
                FontSize = iconSize,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center
            };
            text[!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty];
            return text;
        }

        return null;
    }

    private static StreamGeometry? ResolveSvgGeometry(string key)
    {
        // A hit returns immediately, so a key resolves the same way for the life of the process
        // even if the custom resolver would now answer differently.
        if (SvgCache.TryGetValue(key, out StreamGeometry? cached))
        {
            return cached;
        }

        // Resolution order is the named path table, then the name without ".svg", then an avares
        // file, then the custom resolver, and finally the key parsed as raw path data. A parse
        // error in a table entry ends the search with null.
        if (FluentIconGlyphs.TryResolvePathData(key, out string? pathData))
        {
            try
            {
                return CacheAndReturn(key, StreamGeometry.Parse(pathData!));
            }
            catch
            {
                return null;
            }
        }

        if (key.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
        {
            // Drops the four-character ".svg" suffix, so "add.svg" is looked up as "add", but the
            // result is still cached under "add.svg".
            string keyWithoutSvg = key[..^4];
            if (FluentIconGlyphs.TryResolvePathData(keyWithoutSvg, out string? fluentPath))
            {
                try
                {
                    return CacheAndReturn(key, StreamGeometry.Parse(fluentPath!));
                }
                catch
                {
                    return null;
                }
            }

            StreamGeometry? fileGeometry = LoadSvgFile(key);
            if (fileGeometry is not null)
            {
                return CacheAndReturn(key, fileGeometry);
            }
        }

        // The resolver is optional; when it is null or returns null, the search continues with the
        // raw parse.
        var custom = FluentIconGlyphs.CustomSvgResolver?.Invoke(key);
        if (custom is not null)
        {
            return CacheAndReturn(key, custom);
        }

        // Last resort: a key such as "M0 0 L10 10" is itself valid path data. A name that is not
        // path data throws, and the throw becomes null.
        try
        {
            return CacheAndReturn(key, StreamGeometry.Parse(key));
        }
        catch
        {
            return null;
        }
    }

    private static StreamGeometry? CacheAndReturn(string key, StreamGeometry geometry)
    {
        // The indexer overwrites, so if two threads resolve the same key at once, the last write
        // wins; both results come from the same input.
        SvgCache[key] = geometry;
        return geometry;
    }

    private static StreamGeometry? LoadSvgFile(string key)
    {
        if (!key.StartsWith("avares://", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        // Every failure, whether a bad URI, a missing asset, or path data that will not parse, is
        // reduced to null so that icon resolution can fall back.
        try
        {
            var uri = new Uri(key);
            using Stream stream = AssetLoader.Open(uri);
            return ParseSvgXml(stream);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Captures the quoted value of the d attribute in each path element; other elements and
    /// attributes such as transforms and fills are not read.
    /// </summary>
    [GeneratedRegex(@"<path[^>]*\sd\s*=\s*[""']([^""']+)[""']", RegexOptions.IgnoreCase | RegexOptions.Singleline)]
    private static partial Regex SvgPathRegex();

    private static StreamGeometry? ParseSvgXml(Stream stream)
    {
        using var reader = new StreamReader(stream);
        string content = reader.ReadToEnd();

        MatchCollection matches = SvgPathRegex().Matches(content);
        if (matches.Count == 0)
        {
            return null;
        }

        // All captured path data is joined with spaces into one geometry, so a multi-path SVG
        // draws as a single shape in one colour.
        string concatenated = string.Join(" ", matches
            .Select(m => m.Groups[1].Value));

        return StreamGeometry.Parse(concatenated);
    }

    private TextBlock CreateFallbackBlock()
    {
        string label = ResolveFallbackText();
        // The smaller 11-point size is kept for labels longer than one character; single letters
        // and "?" use 14.
        var block = new TextBlock
        {
            Text = label,
            FontSize = label.Length > 1 ? 11 : 14,
            FontWeight = FontWeight.SemiBold,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            TextAlignment = TextAlignment.Center
        };
        block[!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty];
        return block;
    }

    private string ResolveFallbackText()
    {
        if (!string.IsNullOrWhiteSpace(Title))
        {
            // Leading whitespace is trimmed before taking the first character: Title "  settings"
            // gives "S".
            return Title!.Trim()[0].ToString().ToUpperInvariant();
        }

        return string.IsNullOrWhiteSpace(IconKey) ? "?" : IconKey!.Trim()[0].ToString().ToUpperInvariant();
    }

    private string? ResolveAccessibleLabel()
    {
        if (!string.IsNullOrWhiteSpace(Title))
        {
            return Title;
        }

        // A whitespace-only key counts as no label, which the tooltip logic treats as "no
        // tooltip".
        return string.IsNullOrWhiteSpace(IconKey) ? null : IconKey;
    }

    private double ResolveIconSize()
    {
        // Small gives 14, large gives 20, and medium or any unrecognized size gives 16, matching
        // the size class that RefreshState sets.
        return NormalizeSize(Size) switch
        {
            "small" => 14,
            "large" => 20,
            _ => 16
        };
    }

    private static string NormalizeAppearance(string? value)
    {
        // Matching ignores case and surrounding whitespace; "filled", "filledsubtle" and
        // "filled-subtle" all map to one class, and null or unknown values become "subtle".
        return value?.Trim().ToLowerInvariant() switch
        {
            "standard" => "standard",
            "filled" or "filledsubtle" or "filled-subtle" => "filled-subtle",
            "primary" => "primary",
            "outline" => "outline",
            _ => "subtle"
        };
    }

    private static string NormalizeIntent(string? value)
    {
        // Aliases collapse here: "success" becomes positive, "danger" becomes destructive, and
        // "primary" becomes accent; anything else, including null, becomes neutral.
        return value?.Trim().ToLowerInvariant() switch
        {
            "positive" or "success" => "positive",
            "destructive" or "danger" => "destructive",
            "warning" => "warning",
            "primary" or "accent" => "accent",
            _ => "neutral"
        };
    }

    private static string NormalizeSize(string? value)
    {
        // " LARGE " normalizes to "large", and null or an unknown value such as "xl" falls back to
        // "medium".
        return value?.Trim().ToLowerInvariant() switch
        {
            "small" => "small",
            "large" => "large",
            _ => "medium"
        };
    }

    private static string NormalizeIconType(string? value)
    {
        return value?.Trim().ToLowerInvariant() switch
        {
            "font" => "font",
            "svg" => "svg",
            _ => "auto"
        };
    }
}
