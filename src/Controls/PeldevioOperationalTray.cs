/*
 * Shows a list of tray items, and publishes item counts and a category-filtered view that the
 * control's template can bind to, along with style classes it can react to. The control subscribes
 * to the CollectionChanged event of the Items collection and to the PropertyChanged event of each
 * item. Adding, removing or replacing items, or changing an item's Category, therefore recomputes
 * the filtered view. RefreshState sets the style classes and counts and then calls ApplyFilter,
 * which fills FilteredItems, FilteredCount and HasFilteredItems. The category value "Todas" means
 * no filter, and an optional template button named PART_ClearFilter restores it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Control de bandeja operativa para mostrar pendientes, tareas y acciones requeridas.
/// </summary>
public class PeldevioOperationalTray : TemplatedControl
{
    /// <summary>
    /// Looked up from the template, and null when the template has no part with that name.
    /// </summary>
    private Button _clearFilterButton;
    /// <summary>
    /// Snapshot of the items that currently have a handler attached. It is kept apart from Items
    /// because a removed item is already gone from the collection when CollectionChanged fires, so
    /// its handler could not be found there.
    /// </summary>
    private List<PeldevioOperationalTrayItem> _followedItems = [];

    public static readonly StyledProperty<string> TitleProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, string>(nameof(Title));

    public static readonly StyledProperty<string> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, string>(nameof(Description));

    public static readonly StyledProperty<bool> ShowHeaderProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, bool>(nameof(ShowHeader), defaultValue: true);

    public static readonly StyledProperty<string> EmptyTextProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, string>(nameof(EmptyText), defaultValue: "No hay elementos pendientes");

    public static readonly StyledProperty<object> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, object>(nameof(HeaderActions));

    /// <summary>
    /// Read-only from outside the control. RefreshState writes it from the current Items count, or
    /// 0 when Items is null.
    /// </summary>
    public static readonly DirectProperty<PeldevioOperationalTray, int> ItemCountProperty =
        AvaloniaProperty.RegisterDirect<PeldevioOperationalTray, int>(
            nameof(ItemCount),
            o => o.ItemCount);

    private int _itemCount;
    public int ItemCount
    {
        get => _itemCount;
        private set => SetAndRaise(ItemCountProperty, ref _itemCount, value);
    }

    public string Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public bool ShowHeader
    {
        get => GetValue(ShowHeaderProperty);
        set => SetValue(ShowHeaderProperty, value);
    }

    public string EmptyText
    {
        get => GetValue(EmptyTextProperty);
        set => SetValue(EmptyTextProperty, value);
    }

    public object HeaderActions
    {
        get => GetValue(HeaderActionsProperty);
        set => SetValue(HeaderActionsProperty, value);
    }

    /// <summary>
    /// When this property is swapped, OnPropertyChanged moves the CollectionChanged subscription
    /// from the old collection to the new one.
    /// </summary>
    public static readonly StyledProperty<System.Collections.ObjectModel.ObservableCollection<PeldevioOperationalTrayItem>> ItemsProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, System.Collections.ObjectModel.ObservableCollection<PeldevioOperationalTrayItem>>(nameof(Items));

    public System.Collections.ObjectModel.ObservableCollection<PeldevioOperationalTrayItem> Items
    {
        get => GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    /// <summary>
    /// Compared by exact, case-sensitive equality with each item's Category. Null, blank or "Todas"
    /// shows every item.
    /// </summary>
    public static readonly StyledProperty<string> FilterCategoryProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, string>(nameof(FilterCategory));

    public string FilterCategory
    {
        get => GetValue(FilterCategoryProperty);
        set => SetValue(FilterCategoryProperty, value);
    }

    public static readonly StyledProperty<bool> ShowCategoryFilterProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, bool>(nameof(ShowCategoryFilter), defaultValue: true);

    public bool ShowCategoryFilter
    {
        get => GetValue(ShowCategoryFilterProperty);
        set => SetValue(ShowCategoryFilterProperty, value);
    }

    /// <summary>
    /// ApplyFilter writes this, HasFilteredItems and HasItems (HasItems is written by
    /// RefreshState). A value set from outside is replaced the next time they run.
    /// </summary>
    public static readonly StyledProperty<int> FilteredCountProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, int>(nameof(FilteredCount), defaultValue: 0);

    public int FilteredCount
    {
        get => GetValue(FilteredCountProperty);
        set => SetValue(FilteredCountProperty, value);
    }

    public static readonly StyledProperty<bool> HasFilteredItemsProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, bool>(nameof(HasFilteredItems), defaultValue: false);

    public bool HasFilteredItems
    {
        get => GetValue(HasFilteredItemsProperty);
        set => SetValue(HasFilteredItemsProperty, value);
    }

    public static readonly StyledProperty<bool> HasItemsProperty =
        AvaloniaProperty.Register<PeldevioOperationalTray, bool>(nameof(HasItems), defaultValue: false);

    public bool HasItems
    {
        get => GetValue(HasItemsProperty);
        set => SetValue(HasItemsProperty, value);
    }

    public static readonly DirectProperty<PeldevioOperationalTray, IReadOnlyList<PeldevioOperationalTrayItem>> FilteredItemsProperty =
        AvaloniaProperty.RegisterDirect<PeldevioOperationalTray, IReadOnlyList<PeldevioOperationalTrayItem>>(nameof(FilteredItems), o => o.FilteredItems);

    /// <summary>
    /// Always holds a new list after each recompute and never the Items collection itself. Because
    /// the reference differs every time, SetAndRaise notifies on every recompute, even when the
    /// contents are the same.
    /// </summary>
    private IReadOnlyList<PeldevioOperationalTrayItem> _filteredItems = Array.Empty<PeldevioOperationalTrayItem>();
    public IReadOnlyList<PeldevioOperationalTrayItem> FilteredItems
    {
        get => _filteredItems;
        private set => SetAndRaise(FilteredItemsProperty, ref _filteredItems, value);
    }

    public PeldevioOperationalTray()
    {
        // Starts unfiltered. The change from the default null goes through OnPropertyChanged, so
        // RefreshState already runs here, before any template exists.
        FilterCategory = "Todas";
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // The button is optional. Without it, the filter can still be cleared by setting
        // FilterCategory.
        _clearFilterButton = e.NameScope.Find<Button>("PART_ClearFilter");
        if (_clearFilterButton is not null)
        {
            _clearFilterButton.Click += OnClearFilterClick;
        }

        // Brings the classes and counts in line with values that were set before the template was
        // applied.
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // These properties only affect the classes, but RefreshState also reruns the filter.
        if (change.Property == TitleProperty || change.Property == DescriptionProperty ||
            change.Property == ShowHeaderProperty || change.Property == EmptyTextProperty || change.Property == ShowCategoryFilterProperty)
        {
            RefreshState();
        }
        else if (change.Property == ItemsProperty)
        {
            // Only ObservableCollection instances are hooked. Detaching from the old collection
            // stops a replaced collection from still triggering refreshes, and a null new value
            // leaves nothing subscribed.
            if (change.OldValue is ObservableCollection<PeldevioOperationalTrayItem> oldCollection)
            {
                oldCollection.CollectionChanged -= OnItemsCollectionChanged;
            }
            if (change.NewValue is ObservableCollection<PeldevioOperationalTrayItem> newCollection)
            {
                newCollection.CollectionChanged += OnItemsCollectionChanged;
            }
            // Item subscriptions are rebuilt before RefreshState so that later Category edits on
            // the new items are seen.
            FollowItems();
            RefreshState();
        }
        else if (change.Property == FilterCategoryProperty)
        {
            RefreshState();
        }
    }

    private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Every kind of change (add, remove, replace, reset) rebuilds all item subscriptions and
        // recomputes all state, rather than patching only the changed items.
        FollowItems();
        RefreshState();
    }

    // El filtro sigue la categoría de cada ítem de la lista actual.
    private void FollowItems()
    {
        // Detach from the previous snapshot first, then resubscribe to the current items. For
        // example, if [A, B] loses B, both lose their handler and only A gets one back. An item
        // instance that appears twice is subscribed twice and later unsubscribed twice.
        foreach (var item in _followedItems)
            item.PropertyChanged -= OnItemPropertyChanged;
        _followedItems = Items?.ToList() ?? [];
        foreach (var item in _followedItems)
            item.PropertyChanged += OnItemPropertyChanged;
    }

    private void OnItemPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only a Category change can move an item in or out of the filter. Calling ApplyFilter
        // alone is enough here because the item count and the header classes stay the same.
        if (e.PropertyName == nameof(PeldevioOperationalTrayItem.Category))
            ApplyFilter();
    }

    private void OnClearFilterClick(object sender, RoutedEventArgs e)
    {
        // Setting the property goes through OnPropertyChanged, which refreshes the classes and the
        // filter.
        FilterCategory = "Todas";
    }

    private void RefreshState()
    {
        var hasTitle = !string.IsNullOrWhiteSpace(Title);
        var hasDesc = !string.IsNullOrWhiteSpace(Description);
        var items = Items;
        // A null collection and an empty one both count as having no items.
        var hasItems = items != null && items.Count > 0;

        // Style classes that the template's selectors can use to show or hide the title,
        // description, header, filter and empty-state parts.
        Classes.Set("has-title", hasTitle);
        Classes.Set("has-description", hasDesc);
        Classes.Set("show-header", ShowHeader);
        Classes.Set("show-filter", ShowCategoryFilter);
        Classes.Set("has-items", hasItems);
        Classes.Set("no-items", !hasItems);
        HasItems = hasItems;
        ItemCount = items?.Count ?? 0;

        // For example, "Compras" turns has-filter on, while "Todas", null or "  " leave it off.
        var hasFilter = !string.IsNullOrWhiteSpace(FilterCategory) && FilterCategory != "Todas";
        Classes.Set("has-filter", hasFilter);

        ApplyFilter();
    }

    private void ApplyFilter()
    {
        var items = Items;
        // With no items, every filter result resets to empty, whatever category is selected.
        if (items is null || items.Count == 0)
        {
            HasFilteredItems = false;
            FilteredCount = 0;
            FilteredItems = Array.Empty<PeldevioOperationalTrayItem>();
            return;
        }

        var filter = FilterCategory;
        // For example, with item categories ["A", "B", "A"], the filter "Todas" yields 3, "A"
        // yields 2, and "C" yields 0 with HasFilteredItems false.
        if (string.IsNullOrWhiteSpace(filter) || filter == "Todas")
        {
            HasFilteredItems = true;
            FilteredCount = items.Count;
            FilteredItems = items.ToList();
        }
        else
        {
            // Items whose Category is null never match, because a null or blank filter is already
            // handled by the branch above.
            var filtered = items.Where(i => i.Category == filter).ToList();
            HasFilteredItems = filtered.Count > 0;
            FilteredCount = filtered.Count;
            FilteredItems = filtered;
        }
    }
}

/// <summary>
/// Item individual para la bandeja operativa.
/// </summary>
public class PeldevioOperationalTrayItem : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Each setter below raises PropertyChanged on every assignment, even when the new value equals
    /// the old one. For Category, this reruns the owning tray's filter.
    /// </summary>
    private string _title;
    private string _description;
    private string _assignedTo;
    private string _dateText;
    private string _category;
    private string _iconText;
    private PeldevioOperationalTrayStatus _status;
    private bool _isUrgent;
    private string _badgeText;
    private string _referenceCode;
    private string _timeAgo;

    public string Title
    {
        get => _title;
        set { _title = value; OnPropertyChanged(nameof(Title)); }
    }

    public string Description
    {
        get => _description;
        set { _description = value; OnPropertyChanged(nameof(Description)); }
    }

    public string AssignedTo
    {
        get => _assignedTo;
        set { _assignedTo = value; OnPropertyChanged(nameof(AssignedTo)); }
    }

    public string DateText
    {
        get => _dateText;
        set { _dateText = value; OnPropertyChanged(nameof(DateText)); }
    }

    public string Category
    {
        get => _category;
        set { _category = value; OnPropertyChanged(nameof(Category)); }
    }

    public string IconText
    {
        get => _iconText;
        set { _iconText = value; OnPropertyChanged(nameof(IconText)); }
    }

    public PeldevioOperationalTrayStatus Status
    {
        get => _status;
        // StatusClass and StatusText are derived from the status and have no setter, so their
        // change notifications are raised here to update bindings to them.
        set { _status = value; OnPropertyChanged(nameof(Status)); OnPropertyChanged(nameof(StatusClass)); OnPropertyChanged(nameof(StatusText)); }
    }

    public bool IsUrgent
    {
        get => _isUrgent;
        set { _isUrgent = value; OnPropertyChanged(nameof(IsUrgent)); }
    }

    public string BadgeText
    {
        get => _badgeText;
        set { _badgeText = value; OnPropertyChanged(nameof(BadgeText)); }
    }

    public string ReferenceCode
    {
        get => _referenceCode;
        set { _referenceCode = value; OnPropertyChanged(nameof(ReferenceCode)); }
    }

    public string TimeAgo
    {
        get => _timeAgo;
        set { _timeAgo = value; OnPropertyChanged(nameof(TimeAgo)); }
    }

    public string StatusClass
    {
        get
        {
            // Style class names for each status. Values outside the enum fall back to the pending
            // class.
            return _status switch
            {
                PeldevioOperationalTrayStatus.Pending => "status-pending",
                PeldevioOperationalTrayStatus.InProgress => "status-inprogress",
                PeldevioOperationalTrayStatus.Completed => "status-completed",
                PeldevioOperationalTrayStatus.Rejected => "status-rejected",
                PeldevioOperationalTrayStatus.OnHold => "status-onhold",
                PeldevioOperationalTrayStatus.Cancelled => "status-cancelled",
                _ => "status-pending"
            };
        }
    }

    public string StatusText
    {
        get
        {
            // Spanish display labels for each status. Values outside the enum fall back to
            // "Pendiente".
            return _status switch
            {
                PeldevioOperationalTrayStatus.Pending => "Pendiente",
                PeldevioOperationalTrayStatus.InProgress => "En Proceso",
                PeldevioOperationalTrayStatus.Completed => "Completado",
                PeldevioOperationalTrayStatus.Rejected => "Rechazado",
                PeldevioOperationalTrayStatus.OnHold => "En Espera",
                PeldevioOperationalTrayStatus.Cancelled => "Anulado",
                _ => "Pendiente"
            };
        }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        // The setters pass names explicitly. Status needs this to announce the derived properties,
        // which a CallerMemberName default could not provide.
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
