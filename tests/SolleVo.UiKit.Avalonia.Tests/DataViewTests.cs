using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

/// <summary>
/// Headless tests of the editable grid, tree, report and PDF viewers, split view and lookup dialog.
/// </summary>
public class DataViewTests
{
    public class Line
    {
        public string Name { get; set; } = "";
        public decimal Amount { get; set; }
        public int Qty { get; set; }
    }

    private static Window Show(Control content) => ShowInWindow(content, 900, 600);

    // Lets delayed work (the footer's 16 ms width sync) run.
    private static void Settle(Window window)
    {
        // Five rounds of layout, a 20 ms wait and dispatcher jobs, about 100 ms in all, well past
        // the 16 ms sync.
        for (var i = 0; i < 5; i++)
        {
            window.UpdateLayout();
            Thread.Sleep(20);
            Dispatcher.UIThread.RunJobs();
        }
    }

    /// <summary>
    /// Only text that is effectively visible counts, so hidden states don't match.
    /// </summary>
    private static IEnumerable<string?> Texts(Visual root) =>
        root.GetVisualDescendants().OfType<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text);

    [AvaloniaFact]
    public void Editable_grid_shows_rows_edits_a_cell_and_the_sum_footer_follows()
    {
        var items = new ObservableCollection<Line> { new() { Name = "Cafe", Amount = 10 }, new() { Name = "Te", Amount = 5 } };
        var grid = new PeldevioEditableGrid { ItemsSource = items, AutoGenerateColumns = true, UseAggregateSummary = true, ShowRowNumberColumn = true };
        var window = Show(grid);
        grid.UseZebraStriping = true; // a pass-through change keeps the generated columns
        window.UpdateLayout();

        var inner = grid.GetVisualDescendants().OfType<DataGrid>().Single();
        // Name, Amount and Qty give the three generated columns.
        Assert.Equal(3, inner.Columns.Count);
        Assert.Contains(inner.GetVisualDescendants().OfType<DataGridColumnHeader>(), h => h.IsEffectivelyVisible && h.Bounds.Height > 0 && Equals(h.Content, "Amount"));
        Assert.Contains("Cafe", Texts(inner));
        // The footer sums Amount to two decimals: 10 + 5 = 15.00.
        Assert.Contains("15.00", Texts(grid));

        // A click left of the digits of a numeric cell, with row numbers shown, selects and tints that cell.
        var cell = inner.GetVisualDescendants().OfType<DataGridCell>().Single(c => c.Content is TextBlock { Text: "5" });
        var point = cell.TranslatePoint(new Point(4, cell.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Settle(window);
        Assert.Equal((1, "Amount"), (inner.SelectedIndex, inner.CurrentColumn.Header));
        // The selected cell gets a one-pixel border.
        Assert.Equal(new Thickness(1), cell.BorderThickness);

        // Edits go through BeginEdit and the editing TextBox; committing the row writes 20 back to
        // the item.
        inner.SelectedIndex = 0;
        inner.CurrentColumn = inner.Columns[1];
        Assert.True(inner.BeginEdit());
        window.UpdateLayout();
        inner.GetVisualDescendants().OfType<TextBox>().Single().Text = "20";
        Assert.True(inner.CommitEdit(DataGridEditingUnit.Row, true));
        window.UpdateLayout();

        Assert.Equal(20, items[0].Amount);
        // 20 + 5 = 25.00, then 3 more makes 28.00.
        Assert.Contains("25.00", Texts(grid));
        items.Add(new Line { Name = "Pan", Amount = 3 });
        window.UpdateLayout();
        Assert.Contains("28.00", Texts(grid));

        // Out of the window the grid lets go of the list; back in, the footer catches up.
        window.Content = null;
        items.Add(new Line { Name = "Sal", Amount = 2 });
        // Still 28.00 while detached; the added 2 shows up only on reattach, as 30.00.
        Assert.Contains("28.00", Texts(grid));
        window.Content = grid;
        window.UpdateLayout();
        Assert.Contains("30.00", Texts(grid));

        // Without row numbers, rows recycled by a scroll lose the active cell's tint.
        grid.ShowRowNumberColumn = false;
        // Sixty more rows make scrolling to the end recycle the row that holds Te.
        for (var i = 0; i < 60; i++)
            items.Add(new Line { Name = $"Item {i}", Amount = 1 });
        window.UpdateLayout();
        cell = inner.GetVisualDescendants().OfType<DataGridCell>().First(c => c.Content is TextBlock { Text: "Te" });
        point = cell.TranslatePoint(new Point(4, cell.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Settle(window);
        // The active tint is recognised by its brush opacity.
        var activeTint = ((ISolidColorBrush)cell.Background!).Opacity;
        inner.ScrollIntoView(items[^1], null);
        Settle(window);
        Assert.DoesNotContain(inner.GetVisualDescendants().OfType<DataGridCell>(), c => c.IsEffectivelyVisible && (c.Background as ISolidColorBrush)?.Opacity == activeTint);

        // A cleared list lets go of the items it held.
        var watched = new Watched();
        var list = new ObservableCollection<Watched> { watched };
        grid.ItemsSource = list;
        list.Clear();
        // Only binding handlers may stay; one whose target is the grid means a removed item is
        // still followed.
        Assert.True(watched.IsFollowedOnlyByBindings);

        // A double that no decimal holds stays out of the sum instead of breaking the footer.
        grid.ItemsSource = new[] { new Rate { Value = double.NaN }, new Rate { Value = 2.5 } };
        window.UpdateLayout();
        // NaN is skipped, leaving 2.5 shown as 2.50.
        Assert.Contains("2.50", Texts(grid));
    }

    /// <summary>
    /// Keeps its handlers so the test can see who still listens.
    /// </summary>
    public class Watched : System.ComponentModel.INotifyPropertyChanged
    {
        private System.ComponentModel.PropertyChangedEventHandler? _handlers;
        public decimal Amount { get; set; }
        /// <summary>
        /// Also true when nothing listens at all.
        /// </summary>
        public bool IsFollowedOnlyByBindings => _handlers?.GetInvocationList().All(h => h.Target is not PeldevioEditableGrid) ?? true;
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged { add => _handlers += value; remove => _handlers -= value; }
    }

    public class Rate
    {
        public double Value { get; set; }
    }

    [AvaloniaFact]
    public void Grouped_columns_get_a_group_header_and_the_footer_follows_column_widths()
    {
        var items = new[] { new Line { Name = "Cafe", Amount = 10, Qty = 2 } };
        var grid = new PeldevioEditableGrid { ItemsSource = items, UseAggregateSummary = true };
        // Name is 200 wide; the group Totales spans Amount 120 and Qty 80.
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
        // One composite header per column, three in all.
        Assert.Equal(3, headers.Count);
        var groupTitle = headers.SelectMany(h => h.GetVisualDescendants().OfType<TextBlock>()).Single(t => t.Text == "Totales");
        Assert.True(groupTitle.IsEffectivelyVisible);
        // The group title spans its two columns: 120 + 80 = 200.
        Assert.Equal(200, groupTitle.Bounds.Width, 0);
        Assert.Equal(new[] { "Name", "Amount", "Qty" }, headers.Select(h => h.GetVisualDescendants().OfType<TextBlock>().First().Text));

        var footer = grid.GetVisualDescendants().OfType<Grid>().Single(g => g.Name == "PART_FooterGrid");
        var inner = grid.GetVisualDescendants().OfType<DataGrid>().Single();
        // Each footer column must match its grid column's width to within one pixel.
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
        // The first box is the parent's; under ParentToChildren both children follow it.
        tree.GetVisualDescendants().OfType<CheckBox>().First().IsChecked = true;
        Assert.All(parent.Children, c => Assert.True(c.IsChecked));

        // "fact" matches Facturas ignoring case; its parent stays as the path to it, while Notas
        // is hidden.
        tree.SearchText = "fact";
        window.UpdateLayout();
        Assert.Equal(new[] { "Ventas", "Facturas" }, tree.GetVisualDescendants().OfType<TreeViewItem>()
            .Where(i => i.IsEffectivelyVisible && i.Bounds.Height > 0).Select(i => ((PeldevioTreeNode)i.DataContext!).Text));

        tree.SearchText = null;
        parent.IsChecked = false; // and its children
        // RadioLike keeps one check: checking Notas unchecks Facturas.
        tree.CheckMode = PeldevioTreeCheckMode.RadioLike;
        window.UpdateLayout();
        // The template must not show a control's type name as text.
        Assert.DoesNotContain("Avalonia.Controls.Border", Texts(tree));
        var boxes = tree.GetVisualDescendants().OfType<CheckBox>().ToList();
        boxes[1].IsChecked = true;
        boxes[2].IsChecked = true;
        Assert.Equal(new[] { "Notas" }, parent.Children.Prepend(parent).Where(n => n.IsChecked).Select(n => n.Text));

        // Nodes of a replaced source no longer drive the checks of the current tree.
        var other = new PeldevioTreeNode { Text = "Compras", IsChecked = true };
        tree.ItemsSource = new[] { other };
        window.UpdateLayout();
        // Changing the old parent leaves the new node's check as it was.
        parent.IsChecked = true;
        Assert.True(other.IsChecked);
    }

    [AvaloniaFact]
    public void Tree_shows_its_skeleton_while_loading_and_its_empty_text_without_items()
    {
        var tree = new PeldevioTreeView { EmptyStateText = "Sin nodos" };
        var window = Show(tree);
        // With no items the empty text is shown.
        Assert.Contains("Sin nodos", Texts(tree));

        tree.IsLoading = true;
        window.UpdateLayout();
        var skeletons = tree.GetVisualDescendants().OfType<PeldevioSkeleton>().Where(s => s.IsEffectivelyVisible && s.Bounds.Width > 0);
        Assert.NotEmpty(skeletons);
    }

    [AvaloniaFact]
    public void Report_viewer_raises_export_for_the_format_of_the_clicked_button()
    {
        var viewer = new PeldevioReportViewer();
        var other = new PeldevioReportViewer();
        Show(viewer);
        string? format = null;
        viewer.ExportRequested += (_, f) => format = f;

        var csv = viewer.GetVisualDescendants().OfType<PeldevioButton>().Single(b => b.Text == "CSV");
        Assert.True(csv.IsEffectivelyVisible && csv.Bounds.Width > 0);
        csv.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal("CSV", format);

        viewer.ExportFormats.Add("PDF");
        // The first viewer's list grew to three, yet the second still holds two, so each viewer
        // has its own list.
        Assert.Equal(2, other.ExportFormats.Count);

        // Once loading ends, the empty state takes over.
        viewer.EmptyStateText = "Sin datos";
        viewer.IsLoading = true;
        viewer.IsEmpty = true;
        viewer.IsLoading = false;
        viewer.UpdateLayout();
        Assert.Contains("Sin datos", Texts(viewer));
        Assert.Contains("is-empty", viewer.Classes);
    }

    [AvaloniaFact]
    public void Pdf_viewer_opens_a_file_pages_forward_and_reports_a_missing_file()
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        // Two pages give "/ 2" and let the next button run out.
        builder.AddPage(PageSize.A4).AddText("Uno", 12, new PdfPoint(50, 700), font);
        builder.AddPage(PageSize.A4).AddText("Dos", 12, new PdfPoint(50, 700), font);
        // A unique name keeps parallel runs from sharing the file.
        var path = Path.Combine(Path.GetTempPath(), $"peldevio-{Guid.NewGuid():N}.pdf");
        File.WriteAllBytes(path, builder.Build());

        var viewer = new PeldevioPdfViewer();
        var window = Show(viewer);
        viewer.Source = path;
        window.UpdateLayout();
        Assert.Contains("/ 2", Texts(viewer));
        Assert.Equal("1", viewer.GetVisualDescendants().OfType<TextBox>().Single().Text);
        var image = viewer.GetVisualDescendants().OfType<Image>().Single();
        Assert.True(image.IsEffectivelyVisible && image.Source is not null && image.Bounds.Width > 0);

        var next = viewer.GetVisualDescendants().OfType<PeldevioIconButton>().Single(b => b.Title == "Página siguiente");
        next.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal(2, viewer.CurrentPage);
        // On the last page the next button is disabled.
        Assert.False(next.IsEnabled);
        var pageBox = viewer.GetVisualDescendants().OfType<TextBox>().Single();
        // Text that isn't a number is rejected on Enter and the box returns to the current page,
        // 2.
        pageBox.Text = "abc";
        pageBox.Focus();
        window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, null);
        Assert.Equal("2", pageBox.Text);

        // A missing file shows the message and a page count of 0.
        viewer.Source = path + ".missing";
        window.UpdateLayout();
        Assert.Contains(Texts(viewer), t => t?.StartsWith("Archivo no encontrado") == true);
        Assert.Contains("/ 0", Texts(viewer));
        // A null source clears the message.
        viewer.Source = null;
        window.UpdateLayout();
        Assert.DoesNotContain(Texts(viewer), t => t?.StartsWith("Archivo no encontrado") == true);
        File.Delete(path);
    }

    [AvaloniaFact]
    public void Split_view_resizes_clamps_resets_and_restores_the_persisted_size()
    {
        // Pointing XDG_DATA_HOME at a fresh folder keeps sizes saved by other runs out of this
        // one.
        var dataHome = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        var split = new PeldevioSplitView
        {
            PrimaryContent = new TextBlock { Text = "A" },
            SecondaryContent = new TextBlock { Text = "B" },
            MinPrimarySize = 200,
            ShowResetButton = true,
            PersistStateKey = "orders"
        };
        var window = Show(split);
        // The split grid has three columns: primary, divider, secondary.
        var grid = split.GetVisualDescendants().OfType<Grid>().First(g => g.ColumnDefinitions.Count == 3);
        // The divider is the border with a cursor and a Grid child.
        var divider = split.GetVisualDescendants().OfType<Border>().Single(b => b.Cursor is not null && b.Child is Grid);
        var start = divider.TranslatePoint(new Point(divider.Bounds.Width / 2, 100), window)!.Value;

        void Drag(double dx)
        {
            window.MouseDown(start, MouseButton.Left);
            window.MouseMove(start + new Point(dx, 0));
            window.MouseUp(start + new Point(dx, 0), MouseButton.Left);
            window.UpdateLayout();
        }

        var before = grid.ColumnDefinitions[0].ActualWidth;
        var resized = 0;
        split.Resized += (_, _) => resized++;
        // Moving 100 to the left shrinks the primary pane by 100 and raises Resized once.
        Drag(-100);
        Assert.Equal(before - 100, grid.ColumnDefinitions[0].ActualWidth, 1.0);
        Assert.Equal(1, resized);
        // The divider has moved, so the drag starts from its new place.
        start = divider.TranslatePoint(new Point(divider.Bounds.Width / 2, 100), window)!.Value;
        // 500 to the left would go below MinPrimarySize, so the pane stops at 200.
        Drag(-500);
        Assert.Equal(200, grid.ColumnDefinitions[0].ActualWidth, 1.0);

        // A new view with the same key reads back 200; each line holds the key, a tab and the
        // size.
        var restored = new PeldevioSplitView { PersistStateKey = "orders" };
        Show(restored);
        Assert.Equal("200", restored.PrimarySize);
        Assert.Contains("orders\t200\t", File.ReadAllText(Path.Combine(dataHome, "SolleVo.UiKit.Avalonia", "PeldevioSplitView.state")));

        var other = new PeldevioSplitView { PersistStateKey = "customers", ShowResetButton = true };
        // customers is reset before orders, so orders is the most recent use.
        Show(other).GetVisualDescendants().OfType<PeldevioIconButton>().Single().RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        split.GetVisualDescendants().OfType<PeldevioIconButton>().Single().RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal("0.5*", split.PrimarySize);
        Assert.Equal(0.5, split.CurrentSplitRatio);
        // The file keeps the keys in the order of their last use, the oldest first.
        Assert.Equal(["customers", "orders"], File.ReadAllLines(Path.Combine(dataHome, "SolleVo.UiKit.Avalonia", "PeldevioSplitView.state")).Select(l => l.Split('\t')[0]));

        split.DividerLabel = "Pedidos";
        Assert.Equal("Pedidos", AutomationProperties.GetName(divider));
        // With Resizable off the divider shows no resize cursor.
        split.Resizable = false;
        split.Orientation = Orientation.Horizontal;
        Assert.Null(divider.Cursor);
    }

    [AvaloniaFact]
    public void Lookup_dialog_shows_the_app_filtered_rows_and_confirms_the_picked_row()
    {
        var all = new[] { new Line { Name = "Cafe" }, new Line { Name = "Te" }, new Line { Name = "Cacao" } };
        var dialog = new PeldevioLookupDialog { ItemsSource = all };
        // The dialog does not filter; the app swaps ItemsSource whenever SearchText changes.
        dialog.PropertyChanged += (_, e) =>
        {
            if (e.Property == PeldevioLookupDialog.SearchTextProperty)
                dialog.ItemsSource = all.Where(l => l.Name.StartsWith(dialog.SearchText ?? "", StringComparison.OrdinalIgnoreCase)).ToList();
        };
        var confirmed = 0;
        dialog.Confirmed += (_, _) => confirmed++;
        var window = Show(dialog);
        // Opening runs through the dispatcher before typing starts.
        dialog.Show();
        Dispatcher.UIThread.RunJobs();

        // "ca" leaves Cafe and Cacao.
        dialog.SearchBox.Text = "ca";
        window.UpdateLayout();
        var rows = dialog.ResultsGrid.GetVisualDescendants().OfType<DataGridRow>().Where(r => r.IsEffectivelyVisible).ToList();
        Assert.Equal(2, rows.Count);
        Assert.Contains("Cacao", Texts(dialog.ResultsGrid));

        // Selection stays in sync in both directions between the dialog and its grid.
        dialog.SelectedItem = all[2];
        Assert.Same(all[2], dialog.ResultsGrid.SelectedItem);
        dialog.ResultsGrid.SelectedIndex = 0;
        Assert.Same(all[0], dialog.SelectedItem);

        // Aceptar raises Confirmed once and closes the dialog.
        dialog.GetVisualDescendants().OfType<PeldevioButton>().Single(b => b.Text == "Aceptar").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal(1, confirmed);
        Assert.False(dialog.IsOpen);
    }
}
