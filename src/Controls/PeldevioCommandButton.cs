using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioCommandButton : PeldevioButton
{
    private const int MaxTextLength = 256;

    public static readonly StyledProperty<string?> IconProperty =
        AvaloniaProperty.Register<PeldevioCommandButton, string?>(nameof(Icon));

    public static readonly StyledProperty<string> AppearanceProperty =
        AvaloniaProperty.Register<PeldevioCommandButton, string>(nameof(Appearance), defaultValue: "Subtle");

    public static readonly StyledProperty<string> IntentProperty =
        AvaloniaProperty.Register<PeldevioCommandButton, string>(nameof(Intent), defaultValue: "Neutral");

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioCommandButton, string?>(nameof(Description));

    public static readonly StyledProperty<string?> IconStartKeyProperty =
        AvaloniaProperty.Register<PeldevioCommandButton, string?>(nameof(IconStartKey));

    private bool _treeBuilt;
    private StackPanel? _rootPanel;
    private StackPanel? _headerPanel;
    private TextBlock? _glyphBlock;
    private TextBlock? _textBlock;
    private TextBlock? _descriptionBlock;

    // Cache de resolución de icono (Fluent glyph) por clave.
    private string? _lastIconKey;
    private string? _cachedGlyph;
    private bool _cachedIsFluent;

    public string? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string Appearance
    {
        get => GetValue(AppearanceProperty);
        set => SetValue(AppearanceProperty, value);
    }

    public string Intent
    {
        get => GetValue(IntentProperty);
        set => SetValue(IntentProperty, value);
    }

    public string? Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string? IconStartKey
    {
        get => GetValue(IconStartKeyProperty);
        set => SetValue(IconStartKeyProperty, value);
    }

    public PeldevioCommandButton()
    {
        Variant = "Ghost";
        Size = "Medium";
        // Sets the initial classes so styles match even if no tracked property ever changes.
        RefreshCommandState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Description and every icon source are listed because they drive the has-description and
        // has-icon classes, not only the content.
        if (change.Property == DescriptionProperty
            || change.Property == IconStartKeyProperty
            || change.Property == IconProperty
            || change.Property == AppearanceProperty
            || change.Property == IntentProperty
            || change.Property == StartIconProperty
            || change.Property == TextProperty
            || change.Property == SizeProperty)
        {
            RefreshCommandState();
            // Before the first BuildContent the tree doesn't exist. Classes are still refreshed,
            // but content waits until the base control asks for it.
            if (_treeBuilt)
            {
                Content = BuildContent(NormalizeCommandSize(Size));
            }
        }
    }

    protected override object? BuildContent(string size)
    {
        // The tree is built once and reused. Later calls only reapply state to the same panel, so
        // BuildContent always returns the same _rootPanel instance.
        if (!_treeBuilt)
        {
            BuildTree();
            _treeBuilt = true;
        }

        // Normalizing again is harmless because normalized values map to themselves.
        ApplyState(NormalizeCommandSize(size));
        return _rootPanel!;
    }

    private void BuildTree()
    {
        _glyphBlock = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 16,
            // Mismo color que el texto: lo hereda del Foreground del TemplatedControl.
            [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty]
        };

        _textBlock = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 14,
            FontWeight = FontWeight.Normal,
            [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty]
        };

        _headerPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        _headerPanel.Children.Add(_glyphBlock);
        _headerPanel.Children.Add(_textBlock);

        _descriptionBlock = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            Opacity = 0.85,
            [!TextBlock.ForegroundProperty] = this[!TemplatedControl.ForegroundProperty]
        };

        _rootPanel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center
        };
        _rootPanel.Children.Add(_headerPanel);
        _rootPanel.Children.Add(_descriptionBlock);
    }

    private void ApplyState(string normalizedSize)
    {
        var icon = ResolveIconKey();
        var hasIcon = !string.IsNullOrWhiteSpace(icon);
        _glyphBlock!.IsVisible = hasIcon;

        if (hasIcon)
        {
            var glyph = ResolveGlyph(icon!, out var isFluent);
            // Fallback a clave cruda solo cuando no hay glifo Fluent que mostrar.
            _glyphBlock.Text = isFluent ? glyph : icon;
            _glyphBlock.FontFamily = isFluent
                ? FluentIconGlyphs.FontFamily
                : FontFamily.Default;
            _glyphBlock.FontWeight = isFluent
                ? FontWeight.Normal
                : FontWeight.Bold;
        }

        var text = Text;
        // Text longer than 256 characters is cut to its first 256.
        if (text?.Length > MaxTextLength)
        {
            text = text[..MaxTextLength];
        }

        // Null, empty or whitespace text shows the placeholder "Button".
        _textBlock!.Text = string.IsNullOrWhiteSpace(text) ? "Button" : text;

        var hasDescription = !string.IsNullOrWhiteSpace(Description);
        _descriptionBlock!.IsVisible = hasDescription;
        if (hasDescription)
        {
            _descriptionBlock.Text = Description;
            _descriptionBlock.FontSize = normalizedSize == "small" ? 10 : 11;
        }

        _headerPanel!.Spacing = 6;
        // Spacing between header and description applies only when the description is visible.
        _rootPanel!.Spacing = hasDescription ? 2 : 0;
    }

    private string? ResolveGlyph(string iconKey, out bool isFluent)
    {
        if (string.IsNullOrWhiteSpace(iconKey))
        {
            // A blank key clears the cache, so the next non-blank key always triggers a fresh
            // lookup.
            _lastIconKey = null;
            _cachedGlyph = null;
            isFluent = false;
            return null;
        }

        // The glyph is looked up again only when the key changes (ordinal comparison). Repeated
        // ApplyState calls with the same icon reuse _cachedGlyph and _cachedIsFluent.
        if (!string.Equals(iconKey, _lastIconKey, StringComparison.Ordinal))
        {
            _lastIconKey = iconKey;
            _cachedIsFluent = FluentIconGlyphs.TryResolve(iconKey, out _cachedGlyph);
        }

        isFluent = _cachedIsFluent;
        return _cachedGlyph;
    }

    private void RefreshCommandState()
    {
        var appearance = NormalizeAppearance(Appearance);
        var intent = NormalizeIntent(Intent);

        // Each appearance and intent flag is set on or off on every call, so exactly one class of
        // each group stays active.
        Classes.Set("command", true);
        Classes.Set("appearance-subtle", appearance == "subtle");
        Classes.Set("appearance-outline", appearance == "outline");
        Classes.Set("appearance-filled-subtle", appearance == "filled-subtle");
        Classes.Set("intent-neutral", intent == "neutral");
        Classes.Set("intent-positive", intent == "positive");
        Classes.Set("intent-destructive", intent == "destructive");
        Classes.Set("intent-warning", intent == "warning");
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("has-icon", !string.IsNullOrWhiteSpace(ResolveIconKey()));
    }

    private string? ResolveIconKey()
    {
        // Precedence is Icon, then IconStartKey, then StartIcon. StartIcon is returned even when
        // blank, so callers must test for whitespace themselves.
        if (!string.IsNullOrWhiteSpace(Icon))
        {
            return Icon;
        }

        if (!string.IsNullOrWhiteSpace(IconStartKey))
        {
            return IconStartKey;
        }

        return StartIcon;
    }

    /// <summary>
    /// Input is trimmed and lowercased, and null or unknown values fall back to the default. For
    /// example, " FilledSubtle " becomes "filled-subtle".
    /// </summary>
    private static string NormalizeAppearance(string? value) => value?.Trim().ToLowerInvariant() switch
    {
        "outline" => "outline",
        "filled-subtle" or "filledsubtle" => "filled-subtle",
        _ => "subtle"
    };

    /// <summary>
    /// "danger" is accepted as an alias. For example, " Danger " becomes "destructive".
    /// </summary>
    private static string NormalizeIntent(string? value) => value?.Trim().ToLowerInvariant() switch
    {
        "positive" => "positive",
        "destructive" or "danger" => "destructive",
        "warning" => "warning",
        _ => "neutral"
    };

    private static string NormalizeCommandSize(string? value) => value?.Trim().ToLowerInvariant() switch
    {
        "small" => "small",
        "large" => "large",
        _ => "medium"
    };
}
