/*
 * Implements a side drawer on top of PeldevioOverlayBase: a grid holds a scrim backdrop and a
 * panel border that wraps the base's overlay card, and two toggle buttons are handed to the
 * header. Styled properties for mode, placement, size and scope reach OnPropertyChanged, which
 * calls the Refresh methods. Those methods recompute the panel width, alignment, border and style
 * classes. Opening and closing slide the panel by its own width through transitions on a
 * TranslateTransform, and a timer delays hiding until the close slide has run. The file also holds
 * close-confirmation event arguments and a host control that pairs a drawer stack with a service.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// The whole visual tree is built in the constructor, and later changes flow through
/// OnPropertyChanged into the Refresh methods. Those methods set absolute values from the current
/// state, so rerunning them is harmless.
/// </summary>
public class PeldevioDrawer : PeldevioOverlayBase
{
    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioDrawer, string?>(nameof(Subtitle));

    public static readonly StyledProperty<bool> ShowSizeToggleProperty =
        AvaloniaProperty.Register<PeldevioDrawer, bool>(nameof(ShowSizeToggle), false);

    public static readonly StyledProperty<bool> ShowModeToggleProperty =
        AvaloniaProperty.Register<PeldevioDrawer, bool>(nameof(ShowModeToggle), false);

    public static readonly StyledProperty<bool> ShowInlineBackdropProperty =
        AvaloniaProperty.Register<PeldevioDrawer, bool>(nameof(ShowInlineBackdrop), false);

    /// <summary>
    /// Requested width in pixels, clamped to 200–1200 by CoerceDrawerWidth, so setting 100 stores
    /// 200. It sets the panel width only when Size is Fixed or unrecognised, or before the drawer
    /// has a measured width.
    /// </summary>
    public static readonly StyledProperty<double> WidthProperty =
        AvaloniaProperty.Register<PeldevioDrawer, double>(
            nameof(Width),
            440d,
            coerce: CoerceDrawerWidth);

    /// <summary>
    /// Two-way by default, so a binding on Mode sees the change when the mode toggle flips it
    /// through SetCurrentValue.
    /// </summary>
    public static readonly StyledProperty<string> ModeProperty =
        AvaloniaProperty.Register<PeldevioDrawer, string>(nameof(Mode), "Overlay", defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Only "Left" (any case) puts the drawer on the left; every other string means right.
    /// </summary>
    public static readonly StyledProperty<string> PlacementProperty =
        AvaloniaProperty.Register<PeldevioDrawer, string>(nameof(Placement), "Right");

    /// <summary>
    /// Recognised values are Fixed, Half, ThreeQuarters and Full, compared ignoring case.
    /// </summary>
    public static readonly StyledProperty<string> SizeProperty =
        AvaloniaProperty.Register<PeldevioDrawer, string>(nameof(Size), "Fixed");

    /// <summary>
    /// Only "FullShell" selects the scope-full-shell class; any other value counts as content
    /// scope.
    /// </summary>
    public static readonly StyledProperty<string> ScopeProperty =
        AvaloniaProperty.Register<PeldevioDrawer, string>(nameof(Scope), "Content");

    private readonly Border _backdrop;
    private readonly Border _panelBorder;
    private readonly Grid _layoutGrid;
    private readonly StackPanel _headerActionsPanel;
    private readonly PeldevioIconButton _modeToggleButton;
    private readonly PeldevioIconButton _sizeToggleButton;
    /// <summary>
    /// Shared by the open and close paths; assigning its X offset is what slides the panel in and
    /// out.
    /// </summary>
    private readonly TranslateTransform _panelTransform = new();
    /// <summary>
    /// Delays hiding until the close slide has run; its 190 ms is just over the 180 ms slide
    /// transition.
    /// </summary>
    private readonly DispatcherTimer _closeAnimationTimer;
    /// <summary>
    /// Last non-Full size, restored when the size toggle leaves Full. It starts as Fixed, so the
    /// first restore already has a valid target.
    /// </summary>
    private string _sizeBeforeFull = "Fixed";

    /// <summary>
    /// Raised after the panel has been resized and the header buttons refreshed for the new Size.
    /// </summary>
    public event EventHandler? SizeModeChanged;
    /// <summary>
    /// Raised after the mode classes, backdrop, placement and header buttons reflect the new Mode.
    /// </summary>
    public event EventHandler? ModeChanged;

    /// <summary>
    /// Builds the tree in dependency order: the panel wraps the card, and the grid holds the
    /// backdrop and then the panel. The header buttons exist before the Refresh calls that
    /// configure them.
    /// </summary>
    public PeldevioDrawer()
    {
        ClassPrefix = "peldevio-drawer";
        MaxWidth = double.PositiveInfinity;

        // Runs before OverlayCard becomes the child of _panelBorder below, since an Avalonia
        // control can have only one parent.
        DetachOverlayCard();
        OverlayCard.CornerRadius = new CornerRadius(0);
        OverlayCard.MaxWidth = double.PositiveInfinity;
        OverlayCard.HorizontalAlignment = HorizontalAlignment.Stretch;
        OverlayCard.VerticalAlignment = VerticalAlignment.Stretch;

        // The 440 mirrors the WidthProperty default; RefreshSize overwrites it from Size and the
        // container width.
        _panelBorder = new Border
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Stretch,
            Width = 440,
            RenderTransform = _panelTransform,
            Child = OverlayCard
        };
        // Any change to X is animated, so the open and close paths only need to assign target
        // offsets.
        _panelTransform.Transitions = new Transitions
        {
            new DoubleTransition
            {
                Property = TranslateTransform.XProperty,
                Duration = TimeSpan.FromMilliseconds(180),
                Easing = new CubicEaseOut()
            }
        };
        // The panel fades over 140 ms, finishing before the 180 ms slide does.
        _panelBorder.Transitions = new Transitions
        {
            new DoubleTransition
            {
                Property = OpacityProperty,
                Duration = TimeSpan.FromMilliseconds(140),
                Easing = new CubicEaseOut()
            }
        };
        _panelBorder.Classes.Add("peldevio-drawer-panel");

        _layoutGrid = new Grid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        _backdrop = new Border
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Opacity = 0
        };
        _backdrop.Transitions = new Transitions
        {
            new DoubleTransition
            {
                Property = OpacityProperty,
                Duration = TimeSpan.FromMilliseconds(140),
                Easing = new CubicEaseOut()
            }
        };
        _backdrop.Classes.Add("peldevio-overlay-scrim");
        // Clicks on the scrim close the drawer only when CloseOnClickOutside is set. In inline
        // mode RefreshMode makes the scrim ignore hit tests, so this never fires there.
        _backdrop.PointerPressed += (_, _) =>
        {
            if (CloseOnClickOutside)
            {
                IsOpen = false;
            }
        };

        // The backdrop is added first, so the panel renders above it and gets its own clicks.
        _layoutGrid.Children.Add(_backdrop);
        _layoutGrid.Children.Add(_panelBorder);

        _modeToggleButton = new PeldevioIconButton
        {
            Width = 32,
            Height = 32,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _modeToggleButton.Classes.Add("drawer-mode-toggle");
        _modeToggleButton.Click += OnModeToggleClick;

        _sizeToggleButton = new PeldevioIconButton
        {
            Width = 32,
            Height = 32,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _sizeToggleButton.Classes.Add("drawer-size-toggle");
        _sizeToggleButton.Click += OnSizeToggleClick;

        _headerActionsPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };

        _headerActionsPanel.Children.Add(_modeToggleButton);
        _headerActionsPanel.Children.Add(_sizeToggleButton);

        // Applies the default size, placement and mode to the classes and layout, because default
        // values raise no property change.
        SetRootContent(_layoutGrid);
        SetHeaderSubtitle(Subtitle);
        RefreshHeaderActions();
        RefreshMode();

        _closeAnimationTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(190)
        };
        // Stop makes the timer one-shot. The drawer is hidden and Closed is raised only if it was
        // not reopened while the slide-out ran.
        _closeAnimationTimer.Tick += (_, _) =>
        {
            _closeAnimationTimer.Stop();
            if (!IsOpen)
            {
                IsVisible = false;
                RaiseClosed();
            }
        };
    }

    public string? Subtitle
    {
        get => GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public bool ShowSizeToggle
    {
        get => GetValue(ShowSizeToggleProperty);
        set => SetValue(ShowSizeToggleProperty, value);
    }

    public bool ShowModeToggle
    {
        get => GetValue(ShowModeToggleProperty);
        set => SetValue(ShowModeToggleProperty, value);
    }

    public bool ShowInlineBackdrop
    {
        get => GetValue(ShowInlineBackdropProperty);
        set => SetValue(ShowInlineBackdropProperty, value);
    }

    public double Width
    {
        get => GetValue(WidthProperty);
        set => SetValue(WidthProperty, value);
    }

    public string Mode
    {
        get => GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }

    public string Placement
    {
        get => GetValue(PlacementProperty);
        set => SetValue(PlacementProperty, value);
    }

    public string Size
    {
        get => GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    public string Scope
    {
        get => GetValue(ScopeProperty);
        set => SetValue(ScopeProperty, value);
    }

    /// <summary>
    /// Stopping the pending close timer first means that reopening during the close slide keeps the
    /// drawer visible.
    /// </summary>
    protected override void OnIsOpenChanged(bool isOpen)
    {
        _closeAnimationTimer.Stop();

        if (isOpen)
        {
            IsVisible = true;
            // Resets to the closed state before animating: transparent and shifted off-screen by
            // its own width.
            _panelBorder.Opacity = 0d;
            _backdrop.Opacity = 0d;
            _panelTransform.X = ResolveClosedOffset();
            // Targets are set in a later Render-priority callback, so the start values above apply
            // first and the transitions have a change to animate. The IsOpen check drops the
            // callback if the drawer closed in between.
            Dispatcher.UIThread.Post(() =>
            {
                if (!IsOpen)
                {
                    return;
                }

                _panelBorder.Opacity = 1d;
                _backdrop.Opacity = 1d;
                _panelTransform.X = 0;
                RaiseOpened();
            }, DispatcherPriority.Render);
        }
        else
        {
            // Animates out in reverse. IsVisible stays true until the timer fires, so the slide
            // remains visible.
            _panelBorder.Opacity = 0d;
            _backdrop.Opacity = 0d;
            _panelTransform.X = ResolveClosedOffset();
            _closeAnimationTimer.Start();
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Bounds is watched too, because Half, ThreeQuarters and Full are fractions of the
        // drawer's own width, which changes on every resize.
        if (change.Property == WidthProperty ||
            change.Property == BoundsProperty)
        {
            RefreshSize();
        }
        else if (change.Property == SizeProperty)
        {
            // Full itself is never stored, so a restore cannot land back on Full.
            if (!IsFullSize(Size))
            {
                _sizeBeforeFull = Size;
            }

            RefreshSize();
            RefreshHeaderActions();
            SizeModeChanged?.Invoke(this, EventArgs.Empty);
        }
        else if (change.Property == SubtitleProperty)
        {
            SetHeaderSubtitle(Subtitle);
        }
        else if (change.Property == ShowSizeToggleProperty)
        {
            RefreshHeaderActions();
        }
        else if (change.Property == ShowModeToggleProperty)
        {
            RefreshHeaderActions();
        }
        else if (change.Property == ModeProperty)
        {
            // Mode picks the header buttons' icons and titles, so they are refreshed after the
            // layout.
            RefreshMode();
            RefreshHeaderActions();
            ModeChanged?.Invoke(this, EventArgs.Empty);
        }
        else if (change.Property == ShowInlineBackdropProperty)
        {
            RefreshMode();
        }
        else if (change.Property == PlacementProperty)
        {
            // Placement changes both the panel side and the dock icon of the mode toggle.
            RefreshPlacement();
            RefreshHeaderActions();
        }
        else if (change.Property == ScopeProperty)
        {
            RefreshScope();
        }
    }

    /// <summary>
    /// Applies the mode classes and backdrop state, then reruns size, placement and scope.
    /// RefreshPlacement in particular draws its border only in inline mode.
    /// </summary>
    private void RefreshMode()
    {
        bool inline = string.Equals(Mode, "Inline", StringComparison.OrdinalIgnoreCase);
        Classes.Set("mode-overlay", !inline);
        Classes.Set("mode-inline", inline);
        // Overlay mode always shows the scrim. Inline mode shows it only with ShowInlineBackdrop
        // and never lets it take clicks.
        _backdrop.IsVisible = !inline || ShowInlineBackdrop;
        _backdrop.IsHitTestVisible = !inline;
        RefreshSize();
        RefreshPlacement();
        RefreshScope();
    }

    /// <summary>
    /// Panel width comes from Size relative to the drawer's own Bounds.Width. With a 1000 px
    /// container, Half gives 500, ThreeQuarters 750 and Full 1000, while Fixed keeps Width (440 by
    /// default).
    /// </summary>
    private void RefreshSize()
    {
        double containerWidth = Bounds.Width;
        double calculatedWidth = Width;

        // Before the first layout Bounds.Width is 0, so every Size falls back to Width until a
        // Bounds change reruns this.
        if (containerWidth > 0)
        {
            if (string.Equals(Size, "Half", StringComparison.OrdinalIgnoreCase))
            {
                calculatedWidth = containerWidth * 0.5;
            }
            else if (string.Equals(Size, "ThreeQuarters", StringComparison.OrdinalIgnoreCase))
            {
                calculatedWidth = containerWidth * 0.75;
            }
            else if (string.Equals(Size, "Full", StringComparison.OrdinalIgnoreCase))
            {
                calculatedWidth = containerWidth;
            }
        }

        _panelBorder.Width = calculatedWidth;

        // An unrecognised Size sets none of these four classes, while its width has already fallen
        // back to Width above.
        Classes.Set("size-fixed", string.Equals(Size, "Fixed", StringComparison.OrdinalIgnoreCase));
        Classes.Set("size-half", string.Equals(Size, "Half", StringComparison.OrdinalIgnoreCase));
        Classes.Set("size-three-quarters", string.Equals(Size, "ThreeQuarters", StringComparison.OrdinalIgnoreCase));
        Classes.Set("size-full", string.Equals(Size, "Full", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Returns the X offset that hides the panel: its width, negated for Left placement. A 440 px
    /// right drawer gives 440, and the same drawer on the left gives -440.
    /// </summary>
    private double ResolveClosedOffset()
    {
        // Prefers the laid-out width. Before layout Bounds is 0, so the assigned width is used,
        // and if that is NaN or not positive, the Width property is.
        double actualWidth = _panelBorder.Bounds.Width > 0 ? _panelBorder.Bounds.Width : _panelBorder.Width;

        if (double.IsNaN(actualWidth) || actualWidth <= 0)
        {
            actualWidth = Width;
        }

        // A floor of 1 pixel, so the closed offset is never zero.
        double width = Math.Max(1, actualWidth);

        return string.Equals(Placement, "Left", StringComparison.OrdinalIgnoreCase)
            ? -width
            : width;
    }

    /// <summary>
    /// Syncs both toggle buttons' visibility, icon, title and selected state with Size, Mode and
    /// Placement. The panel is handed to the header only when at least one toggle is shown.
    /// </summary>
    private void RefreshHeaderActions()
    {
        // These fields are assigned in the constructor body, so a property change raised before
        // that point would reach here with them still null.
        if (_sizeToggleButton is null || _modeToggleButton is null || _headerActionsPanel is null)
        {
            return;
        }

        bool isFullSize = IsFullSize(Size);
        bool isInline = IsInlineMode(Mode);
        // The docked icon follows the drawer side, so a left drawer shows PanelLeft.
        string restoreDockIconKey = string.Equals(Placement, "Left", StringComparison.OrdinalIgnoreCase)
            ? "PanelLeft"
            : "PanelRight";

        _sizeToggleButton.IsVisible = ShowSizeToggle;
        _sizeToggleButton.IconKey = isFullSize
            ? "FullScreenMinimize"
            : "FullScreenMaximize";
        _sizeToggleButton.Title = isFullSize
            ? "Restaurar tamaño del panel"
            : "Expandir a pantalla completa";
        _sizeToggleButton.IsSelected = isFullSize;

        _modeToggleButton.IsVisible = ShowModeToggle;
        _modeToggleButton.IconKey = isInline
            ? "PanelSeparateWindow"
            : restoreDockIconKey;
        _modeToggleButton.Title = isInline
            ? "Abrir como overlay"
            : "Acoplar como panel inline";
        // The mode toggle is selected in overlay mode, while the size toggle is selected when
        // Full.
        _modeToggleButton.IsSelected = !isInline;

        bool showActions = ShowModeToggle || ShowSizeToggle;
        _headerActionsPanel.IsVisible = showActions;
        SetHeaderAction(showActions ? _headerActionsPanel : null);
    }

    /// <summary>
    /// Marking the click handled keeps it from travelling further up the tree.
    /// </summary>
    private void OnModeToggleClick(object? sender, RoutedEventArgs e)
    {
        // SetCurrentValue changes Mode without removing a binding on it, and the two-way default
        // pushes the new value to the source.
        SetCurrentValue(ModeProperty, IsInlineMode(Mode) ? "Overlay" : "Inline");
        e.Handled = true;
    }

    /// <summary>
    /// Toggles between Full and the stored size. From Half, a click stores Half and sets Full, and
    /// the next click restores Half. OnPropertyChanged then resizes the panel and refreshes the
    /// icon.
    /// </summary>
    private void OnSizeToggleClick(object? sender, RoutedEventArgs e)
    {
        if (IsFullSize(Size))
        {
            SetCurrentValue(SizeProperty, NormalizeRestoreSize(_sizeBeforeFull));
        }
        else
        {
            _sizeBeforeFull = NormalizeRestoreSize(Size);
            SetCurrentValue(SizeProperty, "Full");
        }

        e.Handled = true;
    }

    private static bool IsFullSize(string? size)
    {
        return string.Equals(size, "Full", StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsInlineMode(string? mode)
    {
        return string.Equals(mode, "Inline", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Maps Full, null or whitespace to Fixed, so a restore never yields Full or an empty size.
    /// Other strings pass through unchanged, even unrecognised ones.
    /// </summary>
    private static string NormalizeRestoreSize(string? size)
    {
        return IsFullSize(size) || string.IsNullOrWhiteSpace(size)
            ? "Fixed"
            : size;
    }

    /// <summary>
    /// Keeps the Width property within 200–1200 pixels regardless of the value assigned.
    /// </summary>
    private static double CoerceDrawerWidth(AvaloniaObject instance, double value)
    {
        return Math.Clamp(value, 200, 1200);
    }

    /// <summary>
    /// Sets the panel's side, placement classes and border for the current mode.
    /// </summary>
    private void RefreshPlacement()
    {
        bool inline = string.Equals(Mode, "Inline", StringComparison.OrdinalIgnoreCase);
        bool left = string.Equals(Placement, "Left", StringComparison.OrdinalIgnoreCase);

        Classes.Set("placement-left", left);
        Classes.Set("placement-right", !left);
        _panelBorder.HorizontalAlignment = left ? HorizontalAlignment.Left : HorizontalAlignment.Right;

        // Inline drawers get a 1 px border on the edge that faces the content, for example the
        // right edge for a left drawer.
        if (inline)
        {
            _panelBorder.BorderThickness = left
                ? new Thickness(0, 0, 1, 0)
                : new Thickness(1, 0, 0, 0);
            // Clearing rather than setting the brush lets a style supply the inline border colour.
            _panelBorder.ClearValue(Border.BorderBrushProperty);
            return;
        }

        // Overlay uses zero thickness and a local transparent brush, which takes precedence over
        // any style brush.
        _panelBorder.BorderThickness = new Thickness(0);
        _panelBorder.BorderBrush = Brushes.Transparent;
    }

    /// <summary>
    /// Scope only switches style classes; the layout is not touched here.
    /// </summary>
    private void RefreshScope()
    {
        bool fullShell = string.Equals(Scope, "FullShell", StringComparison.OrdinalIgnoreCase);
        Classes.Set("scope-content", !fullShell);
        Classes.Set("scope-full-shell", fullShell);
    }
}

/// <summary>
/// Carries the stack item and message for a close confirmation. Cancel starts as true, and a
/// handler that does not touch it leaves it true.
/// </summary>
public sealed class PeldevioDrawerCloseConfirmationEventArgs : EventArgs
{
    public bool Cancel { get; set; } = true;
    public PeldevioDrawerCloseConfirmationEventArgs(PeldevioDrawerStackItem item, string message)
    {
        Item = item;
        Message = message;
    }
    public PeldevioDrawerStackItem Item { get; }
    public string Message { get; }
}

/// <summary>Shows its content with a <see cref="PeldevioDrawerStack"/> above it, opened through <see cref="DrawerService"/>.</summary>
public class PeldevioDrawerHost : ContentControl
{
    /// <summary>
    /// Stack's initializer has already run when this body executes, so the service gets the same
    /// non-null stack that the property exposes.
    /// </summary>
    public PeldevioDrawerHost()
    {
        DrawerService = new PeldevioDrawerService(Stack);
    }

    public PeldevioDrawerStack Stack { get; } = new();

    public PeldevioDrawerService DrawerService { get; }
}
