/*
 * A split button built entirely in code: a primary action button, a one-pixel divider and a
 * 32-wide chevron button sit in a bordered grid, and a light-dismiss popup is anchored below them.
 * The popup shows either FlyoutContent or a list built from MenuItems. Variant, Appearance, Intent
 * and Size are reduced to lowercase tokens and written as style classes on each visual part.
 * OnPropertyChanged sends each change to a small Update method. UpdateOpenState keeps IsOpen,
 * IsFlyoutOpen and the popup in step, and _isSyncingOpenState stops those writes from re-entering
 * it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioSplitButton : ContentControl
{
    /// <summary>
    /// Styles and the control theme are looked up as for a plain ContentControl, so its default
    /// template presents the tree that the constructor assigns to Content.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(ContentControl);

    /// <summary>
    /// Used only when Appearance is null or whitespace; NormalizeAppearance maps the default
    /// "Accent" to the "primary" token.
    /// </summary>
    public static readonly StyledProperty<string> VariantProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string>(nameof(Variant), "Accent");

    /// <summary>
    /// Validation runs only in the CLR setter. Values arriving through bindings, styles or SetValue
    /// are stored as given, and NormalizeAppearance maps unknown ones to "primary".
    /// </summary>
    public static readonly StyledProperty<string?> AppearanceProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string?>(nameof(Appearance));

    public static readonly StyledProperty<string?> IntentProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string?>(nameof(Intent), "Neutral");

    public static readonly StyledProperty<string?> SizeProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string?>(nameof(Size), "Medium");

    public static readonly StyledProperty<string?> TextProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string?>(nameof(Text));

    public static readonly StyledProperty<string?> IconProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string?>(nameof(Icon));

    public static readonly StyledProperty<string?> IconKeyProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, string?>(nameof(IconKey));

    /// <summary>
    /// AddOwner reuses Button's registered Command property, so it takes the same metadata as
    /// Button.Command.
    /// </summary>
    public static readonly StyledProperty<ICommand?> CommandProperty =
        Button.CommandProperty.AddOwner<PeldevioSplitButton>();

    public static readonly StyledProperty<object?> CommandParameterProperty =
        Button.CommandParameterProperty.AddOwner<PeldevioSplitButton>();

    public static readonly StyledProperty<bool> IsBusyProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, bool>(nameof(IsBusy));

    public static readonly StyledProperty<object?> FlyoutContentProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, object?>(nameof(FlyoutContent));

    public static readonly StyledProperty<bool> IsFlyoutOpenProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, bool>(nameof(IsFlyoutOpen));

    /// <summary>
    /// IsOpen and IsFlyoutOpen are kept equal by UpdateOpenState; a change to either one drives
    /// both and the popup.
    /// </summary>
    public static readonly StyledProperty<bool> IsOpenProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, bool>(nameof(IsOpen));

    public static readonly StyledProperty<bool> FullWidthProperty =
        AvaloniaProperty.Register<PeldevioSplitButton, bool>(nameof(FullWidth));

    /// <summary>
    /// Compared case-insensitively by the Validate methods. "Ghost" and "Danger" pass here, but the
    /// Normalize methods later fold them into "subtle" and "destructive".
    /// </summary>
    private static readonly AvaloniaList<string> ValidAppearances = ["Primary", "Secondary", "Subtle", "Ghost", "Outline"];
    private static readonly AvaloniaList<string> ValidIntents = ["Neutral", "Destructive", "Danger"];
    private static readonly AvaloniaList<string> ValidSizes = ["Small", "Medium", "Large"];

    private readonly Button _primaryActionButton;
    private readonly Button _menuActionButton;
    private readonly Border _rootBorder;
    private readonly Border _divider;
    private readonly Grid _layoutGrid;
    private readonly Grid _rootGrid;
    private readonly Popup _popup;
    private readonly Border _menuSurface;
    private readonly ContentControl _menuContentHost;
    /// <summary>
    /// True only while UpdateOpenState writes the three open flags, so OnPropertyChanged and
    /// OnPopupPropertyChanged ignore the echoes of those writes.
    /// </summary>
    private bool _isSyncingOpenState;
    /// <summary>
    /// Set while a background rebuild of the menu is posted, so a burst of collection changes
    /// schedules only one rebuild.
    /// </summary>
    private bool _menuUpdateQueued;

    public PeldevioSplitButton()
    {
        _primaryActionButton = new Button
        {
            Classes = { "peldevio-split-button-primary-action" },
            BorderThickness = new Thickness(0),
            HorizontalContentAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
            VerticalContentAlignment = global::Avalonia.Layout.VerticalAlignment.Center
        };
        _primaryActionButton.Click += OnPrimaryActionClick;

        // Its width of 32 matches the fixed third column of _layoutGrid.
        _menuActionButton = new Button
        {
            Classes = { "peldevio-split-button-menu-action" },
            Width = 32,
            BorderThickness = new Thickness(0),
            HorizontalContentAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
            VerticalContentAlignment = global::Avalonia.Layout.VerticalAlignment.Center
        };
        _menuActionButton.Content = CreateChevron();
        _menuActionButton.Click += OnMenuActionClick;

        _divider = new Border
        {
            Classes = { "peldevio-split-button-divider" },
            Width = 1,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Stretch
        };

        // The columns hold the primary button (Auto), the one-pixel divider and the 32-wide
        // chevron. UpdateWidthMode swaps Auto for a star column when FullWidth is on.
        _layoutGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,1,32"),
            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left
        };
        Grid.SetColumn(_primaryActionButton, 0);
        Grid.SetColumn(_divider, 1);
        Grid.SetColumn(_menuActionButton, 2);
        _layoutGrid.Children.Add(_primaryActionButton);
        _layoutGrid.Children.Add(_divider);
        _layoutGrid.Children.Add(_menuActionButton);

        // The outer frame is a one-pixel border with corner radius 4 and ClipToBounds set, so the
        // buttons inside are drawn only within its bounds.
        _rootBorder = new Border
        {
            Classes = { "peldevio-split-button-root" },
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(4),
            ClipToBounds = true,
            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left,
            Child = _layoutGrid
        };

        _menuContentHost = new ContentControl();

        _menuSurface = new Border
        {
            Classes = { "peldevio-split-button-menu-surface" },
            MinWidth = 180,
            Child = _menuContentHost
        };

        // The popup is anchored under the root border's left edge with a 4-pixel gap. A
        // light-dismiss click outside closes it, and OnPopupPropertyChanged carries that close
        // back into IsOpen.
        _popup = new Popup
        {
            Placement = PlacementMode.BottomEdgeAlignedLeft,
            PlacementTarget = _rootBorder,
            IsLightDismissEnabled = true,
            Child = _menuSurface,
            VerticalOffset = 4
        };
        _popup.PropertyChanged += OnPopupPropertyChanged;

        _rootGrid = new Grid
        {
            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left
        };
        _rootGrid.Children.Add(_rootBorder);
        _rootGrid.Children.Add(_popup);

        Content = _rootGrid;

        // Hooked on the control itself, so key presses bubbling up from either inner button reach
        // the handler.
        KeyDown += OnSplitButtonKeyDown;

        // Collection changes are coalesced by QueueMenuContentUpdate rather than rebuilding the
        // menu on every add or remove.
        MenuItems.CollectionChanged += (_, _) => QueueMenuContentUpdate();
        // OnPropertyChanged does not run for default values, so each state is applied once here.
        // The final call runs before any handler can be attached, so its events reach no
        // subscriber.
        RefreshVisualState();
        UpdateWidthMode();
        UpdateEnabled();
        UpdateContent();
        UpdateMenuContent();
        UpdateOpenState(IsOpen || IsFlyoutOpen);
    }

    public string Variant
    {
        get => GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    public string? Appearance
    {
        get => GetValue(AppearanceProperty);
        set => SetValue(AppearanceProperty, ValidateAppearance(value));
    }

    public string? Intent
    {
        get => GetValue(IntentProperty);
        set => SetValue(IntentProperty, ValidateIntent(value));
    }

    public string? Size
    {
        get => GetValue(SizeProperty);
        set => SetValue(SizeProperty, ValidateSize(value));
    }

    public string? Text
    {
        get => GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string? IconKey
    {
        get => GetValue(IconKeyProperty);
        set => SetValue(IconKeyProperty, value);
    }

    public ICommand? Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public bool IsBusy
    {
        get => GetValue(IsBusyProperty);
        set => SetValue(IsBusyProperty, value);
    }

    /// <summary>
    /// A get-only list; callers edit its contents, and the CollectionChanged hook in the
    /// constructor keeps the menu in step.
    /// </summary>
    public AvaloniaList<PeldevioSplitButtonMenuItem> MenuItems { get; } = new();

    public object? FlyoutContent
    {
        get => GetValue(FlyoutContentProperty);
        set => SetValue(FlyoutContentProperty, value);
    }

    public bool IsFlyoutOpen
    {
        get => GetValue(IsFlyoutOpenProperty);
        set => SetValue(IsFlyoutOpenProperty, value);
    }

    public bool IsOpen
    {
        get => GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public bool FullWidth
    {
        get => GetValue(FullWidthProperty);
        set => SetValue(FullWidthProperty, value);
    }

    /// <summary>
    /// Only an explicit false blocks the primary action; a null delegate or a true result lets the
    /// click proceed.
    /// </summary>
    public Func<object?, bool>? AuthorizationCheck { get; set; }

    /// <summary>
    /// Raised after every primary click that passes AuthorizationCheck, even when Command is null
    /// or cannot execute.
    /// </summary>
    public event EventHandler? ActionClicked;

    public event EventHandler? MenuOpening;

    public event EventHandler? MenuOpened;

    public event EventHandler? MenuClosed;

    public event EventHandler<PeldevioSplitButtonMenuItem>? ItemClicked;

    /// <summary>
    /// Raised together with MenuOpened on every open.
    /// </summary>
    public event EventHandler? DropDownOpened;

    /// <summary>
    /// Sends each watched property to the Update methods that depend on it. Every rebuild replaces
    /// the primary content with fresh elements.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == VariantProperty ||
            change.Property == AppearanceProperty ||
            change.Property == IntentProperty ||
            change.Property == SizeProperty)
        {
            // RefreshVisualState also recomputes the icon-only class, and UpdateContent rebuilds
            // the primary content.
            RefreshVisualState();
            UpdateContent();
        }
        else if (change.Property == FullWidthProperty)
        {
            UpdateWidthMode();
        }
        else if (change.Property == TextProperty ||
                 change.Property == IconProperty ||
                 change.Property == IconKeyProperty ||
                 change.Property == IsBusyProperty)
        {
            // Busy state and label changes affect both the content (busy marker, icon, text) and
            // whether the buttons are enabled.
            UpdateIconOnlyState();
            UpdateContent();
            UpdateEnabled();
        }
        else if (change.Property == IsEnabledProperty)
        {
            UpdateEnabled();
        }
        else if (change.Property == FlyoutContentProperty)
        {
            UpdateMenuContent();
        }
        else if (change.Property == IsOpenProperty || change.Property == IsFlyoutOpenProperty)
        {
            // Skips the echo when UpdateOpenState itself wrote IsOpen or IsFlyoutOpen.
            if (!_isSyncingOpenState)
            {
                // An outside change to either open property is copied to the other property and to
                // the popup.
                UpdateOpenState(change.GetNewValue<bool>());
            }
        }
    }

    /// <summary>
    /// Trims the value and keeps its casing if it is known. Null stays null, whitespace becomes an
    /// empty string and so falls back to Variant, and anything unknown becomes "Primary". For
    /// example " ghost " gives "ghost" and "Bold" gives "Primary".
    /// </summary>
    private static string? ValidateAppearance(string? value)
    {
        var appearance = value?.Trim();
        return string.IsNullOrEmpty(appearance) || ValidAppearances.Contains(appearance, StringComparer.OrdinalIgnoreCase) ? appearance : "Primary";
    }

    /// <summary>
    /// Null and unknown values become "Neutral"; " danger" is trimmed to "danger" and kept.
    /// </summary>
    private static string? ValidateIntent(string? value)
    {
        var intent = value?.Trim() ?? "Neutral";
        return ValidIntents.Contains(intent, StringComparer.OrdinalIgnoreCase) ? intent : "Neutral";
    }

    /// <summary>
    /// Null and unknown values become "Medium"; "LARGE" is kept as given, and NormalizeSize
    /// lowercases it later.
    /// </summary>
    private static string? ValidateSize(string? value)
    {
        var size = value?.Trim() ?? "Medium";
        return ValidSizes.Contains(size, StringComparer.OrdinalIgnoreCase) ? size : "Medium";
    }

    /// <summary>
    /// Applies the same class set to all four visual parts so one style rule can colour the border,
    /// both buttons and the divider together.
    /// </summary>
    private void RefreshVisualState()
    {
        var appearance = NormalizeAppearance(Appearance, Variant);
        var intent = NormalizeIntent(Intent);
        var size = NormalizeSize(Size);

        SetStateClasses(_rootBorder.Classes, appearance, intent, size);
        SetStateClasses(_primaryActionButton.Classes, appearance, intent, size);
        SetStateClasses(_menuActionButton.Classes, appearance, intent, size);
        SetStateClasses(_divider.Classes, appearance, intent, size);
        UpdateIconOnlyState();
    }

    /// <summary>
    /// In full-width mode the control and every wrapper stretch, and the primary column becomes
    /// star-sized to take all width left after the 1 and 32 columns. Otherwise each part hugs its
    /// content at the left.
    /// </summary>
    private void UpdateWidthMode()
    {
        if (FullWidth)
        {
            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
            _rootGrid.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
            _rootBorder.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
            _layoutGrid.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
            _layoutGrid.ColumnDefinitions = new ColumnDefinitions("*,1,32");
            _primaryActionButton.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
            return;
        }

        HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
        _rootGrid.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
        _rootBorder.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
        _layoutGrid.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
        _layoutGrid.ColumnDefinitions = new ColumnDefinitions("Auto,1,32");
        _primaryActionButton.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
    }

    /// <summary>
    /// The Normalize methods always return one of the tokens tested here, so exactly one class is
    /// set in each group. There is no ghost or danger class because those values arrive already
    /// folded.
    /// </summary>
    private static void SetStateClasses(Classes classes, string appearance, string intent, string size)
    {
        classes.Set("appearance-primary", appearance == "primary");
        classes.Set("appearance-secondary", appearance == "secondary");
        classes.Set("appearance-subtle", appearance == "subtle");
        classes.Set("appearance-outline", appearance == "outline");
        classes.Set("intent-neutral", intent == "neutral");
        classes.Set("intent-destructive", intent == "destructive");
        classes.Set("size-sm", size == "small");
        classes.Set("size-md", size == "medium");
        classes.Set("size-lg", size == "large");
    }

    /// <summary>
    /// A busy control disables both halves, so the menu cannot open while busy either.
    /// </summary>
    private void UpdateEnabled()
    {
        var isEnabled = IsEnabled && !IsBusy;
        _primaryActionButton.IsEnabled = isEnabled;
        _menuActionButton.IsEnabled = isEnabled;
    }

    private void UpdateIconOnlyState()
    {
        // Icon-only means the text is blank and an icon name is given, whether or not that name
        // resolves to a glyph.
        var isIconOnly = string.IsNullOrWhiteSpace(Text) && (!string.IsNullOrWhiteSpace(Icon) || !string.IsNullOrWhiteSpace(IconKey));
        _primaryActionButton.Classes.Set("icon-only", isIconOnly);
    }

    private void UpdateContent()
    {
        _primaryActionButton.Content = BuildPrimaryContent();
    }

    /// <summary>
    /// Builds a new panel on every call. While busy, a bold "..." marker replaces the icon.
    /// </summary>
    private object BuildPrimaryContent()
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6,
            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center
        };

        // Icon wins whenever it is non-null. If Icon is an empty string, IconKey is ignored and no
        // icon is shown.
        var iconKey = Icon ?? IconKey;
        if (IsBusy)
        {
            panel.Children.Add(CreateGlyph("...", 14));
        }
        else if (!string.IsNullOrWhiteSpace(iconKey) && FluentIconGlyphs.TryResolve(iconKey!, out var glyph))
        {
            panel.Children.Add(CreateGlyph(glyph, 16));
        }

        if (!string.IsNullOrWhiteSpace(Text))
        {
            // The text's Foreground is bound to the primary button's Foreground, so colour changes
            // from button styles reach the label.
            panel.Children.Add(new TextBlock
            {
                Text = Text,
                FontSize = 14,
                FontWeight = FontWeight.Medium,
                VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
                [!TextBlock.ForegroundProperty] = _primaryActionButton[!TemplatedControl.ForegroundProperty]
            });
        }

        return panel;
    }

    /// <summary>
    /// If "ChevronDown" does not resolve, the letter "v" is shown, still in the icon font family.
    /// </summary>
    private TextBlock CreateChevron()
    {
        var chevronResolved = FluentIconGlyphs.TryResolve("ChevronDown", out var glyph);
        return new TextBlock
        {
            Text = chevronResolved ? glyph : "v",
            FontFamily = FluentIconGlyphs.FontFamily,
            FontSize = 12,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
            [!TextBlock.ForegroundProperty] = _menuActionButton[!TemplatedControl.ForegroundProperty]
        };
    }

    /// <summary>
    /// The busy marker "..." is drawn bold in the default font; every other glyph uses the icon
    /// font at normal weight.
    /// </summary>
    private TextBlock CreateGlyph(string glyph, double size)
    {
        return new TextBlock
        {
            Text = glyph,
            FontFamily = glyph == "..." ? FontFamily.Default : FluentIconGlyphs.FontFamily,
            FontSize = size,
            FontWeight = glyph == "..." ? FontWeight.Bold : FontWeight.Normal,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
            [!TextBlock.ForegroundProperty] = _primaryActionButton[!TemplatedControl.ForegroundProperty]
        };
    }

    /// <summary>
    /// For example, adding five items in a row raises five CollectionChanged events but posts one
    /// background rebuild. The flag is cleared before the rebuild, so changes made after that point
    /// queue another.
    /// </summary>
    private void QueueMenuContentUpdate()
    {
        if (_menuUpdateQueued)
        {
            return;
        }

        _menuUpdateQueued = true;
        Dispatcher.UIThread.Post(() =>
        {
            _menuUpdateQueued = false;
            UpdateMenuContent();
        }, DispatcherPriority.Background);
    }

    /// <summary>
    /// A non-null FlyoutContent replaces the generated list entirely. When it is set back to null,
    /// the list is rebuilt from MenuItems.
    /// </summary>
    private void UpdateMenuContent()
    {
        if (FlyoutContent is not null)
        {
            _menuContentHost.Content = FlyoutContent;
            return;
        }

        var menuContent = new StackPanel
        {
            Spacing = 2
        };

        foreach (var item in MenuItems)
        {
            // Separators become one-pixel rules with inset margins and take no click handling.
            if (item.IsSeparator)
            {
                menuContent.Children.Add(new Border
                {
                    Classes = { "peldevio-split-button-menu-separator" },
                    Height = 1,
                    Margin = new Thickness(6, 4)
                });
                continue;
            }

            // The item's command runs through the Button itself, while the Click handler raises
            // ItemClicked and closes the menu, so a click does both.
            var button = new Button
            {
                Classes = { "peldevio-split-button-menu-item" },
                HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch,
                HorizontalContentAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch,
                Content = BuildMenuItemContent(item),
                Command = item.Command,
                CommandParameter = item.CommandParameter,
                IsEnabled = item.IsEnabled
            };
            // Each handler captures its own loop item, because a foreach variable is scoped to
            // each iteration.
            button.Click += (_, _) => OnMenuItemClick(item);
            menuContent.Children.Add(button);
        }

        _menuContentHost.Content = menuContent;
    }

    private object BuildMenuItemContent(PeldevioSplitButtonMenuItem item)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 10,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center
        };

        // A checkmark, when shown, comes before the item's own icon.
        if (item.IsChecked && FluentIconGlyphs.TryResolve("Checkmark", out var check))
        {
            panel.Children.Add(CreateMenuGlyph(check));
        }

        if (!string.IsNullOrWhiteSpace(item.Icon) && FluentIconGlyphs.TryResolve(item.Icon!, out var icon))
        {
            panel.Children.Add(CreateMenuGlyph(icon));
        }

        panel.Children.Add(new TextBlock
        {
            Text = item.Header ?? string.Empty,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center
        });

        // When shortcut text is present, it is docked right and listed first. The DockPanel's last
        // child then fills the remaining space, so the header panel takes the rest of the row.
        return string.IsNullOrWhiteSpace(item.ShortcutText) ? panel : new DockPanel
        {
            Children =
            {
                new TextBlock
                {
                    Text = item.ShortcutText,
                    Opacity = 0.7,
                    Margin = new Thickness(24, 0, 0, 0),
                    VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
                    [DockPanel.DockProperty] = Dock.Right
                },
                panel
            }
        };
    }

    /// <summary>
    /// Menu glyphs use the icon font at size 16 and inherit their colour from the menu item.
    /// </summary>
    private static TextBlock CreateMenuGlyph(string glyph)
    {
        return new TextBlock
        {
            Text = glyph,
            FontFamily = FluentIconGlyphs.FontFamily,
            FontSize = 16,
            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center
        };
    }

    /// <summary>
    /// Checks authorisation first, then runs Command only if CanExecute is true, and raises
    /// ActionClicked in either case.
    /// </summary>
    private void OnPrimaryActionClick(object? sender, RoutedEventArgs e)
    {
        if (AuthorizationCheck?.Invoke(CommandParameter) is false)
        {
            return;
        }

        if (Command?.CanExecute(CommandParameter) == true)
        {
            Command.Execute(CommandParameter);
        }

        ActionClicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Toggles the menu. Marking the event handled stops the click from bubbling further.
    /// </summary>
    private void OnMenuActionClick(object? sender, RoutedEventArgs e)
    {
        SetOpen(!IsOpen);
        e.Handled = true;
    }

    private void OnMenuItemClick(PeldevioSplitButtonMenuItem item)
    {
        ItemClicked?.Invoke(this, item);
        SetOpen(false);
    }

    /// <summary>
    /// Escape closes the menu only when it is open. Down opens it when Alt is held or keyboard
    /// focus is inside either half.
    /// </summary>
    private void OnSplitButtonKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape && IsOpen)
        {
            SetOpen(false);
            e.Handled = true;
            return;
        }

        if (e.Key == Key.Down &&
            (e.KeyModifiers.HasFlag(KeyModifiers.Alt) || _menuActionButton.IsKeyboardFocusWithin || _primaryActionButton.IsKeyboardFocusWithin))
        {
            SetOpen(true);
            e.Handled = true;
        }
    }

    /// <summary>
    /// MenuOpening is raised only on opens that go through here: the chevron, the keyboard and menu
    /// items. It is not raised when IsOpen is set from outside.
    /// </summary>
    private void SetOpen(bool isOpen)
    {
        if (isOpen)
        {
            MenuOpening?.Invoke(this, EventArgs.Empty);
        }

        UpdateOpenState(isOpen);
    }

    /// <summary>
    /// The guard wraps the three writes so their change notifications do not call back into this
    /// method. Events are raised on every call without comparing against the previous state.
    /// </summary>
    private void UpdateOpenState(bool isOpen)
    {
        _isSyncingOpenState = true;
        IsOpen = isOpen;
        IsFlyoutOpen = isOpen;
        _popup.IsOpen = isOpen;
        _isSyncingOpenState = false;
        _menuActionButton.Classes.Set("is-open", isOpen);
        _rootBorder.Classes.Set("is-open", isOpen);

        if (isOpen)
        {
            DropDownOpened?.Invoke(this, EventArgs.Empty);
            MenuOpened?.Invoke(this, EventArgs.Empty);
        }
        else
        {
            MenuClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Handles popup closes that the control did not start, such as a light dismiss, and copies
    /// them into IsOpen and IsFlyoutOpen.
    /// </summary>
    private void OnPopupPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs change)
    {
        if (_isSyncingOpenState || change.Property != Popup.IsOpenProperty)
        {
            return;
        }

        UpdateOpenState(_popup.IsOpen);
    }

    /// <summary>
    /// A non-blank Appearance takes precedence over Variant. For example, a null Appearance with
    /// Variant "Accent" gives "primary", "Ghost" gives "subtle", and an unknown or null value gives
    /// "primary".
    /// </summary>
    private static string NormalizeAppearance(string? appearance, string? variant)
    {
        var normalized = (!string.IsNullOrWhiteSpace(appearance) ? appearance : variant)?.Trim().ToLowerInvariant();
        return normalized switch
        {
            "accent" or "primary" => "primary",
            "secondary" => "secondary",
            "subtle" or "ghost" => "subtle",
            "outline" => "outline",
            _ => "primary"
        };
    }

    /// <summary>
    /// "Danger" and "destructive" in any case both give "destructive"; every other value, null
    /// included, gives "neutral".
    /// </summary>
    private static string NormalizeIntent(string? value)
    {
        var normalized = value?.Trim().ToLowerInvariant();
        return normalized is "destructive" or "danger" ? "destructive" : "neutral";
    }

    /// <summary>
    /// Only "small" and "large" (after trimming and lowercasing) are kept; null and anything else
    /// give "medium".
    /// </summary>
    private static string NormalizeSize(string? value)
    {
        return value?.Trim().ToLowerInvariant() switch
        {
            "small" => "small",
            "large" => "large",
            _ => "medium"
        };
    }
}
