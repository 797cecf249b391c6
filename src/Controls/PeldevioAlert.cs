/*
 * Defines an alert control with a title, a message, optional action content and an intent. Changes
 * to any of those four properties run UpdateState, which turns them into style classes and intent
 * pseudo-classes for themes to select on. The constructor also runs UpdateState, so a new alert
 * carries classes that match its starting values before anything is set. The PART_ constants name
 * the template parts a theme is expected to supply.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using SolleVo.UiKit.Avalonia;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// The PART_ constant strings match the names that the template builder registers in its name
/// scope.
/// </summary>
[TemplatePart(PART_Root, typeof(global::Avalonia.Controls.Border))]
[TemplatePart(PART_AccentBar, typeof(global::Avalonia.Controls.Border))]
[TemplatePart(PART_IconText, typeof(global::Avalonia.Controls.TextBlock))]
[TemplatePart(PART_Title, typeof(global::Avalonia.Controls.TextBlock))]
[TemplatePart(PART_Message, typeof(global::Avalonia.Controls.TextBlock))]
[TemplatePart(PART_ActionContent, typeof(global::Avalonia.Controls.ContentControl))]
[PseudoClasses(":success", ":danger", ":warning", ":info")]
public class PeldevioAlert : global::Avalonia.Controls.Primitives.TemplatedControl
{
    public const string PART_Root = "PART_Root";

    public const string PART_AccentBar = "PART_AccentBar";

    public const string PART_IconText = "PART_IconText";

    public const string PART_Title = "PART_Title";

    public const string PART_Message = "PART_Message";

    public const string PART_ActionContent = "PART_ActionContent";

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioAlert, string?>(nameof(Title));

    public static readonly StyledProperty<string?> MessageProperty =
        AvaloniaProperty.Register<PeldevioAlert, string?>(nameof(Message));

    public static readonly StyledProperty<object?> ActionContentProperty =
        AvaloniaProperty.Register<PeldevioAlert, object?>(nameof(ActionContent));

    public static readonly StyledProperty<PeldevioAlertIntent> IntentProperty =
        AvaloniaProperty.Register<PeldevioAlert, PeldevioAlertIntent>(nameof(Intent));

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Message
    {
        get => GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public object? ActionContent
    {
        get => GetValue(ActionContentProperty);
        set => SetValue(ActionContentProperty, value);
    }

    public PeldevioAlertIntent Intent
    {
        get => GetValue(IntentProperty);
        set => SetValue(IntentProperty, value);
    }

    /// <summary>
    /// Property values that are never set raise no change notification, so this first call is what
    /// gives a fresh alert its classes and pseudo-classes.
    /// </summary>
    public PeldevioAlert()
    {
        UpdateState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Only these four properties affect UpdateState, and changes to any other property leave
        // the classes as they are.
        if (change.Property == TitleProperty || change.Property == MessageProperty ||
            change.Property == ActionContentProperty || change.Property == IntentProperty)
        {
            UpdateState();
        }
    }

    /// <summary>
    /// Each call recomputes every class and pseudo-class from the current values, so the order of
    /// calls does not matter.
    /// </summary>
    private void UpdateState()
    {
        // A whitespace-only Title counts as absent, so Title = "  " leaves has-title off.
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-message", !string.IsNullOrWhiteSpace(Message));
        // Any non-null ActionContent counts, including an empty string.
        Classes.Set("has-action", ActionContent is not null);
        // At most one intent pseudo-class is on at a time, and Error maps to :danger. An intent
        // outside these four turns all of them off.
        PseudoClasses.Set(":info", Intent == PeldevioAlertIntent.Info);
        PseudoClasses.Set(":warning", Intent == PeldevioAlertIntent.Warning);
        PseudoClasses.Set(":danger", Intent == PeldevioAlertIntent.Error);
        PseudoClasses.Set(":success", Intent == PeldevioAlertIntent.Success);
    }
}
