/*
 * Adds the top bar's visibility flags and click commands, and mirrors their state into style
 * classes that template selectors can match. Several Show* properties are aliases that hand back
 * properties declared elsewhere in the class, so setting either name changes the same value. The
 * constructor seeds every class through RefreshState, and OnPropertyChanged then updates only the
 * class for the property that changed. When the template is applied, named parts are looked up and
 * each click raises a routed event, then runs the matching command if it can execute.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioRibbonTopBar : TemplatedControl
{
    /// <summary>
    /// Returns the existing ShowLauncherProperty rather than registering a new one, so the equality
    /// checks in OnPropertyChanged match changes made under either name.
    /// </summary>
    public static StyledProperty<bool> ShowAppLauncherProperty => ShowLauncherProperty;

    public static StyledProperty<bool> ShowSearchBoxProperty => ShowSearchControlProperty;

    public static StyledProperty<bool> ShowShareButtonProperty => ShowShareProperty;

    public static StyledProperty<bool> ShowSettingsButtonProperty => ShowSettingsProperty;

    public static StyledProperty<bool> ShowUserButtonProperty => ShowUserProperty;

    /// <summary>
    /// Controla si el boton de cerrar se muestra en el top bar.
    /// </summary>
    public static readonly StyledProperty<bool> ShowCloseButtonProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowCloseButton), true);

    /// <summary>
    /// The menu button is an alias of ShowBack, and its click raises BackRequestedEvent in
    /// OnApplyTemplate, so "menu" and "back" are the same button.
    /// </summary>
    public static StyledProperty<bool> ShowMenuButtonProperty => ShowBackProperty;

    /// <summary>
    /// Defaults to false, unlike ShowCloseButton which defaults to true, so the bottom border stays
    /// off until it is set.
    /// </summary>
    public static readonly StyledProperty<bool> ShowBottomBorderProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowBottomBorder), false);

    /// <summary>
    /// Every command is optional: when it is null, a click only raises the routed event.
    /// </summary>
    public static readonly StyledProperty<ICommand?> MenuCommandProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, ICommand?>(nameof(MenuCommand));

    public static readonly StyledProperty<ICommand?> AppLauncherCommandProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, ICommand?>(nameof(AppLauncherCommand));

    public static readonly StyledProperty<ICommand?> ShareCommandProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, ICommand?>(nameof(ShareCommand));

    public static readonly StyledProperty<ICommand?> SettingsCommandProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, ICommand?>(nameof(SettingsCommand));

    public static readonly StyledProperty<ICommand?> UserCommandProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, ICommand?>(nameof(UserCommand));

    /// <summary>
    /// Command invocado por el boton de cerrar.
    /// </summary>
    public static readonly StyledProperty<ICommand?> CloseCommandProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, ICommand?>(nameof(CloseCommand));

    /// <summary>
    /// Reads and writes ShowLauncher, so it shares that property's value and its change
    /// notifications.
    /// </summary>
    public bool ShowAppLauncher
    {
        get => ShowLauncher;
        set => ShowLauncher = value;
    }

    public bool ShowSearchBox
    {
        get => ShowSearchControl;
        set => ShowSearchControl = value;
    }

    public bool ShowShareButton
    {
        get => ShowShare;
        set => ShowShare = value;
    }

    public bool ShowSettingsButton
    {
        get => ShowSettings;
        set => ShowSettings = value;
    }

    public bool ShowUserButton
    {
        get => ShowUser;
        set => ShowUser = value;
    }

    public bool ShowCloseButton
    {
        get => GetValue(ShowCloseButtonProperty);
        set => SetValue(ShowCloseButtonProperty, value);
    }

    public bool ShowMenuButton
    {
        get => ShowBack;
        set => ShowBack = value;
    }

    public bool ShowBottomBorder
    {
        get => GetValue(ShowBottomBorderProperty);
        set => SetValue(ShowBottomBorderProperty, value);
    }

    public ICommand? MenuCommand
    {
        get => GetValue(MenuCommandProperty);
        set => SetValue(MenuCommandProperty, value);
    }

    public ICommand? AppLauncherCommand
    {
        get => GetValue(AppLauncherCommandProperty);
        set => SetValue(AppLauncherCommandProperty, value);
    }

    public ICommand? ShareCommand
    {
        get => GetValue(ShareCommandProperty);
        set => SetValue(ShareCommandProperty, value);
    }

    public ICommand? SettingsCommand
    {
        get => GetValue(SettingsCommandProperty);
        set => SetValue(SettingsCommandProperty, value);
    }

    public ICommand? UserCommand
    {
        get => GetValue(UserCommandProperty);
        set => SetValue(UserCommandProperty, value);
    }

    public ICommand? CloseCommand
    {
        get => GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    /// <summary>
    /// A property left at its default raises no change, so without this seeding "show-close" would
    /// be missing while ShowCloseButton is already true.
    /// </summary>
    public PeldevioRibbonTopBar()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Whitespace counts as empty, so a Title of "   " clears "has-title" just as null does.
        if (change.Property == TitleProperty)
        {
            Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        }
        else if (change.Property == SubtitleProperty)
        {
            Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
        }
        else if (change.Property == LeftContentProperty)
        {
            Classes.Set("has-left-content", LeftContent != null);
        }
        else if (change.Property == QuickAccessContentProperty)
        {
            Classes.Set("has-quick-access", QuickAccessContent != null);
        }
        else if (change.Property == CenterContentProperty)
        {
            Classes.Set("has-center-content", CenterContent != null);
        }
        else if (change.Property == RightContentProperty)
        {
            Classes.Set("has-right-content", RightContent != null);
        }
        else if (change.Property == ShowAppLauncherProperty)
        {
            Classes.Set("show-app-launcher", ShowAppLauncher);
        }
        else if (change.Property == ShowSearchBoxProperty)
        {
            Classes.Set("show-search-box", ShowSearchBox);
        }
        else if (change.Property == ShowShareButtonProperty)
        {
            Classes.Set("show-share", ShowShareButton);
        }
        else if (change.Property == ShowSettingsButtonProperty)
        {
            Classes.Set("show-settings", ShowSettingsButton);
        }
        else if (change.Property == ShowUserButtonProperty)
        {
            Classes.Set("show-user", ShowUserButton);
        }
        else if (change.Property == ShowCloseButtonProperty)
        {
            Classes.Set("show-close", ShowCloseButton);
        }
        else if (change.Property == ShowMenuButtonProperty)
        {
            Classes.Set("show-menu", ShowMenuButton);
        }
        else if (change.Property == ShowBottomBorderProperty)
        {
            Classes.Set("show-bottom-border", ShowBottomBorder);
        }
    }

    /// <summary>
    /// A part that the template lacks is skipped without error, so a template may leave out any of
    /// these buttons.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        HookButton(e, "PART_MenuButton", BackRequestedEvent, () => MenuCommand);
        HookButton(e, "PART_LauncherButton", LauncherRequestedEvent, () => AppLauncherCommand);
        HookButton(e, "PART_CloseButton", CloseRequestedEvent, () => CloseCommand);
        HookButton(e, "PART_SettingsButton", SettingsRequestedEvent, () => SettingsCommand);
        HookButton(e, "PART_UserButton", UserRequestedEvent, () => UserCommand);

        // Only ActionClicked is wired to share, so no other event on the split button raises
        // ShareRequestedEvent or runs ShareCommand.
        if (e.NameScope.Find<PeldevioSplitButton>("PART_ShareButton") is { } share)
            share.ActionClicked += (_, _) => Raise(ShareRequestedEvent, ShareCommand);

        // Each Text change raises SearchTextChangedEvent as a plain RoutedEventArgs that carries
        // no text, so handlers must read the text from the search box.
        if (e.NameScope.Find<PeldevioSearchBox>("PART_DefaultSearchBox") is { } search)
        {
            search.PropertyChanged += (_, c) =>
            {
                if (c.Property == PeldevioSearchBox.TextProperty)
                    RaiseEvent(new RoutedEventArgs(SearchTextChangedEvent));
            };
        }
    }

    /// <summary>
    /// The command comes in as a delegate that is read on each click, so a command set or replaced
    /// after the template was applied is still used.
    /// </summary>
    private void HookButton(TemplateAppliedEventArgs e, string name, RoutedEvent<RoutedEventArgs> routedEvent, Func<ICommand?> command)
    {
        if (e.NameScope.Find<Button>(name) is { } button)
            button.Click += (_, _) => Raise(routedEvent, command());
    }

    /// <summary>
    /// The routed event is raised first, and the command runs afterward whether or not a handler
    /// marked the event handled.
    /// </summary>
    private void Raise(RoutedEvent<RoutedEventArgs> routedEvent, ICommand? command)
    {
        RaiseEvent(new RoutedEventArgs(routedEvent));
        // Runs only when the command exists and CanExecute(null) returns true; a null command or a
        // false answer skips it without notice.
        if (command?.CanExecute(null) == true)
            command.Execute(null);
    }

    /// <summary>
    /// Uses the same class names as OnPropertyChanged, so a class renamed in one place must be
    /// renamed in the other, or the initial and later states will differ.
    /// </summary>
    private void RefreshState()
    {
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
        Classes.Set("has-left-content", LeftContent != null);
        Classes.Set("has-quick-access", QuickAccessContent != null);
        Classes.Set("has-center-content", CenterContent != null);
        Classes.Set("has-right-content", RightContent != null);
        Classes.Set("show-app-launcher", ShowAppLauncher);
        Classes.Set("show-search-box", ShowSearchBox);
        Classes.Set("show-share", ShowShareButton);
        Classes.Set("show-settings", ShowSettingsButton);
        Classes.Set("show-user", ShowUserButton);
        Classes.Set("show-close", ShowCloseButton);
        Classes.Set("show-menu", ShowMenuButton);
        Classes.Set("show-bottom-border", ShowBottomBorder);
    }
}
