using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;

namespace SolleVo.UiKit.Avalonia.Tests;

public class NavigationTests
{
    private static T Show<T>(T control) where T : Control
    {
        var window = new Window { Content = control, Width = 400, Height = 600 };
        window.Show();
        window.UpdateLayout();
        return control;
    }

    private static bool Shows(Control root, string text) =>
        root.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text && t.IsEffectivelyVisible && t.Bounds.Width > 0);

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
        Assert.True(Shows(favorites, "Favoritos"));
        Assert.True(Shows(favorites, "Sin favoritos"));

        favorites.ItemsSource = new[] { "Clientes" };
        favorites.UpdateLayout();
        Assert.True(Shows(favorites, "Clientes"));
        Assert.False(Shows(favorites, "Sin favoritos"));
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

        flyout.ShowAt(button);
        Assert.True(flyout.IsOpen);
        Assert.False(recent.CloseOnClick);
        item.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.True(flyout.IsOpen);

        recent.CloseOnClick = true;
        item.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.False(flyout.IsOpen);
    }
}
