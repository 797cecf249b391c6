/*
 * A container control that sets the has-title class when its Title is non-blank, so styles can
 * show or hide a header.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioSummaryGroup : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioSummaryGroup, string?>(nameof(Title));

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Runs RefreshState once so has-title starts off for the default null Title.
    /// </summary>
    public PeldevioSummaryGroup()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Whitespace-only titles count as missing, so "  " leaves has-title off.
    /// </summary>
    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
    }
}
