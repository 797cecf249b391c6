/*
 * An accordion built on a stack panel. It shows one of three contents: placeholder skeletons while
 * loading, panels generated from a bound collection, or panels declared directly as children.
 * Changing the source, template, loading flag, mixing flag or skeleton count triggers a full
 * rebuild, and so does a collection change on an observable source. Each panel's property changes
 * are routed to one handler, which applies the selection mode whenever a panel is expanded. Three
 * flags keep re-entrant handlers apart: one for rebuilds, one for the accordion's own expansion
 * writes, and one for mirroring SelectionMode and AllowMultipleExpanded into each other.
 */
using System.Collections;
using System.Collections.Specialized;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Utilities;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Binding-first accordion composed of <see cref="PeldevioAccordionItem"/> panels,
/// either declared directly or generated from <see cref="ItemsSource"/>.
/// </summary>
public class PeldevioAccordion : StackPanel, IWeakEventSubscriber<NotifyCollectionChangedEventArgs>
{
    #region Styled Properties

    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
        AvaloniaProperty.Register<PeldevioAccordion, IEnumerable?>(
            nameof(ItemsSource),
            defaultValue: null);

    public static readonly StyledProperty<IDataTemplate?> ItemTemplateProperty =
        AvaloniaProperty.Register<PeldevioAccordion, IDataTemplate?>(
            nameof(ItemTemplate),
            defaultValue: null);

    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<PeldevioAccordion, bool>(
            nameof(IsLoading),
            defaultValue: false);

    public static readonly StyledProperty<int> SkeletonCountProperty =
        AvaloniaProperty.Register<PeldevioAccordion, int>(
            nameof(SkeletonCount),
            defaultValue: 3);

    public static readonly StyledProperty<bool> AllowMixedItemsProperty =
        AvaloniaProperty.Register<PeldevioAccordion, bool>(
            nameof(AllowMixedItems),
            defaultValue: false);

    public static readonly StyledProperty<AccordionSelectionMode> SelectionModeProperty =
        AvaloniaProperty.Register<PeldevioAccordion, AccordionSelectionMode>(
            nameof(SelectionMode),
            defaultValue: AccordionSelectionMode.Multiple);

    public static readonly StyledProperty<bool> PreserveExpandedStateProperty =
        AvaloniaProperty.Register<PeldevioAccordion, bool>(
            nameof(PreserveExpandedState),
            defaultValue: true);

    public static readonly StyledProperty<bool> AllowMultipleExpandedProperty =
        AvaloniaProperty.Register<PeldevioAccordion, bool>(
            nameof(AllowMultipleExpanded),
            defaultValue: true);

    public static readonly StyledProperty<bool> ShowItemDividersProperty =
        AvaloniaProperty.Register<PeldevioAccordion, bool>(
            nameof(ShowItemDividers),
            defaultValue: false);

    public static readonly StyledProperty<TimeSpan> ItemAnimationDurationProperty =
        AvaloniaProperty.Register<PeldevioAccordion, TimeSpan>(
            nameof(ItemAnimationDuration),
            defaultValue: TimeSpan.FromMilliseconds(220));

    public static readonly StyledProperty<bool> ItemAnimateOpacityProperty =
        AvaloniaProperty.Register<PeldevioAccordion, bool>(
            nameof(ItemAnimateOpacity),
            defaultValue: true);

    public static readonly StyledProperty<PeldevioAccordionMotionEasing> ItemAnimationEasingProperty =
        AvaloniaProperty.Register<PeldevioAccordion, PeldevioAccordionMotionEasing>(
            nameof(ItemAnimationEasing),
            defaultValue: PeldevioAccordionMotionEasing.CubicOut);

    public static readonly StyledProperty<PeldevioAccordionIndicatorPlacement> ItemIndicatorPlacementProperty =
        AvaloniaProperty.Register<PeldevioAccordion, PeldevioAccordionIndicatorPlacement>(
            nameof(ItemIndicatorPlacement),
            defaultValue: PeldevioAccordionIndicatorPlacement.Left);

    public static readonly StyledProperty<PeldevioAccordionIndicatorStyle> ItemIndicatorStyleProperty =
        AvaloniaProperty.Register<PeldevioAccordion, PeldevioAccordionIndicatorStyle>(
            nameof(ItemIndicatorStyle),
            defaultValue: PeldevioAccordionIndicatorStyle.Chevron);

    #endregion

    #region Public Properties

