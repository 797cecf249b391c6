/*
 * Three Avalonia controls that turn property state into style classes for theming. The search
 * panel recomputes its classes whenever a watched property changes. Outside Manual mode it also
 * turns SearchText edits into searches, either at once or after a cancellable delay, raising
 * SearchClicked and then running SearchCommand with the text. The result item is a button whose
 * classes reflect which of its text fields are filled, its selection and its tone. The section
 * builds its own header control, places it into the template's PART_Header presenter, and forwards
 * title, description and header actions to it as they change.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioSearchPanel : ContentControl
{
    /// <summary>
    /// Holds the source for the pending debounce. Each text change cancels the previous source and
    /// replaces it, so only the latest edit can reach ExecuteSearch after its delay.
    /// </summary>
    private System.Threading.CancellationTokenSource? _debounceCts;

    /// <summary>
    /// Two-way by default, so text typed into the panel flows back to a bound source as well as
    /// being pushed into the panel from it.
    /// </summary>
    public static readonly StyledProperty<string?> SearchTextProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, string?>(
            nameof(SearchText), defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<bool> IsSearchingProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, bool>(
            nameof(IsSearching), defaultValue: false);

    public static readonly StyledProperty<bool> ShowRecentSearchesProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, bool>(
            nameof(ShowRecentSearches), defaultValue: false);

    public static readonly StyledProperty<bool> ShowQuickCriteriaProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, bool>(
            nameof(ShowQuickCriteria), defaultValue: false);

    public static readonly StyledProperty<bool> ShowResultCountProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, bool>(
            nameof(ShowResultCount), defaultValue: true);

    public static readonly StyledProperty<bool> HasResultsProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, bool>(
            nameof(HasResults), defaultValue: false);

    public static readonly StyledProperty<bool> HasErrorProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, bool>(
            nameof(HasError), defaultValue: false);

    public static readonly StyledProperty<PeldevioSearchPanelVariant> VariantProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, PeldevioSearchPanelVariant>(
            nameof(Variant), defaultValue: PeldevioSearchPanelVariant.Inline);

    public static readonly StyledProperty<PeldevioSearchMode> SearchModeProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, PeldevioSearchMode>(
            nameof(SearchMode), defaultValue: PeldevioSearchMode.Manual);

    /// <summary>
    /// Delay in milliseconds, used only in Debounced mode and passed straight to Task.Delay. With
    /// the default of 400, a search runs 400 ms after the last edit.
    /// </summary>
    public static readonly StyledProperty<int> DebounceMsProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, int>(
            nameof(DebounceMs), defaultValue: 400);

    public static readonly StyledProperty<ICommand?> SearchCommandProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, ICommand?>(nameof(SearchCommand));

    public static readonly StyledProperty<ICommand?> ClearCommandProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, ICommand?>(nameof(ClearCommand));

    public static readonly StyledProperty<ICommand?> SelectCommandProperty =
        AvaloniaProperty.Register<PeldevioSearchPanel, ICommand?>(nameof(SelectCommand));

    public string? SearchText { get => GetValue(SearchTextProperty); set => SetValue(SearchTextProperty, value); }
    public bool IsSearching { get => GetValue(IsSearchingProperty); set => SetValue(IsSearchingProperty, value); }
    public bool ShowRecentSearches { get => GetValue(ShowRecentSearchesProperty); set => SetValue(ShowRecentSearchesProperty, value); }
    public bool ShowQuickCriteria { get => GetValue(ShowQuickCriteriaProperty); set => SetValue(ShowQuickCriteriaProperty, value); }
    public bool ShowResultCount { get => GetValue(ShowResultCountProperty); set => SetValue(ShowResultCountProperty, value); }
    public bool HasResults { get => GetValue(HasResultsProperty); set => SetValue(HasResultsProperty, value); }
    public bool HasError { get => GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
    public PeldevioSearchPanelVariant Variant { get => GetValue(VariantProperty); set => SetValue(VariantProperty, value); }
    public PeldevioSearchMode SearchMode { get => GetValue(SearchModeProperty); set => SetValue(SearchModeProperty, value); }
    public int DebounceMs { get => GetValue(DebounceMsProperty); set => SetValue(DebounceMsProperty, value); }
    public ICommand? SearchCommand { get => GetValue(SearchCommandProperty); set => SetValue(SearchCommandProperty, value); }
    public ICommand? ClearCommand { get => GetValue(ClearCommandProperty); set => SetValue(ClearCommandProperty, value); }
    public ICommand? SelectCommand { get => GetValue(SelectCommandProperty); set => SetValue(SelectCommandProperty, value); }

    /// <summary>
    /// Raised just before SearchCommand runs, with a new RoutedEventArgs built on the spot.
    /// </summary>
    public event EventHandler<RoutedEventArgs>? SearchClicked;
    public event EventHandler<RoutedEventArgs>? ClearClicked;

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Any of these properties can change which style classes apply, so the whole set is
        // recomputed rather than only the class that changed.
        if (change.Property == TitleProperty ||
            change.Property == DescriptionProperty ||
            change.Property == SearchTextProperty ||
            change.Property == MinSearchLengthProperty ||
            change.Property == IsSearchingProperty ||
            change.Property == IsLoadingProperty ||
            change.Property == ShowRecentSearchesProperty ||
            change.Property == ShowQuickCriteriaProperty ||
            change.Property == ShowResultCountProperty ||
            change.Property == HasResultsProperty ||
            change.Property == HasErrorProperty ||
            change.Property == VariantProperty ||
            change.Property == SearchModeProperty)
        {
            RefreshState();
        }

        // Only the automatic modes react to typing. In Manual mode a text edit here only refreshes
        // classes and starts no search.
        if (change.Property == SearchTextProperty && SearchMode != PeldevioSearchMode.Manual)
        {
            OnSearchTextChanged();
        }
    }

    private void RefreshState()
    {
        // hasSearch ignores whitespace-only text, while the length counts every character. With
        // MinSearchLength 3, "ab" sets both has-search and min-length-not-reached, while "   "
        // sets neither.
        var hasSearch = !string.IsNullOrWhiteSpace(SearchText);
        var currentTextLength = SearchText?.Length ?? 0;

        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("has-search", hasSearch);
        Classes.Set("is-searching", IsSearching);
        Classes.Set("is-loading", IsLoading);
        Classes.Set("show-recent", ShowRecentSearches);
        Classes.Set("show-quick-criteria", ShowQuickCriteria);
        Classes.Set("show-result-count", ShowResultCount);
        Classes.Set("has-results", HasResults);
        Classes.Set("has-error", HasError);
        Classes.Set("min-length-not-reached", hasSearch && currentTextLength < MinSearchLength);
        // For each enum value listed here exactly one search-mode class and one variant class is
        // set; a value not listed leaves that whole group unset.
        Classes.Set("search-mode-manual", SearchMode == PeldevioSearchMode.Manual);
        Classes.Set("search-mode-auto", SearchMode == PeldevioSearchMode.Auto);
        Classes.Set("search-mode-debounced", SearchMode == PeldevioSearchMode.Debounced);
        Classes.Set("variant-inline", Variant == PeldevioSearchPanelVariant.Inline);
        Classes.Set("variant-panel", Variant == PeldevioSearchPanelVariant.Panel);
        Classes.Set("variant-dialog", Variant == PeldevioSearchPanelVariant.Dialog);
        Classes.Set("variant-lookup", Variant == PeldevioSearchPanelVariant.Lookup);
        Classes.Set("variant-compact", Variant == PeldevioSearchPanelVariant.Compact);

        // Skipped while _searchBox is null. The search button is shown only in Manual mode, where
        // text edits do not start a search on their own.
        if (_searchBox != null)
        {
            _searchBox.ShowSearchButton = SearchMode == PeldevioSearchMode.Manual;
        }
    }

    private void OnSearchTextChanged()
    {
        // Cancelling first stops any debounced search still pending from an earlier edit, in Auto
        // mode as well, before a new source is made for this edit.
        _debounceCts?.Cancel();
        _debounceCts = new System.Threading.CancellationTokenSource();
        var token = _debounceCts.Token;

        if (SearchMode == PeldevioSearchMode.Auto)
        {
            ExecuteSearch();
        }
        else if (SearchMode == PeldevioSearchMode.Debounced)
        {
            // The wait runs as a Background-priority dispatcher task, so the later ExecuteSearch
            // call happens on the UI thread, where the control's properties can be read.
            global::Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(async () =>
            {
                try
                {
                    // If a newer edit cancels the token during the wait, Task.Delay throws
                    // TaskCanceledException, which the catch below swallows. The check after the
                    // wait covers a cancellation that lands just as the delay ends.
                    await System.Threading.Tasks.Task.Delay(DebounceMs, token);
                    if (!token.IsCancellationRequested)
                    {
                        ExecuteSearch();
                    }
                }
                catch (System.Threading.Tasks.TaskCanceledException) { }
            }, global::Avalonia.Threading.DispatcherPriority.Background);
        }
    }

    private void ExecuteSearch()
    {
        // Null text counts as length 0. With MinSearchLength 2, null or "a" returns here and "ab"
        // goes on. Whitespace counts toward the length.
        if ((SearchText?.Length ?? 0) < MinSearchLength)
        {
            return;
        }
        // While IsSearching is true a new search is blocked, so edits made during that time are
        // dropped rather than queued.
        if (IsSearching)
        {
            return;
        }

        SearchClicked?.Invoke(this, new RoutedEventArgs());
        // The current text is the command parameter. When no command is set, only the event fires.
        SearchCommand?.Execute(SearchText);
    }
}

/// <summary>
/// Button for one search result. Its style classes mirror which text fields are non-blank, whether
/// it is selected, and its tone.
/// </summary>
public class PeldevioSearchResultItem : global::Avalonia.Controls.Button
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, string?>(nameof(Title));

    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, string?>(nameof(Subtitle));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, string?>(nameof(Description));

    public static readonly StyledProperty<string?> BadgeTextProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, string?>(nameof(BadgeText));

    public static readonly StyledProperty<PeldevioTone> ToneProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, PeldevioTone>(
            nameof(Tone), defaultValue: PeldevioTone.Neutral);

    public static readonly StyledProperty<bool> IsSelectedProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, bool>(
            nameof(IsSelected), defaultValue: false);

    /// <summary>
    /// Arbitrary content. Unlike the string properties, it adds no style class and does not trigger
    /// RefreshState.
    /// </summary>
    public static readonly StyledProperty<object?> MetadataContentProperty =
        AvaloniaProperty.Register<PeldevioSearchResultItem, object?>(nameof(MetadataContent));

    public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? Subtitle { get => GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
    public string? Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
    public string? BadgeText { get => GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
    public PeldevioTone Tone { get => GetValue(ToneProperty); set => SetValue(ToneProperty, value); }
    public bool IsSelected { get => GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    public object? MetadataContent { get => GetValue(MetadataContentProperty); set => SetValue(MetadataContentProperty, value); }

    /// <summary>
    /// Default values raise no change notification, so this call is what gives a new item its
    /// tone-neutral class before any property is set.
    /// </summary>
    public PeldevioSearchResultItem()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty ||
            change.Property == SubtitleProperty ||
            change.Property == DescriptionProperty ||
            change.Property == BadgeTextProperty ||
            change.Property == ToneProperty ||
            change.Property == IsSelectedProperty)
        {
            RefreshState();
        }
    }

    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("has-badge", !string.IsNullOrWhiteSpace(BadgeText));
        Classes.Set("is-selected", IsSelected);
        // Each listed Tone value sets exactly one tone class and clears the other five.
        Classes.Set("tone-neutral", Tone == PeldevioTone.Neutral);
        Classes.Set("tone-primary", Tone == PeldevioTone.Primary);
        Classes.Set("tone-success", Tone == PeldevioTone.Success);
        Classes.Set("tone-warning", Tone == PeldevioTone.Warning);
        Classes.Set("tone-danger", Tone == PeldevioTone.Danger);
        Classes.Set("tone-info", Tone == PeldevioTone.Info);
    }
}

/// <summary>
/// Content control whose header is a separate PeldevioSectionHeader instance, kept in step with
/// this control's title, description and header actions.
/// </summary>
public class PeldevioSection : ContentControl
{
    /// <summary>
    /// Created once in the constructor and reused each time a template is applied, so values
    /// forwarded earlier carry over to a new template.
    /// </summary>
    private PeldevioSectionHeader? _header;

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioSection, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioSection, string?>(nameof(Description));

    public static readonly StyledProperty<object?> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioSection, object?>(nameof(HeaderActions));

    public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
    public object? HeaderActions { get => GetValue(HeaderActionsProperty); set => SetValue(HeaderActionsProperty, value); }

    /// <summary>
    /// RefreshState runs here because the default null title and description raise no change, and
    /// it sets both has- classes to false from the start.
    /// </summary>
    public PeldevioSection()
    {
        _header = new PeldevioSectionHeader();
        RefreshState();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // The header is placed only if the template has a PART_Header presenter. Without one the
        // header is never shown, though it still receives forwarded values.
        var presenter = e.NameScope.Find<ContentPresenter>("PART_Header");
        if (presenter != null)
        {
            presenter.Content = _header;
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Each change is copied to the header at once, so the header stays current even before a
        // template is applied. HeaderActions is forwarded too, but it affects no style class and
        // so skips RefreshState.
        if (change.Property == TitleProperty)
        {
            if (_header != null) _header.Title = Title;
            RefreshState();
        }
        else if (change.Property == DescriptionProperty)
        {
            if (_header != null) _header.Description = Description;
            RefreshState();
        }
        else if (change.Property == HeaderActionsProperty)
        {
            if (_header != null) _header.HeaderActions = HeaderActions;
        }
    }

    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
    }
}
