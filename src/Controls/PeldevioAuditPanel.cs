/*
 * Turns its text properties and its item count into style classes on the panel itself, so styles
 * can react to which parts have content. The constructor sets the classes once, and
 * OnPropertyChanged sets them again whenever one of the four inputs they depend on changes.
 * RefreshState is the single place where the classes are computed. HeaderActions and EmptyText do
 * not affect any class.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.PropertyStore;

namespace SolleVo.UiKit.Avalonia.Controls;

public sealed class PeldevioAuditPanel : ItemsControl
{
    #region Property

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioAuditPanel, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioAuditPanel, string?>(nameof(Description));

    public static readonly StyledProperty<object?> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioAuditPanel, object?>(nameof(HeaderActions));

    /// <summary>
    /// Defaults to a non-empty string, so the empty-state text has content even when a consumer
    /// never sets it.
    /// </summary>
    public static readonly StyledProperty<string?> EmptyTextProperty =
        AvaloniaProperty.Register<PeldevioAuditPanel, string?>(nameof(EmptyText), "Chua co hang muc kiem tra.");

    public static readonly StyledProperty<string?> FooterTextProperty =
        AvaloniaProperty.Register<PeldevioAuditPanel, string?>(nameof(FooterText));

    #endregion

    #region CLR Property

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

    public object? HeaderActions
    {
        get => GetValue(HeaderActionsProperty);
        set => SetValue(HeaderActionsProperty, value);
    }

    public string? EmptyText
    {
        get => GetValue(EmptyTextProperty);
        set => SetValue(EmptyTextProperty, value);
    }

    public string? FooterText
    {
        get => GetValue(FooterTextProperty);
        set => SetValue(FooterTextProperty, value);
    }

    #endregion

    public PeldevioAuditPanel()
    {
        // Sets the classes from the initial values before any property change arrives; ItemCount
        // starts at 0, so a new panel begins with is-empty.
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // ItemCountProperty comes from ItemsControl, so adding or removing items also re-evaluates
        // the classes, alongside the three text properties.
        if (change.Property == TitleProperty || change.Property == DescriptionProperty ||
            change.Property == FooterTextProperty || change.Property == ItemCountProperty)
        {
            RefreshState();
        }
    }

    private void RefreshState()
    {
        // A null, empty or whitespace-only value such as "   " counts as absent, so has-title is
        // removed; Classes.Set adds the class when the flag is true and removes it when false.
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("has-footer", !string.IsNullOrWhiteSpace(FooterText));
        // Only an exact count of zero sets is-empty; adding the first item takes ItemCount from 0
        // to 1 and removes the class.
        Classes.Set("is-empty", ItemCount == 0);
    }
}
