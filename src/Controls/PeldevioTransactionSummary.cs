using System.Collections;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls.Primitives;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>Titled list of transactions with an empty text and a total line.</summary>
public class PeldevioTransactionSummary : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, string?>(nameof(Description));

    public static readonly StyledProperty<object?> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, object?>(nameof(HeaderActions));

    public static readonly StyledProperty<IEnumerable?> TransactionItemsProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, IEnumerable?>(nameof(TransactionItems));

    public static readonly StyledProperty<string?> EmptyTextProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, string?>(nameof(EmptyText), "No hay movimientos");

    public static readonly StyledProperty<string?> TotalLabelProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, string?>(nameof(TotalLabel), "Total");

    public static readonly StyledProperty<string?> TotalAmountTextProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, string?>(nameof(TotalAmountText));

    public static readonly StyledProperty<PeldevioTransactionSummaryVariant> VariantProperty =
        AvaloniaProperty.Register<PeldevioTransactionSummary, PeldevioTransactionSummaryVariant>(nameof(Variant));

    public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
    public object? HeaderActions { get => GetValue(HeaderActionsProperty); set => SetValue(HeaderActionsProperty, value); }
    public IEnumerable? TransactionItems { get => GetValue(TransactionItemsProperty); set => SetValue(TransactionItemsProperty, value); }
    public string? EmptyText { get => GetValue(EmptyTextProperty); set => SetValue(EmptyTextProperty, value); }
    public string? TotalLabel { get => GetValue(TotalLabelProperty); set => SetValue(TotalLabelProperty, value); }
    public string? TotalAmountText { get => GetValue(TotalAmountTextProperty); set => SetValue(TotalAmountTextProperty, value); }
    public PeldevioTransactionSummaryVariant Variant { get => GetValue(VariantProperty); set => SetValue(VariantProperty, value); }

    public PeldevioTransactionSummary()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TransactionItemsProperty)
        {
            if (change.OldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= OnTransactionItemsChanged;
            if (change.NewValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += OnTransactionItemsChanged;
        }

        if (change.Property == TitleProperty || change.Property == DescriptionProperty ||
            change.Property == HeaderActionsProperty || change.Property == TransactionItemsProperty ||
            change.Property == TotalAmountTextProperty || change.Property == VariantProperty)
        {
            RefreshState();
        }
    }

    private void OnTransactionItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => RefreshState();

    private void RefreshState()
    {
        Classes.Set("has-header", !string.IsNullOrWhiteSpace(Title) || !string.IsNullOrWhiteSpace(Description) || HeaderActions is not null);
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("is-empty", TransactionItems?.GetEnumerator().MoveNext() != true);
        Classes.Set("has-total", !string.IsNullOrWhiteSpace(TotalAmountText));

        foreach (var variant in Enum.GetValues<PeldevioTransactionSummaryVariant>())
            Classes.Set("variant-" + variant.ToString().ToLowerInvariant(), variant == Variant);
    }
}

/// <summary>One transaction row of a <see cref="PeldevioTransactionSummary"/>.</summary>
public class PeldevioTransactionItem
{
    public string? IconGlyph { get; set; }
    public string? Label { get; set; }
    public string? Description { get; set; }
    public string? FirstDetail { get; set; }
    public string? SecondDetail { get; set; }
    public string? ThirdDetail { get; set; }
    public PeldevioTransactionStatus Status { get; set; }
    public string? Amount { get; set; }
    public PeldevioTransactionDirection Direction { get; set; }
}
