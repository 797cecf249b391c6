using System.Linq;
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Items control that counts its PeldevioComplianceCheck items by status and exposes the counts as
/// properties and style classes. Skipped checks and non-check items fall in no count.
/// </summary>
public class PeldevioCompliancePanel : ItemsControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioCompliancePanel, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioCompliancePanel, string?>(nameof(Description));

    public static readonly StyledProperty<bool> ShowHeaderProperty =
        AvaloniaProperty.Register<PeldevioCompliancePanel, bool>(nameof(ShowHeader), true);

    public static readonly StyledProperty<bool> ShowSummaryProperty =
        AvaloniaProperty.Register<PeldevioCompliancePanel, bool>(nameof(ShowSummary), true);

    public static readonly StyledProperty<object?> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioCompliancePanel, object?>(nameof(HeaderActions));

    public static readonly DirectProperty<PeldevioCompliancePanel, int> PassedCountProperty =
        AvaloniaProperty.RegisterDirect<PeldevioCompliancePanel, int>(
            nameof(PassedCount),
            o => o.PassedCount);

    public static readonly DirectProperty<PeldevioCompliancePanel, int> FailedCountProperty =
        AvaloniaProperty.RegisterDirect<PeldevioCompliancePanel, int>(
            nameof(FailedCount),
            o => o.FailedCount);

    public static readonly DirectProperty<PeldevioCompliancePanel, int> WarningCountProperty =
        AvaloniaProperty.RegisterDirect<PeldevioCompliancePanel, int>(
            nameof(WarningCount),
            o => o.WarningCount);

    public static readonly DirectProperty<PeldevioCompliancePanel, int> PendingCountProperty =
        AvaloniaProperty.RegisterDirect<PeldevioCompliancePanel, int>(
            nameof(PendingCount),
            o => o.PendingCount);

    private int _passedCount;
    private int _failedCount;
    private int _warningCount;
    private int _pendingCount;
    /// <summary>
    /// Checks currently subscribed to, kept so their handlers can be detached when the items
    /// change.
    /// </summary>
    private List<PeldevioComplianceCheck> _watchedChecks = new();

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

    public bool ShowHeader
    {
        get => GetValue(ShowHeaderProperty);
        set => SetValue(ShowHeaderProperty, value);
    }

    public bool ShowSummary
    {
        get => GetValue(ShowSummaryProperty);
        set => SetValue(ShowSummaryProperty, value);
    }

    public object? HeaderActions
    {
        get => GetValue(HeaderActionsProperty);
        set => SetValue(HeaderActionsProperty, value);
    }

    public int PassedCount
    {
        get => _passedCount;
        private set => SetAndRaise(PassedCountProperty, ref _passedCount, value);
    }

    public int FailedCount
    {
        get => _failedCount;
        private set => SetAndRaise(FailedCountProperty, ref _failedCount, value);
    }

    public int WarningCount
    {
        get => _warningCount;
        private set => SetAndRaise(WarningCountProperty, ref _warningCount, value);
    }

    public int PendingCount
    {
        get => _pendingCount;
        private set => SetAndRaise(PendingCountProperty, ref _pendingCount, value);
    }

    public PeldevioCompliancePanel()
    {
        Items.CollectionChanged += OnItemsCollectionChanged;
        // Sets the classes for the default values, since OnPropertyChanged only reacts to later
        // changes.
        RefreshState();
        UpdateCounts();
    }

    private void OnItemsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Detach from every old check before rebuilding. A removed check then no longer triggers
        // recounts, and a kept one is not subscribed twice.
        _watchedChecks.ForEach(c => c.PropertyChanged -= OnCheckPropertyChanged);
        _watchedChecks = Items.OfType<PeldevioComplianceCheck>().ToList();
        _watchedChecks.ForEach(c => c.PropertyChanged += OnCheckPropertyChanged);
        UpdateCounts();
    }

    private void OnCheckPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only Status affects the counts, so other property changes do not trigger a recount.
        if (e.PropertyName == nameof(PeldevioComplianceCheck.Status))
        {
            UpdateCounts();
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty
            || change.Property == DescriptionProperty
            || change.Property == ShowHeaderProperty)
        {
            RefreshState();
        }
        else if (change.Property == ShowSummaryProperty)
        {
            // ShowSummary goes through UpdateCounts because that method also sets the show-summary
            // class.
            UpdateCounts();
        }
    }

    private void RefreshState()
    {
        Classes.Set("show-header", ShowHeader);
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
    }

    private void UpdateCounts()
    {
        // Full recount on each change, one pass per status. With 3 passed and 1 pending checks,
        // PassedCount is 3, PendingCount is 1 and the other two counts are 0.
        var items = Items.OfType<PeldevioComplianceCheck>().ToList();
        PassedCount = items.Count(i => i.Status == PeldevioComplianceStatus.Passed);
        FailedCount = items.Count(i => i.Status == PeldevioComplianceStatus.Failed);
        WarningCount = items.Count(i => i.Status == PeldevioComplianceStatus.Warning);
        PendingCount = items.Count(i => i.Status == PeldevioComplianceStatus.Pending);

        Classes.Set("has-passed", PassedCount > 0);
        Classes.Set("has-failed", FailedCount > 0);
        Classes.Set("has-warning", WarningCount > 0);
        Classes.Set("has-pending", PendingCount > 0);
        Classes.Set("show-summary", ShowSummary);
    }
}
