using System.Windows.Input;
using Avalonia;
using Avalonia.Controls.Primitives;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioRibbonTopBar : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(Title));

    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(Subtitle));

    public static readonly StyledProperty<object?> LeftContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(LeftContent));

    public static readonly StyledProperty<object?> QuickAccessContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(QuickAccessContent));

    public static readonly StyledProperty<object?> CenterContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(CenterContent));

    public static readonly StyledProperty<object?> RightContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(RightContent));

    public static readonly StyledProperty<bool> ShowAppLauncherProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowAppLauncher), true);

    public static readonly StyledProperty<bool> ShowSearchBoxProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowSearchBox), true);

    public static readonly StyledProperty<string?> SearchPlaceholderProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(SearchPlaceholder), "Buscar");

    public static readonly StyledProperty<string?> ShareTextProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(ShareText), "Compartir");

    public static readonly StyledProperty<bool> ShowShareButtonProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowShareButton), true);

    public static readonly StyledProperty<bool> ShowSettingsButtonProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowSettingsButton), true);

    public static readonly StyledProperty<bool> ShowUserButtonProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowUserButton), true);

    /// <summary>
    /// Controla si el boton de cerrar se muestra en el top bar.
    /// </summary>
    public static readonly StyledProperty<bool> ShowCloseButtonProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowCloseButton), true);

    public static readonly StyledProperty<string?> CloseTextProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(CloseText), "Cerrar");

    public static readonly StyledProperty<bool> ShowMenuButtonProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowMenuButton), true);

    public static readonly StyledProperty<bool> ShowBottomBorderProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowBottomBorder), false);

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

    public object? LeftContent
    {
        get => GetValue(LeftContentProperty);
        set => SetValue(LeftContentProperty, value);
    }

    public object? QuickAccessContent
    {
        get => GetValue(QuickAccessContentProperty);
        set => SetValue(QuickAccessContentProperty, value);
    }

    public object? CenterContent
    {
        get => GetValue(CenterContentProperty);
        set => SetValue(CenterContentProperty, value);
    }

    public object? RightContent
    {
        get => GetValue(RightContentProperty);
        set => SetValue(RightContentProperty, value);
    }

    public bool ShowAppLauncher
    {
        get => GetValue(ShowAppLauncherProperty);
        set => SetValue(ShowAppLauncherProperty, value);
    }

    public bool ShowSearchBox
    {
        get => GetValue(ShowSearchBoxProperty);
        set => SetValue(ShowSearchBoxProperty, value);
    }

    public string? SearchPlaceholder
    {
        get => GetValue(SearchPlaceholderProperty);
        set => SetValue(SearchPlaceholderProperty, value);
    }

    public string? ShareText
    {
        get => GetValue(ShareTextProperty);
        set => SetValue(ShareTextProperty, value);
    }

    public bool ShowShareButton
    {
        get => GetValue(ShowShareButtonProperty);
        set => SetValue(ShowShareButtonProperty, value);
    }

    public bool ShowSettingsButton
    {
        get => GetValue(ShowSettingsButtonProperty);
        set => SetValue(ShowSettingsButtonProperty, value);
    }

    public bool ShowUserButton
    {
        get => GetValue(ShowUserButtonProperty);
        set => SetValue(ShowUserButtonProperty, value);
    }

    public bool ShowCloseButton
    {
        get => GetValue(ShowCloseButtonProperty);
        set => SetValue(ShowCloseButtonProperty, value);
    }

    public string? CloseText
    {
        get => GetValue(CloseTextProperty);
        set => SetValue(CloseTextProperty, value);
    }

    public bool ShowMenuButton
    {
        get => GetValue(ShowMenuButtonProperty);
        set => SetValue(ShowMenuButtonProperty, value);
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

    public PeldevioRibbonTopBar()
    {
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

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
