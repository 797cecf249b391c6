/*
 * Builds a button whose content is a horizontal row of a loading marker, a start icon, a label and
 * an end icon, all driven by styled string and bool properties. The constructor and every change
 * to one of those properties run RefreshVisualState. That method normalizes Variant and Size into
 * lowercase keys, toggles the matching style classes and sets Content from BuildContent. The
 * default BuildContent creates the four TextBlocks once and afterwards only updates their text,
 * visibility and sizes. Icon names become glyph strings through FluentIconGlyphs, with one cached
 * result per slot so an unchanged name is not resolved again.
 */
using System;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Layout;
using global::Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public class PeldevioButton : global::Avalonia.Controls.Button
    {
        public static readonly StyledProperty<string?> TextProperty =
            AvaloniaProperty.Register<PeldevioButton, string?>(nameof(Text));

        /// <summary>
        /// Variant is free text, and any value NormalizeVariant does not recognize, including null
        /// or blank, falls back to the accent styling.
        /// </summary>
        public static readonly StyledProperty<string> VariantProperty =
            AvaloniaProperty.Register<PeldevioButton, string>(nameof(Variant), "Accent");

        /// <summary>
        /// Size accepts small, medium or large in any letter case, and anything else renders as
        /// medium.
        /// </summary>
        public static readonly StyledProperty<string> SizeProperty =
            AvaloniaProperty.Register<PeldevioButton, string>(nameof(Size), "Medium");

        public static readonly StyledProperty<string?> StartIconProperty =
            AvaloniaProperty.Register<PeldevioButton, string?>(nameof(StartIcon));

        public static readonly StyledProperty<string?> EndIconProperty =
            AvaloniaProperty.Register<PeldevioButton, string?>(nameof(EndIcon));

        public static readonly StyledProperty<bool> IsLoadingProperty =
            AvaloniaProperty.Register<PeldevioButton, bool>(nameof(IsLoading));

        public static readonly StyledProperty<bool> FullWidthProperty =
            AvaloniaProperty.Register<PeldevioButton, bool>(nameof(FullWidth));

        /// <summary>
        /// Longest label shown: longer Text is cut to its first 256 characters, so a 300-character
        /// string displays 256.
        /// </summary>
        private const int MaxTextLength = 256;

        /// <summary>
        /// Set once BuildVisualTree has run; the element fields below are only assigned then, which
        /// is why they start as null!.
        /// </summary>
        private bool _treeBuilt;
        private StackPanel _panel = null!;
        private TextBlock _loadingGlyph = null!;
        private TextBlock _startIconGlyph = null!;
        private TextBlock _textBlock = null!;
        private TextBlock _endIconGlyph = null!;

        // Icon resolution cache
        private string? _lastStartIcon;
        /// <summary>
        /// Each icon slot remembers the last non-blank name it looked up and the glyph it got,
        /// which is null when the lookup failed. A failed name is not retried until the property
        /// changes to something else.
        /// </summary>
        private string? _cachedStartGlyph;
        private string? _lastEndIcon;
        private string? _cachedEndGlyph;

        public string? Text
        {
            get => GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Variant
        {
            get => GetValue(VariantProperty);
            set => SetValue(VariantProperty, value);
        }

        public string Size
        {
            get => GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public string? StartIcon
        {
            get => GetValue(StartIconProperty);
            set => SetValue(StartIconProperty, value);
        }

        public string? EndIcon
        {
            get => GetValue(EndIconProperty);
            set => SetValue(EndIconProperty, value);
        }

        public bool IsLoading
        {
            get => GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public bool FullWidth
        {
            get => GetValue(FullWidthProperty);
            set => SetValue(FullWidthProperty, value);
        }

        /// <summary>
        /// Builds content immediately so the button has its row before any property is set. Because
        /// BuildContent is virtual, a subclass override runs here before the subclass constructor
        /// body, so it must not depend on fields that body assigns.
        /// </summary>
        public PeldevioButton()
        {
            RefreshVisualState();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Only these seven properties affect the generated content and classes. Other changes,
            // such as Foreground, reach the glyphs through the bindings made in BuildVisualTree.
            if (change.Property == TextProperty
                || change.Property == VariantProperty
                || change.Property == SizeProperty
                || change.Property == StartIconProperty
                || change.Property == EndIconProperty
                || change.Property == IsLoadingProperty
                || change.Property == FullWidthProperty)
            {
                RefreshVisualState();
            }
        }

        protected void RefreshVisualState()
        {
            var normalizedVariant = NormalizeVariant(Variant);
            var normalizedSize = NormalizeSize(Size);

            // Exactly one variant class and one size class end up set, because each normalized key
            // can hold only one of the listed values. For example, Variant "Danger" and Size
            // "SMALL" give danger and size-sm.
            Classes.Set("accent", normalizedVariant == "accent");
            Classes.Set("danger", normalizedVariant == "danger");
            Classes.Set("secondary", normalizedVariant == "secondary");
            Classes.Set("ghost", normalizedVariant == "ghost");
            Classes.Set("link", normalizedVariant == "link");
            Classes.Set("full-width", FullWidth);
            Classes.Set("size-sm", normalizedSize == "small");
            Classes.Set("size-md", normalizedSize == "medium");
            Classes.Set("size-lg", normalizedSize == "large");

            // With the default BuildContent this reassigns the same StackPanel every time, so the
            // tree is kept and only its children's properties change.
            Content = BuildContent(normalizedSize);
        }

        /// <summary>
        /// Builds the default visual tree on first use and applies the current state to it.
        /// Override this in a subclass to skip the base tree entirely and provide your own.
        /// </summary>
        /// <param name="size">The normalized size value (small, medium, large).</param>
        /// <returns>The built content to set as the button Content.</returns>
        protected virtual object? BuildContent(string size)
        {
            // The flag makes tree creation happen once per instance; later calls reuse the
            // children and only reapply state.
            if (!_treeBuilt)
            {
                BuildVisualTree();
                _treeBuilt = true;
            }

            ApplyVisualState(size);

            return _panel;
        }

        private void BuildVisualTree()
        {
            _panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };

            // Each TextBlock binds its Foreground to the button's Foreground, so colours set by
            // variant classes or styles flow into the content without RefreshVisualState touching
            // them.
            _loadingGlyph = new TextBlock
            {
                Text = "...",
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.Bold,
                [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty],
            };

            _startIconGlyph = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.Normal,
                FontFamily = FluentIconGlyphs.FontFamily,
                [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty],
            };

            _textBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.Normal,
                [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty],
            };

            _endIconGlyph = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.Normal,
                FontFamily = FluentIconGlyphs.FontFamily,
                [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty],
            };

            // Child order fixes the visual order from left to right: loading marker, start icon,
            // label, end icon.
            _panel.Children.Add(_loadingGlyph);
            _panel.Children.Add(_startIconGlyph);
            _panel.Children.Add(_textBlock);
            _panel.Children.Add(_endIconGlyph);
        }

        private void ApplyVisualState(string size)
        {
            // Text clamp
            string? clampedText = Text;
            // A null Text compares as false here, so it passes through unchanged and is later
            // treated as no label.
            if (clampedText?.Length > MaxTextLength)
            {
                clampedText = clampedText[..MaxTextLength];
            }

            // Small buttons put 6 units between children, while medium and large put 8.
            _panel.Spacing = size == "small" ? 6 : 8;

            // Loading glyph
            bool isLoading = IsLoading;
            _loadingGlyph.IsVisible = isLoading;
            // Marker font size by size key: small 11, large 15, otherwise 13.
            _loadingGlyph.FontSize = size switch
            {
                "small" => 11,
                "large" => 15,
                _ => 13,
            };

            // Start icon (resolved only when reference changes)
            ResolveStartIcon(out var startGlyph);
            // While loading, both icons are hidden and the marker takes their place, but the label
            // stays visible.
            bool showStart = !isLoading && startGlyph != null;
            _startIconGlyph.IsVisible = showStart;
            // Text and sizes are written only when the icon is shown, so a hidden icon keeps
            // whatever it last displayed.
            if (showStart)
            {
                _startIconGlyph.Text = startGlyph;
                // Icon size is 14, 16 or 18 for small, medium and large. LineHeight matches it so
                // the glyph line is as tall as the glyph.
                int startIconSize = size switch { "small" => 14, "large" => 18, _ => 16 };
                _startIconGlyph.FontSize = startIconSize;
                _startIconGlyph.LineHeight = startIconSize;
            }

            // Text
            bool showText = !string.IsNullOrWhiteSpace(clampedText);
            _textBlock.IsVisible = showText;
            if (showText)
            {
                _textBlock.Text = clampedText;
            }

            // End icon (resolved only when reference changes)
            ResolveEndIcon(out var endGlyph);
            bool showEnd = !isLoading && endGlyph != null;
            _endIconGlyph.IsVisible = showEnd;
            if (showEnd)
            {
                _endIconGlyph.Text = endGlyph;
                int endIconSize = size switch { "small" => 14, "large" => 18, _ => 16 };
                _endIconGlyph.FontSize = endIconSize;
                _endIconGlyph.LineHeight = endIconSize;
            }
        }

        /// <summary>
        /// Blank names clear the cache, so setting the same name again later forces a fresh lookup.
        /// The out result is null for a blank name or for one that FluentIconGlyphs.TryResolve
        /// rejects.
        /// </summary>
        private void ResolveStartIcon(out string? glyph)
        {
            var icon = StartIcon;
            if (string.IsNullOrWhiteSpace(icon))
            {
                _lastStartIcon = null;
                _cachedStartGlyph = null;
                glyph = null;
                return;
            }

            // The comparison is ordinal and case-sensitive, so "Add" after "add" triggers a new
            // lookup.
            if (icon != _lastStartIcon)
            {
                _lastStartIcon = icon;
                if (!FluentIconGlyphs.TryResolve(icon, out var resolved))
                {
                    _cachedStartGlyph = null;
                }
                else
                {
                    _cachedStartGlyph = resolved;
                }
            }

            glyph = _cachedStartGlyph;
        }

        /// <summary>
        /// Same logic as ResolveStartIcon, applied to EndIcon with its own cache fields.
        /// </summary>
        private void ResolveEndIcon(out string? glyph)
        {
            var icon = EndIcon;
            if (string.IsNullOrWhiteSpace(icon))
            {
                _lastEndIcon = null;
                _cachedEndGlyph = null;
                glyph = null;
                return;
            }

            if (icon != _lastEndIcon)
            {
                _lastEndIcon = icon;
                if (!FluentIconGlyphs.TryResolve(icon, out var resolved))
                {
                    _cachedEndGlyph = null;
                }
                else
                {
                    _cachedEndGlyph = resolved;
                }
            }

            glyph = _cachedEndGlyph;
        }

        /// <summary>
        /// Lowercases without trimming, so " danger" with a leading space falls to accent.
        /// </summary>
        private static string NormalizeVariant(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return "accent";
            }

            return value.ToLowerInvariant() switch
            {
                "danger" => "danger",
                "secondary" => "secondary",
                "link" => "link",
                "ghost" => "ghost",
                _ => "accent",
            };
        }

        /// <summary>
        /// Maps Size the same way: "Large" becomes large, while "lg" or null becomes medium.
        /// </summary>
        private static string NormalizeSize(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return "medium";
            }

            return value.ToLowerInvariant() switch
            {
                "small" => "small",
                "large" => "large",
                _ => "medium",
            };
        }
    }
}
