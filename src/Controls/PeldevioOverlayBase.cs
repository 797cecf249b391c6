/*
 * Builds a modal overlay in code: a full-size scrim Border holds a centered card whose grid stacks
 * a header (title, subtitle, optional action, dismiss button), a scrollable body and an optional
 * footer. The control's own Content stays on that scrim; any other value assigned to Content is
 * caught in OnPropertyChanged, moved into the body presenter, and the scrim is put back through
 * SetRootContent. IsOpen drives visibility and the Opened and Closed events, while the dismiss
 * button, a press on bare scrim and Escape all clear IsOpen before raising DismissRequested. Width
 * and Height are shadowed so they size the card, and min and max sizes are copied onto the card
 * too.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioOverlayBase : ContentControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, string?>(nameof(Title));

    public static readonly StyledProperty<bool> ShowDismissProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, bool>(nameof(ShowDismiss), defaultValue: true);

    /// <summary>
    /// Two-way by default, so a binding to a view model flag is updated when the overlay closes
    /// itself through the button, the scrim or Escape.
    /// </summary>
    public static readonly StyledProperty<bool> IsOpenProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, bool>(nameof(IsOpen), defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<bool> CloseOnClickOutsideProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, bool>(nameof(CloseOnClickOutside), defaultValue: true);

    public static readonly StyledProperty<bool> CloseOnEscapeProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, bool>(nameof(CloseOnEscape), defaultValue: true);

    /// <summary>
    /// The prefix becomes a style class on the overlay itself; when it changes, RefreshClasses
    /// removes the previous class before adding the new one.
    /// </summary>
    public static readonly StyledProperty<string> ClassPrefixProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, string>(nameof(ClassPrefix), defaultValue: "peldevio-overlay");

    public static readonly StyledProperty<object?> FooterContentProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, object?>(nameof(FooterContent));

    /// <summary>
    /// Both scroll bars default to Disabled, so the body does not scroll until a caller enables
    /// one.
    /// </summary>
    public static readonly StyledProperty<ScrollBarVisibility> VerticalScrollBarVisibilityProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility),
            defaultValue: ScrollBarVisibility.Disabled);

    public static readonly StyledProperty<ScrollBarVisibility> HorizontalScrollBarVisibilityProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility),
            defaultValue: ScrollBarVisibility.Disabled);

    /// <summary>
    /// Width and Height hide the Layoutable properties with new registrations defaulting to NaN;
    /// their values reach only the card through SyncCardSize, so the overlay's own layout width and
    /// height stay unset. Example: Width = 480 gives a 480-wide card centered on the scrim.
    /// </summary>
    public static new readonly StyledProperty<double> WidthProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, double>(nameof(Width), double.NaN);

    public static new readonly StyledProperty<double> HeightProperty =
        AvaloniaProperty.Register<PeldevioOverlayBase, double>(nameof(Height), double.NaN);

    private readonly Border _backdrop;
    private readonly Border _card;
    private readonly Border _headerContainer;
    private readonly TextBlock _titleBlock;
    private readonly TextBlock _subtitleBlock;
    private readonly ContentControl _titleHost;
    private readonly ContentControl _headerActionHost;
    private readonly PeldevioIconButton _dismissButton;
    private readonly Border _bodyContainer;
    private readonly ContentPresenter _bodyPresenter;
    private readonly ScrollViewer _bodyScrollViewer;
    private readonly Border _footerSeparator;
    private readonly Border _footerContainer;
    private readonly ContentPresenter _footerPresenter;
    private readonly Grid _cardPanel;
    /// <summary>
    /// True only while SetRootContent writes Content, so OnPropertyChanged does not mistake the
    /// root for body content.
    /// </summary>
    private bool _isUpdatingContent;
    /// <summary>
    /// The last outside value assigned to Content, shown inside the body presenter.
    /// </summary>
    private object? _implicitBodyContent;
    /// <summary>
    /// The control that must stay in Content: the scrim, unless a subclass passes another control
    /// to SetRootContent.
    /// </summary>
    private Control? _rootContent;

    public event EventHandler? Opened;

    public event EventHandler? Closed;

    /// <summary>
    /// Raised only for user dismissal (button, scrim press, Escape) and after IsOpen has been
    /// cleared, so with the base OnIsOpenChanged, Closed fires first; setting IsOpen or calling
    /// Hide raises only Closed.
    /// </summary>
    public event EventHandler? DismissRequested;

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool ShowDismiss
    {
        get => GetValue(ShowDismissProperty);
        set => SetValue(ShowDismissProperty, value);
    }

    public string ClassPrefix
    {
        get => GetValue(ClassPrefixProperty);
        set => SetValue(ClassPrefixProperty, value);
    }

    public object? FooterContent
    {
        get => GetValue(FooterContentProperty);
        set => SetValue(FooterContentProperty, value);
    }

    public ScrollBarVisibility VerticalScrollBarVisibility
    {
        get => GetValue(VerticalScrollBarVisibilityProperty);
        set => SetValue(VerticalScrollBarVisibilityProperty, value);
    }

    public ScrollBarVisibility HorizontalScrollBarVisibility
    {
        get => GetValue(HorizontalScrollBarVisibilityProperty);
        set => SetValue(HorizontalScrollBarVisibilityProperty, value);
    }

    public new double Width
    {
        get => GetValue(WidthProperty);
        set => SetValue(WidthProperty, value);
    }

    public new double Height
    {
        get => GetValue(HeightProperty);
        set => SetValue(HeightProperty, value);
    }

    public bool IsOpen
    {
        get => GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public bool CloseOnClickOutside
    {
        get => GetValue(CloseOnClickOutsideProperty);
        set => SetValue(CloseOnClickOutsideProperty, value);
    }

    public bool CloseOnEscape
    {
        get => GetValue(CloseOnEscapeProperty);
        set => SetValue(CloseOnEscapeProperty, value);
    }

    protected Border OverlayCard => _card;

    protected TextBlock OverlayTitleBlock => _titleBlock;

    public PeldevioOverlayBase()
    {
        // Hidden from construction until IsOpen becomes true, matching IsOpen's false default.
        IsVisible = false;

        _titleBlock = new TextBlock
        {
            FontSize = 20,
            FontWeight = FontWeight.SemiBold,
            VerticalAlignment = VerticalAlignment.Center
        };

        _subtitleBlock = new TextBlock
        {
            FontSize = 13,
            TextWrapping = TextWrapping.Wrap,
            IsVisible = false
        };
        _subtitleBlock.Classes.Add("peldevio-drawer-subtitle");

        var titleStack = new StackPanel
        {
            Spacing = 2,
            VerticalAlignment = VerticalAlignment.Center,
            Children =
            {
                _titleBlock,
                _subtitleBlock
            }
        };

        _titleHost = new ContentControl
        {
            Content = titleStack,
            VerticalAlignment = VerticalAlignment.Center
        };

        _dismissButton = new PeldevioIconButton
        {
            IconKey = "Dismiss",
            Title = "Cerrar",
            Width = 32,
            Height = 32,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _dismissButton.Classes.Add("overlay-dismiss");
        _dismissButton.Click += OnDismissClick;

        // Hidden until SetHeaderAction supplies a control.
        _headerActionHost = new ContentControl
        {
            IsVisible = false,
            VerticalAlignment = VerticalAlignment.Center
        };

        var headerActions = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center,
            Children =
            {
                _headerActionHost,
                _dismissButton,
            }
        };

        // The title column takes the remaining width and the action column sizes to its buttons,
        // keeping the actions at the right edge.
        var headerPanel = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };
        Grid.SetColumn(_titleHost, 0);
        Grid.SetColumn(headerActions, 1);
        headerPanel.Children.Add(_titleHost);
        headerPanel.Children.Add(headerActions);

        _bodyPresenter = new ContentPresenter();
        // The scroll bar properties still hold their Disabled defaults here; later values arrive
        // through RefreshState and OnPropertyChanged.
        _bodyScrollViewer = new ScrollViewer
        {
            Content = _bodyPresenter,
            VerticalScrollBarVisibility = VerticalScrollBarVisibility,
            HorizontalScrollBarVisibility = HorizontalScrollBarVisibility
        };
        _bodyContainer = new Border
        {
            Padding = new Thickness(24, 18, 24, 20),
            Child = _bodyScrollViewer
        };

        // The divider and footer start hidden and are shown, together with the footer presenter,
        // only while FooterContent is non-null.
        _footerSeparator = new Border
        {
            Height = 1,
            Opacity = 0.9,
            IsVisible = false
        };
        _footerSeparator.Classes.Add("peldevio-overlay-divider");

        _footerPresenter = new ContentPresenter
        {
            IsVisible = false
        };
        _footerContainer = new Border
        {
            Padding = new Thickness(24, 16, 24, 24),
            IsVisible = false,
            Child = _footerPresenter
        };

        _headerContainer = new Border
        {
            Padding = new Thickness(24, 28, 24, 0),
            Child = headerPanel
        };

        // The header sizes to its content, the body takes the remaining height, and the divider
        // and footer keep their natural size.
        _cardPanel = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*,Auto,Auto")
        };
        Grid.SetRow(_headerContainer, 0);
        Grid.SetRow(_bodyContainer, 1);
        Grid.SetRow(_footerSeparator, 2);
        Grid.SetRow(_footerContainer, 3);

        _cardPanel.Children.Add(_headerContainer);
        _cardPanel.Children.Add(_bodyContainer);
        _cardPanel.Children.Add(_footerSeparator);
        _cardPanel.Children.Add(_footerContainer);

        _card = new Border
        {
            CornerRadius = new CornerRadius(10),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Child = _cardPanel
        };
        _card.Classes.Add("peldevio-overlay-card");

        // The scrim stretches over the overlay's whole area; only presses landing on it directly,
        // not on the card, count as clicks outside.
        _backdrop = new Border
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Child = _card
        };
        _backdrop.Classes.Add("peldevio-overlay-scrim");
        _backdrop.PointerPressed += OnBackdropPointerPressed;

        // Escape is read from the overlay's own KeyDown, which needs it to be focusable;
        // RaiseOpened gives it focus on open.
        KeyDown += OnOverlayKeyDown;
        Focusable = true;

        // SetRootContent runs first with the update flag set so the scrim is not taken as body
        // content; BindFooter then links the footer presenter, and RefreshState applies current
        // values once, since OnPropertyChanged reacts only to later changes.
        SetRootContent(_backdrop);
        BindFooter();
        RefreshState();
    }

    /// <summary>
    /// Uses ContentControl's theme, whose template presents Content, which here is the scrim tree
    /// built above.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(ContentControl);

    /// <summary>
    /// Show and Hide only set IsOpen; visibility and events are handled in OnIsOpenChanged.
    /// </summary>
    public void Show() => IsOpen = true;

    public void Hide() => IsOpen = false;

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Null or whitespace titles hide the block, the same rule RefreshState applies at
        // construction.
        if (change.Property == TitleProperty)
        {
            _titleBlock.Text = Title;
            _titleBlock.IsVisible = !string.IsNullOrWhiteSpace(Title);
            return;
        }

        if (change.Property == ShowDismissProperty)
        {
            _dismissButton.IsVisible = ShowDismiss;
            return;
        }

        // GetOldValue supplies the class to remove: changing "peldevio-overlay" to "x" removes the
        // first class and adds "x".
        if (change.Property == ClassPrefixProperty)
        {
            RefreshClasses(change.GetOldValue<string>());
            return;
        }

        // The presenter's content already follows FooterContent through the BindFooter binding;
        // this branch only toggles the three footer parts.
        if (change.Property == FooterContentProperty)
        {
            var hasFooter = FooterContent is not null;
            _footerPresenter.IsVisible = hasFooter;
            _footerContainer.IsVisible = hasFooter;
            _footerSeparator.IsVisible = hasFooter;
            return;
        }

        if (change.Property == VerticalScrollBarVisibilityProperty)
        {
            _bodyScrollViewer.VerticalScrollBarVisibility = VerticalScrollBarVisibility;
            return;
        }

        if (change.Property == HorizontalScrollBarVisibilityProperty)
        {
            _bodyScrollViewer.HorizontalScrollBarVisibility = HorizontalScrollBarVisibility;
            return;
        }

        // A Content value other than the root came from outside, for example a child declared in
        // markup: it is stored as body content and the root is written back, which re-enters here
        // with the flag set and is ignored. Assigning null empties the body; assigning the root
        // itself does nothing.
        if (change.Property == ContentProperty && !_isUpdatingContent)
        {
            if (!ReferenceEquals(change.NewValue, _rootContent))
            {
                _implicitBodyContent = change.NewValue;
                UpdateBodyContent();
                SetRootContent(_rootContent ?? _backdrop);
                return;
            }
        }
        else if (change.Property == IsOpenProperty)
        {
            OnIsOpenChanged(IsOpen);
            return;
        }
        else if (change.Property == WidthProperty ||
                 change.Property == MinWidthProperty ||
                 change.Property == MaxWidthProperty ||
                 change.Property == HeightProperty ||
                 change.Property == MinHeightProperty ||
                 change.Property == MaxHeightProperty)
        {
            // Min and max properties are inherited ones, so they still constrain the overlay
            // itself as well as the card.
            SyncCardSize(change.Property);
        }
    }

    private void RefreshClasses(string? oldPrefix = null)
    {
        // Null on the first call from RefreshState, so nothing is removed then.
        if (oldPrefix is not null)
            Classes.Remove(oldPrefix);
        Classes.Add(ClassPrefix);
    }

    private void OnDismissClick(object? sender, RoutedEventArgs e)
    {
        IsOpen = false;
        DismissRequested?.Invoke(this, EventArgs.Empty);
    }

    private void OnBackdropPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // PointerPressed bubbles up from the card's children, but e.Source stays the element
        // actually hit, so only a press on bare scrim closes the overlay.
        if (CloseOnClickOutside && ReferenceEquals(e.Source, _backdrop))
        {
            IsOpen = false;
            DismissRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnOverlayKeyDown(object? sender, KeyEventArgs e)
    {
        // The IsOpen check keeps Escape from raising DismissRequested on a closed overlay; Handled
        // stops the key from bubbling further.
        if (CloseOnEscape && e.Key == Key.Escape && IsOpen)
        {
            IsOpen = false;
            DismissRequested?.Invoke(this, EventArgs.Empty);
            e.Handled = true;
        }
    }

    private void SyncCardSize(AvaloniaProperty property)
    {
        // Maps the shadowed Width and Height onto the card's Layoutable properties; min and max
        // properties are copied unchanged. Example: MaxHeight = 600 sets the card's MaxHeight to
        // 600 and the body viewer's below.
        var cardProperty = property == WidthProperty ? Layoutable.WidthProperty
            : property == HeightProperty ? Layoutable.HeightProperty : property;
        _card.SetValue(cardProperty, GetValue(property));
        if (property == MaxHeightProperty)
        {
            // The body viewer gets the same cap, so it never asks for more height than the card
            // may have.
            _bodyScrollViewer.MaxHeight = MaxHeight;
        }
    }

    /// <summary>
    /// An override that skips base must set visibility and call RaiseOpened or RaiseClosed itself,
    /// as these are the only places the events are raised.
    /// </summary>
    protected virtual void OnIsOpenChanged(bool isOpen)
    {
        // Visibility is set before the events so handlers see the new state and the overlay is
        // visible when RaiseOpened focuses it.
        IsVisible = isOpen;

        if (isOpen)
        {
            RaiseOpened();
        }
        else
        {
            RaiseClosed();
        }
    }

    protected void RaiseOpened()
    {
        // Focus goes to the overlay so its KeyDown handler receives Escape; Opened handlers run
        // afterwards and may move focus into the body.
        Focus();
        Opened?.Invoke(this, EventArgs.Empty);
    }

    protected void RaiseClosed()
    {
        Closed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The root is recorded before the early return, so later outside assignments are compared
    /// against it even when Content already held it.
    /// </summary>
    protected void SetRootContent(Control rootContent)
    {
        _rootContent = rootContent;

        if (ReferenceEquals(Content, rootContent))
        {
            return;
        }

        // The flag brackets the write so OnPropertyChanged lets this change through.
        _isUpdatingContent = true;
        Content = rootContent;
        _isUpdatingContent = false;
    }

    /// <summary>
    /// Removes the card only if the scrim still holds it, so a second call does nothing.
    /// </summary>
    protected void DetachOverlayCard()
    {
        if (ReferenceEquals(_backdrop.Child, _card))
        {
            _backdrop.Child = null;
        }
    }

    /// <summary>
    /// Replaces the stack holding the title and subtitle blocks; this class keeps no reference to
    /// put it back, so Title and SetHeaderSubtitle no longer show afterwards. Null leaves the title
    /// area empty.
    /// </summary>
    protected void SetHeaderContent(Control? headerContent)
    {
        _titleHost.Content = headerContent;
    }

    /// <summary>
    /// Null or whitespace text hides the subtitle block.
    /// </summary>
    protected void SetHeaderSubtitle(string? subtitle)
    {
        _subtitleBlock.Text = subtitle;
        _subtitleBlock.IsVisible = !string.IsNullOrWhiteSpace(subtitle);
    }

    /// <summary>
    /// Null hides the action slot.
    /// </summary>
    protected void SetHeaderAction(Control? action)
    {
        _headerActionHost.Content = action;
        _headerActionHost.IsVisible = action is not null;
    }

    private void UpdateBodyContent()
    {
        _bodyPresenter.Content = _implicitBodyContent;
    }

    private void RefreshState()
    {
        RefreshClasses();
        _titleBlock.Text = Title;
        _titleBlock.IsVisible = !string.IsNullOrWhiteSpace(Title);
        // LineHeight is set only here, once during construction.
        _titleBlock.LineHeight = 28;
        _dismissButton.IsVisible = ShowDismiss;
        UpdateBodyContent();
        _bodyScrollViewer.VerticalScrollBarVisibility = VerticalScrollBarVisibility;
        _bodyScrollViewer.HorizontalScrollBarVisibility = HorizontalScrollBarVisibility;

        var hasFooter = FooterContent is not null;
        _footerPresenter.IsVisible = hasFooter;
        _footerContainer.IsVisible = hasFooter;
        _footerSeparator.IsVisible = hasFooter;
    }

    private void BindFooter()
    {
        // The binding keeps the presenter's content following FooterContent; visibility is handled
        // separately in OnPropertyChanged and RefreshState.
        _footerPresenter.Bind(ContentPresenter.ContentProperty,
            this.GetObservable(FooterContentProperty));
    }
}
