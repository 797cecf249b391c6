using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// A side pane (filters, context) beside <see cref="MainContent"/>: open it shows a header, the content and a footer;
/// closed it folds into a compact button with a badge. Docked it takes a column, as overlay it floats over the main content.
/// </summary>
public class PeldevioContextPane : ContentControl
{
    /// <summary>
    /// TwoWay by default, so the close and compact clicks flow back to a bound source. The pane
    /// starts open.
    /// </summary>
    public static readonly StyledProperty<bool> IsOpenProperty =
        AvaloniaProperty.Register<PeldevioContextPane, bool>(nameof(IsOpen), true, defaultBindingMode: BindingMode.TwoWay);
    public static readonly StyledProperty<string?> HeaderProperty = AvaloniaProperty.Register<PeldevioContextPane, string?>(nameof(Header));
    public static readonly StyledProperty<string?> HeaderSubtitleProperty = AvaloniaProperty.Register<PeldevioContextPane, string?>(nameof(HeaderSubtitle));
    public static readonly StyledProperty<bool> ShowHeaderProperty = AvaloniaProperty.Register<PeldevioContextPane, bool>(nameof(ShowHeader), true);
    public static readonly StyledProperty<bool> ShowCloseButtonProperty = AvaloniaProperty.Register<PeldevioContextPane, bool>(nameof(ShowCloseButton), true);
    public static readonly StyledProperty<bool> ShowFooterProperty = AvaloniaProperty.Register<PeldevioContextPane, bool>(nameof(ShowFooter));
    public static readonly StyledProperty<string?> EmptyMessageProperty = AvaloniaProperty.Register<PeldevioContextPane, string?>(nameof(EmptyMessage));
    public static readonly StyledProperty<string?> CompactGlyphProperty = AvaloniaProperty.Register<PeldevioContextPane, string?>(nameof(CompactGlyph));
    public static readonly StyledProperty<string?> CompactButtonTextProperty = AvaloniaProperty.Register<PeldevioContextPane, string?>(nameof(CompactButtonText));
    /// <summary>
    /// Also the smallest width a resize drag can give the pane.
    /// </summary>
    public static readonly StyledProperty<double> CompactButtonWidthProperty = AvaloniaProperty.Register<PeldevioContextPane, double>(nameof(CompactButtonWidth), 40d);
    public static readonly StyledProperty<double> CompactButtonHeightProperty = AvaloniaProperty.Register<PeldevioContextPane, double>(nameof(CompactButtonHeight), 36d);
    public static readonly StyledProperty<object?> BadgeProperty = AvaloniaProperty.Register<PeldevioContextPane, object?>(nameof(Badge));
    public static readonly StyledProperty<string?> BadgeTextProperty = AvaloniaProperty.Register<PeldevioContextPane, string?>(nameof(BadgeText));
    /// <summary>
    /// Used only while the pane is open. When closed, EffectivePaneWidth ignores it.
    /// </summary>
    public static readonly StyledProperty<double> PaneWidthProperty = AvaloniaProperty.Register<PeldevioContextPane, double>(nameof(PaneWidth), 300d);
    public static readonly StyledProperty<bool> IsBusyProperty = AvaloniaProperty.Register<PeldevioContextPane, bool>(nameof(IsBusy));
    public static readonly StyledProperty<bool> AllowResizeProperty = AvaloniaProperty.Register<PeldevioContextPane, bool>(nameof(AllowResize));
    public static readonly StyledProperty<string> DisplayModeProperty = AvaloniaProperty.Register<PeldevioContextPane, string>(nameof(DisplayMode), "Docked");
    public static readonly StyledProperty<string> PanePlacementProperty = AvaloniaProperty.Register<PeldevioContextPane, string>(nameof(PanePlacement), "Left");
    public static readonly StyledProperty<object?> FooterContentProperty = AvaloniaProperty.Register<PeldevioContextPane, object?>(nameof(FooterContent));
    public static readonly StyledProperty<object?> MainContentProperty = AvaloniaProperty.Register<PeldevioContextPane, object?>(nameof(MainContent));
    public static readonly StyledProperty<IDataTemplate?> MainContentTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(MainContentTemplate));
    public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(HeaderTemplate));
    public static readonly StyledProperty<IDataTemplate?> FooterTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(FooterTemplate));
    public static readonly StyledProperty<IDataTemplate?> EmptyTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(EmptyTemplate));
    public static readonly StyledProperty<IDataTemplate?> BusyTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(BusyTemplate));
    public static readonly StyledProperty<IDataTemplate?> CompactButtonTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(CompactButtonTemplate));
    public static readonly StyledProperty<IDataTemplate?> BadgeTemplateProperty = AvaloniaProperty.Register<PeldevioContextPane, IDataTemplate?>(nameof(BadgeTemplate));

    /// <summary>
    /// Read-only values computed in UpdateState for the template to bind to.
    /// </summary>
    public static readonly DirectProperty<PeldevioContextPane, double> EffectivePaneWidthProperty =
        AvaloniaProperty.RegisterDirect<PeldevioContextPane, double>(nameof(EffectivePaneWidth), o => o.EffectivePaneWidth);
    public static readonly DirectProperty<PeldevioContextPane, string?> ResolvedPaneTitleProperty =
        AvaloniaProperty.RegisterDirect<PeldevioContextPane, string?>(nameof(ResolvedPaneTitle), o => o.ResolvedPaneTitle);
    public static readonly DirectProperty<PeldevioContextPane, string?> ResolvedCompactButtonGlyphProperty =
        AvaloniaProperty.RegisterDirect<PeldevioContextPane, string?>(nameof(ResolvedCompactButtonGlyph), o => o.ResolvedCompactButtonGlyph);
    public static readonly DirectProperty<PeldevioContextPane, string?> ResolvedCompactButtonTextProperty =
        AvaloniaProperty.RegisterDirect<PeldevioContextPane, string?>(nameof(ResolvedCompactButtonText), o => o.ResolvedCompactButtonText);
    public static readonly DirectProperty<PeldevioContextPane, string?> ResolvedBadgeTextProperty =
        AvaloniaProperty.RegisterDirect<PeldevioContextPane, string?>(nameof(ResolvedBadgeText), o => o.ResolvedBadgeText);

    private double _effectivePaneWidth;
    private string? _resolvedPaneTitle;
    private string? _resolvedCompactButtonGlyph;
    private string? _resolvedCompactButtonText;
    private string? _resolvedBadgeText;
    private Button? _closeButton;
    private Button? _compactButton;
    private Border? _resizeGrip;
    /// <summary>
    /// Pointer X and PaneWidth at the press. Each move is measured from these, not from the
    /// previous move.
    /// </summary>
    private double _resizeStartX, _resizeStartWidth;

    public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public string? Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public string? HeaderSubtitle { get => GetValue(HeaderSubtitleProperty); set => SetValue(HeaderSubtitleProperty, value); }
    public bool ShowHeader { get => GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
    public bool ShowCloseButton { get => GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
    public bool ShowFooter { get => GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
    public string? EmptyMessage { get => GetValue(EmptyMessageProperty); set => SetValue(EmptyMessageProperty, value); }
    public string? CompactGlyph { get => GetValue(CompactGlyphProperty); set => SetValue(CompactGlyphProperty, value); }
    public string? CompactButtonText { get => GetValue(CompactButtonTextProperty); set => SetValue(CompactButtonTextProperty, value); }
    public double CompactButtonWidth { get => GetValue(CompactButtonWidthProperty); set => SetValue(CompactButtonWidthProperty, value); }
    public double CompactButtonHeight { get => GetValue(CompactButtonHeightProperty); set => SetValue(CompactButtonHeightProperty, value); }
    public object? Badge { get => GetValue(BadgeProperty); set => SetValue(BadgeProperty, value); }
    public string? BadgeText { get => GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
    public double PaneWidth { get => GetValue(PaneWidthProperty); set => SetValue(PaneWidthProperty, value); }
    public bool IsBusy { get => GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public bool AllowResize { get => GetValue(AllowResizeProperty); set => SetValue(AllowResizeProperty, value); }
    /// <summary>"Docked" (the pane takes a column) or "Overlay" (it floats over the main content).</summary>
    public string DisplayMode { get => GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
    /// <summary>"Left" or "Right".</summary>
    public string PanePlacement { get => GetValue(PanePlacementProperty); set => SetValue(PanePlacementProperty, value); }
    public object? FooterContent { get => GetValue(FooterContentProperty); set => SetValue(FooterContentProperty, value); }
    public object? MainContent { get => GetValue(MainContentProperty); set => SetValue(MainContentProperty, value); }
    public IDataTemplate? MainContentTemplate { get => GetValue(MainContentTemplateProperty); set => SetValue(MainContentTemplateProperty, value); }
    public IDataTemplate? HeaderTemplate { get => GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public IDataTemplate? FooterTemplate { get => GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
    public IDataTemplate? EmptyTemplate { get => GetValue(EmptyTemplateProperty); set => SetValue(EmptyTemplateProperty, value); }
    public IDataTemplate? BusyTemplate { get => GetValue(BusyTemplateProperty); set => SetValue(BusyTemplateProperty, value); }
    public IDataTemplate? CompactButtonTemplate { get => GetValue(CompactButtonTemplateProperty); set => SetValue(CompactButtonTemplateProperty, value); }
    public IDataTemplate? BadgeTemplate { get => GetValue(BadgeTemplateProperty); set => SetValue(BadgeTemplateProperty, value); }

    public double EffectivePaneWidth { get => _effectivePaneWidth; private set => SetAndRaise(EffectivePaneWidthProperty, ref _effectivePaneWidth, value); }
    public string? ResolvedPaneTitle { get => _resolvedPaneTitle; private set => SetAndRaise(ResolvedPaneTitleProperty, ref _resolvedPaneTitle, value); }
    public string? ResolvedCompactButtonGlyph { get => _resolvedCompactButtonGlyph; private set => SetAndRaise(ResolvedCompactButtonGlyphProperty, ref _resolvedCompactButtonGlyph, value); }
    public string? ResolvedCompactButtonText { get => _resolvedCompactButtonText; private set => SetAndRaise(ResolvedCompactButtonTextProperty, ref _resolvedCompactButtonText, value); }
    public string? ResolvedBadgeText { get => _resolvedBadgeText; private set => SetAndRaise(ResolvedBadgeTextProperty, ref _resolvedBadgeText, value); }

    public PeldevioContextPane()
    {
        // Sets the pseudo-classes, classes and resolved values for the defaults before any
        // property changes.
        UpdateState();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Detach from the previous template's parts before looking up the new ones. A reapplied
        // template then leaves no handlers on old parts and none twice on new ones. A part the
        // template lacks just turns its feature off.
        if (_closeButton is not null) _closeButton.Click -= OnCloseClick;
        if (_compactButton is not null) _compactButton.Click -= OnCompactClick;
        if (_resizeGrip is not null) _resizeGrip.PointerPressed -= OnResizeGripPressed;
        if (_resizeGrip is not null) _resizeGrip.PointerMoved -= OnResizeGripMoved;
        _closeButton = e.NameScope.Find<Button>("PART_CloseButton");
        _compactButton = e.NameScope.Find<Button>("PART_CompactButton");
        _resizeGrip = e.NameScope.Find<Border>("PART_ResizeGrip");
        if (_closeButton is not null) _closeButton.Click += OnCloseClick;
        if (_compactButton is not null) _compactButton.Click += OnCompactClick;
        if (_resizeGrip is not null) _resizeGrip.PointerPressed += OnResizeGripPressed;
        if (_resizeGrip is not null) _resizeGrip.PointerMoved += OnResizeGripMoved;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // && binds tighter than ||. Any non-direct property of this class, plus Content and
        // IsEnabled, triggers a full refresh. Direct properties are left out because UpdateState
        // itself sets them.
        if (change.Property.OwnerType == typeof(PeldevioContextPane) && !change.Property.IsDirect
            || change.Property == ContentProperty || change.Property == IsEnabledProperty)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// SetCurrentValue keeps any binding on IsOpen in place instead of replacing it with a local
    /// value.
    /// </summary>
    private void OnCloseClick(object? sender, RoutedEventArgs e) => SetCurrentValue(IsOpenProperty, false);

    private void OnCompactClick(object? sender, RoutedEventArgs e) => SetCurrentValue(IsOpenProperty, true);

    private void OnResizeGripPressed(object? sender, PointerPressedEventArgs e)
    {
        (_resizeStartX, _resizeStartWidth) = (e.GetPosition(this).X, PaneWidth);
        // Capturing keeps move events coming after the pointer leaves the grip. The move handler
        // acts only while this capture holds.
        e.Pointer.Capture(_resizeGrip);
        e.Handled = true;
    }

    private void OnResizeGripMoved(object? sender, PointerEventArgs e)
    {
        if (!ReferenceEquals(e.Pointer.Captured, _resizeGrip)) return;
        // For a right-side pane, dragging left widens it, so the delta is negated. From 300 with
        // the pointer moved 50 left, a right pane becomes 350 and a left pane 250.
        var delta = e.GetPosition(this).X - _resizeStartX;
        var right = string.Equals(PanePlacement, "Right", StringComparison.OrdinalIgnoreCase);
        // The upper bound is the control's width, but never below CompactButtonWidth. Math.Clamp
        // throws when min exceeds max, as it would with Bounds.Width 0 before layout. With width
        // 40 and bounds 0, the result is 40.
        SetCurrentValue(PaneWidthProperty, Math.Clamp(_resizeStartWidth + (right ? -delta : delta), CompactButtonWidth, Math.Max(CompactButtonWidth, Bounds.Width)));
    }

    private void UpdateState()
    {
        // Only "Right" and "Overlay", in any case, are recognised. Any other value means a left,
        // docked pane.
        var right = string.Equals(PanePlacement, "Right", StringComparison.OrdinalIgnoreCase);
        var overlay = string.Equals(DisplayMode, "Overlay", StringComparison.OrdinalIgnoreCase);
        var badge = Badge?.ToString();

        // When closed the width is NaN, which Avalonia treats as auto size.
        EffectivePaneWidth = IsOpen ? PaneWidth : double.NaN;
        ResolvedPaneTitle = Header;
        // A blank glyph defaults to "Filter". A name FluentIconGlyphs cannot resolve is passed
        // through raw, and stays blank if the default does not resolve.
        ResolvedCompactButtonGlyph = FluentIconGlyphs.TryResolve(string.IsNullOrWhiteSpace(CompactGlyph) ? "Filter" : CompactGlyph, out var glyph)
            ? glyph
            : CompactGlyph;
        ResolvedCompactButtonText = CompactButtonText;
        // Badge's text wins over BadgeText unless it is null, empty or whitespace.
        ResolvedBadgeText = string.IsNullOrWhiteSpace(badge) ? BadgeText : badge;

        PseudoClasses.Set(":open", IsOpen);
        PseudoClasses.Set(":closed", !IsOpen);
        PseudoClasses.Set(":busy", IsBusy);
        // "Active filters" only means the resolved badge text is non-blank.
        PseudoClasses.Set(":has-active-filters", !string.IsNullOrWhiteSpace(ResolvedBadgeText));
        PseudoClasses.Set(":docked", !overlay);
        PseudoClasses.Set(":overlay", overlay);
        PseudoClasses.Set(":left", !right);
        PseudoClasses.Set(":right", right);

        Classes.Set("show-header", ShowHeader);
        Classes.Set("show-close-button", ShowCloseButton);
        Classes.Set("show-footer", ShowFooter);
        Classes.Set("has-footer-content", FooterContent is not null);
        Classes.Set("show-compact-text", !string.IsNullOrWhiteSpace(CompactButtonText));
        // Only null Content counts as empty. An empty string or an empty collection does not.
        Classes.Set("is-empty", Content is null);
        Classes.Set("allow-resize", AllowResize);
        Classes.Set("is-disabled", !IsEnabled);
        Classes.Set("has-header-template", HeaderTemplate is not null);
        Classes.Set("has-empty-template", EmptyTemplate is not null);
        Classes.Set("has-busy-template", BusyTemplate is not null);
        Classes.Set("has-compact-template", CompactButtonTemplate is not null);
        Classes.Set("has-badge-template", BadgeTemplate is not null);
    }
}

/// <summary>A titled group inside a <see cref="PeldevioContextPane"/>.</summary>
public class PeldevioContextPaneSection : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty = AvaloniaProperty.Register<PeldevioContextPaneSection, string?>(nameof(Title));
    public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<PeldevioContextPaneSection, string?>(nameof(Description));

    public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Classes are set only on change. Both start unset, which matches the null defaults.
        if (change.Property == TitleProperty || change.Property == DescriptionProperty)
        {
            Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
            Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        }
    }
}

/// <summary>An action button of a <see cref="PeldevioContextPane"/>; the primary one takes the accent variant.</summary>
public class PeldevioContextPaneAction : PeldevioButton
{
    public static readonly StyledProperty<bool> IsPrimaryProperty = AvaloniaProperty.Register<PeldevioContextPaneAction, bool>(nameof(IsPrimary));

    public bool IsPrimary { get => GetValue(IsPrimaryProperty); set => SetValue(IsPrimaryProperty, value); }
}
