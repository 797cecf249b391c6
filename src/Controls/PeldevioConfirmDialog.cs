/*
 * Builds a confirmation dialog on top of the overlay base. The constructor creates every child
 * control once: a header with an icon badge and a title, a body with the message, and a footer
 * with cancel and confirm buttons. After that, OnPropertyChanged copies each changed property into
 * the matching child. The Intent value picks between danger and normal styling. Confirming,
 * cancelling and base dismiss requests each run their command when it can execute, raise their
 * event and then hide the dialog.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioConfirmDialog : PeldevioOverlayBase
{
    public static readonly StyledProperty<string?> MessageProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, string?>(nameof(Message));

    public static readonly StyledProperty<string?> ConfirmTextProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, string?>(nameof(ConfirmText), "Confirmar");

    public static readonly StyledProperty<string?> CancelTextProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, string?>(nameof(CancelText), "Cancelar");

    public static readonly StyledProperty<string?> IconKeyProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, string?>(nameof(IconKey));

    public static readonly StyledProperty<string?> IntentProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, string?>(nameof(Intent), "Neutral");

    public static readonly StyledProperty<ICommand?> ConfirmCommandProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, ICommand?>(nameof(ConfirmCommand));

    public static readonly StyledProperty<ICommand?> CancelCommandProperty =
        AvaloniaProperty.Register<PeldevioConfirmDialog, ICommand?>(nameof(CancelCommand));

    public string? Message
    {
        get => GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public string? ConfirmText
    {
        get => GetValue(ConfirmTextProperty);
        set => SetValue(ConfirmTextProperty, value);
    }

    public string? CancelText
    {
        get => GetValue(CancelTextProperty);
        set => SetValue(CancelTextProperty, value);
    }

    public string? IconKey
    {
        get => GetValue(IconKeyProperty);
        set => SetValue(IconKeyProperty, value);
    }

    public ICommand? ConfirmCommand
    {
        get => GetValue(ConfirmCommandProperty);
        set => SetValue(ConfirmCommandProperty, value);
    }

    public string? Intent
    {
        get => GetValue(IntentProperty);
        set => SetValue(IntentProperty, value);
    }

    public ICommand? CancelCommand
    {
        get => GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    public event EventHandler? Confirmed;

    public event EventHandler? Cancelled;

    private readonly TextBlock _messageBlock;
    private readonly PeldevioIconButton _iconBadge;
    private readonly TextBlock _titleBlock;
    private readonly PeldevioButton _confirmButton;
    private readonly PeldevioButton _cancelButton;
    private readonly StackPanel _bodyPanel;
    private readonly StackPanel _titlePanel;

    public PeldevioConfirmDialog()
    {
        ClassPrefix = "peldevio-dialog";
        // Hides the base dismiss control, but DismissRequested is still handled below as a cancel.
        ShowDismiss = false;

        _messageBlock = new TextBlock
        {
            FontSize = 14,
            LineHeight = 21,
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0)
        };

        // The badge is only decoration and cannot be clicked. It stays hidden until IconKey holds
        // non-blank text.
        _iconBadge = new PeldevioIconButton
        {
            IsHitTestVisible = false,
            IsVisible = false,
            Width = 24,
            Height = 24,
            MinWidth = 24,
            MinHeight = 24,
            FontSize = 22,
            Padding = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Left
        };
        _iconBadge.Classes.Add("confirm-dialog-icon");

        _titleBlock = new TextBlock
        {
            FontSize = 20,
            FontWeight = FontWeight.SemiBold,
            LineHeight = 28,
            VerticalAlignment = VerticalAlignment.Center
        };

        _titlePanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 12,
            VerticalAlignment = VerticalAlignment.Center
        };
        _titlePanel.Children.Add(_iconBadge);
        _titlePanel.Children.Add(_titleBlock);

        // Places the icon and title side by side in the base overlay's header area.
        SetHeaderContent(_titlePanel);

        _bodyPanel = new StackPanel
        {
            Spacing = 10
        };
        _bodyPanel.Children.Add(_messageBlock);

        // Text is set from the current property values so the default labels appear before any
        // change notification.
        _confirmButton = new PeldevioButton
        {
            Text = ConfirmText,
            Variant = "Accent",
            Size = "Medium",
            MinHeight = 36,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        _confirmButton.Click += OnConfirmClick;

        _cancelButton = new PeldevioButton
        {
            Text = CancelText,
            Variant = "Secondary",
            Size = "Medium",
            MinHeight = 36,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        _cancelButton.Click += OnCancelClick;
        // A dismiss request from the base runs the same handler as the cancel button. So it also
        // executes CancelCommand, raises Cancelled and hides the dialog.
        DismissRequested += OnCancelClick;

        var footerPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        // The cancel button is added first, so in the right-aligned row it sits to the left of
        // confirm.
        footerPanel.Children.Add(_cancelButton);
        footerPanel.Children.Add(_confirmButton);

        // The preferred card width is 520, and the card is kept between 420 and 560.
        OverlayCard.Width = 520;
        OverlayCard.MinWidth = 420;
        OverlayCard.MaxWidth = 560;
        OverlayCard.CornerRadius = new CornerRadius(10);

        Content = _bodyPanel;
        FooterContent = footerPanel;

        // Applies the initial Intent and Title state directly, since default values raise no
        // property change.
        RefreshIntentVisualState();
        UpdateTitleContent();
    }

    /// <summary>
    /// The base handler runs first. Then only the title, message, icon, intent and label properties
    /// are pushed into child controls; any other property is ignored here.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == TitleProperty)
        {
            UpdateTitleContent();
        }
        else if (change.Property == MessageProperty)
        {
            _messageBlock.Text = Message;
            // A blank message hides its block, so the body panel takes no space for it.
            _messageBlock.IsVisible = !string.IsNullOrWhiteSpace(Message);
        }
        else if (change.Property == IconKeyProperty)
        {
            _iconBadge.IconKey = IconKey;
            _iconBadge.IsVisible = !string.IsNullOrWhiteSpace(IconKey);
            UpdateTitleContent();
        }
        else if (change.Property == IntentProperty)
        {
            RefreshIntentVisualState();
        }
        else if (change.Property == ConfirmTextProperty)
        {
            _confirmButton.Text = ConfirmText;
        }
        else if (change.Property == CancelTextProperty)
        {
            _cancelButton.Text = CancelText;
        }
    }

    private void UpdateTitleContent()
    {
        // Null or whitespace titles become empty text. For example, a Title of "  " gives "", the
        // block is hidden, and the icon badge alone fills the header.
        var text = string.IsNullOrWhiteSpace(Title) ? string.Empty : Title!;

        _titleBlock.Text = text;
        _titleBlock.IsVisible = !string.IsNullOrWhiteSpace(text);
    }

    private void RefreshIntentVisualState()
    {
        // For example, "danger" gives true and the Danger variant, while "Warning" gives false and
        // Accent.
        var isDanger = string.Equals(Intent, "Danger", StringComparison.OrdinalIgnoreCase);

        // The class is set on both the dialog and the badge so styles can recolour them together.
        Classes.Set("intent-danger", isDanger);
        _iconBadge.Classes.Set("danger", isDanger);
        _confirmButton.Variant = isDanger ? "Danger" : "Accent";
    }

    private void OnConfirmClick(object? sender, RoutedEventArgs e)
    {
        // The command runs only when it is set and CanExecute(null) returns true. Confirmed is
        // raised and the dialog hides whether or not the command ran.
        if (ConfirmCommand?.CanExecute(null) == true)
        {
            ConfirmCommand.Execute(null);
        }

        Confirmed?.Invoke(this, EventArgs.Empty);
        Hide();
    }

    private void OnCancelClick(object? sender, EventArgs e)
    {
        // This follows the same order as confirming: command, then the Cancelled event, then
        // hiding.
        if (CancelCommand?.CanExecute(null) == true)
        {
            CancelCommand.Execute(null);
        }

        Cancelled?.Invoke(this, EventArgs.Empty);
        Hide();
    }
}
