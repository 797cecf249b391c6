/*
 * Init-only description of a drawer to open: its id and parent id, header text and icon, content
 * and footer, toggle flags, and width with lower and upper bounds. It also holds the close rules,
 * including unsaved changes, a confirmation message and context data.
 */
namespace SolleVo.UiKit.Avalonia.Controls;

public sealed class PeldevioDrawerRequest
{
    public string? DrawerId { get; init; }
    public string? ParentDrawerId { get; init; }
    public string? Title { get; init; }
    public string? Subtitle { get; init; }
    public string? Icon { get; init; }
    public object? Content { get; init; }
    public object? FooterContent { get; init; }
    public bool ShowModeToggle { get; init; }
    public bool ShowSizeToggle { get; init; }
    public bool ShowInlineBackdrop { get; init; }
    public double Width { get; init; } = 440;
    public double MinWidth { get; init; } = 320;
    public double MaxWidth { get; init; } = 720;
    public bool CanClose { get; init; } = true;
    public bool HasUnsavedChanges { get; init; }
    public string? CloseConfirmationMessage { get; init; }
    public object? ContextData { get; init; }
}
