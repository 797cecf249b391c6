using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;

namespace SolleVo.UiKit.Avalonia.Tests;

public class DataViewTests
{
    public class Line
    {
        public string Name { get; set; } = "";
        public decimal Amount { get; set; }
        public int Qty { get; set; }
    }

    private static Window Show(Control content)
    {
        var window = new Window { Content = content, Width = 900, Height = 600 };
        window.Show();
        window.UpdateLayout();
        return window;
    }

    // Lets delayed work (the footer's 16 ms width sync) run.
    private static void Settle(Window window)
    {
        for (var i = 0; i < 5; i++)
        {
            window.UpdateLayout();
            Thread.Sleep(20);
            Dispatcher.UIThread.RunJobs();
        }
    }

    private static IEnumerable<string?> Texts(Visual root) =>
        root.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text);

    [AvaloniaFact]
    public void Editable_grid_shows_rows_edits_a_cell_and_the_sum_footer_follows()
    {
        var items = new ObservableCollection<Line> { new() { Name = "Cafe", Amount = 10 }, new() { Name = "Te", Amount = 5 } };
        var grid = new PeldevioEditableGrid { ItemsSource = items, AutoGenerateColumns = true, UseAggregateSummary = true };
        var window = Show(grid);
        grid.UseZebraStriping = true; // a pass-through change keeps the generated columns
        window.UpdateLayout();

        var inner = grid.GetVisualDescendants().OfType<DataGrid>().Single();
        Assert.Equal(3, inner.Columns.Count);
        Assert.Contains(inner.GetVisualDescendants().OfType<DataGridColumnHeader>(), h => h.IsEffectivelyVisible && h.Bounds.Height > 0 && Equals(h.Content, "Amount"));
        Assert.Contains("Cafe", Texts(inner));
        Assert.Contains("15.00", Texts(grid));

        inner.SelectedIndex = 0;
        inner.CurrentColumn = inner.Columns[1];
        Assert.True(inner.BeginEdit());
        window.UpdateLayout();
        inner.GetVisualDescendants().OfType<TextBox>().Single().Text = "20";
        Assert.True(inner.CommitEdit(DataGridEditingUnit.Row, true));
        window.UpdateLayout();

        Assert.Equal(20, items[0].Amount);
        Assert.Contains("25.00", Texts(grid));
    }

    [AvaloniaFact]
    public void Grouped_columns_get_a_group_header_and_the_footer_follows_column_widths()
    {
        var items = new[] { new Line { Name = "Cafe", Amount = 10, Qty = 2 } };
        var grid = new PeldevioEditableGrid { ItemsSource = items, UseAggregateSummary = true };
        grid.Columns.Add(new DataGridTextColumn { Header = "Name", Binding = new global::Avalonia.Data.Binding("Name"), Width = new DataGridLength(200) });
        var group = new PeldevioGridColumnGroup { Header = "Totales" };
        group.Columns.Add(new DataGridTextColumn { Header = "Amount", Binding = new global::Avalonia.Data.Binding("Amount"), Width = new DataGridLength(120) });
        group.Columns.Add(new DataGridTextColumn { Header = "Qty", Binding = new global::Avalonia.Data.Binding("Qty"), Width = new DataGridLength(80) });
        grid.ColumnGroups.Add(group);
        var window = Show(grid);
        Settle(window);
        grid.AggregateMode = PeldevioAggregateMode.Manual; // rebuilds the footer
        Settle(window);

        var headers = grid.GetVisualDescendants().OfType<PeldevioGridCompositeHeader>().ToList();
        Assert.Equal(3, headers.Count);
        var groupTitle = headers.SelectMany(h => h.GetVisualDescendants().OfType<TextBlock>()).Single(t => t.Text == "Totales");
        Assert.True(groupTitle.IsEffectivelyVisible);
        Assert.Equal(200, groupTitle.Bounds.Width, 0);
        Assert.Equal(new[] { "Name", "Amount", "Qty" }, headers.Select(h => h.GetVisualDescendants().OfType<TextBlock>().First().Text));

        var footer = grid.GetVisualDescendants().OfType<Grid>().Single(g => g.Name == "PART_FooterGrid");
        var inner = grid.GetVisualDescendants().OfType<DataGrid>().Single();
        Assert.All(inner.Columns.Zip(footer.ColumnDefinitions), p => Assert.Equal(p.First.ActualWidth, p.Second.ActualWidth, 1.0));
    }

    [AvaloniaFact]
    public void Tree_checks_children_with_the_parent_and_filters_rows_by_search_text()
    {
        var parent = new PeldevioTreeNode { Text = "Ventas", Code = "01" };
        parent.Children.Add(new PeldevioTreeNode { Text = "Facturas" });
        parent.Children.Add(new PeldevioTreeNode { Text = "Notas" });
        var tree = new PeldevioTreeView
        {
            ItemsSource = new[] { parent },
            ShowCheckboxes = true,
            CheckMode = PeldevioTreeCheckMode.Checkbox,
            CheckPropagationMode = PeldevioTreeCheckPropagationMode.ParentToChildren
        };
        var window = Show(tree);
        ((TreeViewItem)tree.ContainerFromIndex(0)!).IsExpanded = true;
        window.UpdateLayout();

        Assert.Contains("01", Texts(tree));
        tree.GetVisualDescendants().OfType<CheckBox>().First().IsChecked = true;
        Assert.All(parent.Children, c => Assert.True(c.IsChecked));

        tree.SearchText = "fact";
        window.UpdateLayout();
        Assert.Equal(new[] { "Ventas", "Facturas" }, tree.GetVisualDescendants().OfType<TreeViewItem>()
            .Where(i => i.IsEffectivelyVisible && i.Bounds.Height > 0).Select(i => ((PeldevioTreeNode)i.DataContext!).Text));
    }

    [AvaloniaFact]
    public void Tree_shows_its_skeleton_while_loading_and_its_empty_text_without_items()
    {
        var tree = new PeldevioTreeView { EmptyStateText = "Sin nodos" };
        var window = Show(tree);
        Assert.Contains("Sin nodos", Texts(tree));

        tree.IsLoading = true;
        window.UpdateLayout();
        var skeletons = tree.GetVisualDescendants().OfType<PeldevioSkeleton>().Where(s => s.IsEffectivelyVisible && s.Bounds.Width > 0);
        Assert.NotEmpty(skeletons);
    }
}
