using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Search section. Wraps PeldevioSearchBox + results text + header info.
/// </summary>
public class PeldevioNavigationSearchBox : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty      = AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(nameof(Title));
    public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(nameof(Description));
    public static readonly StyledProperty<string?> ResultTextProperty  = AvaloniaProperty.Register<PeldevioNavigationSearchBox, string?>(nameof(ResultText));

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

    public string? ResultText
    {
        get => GetValue(ResultTextProperty);
        set => SetValue(ResultTextProperty, value);
    }
}
