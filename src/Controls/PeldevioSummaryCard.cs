/*
 * A card control that shows a title, label, value and delta text, and turns which of them are
 * present, plus its tone, into style classes for the theme. RefreshState runs once from the
 * constructor and again whenever any of the five properties changes, rewriting every class each
 * time.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioSummaryCard : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioSummaryCard, string?>(nameof(Title));

    public static readonly StyledProperty<string?> LabelProperty =
        AvaloniaProperty.Register<PeldevioSummaryCard, string?>(nameof(Label));

    public static readonly StyledProperty<string?> ValueProperty =
        AvaloniaProperty.Register<PeldevioSummaryCard, string?>(nameof(Value));

    public static readonly StyledProperty<string?> DeltaTextProperty =
        AvaloniaProperty.Register<PeldevioSummaryCard, string?>(nameof(DeltaText));

    /// <summary>
    /// Defaults to Accent, so a new card carries tone-accent before any property is set.
    /// </summary>
    public static readonly StyledProperty<PeldevioSummaryCardTone> ToneProperty =
        AvaloniaProperty.Register<PeldevioSummaryCard, PeldevioSummaryCardTone>(nameof(Tone), PeldevioSummaryCardTone.Accent);

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Label
    {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public string? Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public string? DeltaText
    {
        get => GetValue(DeltaTextProperty);
        set => SetValue(DeltaTextProperty, value);
    }

    public PeldevioSummaryCardTone Tone
    {
        get => GetValue(ToneProperty);
        set => SetValue(ToneProperty, value);
    }

    /// <summary>
    /// Sets the classes for the default state: tone-accent on, and every has-* class off.
    /// </summary>
    public PeldevioSummaryCard()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Any change among these five recomputes all nine classes, not only the one affected.
        if (change.Property == TitleProperty ||
            change.Property == LabelProperty ||
            change.Property == ValueProperty ||
            change.Property == DeltaTextProperty ||
            change.Property == ToneProperty)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Classes.Set adds a class when its condition is true and removes it when false, so the
    /// classes always match the current values.
    /// </summary>
    private void RefreshState()
    {
        // Null, empty and whitespace-only strings all count as absent; for example, Title = " "
        // leaves has-title off.
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-label", !string.IsNullOrWhiteSpace(Label));
        Classes.Set("has-value", !string.IsNullOrWhiteSpace(Value));
        Classes.Set("has-delta", !string.IsNullOrWhiteSpace(DeltaText));
        // Exactly one tone class is on for each defined tone; any other value turns all five off.
        Classes.Set("tone-accent", Tone == PeldevioSummaryCardTone.Accent);
        Classes.Set("tone-neutral", Tone == PeldevioSummaryCardTone.Neutral);
        Classes.Set("tone-success", Tone == PeldevioSummaryCardTone.Success);
        Classes.Set("tone-warning", Tone == PeldevioSummaryCardTone.Warning);
        Classes.Set("tone-danger", Tone == PeldevioSummaryCardTone.Danger);
    }
}
