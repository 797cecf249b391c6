/*
 * Lays out a content section with a title, a description, a header-actions slot and a footer slot,
 * and turns its text and flags into style classes for styling. RefreshState runs once in the
 * constructor so the defaults are reflected, then again whenever Title, Description, ShowHeader,
 * ShowFooter or IsCollapsed changes. HeaderActions and FooterContent add no class.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioNavigationSection : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, string?>(nameof(Description));

    public static readonly StyledProperty<object?> HeaderActionsProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, object?>(nameof(HeaderActions));

    public static readonly StyledProperty<object?> FooterContentProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, object?>(nameof(FooterContent));

    /// <summary>
    /// Defaults to true, so a new section starts with the show-header class set by the
    /// constructor's RefreshState call.
    /// </summary>
    public static readonly StyledProperty<bool> ShowHeaderProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, bool>(nameof(ShowHeader), true);

    public static readonly StyledProperty<bool> ShowFooterProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, bool>(nameof(ShowFooter));

    /// <summary>
    /// Here this only toggles classes; nothing in this class hides Content when it is set.
    /// </summary>
    public static readonly StyledProperty<bool> IsCollapsedProperty =
        AvaloniaProperty.Register<PeldevioNavigationSection, bool>(nameof(IsCollapsed));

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

    public object? FooterContent
    {
        get => GetValue(FooterContentProperty);
        set => SetValue(FooterContentProperty, value);
    }

    public bool ShowHeader
    {
        get => GetValue(ShowHeaderProperty);
        set => SetValue(ShowHeaderProperty, value);
    }

    public bool ShowFooter
    {
        get => GetValue(ShowFooterProperty);
        set => SetValue(ShowFooterProperty, value);
    }

    public bool IsCollapsed
    {
        get => GetValue(IsCollapsedProperty);
        set => SetValue(IsCollapsedProperty, value);
    }

    public PeldevioNavigationSection()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // HeaderActions and FooterContent are left out because RefreshState does not read them.
        if (change.Property == TitleProperty ||
            change.Property == DescriptionProperty ||
            change.Property == ShowHeaderProperty ||
            change.Property == ShowFooterProperty ||
            change.Property == IsCollapsedProperty)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// A whitespace-only Title or Description counts as missing, so a Title of " " leaves has-title
    /// off.
    /// </summary>
    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("show-header", ShowHeader);
        Classes.Set("show-footer", ShowFooter);
        Classes.Set("is-collapsed", IsCollapsed);
        // is-collapsed and is-expanded are always opposites, so exactly one of them is present at
        // any time and styles can target either state.
        Classes.Set("is-expanded", !IsCollapsed);
    }
}
