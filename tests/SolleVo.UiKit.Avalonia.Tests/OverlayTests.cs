/*
 * Exercises the overlay controls in a 1000x700 headless window: dialogs, confirm dialogs, drawers,
 * the drawer host, service and stack, toast hosts, alerts and notice bars, and the context pane
 * and panel. Opening and closing are driven by Show, routed clicks, simulated mouse presses,
 * Escape key presses and the drawer service's async calls. The results are checked through IsOpen,
 * raised events, task completion, layout bounds and visible text. Some steps need dispatcher work
 * first: RunJobs flushes queued jobs, and Pump lets real time pass so timers can fire.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

public class OverlayTests
{
    private static Window Show(Control content) => ShowInWindow(content, 1000, 700);

    /// <summary>
    /// Runs a nested dispatcher frame that a one-shot timer ends after the given delay, so timers
    /// such as toast auto-hide can fire inside a synchronous test.
    /// </summary>
    private static void Pump(int milliseconds)
    {
        var frame = new DispatcherFrame();
        DispatcherTimer.RunOnce(() => frame.Continue = false, TimeSpan.FromMilliseconds(milliseconds));
        Dispatcher.UIThread.PushFrame(frame);
    }

    /// <summary>
    /// Returns the first visual descendant of the given type that matches the predicate; First
    /// throws when none matches, which fails the test.
    /// </summary>
    private static T Part<T>(Visual root, Func<T, bool> match) where T : Visual =>
        root.GetVisualDescendants().OfType<T>().First(match);

    /// <summary>
    /// Raises Click as a routed event directly, bypassing pointer input and hit testing.
    /// </summary>
    private static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    [AvaloniaFact]
    public void Dialog_opens_and_closes_by_close_button_escape_and_scrim_click()
    {
        var dialog = new PeldevioDialog { Title = "Editar", Content = new TextBlock { Text = "cuerpo" }, Width = 400 };
        int opened = 0, closed = 0;
        dialog.Opened += (_, _) => opened++;
        dialog.Closed += (_, _) => closed++;
        var open = new Button { Content = "Abrir" };
        open.Click += (_, _) => dialog.Show();
        // The dialog shares a Panel with the open button so a real mouse click on the button can
        // reopen it later in the test.
        var window = Show(new Panel { Children = { open, dialog } });

        dialog.Show();
        // RunJobs lets queued work finish before the card's bounds are read.
        Dispatcher.UIThread.RunJobs();
        var card = Part<Border>(dialog, b => b.Classes.Contains("peldevio-overlay-card"));
        Assert.True(Part<TextBlock>(dialog, t => t.Text == "cuerpo").IsEffectivelyVisible);
        // The card keeps its 400 width, while the dialog itself spans the whole 1000-wide window.
        Assert.Equal(400, card.Bounds.Width);
        Assert.Equal(1000, dialog.Bounds.Width);
        Assert.NotNull(card.Background);

        // The first of three closes goes through the dismiss icon button, and closing must also
        // hide the dialog.
        Click(Part<PeldevioIconButton>(dialog, b => b.Classes.Contains("overlay-dismiss")));
        Assert.False(dialog.IsOpen);
        Assert.False(dialog.IsVisible);

        // A point 5,5 inside the open button is translated into window coordinates so a real mouse
        // press reopens the dialog through its Click handler.
        var at = open.TranslatePoint(new Point(5, 5), window)!.Value;
        window.MouseDown(at, MouseButton.Left);
        window.MouseUp(at, MouseButton.Left);
        Assert.True(dialog.IsOpen);
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        Assert.False(dialog.IsOpen);

        dialog.Show();
        Dispatcher.UIThread.RunJobs();
        // A press at 20,20 near the window corner closes the dialog. That makes three opens and
        // three closes, by dismiss button, Escape and this press.
        window.MouseDown(new Point(20, 20), MouseButton.Left);
        Assert.False(dialog.IsOpen);
        Assert.Equal((3, 3), (opened, closed));

        // A new class prefix takes the place of the old one only.
        dialog.Classes.Add("wide");
        // The expected order is that the user-added class stays first, the new prefix class
        // follows, and the default dialog prefix class is gone.
        dialog.ClassPrefix = "peldevio-sheet";
        Assert.Equal(["wide", "peldevio-sheet"], dialog.Classes.Where(c => c is "wide" or "peldevio-sheet" or "peldevio-dialog"));
    }

    [AvaloniaFact]
    public void Confirm_dialog_runs_its_command_and_keeps_its_card_sizes()
    {
        var ran = 0;
        var dialog = new PeldevioConfirmDialog
        {
            Title = "Eliminar", Message = "¿Seguro?", Intent = "Danger", ConfirmCommand = new RelayCommand(() => ran++)
        };
        int confirmed = 0, cancelled = 0;
        dialog.Confirmed += (_, _) => confirmed++;
        dialog.Cancelled += (_, _) => cancelled++;
        var window = Show(dialog);
        dialog.MaxHeight = 500;
        dialog.Show();
        Dispatcher.UIThread.RunJobs();

        var card = Part<Border>(dialog, b => b.Classes.Contains("peldevio-overlay-card"));
        // Neither value is set by the test: the card must keep a 420 minimum width and lay out at
        // 520 wide.
        Assert.Equal(420, card.MinWidth);
        Assert.Equal(520, card.Bounds.Width);
        // The Intent string "Danger" is expected to appear as the class intent-danger.
        Assert.Contains("intent-danger", dialog.Classes);
        Assert.True(Part<TextBlock>(dialog, t => t.Text == "¿Seguro?").IsEffectivelyVisible);

        var buttons = dialog.GetVisualDescendants().OfType<PeldevioButton>().ToList();
        // Confirm must run the command once, raise Confirmed once and close; the Cancel click
        // after it raises Cancelled without running the command again.
        Click(buttons.Single(b => b.Text == "Confirmar"));
        Assert.Equal((1, 1, false), (ran, confirmed, dialog.IsOpen));

        dialog.Show();
        Click(buttons.Single(b => b.Text == "Cancelar"));
        Assert.Equal((1, 1, false), (cancelled, ran, dialog.IsOpen));

        dialog.Show();
        Dispatcher.UIThread.RunJobs();
        // A press near the left edge at 20,300 must count as a cancel, bringing Cancelled to 2 and
        // closing the dialog.
        window.MouseDown(new Point(20, 300), MouseButton.Left);
        Assert.Equal((2, false), (cancelled, dialog.IsOpen));
    }

    [AvaloniaFact]
    public void Drawer_opens_on_the_right_and_closes_on_a_click_outside()
    {
        var drawer = new PeldevioDrawer { Title = "Detalle", Content = new TextBlock { Text = "datos" } };
        var closed = 0;
        drawer.Closed += (_, _) => closed++;
        var window = Show(drawer);

        drawer.Show();
        // Pump lets 250 ms of real time pass before the panel's bounds are read.
        Pump(250);
        var panel = Part<Border>(drawer, b => b.Classes.Contains("peldevio-drawer-panel"));
        // The panel is 440 wide against the right edge, so it starts at 1000 - 440 = 560 and fills
        // the full 700 height.
        Assert.Equal(new Rect(560, 0, 440, 700), panel.Bounds);
        Assert.True(Part<TextBlock>(drawer, t => t.Text == "datos").IsEffectivelyVisible);

        // A click at x=600 falls inside the panel, which spans 560 to 1000, so the drawer stays
        // open; the press at x=100 is outside and closes it.
        window.MouseDown(new Point(600, 300), MouseButton.Left);
        window.MouseUp(new Point(600, 300), MouseButton.Left);
        Assert.True(drawer.IsOpen);
        window.MouseDown(new Point(100, 300), MouseButton.Left);
        Assert.False(drawer.IsOpen);
        // A second Pump is needed before Closed has been raised once and the drawer has become
        // invisible.
        Pump(300);
        Assert.Equal(1, closed);
        Assert.False(drawer.IsVisible);
    }

    [AvaloniaFact]
    public async Task Drawer_service_stacks_drawers_and_completes_them_with_results()
    {
        var host = new PeldevioDrawerHost { Content = new TextBlock { Text = "página" } };
        var window = Show(host);
        var service = host.DrawerService;

        // The second request names the first as its parent and expects a string result; it must
        // stack on top as the active drawer while the page content stays visible.
        var first = service.OpenAsync(new PeldevioDrawerRequest { DrawerId = "a", Title = "Cliente" });
        var second = service.OpenAsync<string>(new PeldevioDrawerRequest { DrawerId = "b", ParentDrawerId = "a", Title = "Dirección" });
        Pump(50);
        Assert.Equal(2, host.Stack.Children.Count);
        Assert.Equal("b", host.Stack.ActiveItem!.DrawerId);
        Assert.True(Part<TextBlock>(host, t => t.Text == "Dirección").IsEffectivelyVisible);
        Assert.True(Part<TextBlock>(host, t => t.Text == "página").IsEffectivelyVisible);

        // Closing with a result completes only the active drawer's task with that value; the
        // parent stays pending and becomes active again.
        Assert.True(await service.CloseWithResultAsync("Av. Sol 12"));
        Assert.Equal("Av. Sol 12", await second);
        Assert.False(first.IsCompleted);
        Assert.Equal("a", host.Stack.ActiveItem!.DrawerId);

        // CloseAllAsync must complete the remaining untyped request with a canceled result; with
        // nothing open, CloseActiveAsync then returns false.
        await service.CloseAllAsync();
        Assert.True((await first).IsCanceled);
        Assert.False(await service.CloseActiveAsync());

        var order = service.OpenAsync(new PeldevioDrawerRequest { DrawerId = "c", Title = "Pedido" });
        var line = service.OpenAsync(new PeldevioDrawerRequest { DrawerId = "d", ParentDrawerId = "c", Title = "Línea" });
        Pump(50);
        // Each Escape closes the top drawer, first the child and then the parent, whose result is
        // canceled.
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        Assert.True(line.IsCompleted && order.IsCompleted && order.Result.IsCanceled);
    }

    [AvaloniaFact]
    public async Task Drawer_stack_respects_can_close_confirmation_and_cascade()
    {
        var stack = new PeldevioDrawerStack { CloseBehavior = PeldevioDrawerCloseBehavior.CascadeChildren };
        Show(stack);
        string? asked = null;
        stack.CloseConfirmationRequested += (_, e) => asked = e.Message;

        // A drawer with CanClose false refuses to close, so CloseActiveAsync returns false.
        var locked = stack.OpenAsync(new PeldevioDrawerRequest { DrawerId = "locked", CanClose = false });
        Assert.False(await stack.CloseActiveAsync());
        // A drawer with unsaved changes also stays open, and CloseConfirmationRequested is raised
        // with its confirmation message.
        var dirty = stack.OpenAsync(new PeldevioDrawerRequest { DrawerId = "dirty", HasUnsavedChanges = true, CloseConfirmationMessage = "¿Descartar?" });
        Assert.False(await stack.CloseActiveAsync());
        Assert.Equal("¿Descartar?", asked);

        var child = stack.OpenAsync(new PeldevioDrawerRequest { DrawerId = "child", ParentDrawerId = "dirty" });
        // Setting IsOpen to false directly on the first drawer is undone, and the stack keeps it
        // open.
        stack.Children.OfType<PeldevioDrawer>().First().IsOpen = false;
        Assert.True(stack.Children.OfType<PeldevioDrawer>().First().IsOpen);

        // CloseChildrenOfAsync must cancel only the child; both parents stay in Items and their
        // tasks stay pending.
        await stack.CloseChildrenOfAsync("dirty");
        Assert.True((await child).IsCanceled);
        Assert.Equal(new[] { "locked", "dirty" }, stack.Items.Select(i => i.DrawerId));
        Assert.False(locked.IsCompleted || dirty.IsCompleted);
    }

    [AvaloniaFact]
    public void Toast_host_shows_items_auto_hides_and_dismisses_on_close()
    {
        // Toast "a" has a 1500 ms duration, and "b" has 0, so it stays until dismissed.
        var toasts = new ObservableCollection<PeldevioToastMessage>
        {
            new() { Id = "a", Message = "Guardado", Intent = PeldevioToastIntent.Success, Duration = 1500 },
            new() { Id = "b", Message = "Sin conexión", Intent = PeldevioToastIntent.Error, Duration = 0 },
        };
        var host = new PeldevioToastHost { ItemsSource = toasts };
        var dismissed = new List<string>();
        // The handler removes the dismissed item from the source, so a toast leaves the view
        // through the collection change.
        host.ToastDismissRequested += (_, e) =>
        {
            dismissed.Add(e.Id);
            toasts.Remove((PeldevioToastMessage)e.Item!);
        };
        var window = Show(host);
        // Under the dark theme the error toast's text colour must differ from its card's
        // background; the card is the Border two levels above the text.
        window.RequestedThemeVariant = global::Avalonia.Styling.ThemeVariant.Dark;
        Assert.True(Part<TextBlock>(host, t => t.Text == "Guardado").IsEffectivelyVisible);
        var text = Part<TextBlock>(host, t => t.Text == "Sin conexión");
        Assert.True(text.IsEffectivelyVisible);
        Assert.NotEqual(((ISolidColorBrush)text.Foreground!).Color, ((ISolidColorBrush)((Border)text.GetVisualParent()!.GetVisualParent()!).Background!).Color);

        Assert.Empty(dismissed);
        // 1700 ms is past toast "a"'s 1500 ms duration, so only "a" has been dismissed.
        Pump(1700);
        Assert.Equal(new[] { "a" }, dismissed);
        Assert.DoesNotContain(host.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "Guardado");

        // Only "b" is left, so the first icon button is its close button, and clicking it
        // dismisses "b".
        var close = Part<PeldevioIconButton>(host, _ => true);
        Click(close);
        Assert.Equal(new[] { "a", "b" }, dismissed);

        // After the host is detached and attached again, it must still follow the collection, so
        // an item added afterwards is shown.
        window.Content = null;
        window.Content = host;
        toasts.Add(new PeldevioToastMessage { Id = "c", Message = "Nuevo", Duration = 0 });
        Assert.True(Part<TextBlock>(host, t => t.Text == "Nuevo").IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public void Toast_host_shows_plain_items_and_skips_null()
    {
        // The plain string must be shown as text, and the null entry must not keep it from
        // showing.
        var host = new PeldevioToastHost { ItemsSource = new object?[] { "Hola", null }, AllowDismiss = false };
        Show(host);
        Assert.True(Part<TextBlock>(host, t => t.Text == "Hola").IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public void Alert_shows_title_and_message_in_its_intent()
    {
        var alert = new PeldevioAlert { Title = "Error", Message = "No se pudo guardar", Intent = PeldevioAlertIntent.Error };
        var window = Show(new StackPanel { Children = { alert, new PeldevioNoticeBar { Message = "Aviso" } } });

        Assert.True(Part<TextBlock>(alert, t => t.Name == "PART_Title" && t.Text == "Error").IsEffectivelyVisible);
        Assert.True(Part<TextBlock>(alert, t => t.Name == "PART_Message" && t.Text == "No se pudo guardar").IsEffectivelyVisible);
        // The Error intent must appear as the :danger class, use the danger brush for the accent
        // bar and show the ErrorCircle glyph.
        Assert.True(alert.Classes.Contains(":danger"));
        Assert.Equal(window.FindResource("PeldevioBrushDanger"), Part<Border>(alert, b => b.Name == "PART_AccentBar").Background);
        Assert.True(FluentIconGlyphs.TryResolve("ErrorCircle", out var glyph) && Shows(alert, glyph));
        Assert.True(Part<TextBlock>(window, t => t.Text == "Aviso").IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public void Context_pane_opens_closes_and_shows_its_sections()
    {
        var pane = new PeldevioContextPane
        {
            Header = "Filtros",
            HeaderSubtitle = "Vista actual",
            AllowResize = true,
            Badge = 2,
            MainContent = new TextBlock { Text = "lista" },
            Content = new PeldevioContextPaneSection
            {
                Title = "Estado", Description = "Activos",
                Content = new StackPanel { Children = { new TextBlock { Text = "opciones" }, new PeldevioContextPaneAction { Text = "Aplicar", IsPrimary = true } } }
            }
        };
        var window = Show(pane);

        Assert.True(Part<TextBlock>(pane, t => t.Text == "Filtros").IsEffectivelyVisible);
        Assert.True(Shows(pane, "Vista actual"));
        Assert.True(Part<TextBlock>(pane, t => t.Name == "PART_Title" && t.Text == "Estado").IsEffectivelyVisible);
        Assert.True(Part<TextBlock>(pane, t => t.Text == "opciones").IsEffectivelyVisible);
        // The pane slot starts 300 wide while the main content still gets a positive width beside
        // it.
        Assert.Equal(300, Part<Border>(pane, b => b.Name == "PART_PaneSlot").Bounds.Width);
        Assert.True(Part<TextBlock>(pane, t => t.Text == "lista").Bounds.Width > 0);
        // An action with IsPrimary true is expected to take the Accent variant.
        Assert.Equal("Accent", Part<PeldevioContextPaneAction>(pane, _ => true).Variant);

        // The grip point is translated into window coordinates so press, move and release go
        // through real pointer input; dragging 50 px to the right widens the pane from 300 to 350.
        var grip = Part<Border>(pane, b => b.Name == "PART_ResizeGrip").TranslatePoint(new Point(2, 100), window)!.Value;
        window.MouseDown(grip, MouseButton.Left);
        window.MouseMove(grip + new Point(50, 0));
        window.MouseUp(grip + new Point(50, 0), MouseButton.Left);
        Assert.Equal(350, pane.PaneWidth);

        // After the close button and a dispatcher run, the pane host must be hidden and the badge
        // showing 2 appears; the compact button then reopens the pane.
        Click(Part<Button>(pane, b => b.Name == "PART_CloseButton"));
        Dispatcher.UIThread.RunJobs();
        Assert.False(pane.IsOpen);
        Assert.False(Part<Border>(pane, b => b.Name == "PART_PaneHost").IsVisible);
        Assert.True(Part<TextBlock>(pane, t => t.Name == "PART_BadgeText" && t.Text == "2").IsEffectivelyVisible);

        Click(Part<Button>(pane, b => b.Name == "PART_CompactButton"));
        Assert.True(pane.IsOpen);
    }

    [AvaloniaFact]
    public void Context_panel_shows_title_description_status_and_footer()
    {
        var panel = new PeldevioContextPanel
        {
            Title = "Pedido", Description = "Detalle", StatusText = "Abierto",
            FooterContent = new TextBlock { Text = "pie" }, Content = new TextBlock { Text = "cuerpo" }
        };
        Show(panel);

        foreach (var text in new[] { "Pedido", "Detalle", "Abierto", "pie", "cuerpo" })
        {
            Assert.True(Part<TextBlock>(panel, t => t.Text == text).IsEffectivelyVisible, text);
        }

        // The panel's single visual child is a Border laid out 320 wide.
        Assert.Equal(320, Assert.IsType<Border>(panel.GetVisualChildren().Single()).Bounds.Width);
    }
}
