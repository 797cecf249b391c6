/*
 * Builds a report screen in code as a six-row grid: header, collapsible parameters panel, toolbar,
 * main content area, summary and status bar, plus a loading overlay laid over all rows. Public
 * styled properties drive the screen: OnPropertyChanged sends each change to the one Refresh
 * method for the section it affects, and that method sets visibility, hosted content and style
 * classes on the root control. Caller-supplied controls are first removed from any previous parent
 * and then placed into the matching ContentPresenter. Button clicks are not handled here but
 * raised as ParametersApplied, ParametersCleared, RefreshRequested and ExportRequested events. The
 * ExportFormats list is watched for changes so that the export buttons are rebuilt when items are
 * added or removed.
 */
using System.Collections.Specialized;

using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Report container whose child controls are all created once in the constructor and then only
/// shown, hidden or refilled. Style classes such as "is-loading", "is-empty", "has-data",
/// "has-error", "has-parameters", "has-toolbar" and "has-summary" are toggled on the viewer itself,
/// so themes can react to its state.
/// </summary>
public class PeldevioReportViewer : ContentControl
{
    /// <summary>
    /// Raised by the "Aplicar" button; the viewer does not read or validate the parameter content
    /// itself.
    /// </summary>
    public event System.EventHandler? ParametersApplied;

    /// <summary>
    /// Raised by the "Limpiar" button; clearing the parameter inputs is left to the subscriber.
    /// </summary>
    public event System.EventHandler? ParametersCleared;

    /// <summary>
    /// Carries the format string exactly as it appears in ExportFormats, untrimmed, so subscribers
    /// should compare it the same way it was added.
    /// </summary>
    public event System.EventHandler<string>? ExportRequested;

