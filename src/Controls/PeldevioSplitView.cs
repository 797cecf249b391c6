/*
 * Lays out two content panes along one axis in a three-track Grid, with a draggable splitter in
 * the middle track. With Orientation Horizontal the panes sit in stacked rows and the splitter
 * drags up and down; with Vertical they sit side by side in columns. The visual tree is built in
 * code once, when the template is applied. After that, property changes go through
 * OnPropertyChanged to small Update methods that patch only the affected parts. Splitter pointer
 * handlers capture the pointer, turn the drag offset into clamped pixel sizes, write them into the
 * grid tracks and into the PrimarySize/SecondarySize strings, and on release persist them and
 * raise Resized. Persisted sizes live in a static, process-wide dictionary keyed by
 * PersistStateKey; it is read lazily from a tab-separated file, trimmed to the 100 most recently
 * written keys, and rewritten whole on each save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioSplitView : ContentControl
{
    /// <summary>
    /// Shared by every instance in the process. Each value holds the two grid-length strings last
    /// stored for a key.
    /// </summary>
    private static readonly Dictionary<string, PersistedSplitState> PersistedStates = new(StringComparer.Ordinal);
    /// <summary>
    /// Keys in write order, oldest first. Index 0 is the entry evicted when the dictionary grows
    /// past MaxPersistedStates, so this list must stay in step with PersistedStates.
    /// </summary>
    private static readonly List<string> PersistedStateKeys = [];
    private static readonly string PersistStatePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SolleVo.UiKit.Avalonia",
        "PeldevioSplitView.state");

#pragma warning disable S1444
    public static readonly StyledProperty<object?> PrimaryContentProperty =
        AvaloniaProperty.Register<PeldevioSplitView, object?>(nameof(PrimaryContent), null);
    public static readonly StyledProperty<object?> SecondaryContentProperty =
        AvaloniaProperty.Register<PeldevioSplitView, object?>(nameof(SecondaryContent), null);
    public static readonly StyledProperty<Orientation> OrientationProperty =
        AvaloniaProperty.Register<PeldevioSplitView, Orientation>(nameof(Orientation), Orientation.Vertical);
    public static readonly StyledProperty<bool> ResizableProperty =
        AvaloniaProperty.Register<PeldevioSplitView, bool>(nameof(Resizable), true);
    /// <summary>
    /// Grid-length text for the primary track, either a star value such as "2*" or a plain pixel
    /// count. A drag rewrites it as pixels and a reset rewrites it as a star ratio.
    /// </summary>
    public static readonly StyledProperty<string> PrimarySizeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, string>(nameof(PrimarySize), "2*");
    public static readonly StyledProperty<string> SecondarySizeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, string>(nameof(SecondarySize), "1*");
    /// <summary>
    /// Applied to the inner host along the split axis only, and used as the lower clamp bound while
    /// dragging unless collapse is allowed.
    /// </summary>
    public static readonly StyledProperty<double> MinPrimarySizeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double>(nameof(MinPrimarySize), 280);
    public static readonly StyledProperty<double> MinSecondarySizeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double>(nameof(MinSecondarySize), 280);
    public static readonly StyledProperty<double?> MaxPrimarySizeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double?>(nameof(MaxPrimarySize), null);
    public static readonly StyledProperty<double?> MaxSecondarySizeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double?>(nameof(MaxSecondarySize), null);
    public static readonly StyledProperty<string?> PersistStateKeyProperty =
        AvaloniaProperty.Register<PeldevioSplitView, string?>(nameof(PersistStateKey), null);
    public static readonly StyledProperty<PeldevioSplitPersistMode> PersistModeProperty =
        AvaloniaProperty.Register<PeldevioSplitView, PeldevioSplitPersistMode>(
            nameof(PersistMode),
            PeldevioSplitPersistMode.Local);
    /// <summary>
    /// Ratio the reset button restores. It is clamped to 0.05–0.95 before use.
    /// </summary>
    public static readonly StyledProperty<double> DefaultSplitRatioProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double>(nameof(DefaultSplitRatio), 0.5);
    /// <summary>
    /// Written after each applied drag step and on reset. Layout does not read it here; the track
    /// definitions do the sizing.
    /// </summary>
    public static readonly StyledProperty<double> CurrentSplitRatioProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double>(nameof(CurrentSplitRatio), 0.5);
    public static readonly StyledProperty<double> SplitterThicknessProperty =
        AvaloniaProperty.Register<PeldevioSplitView, double>(nameof(SplitterThickness), 8);
    public static readonly StyledProperty<bool> ShowResetButtonProperty =
        AvaloniaProperty.Register<PeldevioSplitView, bool>(nameof(ShowResetButton), false);
    public static readonly StyledProperty<bool> ShowDividerHandleProperty =
        AvaloniaProperty.Register<PeldevioSplitView, bool>(nameof(ShowDividerHandle), true);
    public static readonly StyledProperty<bool> ShowOuterBorderProperty =
        AvaloniaProperty.Register<PeldevioSplitView, bool>(nameof(ShowOuterBorder), true);
    public static readonly StyledProperty<CornerRadius> OuterCornerRadiusProperty =
        AvaloniaProperty.Register<PeldevioSplitView, CornerRadius>(nameof(OuterCornerRadius), new CornerRadius(10));
    public static readonly StyledProperty<PeldevioSplitCollapseBehavior> CollapseBehaviorProperty =
        AvaloniaProperty.Register<PeldevioSplitView, PeldevioSplitCollapseBehavior>(
            nameof(CollapseBehavior),
            PeldevioSplitCollapseBehavior.None);
    public static readonly StyledProperty<string?> PrimaryLabelProperty =
        AvaloniaProperty.Register<PeldevioSplitView, string?>(nameof(PrimaryLabel), null);
    public static readonly StyledProperty<string?> SecondaryLabelProperty =
        AvaloniaProperty.Register<PeldevioSplitView, string?>(nameof(SecondaryLabel), null);
    public static readonly StyledProperty<string?> DividerLabelProperty =
        AvaloniaProperty.Register<PeldevioSplitView, string?>(nameof(DividerLabel), null);
#pragma warning restore S1444

    /// <summary>
    /// Width of the drawn divider line, centred inside the wider transparent hit area of
    /// SplitterThickness.
    /// </summary>
    private const double VisibleSplitterLineThickness = 2;
    /// <summary>
    /// When collapse is allowed for a pane, a requested size at or below this many pixels removes
    /// that pane's minimum, so it can shrink to the requested size.
    /// </summary>
    private const double CollapseThreshold = 36;
    /// <summary>
    /// Cap on stored keys; once the count exceeds it, the least recently written key is dropped.
    /// </summary>
    private const int MaxPersistedStates = 100;

    private Grid? _grid;
    private Border? _splitter;
    private Border? _splitterLine;
    private Grid? _chrome;
    private Border? _outerBorder;
    private ContentControl? _primaryHost;
    private ContentControl? _secondaryHost;
    private TextBlock? _primaryLabel;
    private TextBlock? _secondaryLabel;
    private TextBlock? _dividerLabelText;
    private PeldevioIconButton? _resetButton;
    private Grid? _primaryWrapper;
    private Grid? _secondaryWrapper;
    /// <summary>
    /// Set at the start of EnsureTreeBuilt. Until it is true, OnPropertyChanged ignores every
    /// change, because the build reads all current values anyway.
    /// </summary>
    private bool _treeBuilt;
    private bool _isDragging;
    private bool _isPointerOverSplitter;
    private double _dragStartPosition;
    private double _dragStartPrimarySize;
    private double _dragStartSecondarySize;
    /// <summary>
    /// While true, PersistCurrentState returns early, so sizes being loaded are not written
    /// straight back.
    /// </summary>
    private bool _isLoadingPersistedState;
    /// <summary>
    /// While true, OnPropertyChanged skips the size properties. ApplyPixelSizes has already set
    /// pixel GridLengths on the existing definitions, and rebuilding the definitions from the
    /// strings would be redundant.
    /// </summary>
    private bool _isApplyingSplitSize;
    /// <summary>
    /// Becomes true when any move in the current drag changed the size strings. It is reset on
    /// press and read in FinishDrag to decide whether to persist and raise Resized.
    /// </summary>
    private bool _dragChanged;

    public event EventHandler<PeldevioSplitViewResizedEventArgs>? Resized;
    public event EventHandler? ResetRequested;

    /// <summary>
    /// Each color is looked up again on every access, so a theme resource change shows up at the
    /// next visual update.
    /// </summary>
    private static Color SplitterLineDefaultColor => ResolveColor("PeldevioBrushBorder", "#BFD0DF");
    private static Color SplitterLineHoverColor => ResolveColor("PeldevioBrushAccentHover", "#7BB7F0");
    private static Color SplitterLineDragColor => ResolveColor("PeldevioBrushAccent", "#5EA8F2");
    private static Color BorderColor => ResolveColor("PeldevioBrushBorder", "#D9E3EE");

    /// <summary>
    /// An application resource may be a Color or a solid brush. A missing resource, no current
    /// Application, or any other resource type falls back to parsing the hex literal.
    /// </summary>
    private static Color ResolveColor(string resourceKey, string fallbackHex)
    {
        if (Application.Current is not null &&
            Application.Current.TryFindResource(resourceKey, out var resource))
        {
            return resource switch
            {
                Color color => color,
                ISolidColorBrush brush => brush.Color,
                _ => Color.Parse(fallbackHex)
            };
        }

        return Color.Parse(fallbackHex);
    }

    public object? PrimaryContent
    {
        get => GetValue(PrimaryContentProperty);
        set => SetValue(PrimaryContentProperty, value);
    }

    public object? SecondaryContent
    {
        get => GetValue(SecondaryContentProperty);
        set => SetValue(SecondaryContentProperty, value);
    }

    public Orientation Orientation
    {
        get => GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    public bool Resizable
    {
        get => GetValue(ResizableProperty);
        set => SetValue(ResizableProperty, value);
    }

    public string PrimarySize
    {
        get => GetValue(PrimarySizeProperty);
        set => SetValue(PrimarySizeProperty, value);
    }

    public string SecondarySize
    {
        get => GetValue(SecondarySizeProperty);
        set => SetValue(SecondarySizeProperty, value);
    }

    public double MinPrimarySize
    {
        get => GetValue(MinPrimarySizeProperty);
        set => SetValue(MinPrimarySizeProperty, value);
    }

    public double MinSecondarySize
    {
        get => GetValue(MinSecondarySizeProperty);
        set => SetValue(MinSecondarySizeProperty, value);
    }

    public double? MaxPrimarySize
    {
        get => GetValue(MaxPrimarySizeProperty);
        set => SetValue(MaxPrimarySizeProperty, value);
    }

    public double? MaxSecondarySize
    {
        get => GetValue(MaxSecondarySizeProperty);
        set => SetValue(MaxSecondarySizeProperty, value);
    }

    public string? PersistStateKey
    {
        get => GetValue(PersistStateKeyProperty);
        set => SetValue(PersistStateKeyProperty, value);
    }

    public PeldevioSplitPersistMode PersistMode
    {
        get => GetValue(PersistModeProperty);
        set => SetValue(PersistModeProperty, value);
    }

    public double DefaultSplitRatio
    {
        get => GetValue(DefaultSplitRatioProperty);
        set => SetValue(DefaultSplitRatioProperty, value);
    }

    public double CurrentSplitRatio
    {
        get => GetValue(CurrentSplitRatioProperty);
        set => SetValue(CurrentSplitRatioProperty, value);
    }

    public double SplitterThickness
    {
        get => GetValue(SplitterThicknessProperty);
        set => SetValue(SplitterThicknessProperty, value);
    }

    public bool ShowResetButton
    {
        get => GetValue(ShowResetButtonProperty);
        set => SetValue(ShowResetButtonProperty, value);
    }

    public bool ShowDividerHandle
    {
        get => GetValue(ShowDividerHandleProperty);
        set => SetValue(ShowDividerHandleProperty, value);
    }

    public bool ShowOuterBorder
    {
        get => GetValue(ShowOuterBorderProperty);
        set => SetValue(ShowOuterBorderProperty, value);
    }

    public CornerRadius OuterCornerRadius
    {
        get => GetValue(OuterCornerRadiusProperty);
        set => SetValue(OuterCornerRadiusProperty, value);
    }

    public PeldevioSplitCollapseBehavior CollapseBehavior
    {
        get => GetValue(CollapseBehaviorProperty);
        set => SetValue(CollapseBehaviorProperty, value);
    }

    public string? PrimaryLabel
    {
        get => GetValue(PrimaryLabelProperty);
        set => SetValue(PrimaryLabelProperty, value);
    }

    public string? SecondaryLabel
    {
        get => GetValue(SecondaryLabelProperty);
        set => SetValue(SecondaryLabelProperty, value);
    }

    public string? DividerLabel
    {
        get => GetValue(DividerLabelProperty);
        set => SetValue(DividerLabelProperty, value);
    }

    /// <summary>
    /// Persisted sizes are reapplied every time the control is attached. Before the tree exists,
    /// setting the size properties only stores values, and EnsureTreeBuilt picks them up later.
    /// </summary>
    public PeldevioSplitView()
    {
        AttachedToVisualTree += (_, _) =>
        {
            LoadPersistedState();
        };
    }

    /// <summary>
    /// The control's own Content is replaced by the built tree, so the panes must be supplied
    /// through PrimaryContent and SecondaryContent, not Content.
    /// </summary>
    protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        EnsureTreeBuilt();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // This check comes before the _treeBuilt check and swallows only the two size properties,
        // and only while ApplyPixelSizes is writing them.
        if (_isApplyingSplitSize &&
            (change.Property == PrimarySizeProperty || change.Property == SecondarySizeProperty))
        {
            return;
        }

        if (!_treeBuilt)
        {
            return;
        }

        // Content goes to the inner host; the has-primary class follows whether it is null.
        if (change.Property == PrimaryContentProperty)
        {
            if (_primaryHost is not null)
            {
                _primaryHost.Content = change.NewValue;
            }
            UpdateCssClasses();
            return;
        }

        if (change.Property == SecondaryContentProperty)
        {
            if (_secondaryHost is not null)
            {
                _secondaryHost.Content = change.NewValue;
            }
            UpdateCssClasses();
            return;
        }

        if (change.Property == PrimaryLabelProperty)
        {
            UpdateLabel(_primaryLabel, change.NewValue as string);
            UpdateCssClasses();
            return;
        }

        if (change.Property == SecondaryLabelProperty)
        {
            UpdateLabel(_secondaryLabel, change.NewValue as string);
            UpdateCssClasses();
            return;
        }

        if (change.Property == DividerLabelProperty)
        {
            UpdateDividerLabel();
            return;
        }

        // Switching orientation swaps which axis the grid tracks and the host min/max limits act
        // on, so both are rebuilt.
        if (change.Property == OrientationProperty)
        {
            UpdateOrientation();
            UpdatePaneConstraints();
            return;
        }

        // Only the split-axis track definitions are replaced. This drops any pixel lengths set by
        // SetGridLengths in favour of the new strings.
        if (change.Property == PrimarySizeProperty || change.Property == SecondarySizeProperty)
        {
            UpdateGridSizes();
            return;
        }

        if (change.Property == MinPrimarySizeProperty || change.Property == MinSecondarySizeProperty)
        {
            UpdatePaneConstraints();
            return;
        }

        if (change.Property == MaxPrimarySizeProperty)
        {
            UpdatePaneConstraints();
            return;
        }

        if (change.Property == MaxSecondarySizeProperty)
        {
            UpdatePaneConstraints();
            return;
        }

        if (change.Property == SplitterThicknessProperty)
        {
            UpdateSplitterSizes();
            return;
        }

        if (change.Property == ShowResetButtonProperty)
        {
            UpdateResetButtonVisibility();
            return;
        }

        // Hides only the drawn line; the transparent splitter area still takes pointer input.
        if (change.Property == ShowDividerHandleProperty)
        {
            if (_splitterLine is not null)
            {
                _splitterLine.IsVisible = ShowDividerHandle;
            }
            return;
        }

        if (change.Property == ShowOuterBorderProperty ||
            change.Property == OuterCornerRadiusProperty)
        {
            UpdateOuterChrome();
            return;
        }

        if (change.Property == ResizableProperty)
        {
            UpdateResizableState();
            return;
        }

        if (change.Property == CollapseBehaviorProperty)
        {
            UpdateCssClasses();
            return;
        }

        // Reloads sizes for the new key. Nothing changes if the key is blank or has no valid
        // stored entry.
        if (change.Property == PersistStateKeyProperty)
        {
            LoadPersistedState();
            return;
        }

        if (change.Property == PersistModeProperty)
        {
            // Leaving Local mode clears the key. That change re-enters this method through the
            // PersistStateKey branch, where the blank key makes LoadPersistedState return at once.
            if (change.NewValue is PeldevioSplitPersistMode mode && mode != PeldevioSplitPersistMode.Local)
            {
                PersistStateKey = null;
            }
            return;
        }
    }

    /// <summary>
    /// Builds the structure outer Border → Grid → [primary wrapper, splitter, secondary wrapper].
    /// Each wrapper has an Auto label row above a star host row, and the splitter holds a chrome
    /// grid that overlays the line, the reset button and the divider text. It runs once; the Update
    /// calls at the end then push the current property values into the new parts.
    /// </summary>
    private void EnsureTreeBuilt()
    {
        if (_treeBuilt)
        {
            return;
        }

        _treeBuilt = true;
        var isHorizontal = Orientation == Orientation.Horizontal;

        _primaryLabel = new TextBlock
        {
            Margin = new global::Avalonia.Thickness(10, 8, 10, 6),
            FontWeight = FontWeight.SemiBold,
            FontSize = 12,
            Foreground = Brushes.DimGray
        };
        UpdateLabel(_primaryLabel, PrimaryLabel);

        // Min/max limits act on height when Horizontal and on width when Vertical. These are the
        // same expressions used in UpdatePaneConstraints.
        _primaryHost = new ContentControl
        {
            MinWidth = isHorizontal ? 0 : MinPrimarySize,
            MinHeight = isHorizontal ? MinPrimarySize : 0,
            MaxWidth = isHorizontal ? double.PositiveInfinity : MaxPrimarySize ?? double.PositiveInfinity,
            MaxHeight = isHorizontal ? MaxPrimarySize ?? double.PositiveInfinity : double.PositiveInfinity,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Content = PrimaryContent
        };
        _primaryWrapper = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*")
        };
        Grid.SetRow(_primaryHost, 1);
        _primaryWrapper.Children.Add(_primaryLabel);
        _primaryWrapper.Children.Add(_primaryHost);

        _secondaryLabel = new TextBlock
        {
            Margin = new global::Avalonia.Thickness(10, 8, 10, 6),
            FontWeight = FontWeight.SemiBold,
            FontSize = 12,
            Foreground = Brushes.DimGray
        };
        UpdateLabel(_secondaryLabel, SecondaryLabel);

        _secondaryHost = new ContentControl
        {
            MinWidth = isHorizontal ? 0 : MinSecondarySize,
            MinHeight = isHorizontal ? MinSecondarySize : 0,
            MaxWidth = isHorizontal ? double.PositiveInfinity : MaxSecondarySize ?? double.PositiveInfinity,
            MaxHeight = isHorizontal ? MaxSecondarySize ?? double.PositiveInfinity : double.PositiveInfinity,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Content = SecondaryContent
        };
        _secondaryWrapper = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*")
        };
        Grid.SetRow(_secondaryHost, 1);
        _secondaryWrapper.Children.Add(_secondaryLabel);
        _secondaryWrapper.Children.Add(_secondaryHost);

        _splitterLine = new Border
        {
            CornerRadius = new CornerRadius(1),
            Background = new SolidColorBrush(SplitterLineDefaultColor),
            IsVisible = ShowDividerHandle
        };

        _resetButton = new PeldevioIconButton
        {
            Title = "Reset split",
            IconKey = "arrowundo",
            Size = "Small",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            IsVisible = ShowResetButton
        };
        _resetButton.Click += OnResetButtonClick;

        _dividerLabelText = new TextBlock
        {
            FontSize = 10,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Foreground = Brushes.DimGray
        };

        _chrome = new Grid();
        _chrome.Children.Add(_splitterLine);
        _chrome.Children.Add(_resetButton);
        _chrome.Children.Add(_dividerLabelText);

        // The transparent background makes the whole splitter thickness hit-testable, not just the
        // 2 px line. The cursor arrow follows the drag direction for the orientation.
        _splitter = new Border
        {
            Cursor = new Cursor(isHorizontal ? StandardCursorType.SizeNorthSouth : StandardCursorType.SizeWestEast),
            Background = Brushes.Transparent,
            Child = _chrome
        };
        AutomationProperties.SetName(_splitter, DividerLabel ?? "Split divider");
        _splitter.PointerEntered += (_, _) =>
        {
            _isPointerOverSplitter = true;
            UpdateSplitterVisualState();
        };
        _splitter.PointerExited += (_, _) =>
        {
            _isPointerOverSplitter = false;
            UpdateSplitterVisualState();
        };
        _splitter.PointerPressed += OnSplitterPointerPressed;
        _splitter.PointerMoved += OnSplitterPointerMoved;
        _splitter.PointerReleased += OnSplitterPointerReleased;
        _splitter.PointerCaptureLost += OnSplitterPointerCaptureLost;

        _grid = new Grid();
        // Runs before the children are added. The wrappers and splitter already exist at this
        // point, so their row and column positions are set here as well.
        UpdateGridDefinitions();
        _grid.Children.Add(_primaryWrapper);
        _grid.Children.Add(_splitter);
        _grid.Children.Add(_secondaryWrapper);

        _outerBorder = new Border
        {
            BorderBrush = new SolidColorBrush(BorderColor),
            Child = _grid
        };
        UpdateOuterChrome();

        Content = _outerBorder;

        UpdateSplitterSizes();
        UpdateSplitterVisualState();
        UpdateResizableState();
        UpdateDividerLabel();
        UpdateResetButtonVisibility();
        UpdateCssClasses();
    }

    /// <summary>
    /// Builds "primary,Auto,secondary" tracks on the split axis and a single "*" track on the other
    /// axis. For example, the defaults in Vertical mode give columns "2*,Auto,1*". The Auto middle
    /// track takes the splitter's explicit thickness.
    /// </summary>
    private void UpdateGridDefinitions()
    {
        if (_grid is null)
        {
            return;
        }

        var isHorizontal = Orientation == Orientation.Horizontal;
        var primary = NormalizeGridSize(PrimarySize);
        var secondary = NormalizeGridSize(SecondarySize);

        if (isHorizontal)
        {
            _grid.RowDefinitions = new RowDefinitions($"{primary},Auto,{secondary}");
            _grid.ColumnDefinitions = new ColumnDefinitions("*");
        }
        else
        {
            _grid.ColumnDefinitions = new ColumnDefinitions($"{primary},Auto,{secondary}");
            _grid.RowDefinitions = new RowDefinitions("*");
        }

        // Horizontal puts the children in rows 0, 1, 2 of column 0; Vertical puts them in columns
        // 0, 1, 2 of row 0.
        if (_primaryWrapper is not null && _secondaryWrapper is not null && _splitter is not null)
        {
            Grid.SetRow(_primaryWrapper, 0);
            Grid.SetColumn(_primaryWrapper, 0);
            Grid.SetRow(_secondaryWrapper, isHorizontal ? 2 : 0);
            Grid.SetColumn(_secondaryWrapper, isHorizontal ? 0 : 2);
            Grid.SetRow(_splitter, isHorizontal ? 1 : 0);
            Grid.SetColumn(_splitter, isHorizontal ? 0 : 1);
        }
    }

    /// <summary>
    /// Orientation is unchanged here, so only the split-axis definitions are replaced. The
    /// cross-axis track and the children's positions stay as they are.
    /// </summary>
    private void UpdateGridSizes()
    {
        if (_grid is null)
        {
            return;
        }

        var isHorizontal = Orientation == Orientation.Horizontal;
        var primary = NormalizeGridSize(PrimarySize);
        var secondary = NormalizeGridSize(SecondarySize);

        if (isHorizontal)
        {
            _grid.RowDefinitions = new RowDefinitions($"{primary},Auto,{secondary}");
            return;
        }

        _grid.ColumnDefinitions = new ColumnDefinitions($"{primary},Auto,{secondary}");
    }

    private void UpdateOrientation()
    {
        if (_splitter is null || _primaryHost is null || _secondaryHost is null)
        {
            return;
        }

        var isHorizontal = Orientation == Orientation.Horizontal;

        // The cursor is set only when resizing is allowed, which matches UpdateResizableState.
        _splitter.Cursor = Resizable ? new Cursor(isHorizontal ? StandardCursorType.SizeNorthSouth : StandardCursorType.SizeWestEast) : null;

        UpdateGridDefinitions();
        UpdateSplitterSizes();
        UpdateCssClasses();
    }

    /// <summary>
    /// The splitter gets a fixed thickness across the split axis and NaN (auto, stretching) along
    /// it. The line is offset by (thickness − 2) / 2 to sit in the middle; for example, a thickness
    /// of 8 gives a 3 px margin, a 2 px line and 3 px left over. Thicknesses below 2 give a zero
    /// margin.
    /// </summary>
    private void UpdateSplitterSizes()
    {
        if (_splitter is null || _splitterLine is null)
        {
            return;
        }

        var isHorizontal = Orientation == Orientation.Horizontal;
        _splitter.Width = isHorizontal ? double.NaN : SplitterThickness;
        _splitter.Height = isHorizontal ? SplitterThickness : double.NaN;
        _splitterLine.Width = isHorizontal ? double.NaN : VisibleSplitterLineThickness;
        _splitterLine.Height = isHorizontal ? VisibleSplitterLineThickness : double.NaN;
        _splitterLine.HorizontalAlignment = HorizontalAlignment.Stretch;
        _splitterLine.VerticalAlignment = VerticalAlignment.Stretch;

        if (isHorizontal)
        {
            _splitterLine.Margin = new global::Avalonia.Thickness(0, Math.Max(0, (SplitterThickness - VisibleSplitterLineThickness) / 2), 0, 0);
            _splitterLine.VerticalAlignment = VerticalAlignment.Top;
            _splitterLine.HorizontalAlignment = HorizontalAlignment.Stretch;
        }
        else
        {
            _splitterLine.Margin = new global::Avalonia.Thickness(Math.Max(0, (SplitterThickness - VisibleSplitterLineThickness) / 2), 0, 0, 0);
            _splitterLine.HorizontalAlignment = HorizontalAlignment.Left;
            _splitterLine.VerticalAlignment = VerticalAlignment.Stretch;
        }
    }

    /// <summary>
    /// Clipping is turned on only for a non-zero radius, so pane content is cut to the rounded
    /// corners.
    /// </summary>
    private void UpdateOuterChrome()
    {
        if (_outerBorder is null)
        {
            return;
        }

        _outerBorder.BorderThickness = ShowOuterBorder
            ? new global::Avalonia.Thickness(1)
            : new global::Avalonia.Thickness(0);
        _outerBorder.CornerRadius = OuterCornerRadius;
        _outerBorder.ClipToBounds = OuterCornerRadius != default;
    }

    private void UpdatePaneConstraints()
    {
        if (_primaryHost is null || _secondaryHost is null)
        {
            return;
        }

        var isHorizontal = Orientation == Orientation.Horizontal;
        _primaryHost.MinWidth = isHorizontal ? 0 : MinPrimarySize;
        _primaryHost.MinHeight = isHorizontal ? MinPrimarySize : 0;
        _primaryHost.MaxWidth = isHorizontal ? double.PositiveInfinity : MaxPrimarySize ?? double.PositiveInfinity;
        _primaryHost.MaxHeight = isHorizontal ? MaxPrimarySize ?? double.PositiveInfinity : double.PositiveInfinity;

        _secondaryHost.MinWidth = isHorizontal ? 0 : MinSecondarySize;
        _secondaryHost.MinHeight = isHorizontal ? MinSecondarySize : 0;
        _secondaryHost.MaxWidth = isHorizontal ? double.PositiveInfinity : MaxSecondarySize ?? double.PositiveInfinity;
        _secondaryHost.MaxHeight = isHorizontal ? MaxSecondarySize ?? double.PositiveInfinity : double.PositiveInfinity;
    }

    /// <summary>
    /// Null, empty or whitespace text hides the label, so its Auto row collapses to zero height.
    /// </summary>
    private static void UpdateLabel(TextBlock? label, string? text)
    {
        if (label is null)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(text))
        {
            label.Text = null;
            label.IsVisible = false;
            return;
        }

        label.Text = text;
        label.IsVisible = true;
    }

    private void UpdateDividerLabel()
    {
        if (_dividerLabelText is null || _splitter is null)
        {
            return;
        }

        // The fallback name applies only when DividerLabel is null. An empty or whitespace label
        // is used as the name as it is, while the visible text is hidden.
        AutomationProperties.SetName(_splitter, DividerLabel ?? "Split divider");

        if (string.IsNullOrWhiteSpace(DividerLabel))
        {
            _dividerLabelText.Text = null;
            _dividerLabelText.IsVisible = false;
            return;
        }

        _dividerLabelText.Text = DividerLabel;
        _dividerLabelText.IsVisible = true;
    }

    private void UpdateResetButtonVisibility()
    {
        if (_resetButton is null)
        {
            return;
        }

        _resetButton.IsVisible = ShowResetButton;
    }

    private void UpdateResizableState()
    {
        if (_splitter is null)
        {
            return;
        }

        // A non-resizable splitter is dimmed and loses its resize cursor. The pointer handlers
        // check Resizable separately.
        if (!Resizable)
        {
            _splitter.Opacity = .55;
            _splitter.Cursor = null;
        }
        else
        {
            _splitter.Opacity = 1;
            _splitter.Cursor = new Cursor(
                Orientation == Orientation.Horizontal
                    ? StandardCursorType.SizeNorthSouth
                    : StandardCursorType.SizeWestEast);
        }

        UpdateCssClasses();
    }

    /// <summary>
    /// Restores a star split from DefaultSplitRatio. For example, 0.7 gives "0.7*" and "0.3*": 1 −
    /// 0.7 is 0.30000000000000004, which the "0.###" format prints as "0.3". These writes are not
    /// inside _isApplyingSplitSize, so OnPropertyChanged rebuilds the tracks as star lengths and
    /// drops any pixel sizes. ResetRequested is always raised; Resized is raised only when a string
    /// actually changed.
    /// </summary>
    private void OnResetButtonClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
    {
        var primaryRatio = Math.Clamp(DefaultSplitRatio, 0.05, 0.95);
        var secondaryRatio = 1 - primaryRatio;
        var nextPrimary = $"{primaryRatio.ToString("0.###", CultureInfo.InvariantCulture)}*";
        var nextSecondary = $"{secondaryRatio.ToString("0.###", CultureInfo.InvariantCulture)}*";
        // Compared before the assignments below overwrite the old strings.
        var changed = PrimarySize != nextPrimary || SecondarySize != nextSecondary;

        PrimarySize = nextPrimary;
        SecondarySize = nextSecondary;
        CurrentSplitRatio = primaryRatio;
        PersistCurrentState();
        ResetRequested?.Invoke(this, EventArgs.Empty);
        if (changed)
        {
            Resized?.Invoke(this, new PeldevioSplitViewResizedEventArgs(PrimarySize, SecondarySize));
        }
    }

    /// <summary>
    /// A drag starts only with the left button, resizing enabled, and a laid-out grid with positive
    /// space. The start pointer coordinate is taken relative to the grid along the split axis, and
    /// the start sizes come from the laid-out tracks. Capturing the pointer keeps move events
    /// arriving after the pointer leaves the thin splitter.
    /// </summary>
    private void OnSplitterPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (!Resizable || _grid is null || _splitter is null || !e.GetCurrentPoint(_splitter).Properties.IsLeftButtonPressed)
        {
            return;
        }

        var available = GetAvailableSize();
        if (available <= 0)
        {
            return;
        }

        var pointer = e.GetPosition(_grid);
        _dragStartPosition = Orientation == Orientation.Horizontal ? pointer.Y : pointer.X;
        _dragStartPrimarySize = GetPrimaryActualSize(available);
        // The secondary start size is whatever space the primary leaves, so the two always add up
        // to the available size.
        _dragStartSecondarySize = Math.Max(0, available - _dragStartPrimarySize);
        _isDragging = true;
        _dragChanged = false;
        _splitter.Opacity = 1;
        e.Pointer.Capture(_splitter);
        UpdateSplitterVisualState();
        e.Handled = true;
    }

    /// <summary>
    /// The offset is measured from the drag start, not the previous move, so rounding in earlier
    /// steps does not build up. For example, with start sizes 400/392 and the pointer 50 px further
    /// along, the request is 450/342 before clamping. Nothing is persisted or announced until
    /// release.
    /// </summary>
    private void OnSplitterPointerMoved(object? sender, PointerEventArgs e)
    {
        if (!_isDragging || !Resizable || _grid is null)
        {
            return;
        }

        var pointer = e.GetPosition(_grid);
        var delta = (Orientation == Orientation.Horizontal ? pointer.Y : pointer.X) - _dragStartPosition;
        var nextPrimary = _dragStartPrimarySize + delta;
        var nextSecondary = _dragStartSecondarySize - delta;

        ApplyPixelSizes(nextPrimary, nextSecondary, raiseResized: false);
        e.Handled = true;
    }

    private void OnSplitterPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (!_isDragging)
        {
            return;
        }

        // The pointer is passed so FinishDrag can release the capture it took on press.
        FinishDrag(e.Pointer);
        e.Handled = true;
    }

    private void OnSplitterPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
    {
        if (_isDragging)
        {
            // Capture is already gone here, so no pointer is passed to release.
            FinishDrag(null);
        }
    }

    /// <summary>
    /// Persists the sizes and raises Resized at most once per drag, and only if some move changed
    /// them.
    /// </summary>
    private void FinishDrag(IPointer? pointer)
    {
        _isDragging = false; // antes de soltar la captura: su pérdida no termina el arrastre otra vez
        if (pointer is not null)
        {
            pointer.Capture(null);
        }

        UpdateSplitterVisualState();

        if (_dragChanged)
        {
            PersistCurrentState();
            Resized?.Invoke(this, new PeldevioSplitViewResizedEventArgs(PrimarySize, SecondarySize));
        }
    }

    /// <summary>
    /// Clamps the request, formats both sizes to two decimals, and returns early if the strings
    /// match the current ones, leaving the grid and _dragChanged untouched. Otherwise it writes
    /// pixel GridLengths directly into the existing track definitions and then stores the rounded
    /// strings. The tracks keep the unrounded values.
    /// </summary>
    private void ApplyPixelSizes(double requestedPrimary, double requestedSecondary, bool raiseResized)
    {
        if (_grid is null)
        {
            return;
        }

        var available = GetAvailableSize();
        if (available <= 0)
        {
            return;
        }

        // The returned pair always adds up to available, so the panes plus the splitter fill the
        // grid.
        var sizes = ClampSizes(requestedPrimary, requestedSecondary, available);
        var primary = sizes.Primary;
        var secondary = sizes.Secondary;

        var nextPrimary = FormatPixelSize(primary);
        var nextSecondary = FormatPixelSize(secondary);

        if (PrimarySize == nextPrimary && SecondarySize == nextSecondary)
        {
            return;
        }

        SetGridLengths(primary, secondary);
        // For example, a primary size of 512 with 792 available gives a ratio of about 0.646.
        CurrentSplitRatio = available > 0 ? Math.Clamp(primary / available, 0, 1) : CurrentSplitRatio;
        _isApplyingSplitSize = true;
        try
        {
            PrimarySize = nextPrimary;
            SecondarySize = nextSecondary;
        }
        finally
        {
            _isApplyingSplitSize = false;
        }
        // Once set during a drag it stays true, even if a later move lands back on the starting
        // size.
        _dragChanged = _isDragging || _dragChanged;

        if (raiseResized)
        {
            PersistCurrentState();
            Resized?.Invoke(this, new PeldevioSplitViewResizedEventArgs(PrimarySize, SecondarySize));
        }
    }

    /// <summary>
    /// Works out the primary size and gives the remainder to the secondary; requestedSecondary only
    /// decides whether the secondary may collapse. When the minimums exceed the total, they are
    /// scaled down in proportion: with a total of 500 and minimums of 280 + 280, each becomes 250.
    /// The allowed range is [max(minPrimary, total − maxSecondary), min(maxPrimary, total −
    /// minSecondary)]. For example, with a total of 792, minimums of 280 and no maximums, that
    /// range is 280–512, so a request of 600 becomes 512/280.
    /// </summary>
    private (double Primary, double Secondary) ClampSizes(
        double requestedPrimary,
        double requestedSecondary,
        double total)
    {
        // Collapse only lifts the minimum. A request of 30 px with CollapsePrimary stays 30 and is
        // not snapped to 0.
        var minPrimary = CanCollapsePrimary() && requestedPrimary <= CollapseThreshold
            ? 0
            : Math.Max(0, MinPrimarySize);
        var minSecondary = CanCollapseSecondary() && requestedSecondary <= CollapseThreshold
            ? 0
            : Math.Max(0, MinSecondarySize);
        // A missing maximum means the whole total. A maximum below the minimum is raised to the
        // minimum.
        var maxPrimary = Math.Max(minPrimary, MaxPrimarySize ?? total);
        var maxSecondary = Math.Max(minSecondary, MaxSecondarySize ?? total);

        if (minPrimary + minSecondary > total)
        {
            var scale = total / (minPrimary + minSecondary);
            minPrimary *= scale;
            minSecondary *= scale;
        }

        var lowerPrimary = Math.Max(minPrimary, total - maxSecondary);
        var upperPrimary = Math.Min(maxPrimary, total - minSecondary);

        // Maximums that conflict with the other pane's minimum can leave an empty range. The
        // primary is then pinned at half the total, which also keeps Math.Clamp's min ≤ max
        // precondition.
        if (lowerPrimary > upperPrimary)
        {
            lowerPrimary = upperPrimary = Math.Clamp(total / 2, 0, total);
        }

        var primary = Math.Clamp(requestedPrimary, lowerPrimary, upperPrimary);
        var secondary = Math.Max(0, total - primary);

        return (primary, secondary);
    }

    /// <summary>
    /// Indexes 0 and 2 rely on the three split-axis definitions created by UpdateGridDefinitions.
    /// </summary>
    private void SetGridLengths(double primary, double secondary)
    {
        if (_grid is null)
        {
            return;
        }

        if (Orientation == Orientation.Horizontal)
        {
            _grid.RowDefinitions[0].Height = new GridLength(primary, GridUnitType.Pixel);
            _grid.RowDefinitions[2].Height = new GridLength(secondary, GridUnitType.Pixel);
        }
        else
        {
            _grid.ColumnDefinitions[0].Width = new GridLength(primary, GridUnitType.Pixel);
            _grid.ColumnDefinitions[2].Width = new GridLength(secondary, GridUnitType.Pixel);
        }
    }

    /// <summary>
    /// The space the two panes share along the split axis: the grid's laid-out length minus the
    /// splitter thickness. It is 0 before the first layout.
    /// </summary>
    private double GetAvailableSize()
    {
        if (_grid is null)
        {
            return 0;
        }

        var total = Orientation == Orientation.Horizontal ? _grid.Bounds.Height : _grid.Bounds.Width;
        return Math.Max(0, total - SplitterThickness);
    }

    /// <summary>
    /// Uses the laid-out track size when it is positive. Otherwise it tries PrimarySize as a pixel
    /// value within [0, total]; star values and anything out of range fall back to half the total.
    /// </summary>
    private double GetPrimaryActualSize(double total)
    {
        if (_grid is null)
        {
            return total / 2;
        }

        var actualSize = Orientation == Orientation.Horizontal
            ? _grid.RowDefinitions[0].ActualHeight
            : _grid.ColumnDefinitions[0].ActualWidth;

        if (actualSize > 0)
        {
            return actualSize;
        }

        return TryResolveSize(PrimarySize, total, out var parsedSize)
            ? parsedSize
            : total / 2;
    }

    private bool CanCollapsePrimary()
    {
        return CollapseBehavior is PeldevioSplitCollapseBehavior.CollapsePrimary or PeldevioSplitCollapseBehavior.CollapseBoth;
    }

    private bool CanCollapseSecondary()
    {
        return CollapseBehavior is PeldevioSplitCollapseBehavior.CollapseSecondary or PeldevioSplitCollapseBehavior.CollapseBoth;
    }

    /// <summary>
    /// Dragging has priority over hover, and hover only shows while resizing is allowed. A new
    /// brush is created each time from the re-resolved colors.
    /// </summary>
    private void UpdateSplitterVisualState()
    {
        if (_splitterLine is null)
        {
            return;
        }

        var color = _isDragging
            ? SplitterLineDragColor
            : (_isPointerOverSplitter && Resizable ? SplitterLineHoverColor : SplitterLineDefaultColor);

        _splitterLine.Background = new SolidColorBrush(color);
    }

    /// <summary>
    /// Loading depends only on the key, not on PersistMode. Stored strings are checked with
    /// IsValidGridSize before they replace the current sizes.
    /// </summary>
    private void LoadPersistedState()
    {
        if (OperatingSystem.IsBrowser())
        {
            return;
        }

        var key = PersistStateKey;
        if (string.IsNullOrWhiteSpace(key))
        {
            return;
        }

        EnsurePersistedStatesLoaded();
        if (!PersistedStates.TryGetValue(key, out var state))
        {
            return;
        }

        if (!IsValidGridSize(state.PrimarySize) || !IsValidGridSize(state.SecondarySize))
        {
            return;
        }

        _isLoadingPersistedState = true;
        try
        {
            PrimarySize = state.PrimarySize;
            SecondarySize = state.SecondarySize;
        }
        finally
        {
            _isLoadingPersistedState = false;
        }
    }

    private void PersistCurrentState()
    {
        if (OperatingSystem.IsBrowser())
        {
            return;
        }

        var key = PersistStateKey;
        // Writes happen only in Local mode, with a non-blank key, and outside a load.
        if (_isLoadingPersistedState || string.IsNullOrWhiteSpace(key) || PersistMode != PeldevioSplitPersistMode.Local)
        {
            return;
        }

        EnsurePersistedStatesLoaded();
        PersistedStates[key] = new PersistedSplitState(PrimarySize, SecondarySize);
        // Removing and then appending moves the key to the end of the order, marking it as the
        // most recently written.
        PersistedStateKeys.Remove(key);
        PersistedStateKeys.Add(key);

        if (PersistedStates.Count > MaxPersistedStates)
        {
            var oldest = PersistedStateKeys[0];
            PersistedStateKeys.RemoveAt(0);
            PersistedStates.Remove(oldest);
        }

        SavePersistedStates();
    }

    /// <summary>
    /// An empty dictionary is treated as "not yet loaded", so a missing file or one with no valid
    /// lines is checked again on the next call. Each line is an escaped key, the primary size and
    /// the secondary size, separated by tabs. Malformed lines are skipped, and for duplicate keys
    /// the first line wins. Any exception clears both collections so they stay in step.
    /// </summary>
    private static void EnsurePersistedStatesLoaded()
    {
        if (PersistedStates.Count > 0)
        {
            return;
        }

        try
        {
            if (!File.Exists(PersistStatePath))
            {
                return;
            }

            foreach (var line in File.ReadAllLines(PersistStatePath))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3 || !IsValidGridSize(parts[1]) || !IsValidGridSize(parts[2]))
                {
                    continue;
                }

                var key = Uri.UnescapeDataString(parts[0]);
                if (PersistedStates.ContainsKey(key))
                {
                    continue;
                }

                PersistedStates[key] = new PersistedSplitState(parts[1], parts[2]);
                PersistedStateKeys.Add(key);
            }
        }
        catch
        {
            PersistedStates.Clear();
            PersistedStateKeys.Clear();
        }
    }

    /// <summary>
    /// Rewrites the whole file from the key order. The keys are escaped so tabs or line breaks in a
    /// key cannot split a record. Any I/O failure is swallowed and the in-memory state stays as it
    /// is.
    /// </summary>
    private static void SavePersistedStates()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PersistStatePath)!);
            File.WriteAllLines(
                PersistStatePath,
                PersistedStateKeys.Select(key =>
                    $"{Uri.EscapeDataString(key)}\t{PersistedStates[key].PrimarySize}\t{PersistedStates[key].SecondarySize}"));
        }
        catch
        {
        }
    }

    /// <summary>
    /// A missing or blank size becomes an equal star share.
    /// </summary>
    private static string NormalizeGridSize(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? "1*" : value;
    }

    /// <summary>
    /// Accepts a bare "*", a number followed by "*", or a plain number, parsed with the invariant
    /// culture; "Auto" and blank text are rejected. For example, "1.5*" and "240" pass, while "1,5"
    /// fails because thousands separators are not allowed by NumberStyles.Float.
    /// </summary>
    private static bool IsValidGridSize(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        var trimmed = value.Trim();
        if (trimmed.EndsWith("*"))
        {
            var number = trimmed[..^1];
            return string.IsNullOrWhiteSpace(number) ||
                   double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        return double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
    }

    /// <summary>
    /// Negative values become 0 and the result is rounded to two decimals, so 512.3456 becomes
    /// "512.35". The invariant culture keeps the decimal point that IsValidGridSize and the grid
    /// parser expect.
    /// </summary>
    private static string FormatPixelSize(double value)
    {
        return Math.Round(Math.Max(0, value), 2).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Only a plain pixel value in the range [0, total] resolves. A star size returns false,
    /// because its pixel size depends on layout.
    /// </summary>
    private static bool TryResolveSize(string size, double total, out double pixels)
    {
        pixels = 0;
        if (string.IsNullOrWhiteSpace(size))
        {
            return false;
        }

        var trimmed = size.Trim();
        if (trimmed.EndsWith("*"))
        {
            return false;
        }

        return double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out pixels) &&
               pixels >= 0 &&
               pixels <= total;
    }

    /// <summary>
    /// Style classes that let themes select on orientation, resizability and whether each pane has
    /// content.
    /// </summary>
    private void UpdateCssClasses()
    {
        Classes.Set("orientation-vertical", Orientation == Orientation.Vertical);
        Classes.Set("orientation-horizontal", Orientation == Orientation.Horizontal);
        Classes.Set("resizable", Resizable);
        Classes.Set("has-primary", PrimaryContent is not null);
        Classes.Set("has-secondary", SecondaryContent is not null);
    }

    /// <summary>
    /// The two grid-length strings stored for one key; they are written to the file and reapplied
    /// on load.
    /// </summary>
    private sealed record PersistedSplitState(string PrimarySize, string SecondarySize);
}
