/*
 * A list of recent navigation items with an optional header and empty-state content, which also
 * closes its flyout when a button inside it is clicked. Style classes are kept in step with
 * whether a title or description is set and whether any items exist, so styles can show or hide
 * those parts. Button clicks routed to the control go to PeldevioAutoCloseFlyout.CloseIfEnabled,
 * which can read the shared CloseOnClick value.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Markup.Xaml.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioNavigationRecentItems : ItemsControl
{
    public static readonly StyledProperty<object?> TitleProperty =
        AvaloniaProperty.Register<PeldevioNavigationRecentItems, object?>(nameof(Title));

    public static readonly StyledProperty<object?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioNavigationRecentItems, object?>(nameof(Description));

    public static readonly StyledProperty<Control?> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioNavigationRecentItems, Control?>(nameof(HeaderActions));

    /// <summary>
    /// This text is the empty-state content unless it is replaced or cleared.
    /// </summary>
    public static readonly StyledProperty<object?> EmptyStateContentProperty =
        AvaloniaProperty.Register<PeldevioNavigationRecentItems, object?>(nameof(EmptyStateContent), defaultValue: "No recent items.");

    public static readonly StyledProperty<object?> EmptyStateTitleProperty =
        AvaloniaProperty.Register<PeldevioNavigationRecentItems, object?>(nameof(EmptyStateTitle));

    public static readonly StyledProperty<object?> EmptyStateDescriptionProperty =
        AvaloniaProperty.Register<PeldevioNavigationRecentItems, object?>(nameof(EmptyStateDescription));

    /// <summary>
    /// AddOwner reuses the property registered on PeldevioAutoCloseFlyout rather than creating a
    /// new one, so the helper can read this value on this control, and the default comes from that
    /// registration.
    /// </summary>
    public static readonly StyledProperty<bool> CloseOnClickProperty =
        PeldevioAutoCloseFlyout.CloseOnClickProperty.AddOwner<PeldevioNavigationRecentItems>();

    public object? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public object? Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public Control? HeaderActions
    {
        get => GetValue(HeaderActionsProperty);
        set => SetValue(HeaderActionsProperty, value);
    }

    public object? EmptyStateContent
    {
        get => GetValue(EmptyStateContentProperty);
        set => SetValue(EmptyStateContentProperty, value);
    }

    public object? EmptyStateTitle
    {
        get => GetValue(EmptyStateTitleProperty);
        set => SetValue(EmptyStateTitleProperty, value);
    }

    public object? EmptyStateDescription
    {
        get => GetValue(EmptyStateDescriptionProperty);
        set => SetValue(EmptyStateDescriptionProperty, value);
    }

    public bool CloseOnClick
    {
        get => GetValue(CloseOnClickProperty);
        set => SetValue(CloseOnClickProperty, value);
    }

    static PeldevioNavigationRecentItems()
    {
        // A class handler runs for every Click routed to any instance, including clicks that
        // bubble up from buttons inside items; the event arguments are ignored.
        Button.ClickEvent.AddClassHandler<PeldevioNavigationRecentItems>((items, _) => PeldevioAutoCloseFlyout.CloseIfEnabled(items));
    }

    public PeldevioNavigationRecentItems()
    {
        // Property-changed notifications do not fire for default values, so this call sets the
        // starting classes: with nothing set, all three classes are off.
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // ItemCount is watched so that adding the first item or removing the last one toggles
        // has-items; the EmptyState properties do not affect any class.
        if (change.Property == TitleProperty ||
            change.Property == DescriptionProperty ||
            change.Property == ItemCountProperty)
        {
            RefreshState();
        }
    }

    private void RefreshState()
    {
        // Any non-null Title counts as present.
        Classes.Set("has-title", Title is not null);
        Classes.Set("has-description", Description is not null);
        // For example, ItemCount 0 removes has-items, which lets styles show the empty state
        // instead.
        Classes.Set("has-items", ItemCount > 0);
    }
}
