/*
 * Holds the state of one drawer in a stack as Avalonia styled properties, so views can bind to and
 * restyle each field. FromRequest turns a PeldevioDrawerRequest into an item: it fills in a
 * missing id and clamps the widths. Whoever shows the drawer later calls Complete once it closes.
 * That call copies the payload into Result and finishes the Completion task, which callers can
 * await to learn how the drawer ended. Nothing in the class ties the properties to each other; it
 * only stores them and signals completion.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioDrawerStackItem : AvaloniaObject
{
    /// <summary>
    /// The default is an empty string, but FromRequest never leaves it empty or whitespace; it puts
    /// a generated GUID there instead.
    /// </summary>
    public static readonly StyledProperty<string> DrawerIdProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, string>(nameof(DrawerId), string.Empty);
    /// <summary>
    /// Only stored here; the class itself does nothing with the parent id.
    /// </summary>
    public static readonly StyledProperty<string?> ParentDrawerIdProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, string?>(nameof(ParentDrawerId));
    public static readonly StyledProperty<string?> TitleProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, string?>(nameof(Title));
    public static readonly StyledProperty<string?> SubtitleProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, string?>(nameof(Subtitle));
    public static readonly StyledProperty<string?> IconProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, string?>(nameof(Icon));
    public static readonly StyledProperty<object?> ContentProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, object?>(nameof(Content));
    public static readonly StyledProperty<object?> FooterContentProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, object?>(nameof(FooterContent));
    /// <summary>
    /// These defaults (440, 320, 720) apply only to items built with new; FromRequest always
    /// overwrites all three with clamped request values.
    /// </summary>
    public static readonly StyledProperty<double> WidthProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, double>(nameof(Width), 440d);
    public static readonly StyledProperty<double> MinWidthProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, double>(nameof(MinWidth), 320d);
    public static readonly StyledProperty<double> MaxWidthProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, double>(nameof(MaxWidth), 720d);
    public static readonly StyledProperty<bool> CanCloseProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, bool>(nameof(CanClose), true);
    public static readonly StyledProperty<bool> ShowSizeToggleProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, bool>(nameof(ShowSizeToggle));
    public static readonly StyledProperty<bool> ShowModeToggleProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, bool>(nameof(ShowModeToggle));
    public static readonly StyledProperty<bool> ShowInlineBackdropProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, bool>(nameof(ShowInlineBackdrop));
    public static readonly StyledProperty<bool> HasUnsavedChangesProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, bool>(nameof(HasUnsavedChanges));
    public static readonly StyledProperty<string?> CloseConfirmationMessageProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, string?>(nameof(CloseConfirmationMessage));
    public static readonly StyledProperty<bool> IsActiveProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, bool>(nameof(IsActive));
    /// <summary>
    /// Written by Complete from the result's Result member, so bindings see the payload before
    /// awaiters of Completion resume.
    /// </summary>
    public static readonly StyledProperty<object?> ResultProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, object?>(nameof(Result));
    public static readonly StyledProperty<object?> ContextDataProperty = AvaloniaProperty.Register<PeldevioDrawerStackItem, object?>(nameof(ContextData));

    /// <summary>
    /// RunContinuationsAsynchronously keeps code awaiting Completion from running inline inside
    /// TrySetResult. As a result, Complete returns to its caller before any awaiting continuation
    /// starts.
    /// </summary>
    private readonly TaskCompletionSource<PeldevioDrawerResult> _completion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public string DrawerId { get => GetValue(DrawerIdProperty); set => SetValue(DrawerIdProperty, value); }
    public string? ParentDrawerId { get => GetValue(ParentDrawerIdProperty); set => SetValue(ParentDrawerIdProperty, value); }
    public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? Subtitle { get => GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
    public string? Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
    public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public object? FooterContent { get => GetValue(FooterContentProperty); set => SetValue(FooterContentProperty, value); }
    public double Width { get => GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    public double MinWidth { get => GetValue(MinWidthProperty); set => SetValue(MinWidthProperty, value); }
    public double MaxWidth { get => GetValue(MaxWidthProperty); set => SetValue(MaxWidthProperty, value); }
    public bool CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }
    public bool ShowSizeToggle { get => GetValue(ShowSizeToggleProperty); set => SetValue(ShowSizeToggleProperty, value); }
    public bool ShowModeToggle { get => GetValue(ShowModeToggleProperty); set => SetValue(ShowModeToggleProperty, value); }
    public bool ShowInlineBackdrop { get => GetValue(ShowInlineBackdropProperty); set => SetValue(ShowInlineBackdropProperty, value); }
    public bool HasUnsavedChanges { get => GetValue(HasUnsavedChangesProperty); set => SetValue(HasUnsavedChangesProperty, value); }
    public string? CloseConfirmationMessage { get => GetValue(CloseConfirmationMessageProperty); set => SetValue(CloseConfirmationMessageProperty, value); }
    /// <summary>
    /// FromRequest does not set this flag, so new items start inactive until some other code sets
    /// it.
    /// </summary>
    public bool IsActive { get => GetValue(IsActiveProperty); set => SetValue(IsActiveProperty, value); }
    public object? Result { get => GetValue(ResultProperty); set => SetValue(ResultProperty, value); }
    public object? ContextData { get => GetValue(ContextDataProperty); set => SetValue(ContextDataProperty, value); }
    /// <summary>
    /// The same task instance is returned on every read. It stays pending until Complete is first
    /// called, and an item that is never completed leaves awaiters waiting.
    /// </summary>
    public Task<PeldevioDrawerResult> Completion => _completion.Task;

    /// <summary>
    /// Sets Result first so the property already holds the payload when the task completes.
    /// TrySetResult returns false rather than throwing on a second call, so only the first result
    /// reaches Completion. Later calls still overwrite the Result property.
    /// </summary>
    internal void Complete(PeldevioDrawerResult result)
    {
        Result = result.Result;
        _completion.TrySetResult(result);
    }

    /// <summary>
    /// Every width is clamped to its own range without comparing it to the others. Width and
    /// MinWidth are held to 200–1200, and MaxWidth to 200–2000. For example, a request with Width
    /// 100, MinWidth 1500 and MaxWidth 1500 yields Width 200, MinWidth 1200 and MaxWidth 1500. A
    /// null, empty or whitespace DrawerId becomes a new GUID in "N" format: 32 hex digits with no
    /// hyphens. Result and IsActive are not copied and keep their defaults.
    /// </summary>
    public static PeldevioDrawerStackItem FromRequest(PeldevioDrawerRequest request) => new()
    {
        DrawerId = string.IsNullOrWhiteSpace(request.DrawerId) ? Guid.NewGuid().ToString("N") : request.DrawerId,
        ParentDrawerId = request.ParentDrawerId,
        Title = request.Title,
        Subtitle = request.Subtitle,
        Icon = request.Icon,
        Content = request.Content,
        FooterContent = request.FooterContent,
        Width = Math.Clamp(request.Width, 200d, 1200d),
        MinWidth = Math.Clamp(request.MinWidth, 200d, 1200d),
        MaxWidth = Math.Clamp(request.MaxWidth, 200d, 2000d),
        CanClose = request.CanClose,
        ShowModeToggle = request.ShowModeToggle,
        ShowSizeToggle = request.ShowSizeToggle,
        ShowInlineBackdrop = request.ShowInlineBackdrop,
        HasUnsavedChanges = request.HasUnsavedChanges,
        CloseConfirmationMessage = request.CloseConfirmationMessage,
        ContextData = request.ContextData
    };
}
