using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls;

// ═══════════════════════════════════════════════════════════════════════════════
// PeldevioRibbonTopBar — Toolbar horizontal de Ribbon para ventanas Aleph.
//
// Layout:
//  [← MenuButton] [Launcher › Title] [Subtitle?]  ←→  [QuickAccess?] [Search?] [Right?]
//
// Soporta dos modos:
//  - Default: botones estándar (← menú, ⊞ launcher) + campo libre de título
//  - Extensible: LeftContent / CenterContent / RightContent para slots custom
// ═══════════════════════════════════════════════════════════════════════════════

public partial class PeldevioRibbonTopBar : TemplatedControl
{
    /// <summary>Contenido izquierdo personalizado (reemplaza botones default de ← y ⊞)</summary>
    public static readonly StyledProperty<object?> LeftContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(LeftContent));

    /// <summary>Contenido personalizado acoplado a la derecha del resumen</summary>
    public static readonly StyledProperty<object?> QuickAccessContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(QuickAccessContent));

    /// <summary>Contenido personalizado adosado al lado derecho del buscador central</summary>
    public static readonly StyledProperty<object?> CenterContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(CenterContent));

    /// <summary>Contenido derecho adicional insertado antes de los botones nativos</summary>
    public static readonly StyledProperty<object?> RightContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(RightContent));

    public static readonly StyledProperty<object?> IndicatorContentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(IndicatorContent));

    /// <summary>Texto del launcher (ej: "Matrix", "Sendero")</summary>
    public static readonly StyledProperty<string> TitleProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string>(nameof(Title), defaultValue: "");

    /// <summary>Subtítulo debajo del título</summary>
    public static readonly StyledProperty<string?> SubtitleProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(Subtitle));

    /// <summary>Texto visible del píldor compacto en layouts delegados por página.</summary>
    public static readonly StyledProperty<string> BreadcrumbTextProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string>(nameof(BreadcrumbText), defaultValue: "");

    /// <summary>Ruta del breadcrumb usada para navegación padre desde aliases compactos.</summary>
    public static readonly StyledProperty<string?> BreadcrumbPathProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(BreadcrumbPath));

    /// <summary>Alias compacto de ruta (ej: "MAT")</summary>
    public static readonly StyledProperty<string?> AliasProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(Alias));

    /// <summary>Alias de contexto actual que se vuelve navegable cuando existe.</summary>
    public static readonly StyledProperty<string?> CurrentAliasProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(CurrentAlias));

    /// <summary>Token de color academico del contexto actual.</summary>
    public static readonly StyledProperty<string?> AliasTokenProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(AliasToken));

    /// <summary>Habilita los campos libres por defecto de 250px junto al titulo.</summary>
    public static readonly StyledProperty<bool> ShowDefaultSlotsProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowDefaultSlots), defaultValue: false);

    public static readonly StyledProperty<object?> SearchControlProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, object?>(nameof(SearchControl));

    public static readonly StyledProperty<bool> ShowSearchControlProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowSearchControl), defaultValue: true);

    /// <summary>Placeholder / label del cajetín central defecto (ej: "Buscar en Matrix", "Buscar en Sendero", "Buscar")</summary>
    public static readonly StyledProperty<string?> SearchPlaceholderProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(SearchPlaceholder), "Buscar herramientas, comandos y ayuda");

    /// <summary>Mostrar botón ← que redirige al shell de Aleph</summary>
    public static readonly StyledProperty<bool> ShowBackProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowBack), defaultValue: true);

    /// <summary>Mostrar botón ⊞ de apps en Configuración</summary>
    public static readonly StyledProperty<bool> ShowLauncherProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowLauncher), defaultValue: true);

    public static readonly StyledProperty<string?> ApplicationsRouteProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(ApplicationsRoute), defaultValue: "/aplicaciones/catalogo");

    public static readonly StyledProperty<string?> BackRouteProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(BackRoute));

    public static readonly StyledProperty<string?> ApplicationMenuRouteProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(ApplicationMenuRoute), defaultValue: "menu");

    public static readonly StyledProperty<string?> LauncherNavigationHintProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(LauncherNavigationHint));

    /// <summary>Mostrar botón ↗ de compartir/exportar</summary>
    public static readonly StyledProperty<bool> ShowShareProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowShare), defaultValue: true);

    /// <summary>Mostrar botón ⚙ de configuración</summary>
    public static readonly StyledProperty<bool> ShowSettingsProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowSettings), defaultValue: true);

    /// <summary>Mostrar botón 👤 de usuario</summary>
    public static readonly StyledProperty<bool> ShowUserProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(ShowUser), defaultValue: true);

    /// <summary>Argumento JSON que el overlay global usa al navegar desde el control de usuario.</summary>
    public static readonly StyledProperty<string?> UserNavigationArgumentProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string?>(nameof(UserNavigationArgument));

    /// <summary>Modo compacto: oculta launcher y share para ahorrar espacio</summary>
    public static readonly StyledProperty<bool> IsCompactProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, bool>(nameof(IsCompact), defaultValue: false);

    /// <summary>Texto del botón de cerrar (cuando CloseRequested está bindeado)</summary>
    public static readonly StyledProperty<string> CloseTextProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string>(nameof(CloseText), defaultValue: "Cerrar");

    /// <summary>Texto del botón de compartir</summary>
    public static readonly StyledProperty<string> ShareTextProperty =
        AvaloniaProperty.Register<PeldevioRibbonTopBar, string>(nameof(ShareText), defaultValue: "Compartir");

    // ── Eventos estándar ─────────────────────────────────────────────────

    /// <summary>Se dispara al presionar ← (volver al Shell). El ViewModel decide la navegación.</summary>
    public static readonly RoutedEvent<RoutedEventArgs> BackRequestedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(BackRequested), RoutingStrategies.Bubble);

    /// <summary>Se dispara al presionar ⊞ (abrir apps).</summary>
    public static readonly RoutedEvent<RoutedEventArgs> LauncherRequestedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(LauncherRequested), RoutingStrategies.Bubble);

    /// <summary>Se dispara cuando cambia el texto del buscador central.</summary>
    public static readonly RoutedEvent<RoutedEventArgs> SearchTextChangedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(SearchTextChanged), RoutingStrategies.Bubble);

    /// <summary>Se dispara al presionar ↗ (compartir/exportar).</summary>
    public static readonly RoutedEvent<RoutedEventArgs> ShareRequestedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(ShareRequested), RoutingStrategies.Bubble);

    /// <summary>Se dispara al presionar ⚙ (configuración).</summary>
    public static readonly RoutedEvent<RoutedEventArgs> SettingsRequestedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(SettingsRequested), RoutingStrategies.Bubble);

    /// <summary>Se dispara al presionar 👤 (usuario).</summary>
    public static readonly RoutedEvent<RoutedEventArgs> UserRequestedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(UserRequested), RoutingStrategies.Bubble);

    /// <summary>Se dispara al presionar el botón de cerrar (si CloseRequested está bindeado).</summary>
    public static readonly RoutedEvent<RoutedEventArgs> CloseRequestedEvent =
        RoutedEvent.Register<PeldevioRibbonTopBar, RoutedEventArgs>(nameof(CloseRequested), RoutingStrategies.Bubble);

    // ── Properties ───────────────────────────────────────────────────────

    public object? LeftContent { get => GetValue(LeftContentProperty); set => SetValue(LeftContentProperty, value); }
    public object? QuickAccessContent { get => GetValue(QuickAccessContentProperty); set => SetValue(QuickAccessContentProperty, value); }
    public object? CenterContent { get => GetValue(CenterContentProperty); set => SetValue(CenterContentProperty, value); }
    public object? RightContent { get => GetValue(RightContentProperty); set => SetValue(RightContentProperty, value); }
    public object? IndicatorContent { get => GetValue(IndicatorContentProperty); set => SetValue(IndicatorContentProperty, value); }

    public string Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? Subtitle { get => GetValue(SubtitleProperty); set => SetValue(SubtitleProperty, value); }
    public string? Alias { get => GetValue(AliasProperty); set => SetValue(AliasProperty, value); }
    public string BreadcrumbText { get => GetValue(BreadcrumbTextProperty); set => SetValue(BreadcrumbTextProperty, value); }
    public string? BreadcrumbPath { get => GetValue(BreadcrumbPathProperty); set => SetValue(BreadcrumbPathProperty, value); }
    public string? CurrentAlias { get => GetValue(CurrentAliasProperty); set => SetValue(CurrentAliasProperty, value); }
    public string? AliasToken { get => GetValue(AliasTokenProperty); set => SetValue(AliasTokenProperty, value); }
    public bool ShowDefaultSlots { get => GetValue(ShowDefaultSlotsProperty); set => SetValue(ShowDefaultSlotsProperty, value); }
    public object? SearchControl { get => GetValue(SearchControlProperty); set => SetValue(SearchControlProperty, value); }
    public bool ShowSearchControl { get => GetValue(ShowSearchControlProperty); set => SetValue(ShowSearchControlProperty, value); }
    public string? SearchPlaceholder { get => GetValue(SearchPlaceholderProperty); set => SetValue(SearchPlaceholderProperty, value); }

    public bool ShowBack { get => GetValue(ShowBackProperty); set => SetValue(ShowBackProperty, value); }
    public bool ShowLauncher { get => GetValue(ShowLauncherProperty); set => SetValue(ShowLauncherProperty, value); }
    public string? ApplicationsRoute { get => GetValue(ApplicationsRouteProperty); set => SetValue(ApplicationsRouteProperty, value); }
    public string? BackRoute { get => GetValue(BackRouteProperty); set => SetValue(BackRouteProperty, value); }
    public string? ApplicationMenuRoute { get => GetValue(ApplicationMenuRouteProperty); set => SetValue(ApplicationMenuRouteProperty, value); }
    public string? LauncherNavigationHint { get => GetValue(LauncherNavigationHintProperty); set => SetValue(LauncherNavigationHintProperty, value); }
    public bool ShowShare { get => GetValue(ShowShareProperty); set => SetValue(ShowShareProperty, value); }
    public bool ShowSettings { get => GetValue(ShowSettingsProperty); set => SetValue(ShowSettingsProperty, value); }
    public bool ShowUser { get => GetValue(ShowUserProperty); set => SetValue(ShowUserProperty, value); }
    public string? UserNavigationArgument { get => GetValue(UserNavigationArgumentProperty); set => SetValue(UserNavigationArgumentProperty, value); }
    public bool IsCompact { get => GetValue(IsCompactProperty); set => SetValue(IsCompactProperty, value); }

    public string CloseText { get => GetValue(CloseTextProperty); set => SetValue(CloseTextProperty, value); }
    public string ShareText { get => GetValue(ShareTextProperty); set => SetValue(ShareTextProperty, value); }

    public event EventHandler<RoutedEventArgs>? BackRequested
    {
        add => AddHandler(BackRequestedEvent, value);
        remove => RemoveHandler(BackRequestedEvent, value);
    }

    public event EventHandler<RoutedEventArgs>? LauncherRequested
    {
        add => AddHandler(LauncherRequestedEvent, value);
        remove => RemoveHandler(LauncherRequestedEvent, value);
    }

    public event EventHandler<RoutedEventArgs>? ShareRequested
    {
        add => AddHandler(ShareRequestedEvent, value);
        remove => RemoveHandler(ShareRequestedEvent, value);
    }

    public event EventHandler<RoutedEventArgs>? SearchTextChanged
    {
        add => AddHandler(SearchTextChangedEvent, value);
        remove => RemoveHandler(SearchTextChangedEvent, value);
    }

    public event EventHandler<RoutedEventArgs>? SettingsRequested
    {
        add => AddHandler(SettingsRequestedEvent, value);
        remove => RemoveHandler(SettingsRequestedEvent, value);
    }

    public event EventHandler<RoutedEventArgs>? UserRequested
    {
        add => AddHandler(UserRequestedEvent, value);
        remove => RemoveHandler(UserRequestedEvent, value);
    }

    public event EventHandler<RoutedEventArgs>? CloseRequested
    {
        add => AddHandler(CloseRequestedEvent, value);
        remove => RemoveHandler(CloseRequestedEvent, value);
    }
}
