/*
 * A badge control that shows a Spanish label for a transaction status and sets one status-* class
 * for styling. RefreshState runs from the constructor and on every Status or Text change; it fills
 * Text with a generated label unless the caller has supplied their own text.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioStatusBadge : ContentControl
{
    public static readonly StyledProperty<PeldevioTransactionStatus> StatusProperty =
        AvaloniaProperty.Register<PeldevioStatusBadge, PeldevioTransactionStatus>(nameof(Status), PeldevioTransactionStatus.Completed);

    public static readonly StyledProperty<string?> TextProperty =
        AvaloniaProperty.Register<PeldevioStatusBadge, string?>(nameof(Text));

    /// <summary>
    /// Remembers the last generated label, so RefreshState can tell its own text apart from text
    /// set by the caller.
    /// </summary>
    private string? _autoText;

    public PeldevioTransactionStatus Status
    {
        get => GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public string? Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public PeldevioStatusBadge()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == StatusProperty || change.Property == TextProperty)
        {
            RefreshState();
        }
    }

    private void RefreshState()
    {
        var status = Status;

        // For example, with Status going from Pending to Failed, Text "Pendiente" still equals
        // _autoText and becomes "Rechazado"; text set by the caller is kept, unless it is empty or
        // whitespace.
        if (string.IsNullOrWhiteSpace(Text) || Text == _autoText)
        {
            // Status values not listed below fall back to "Completado".
            _autoText = status switch
            {
                PeldevioTransactionStatus.Completed => "Completado",
                PeldevioTransactionStatus.Pending => "Pendiente",
                PeldevioTransactionStatus.Failed => "Rechazado",
                PeldevioTransactionStatus.Cancelled => "Anulado",
                PeldevioTransactionStatus.Processing => "Procesando",
                _ => "Completado"
            };
            // This re-enters OnPropertyChanged and RefreshState once; that pass computes the same
            // label, and setting an equal value raises no further change, so the recursion stops.
            Text = _autoText;
        }

        // Exactly one of these classes is on for each listed status; an unlisted value turns all
        // five off.
        Classes.Set("status-completed", status == PeldevioTransactionStatus.Completed);
        Classes.Set("status-pending", status == PeldevioTransactionStatus.Pending);
        Classes.Set("status-failed", status == PeldevioTransactionStatus.Failed);
        Classes.Set("status-cancelled", status == PeldevioTransactionStatus.Cancelled);
        Classes.Set("status-processing", status == PeldevioTransactionStatus.Processing);
    }
}
