/*
 * Exercises the navigation controls in a headless window. Each test builds a control, shows it
 * through the local Show helper and checks which texts are effectively visible. It then changes a
 * property or raises input, runs a layout pass where needed, and checks again. Part finds named
 * template parts, and Shows comes from the static TestUi import. The tests cover groups, sections,
 * favorites, recent items, items, the search box, the module switcher and search result items.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using Avalonia.Headless;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

public class NavigationTests
{
    /// <summary>
    /// Hosts the control in a 400x600 window and returns the same instance, so a test can
    /// construct, show and keep a typed reference in one expression.
    /// </summary>
    private static T Show<T>(T control) where T : Control
    {
        ShowInWindow(control, 400, 600);
        return control;
    }

    /// <summary>
    /// Returns the first visual descendant with the given part name; First throws when the template
    /// has no such part, which fails the test.
    /// </summary>
    private static Control Part(Control root, string name) =>
        root.GetVisualDescendants().OfType<Control>().First(c => c.Name == name);

    [AvaloniaFact]
    public void Group_shows_header_description_and_items_and_collapses()
    {
        var group = Show(new PeldevioNavigationGroup
        {
            Header = "Ventas",
            Description = "Documentos",
            ItemsSource = new[] { "Facturas", "Pedidos" }
        });

        Assert.True(Shows(group, "Ventas"));
        Assert.True(Shows(group, "Documentos"));
        Assert.True(Shows(group, "Facturas") && Shows(group, "Pedidos"));

        // Both changes are applied before one UpdateLayout: collapsing must hide the items, and
        // turning off ShowHeader must hide the header text.
        group.IsExpanded = false;
        group.ShowHeader = false;
        group.UpdateLayout();
        Assert.False(Shows(group, "Facturas"));
        Assert.False(Shows(group, "Ventas"));
    }

    [AvaloniaFact]
    public void Section_shows_title_description_footer_and_collapsing_hides_body()
    {
        var section = Show(new PeldevioNavigationSection
        {
            Title = "Accesos",
            Description = "Los más usados",
            Content = new TextBlock { Text = "cuerpo" },
            FooterContent = new TextBlock { Text = "pie" },
            ShowFooter = true
        });

        Assert.True(Shows(section, "Accesos"));
        Assert.True(Shows(section, "Los más usados"));
        Assert.True(Shows(section, "cuerpo"));
        Assert.True(Shows(section, "pie"));

        // Collapsing must hide the body while the title stays visible; the footer is hidden
        // separately by turning ShowFooter off.
        section.IsCollapsed = true;
        section.ShowFooter = false;
        section.UpdateLayout();
        Assert.False(Shows(section, "cuerpo"));
        Assert.False(Shows(section, "pie"));
        Assert.True(Shows(section, "Accesos"));
    }

    [AvaloniaFact]
    public void Favorites_show_items_or_empty_text()
    {
        var favorites = Show(new PeldevioNavigationFavorites { EmptyText = "Sin favoritos" });
        // The test never sets "Favoritos", so it comes from the control's own default header.
        Assert.True(Shows(favorites, "Favoritos"));
        Assert.True(Shows(favorites, "Sin favoritos"));

        favorites.ItemsSource = new[] { "Clientes" };
        favorites.UpdateLayout();
        Assert.True(Shows(favorites, "Clientes"));
        Assert.False(Shows(favorites, "Sin favoritos"));
        // Once there are items, the items presenter must hold exactly one StackPanel as its panel;
        // Single fails on none or more than one.
        Assert.IsType<StackPanel>(Part(favorites, "PART_ItemsPresenter").GetVisualChildren().Single());
    }

    [AvaloniaFact]
    public void Recent_items_show_items_or_empty_state()
    {
        var recent = Show(new PeldevioNavigationRecentItems
        {
            Title = "Recientes",
            EmptyStateTitle = "Nada aún",
            EmptyStateDescription = "Abra una vista"
        });
        Assert.True(Shows(recent, "Recientes"));
        Assert.True(Shows(recent, "Nada aún") && Shows(recent, "Abra una vista"));
        // The test does not set "No recent items."; it is a default text shown in the empty state
        // next to the custom title and description.
        Assert.True(Shows(recent, "No recent items."));

        recent.ItemsSource = new[] { "Factura 12" };
        recent.UpdateLayout();
        Assert.True(Shows(recent, "Factura 12"));
        Assert.False(Shows(recent, "Nada aún"));
    }

    [AvaloniaFact]
    public void Click_inside_recent_items_closes_its_flyout_only_when_CloseOnClick()
    {
        var button = new Button { Content = "Abrir" };
        var item = new Button { Content = "Factura 12" };
        var recent = new PeldevioNavigationRecentItems { ItemsSource = new[] { item } };
        var flyout = new Flyout { Content = recent };
        button.Flyout = flyout;
        Show(button);

        // The flyout is opened first. A click with CloseOnClick at its default false must leave it
        // open, and a click after enabling it must close it.
        flyout.ShowAt(button);
        Assert.True(flyout.IsOpen);
        Assert.False(recent.CloseOnClick);
        // Click is a bubbling routed event, so raising it on the item button reaches the
        // recent-items control that hosts it inside the flyout.
        item.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.True(flyout.IsOpen);

        recent.CloseOnClick = true;
        item.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.False(flyout.IsOpen);
    }

    [AvaloniaFact]
    public void Item_shows_text_badge_and_selected_state_and_raises_click()
    {
        // Width 300 gives the item room to lay out its text, badge and icon; Level is set but not
        // asserted.
        var item = Show(new PeldevioNavigationItem { Text = "Clientes", BadgeText = "3", IconKey = "people", Level = 1, Width = 300 });
        var clicks = 0;
        item.Click += (_, _) => clicks++;

        Assert.True(Shows(item, "Clientes"));
        Assert.True(item.GetVisualDescendants().OfType<PeldevioBadge>().Single().IsEffectivelyVisible);
        Assert.True(Shows(item, "3"));
        // The icon key is resolved to a glyph through FluentIconGlyphs, and that glyph string must
        // appear as visible text in the item.
        Assert.True(FluentIconGlyphs.TryResolve("people", out var glyph) && Shows(item, glyph!));
        var presenter = (ContentPresenter)Part(item, "PART_ContentPresenter");
        // Unselected, the content presenter has a transparent solid brush. Once selected,
        // Assert.Same requires the exact resource instance, not just an equal colour.
        Assert.Equal(Colors.Transparent, ((ISolidColorBrush)presenter.Background!).Color);

        item.IsSelected = true;
        item.UpdateLayout();
        Assert.Same(item.FindResource("PeldevioNavigationPaneItemSelected"), presenter.Background);
        Assert.Same(item.FindResource("PeldevioNavigationPaneItemIconSelectedBackground"),
            item.GetVisualDescendants().OfType<Border>().Single(b => b.Classes.Contains("peldevio-navigation-item-icon")).Background);

        var window = (Window)TopLevel.GetTopLevel(item)!;
        // The item's centre is translated into window coordinates so a real mouse down and up go
        // through hit testing; together they must raise exactly one Click.
        var center = item.TranslatePoint(new Point(item.Bounds.Width / 2, item.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Assert.Equal(1, clicks);
    }

    [AvaloniaFact]
    public void Item_with_children_shows_chevron_and_compact_item_shows_only_icon_with_tooltip()
    {
        var item = Show(new PeldevioNavigationItem { Text = "Ventas", HasChildren = true, IsExpanded = true });
        // With HasChildren and IsExpanded both true, the item is expected to show the chevron-down
        // glyph.
        FluentIconGlyphs.TryResolve("chevrondown", out var down);
        Assert.True(Shows(item, down!));

        item.IsCompact = true;
        item.BadgeText = "5";
        item.UpdateLayout();
        // In compact mode the label is hidden and the tooltip carries the text and badge, joined
        // by an em dash, for example "Ventas — 5".
        Assert.False(Shows(item, "Ventas"));
        Assert.Equal("Ventas — 5", ToolTip.GetTip(item));
    }

    [AvaloniaFact]
    public void Search_box_typing_updates_SearchText_and_runs_SearchCommand_with_it()
    {
        string? searched = null;
        var search = Show(new PeldevioNavigationSearchBox
        {
            Title = "Buscar",
            ResultText = "2 resultados",
            ShowHeader = true,
            SearchCommand = new RelayCommand<string?>(t => searched = t)
        });
        Assert.True(Shows(search, "Buscar"));
        Assert.True(Shows(search, "2 resultados"));

        var box = search.GetVisualDescendants().OfType<TextBox>().Single();
        // The TextBox needs focus so the window's text input reaches it; the typed text must then
        // reach SearchText.
        box.Focus();
        ((Window)TopLevel.GetTopLevel(search)!).KeyTextInput("clientes");
        Assert.Equal("clientes", search.SearchText);

        // Enter is raised directly as a KeyDown on the box; SearchCommand must receive the current
        // search text as its parameter.
        box.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = Key.Enter });
        Assert.Equal("clientes", searched);

        // Setting SearchText in code must also update the box, so text and property stay in step
        // in both directions.
        search.SearchText = "ventas";
        Assert.Equal("ventas", box.Text);
    }

    [AvaloniaFact]
    public void Module_switcher_expands_on_header_click_runs_ToggleCommand_and_shows_empty_state()
    {
        bool? toggled = null;
        var switcher = Show(new PeldevioNavigationModuleSwitcher
        {
            CurrentModuleText = "Contabilidad",
            ToggleCommand = new RelayCommand<bool>(v => toggled = v)
        });
        Assert.True(Shows(switcher, "Contabilidad"));
        Assert.False(Shows(switcher, "No hay módulos disponibles."));

        // Clicking the header part must expand the switcher and run ToggleCommand with the new
        // expanded value, here true.
        Part(switcher, "PART_HeaderButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        switcher.UpdateLayout();
        Assert.True(switcher.IsExpanded);
        Assert.True(toggled);
        // While expanded with no ItemsSource, the empty-state text is shown; assigning items must
        // replace it.
        Assert.True(Shows(switcher, "No hay módulos disponibles."));

        switcher.ItemsSource = new[] { "Ventas" };
        switcher.UpdateLayout();
        Assert.True(Shows(switcher, "Ventas"));
        Assert.False(Shows(switcher, "No hay módulos disponibles."));
    }

    [AvaloniaFact]
    public void Search_result_item_shows_title_and_badge_through_its_template()
    {
        var item = Show(new PeldevioSearchResultItem { Title = "Cliente 42", BadgeText = "Nuevo" });

        Assert.True(Shows(item, "Cliente 42"));
        Assert.True(Shows(item, "Nuevo"));
        // No Subtitle is set, so the subtitle part is expected to be hidden.
        Assert.False(Part(item, "PART_Subtitle").IsVisible);
    }
}
