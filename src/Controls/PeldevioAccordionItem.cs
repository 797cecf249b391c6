/*
 * An expandable panel control with a header (title, subtitle and an indicator glyph) and a content
 * region that opens and closes by animating its MaxHeight and opacity. Property changes run
 * through OnPropertyChanged into RefreshState, which sets style classes, and ApplyChromeState,
 * which sets brushes; expansion and indicator changes also run ApplyExpandedState and
 * ApplyIndicatorState. Settings left unset on the item fall back to the nearest PeldevioAccordion
 * ancestor, then to fixed defaults. Template parts are found in OnApplyTemplate, and every Apply
 * method skips parts that are still null, so calls made before the template exists only update
 * classes.
 */
using System;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioAccordionItem : ContentControl
{
    /// <summary>
    /// The content border's MaxHeight moves between 0 and this value rather than to the content's
    /// measured height, so an expanded body is capped at 480. A shorter body, for example 120 tall,
    /// is fully shown once the animated MaxHeight passes 120, before the transition ends.
    /// </summary>
    private const double ExpandedContentMaxHeight = 480;

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, string?>(nameof(Title));

    /// <summary>
    /// An alias of Title. OnPropertyChanged copies each one into the other, so setting either one
    /// updates both.
    /// </summary>
    public static readonly StyledProperty<string?> HeaderProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, string?>(nameof(Header));

    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, string?>(nameof(Subtitle));

    /// <summary>
    /// Two-way by default, so a bound source gets the new value when a header click toggles the
    /// item.
    /// </summary>
    public static readonly StyledProperty<bool> IsExpandedProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, bool>(nameof(IsExpanded), defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Null means inherit: ResolveIndicatorPlacement uses the host accordion's
    /// ItemIndicatorPlacement, and Left when there is no host.
    /// </summary>
    public static readonly StyledProperty<PeldevioAccordionIndicatorPlacement?> IndicatorPlacementProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, PeldevioAccordionIndicatorPlacement?>(nameof(IndicatorPlacement), null);

    /// <summary>
    /// Null means inherit: ResolveIndicatorStyle uses the host accordion's ItemIndicatorStyle, and
    /// Chevron when there is no host.
    /// </summary>
    public static readonly StyledProperty<PeldevioAccordionIndicatorStyle?> IndicatorStyleProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, PeldevioAccordionIndicatorStyle?>(nameof(IndicatorStyle), null);

    public static readonly StyledProperty<Thickness> HeaderPaddingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, Thickness>(nameof(HeaderPadding), new Thickness(12, 8));

    public static readonly StyledProperty<Thickness> ContentPaddingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, Thickness>(nameof(ContentPadding), new Thickness(12, 8, 12, 12));

    /// <summary>
    /// Transparent is only a last resort. While this property is unset, ApplyChromeState uses the
    /// theme's PeldevioBrushSurface resource first.
    /// </summary>
    public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(HeaderBackground), Brushes.Transparent);

    /// <summary>
    /// DefaultBrush runs once, when the type is initialized. If no application or resource is
    /// available at that moment, the hex colour becomes the default for every instance.
    /// </summary>
    public static readonly StyledProperty<IBrush?> HoverBackgroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(HoverBackground), DefaultBrush("PeldevioBrushSurfaceHover", "#F3F2F1"));

    public static readonly StyledProperty<IBrush?> ExpandedBackgroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(ExpandedBackground), DefaultBrush("PeldevioBrushSurfaceSubtle", "#F8FAFD"));

    public static readonly StyledProperty<IBrush?> ContentBorderBrushProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(ContentBorderBrush), DefaultBrush("PeldevioBrushBorder", "#D9E3EE"));

    /// <summary>
    /// Pushed into HeaderColumnSpacing and ContentColumnSpacing by ApplyColumnSpacingDefaults, but
    /// only into those that have not been set on their own.
    /// </summary>
    public static readonly StyledProperty<double> ColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(ColumnSpacing), 12d);

    public static readonly StyledProperty<double> HeaderColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(HeaderColumnSpacing), 12d);

    public static readonly StyledProperty<double> ContentColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(ContentColumnSpacing), 12d);

    public static readonly StyledProperty<double> TitleFontSizeProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(TitleFontSize), 15d);

    /// <summary>
    /// Null means the theme's PeldevioBrushTextPrimary brush is used when ApplyChromeState runs.
    /// </summary>
    public static readonly StyledProperty<IBrush?> TitleForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(TitleForeground));

    public static readonly StyledProperty<double> SubtitleFontSizeProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, double>(nameof(SubtitleFontSize), 12d);

    public static readonly StyledProperty<IBrush?> SubtitleForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(SubtitleForeground));

    /// <summary>
    /// Null means the indicator uses PeldevioBrushAccent while collapsed.
    /// ExpandedIndicatorForeground, or PeldevioBrushTextPrimary, replaces it while expanded.
    /// </summary>
    public static readonly StyledProperty<IBrush?> IndicatorForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(IndicatorForeground));

    public static readonly StyledProperty<IBrush?> ExpandedIndicatorForegroundProperty =
        AvaloniaProperty.Register<PeldevioAccordionItem, IBrush?>(nameof(ExpandedIndicatorForeground));

    /// <summary>
    /// Template parts from OnApplyTemplate. Each one stays null if the template has no part with
    /// the matching name.
    /// </summary>
    private Border? _surface;
    private Border? _headerHost;
    private TextBlock? _titleText;
    private TextBlock? _subtitleText;
    private TextBlock? _leftIndicatorText;
    private TextBlock? _rightIndicatorText;
    private Border? _contentBorder;
    /// <summary>
    /// Tracked by the header's enter and exit handlers. It only affects the header background while
    /// the item is collapsed.
    /// </summary>
    private bool _isHeaderPointerOver;
    /// <summary>
    /// Set the first time a spacing value changes outside ApplyColumnSpacingDefaults, and never
    /// cleared. From then on a ColumnSpacing change no longer overwrites that spacing.
    /// </summary>
    private bool _hasExplicitHeaderColumnSpacing;
    private bool _hasExplicitContentColumnSpacing;
    /// <summary>
    /// True only while ApplyColumnSpacingDefaults writes values, so its own writes are not mistaken
    /// for explicit settings.
    /// </summary>
    private bool _syncingColumnSpacing;
    /// <summary>
    /// Stops the Title-to-Header copy from echoing back as a Header-to-Title copy, and the reverse.
    /// </summary>
    private bool _syncingHeader;
    /// <summary>
    /// The ancestor lookup result, including a null result. It stays valid until a Parent change
    /// clears _hostCacheValid.
    /// </summary>
    private PeldevioAccordion? _cachedHost;
    private bool _hostCacheValid;
    /// <summary>
    /// Kept so later motion updates can change duration and easing in place instead of rebuilding
    /// the border's transitions.
    /// </summary>
    private DoubleTransition? _maxHeightTransition;
    private DoubleTransition? _opacityTransition;
    /// <summary>
    /// Cleared on each template application, because the new content border has none of these
    /// transitions attached.
    /// </summary>
    private bool _transitionsInitialized;

    public PeldevioAccordionItem()
    {
        // Adding or removing rows toggles the has-rows class.
        Rows.CollectionChanged += OnRowsCollectionChanged;
        // Theme brushes are copied into the parts rather than bound, so a theme variant switch has
        // to resolve them again.
        ActualThemeVariantChanged += (_, _) => ApplyChromeState();
        // Sets the initial style classes before any template or parent exists.
        RefreshState();
    }

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public string? Subtitle
    {
        get => GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public bool IsExpanded
    {
        get => GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public PeldevioAccordionIndicatorPlacement? IndicatorPlacement
    {
        get => GetValue(IndicatorPlacementProperty);
        set => SetValue(IndicatorPlacementProperty, value);
    }

    public PeldevioAccordionIndicatorStyle? IndicatorStyle
    {
        get => GetValue(IndicatorStyleProperty);
        set => SetValue(IndicatorStyleProperty, value);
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

    public IBrush? HeaderBackground
    {
        get => GetValue(HeaderBackgroundProperty);
        set => SetValue(HeaderBackgroundProperty, value);
    }

    public IBrush? HoverBackground
    {
        get => GetValue(HoverBackgroundProperty);
        set => SetValue(HoverBackgroundProperty, value);
    }

    public IBrush? ExpandedBackground
    {
        get => GetValue(ExpandedBackgroundProperty);
        set => SetValue(ExpandedBackgroundProperty, value);
    }

    public IBrush? ContentBorderBrush
    {
        get => GetValue(ContentBorderBrushProperty);
        set => SetValue(ContentBorderBrushProperty, value);
    }

    public double ColumnSpacing
    {
        get => GetValue(ColumnSpacingProperty);
        set => SetValue(ColumnSpacingProperty, value);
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

    public double TitleFontSize
    {
        get => GetValue(TitleFontSizeProperty);
        set => SetValue(TitleFontSizeProperty, value);
    }

    public IBrush? TitleForeground
    {
        get => GetValue(TitleForegroundProperty);
        set => SetValue(TitleForegroundProperty, value);
    }

    public double SubtitleFontSize
    {
        get => GetValue(SubtitleFontSizeProperty);
        set => SetValue(SubtitleFontSizeProperty, value);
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

    public IBrush? ExpandedIndicatorForeground
    {
        get => GetValue(ExpandedIndicatorForegroundProperty);
        set => SetValue(ExpandedIndicatorForegroundProperty, value);
    }

    public AvaloniaList<PeldevioAccordionRow> Rows { get; } = new();

    private void OnRowsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        => RefreshState();

    private bool HasRows => Rows.Count > 0;

    /// <summary>
    /// Routes every property change to the refresh steps that depend on it.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // SetCurrentValue updates Header without replacing a binding or local value source on it.
        // The flag makes the nested Header notification skip the block below.
        if (!_syncingHeader && change.Property == TitleProperty)
        {
            _syncingHeader = true;
            SetCurrentValue(HeaderProperty, change.GetNewValue<string?>());
            _syncingHeader = false;
        }

        // A change made directly to Header reaches the refresh list below through the nested Title
        // change that this copy raises, because Header itself is not in that list.
        if (!_syncingHeader && change.Property == HeaderProperty)
        {
            _syncingHeader = true;
            SetCurrentValue(TitleProperty, change.GetNewValue<string?>());
            _syncingHeader = false;
        }

        // Anything that affects style classes or brushes refreshes both.
        if (change.Property == TitleProperty
            || change.Property == SubtitleProperty
            || change.Property == IsExpandedProperty
            || change.Property == IndicatorPlacementProperty
            || change.Property == IndicatorStyleProperty
            || change.Property == BackgroundProperty
            || change.Property == HeaderBackgroundProperty
            || change.Property == HoverBackgroundProperty
            || change.Property == ExpandedBackgroundProperty
            || change.Property == TitleForegroundProperty
            || change.Property == SubtitleForegroundProperty
            || change.Property == IndicatorForegroundProperty
            || change.Property == ExpandedIndicatorForegroundProperty)
        {
            RefreshState();
            ApplyChromeState();
            // Only expansion and indicator settings change the content height, the opacity or the
            // glyph, so only these three pay for those updates.
            if (change.Property == IsExpandedProperty
                || change.Property == IndicatorPlacementProperty
                || change.Property == IndicatorStyleProperty)
            {
                ApplyExpandedState();
                ApplyIndicatorState();
            }
        }

        // A ColumnSpacing change spreads to the derived spacings. A direct change to a derived
        // spacing marks it explicit, unless that change came from the spread itself.
        if (change.Property == ColumnSpacingProperty)
            ApplyColumnSpacingDefaults();
        else if (change.Property == HeaderColumnSpacingProperty && !_syncingColumnSpacing)
            _hasExplicitHeaderColumnSpacing = true;
        else if (change.Property == ContentColumnSpacingProperty && !_syncingColumnSpacing)
            _hasExplicitContentColumnSpacing = true;

        // A new parent may sit under a different accordion, or under none, so the host is looked
        // up again and every host-derived setting is reapplied.
        if (change.Property == StyledElement.ParentProperty)
        {
            _hostCacheValid = false;
            SyncFromAccordion();
        }
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Unhooks the previous header part so that applying the template again does not leave
        // handlers on the old header or toggle twice per click.
        if (_headerHost is not null)
        {
            _headerHost.RemoveHandler(PointerPressedEvent, OnHeaderPointerPressed);
            _headerHost.PointerEntered -= OnHeaderPointerEntered;
            _headerHost.PointerExited -= OnHeaderPointerExited;
        }

        _surface = e.NameScope.Find<Border>("PART_Surface");
        _headerHost = e.NameScope.Find<Border>("PART_HeaderHost");
        _titleText = e.NameScope.Find<TextBlock>("PART_Title");
        _subtitleText = e.NameScope.Find<TextBlock>("PART_Subtitle");
        _leftIndicatorText = e.NameScope.Find<TextBlock>("PART_LeftIndicatorText");
        _rightIndicatorText = e.NameScope.Find<TextBlock>("PART_RightIndicatorText");
        _contentBorder = e.NameScope.Find<Border>("PART_ContentBorder");
        _transitionsInitialized = false;

        if (_headerHost is not null)
        {
            _headerHost.Cursor = new Cursor(StandardCursorType.Hand);
            // Tunnel routing lets the header see the press before child elements inside it can
            // mark it handled.
            _headerHost.AddHandler(
                PointerPressedEvent,
                OnHeaderPointerPressed,
                RoutingStrategies.Tunnel);
            _headerHost.PointerEntered += OnHeaderPointerEntered;
            _headerHost.PointerExited += OnHeaderPointerExited;
        }

        // Transitions are attached before the expanded state is applied, and the chrome is applied
        // last, because it reads parts that these steps have already configured.
        ApplyIndicatorFonts();
        ApplyColumnSpacingDefaults();
        ApplyMotionSettings();
        ApplyExpandedState();
        ApplyIndicatorState();
        ApplyChromeState();
    }

    /// <summary>
    /// Recomputes everything that depends on the host accordion: classes, motion, expansion,
    /// indicator and brushes. It also runs whenever Parent changes.
    /// </summary>
    internal void SyncFromAccordion()
    {
        RefreshState();
        ApplyMotionSettings();
        ApplyExpandedState();
        ApplyIndicatorState();
        ApplyChromeState();
    }

    /// <summary>
    /// The try/finally makes sure the guard flag is cleared even if setting a value throws, so
    /// later direct changes are still recorded as explicit.
    /// </summary>
    private void ApplyColumnSpacingDefaults()
    {
        _syncingColumnSpacing = true;
        try
        {
            if (!_hasExplicitHeaderColumnSpacing)
                SetCurrentValue(HeaderColumnSpacingProperty, ColumnSpacing);

            if (!_hasExplicitContentColumnSpacing)
                SetCurrentValue(ContentColumnSpacingProperty, ColumnSpacing);
        }
        finally
        {
            _syncingColumnSpacing = false;
        }
    }

    private void OnHeaderPointerEntered(object? sender, PointerEventArgs e)
    {
        _isHeaderPointerOver = true;
        ApplyChromeState();
    }

    private void OnHeaderPointerExited(object? sender, PointerEventArgs e)
    {
        _isHeaderPointerOver = false;
        ApplyChromeState();
    }

    /// <summary>
    /// Only a left-button press toggles. Marking the event handled stops it from reaching any other
    /// handler on its route.
    /// </summary>
    private void OnHeaderPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            return;

        IsExpanded = !IsExpanded;
        e.Handled = true;
    }

    /// <summary>
    /// These classes let styles react to the state. For example, an item with whitespace-only Title
    /// text does not get has-title.
    /// </summary>
    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
        Classes.Set("has-rows", HasRows);
        Classes.Set("expanded", IsExpanded);
        Classes.Set("indicator-left", ResolveIndicatorPlacement() == PeldevioAccordionIndicatorPlacement.Left);
        Classes.Set("indicator-right", ResolveIndicatorPlacement() == PeldevioAccordionIndicatorPlacement.Right);
        Classes.Set("indicator-chevron", ResolveIndicatorStyle() == PeldevioAccordionIndicatorStyle.Chevron);
        Classes.Set("indicator-plusminus", ResolveIndicatorStyle() == PeldevioAccordionIndicatorStyle.PlusMinus);
        Classes.Set("show-dividers", ResolveShowItemDividers());
    }

    /// <summary>
    /// While expanded, the surface and the header both take ExpandedBackground, and hover is
    /// ignored. While collapsed, the header shows HoverBackground under the pointer and
    /// HeaderBackground otherwise.
    /// </summary>
    private void ApplyChromeState()
    {
        if (_surface is not null)
            _surface.Background = IsExpanded
                ? ResolveSurfaceBrush(ExpandedBackgroundProperty, "PeldevioBrushSurfaceSubtle")
                : ResolveSurfaceBrush(BackgroundProperty, "PeldevioBrushSurface");
        if (_headerHost is not null)
            _headerHost.Background = IsExpanded
                ? ResolveSurfaceBrush(ExpandedBackgroundProperty, "PeldevioBrushSurfaceSubtle")
                : _isHeaderPointerOver
                    ? ResolveSurfaceBrush(HoverBackgroundProperty, "PeldevioBrushSurfaceHover")
                    : ResolveSurfaceBrush(HeaderBackgroundProperty, "PeldevioBrushSurface");

        // A locally set indicator brush wins. Otherwise the brush switches between the accent and
        // primary text resources as the item opens.
        var indicatorForeground = IsExpanded
            ? ExpandedIndicatorForeground ?? ResolveThemeResource("PeldevioBrushTextPrimary")
            : IndicatorForeground ?? ResolveThemeResource("PeldevioBrushAccent");
        if (_leftIndicatorText is not null)
            _leftIndicatorText.Foreground = indicatorForeground;
        if (_rightIndicatorText is not null)
            _rightIndicatorText.Foreground = indicatorForeground;
        if (_titleText is not null)
            _titleText.Foreground = TitleForeground ?? ResolveThemeResource("PeldevioBrushTextPrimary");
        if (_subtitleText is not null)
            _subtitleText.Foreground = SubtitleForeground ?? ResolveThemeResource("PeldevioBrushTextSecondary");
    }

    // A brush the user set comes first; the theme's, then the property's default, stand in for it.
    private IBrush? ResolveSurfaceBrush(StyledProperty<IBrush?> property, string key)
        => IsSet(property) ? GetValue(property) : ResolveThemeResource(key) ?? GetValue(property);

    /// <summary>
    /// Looks only in the application's resources, not in this control's own resource tree. It
    /// yields null when there is no application, when the key is missing, or when the resource is
    /// not a brush.
    /// </summary>
    private static IBrush? ResolveThemeResource(string key)
    {
        return global::Avalonia.Application.Current?.TryFindResource(key, out var value) == true
            ? value as IBrush
            : null;
    }

    /// <summary>
    /// Used only by the static property defaults above. If the resource is missing, the hex string
    /// is parsed into a solid brush.
    /// </summary>
    private static IBrush DefaultBrush(string resourceKey, string fallbackHex)
        => ResolveThemeResource(resourceKey) ?? new SolidColorBrush(Color.Parse(fallbackHex));

    /// <summary>
    /// Reads duration, opacity animation and easing from the host, or uses 220 ms, true and
    /// CubicOut when there is no host. The first call after a template builds the transitions;
    /// later calls adjust them in place.
    /// </summary>
    private void ApplyMotionSettings()
    {
        if (_contentBorder is null)
            return;

        var host = FindAccordionHostCached();
        var duration = host?.ItemAnimationDuration ?? TimeSpan.FromMilliseconds(220);
        var animateOpacity = host?.ItemAnimateOpacity ?? true;
        var easing = ResolveEasing(host?.ItemAnimationEasing ?? PeldevioAccordionMotionEasing.CubicOut);

        // Update path: existing transitions are retimed, and the opacity transition is attached or
        // detached to follow the host's current setting.
        if (_transitionsInitialized)
        {
            if (_maxHeightTransition is not null)
            {
                _maxHeightTransition.Duration = duration;
                _maxHeightTransition.Easing = easing;
            }

            // Opacity animation may have been off when the transitions were first built, so its
            // transition is created here on demand.
            if (animateOpacity && _opacityTransition is null)
            {
                _opacityTransition = new DoubleTransition
                {
                    Property = Visual.OpacityProperty,
                    Duration = duration,
                    Easing = easing
                };
            }

            if (_opacityTransition is not null)
            {
                _opacityTransition.Duration = duration;
                _opacityTransition.Easing = easing;
                if (animateOpacity)
                {
                    // The check keeps a repeated sync from adding the same transition twice.
                    if (_contentBorder.Transitions?.Contains(_opacityTransition) != true)
                        _contentBorder.Transitions?.Add(_opacityTransition);
                }
                else
                {
                    _contentBorder.Transitions?.Remove(_opacityTransition);
                }
            }

            return;
        }

        // First build for this content border. The new Transitions collection replaces whatever
        // the border had before.
        _maxHeightTransition = new DoubleTransition
        {
            Property = Layoutable.MaxHeightProperty,
            Duration = duration,
            Easing = easing
        };

        var transitions = new Transitions
        {
            _maxHeightTransition
        };

        if (animateOpacity)
        {
            _opacityTransition = new DoubleTransition
            {
                Property = Visual.OpacityProperty,
                Duration = duration,
                Easing = easing
            };

            transitions.Add(_opacityTransition);
        }

        _contentBorder.Transitions = transitions;
        _transitionsInitialized = true;
    }

    /// <summary>
    /// The border always stays visible so the height and opacity animations can play. Collapsing is
    /// done by a MaxHeight of 0.
    /// </summary>
    private void ApplyExpandedState()
    {
        if (_contentBorder is null)
            return;

        _contentBorder.IsVisible = true;
        _contentBorder.MaxHeight = IsExpanded ? ExpandedContentMaxHeight : 0d;
        // With opacity animation off, the content keeps full opacity and only the height
        // collapses.
        _contentBorder.Opacity = ResolveAnimateOpacity()
            ? (IsExpanded ? 1d : 0d)
            : 1d;
        // Collapsed content cannot receive pointer input even while it is still animating closed.
        _contentBorder.IsHitTestVisible = IsExpanded;
    }

    private bool ResolveAnimateOpacity()
        => FindAccordionHostCached()?.ItemAnimateOpacity ?? true;

    /// <summary>
    /// Both indicator parts use the icon font, because their text is set to glyph characters from
    /// FluentIconGlyphs.
    /// </summary>
    private void ApplyIndicatorFonts()
    {
        if (_leftIndicatorText is not null)
            _leftIndicatorText.FontFamily = FluentIconGlyphs.FontFamily;

        if (_rightIndicatorText is not null)
            _rightIndicatorText.FontFamily = FluentIconGlyphs.FontFamily;
    }

    /// <summary>
    /// Both indicator parts get the same glyph, and only the one matching the resolved placement is
    /// shown. With placement Right, for example, the left part is hidden.
    /// </summary>
    private void ApplyIndicatorState()
    {
        var placement = ResolveIndicatorPlacement();
        var indicatorStyle = ResolveIndicatorStyle();
        FluentIconGlyphs.TryResolve(ResolveIndicatorGlyph(indicatorStyle), out var glyph);

        if (_leftIndicatorText is not null)
        {
            _leftIndicatorText.Text = glyph;
            _leftIndicatorText.IsVisible = placement == PeldevioAccordionIndicatorPlacement.Left;
        }

        if (_rightIndicatorText is not null)
        {
            _rightIndicatorText.Text = glyph;
            _rightIndicatorText.IsVisible = placement == PeldevioAccordionIndicatorPlacement.Right;
        }
    }

    /// <summary>
    /// Maps style and state to a glyph name. PlusMinus shows Add while collapsed and Subtract while
    /// expanded; Chevron shows ArrowRight while collapsed and ArrowDown while expanded.
    /// </summary>
    private string ResolveIndicatorGlyph(PeldevioAccordionIndicatorStyle style)
        => style == PeldevioAccordionIndicatorStyle.PlusMinus
            ? (IsExpanded ? "Subtract" : "Add")
            : (IsExpanded ? "ArrowDown" : "ArrowRight");

    /// <summary>
    /// Precedence is the item, then the host, then Left. For example, item null and host Right
    /// gives Right.
    /// </summary>
    private PeldevioAccordionIndicatorPlacement ResolveIndicatorPlacement()
        => IndicatorPlacement ?? FindAccordionHostCached()?.ItemIndicatorPlacement ?? PeldevioAccordionIndicatorPlacement.Left;

    private PeldevioAccordionIndicatorStyle ResolveIndicatorStyle()
        => IndicatorStyle ?? FindAccordionHostCached()?.ItemIndicatorStyle ?? PeldevioAccordionIndicatorStyle.Chevron;

    /// <summary>
    /// Dividers are shown by default when the item has no accordion host.
    /// </summary>
    private bool ResolveShowItemDividers()
        => FindAccordionHostCached()?.ShowItemDividers ?? true;

    /// <summary>
    /// Saves walking the parent chain on every resolve call. A null host is cached as well, until
    /// the next Parent change.
    /// </summary>
    private PeldevioAccordion? FindAccordionHostCached()
    {
        if (!_hostCacheValid)
        {
            _cachedHost = FindAccordionHost();
            _hostCacheValid = true;
        }
        return _cachedHost;
    }

    /// <summary>
    /// Walks the Parent chain and returns the nearest PeldevioAccordion, or null if none is found.
    /// </summary>
    private PeldevioAccordion? FindAccordionHost()
    {
        for (var current = Parent; current is not null; current = current.Parent)
        {
            if (current is PeldevioAccordion host)
                return host;
        }

        return null;
    }

    /// <summary>
    /// Any value not listed, including CubicOut itself, falls back to CubicOut.
    /// </summary>
    private static Easing ResolveEasing(PeldevioAccordionMotionEasing easing)
        => easing switch
        {
            PeldevioAccordionMotionEasing.Linear => LinearEasingCache,
            PeldevioAccordionMotionEasing.SineOut => SineEaseOutCache,
            PeldevioAccordionMotionEasing.CubicInOut => CubicEaseInOutCache,
            _ => CubicEaseOutCache
        };

    /// <summary>
    /// Shared easing instances, so motion updates do not allocate a new easing for each item.
    /// </summary>
    private static readonly LinearEasing LinearEasingCache = new();
    private static readonly SineEaseOut SineEaseOutCache = new();
    private static readonly CubicEaseInOut CubicEaseInOutCache = new();
    private static readonly CubicEaseOut CubicEaseOutCache = new();
}