    public IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public IDataTemplate? ItemTemplate
    {
        get => GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public int SkeletonCount
    {
        get => GetValue(SkeletonCountProperty);
        set => SetValue(SkeletonCountProperty, value);
    }

    public bool AllowMixedItems
    {
        get => GetValue(AllowMixedItemsProperty);
        set => SetValue(AllowMixedItemsProperty, value);
    }

    public AccordionSelectionMode SelectionMode
    {
        get => GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public bool PreserveExpandedState
    {
        get => GetValue(PreserveExpandedStateProperty);
        set => SetValue(PreserveExpandedStateProperty, value);
    }

    /// <summary>
    /// Legacy compatibility alias. True maps to Multiple, false maps to Single.
    /// </summary>
    public bool AllowMultipleExpanded
    {
        get => GetValue(AllowMultipleExpandedProperty);
        set => SetValue(AllowMultipleExpandedProperty, value);
    }

    public bool ShowItemDividers
    {
        get => GetValue(ShowItemDividersProperty);
        set => SetValue(ShowItemDividersProperty, value);
    }

    public TimeSpan ItemAnimationDuration
    {
        get => GetValue(ItemAnimationDurationProperty);
        set => SetValue(ItemAnimationDurationProperty, value);
    }

    public bool ItemAnimateOpacity
    {
        get => GetValue(ItemAnimateOpacityProperty);
        set => SetValue(ItemAnimateOpacityProperty, value);
    }

    public PeldevioAccordionMotionEasing ItemAnimationEasing
    {
        get => GetValue(ItemAnimationEasingProperty);
        set => SetValue(ItemAnimationEasingProperty, value);
    }

    public PeldevioAccordionIndicatorPlacement ItemIndicatorPlacement
    {
        get => GetValue(ItemIndicatorPlacementProperty);
        set => SetValue(ItemIndicatorPlacementProperty, value);
    }

    public PeldevioAccordionIndicatorStyle ItemIndicatorStyle
    {
        get => GetValue(ItemIndicatorStyleProperty);
        set => SetValue(ItemIndicatorStyleProperty, value);
    }

    #endregion

    /// <summary>
    /// Set while the accordion itself writes IsExpanded, so OnAccordionItemPropertyChanged ignores
    /// those writes instead of treating them as user expansions and collapsing again.
    /// </summary>
    private bool _syncingExpandedItems;
    /// <summary>
    /// True during RebuildVisualTree. Child additions and removals then only hook or unhook the
    /// item handler and never enter _manualChildren, which keeps generated panels and skeletons out
    /// of the manual list.
    /// </summary>
    private bool _isBuilding;
    /// <summary>
    /// Guards the two-way mirror between SelectionMode and AllowMultipleExpanded so that neither
    /// write bounces back to the other property.
    /// </summary>
    private bool _syncingSelectionMode;
    /// <summary>
    /// Panels added to Children outside a rebuild. Rebuilds never remove them; they are only hidden
    /// or shown.
    /// </summary>
    private readonly List<PeldevioAccordionItem> _manualChildren = new();
    /// <summary>
    /// Panels produced from ItemsSource by the current build; all of them are detached at the start
    /// of the next rebuild.
    /// </summary>
    private readonly List<PeldevioAccordionItem> _generatedItems = new();
    private readonly List<Control> _skeletonItems = new();
    /// <summary>
    /// Expanded flags keyed by position rather than by data identity, so after a reorder the state
    /// follows the index, not the item.
    /// </summary>
    private Dictionary<int, bool> _previousExpandedState = new();

    public PeldevioAccordion()
    {
        Spacing = 0;
        // Subscribed in the constructor so that every child added afterwards, including declared
        // ones, passes through OnChildrenCollectionChanged.
        Children.CollectionChanged += OnChildrenCollectionChanged;
    }

    #region Change Handling

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == AllowMultipleExpandedProperty)
        {
            // SetCurrentValue re-enters OnPropertyChanged for SelectionMode, and the flag makes
            // that branch skip its mirror write. For example, setting false here yields Single and
            // the nested call changes nothing back.
            if (!_syncingSelectionMode)
            {
                _syncingSelectionMode = true;
                // SetCurrentValue changes the effective value without replacing a binding on the
                // target property.
                SetCurrentValue(SelectionModeProperty, AllowMultipleExpanded ? AccordionSelectionMode.Multiple : AccordionSelectionMode.Single);
                _syncingSelectionMode = false;
            }

            NormalizeExpandedItems();
        }
        else if (change.Property == SelectionModeProperty && !_syncingSelectionMode)
        {
            _syncingSelectionMode = true;
            // Only Multiple maps to true, so both Single and None map to false. The nested
            // AllowMultipleExpanded change still reaches NormalizeExpandedItems before this branch
            // calls it again.
            SetCurrentValue(AllowMultipleExpandedProperty, SelectionMode == AccordionSelectionMode.Multiple);
            _syncingSelectionMode = false;
            NormalizeExpandedItems();
        }
        else if (change.Property == ItemsSourceProperty ||
                 change.Property == ItemTemplateProperty ||
                 change.Property == IsLoadingProperty ||
                 change.Property == AllowMixedItemsProperty ||
                 change.Property == SkeletonCountProperty)
        {
            if (change.Property == ItemsSourceProperty)
            {
                // When the source instance is swapped, the old collection is unsubscribed so its
                // later changes no longer trigger rebuilds of this accordion.
                if (change.OldValue is INotifyCollectionChanged oldItems)
                    WeakEvents.CollectionChanged.Unsubscribe(oldItems, this);
                if (change.NewValue is INotifyCollectionChanged newItems)
                    WeakEvents.CollectionChanged.Subscribe(newItems, this);
            }

            RebuildVisualTree();
        }
        else if (change.Property == ShowItemDividersProperty ||
                 change.Property == ItemAnimationDurationProperty ||
                 change.Property == ItemAnimateOpacityProperty ||
                 change.Property == ItemAnimationEasingProperty ||
                 change.Property == ItemIndicatorPlacementProperty ||
                 change.Property == ItemIndicatorStyleProperty)
        {
            // These settings are appearance-only, so they are pushed to the existing panels
            // without rebuilding.
            RefreshItems();
        }
    }