    /// <summary>
    /// Raised by the built-in "Refrescar" button, which exists only while ShowRefreshButton is
    /// true.
    /// </summary>
    public event System.EventHandler? RefreshRequested;

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, string?>(nameof(Title));

    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, string?>(nameof(Subtitle));

    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(IsLoading));

    /// <summary>
    /// Only shows the empty state while IsLoading is false and no error is displayed; see
    /// RefreshContentState.
    /// </summary>
    public static readonly StyledProperty<bool> IsEmptyProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(IsEmpty));

    /// <summary>
    /// Has no visible effect unless ErrorMessage also holds non-blank text.
    /// </summary>
    public static readonly StyledProperty<bool> HasErrorProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(HasError));

    public static readonly StyledProperty<string?> ErrorMessageProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, string?>(nameof(ErrorMessage));

    /// <summary>
    /// Used by BuildEmptyState; the same text is also the fallback there when the property is set
    /// to null.
    /// </summary>
    public static readonly StyledProperty<string?> EmptyStateTextProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, string?>(nameof(EmptyStateText),
            "No hay datos disponibles");

    /// <summary>
    /// Name looked up through FluentIconGlyphs; when the lookup fails, the empty state shows text
    /// without an icon.
    /// </summary>
    public static readonly StyledProperty<string?> EmptyStateIconProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, string?>(nameof(EmptyStateIcon),
            "DocumentSearch");

    public static readonly StyledProperty<string?> StatusTextProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, string?>(nameof(StatusText));

    /// <summary>
    /// Defaults to true, but the bar stays hidden until StatusText holds non-blank text.
    /// </summary>
    public static readonly StyledProperty<bool> ShowStatusBarProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ShowStatusBar), true);

    /// <summary>
    /// When set, this replaces the built-in title and subtitle header entirely.
    /// </summary>
    public static readonly StyledProperty<object?> HeaderContentProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, object?>(nameof(HeaderContent));

    public static readonly StyledProperty<object?> ParametersContentProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, object?>(nameof(ParametersContent));

    /// <summary>
    /// Must be true and ParametersContent must be non-null before the parameters section can
    /// appear.
    /// </summary>
    public static readonly StyledProperty<bool> HasParametersProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(HasParameters));

    /// <summary>
    /// False collapses the section but keeps ParametersContent hosted, so its state survives
    /// collapse and expand.
    /// </summary>
    public static readonly StyledProperty<bool> ParametersExpandedProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ParametersExpanded), true);

    public static readonly StyledProperty<bool> ShowParameterActionsProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ShowParameterActions), true);

    public static readonly StyledProperty<object?> ToolbarContentProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, object?>(nameof(ToolbarContent));

    public static readonly StyledProperty<bool> ShowToolbarProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ShowToolbar), true);

    public static readonly StyledProperty<bool> ShowRefreshButtonProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ShowRefreshButton), true);

    public static readonly StyledProperty<object?> ReportContentProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, object?>(nameof(ReportContent));

    public static readonly StyledProperty<object?> SummaryContentProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, object?>(nameof(SummaryContent));

    public static readonly StyledProperty<bool> ShowSummaryProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ShowSummary));

    /// <summary>
    /// The default list instance is shared by every viewer, which is why the constructor gives each
    /// instance its own list.
    /// </summary>
    public static readonly StyledProperty<AvaloniaList<string>> ExportFormatsProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, AvaloniaList<string>>(nameof(ExportFormats),
            new AvaloniaList<string> { "Excel", "CSV" });

    public static readonly StyledProperty<bool> ShowExportButtonProperty =
        AvaloniaProperty.Register<PeldevioReportViewer, bool>(nameof(ShowExportButton), true);

    private readonly Grid _layout;
    private readonly Border _headerSection;
    private readonly ContentPresenter _headerHost;
    private readonly StackPanel _defaultHeader;
    private readonly TextBlock _titleText;
    private readonly TextBlock _subtitleText;
    private readonly Border _parametersSection;
    private readonly ContentPresenter _parametersHost;
    private readonly StackPanel _parameterActions;
    private readonly Border _toolbarSection;
    private readonly PeldevioToolbar _toolbar;
    private readonly ContentPresenter _toolbarHost;
    private readonly StackPanel _builtInActions;
    private readonly Border _contentSection;
    private readonly ContentPresenter _contentHost;
    private readonly Border _emptyStateHost;
    private readonly Border _errorHost;
    private readonly TextBlock _errorText;
    private readonly Border _summarySection;
    private readonly ContentPresenter _summaryHost;
    private readonly Border _statusBar;
    private readonly TextBlock _statusText;
    private readonly Border _loadingOverlay;

    /// <summary>
    /// The collection currently holding the CollectionChanged subscription, kept so the handler can
    /// be removed when ExportFormats is replaced.
    /// </summary>
    private INotifyCollectionChanged? _observedExportFormats;

    public PeldevioReportViewer()
    {
        _titleText = new TextBlock
        {
            FontSize = 18,
            FontWeight = FontWeight.SemiBold,
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        _titleText.Classes.Add("report-title");

        _subtitleText = new TextBlock
        {
            FontSize = 12,
            TextWrapping = TextWrapping.Wrap,
            IsVisible = false
        };
        _subtitleText.Classes.Add("report-subtitle");

        _defaultHeader = new StackPanel
        {
            Spacing = 4,
            Children =
            {
                _titleText,
                _subtitleText
            }
        };

        _headerHost = new ContentPresenter();
        _headerSection = new Border
        {
            Child = _headerHost
        };
        _headerSection.Classes.Add("report-header");

        _parametersHost = new ContentPresenter();

        // Buttons are added Limpiar then Aplicar, so in this right-aligned horizontal panel
        // Aplicar ends up on the right.
        _parameterActions = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        var applyButton = new PeldevioButton
        {
            Text = "Aplicar",
            Variant = "Accent",
            Size = "Small",
            StartIcon = "Checkmark"
        };
        applyButton.Click += (_, _) => ParametersApplied?.Invoke(this, System.EventArgs.Empty);
        var clearButton = new PeldevioButton
        {
            Text = "Limpiar",
            Variant = "Secondary",
            Size = "Small",
            StartIcon = "Dismiss"
        };
        clearButton.Click += (_, _) => ParametersCleared?.Invoke(this, System.EventArgs.Empty);
        _parameterActions.Children.Add(clearButton);
        _parameterActions.Children.Add(applyButton);

        _parametersSection = new Border
        {
            IsVisible = false,
            Child = new StackPanel
            {
                Spacing = 12,
                Children =
                {
                    _parametersHost,
                    _parameterActions
                }
            }
        };
        _parametersSection.Classes.Add("report-parameters");

        _toolbarHost = new ContentPresenter();
        _builtInActions = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            HorizontalAlignment = HorizontalAlignment.Right
        };

        // The built-in refresh and export buttons sit at the end of the toolbar, while caller
        // ToolbarContent is hosted among the leading items.
        _toolbar = new PeldevioToolbar
        {
            Density = "Compact",
            EndContent = _builtInActions
        };
        _toolbar.LeadingItems.Add(_toolbarHost);
        _toolbarSection = new Border
        {
            IsVisible = false,
            Child = _toolbar
        };
        _toolbarSection.Classes.Add("report-toolbar");

        _contentHost = new ContentPresenter();
        _emptyStateHost = new Border
        {
            IsVisible = false
        };
        _emptyStateHost.Classes.Add("report-empty");
        _errorText = new TextBlock
        {
            FontSize = 14,
            TextWrapping = TextWrapping.Wrap,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        _errorText.Classes.Add("report-error-text");
        _errorHost = new Border
        {
            IsVisible = false,
            Child = _errorText
        };
        _errorHost.Classes.Add("report-error");

        // The content host, empty state and error panel share one grid cell; RefreshContentState
        // makes sure at most one of them is visible.
        _contentSection = new Border
        {
            Child = new Grid
            {
                Children =
                {
                    _contentHost,
                    _emptyStateHost,
                    _errorHost
                }
            }
        };
        _contentSection.Classes.Add("report-content");

        _summaryHost = new ContentPresenter();
        _summarySection = new Border
        {
            IsVisible = false,
            Child = _summaryHost
        };
        _summarySection.Classes.Add("report-summary");

        _statusText = new TextBlock
        {
            FontSize = 12,
            VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        _statusText.Classes.Add("report-status-text");
        _statusBar = new Border
        {
            IsVisible = false,
            Child = _statusText
        };
        _statusBar.Classes.Add("report-statusbar");

        // Stretches across all rows and is added to the grid last, so while visible it draws above
        // every section.
        _loadingOverlay = new Border
        {
            IsVisible = false,
            Child = new TextBlock
            {
                Text = "Cargando reporte...",
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            },
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        _loadingOverlay.Classes.Add("report-loading-overlay");

        // Row five takes the remaining height, so the content area grows while the other sections
        // size to their content.
        _layout = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,*,Auto,Auto"),
            Children =
            {
                _headerSection,
                _parametersSection,
                _toolbarSection,
                _contentSection,
                _summarySection,
                _statusBar,
                _loadingOverlay
            }
        };

        Grid.SetRow(_headerSection, 0);
        Grid.SetRow(_parametersSection, 1);
        Grid.SetRow(_toolbarSection, 2);
        Grid.SetRow(_contentSection, 3);
        Grid.SetRow(_summarySection, 4);
        Grid.SetRow(_statusBar, 5);
        // The overlay gets no explicit row, so it starts at row zero and covers all six rows.
        Grid.SetRowSpan(_loadingOverlay, 6);

        Content = _layout;
        // Each viewer gets its own list (the property's default instance is shared by all viewers).
        SetCurrentValue(ExportFormatsProperty, new AvaloniaList<string> { "Excel", "CSV" });
        // OnPropertyChanged only runs for values that change, so this initial pass brings every
        // section in line with the default values.
        RefreshState();
    }

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Subtitle
    {
        get => GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public bool IsEmpty
    {
        get => GetValue(IsEmptyProperty);
        set => SetValue(IsEmptyProperty, value);
    }

    public bool HasError
    {
        get => GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    public string? ErrorMessage
    {
        get => GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    public string? EmptyStateText
    {
        get => GetValue(EmptyStateTextProperty);
        set => SetValue(EmptyStateTextProperty, value);
    }

    public string? EmptyStateIcon
    {
        get => GetValue(EmptyStateIconProperty);
        set => SetValue(EmptyStateIconProperty, value);
    }

    public string? StatusText
    {
        get => GetValue(StatusTextProperty);
        set => SetValue(StatusTextProperty, value);
    }

    public bool ShowStatusBar
    {
        get => GetValue(ShowStatusBarProperty);
        set => SetValue(ShowStatusBarProperty, value);
    }

    public object? HeaderContent
    {
        get => GetValue(HeaderContentProperty);
        set => SetValue(HeaderContentProperty, value);
    }

    public object? ParametersContent
    {
        get => GetValue(ParametersContentProperty);
        set => SetValue(ParametersContentProperty, value);
    }

    public bool HasParameters
    {
        get => GetValue(HasParametersProperty);
        set => SetValue(HasParametersProperty, value);
    }

    public bool ParametersExpanded
    {
        get => GetValue(ParametersExpandedProperty);
        set => SetValue(ParametersExpandedProperty, value);
    }

    public bool ShowParameterActions
    {
        get => GetValue(ShowParameterActionsProperty);
        set => SetValue(ShowParameterActionsProperty, value);
    }

    public object? ToolbarContent
    {
        get => GetValue(ToolbarContentProperty);
        set => SetValue(ToolbarContentProperty, value);
    }

    public bool ShowToolbar
    {
        get => GetValue(ShowToolbarProperty);
        set => SetValue(ShowToolbarProperty, value);
    }

    public bool ShowRefreshButton
    {
        get => GetValue(ShowRefreshButtonProperty);
        set => SetValue(ShowRefreshButtonProperty, value);
    }

    public object? ReportContent
    {
        get => GetValue(ReportContentProperty);
        set => SetValue(ReportContentProperty, value);
    }

    public object? SummaryContent
    {
        get => GetValue(SummaryContentProperty);
        set => SetValue(SummaryContentProperty, value);
    }

    public bool ShowSummary
    {
        get => GetValue(ShowSummaryProperty);
        set => SetValue(ShowSummaryProperty, value);
    }

    public AvaloniaList<string> ExportFormats
    {
        get => GetValue(ExportFormatsProperty);
        set => SetValue(ExportFormatsProperty, value);
    }

    public bool ShowExportButton
    {
        get => GetValue(ShowExportButtonProperty);
        set => SetValue(ShowExportButtonProperty, value);
    }

    /// <summary>
    /// Shows or hides the whole viewer through IsVisible; the inner section states stay as they
    /// are.
    /// </summary>
    public void Show()
    {
        IsVisible = true;
    }

    public void Hide()
    {
        IsVisible = false;
    }

    /// <summary>
    /// Each property maps to exactly one branch, so a change only rebuilds the sections that depend
    /// on it.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty ||
            change.Property == SubtitleProperty ||
            change.Property == HeaderContentProperty)
        {
            RefreshHeader();
        }
        else if (change.Property == IsLoadingProperty)
        {
            // Loading also changes the content state, because the empty state is suppressed while
            // IsLoading is true.
            RefreshLoadingState();
            RefreshContentState();
        }
        else if (change.Property == IsEmptyProperty ||
            change.Property == EmptyStateTextProperty ||
            change.Property == EmptyStateIconProperty ||
            change.Property == HasErrorProperty ||
            change.Property == ErrorMessageProperty)
        {
            RefreshContentState();
        }
        else if (change.Property == StatusTextProperty ||
            change.Property == ShowStatusBarProperty)
        {
            RefreshStatusBar();
        }
        else if (change.Property == ParametersContentProperty ||
            change.Property == HasParametersProperty ||
            change.Property == ParametersExpandedProperty ||
            change.Property == ShowParameterActionsProperty)
        {
            RefreshParameters();
        }
        else if (change.Property == ToolbarContentProperty ||
            change.Property == ShowToolbarProperty ||
            change.Property == ShowRefreshButtonProperty ||
            change.Property == ShowExportButtonProperty)
        {
            RefreshToolbar();
        }
        else if (change.Property == ReportContentProperty)
        {
            // The control is detached from any earlier parent before it is assigned here, because
            // a control can have only one parent.
            DetachFromParent(ReportContent);
            _contentHost.Content = ReportContent;
            RefreshContentState();
        }
        else if (change.Property == SummaryContentProperty ||
            change.Property == ShowSummaryProperty)
        {
            RefreshSummary();
        }
        else if (change.Property == ExportFormatsProperty)
        {
            // Moves the CollectionChanged subscription from the old list to the new one before the
            // buttons are rebuilt from the new list.
            SubscribeExportFormats(
                change.OldValue as INotifyCollectionChanged,
                change.NewValue as INotifyCollectionChanged);
            RefreshToolbar();
        }
    }

    /// <summary>
    /// Full resync used once from the constructor; each call inside it only reads the current
    /// property values.
    /// </summary>
    private void RefreshState()
    {
        // Passing null as the old value still resets any existing subscription, because
        // SubscribeExportFormats removes the handler from _observedExportFormats before adding it
        // again.
        SubscribeExportFormats(null, ExportFormats);
        RefreshHeader();
        RefreshLoadingState();
        RefreshContentState();
        RefreshStatusBar();
        RefreshParameters();
        RefreshToolbar();
        RefreshSummary();

        DetachFromParent(ReportContent);
        _contentHost.Content = ReportContent;
    }

    /// <summary>
    /// Custom HeaderContent takes priority; the default title and subtitle text are only updated
    /// when no custom header is set. The header section is visible in both branches.
    /// </summary>
    private void RefreshHeader()
    {
        if (HeaderContent is not null)
        {
            DetachFromParent(HeaderContent);
            _headerHost.Content = HeaderContent;
            _headerSection.IsVisible = true;
            return;
        }

        // A blank or whitespace Title falls back to "Reporte", so the header never shows an empty
        // title line.
        _titleText.Text = string.IsNullOrWhiteSpace(Title) ? "Reporte" : Title;
        _subtitleText.Text = Subtitle;
        _subtitleText.IsVisible = !string.IsNullOrWhiteSpace(Subtitle);
        _headerHost.Content = _defaultHeader;
        _headerSection.IsVisible = true;
    }

    /// <summary>
    /// The content area is disabled rather than hidden, so the report stays visible under the
    /// overlay but cannot receive input.
    /// </summary>
    private void RefreshLoadingState()
    {
        _loadingOverlay.IsVisible = IsLoading;
        _contentSection.IsEnabled = !IsLoading;
        Classes.Set("is-loading", IsLoading);
    }

    /// <summary>
    /// Priority is error, then empty, then data. For example, HasError true with ErrorMessage ""
    /// gives showError false, so the content or the empty state shows instead. IsEmpty true while
    /// IsLoading is true gives showEmpty false, so the content host stays visible under the
    /// overlay.
    /// </summary>
    private void RefreshContentState()
    {
        var showError = HasError && !string.IsNullOrWhiteSpace(ErrorMessage);
        var showEmpty = IsEmpty && !IsLoading && !showError;

        _errorHost.IsVisible = showError;
        // The error text is updated even while the error panel is hidden, so it is already correct
        // when the panel appears.
        _errorText.Text = ErrorMessage;

        _emptyStateHost.IsVisible = showEmpty;
        _contentHost.IsVisible = !showEmpty && !showError;

        if (showEmpty)
        {
            // The empty state is rebuilt on each refresh that shows it, so it picks up the current
            // text and icon.
            _emptyStateHost.Child = BuildEmptyState();
        }

        Classes.Set("is-empty", showEmpty);
        Classes.Set("has-data", !showEmpty && !showError);
        Classes.Set("has-error", showError);
    }

    /// <summary>
    /// Returns a centred panel with an optional large glyph above the message text.
    /// </summary>
    private Control BuildEmptyState()
    {
        var panel = new StackPanel
        {
            Spacing = 8,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        // A null EmptyStateIcon falls back to the same icon name as the property default.
        if (FluentIconGlyphs.TryResolve(EmptyStateIcon ?? "DocumentSearch", out var glyph))
        {
            var icon = new TextBlock
            {
                Text = glyph,
                FontFamily = FluentIconGlyphs.FontFamily,
                FontSize = 48,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            icon.Classes.Add("report-empty-icon");
            panel.Children.Add(icon);
        }

        var text = new TextBlock
        {
            Text = EmptyStateText ?? "No hay datos disponibles",
            FontSize = 14,
            TextWrapping = TextWrapping.Wrap,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        text.Classes.Add("report-empty-text");
        panel.Children.Add(text);
        return panel;
    }

    private void RefreshStatusBar()
    {
        // Both conditions are needed: with ShowStatusBar true and StatusText null, the bar stays
        // hidden.
        _statusBar.IsVisible = ShowStatusBar && !string.IsNullOrWhiteSpace(StatusText);
        _statusText.Text = StatusText;
    }

    /// <summary>
    /// For example, HasParameters true, content set and ParametersExpanded false gives a hidden
    /// section and sets the classes "has-parameters" and "parameters-collapsed".
    /// </summary>
    private void RefreshParameters()
    {
        var canShow = HasParameters && ParametersContent is not null;
        _parametersSection.IsVisible = canShow && ParametersExpanded;
        // When canShow is false, nothing is detached and the host is emptied, which releases any
        // previously hosted parameters control.
        DetachFromParent(canShow ? ParametersContent : null);
        _parametersHost.Content = canShow ? ParametersContent : null;
        _parameterActions.IsVisible = canShow && ShowParameterActions;

        Classes.Set("has-parameters", canShow);
        Classes.Set("parameters-expanded", canShow && ParametersExpanded);
        Classes.Set("parameters-collapsed", canShow && !ParametersExpanded);
    }

    /// <summary>
    /// Rebuilds every built-in button on each call; Clear runs first so repeated refreshes do not
    /// pile up duplicate buttons or handlers.
    /// </summary>
    private void RefreshToolbar()
    {
        // Returns early if these fields have not been assigned yet, so a property change that
        // arrives before the constructor finishes does nothing here.
        if (_toolbarSection is null || _toolbarHost is null || _builtInActions is null) return;

        // A null ExportFormats is treated as an empty list, so the export loop and the Count check
        // still work.
        var formats = ExportFormats ?? new AvaloniaList<string>();
        var hasCustomToolbar = ToolbarContent is not null;
        // For example, ShowToolbar true, no ToolbarContent, ShowRefreshButton false and an empty
        // format list gives visible false, and the whole toolbar row collapses.
        var showBuiltInActions = ShowRefreshButton || (ShowExportButton && formats.Count > 0);
        var visible = ShowToolbar && (hasCustomToolbar || showBuiltInActions);
        _toolbarSection.IsVisible = visible;

        DetachFromParent(hasCustomToolbar ? ToolbarContent : null);
        _toolbarHost.Content = hasCustomToolbar ? ToolbarContent : null;
        _builtInActions.Children.Clear();

        if (ShowRefreshButton)
        {
            var refreshButton = new PeldevioButton
            {
                Text = "Refrescar",
                Variant = "Secondary",
                Size = "Small",
                StartIcon = "ArrowClockwise"
            };
            refreshButton.Click += (_, _) => RefreshRequested?.Invoke(this, System.EventArgs.Empty);
            _builtInActions.Children.Add(refreshButton);
        }

        if (ShowExportButton)
        {
            foreach (var format in formats)
            {
                // Blank entries produce no button, so a list of ["Excel", "", "CSV"] yields two
                // export buttons.
                if (string.IsNullOrWhiteSpace(format))
                {
                    continue;
                }

                var button = new PeldevioButton
                {
                    Text = format,
                    Variant = "Secondary",
                    Size = "Small",
                    StartIcon = ResolveExportIcon(format)
                };
                // Each loop pass captures its own format value, so every button reports the format
                // it was built for.
                button.Click += (_, _) => ExportRequested?.Invoke(this, format);
                _builtInActions.Children.Add(button);
            }
        }

        Classes.Set("has-toolbar", visible);
    }

    /// <summary>
    /// Requires both ShowSummary and non-null SummaryContent; either one alone leaves the section
    /// hidden and the host empty.
    /// </summary>
    private void RefreshSummary()
    {
        var showSummary = ShowSummary && SummaryContent is not null;
        _summarySection.IsVisible = showSummary;
        DetachFromParent(showSummary ? SummaryContent : null);
        _summaryHost.Content = showSummary ? SummaryContent : null;
        Classes.Set("has-summary", showSummary);
    }

    /// <summary>
    /// Removes the handler from the old collection and from any differently tracked collection,
    /// then tracks and subscribes to the new one. This way each list holds at most one
    /// subscription, even when the same list is passed again.
    /// </summary>
    private void SubscribeExportFormats(
        INotifyCollectionChanged? oldValue,
        INotifyCollectionChanged? newValue)
    {
        if (oldValue is not null)
        {
            oldValue.CollectionChanged -= OnExportFormatsChanged;
        }

        if (_observedExportFormats is not null &&
            !ReferenceEquals(_observedExportFormats, oldValue))
        {
            _observedExportFormats.CollectionChanged -= OnExportFormatsChanged;
        }

        _observedExportFormats = newValue;

        if (_observedExportFormats is not null)
        {
            _observedExportFormats.CollectionChanged += OnExportFormatsChanged;
        }
    }

    /// <summary>
    /// Any add, remove, replace or reset in the list rebuilds the toolbar, not just the affected
    /// button.
    /// </summary>
    private void OnExportFormatsChanged(
        object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        RefreshToolbar();
    }

    /// <summary>
    /// Frees a control from its current ContentControl, Panel or Decorator parent so it can be
    /// hosted in this viewer. Values that are not controls, such as strings or view models, are
    /// left alone. If the parent is of another kind, the control keeps that parent.
    /// </summary>
    private static void DetachFromParent(object? content)
    {
        if (content is not Control control)
        {
            return;
        }

        var parent = control.Parent;
        if (parent is ContentControl contentControl)
        {
            contentControl.Content = null;
        }
        else if (parent is Panel panel && panel.Children.Contains(control))
        {
            panel.Children.Remove(control);
        }
        else if (parent is Decorator decorator && ReferenceEquals(decorator.Child, control))
        {
            decorator.Child = null;
        }
    }

    /// <summary>
    /// Matching ignores case and surrounding spaces: " Excel " becomes "excel" and maps to "Table",
    /// while an unknown format such as "JSON" falls through to "ArrowDownload".
    /// </summary>
    private static string ResolveExportIcon(string format)
    {
        return format.Trim().ToLowerInvariant() switch
        {
            "pdf" => "DocumentPdf",
            "csv" => "Table",
            "excel" or "xlsx" => "Table",
            _ => "ArrowDownload"
        };
    }
}
