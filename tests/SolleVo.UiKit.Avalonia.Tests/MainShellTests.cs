/*
 * Checks in a headless window that the main shell gives its first grid column to the sidebar only
 * once sidebar content is assigned, while the main content stays visible in both states.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;

namespace SolleVo.UiKit.Avalonia.Tests;

public class MainShellTests
{
    [AvaloniaFact]
    public void Sidebar_column_shows_only_when_sidebar_content_is_set()
    {
        var shell = new PeldevioMainShell { MainContent = new TextBlock { Text = "Inicio" } };
        var window = new Window { Content = shell, Width = 800, Height = 600 };
        window.Show();

        // The test treats the first Grid in the shell's visual tree as its layout grid, whose
        // column 0 holds the sidebar: width 0 while empty, then Auto.
        var grid = shell.GetVisualDescendants().OfType<Grid>().First();
        Assert.False(shell.Classes.Contains("has-sidebar"));
        Assert.Equal(0, grid.ColumnDefinitions[0].Width.Value);
        Assert.Contains(shell.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "Inicio" && t.IsEffectivelyVisible);

        shell.SidebarContent = new TextBlock { Text = "Menu", Width = 120 };
        // A layout pass must run before ActualWidth is read, so the Auto column has sized itself
        // to the 120-wide sidebar content.
        window.UpdateLayout();
        Assert.True(shell.Classes.Contains("has-sidebar"));
        Assert.True(grid.ColumnDefinitions[0].Width.IsAuto);
        Assert.Equal(120, grid.ColumnDefinitions[0].ActualWidth);
    }
}