    private void OnChildrenCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (_isBuilding)
        {
            SubscribeToItems(e);
            return;
        }

        // Outside a rebuild, every removed panel loses its handler and leaves the manual list.
        if (e.OldItems != null)
        {
            foreach (var old in e.OldItems)
            {
                if (old is PeldevioAccordionItem item)
                {
                    item.PropertyChanged -= OnAccordionItemPropertyChanged;
                    _manualChildren.Remove(item);
                }
            }
        }

        if (e.NewItems != null)
        {
            foreach (var added in e.NewItems)
            {
                if (added is PeldevioAccordionItem item)
                {
                    item.PropertyChanged += OnAccordionItemPropertyChanged;
                    _manualChildren.Add(item);
                }
            }
        }

        // Normalizing after an addition keeps the first expanded panel in Children order. If panel
        // A is expanded and an expanded panel B is appended in Single mode, B is the one
        // collapsed.
        RefreshItems();
        NormalizeExpandedItems();
    }

    /// <summary>
    /// Used only during rebuilds: it keeps handler subscriptions in step with Children without
    /// touching _manualChildren.
    /// </summary>
    private void SubscribeToItems(NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (var old in e.OldItems)
            {
                if (old is PeldevioAccordionItem item)
                    item.PropertyChanged -= OnAccordionItemPropertyChanged;
            }
        }

        if (e.NewItems != null)
        {
            foreach (var added in e.NewItems)
            {
                if (added is PeldevioAccordionItem item)
                    item.PropertyChanged += OnAccordionItemPropertyChanged;
            }
        }
    }

    private void OnAccordionItemPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        // The accordion's own expansion writes are ignored here, which stops CollapseOtherItems
        // and NormalizeExpandedItems from retriggering this handler.
        if (_syncingExpandedItems || e.Property != PeldevioAccordionItem.IsExpandedProperty)
            return;

        if (sender is not PeldevioAccordionItem item)
            return;

        var mode = ResolveSelectionMode();
        // In None mode any expansion is reversed at once. Panels that are already expanded are not
        // collapsed by NormalizeExpandedItems and stay open until they change.
        if (mode == AccordionSelectionMode.None)
        {
            item.IsExpanded = false;
            return;
        }

        // Only an expansion needs action in Single mode; a collapse cannot break the one-open
        // rule.
        if (item.IsExpanded && mode == AccordionSelectionMode.Single)
        {
            CollapseOtherItems(item);
        }
    }

    // Weak, so a source that outlives the accordion does not keep it alive.
    void IWeakEventSubscriber<NotifyCollectionChangedEventArgs>.OnEvent(object? sender, WeakEvent ev, NotifyCollectionChangedEventArgs e)
        => RebuildVisualTree();

    /// <summary>
    /// Single place where the handlers read the mode; it returns SelectionMode unchanged.
    /// </summary>
    private AccordionSelectionMode ResolveSelectionMode()
    {
        return SelectionMode;
    }

    #endregion

    #region Tree Building

    /// <summary>
    /// The order matters. State is captured before removal, because removal clears _generatedItems.
    /// It is restored after the new panels exist and before normalizing, so restored flags still
    /// obey Single mode.
    /// </summary>
    private void RebuildVisualTree()
    {
        try
        {
            _isBuilding = true;
            
            // Only capture state if PreserveExpandedState is enabled AND there are items (a loading cycle leaves none)
            if (PreserveExpandedState && _generatedItems.Count > 0)
            {
                CaptureExpandedState();
            }

            RemoveGeneratedAndSkeletonItems();

            // Loading takes priority over ItemsSource, so a bound source stays hidden while
            // IsLoading is true.
            if (IsLoading)
            {
                ShowSkeleton();
            }
            else if (ItemsSource != null)
            {
                ShowDataDriven();
            }
            else
            {
                ShowManual();
            }

            // Only restore if not loading and preserve is enabled
            if (!IsLoading && PreserveExpandedState)
            {
                // After a loading cycle no capture happened, so the dictionary from before loading
                // is restored. For example, if index 1 was open before loading, the new panel at
                // index 1 opens afterwards.
                RestoreExpandedState();
            }

            RefreshItems();
            NormalizeExpandedItems();
        }
        finally
        {
            // Cleared even when a template throws, so later child changes are again tracked as
            // manual.
            _isBuilding = false;
        }
    }

    private void CaptureExpandedState()
    {
        // A fresh dictionary is created on each capture, so entries for indices beyond the current
        // item count are dropped.
        _previousExpandedState = new Dictionary<int, bool>();
        foreach (var item in _generatedItems)
        {
            var index = _generatedItems.IndexOf(item);
            if (index >= 0)
            {
                _previousExpandedState[index] = item.IsExpanded;
            }
        }
    }

    private void RestoreExpandedState()
    {
        // Restore expanded state for items in the same order
        for (int i = 0; i < _generatedItems.Count; i++)
        {
            if (_previousExpandedState.TryGetValue(i, out var isExpanded))
            {
                // This write is not under _syncingExpandedItems, so the item handler still runs.
                // In None mode a restored true is reversed at once, and in Single mode it
                // collapses the other panels.
                _generatedItems[i].IsExpanded = isExpanded;
            }
        }
    }

    /// <summary>
    /// Only generated panels and skeletons are detached; manual panels stay in Children.
    /// </summary>
    private void RemoveGeneratedAndSkeletonItems()
    {
        foreach (var item in _generatedItems)
        {
            item.PropertyChanged -= OnAccordionItemPropertyChanged;
            Children.Remove(item);
        }
        _generatedItems.Clear();

        foreach (var skeleton in _skeletonItems)
        {
            Children.Remove(skeleton);
        }
        _skeletonItems.Clear();
    }

    private void ShowSkeleton()
    {
        foreach (var item in _manualChildren)
        {
            item.IsVisible = false;
        }

        // Values outside the range are clamped: 0 or a negative number gives one skeleton, and 200
        // gives 50.
        var count = Math.Clamp(SkeletonCount, 1, 50);
        for (int i = 0; i < count; i++)
        {
            var skeleton = new PeldevioSkeleton
            {
                Variant = "accordion",
                Lines = 1,
                Height = 80,
                Margin = new global::Avalonia.Thickness(0, 0, 0, 0)
            };
            _skeletonItems.Add(skeleton);
            Children.Add(skeleton);
        }
    }

    private void ShowDataDriven()
    {
        // Manual panels are hidden rather than removed, so ShowManual can bring them back once
        // ItemsSource becomes null.
        if (!AllowMixedItems)
        {
            foreach (var item in _manualChildren)
            {
                item.IsVisible = false;
            }
        }
        else
        {
            foreach (var item in _manualChildren)
            {
                item.IsVisible = true;
            }

            foreach (var item in _manualChildren)
            {
                // Manual panels are re-attached only when they have no parent. Generated panels
                // are appended after whatever is already in Children.
                if (item.Parent == null)
                {
                    Children.Add(item);
                }
            }
        }

        if (ItemsSource == null)
            return;

        foreach (var dataItem in ItemsSource)
        {
            // Null entries are skipped, so generated indices, and therefore preserved expanded
            // state, count only the non-null entries.
            if (dataItem == null) continue;

            PeldevioAccordionItem generated;

            // Order of precedence: a data item that is already a panel is used as is, then the
            // template is tried, and otherwise the raw object is wrapped with its ToString as the
            // title.
            if (dataItem is PeldevioAccordionItem directItem)
            {
                generated = directItem;
            }
            else if (ItemTemplate != null)
            {
                var built = ItemTemplate.Build(dataItem);
                // A panel built by the template is used directly. Any other output, whether a
                // control or not, is wrapped in a new panel titled from the data item.
                if (built is PeldevioAccordionItem builtItem)
                {
                    generated = builtItem;
                }
                else if (built is Control builtControl)
                {
                    generated = new PeldevioAccordionItem
                    {
                        Content = builtControl,
                        Title = dataItem.ToString()
                    };
                }
                else
                {
                    generated = new PeldevioAccordionItem
                    {
                        Content = built,
                        Title = dataItem.ToString()
                    };
                }
            }
            else
            {
                generated = new PeldevioAccordionItem
                {
                    Content = dataItem,
                    Title = dataItem.ToString()
                };
            }

            // Wrappers and template outputs get the data item as DataContext so their bindings
            // resolve against it. A panel supplied directly keeps its own DataContext.
            if (!ReferenceEquals(generated, dataItem))
                generated.DataContext = dataItem;

            generated.PropertyChanged += OnAccordionItemPropertyChanged;
            _generatedItems.Add(generated);
            // This runs under _isBuilding, so the panel is hooked through SubscribeToItems but is
            // not recorded as a manual child.
            Children.Add(generated);
        }
    }

    /// <summary>
    /// Unhides the manual panels after loading ends or after ItemsSource is cleared, and re-adds
    /// any that lost their parent.
    /// </summary>
    private void ShowManual()
    {
        foreach (var item in _manualChildren)
        {
            item.IsVisible = true;
        }

        foreach (var item in _manualChildren)
        {
            if (item.Parent == null && !Children.Contains(item))
            {
                Children.Add(item);
            }
        }
    }

    #endregion

    #region Expansion Logic

    /// <summary>
    /// Pushes the accordion's current settings into each panel through SyncFromAccordion. Skeletons
    /// are not panels and are skipped.
    /// </summary>
    private void RefreshItems()
    {
        foreach (var child in Children)
        {
            if (child is PeldevioAccordionItem item)
            {
                item.SyncFromAccordion();
            }
        }
    }

    private void NormalizeExpandedItems()
    {
        var mode = ResolveSelectionMode();
        // Neither Multiple nor None needs any expanded panel collapsed here, so only the settings
        // are refreshed.
        if (mode == AccordionSelectionMode.Multiple || mode == AccordionSelectionMode.None)
        {
            RefreshItems();
            return;
        }

        PeldevioAccordionItem? firstExpanded = null;

        try
        {
            // The collapses below must not re-enter the item handler, which would run
            // CollapseOtherItems from each collapsed panel.
            _syncingExpandedItems = true;

            foreach (var child in Children)
            {
                if (child is not PeldevioAccordionItem item || !item.IsExpanded)
                    continue;

                // The first expanded panel in Children order wins. If panels 0 and 2 are both
                // expanded, panel 2 is collapsed.
                if (firstExpanded == null)
                {
                    firstExpanded = item;
                    continue;
                }

                item.IsExpanded = false;
            }
        }
        finally
        {
            _syncingExpandedItems = false;
        }

        RefreshItems();
    }

    /// <summary>
    /// Collapses every panel except the one just expanded, under the same guard flag. It is reached
    /// from the item handler only in Single mode.
    /// </summary>
    private void CollapseOtherItems(PeldevioAccordionItem expandedItem)
    {
        try
        {
            _syncingExpandedItems = true;

            foreach (var child in Children)
            {
                if (child is not PeldevioAccordionItem item)
                    continue;

                if (ReferenceEquals(item, expandedItem))
                    continue;

                if (item.IsExpanded)
                {
                    item.IsExpanded = false;
                }
            }
        }
        finally
        {
            _syncingExpandedItems = false;
        }

        RefreshItems();
    }

    #endregion
}
