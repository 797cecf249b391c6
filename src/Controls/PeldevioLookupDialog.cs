/*
 * Hosts a search-and-pick dialog on top of PeldevioOverlayBase: a search box and optional create
 * button on top, a results grid below, and a footer with a summary text and cancel and confirm
 * buttons. The dialog's styled properties act as its public face, and OnPropertyChanged copies
 * each change into the matching child control. Child events flow back the other way: search text,
 * searching state and grid selection are written into the dialog's own properties with
 * SetCurrentValue, and equality checks stop the round trip from looping. Confirm and cancel both
 * run an optional command, raise an event and then hide the overlay.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioLookupDialog : PeldevioOverlayBase
{
    /// <summary>
    /// Two-way by default, so a bound view model receives what the user types; the search box feeds
    /// it through the handler in the constructor.
    /// </summary>
    public static readonly StyledProperty<string?> SearchTextProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, string?>(nameof(SearchText), defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);

    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, IEnumerable?>(nameof(ItemsSource));

    /// <summary>
    /// Two-way by default so a binding gets the row chosen in the grid; the constructor and
    /// OnPropertyChanged keep this value and the grid's selection in step.
    /// </summary>
    public static readonly StyledProperty<object?> SelectedItemProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, object?>(nameof(SelectedItem), defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);

    public static readonly StyledProperty<bool> IsSearchingProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, bool>(nameof(IsSearching));

    public static readonly StyledProperty<bool> ShowCreateButtonProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, bool>(nameof(ShowCreateButton));

    public static readonly StyledProperty<string?> CreateButtonTextProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, string?>(nameof(CreateButtonText), "Nuevo");

    public static readonly StyledProperty<string?> PlaceholderTextProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, string?>(nameof(PlaceholderText), "Buscar...");

    public static readonly StyledProperty<string?> ConfirmTextProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, string?>(nameof(ConfirmText), "Aceptar");

    public static readonly StyledProperty<string?> CancelTextProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, string?>(nameof(CancelText), "Cancelar");

    public static readonly StyledProperty<ICommand?> ConfirmCommandProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, ICommand?>(nameof(ConfirmCommand));

    public static readonly StyledProperty<ICommand?> CancelCommandProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, ICommand?>(nameof(CancelCommand));

    public static readonly StyledProperty<string?> ResultsSummaryProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, string?>(nameof(ResultsSummary));

    public static readonly StyledProperty<bool> AutoGenerateColumnsProperty =
        AvaloniaProperty.Register<PeldevioLookupDialog, bool>(nameof(AutoGenerateColumns), defaultValue: true);

    /// <summary>
    /// Shares DataGrid's own selection-mode property through AddOwner instead of declaring a new
    /// one; the value reaches the inner grid only when it changes.
    /// </summary>
    public static readonly StyledProperty<DataGridSelectionMode> SelectionModeProperty =
        DataGrid.SelectionModeProperty.AddOwner<PeldevioLookupDialog>();

    /// <summary>
    /// Child controls are built once in the constructor and never replaced, so the handlers below
    /// can use them without null checks.
    /// </summary>
    private readonly PeldevioSearchBox _searchBox;
    private readonly PeldevioButton _createButton;
    private readonly PeldevioGrid _grid;
    private readonly PeldevioButton _confirmButton;
    private readonly PeldevioButton _cancelButton;
    private readonly TextBlock _summaryBlock;

    public event EventHandler? Confirmed;
    public event EventHandler? Cancelled;
    public event EventHandler? CreateRequested;

    public string? SearchText
    {
        get => GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public object? SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public bool IsSearching
    {
        get => GetValue(IsSearchingProperty);
        set => SetValue(IsSearchingProperty, value);
    }

    public bool ShowCreateButton
    {
        get => GetValue(ShowCreateButtonProperty);
        set => SetValue(ShowCreateButtonProperty, value);
    }

    public string? CreateButtonText
    {
        get => GetValue(CreateButtonTextProperty);
        set => SetValue(CreateButtonTextProperty, value);
    }

    public string? PlaceholderText
    {
        get => GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public string? ConfirmText
    {
        get => GetValue(ConfirmTextProperty);
        set => SetValue(ConfirmTextProperty, value);
    }

    public string? CancelText
    {
        get => GetValue(CancelTextProperty);
        set => SetValue(CancelTextProperty, value);
    }

    public ICommand? ConfirmCommand
    {
        get => GetValue(ConfirmCommandProperty);
        set => SetValue(ConfirmCommandProperty, value);
    }

    public ICommand? CancelCommand
    {
        get => GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    public string? ResultsSummary
    {
        get => GetValue(ResultsSummaryProperty);
        set => SetValue(ResultsSummaryProperty, value);
    }

    public bool AutoGenerateColumns
    {
        get => GetValue(AutoGenerateColumnsProperty);
        set => SetValue(AutoGenerateColumnsProperty, value);
    }

    public DataGridSelectionMode SelectionMode
    {
        get => GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    /// <summary>
    /// Exposes the inner grid so callers can configure columns or styles beyond what the dialog's
    /// own properties forward.
    /// </summary>
    public PeldevioGrid ResultsGrid => _grid;

    public PeldevioSearchBox SearchBox => _searchBox;

    /// <summary>
    /// OnPropertyChanged only fires on changes, so each child is first seeded from the current
    /// property values, which are the registered defaults at this point (for example "Buscar..." as
    /// the placeholder and "Aceptar" on the confirm button).
    /// </summary>
    public PeldevioLookupDialog()
    {
        ClassPrefix = "peldevio-dialog";
        ShowDismiss = true;

        _searchBox = new PeldevioSearchBox
        {
            PlaceholderText = PlaceholderText,
            SearchIconPlacement = "Right",
            ShowSearchButton = false,
            MinHeight = 36,
            FocusRevealAnimationEnabled = false
        };
        // Copies user edits into the dialog with SetCurrentValue, which changes the value without
        // replacing a binding set on the property; the resulting SearchText change is stopped from
        // writing back by the equality check in OnPropertyChanged.
        _searchBox.PropertyChanged += (_, e) =>
        {
            if (e.Property == PeldevioSearchBox.TextProperty)
            {
                SetCurrentValue(SearchTextProperty, _searchBox.Text);
            }
            else if (e.Property == PeldevioSearchBox.IsSearchingProperty)
            {
                SetCurrentValue(IsSearchingProperty, _searchBox.IsSearching);
            }
        };

        // Starts hidden to match ShowCreateButton's default of false; pressing it only raises
        // CreateRequested and leaves the overlay open.
        _createButton = new PeldevioButton
        {
            Text = CreateButtonText,
            Variant = "Secondary",
            StartIcon = "Add",
            MinHeight = 32,
            MinWidth = 32,
            VerticalAlignment = VerticalAlignment.Center,
            IsVisible = false
        };
        _createButton.Classes.Add("peldevio-lookup-create-button");
        _createButton.Click += (_, _) => CreateRequested?.Invoke(this, EventArgs.Empty);

        // The search box takes the star column and the create button sizes to its content, so the
        // button sits at the right edge of the search box.
        var toolbar = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), ColumnSpacing = 8 };
        Grid.SetColumn(_searchBox, 0);
        Grid.SetColumn(_createButton, 1);
        toolbar.Children.Add(_searchBox);
        toolbar.Children.Add(_createButton);

        // Column generation starts on, matching AutoGenerateColumnsProperty's default of true, so
        // the two agree until that property changes.
        _grid = new PeldevioGrid
        {
            AutoGenerateColumns = true,
            UseZebraStriping = true,
            Margin = new Thickness(0, 12, 0, 0)
        };
        // Pushes the grid's selection into SelectedItem; the Equals check in OnPropertyChanged
        // then sees the same object and does not set it back on the grid.
        _grid.SelectionChanged += (_, _) => SetCurrentValue(SelectedItemProperty, _grid.SelectedItem);

        // The toolbar row is sized to its content and the grid takes all remaining height, so long
        // result lists scroll inside the grid.
        var layout = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };
        Grid.SetRow(toolbar, 0);
        Grid.SetRow(_grid, 1);
        layout.Children.Add(toolbar);
        layout.Children.Add(_grid);

        // Its visibility is set only when ResultsSummary changes, so it is shown and empty until a
        // summary is first assigned.
        _summaryBlock = new TextBlock { FontSize = 13, VerticalAlignment = VerticalAlignment.Center };

        _confirmButton = new PeldevioButton
        {
            Text = ConfirmText,
            Variant = "Accent",
            Size = "Medium",
            MinHeight = 36,
            VerticalAlignment = VerticalAlignment.Center
        };
        _confirmButton.Click += OnConfirmClick;

        _cancelButton = new PeldevioButton
        {
            Text = CancelText,
            Variant = "Secondary",
            Size = "Medium",
            MinHeight = 36,
            VerticalAlignment = VerticalAlignment.Center
        };
        _cancelButton.Click += OnCancelClick;

        // The summary takes the star column and pushes both buttons to the right, with cancel
        // placed before confirm.
        var footer = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"), ColumnSpacing = 8 };
        Grid.SetColumn(_summaryBlock, 0);
        Grid.SetColumn(_cancelButton, 1);
        Grid.SetColumn(_confirmButton, 2);
        footer.Children.Add(_summaryBlock);
        footer.Children.Add(_cancelButton);
        footer.Children.Add(_confirmButton);

        // Sets the card's starting width to 680 and lets it range between 520 and 900.
        OverlayCard.Width = 680;
        OverlayCard.MinWidth = 520;
        OverlayCard.MaxWidth = 900;
        OverlayCard.MinHeight = 400;

        Content = layout;
        FooterContent = footer;
    }

    /// <summary>
    /// Calls the base first, then forwards at most one property per call, since each branch returns
    /// after handling its own property.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == ItemsSourceProperty)
        {
            _grid.ItemsSource = ItemsSource;
            return;
        }

        if (change.Property == SelectedItemProperty)
        {
            // Skipping equal values prevents a selection that came from the grid itself from being
            // assigned to it again.
            if (!Equals(_grid.SelectedItem, SelectedItem))
                _grid.SelectedItem = SelectedItem;
            return;
        }

        if (change.Property == ShowCreateButtonProperty)
        {
            _createButton.IsVisible = ShowCreateButton;
            return;
        }

        if (change.Property == CreateButtonTextProperty)
        {
            _createButton.Text = CreateButtonText;
            return;
        }

        if (change.Property == ConfirmTextProperty)
        {
            _confirmButton.Text = ConfirmText;
            return;
        }

        if (change.Property == CancelTextProperty)
        {
            _cancelButton.Text = CancelText;
            return;
        }

        if (change.Property == PlaceholderTextProperty)
        {
            _searchBox.PlaceholderText = PlaceholderText;
            return;
        }

        if (change.Property == ResultsSummaryProperty)
        {
            _summaryBlock.Text = ResultsSummary;
            // A null, empty or whitespace-only summary hides the block rather than leaving an
            // empty text taking up space.
            _summaryBlock.IsVisible = !string.IsNullOrWhiteSpace(ResultsSummary);
            return;
        }

        if (change.Property == IsSearchingProperty)
        {
            // Also runs when the value came from the search box, so the same value is written back
            // to it.
            _searchBox.IsSearching = IsSearching;
            return;
        }

        if (change.Property == SearchTextProperty)
        {
            // Setting the box only when the text differs stops an edit that came from the box from
            // being written back into it.
            if (_searchBox.Text != SearchText)
            {
                _searchBox.Text = SearchText;
            }

            return;
        }

        if (change.Property == AutoGenerateColumnsProperty)
        {
            _grid.AutoGenerateColumns = AutoGenerateColumns;
            return;
        }

        if (change.Property == SelectionModeProperty)
        {
            _grid.SelectionMode = SelectionMode;
        }
    }

    /// <summary>
    /// The command runs only when CanExecute(null) returns true, but Confirmed and Hide happen
    /// either way, so the dialog always closes; CanExecute and Execute both get a null parameter,
    /// not the selected item.
    /// </summary>
    private void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        if (ConfirmCommand?.CanExecute(null) == true)
        {
            ConfirmCommand.Execute(null);
        }

        Confirmed?.Invoke(this, EventArgs.Empty);
        Hide();
    }

    /// <summary>
    /// Same order as confirm: the optional command, then the Cancelled event, then Hide, so
    /// handlers run while the overlay is still shown.
    /// </summary>
    private void OnCancelClick(object? sender, RoutedEventArgs e)
    {
        if (CancelCommand?.CanExecute(null) == true)
        {
            CancelCommand.Execute(null);
        }

        Cancelled?.Invoke(this, EventArgs.Empty);
        Hide();
    }
}
