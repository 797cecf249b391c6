using System;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Notificación tipo toast superpuesta de forma implícita que se cierra sola. Muestra un mensaje
/// y color de intención por un tiempo configurable y se oculta automáticamente.
/// </summary>
public class PeldevioToast : ContentControl
{
    public static readonly StyledProperty<string?> MessageProperty = AvaloniaProperty.Register<PeldevioToast, string?>(
        nameof(Message));

    /// <summary>Obtiene o establece el texto del toast.</summary>
    public string? Message
    {
        get => GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public static readonly StyledProperty<string> IntentProperty = AvaloniaProperty.Register<PeldevioToast, string>(
        nameof(Intent),
        "info");

    /// <summary>Obtiene o establece la intención del toast (info, success, warning, error).</summary>
    public string Intent
    {
        get => GetValue(IntentProperty);
        set => SetValue(IntentProperty, value);
    }

    public static readonly StyledProperty<int> DurationProperty = AvaloniaProperty.Register<PeldevioToast, int>(
        nameof(Duration),
        5000);

    /// <summary>Obtiene o establece la duración en milisegundos antes de ocultarse automáticamente.</summary>
    public int Duration
    {
        get => GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    private readonly Border _container;
    private readonly TextBlock _messageBlock;
    private readonly Border _colorBar;
    private readonly Grid _layout;

    private CancellationTokenSource? _hideTokenSource;

    public PeldevioToast()
    {
        IsVisible = false;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Top;
        Margin = new Thickness(16);

        _colorBar = new Border { Width = 4, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Stretch };
        _messageBlock = new TextBlock { FontSize = 14, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 8) };

        _layout = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        Grid.SetColumn(_colorBar, 0);
        Grid.SetColumn(_messageBlock, 1);
        _layout.Children.Add(_colorBar);
        _layout.Children.Add(_messageBlock);

        _container = new Border
        {
            CornerRadius = new CornerRadius(8),
            BoxShadow = new BoxShadows(new BoxShadow { Blur = 12, Color = ShadowColor, OffsetY = 4 }),
            MinWidth = 280,
            MaxWidth = 420,
            Child = _layout,
        };

        _container.Classes.Add("peldevio-toast-surface");
        _colorBar.Classes.Add("peldevio-toast-color-bar");

        Content = _container;
        UpdateMessage();
        UpdateIntent();
    }

    protected override Type StyleKeyOverride => typeof(ContentControl);

    public async void Show()
    {
        _hideTokenSource?.Cancel();
        _hideTokenSource = new CancellationTokenSource();
        var token = _hideTokenSource.Token;

        IsVisible = true;

        try
        {
            await Task.Delay(Math.Max(0, Duration), token);
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                if (!token.IsCancellationRequested)
                {
                    IsVisible = false;
                }
            });
        }
        catch (TaskCanceledException)
        {
            // Cancelled by Show() or Hide()
        }
    }

    public void Hide()
    {
        _hideTokenSource?.Cancel();
        IsVisible = false;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == MessageProperty)
        {
            UpdateMessage();
        }
        else if (change.Property == IntentProperty)
        {
            UpdateIntent();
        }
    }

    private void UpdateIntent()
    {
        var intent = Intent?.Trim().ToLowerInvariant();

        _colorBar.Classes.Set("intent-info", intent == "info" || string.IsNullOrWhiteSpace(intent));
        _colorBar.Classes.Set("intent-success", intent == "success");
        _colorBar.Classes.Set("intent-warning", intent == "warning");
        _colorBar.Classes.Set("intent-error", intent == "error");

        Classes.Set("intent-info", intent == "info" || string.IsNullOrWhiteSpace(intent));
        Classes.Set("intent-success", intent == "success");
        Classes.Set("intent-warning", intent == "warning");
        Classes.Set("intent-error", intent == "error");
    }

    private void UpdateMessage()
    {
        _messageBlock.Text = Message;
        _messageBlock.IsVisible = !string.IsNullOrWhiteSpace(Message);
    }

    private static readonly Color ShadowColor = Color.FromArgb(0x1A, 0x00, 0x00, 0x00);
}
