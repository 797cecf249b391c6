/*
 * Exercises the operations controls in a 700x900 headless window: the approval banner and guard,
 * compliance and audit panels, operational tray, transaction and invoice summaries, the log line
 * template and a node tray. Most tests follow the same order. They build and show a control and
 * assert its texts or counts. Then they change a property, a collection or an item, or raise a
 * click, run a layout pass or the dispatcher, and assert again. The node tray test also renders
 * straight into a DrawingGroup and counts Render calls through a subclass.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

public class OperationsTests
{
    /// <summary>
    /// Every test in this class uses a 700x900 host window and keeps the returned window to run
    /// layout passes or capture frames.
    /// </summary>
    private static Window Show(Control content) => ShowInWindow(content, 700, 900);

    [AvaloniaFact]
    public void Approval_banner_shows_its_state_and_approves_with_the_typed_comment()
    {
        string? approvedWith = null;
        var banner = new PeldevioApprovalBanner { Title = "Orden OC-12", Description = "Compra de equipos", RequestedByText = "Ana" };
        // The command reads the banner's Comment only when it runs, so the assertion proves the
        // typed text reached Comment before approval.
        banner.ApproveCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(() => approvedWith = banner.Comment);
        var window = Show(banner);

        // The test never sets "Pendiente"; it is the status text the banner shows before any
        // status is assigned.
        Assert.True(Shows(banner, "Orden OC-12") && Shows(banner, "Compra de equipos") && Shows(banner, "Pendiente"));
        // The requested-by value is shown with a "Solicitado por" prefix that the control adds.
        Assert.True(Shows(banner, "Solicitado por Ana"));
        var input = banner.GetVisualDescendants().OfType<TextBox>().Single(t => t.Name == "PART_CommentInput");
        Assert.True(input.IsEffectivelyVisible);
        input.Text = "Conforme";
        // RunJobs flushes queued dispatcher work so the text change has reached Comment before the
        // approve button is clicked.
        Dispatcher.UIThread.RunJobs();
        var approve = banner.GetVisualDescendants().OfType<Button>().Single(b => b.Name == "PART_ApproveButton");
        approve.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal("Conforme", approvedWith);

        // After approval the status text must change, the comment must stay visible as text, and
        // both the approve button and the comment input must be hidden.
        banner.Status = PeldevioApprovalStatus.Approved;
        window.UpdateLayout();
        Assert.True(Shows(banner, "Aprobado") && Shows(banner, "Conforme"));
        Assert.False(approve.IsEffectivelyVisible || input.IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public void Approval_guard_hides_or_replaces_its_content_until_approved()
    {
        var guard = new ApprovalGuardHost();
        var window = Show(guard.Guard);

        // With the default behaviour, an unapproved guard shows none of its content.
        Assert.False(Shows(guard.Guard, "Documento"));
        guard.Guard.IsApproved = true;
        window.UpdateLayout();
        Assert.True(Shows(guard.Guard, "Documento"));

        guard.Guard.IsApproved = false;
        // With Placeholder, the string fallback is shown in place of the hidden content.
        guard.Guard.UnauthorizedBehavior = PeldevioApprovalGuardBehavior.Placeholder;
        window.UpdateLayout();
        Assert.False(Shows(guard.Guard, "Documento"));
        Assert.True(Shows(guard.Guard, "Sin aprobar"));

        // With Disabled, the content is visible again but not effectively enabled, which is
        // checked on the content control itself.
        guard.Guard.UnauthorizedBehavior = PeldevioApprovalGuardBehavior.Disabled;
        window.UpdateLayout();
        Assert.True(Shows(guard.Guard, "Documento"));
        Assert.False(guard.Content.IsEffectivelyEnabled);
    }

    /// <summary>
    /// Builds the guard around a known content control and a string fallback, and exposes both so
    /// the test can inspect the content's own state.
    /// </summary>
    private sealed class ApprovalGuardHost
    {
        public readonly TextBlock Content = new() { Text = "Documento" };
        public readonly PeldevioApprovalGuard Guard;
        public ApprovalGuardHost() => Guard = new PeldevioApprovalGuard { Content = Content, FallbackContent = "Sin aprobar" };
    }

    [AvaloniaFact]
    public void Compliance_panel_counts_checks_and_follows_a_status_change()
    {
        // The failing check is kept in a variable so its status can be changed, and it can be
        // removed, after it joins the panel.
        var failed = new PeldevioComplianceCheck { CheckName = "RUC vigente", Status = PeldevioComplianceStatus.Failed };
        var panel = new PeldevioCompliancePanel { Title = "Cumplimiento" };
        panel.Items.Add(new PeldevioComplianceCheck { CheckName = "Firma", Status = PeldevioComplianceStatus.Passed });
        panel.Items.Add(new PeldevioComplianceCheck { CheckName = "Sello", Status = PeldevioComplianceStatus.Passed });
        panel.Items.Add(failed);
        var window = Show(panel);

        Assert.Equal((2, 1), (panel.PassedCount, panel.FailedCount));
        Assert.True(Shows(panel, "Cumplimiento"));
        Assert.True(Shows(panel, "RUC vigente"));
        Assert.True(Shows(panel, "Incumple"));
        var failedBadge = panel.GetVisualDescendants().OfType<StackPanel>().Single(p => p.Name == "PART_FailedBadge");
        Assert.True(failedBadge.IsEffectivelyVisible);

        // Changing a check's status after it was added must update the counts to (3, 0) and hide
        // the failed badge, so the panel follows item property changes as well as collection
        // changes.
        failed.Status = PeldevioComplianceStatus.Passed;
        window.UpdateLayout();
        Assert.Equal((3, 0), (panel.PassedCount, panel.FailedCount));
        Assert.False(failedBadge.IsEffectivelyVisible);

        // After removal the panel must stop following the check: switching it back to Failed
        // leaves the counts at (2, 0).
        panel.Items.Remove(failed);
        failed.Status = PeldevioComplianceStatus.Failed;
        Assert.Equal((2, 0), (panel.PassedCount, panel.FailedCount));
    }

    [AvaloniaFact]
    public void Audit_panel_shows_its_items_or_its_empty_text_and_footer()
    {
        var panel = new PeldevioAuditPanel { Title = "Auditoria", FooterText = "2 eventos" };
        var window = Show(panel);

        Assert.True(Shows(panel, "Auditoria"));
        Assert.True(Shows(panel, "2 eventos"));
        // With no items the panel's default EmptyText is shown; the test reads it from the control
        // rather than hard-coding it.
        Assert.True(Shows(panel, panel.EmptyText!));

        panel.Items.Add("Creado por Ana");
        window.UpdateLayout();
        Assert.True(Shows(panel, "Creado por Ana"));
        Assert.False(Shows(panel, panel.EmptyText!));
    }

    [AvaloniaFact]
    public void Operational_tray_filters_by_category_and_counts_its_items()
    {
        var items = new ObservableCollection<PeldevioOperationalTrayItem>
        {
            new() { Title = "Aprobar OC-12", Category = "Compras" },
            new() { Title = "Revisar factura", Category = "Ventas", IsUrgent = true, DateText = "10/12/2026", IconText = "OC" },
        };
        var tray = new PeldevioOperationalTray { Title = "Pendientes", Items = items };
        var window = Show(tray);

        Assert.True(Shows(tray, "Pendientes"));
        Assert.True(Shows(tray, "Aprobar OC-12") && Shows(tray, "Revisar factura"));
        Assert.True(Shows(tray, "10/12/2026") && Shows(tray, "OC"));
        // Only the second item is urgent, so exactly one border with the urgent class and a border
        // brush is expected.
        Assert.Single(tray.GetVisualDescendants().OfType<Border>(), b => b.Classes.Contains("urgent") && b.BorderBrush is not null);
        Assert.Equal(2, tray.ItemCount);

        // Filtering on "Ventas" must hide the "Compras" item and bring FilteredCount to 1.
        tray.FilterCategory = "Ventas";
        window.UpdateLayout();
        Assert.False(Shows(tray, "Aprobar OC-12"));
        Assert.True(Shows(tray, "Revisar factura"));
        Assert.Equal(1, tray.FilteredCount);
        // Moving an item into the filtered category after the filter is set must bring it into
        // view, raising FilteredCount to 2.
        items[0].Category = "Ventas";
        window.UpdateLayout();
        Assert.True(Shows(tray, "Aprobar OC-12"));
        Assert.Equal(2, tray.FilteredCount);

        var clear = tray.GetVisualDescendants().OfType<Button>().Single(b => b.Name == "PART_ClearFilter");
        Assert.True(clear.IsEffectivelyVisible);
        // The clear button resets FilterCategory to "Todas" rather than null or empty.
        clear.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal("Todas", tray.FilterCategory);
        tray.FilterCategory = " "; // no filter: all items, no clear button
        window.UpdateLayout();
        Assert.False(clear.IsEffectivelyVisible);

        // Clearing the source collection must bring ItemCount to 0 and show the tray's empty text.
        items.Clear();
        window.UpdateLayout();
        Assert.Equal(0, tray.ItemCount);
        Assert.True(Shows(tray, tray.EmptyText));
    }

    [AvaloniaFact]
    public void Transaction_summary_shows_its_rows_and_total_or_its_empty_text()
    {
        var items = new ObservableCollection<PeldevioTransactionItem>();
        // The collection starts empty so the empty text shows first; a row added later must appear
        // without TransactionItems being reassigned.
        var summary = new PeldevioTransactionSummary { Title = "Movimientos", TransactionItems = items, TotalAmountText = "S/ 250.00" };
        var window = Show(summary);

        Assert.True(Shows(summary, "Movimientos") && Shows(summary, summary.EmptyText!));

        items.Add(new PeldevioTransactionItem { Label = "Pago proveedor", FirstDetail = "OP-88", Amount = "S/ 250.00", Status = PeldevioTransactionStatus.Pending });
        window.UpdateLayout();
        Assert.True(Shows(summary, "Pago proveedor") && Shows(summary, "OP-88"));
        // "Total" is a label the control supplies next to TotalAmountText.
        Assert.True(Shows(summary, "Total") && Shows(summary, "S/ 250.00"));
        Assert.False(Shows(summary, summary.EmptyText!));
        // The single row must be shown with exactly one status badge carrying its Pending status.
        Assert.Equal(PeldevioTransactionStatus.Pending, summary.GetVisualDescendants().OfType<PeldevioStatusBadge>().Single().Status);
    }

    [AvaloniaFact]
    public void Invoice_summary_draws_the_divider_above_its_total()
    {
        var invoice = new PeldevioInvoiceSummary { TotalValue = "S/ 118.00" };
        Show(invoice);

        Assert.True(Shows(invoice, "S/ 118.00"));
        var divider = invoice.GetVisualDescendants().OfType<Border>().Single(b => b.Classes.Contains("peldevio-invoice-summary-divider"));
        // The divider must have a non-zero size and a background, so it is actually drawn and not
        // collapsed.
        Assert.True(divider.Bounds.Height > 0 && divider.Bounds.Width > 0 && divider.Background is not null);
    }

    [AvaloniaFact]
    public void Log_line_renders_through_the_theme_template()
    {
        var line = new LogConsoleLineItem { Title = "Conectado", Description = "node-1", Category = "INFO", Brush = Brushes.Green };
        var presenter = new ContentControl { Content = line };
        var window = Show(presenter);
        // The template is found using the item's type as the resource key, and it is assigned only
        // after the window is shown so the lookup starts from a window in the tree.
        presenter.ContentTemplate = (IDataTemplate)window.FindResource(typeof(LogConsoleLineItem))!;
        window.UpdateLayout();

        Assert.True(Shows(presenter, "Conectado") && Shows(presenter, "node-1") && Shows(presenter, "INFO"));
    }

    [AvaloniaFact]
    public void Node_tray_draws_its_border_and_follows_a_replaced_list()
    {
        var tray = new CountingTray { Width = 40, Height = 30 };
        var window = Show(tray);
        var drawing = new DrawingGroup();
        // Render is called directly into a DrawingGroup so the drawn primitives can be inspected:
        // four white-pen geometries whose bounds together cover exactly 0,0,40,30.
        using (var context = drawing.Open())
            tray.Render(context);
        var lines = drawing.Children.OfType<GeometryDrawing>().ToList();
        Assert.Equal(4, lines.Count);
        Assert.All(lines, l => Assert.Equal(Colors.White, ((ISolidColorBrush)l.Pen!.Brush!).Color));
        Assert.Equal(new Rect(0, 0, 40, 30), lines.Select(l => l.Geometry!.Bounds).Aggregate((x, y) => x.Union(y)));

        // A frame is captured before the counter is read so that earlier pending renders are not
        // counted later.
        window.CaptureRenderedFrame();
        var renders = tray.Renders;
        var old = tray.List;
        // After List is replaced, changes to the old collection must not cause a render, while an
        // add to the new one must cause exactly one.
        tray.List = new ObservableCollection<object>();
        old.Add("ignored");
        window.CaptureRenderedFrame();
        Assert.Equal(renders, tray.Renders);
        tray.List.Add("salida");
        window.CaptureRenderedFrame();
        Assert.Equal(renders + 1, tray.Renders);
        // DefaultOutputTemplate must build a control for a plain string item.
        Assert.NotNull(tray.DefaultOutputTemplate.Build("salida"));
    }

    /// <summary>
    /// Counts Render calls so the test can tell whether a collection change led to a redraw.
    /// </summary>
    private sealed class CountingTray : global::Controls.Tray
    {
        public int Renders;
        public override void Render(DrawingContext context) { Renders++; base.Render(context); }
    }
}
