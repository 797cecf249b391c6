/*
 * Headless Avalonia tests that build the kit's command controls (buttons, split button, toolbar,
 * ribbon and ribbon top bar), place each in a window through ShowInWindow, then drive them with
 * synthetic mouse input and property changes. Each test checks rendered text through Shows,
 * template parts found by name in the visual tree, resource brushes by reference, and the commands
 * and events that fire. Clicks go through the Click helper. It presses at a control's centre and
 * then drains the dispatcher queue, so work queued by the click is done before the asserts run.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

public class CommandSurfaceTests
{
    /// <summary>
    /// The height is fixed at 300 and each test picks the width; the toolbar test narrows it to 300
    /// to force overflow.
    /// </summary>
    private static Window Show(Control content, double width = 800) => ShowInWindow(content, width, 300);

    private static void Click(TopLevel window, Control target)
    {
        // The centre is mapped into the top level's coordinates because the headless MouseDown and
        // MouseUp take points relative to the top level they are sent to; the null-forgiving Value
        // expects the target to share a visual tree with window.
        var p = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), window)!.Value;
        window.MouseDown(p, MouseButton.Left);
        window.MouseUp(p, MouseButton.Left);
        // Draining pending UI-thread jobs lets work posted by the click, such as a command run or
        // a popup opening, finish before the caller asserts.
        Dispatcher.UIThread.RunJobs();
    }

    [AvaloniaFact]
    public void Kit_buttons_draw_their_chrome_and_run_their_command_on_click()
    {
        var runs = 0;
        var button = new PeldevioButton { Text = "Guardar", Variant = "Danger", Command = new RelayCommand(() => runs++) };
        var command = new PeldevioCommandButton { Text = "Exportar", Description = "Descarga en CSV" };
        var icon = new PeldevioIconButton { IconKey = "Settings", Title = "Ajustes", IsSelected = true };
        var svg = new PeldevioIconButton { IconKey = "Add.svg", IconType = "Svg" };
        var window = Show(new StackPanel { Children = { button, command, icon, svg } });

        // PART_Border is the named template border; the Danger variant must paint it with the
        // exact PeldevioBrushBrandDanger resource instance, which Assert.Same checks by reference.
        var border = button.GetVisualDescendants().OfType<Border>().First(b => b.Name == "PART_Border");
        Assert.True(border.Bounds.Width > 0 && button.Bounds.Height > 0);
        Assert.Same(button.FindResource("PeldevioBrushBrandDanger"), border.Background);
        Assert.True(Shows(button, "Guardar"));
        Assert.True(Shows(command, "Exportar") && Shows(command, "Descarga en CSV"));
        // The expected glyph comes from FluentIconGlyphs for the same key, so the assert follows
        // whatever character the resolver maps "Settings" to.
        Assert.True(FluentIconGlyphs.TryResolve("Settings", out var glyph) && Shows(icon, glyph));
        Assert.Equal("Ajustes", ToolTip.GetTip(icon));
        Assert.Same(icon.FindResource("PeldevioBrushInteractiveSelected"), icon.Background);
        // With IconType "Svg" the icon renders as a single PathIcon, and its nonzero width shows
        // it was laid out.
        Assert.True(svg.GetVisualDescendants().OfType<PathIcon>().Single().Bounds.Width > 0);

        // Only button has a counting command, so one centred click takes runs from 0 to 1.
        Click(window, button);
        Assert.Equal(1, runs);
    }

    [AvaloniaFact]
    public void Split_button_runs_its_action_and_the_command_of_a_menu_item()
    {
        var ran = new List<string>();
        var split = new PeldevioSplitButton { Text = "Enviar", Command = new RelayCommand(() => ran.Add("action")) };
        split.MenuItems.Add(new PeldevioSplitButtonMenuItem { Header = "Programar", Command = new RelayCommand(() => ran.Add("item")) });
        split.MenuItems.Add(new PeldevioSplitButtonMenuItem { IsSeparator = true });
        split.MenuItems.Add(new PeldevioSplitButtonMenuItem { Header = "Borrar", IsEnabled = false });
        PeldevioSplitButtonMenuItem? clicked = null;
        split.ItemClicked += (_, item) => clicked = item;
        var window = Show(split);
        Assert.True(Shows(split, "Enviar"));

        // The first visual Button is taken as the action part and the second as the drop-down
        // part; clicking them in that order adds "action" and then opens the menu.
        var buttons = split.GetVisualDescendants().OfType<Button>().ToList();
        Click(window, buttons[0]);
        Click(window, buttons[1]);
        Assert.True(split.IsOpen);

        // Menu items are looked up through the logical tree because an Avalonia popup's content is
        // hosted in its own root. The separator yields no item button, so three MenuItems give two
        // buttons, and the disabled "Borrar" is the second.
        var items = split.GetLogicalDescendants().OfType<Button>().Where(b => b.Classes.Contains("peldevio-split-button-menu-item")).ToList();
        Assert.Equal(2, items.Count);
        Assert.False(items[1].IsEnabled);
        // The item sits in the popup's own top level, so the click is sent there and not to
        // window.
        Click(TopLevel.GetTopLevel(items[0])!, items[0]);
        Assert.Equal(new[] { "action", "item" }, ran);
        Assert.Equal("Programar", clicked?.Header);
        Assert.False(split.IsOpen);

        // Setting IsOpen directly, and not only through a click, must also close the template's
        // Popup.
        split.IsOpen = true;
        split.IsOpen = false;
        Assert.False(split.GetVisualDescendants().OfType<Popup>().Single().IsOpen);

        // Variant "Secondary" with Appearance cleared maps to appearance-secondary, and Intent
        // "Danger" maps to intent-destructive; a later Appearance of "Ghost" maps to
        // appearance-subtle.
        split.Variant = "Secondary";
        split.Appearance = null;
        split.Intent = "Danger";
        Assert.Contains("appearance-secondary", buttons[0].Classes);
        Assert.Contains("intent-destructive", buttons[0].Classes);
        split.Appearance = "Ghost";
        Assert.Contains("appearance-subtle", buttons[0].Classes);
    }

    [AvaloniaFact]
    public void Narrow_toolbar_moves_lowest_priority_leading_items_into_overflow_and_back()
    {
        var toolbar = new PeldevioToolbar();
        // Four 80-wide buttons cannot all fit 300 pixels next to the overflow button. The two
        // lowest priorities, Abrir (10) and Pegar (20), move to overflow in their original order,
        // while Nuevo (90) and Copiar (50) stay visible.
        foreach (var (name, priority) in new[] { ("Nuevo", 90), ("Abrir", 10), ("Copiar", 50), ("Pegar", 20) })
        {
            var item = new PeldevioToolbarButton { Text = name, Width = 80 };
            PeldevioToolbar.SetPriority(item, priority);
            toolbar.LeadingItems!.Add(item);
        }
        var window = Show(toolbar, 300);
        var overflow = toolbar.GetVisualDescendants().OfType<PeldevioToolbarOverflowButton>().Single();

        Assert.Equal(new[] { "Abrir", "Pegar" }, toolbar.OverflowItems.Select(e => e.Text));
        Assert.Equal(new[] { "Nuevo", "Copiar" }, toolbar.VisibleLeadingItems.Cast<PeldevioButton>().Select(b => b.Text));
        Assert.True(overflow.IsEffectivelyVisible && overflow.Bounds.Width > 0);
        Assert.True(Shows(toolbar, "Nuevo") && !Shows(toolbar, "Abrir"));

        // Jobs, layout and jobs again let the toolbar re-measure at 1000 wide and take every item
        // back out of overflow.
        window.Width = 1000;
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
        Assert.Empty(toolbar.OverflowItems);
        Assert.Equal(4, toolbar.VisibleLeadingItems.Count);
        Assert.False(overflow.IsEffectivelyVisible);
        // Moving Nuevo from index 0 to 3 shows that VisibleLeadingItems follows the order of
        // LeadingItems.
        toolbar.LeadingItems.Move(0, 3);
        Assert.Equal(new[] { "Abrir", "Copiar", "Pegar", "Nuevo" }, toolbar.VisibleLeadingItems.Cast<PeldevioButton>().Select(b => b.Text));

        // With the toolbar detached from the window, adding a trailing button is expected to leave
        // out the has-trailing-items class.
        window.Content = null;
        toolbar.TrailingItems!.Add(new Button());
        Assert.DoesNotContain("has-trailing-items", toolbar.Classes);
        toolbar.TrailingItems.Clear();
        // Narrowing the window before reattaching makes the toolbar measure fresh at 300, which
        // again sends two items to overflow.
        window.Width = 300;
        window.Content = toolbar;
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(2, toolbar.OverflowItems.Count);

        // A lone item whose text is wider than the bar still goes to overflow, leaving nothing in
        // the visible leading items.
        toolbar.LeadingItems.Clear();
        toolbar.LeadingItems.Add(new PeldevioToolbarButton { Text = "Exportar el libro mayor completo a hoja de cálculo" });
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal("Exportar el libro mayor completo a hoja de cálculo", Assert.Single(toolbar.OverflowItems).Text);
    }

    [AvaloniaFact]
    public void Ribbon_shows_its_tabs_and_switches_the_command_surface()
    {
        // Each tab holds one group; only the selected tab's group is expected on screen, so
        // "Tablas" stays hidden at first.
        var ribbon = new PeldevioRibbon
        {
            Items =
            {
                new PeldevioRibbonTab { Header = "Inicio", Content = new PeldevioRibbonGroup { Header = "Portapapeles", Items = { new PeldevioRibbonButton { Label = "Pegar", Icon = "ClipboardPaste" } } } },
                new PeldevioRibbonTab { Header = "Insertar", Content = new PeldevioRibbonGroup { Header = "Tablas", Items = { new PeldevioRibbonToggleButton { Label = "Tabla" } } } },
            },
        };
        var window = Show(ribbon);
        Assert.True(Shows(ribbon, "Inicio") && Shows(ribbon, "Insertar"));
        Assert.True(Shows(ribbon, "Portapapeles") && Shows(ribbon, "Pegar"));

        // The last visual PeldevioRibbonTab is the "Insertar" header; clicking it must select
        // index 1 and swap Portapapeles for Tablas.
        var tab = ribbon.GetVisualDescendants().OfType<PeldevioRibbonTab>().Last();
        Click(window, tab);
        window.UpdateLayout();
        Assert.Equal(1, ribbon.SelectedIndex);
        Assert.True(Shows(ribbon, "Tablas") && !Shows(ribbon, "Portapapeles"));

        // After the switch the only toggle in the visual tree belongs to the Tablas group; one
        // click checks it.
        var toggle = ribbon.GetVisualDescendants().OfType<PeldevioRibbonToggleButton>().Single();
        Click(window, toggle);
        Assert.True(toggle.IsChecked);
    }

    [AvaloniaFact]
    public void Top_bar_shows_title_and_subtitle_raises_its_events_and_commands_and_reports_search_typing()
    {
        var raised = new List<string>();
        var commands = new List<string>();
        // The bar has commands for menu, share and close but none for the user button, so the
        // click on it only raises UserRequested.
        var bar = new PeldevioRibbonTopBar
        {
            Title = "Matrix",
            Subtitle = "Contabilidad",
            ShowSettingsButton = false,
            MenuCommand = new RelayCommand(() => commands.Add("menu")),
            ShareCommand = new RelayCommand(() => commands.Add("share")),
            CloseCommand = new RelayCommand(() => commands.Add("close")),
        };
        bar.BackRequested += (_, _) => raised.Add("back");
        bar.ShareRequested += (_, _) => raised.Add("share");
        bar.CloseRequested += (_, _) => raised.Add("close");
        bar.UserRequested += (_, _) => raised.Add("user");
        bar.SearchTextChanged += (_, _) => raised.Add("search");
        bar.CenterContent = new TextBlock { Text = "Centro" };
        // At 1400 wide the default search box has room to lay out next to the centre content.
        var window = Show(bar, 1400);

        Assert.True(Shows(bar, "Matrix") && Shows(bar, "Contabilidad"));
        // Part returns the first control in the bar's visual tree with the given template part
        // name.
        Control Part(string name) => bar.GetVisualDescendants().OfType<Control>().First(c => c.Name == name);
        Assert.False(Part("PART_SettingsButton").IsVisible);
        Assert.False(Part("PART_RightContent").IsVisible);
        Assert.True(Part("PART_DefaultSearchBox").IsEffectivelyVisible && Part("PART_DefaultSearchBox").Bounds.Width > 0);
        // The centre content's origin, in the search box's coordinates, sits at or past the box's
        // width, so the centre content starts to the right of the box and does not overlap it.
        Assert.True(Part("PART_CenterContent").TranslatePoint(default, Part("PART_DefaultSearchBox"))!.Value.X >= Part("PART_DefaultSearchBox").Bounds.Width);

        // The menu button raises BackRequested and runs MenuCommand, which is why raised starts
        // with "back" while commands starts with "menu".
        Click(window, Part("PART_MenuButton"));
        Click(window, Part("PART_CloseButton"));
        // The share part wraps a Button, and the click goes to its first inner button.
        Click(window, Part("PART_ShareButton").GetVisualDescendants().OfType<Button>().First());
        Click(window, Part("PART_UserButton"));
        // Setting Text on the inner TextBox without keyboard input is enough to raise
        // SearchTextChanged once jobs run.
        Part("PART_DefaultSearchBox").GetVisualDescendants().OfType<TextBox>().Single().Text = "asiento";
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(new[] { "back", "close", "share", "user", "search" }, raised);
        Assert.Equal(new[] { "menu", "close", "share" }, commands);

        // Clearing Subtitle drops its text. Giving RightContent makes PART_DefaultRight visible,
        // after PART_RightContent was hidden while it was empty.
        bar.Subtitle = null;
        bar.RightContent = new TextBlock { Text = "Extra" };
        window.UpdateLayout();
        Assert.False(Shows(bar, "Contabilidad"));
        Assert.True(Shows(bar, "Extra") && Part("PART_DefaultRight").IsVisible);
    }
}
