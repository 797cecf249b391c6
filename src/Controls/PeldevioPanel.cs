/*
 * Content control with optional Title and Subtitle whose only effect is the has-title and
 * has-subtitle style classes, recomputed whenever either text changes, so styles can react to
 * them.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioPanel : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioPanel, string?>(nameof(Title));

    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioPanel, string?>(nameof(Subtitle));

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Subtitle
    {
        get => GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public PeldevioPanel()
    {
        // Sets both classes once for the null defaults.
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty || change.Property == SubtitleProperty)
        {
            RefreshState();
        }
    }

    private void RefreshState()
    {
        // Whitespace-only text counts as absent, so " " leaves the class off just like null.
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
    }
}
