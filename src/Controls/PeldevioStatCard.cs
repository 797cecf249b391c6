/*
 * A card control that turns its styled properties into style classes and turns left presses on its
 * templated root into a command call plus a bubbling Click event. Whenever one of nine watched
 * properties changes, OnPropertyChanged calls RefreshState, which rewrites every tone-*, has-*,
 * is-* and delta-* class so the theme's styles can show, hide or recolour parts. The constructor
 * runs RefreshState once, so a fresh card already carries tone-primary and delta-none.
 * OnApplyTemplate looks up the border named PART_Root and hooks its pointer presses; if the
 * template has no such border, Click is never raised.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioStatCard : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioStatCard, string?>(nameof(Title));

    public static readonly StyledProperty<string?> ValueProperty =
        AvaloniaProperty.Register<PeldevioStatCard, string?>(nameof(Value));

    public static readonly StyledProperty<string?> CaptionProperty =
        AvaloniaProperty.Register<PeldevioStatCard, string?>(nameof(Caption));

    public static readonly StyledProperty<string?> DeltaTextProperty =
        AvaloniaProperty.Register<PeldevioStatCard, string?>(nameof(DeltaText));

    /// <summary>
    /// Defaults to None, so a card with no direction set gets the delta-none class.
    /// </summary>
    public static readonly StyledProperty<PeldevioDeltaDirection> DeltaDirectionProperty =
        AvaloniaProperty.Register<PeldevioStatCard, PeldevioDeltaDirection>(nameof(DeltaDirection), PeldevioDeltaDirection.None);

    public static readonly StyledProperty<PeldevioTone> ToneProperty =
        AvaloniaProperty.Register<PeldevioStatCard, PeldevioTone>(nameof(Tone), PeldevioTone.Primary);

    public static readonly StyledProperty<object?> IconProperty =
        AvaloniaProperty.Register<PeldevioStatCard, object?>(nameof(Icon));

    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<PeldevioStatCard, bool>(nameof(IsLoading));

    /// <summary>
    /// Defaults to false, and OnRootPointerPressed checks it first, so presses neither run Command
    /// nor raise Click until it is set.
    /// </summary>
    public static readonly StyledProperty<bool> IsClickableProperty =
        AvaloniaProperty.Register<PeldevioStatCard, bool>(nameof(IsClickable));

    /// <summary>
    /// Not in the watched list, since it drives no style class; it is always executed with a null
    /// parameter.
    /// </summary>
    public static readonly StyledProperty<System.Windows.Input.ICommand?> CommandProperty =
        AvaloniaProperty.Register<PeldevioStatCard, System.Windows.Input.ICommand?>(nameof(Command));

    /// <summary>
    /// Bubbles, so an ancestor can handle clicks from many cards with one handler.
    /// </summary>
    public static readonly RoutedEvent<RoutedEventArgs> ClickEvent =
        RoutedEvent.Register<PeldevioStatCard, RoutedEventArgs>(
            nameof(Click), RoutingStrategies.Bubble);

    public event EventHandler<RoutedEventArgs>? Click
    {
        add => AddHandler(ClickEvent, value);
        remove => RemoveHandler(ClickEvent, value);
    }

    /// <summary>
    /// Set from the template's PART_Root lookup; stays null when the template lacks that part.
    /// </summary>
    private Border? _rootBorder;

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public string? Caption
    {
        get => GetValue(CaptionProperty);
        set => SetValue(CaptionProperty, value);
    }

    public string? DeltaText
    {
        get => GetValue(DeltaTextProperty);
        set => SetValue(DeltaTextProperty, value);
    }

    public PeldevioDeltaDirection DeltaDirection
    {
        get => GetValue(DeltaDirectionProperty);
        set => SetValue(DeltaDirectionProperty, value);
    }

    public PeldevioTone Tone
    {
        get => GetValue(ToneProperty);
        set => SetValue(ToneProperty, value);
    }

    public object? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public bool IsClickable
    {
        get => GetValue(IsClickableProperty);
        set => SetValue(IsClickableProperty, value);
    }

    public System.Windows.Input.ICommand? Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public PeldevioStatCard()
    {
        RefreshState();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        _rootBorder = e.NameScope.Find<Border>("PART_Root");
        if (_rootBorder != null)
        {
            _rootBorder.PointerPressed += OnRootPointerPressed;
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Command is left out because RefreshState reads nothing from it; a change to any listed
        // property recomputes all classes, not only the one it affects.
        if (change.Property == TitleProperty ||
            change.Property == ValueProperty ||
            change.Property == CaptionProperty ||
            change.Property == DeltaTextProperty ||
            change.Property == DeltaDirectionProperty ||
            change.Property == ToneProperty ||
            change.Property == IconProperty ||
            change.Property == IsLoadingProperty ||
            change.Property == IsClickableProperty)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Each Classes.Set call adds the class when its condition is true and removes it when false,
    /// so for every defined Tone and DeltaDirection value exactly one matching class stays on. For
    /// example, Tone = Success and DeltaText = "  " leave tone-success on, the other tone classes
    /// off, and has-delta off, because whitespace-only text counts as empty.
    /// </summary>
    private void RefreshState()
    {
        Classes.Set("tone-primary", Tone == PeldevioTone.Primary);
        Classes.Set("tone-neutral", Tone == PeldevioTone.Neutral);
        Classes.Set("tone-success", Tone == PeldevioTone.Success);
        Classes.Set("tone-warning", Tone == PeldevioTone.Warning);
        Classes.Set("tone-danger", Tone == PeldevioTone.Danger);
        Classes.Set("tone-info", Tone == PeldevioTone.Info);
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-value", !string.IsNullOrWhiteSpace(Value));
        Classes.Set("has-caption", !string.IsNullOrWhiteSpace(Caption));
        Classes.Set("has-delta", !string.IsNullOrWhiteSpace(DeltaText));
        // Any non-null object counts as an icon, including an empty string.
        Classes.Set("has-icon", Icon != null);
        Classes.Set("is-loading", IsLoading);
        Classes.Set("is-clickable", IsClickable);
        Classes.Set("delta-none", DeltaDirection == PeldevioDeltaDirection.None);
        Classes.Set("delta-up", DeltaDirection == PeldevioDeltaDirection.Up);
        Classes.Set("delta-down", DeltaDirection == PeldevioDeltaDirection.Down);
        Classes.Set("delta-stable", DeltaDirection == PeldevioDeltaDirection.Stable);
    }

    private void OnRootPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Only a press with the left button down counts; right or middle presses do nothing, and
        // the action fires on press rather than on release.
        if (IsClickable && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
        {
            // A null Command or one whose CanExecute returns false is skipped, but Click is still
            // raised below.
            if (Command?.CanExecute(null) == true)
            {
                Command.Execute(null);
            }

            // Raised after the command runs, on every qualifying press, whether or not a command
            // exists.
            RaiseEvent(new RoutedEventArgs(ClickEvent));
        }
    }
}
