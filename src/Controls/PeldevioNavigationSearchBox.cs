/*
 * Wraps a templated search box with an optional header, a result line and command hooks, for use
 * in navigation. When the template is applied, it finds the inner PeldevioSearchBox named
 * PART_SearchBox. It binds that box's text both ways to SearchText and pushes the placeholder,
 * busy flag and button visibility into it one way. The inner box's search and clear clicks are
 * re-raised as this control's own events and then passed to the matching commands. Title,
 * Description, ShowHeader, IsSearching and ResultText only toggle style classes through
 * RefreshState, which runs at construction and on each change to those properties.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using System;
using System.Windows.Input;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioNavigationSearchBox : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(nameof(Description));

    /// <summary>
    /// Registered as TwoWay by default, so a plain binding from a view model also receives the text
    /// the user types without naming a mode.
    /// </summary>
    public static readonly StyledProperty<string?> SearchTextProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(
            nameof(SearchText),
            defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// The non-null default lets the inner box show a hint even when no placeholder is set.
    /// </summary>
    public static readonly StyledProperty<string?> PlaceholderTextProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(
            nameof(PlaceholderText),
            "Buscar módulo, vista o acceso…");

    public static readonly StyledProperty<bool> ShowHeaderProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, bool>(nameof(ShowHeader));

    public static readonly StyledProperty<bool> ShowSearchButtonProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, bool>(nameof(ShowSearchButton));

    public static readonly StyledProperty<bool> IsSearchingProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, bool>(nameof(IsSearching));

    public static readonly StyledProperty<string?> ResultTextProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(nameof(ResultText));

    public static readonly StyledProperty<ICommand?> SearchCommandProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, ICommand?>(nameof(SearchCommand));

    public static readonly StyledProperty<ICommand?> ClearCommandProperty =
        AvaloniaProperty.Register<PeldevioNavigationSearchBox, ICommand?>(nameof(ClearCommand));

    /// <summary>
    /// Holds the inner box from the current template so its handlers can be detached if the
    /// template is applied again.
    /// </summary>
    private PeldevioSearchBox? _searchBox;

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string? SearchText
    {
        get => GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public string? PlaceholderText
    {
        get => GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public bool ShowHeader
    {
        get => GetValue(ShowHeaderProperty);
        set => SetValue(ShowHeaderProperty, value);
    }

    public bool ShowSearchButton
    {
        get => GetValue(ShowSearchButtonProperty);
        set => SetValue(ShowSearchButtonProperty, value);
    }

    public bool IsSearching
    {
        get => GetValue(IsSearchingProperty);
        set => SetValue(IsSearchingProperty, value);
    }

    public string? ResultText
    {
        get => GetValue(ResultTextProperty);
        set => SetValue(ResultTextProperty, value);
    }

    public ICommand? SearchCommand
    {
        get => GetValue(SearchCommandProperty);
        set => SetValue(SearchCommandProperty, value);
    }

    public ICommand? ClearCommand
    {
        get => GetValue(ClearCommandProperty);
        set => SetValue(ClearCommandProperty, value);
    }

    public event EventHandler<RoutedEventArgs>? SearchClicked;
    public event EventHandler<RoutedEventArgs>? ClearClicked;

    public PeldevioNavigationSearchBox()
    {
        RefreshState();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // A template can be applied more than once, so the old box is unhooked first; otherwise it
        // would keep raising this control's events.
        if (_searchBox is not null)
        {
            _searchBox.SearchClicked -= OnSearchClicked;
            _searchBox.ClearClicked -= OnClearClicked;
        }

        // If the template has no such part, the method returns with no bindings or handlers, so
        // the events and commands never fire, though the style classes still follow the
        // properties.
        _searchBox = e.NameScope.Find<PeldevioSearchBox>("PART_SearchBox");
        if (_searchBox is null)
        {
            return;
        }

        _searchBox.SearchClicked += OnSearchClicked;
        _searchBox.ClearClicked += OnClearClicked;

        // The double-bang indexer makes a two-way binding: typing updates SearchText, and setting
        // SearchText updates the box.
        _searchBox[!!PeldevioSearchBox.TextProperty] =
            this[!!SearchTextProperty];

        // A single bang is one-way, from this control into the inner box.
        _searchBox[!PeldevioSearchBox.PlaceholderTextProperty] =
            this[!PlaceholderTextProperty];

        _searchBox[!PeldevioSearchBox.IsSearchingProperty] =
            this[!IsSearchingProperty];

        _searchBox[!PeldevioSearchBox.ShowSearchButtonProperty] =
            this[!ShowSearchButtonProperty];
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Only properties that RefreshState reads are listed; SearchText, PlaceholderText and
        // ShowSearchButton reach the inner box through the template bindings instead.
        if (change.Property == TitleProperty ||
            change.Property == DescriptionProperty ||
            change.Property == ShowHeaderProperty ||
            change.Property == IsSearchingProperty ||
            change.Property == ResultTextProperty)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Event handlers run before the command, and SearchText is read only afterwards, so a handler
    /// that changes SearchText changes the parameter the command receives.
    /// </summary>
    private void OnSearchClicked(object? sender, RoutedEventArgs e)
    {
        SearchClicked?.Invoke(this, e);
        SearchCommand?.Execute(SearchText);
    }

    /// <summary>
    /// The clear command always gets a null parameter, and this method itself leaves SearchText
    /// unchanged.
    /// </summary>
    private void OnClearClicked(object? sender, RoutedEventArgs e)
    {
        ClearClicked?.Invoke(this, e);
        ClearCommand?.Execute(null);
    }

    /// <summary>
    /// Whitespace counts as empty: a Title of "  " leaves has-title off, and a ResultText of "3
    /// results" turns has-result-text on.
    /// </summary>
    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("show-header", ShowHeader);
        Classes.Set("is-searching", IsSearching);
        Classes.Set("has-result-text", !string.IsNullOrWhiteSpace(ResultText));
    }
}
