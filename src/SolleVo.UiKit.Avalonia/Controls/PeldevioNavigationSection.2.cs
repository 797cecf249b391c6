using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Header + body + footer container for grouped navigation sidebars.
/// Wraps a body with optional section title, description, header actions, and a footer.
/// </summary>
public class PeldevioNavigationSection : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty      = AvaloniaProperty.Register<PeldevioNavigationSection, string?>(nameof(Title));
    public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<PeldevioNavigationSection, string?>(nameof(Description));
    public static readonly StyledProperty<object?> HeaderActionsProperty = AvaloniaProperty.Register<PeldevioNavigationSection, object?>(nameof(HeaderActions));
    public static readonly StyledProperty<object?> FooterContentProperty = AvaloniaProperty.Register<PeldevioNavigationSection, object?>(nameof(FooterContent));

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
}
