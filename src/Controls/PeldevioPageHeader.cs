/*
 * Adds a Subtitle to a headered content control and mirrors whether it holds non-blank text as the
 * has-subtitle style class, so styles can react to it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioPageHeader : HeaderedContentControl
{
    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioPageHeader, string?>(nameof(Subtitle));

    public string? Subtitle
    {
        get => GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public PeldevioPageHeader()
    {
        // Applies the initial state; the null default leaves has-subtitle off.
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == SubtitleProperty)
        {
            RefreshState();
        }
    }

    private void RefreshState()
    {
        Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
    }
}
