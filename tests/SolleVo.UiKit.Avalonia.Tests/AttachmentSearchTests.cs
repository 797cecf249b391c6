using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using CommunityToolkit.Mvvm.Input;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

/// <summary>
/// Headless tests of the attachment item and panel, the search panel and the section, driven
/// through real layout and pointer input.
/// </summary>
public class AttachmentSearchTests
{
    /// <summary>
    /// A 1200 by 800 window gives every part real bounds before it is looked up.
    /// </summary>
    private static T Show<T>(T control) where T : Control
    {
        ShowInWindow(control, 1200, 800);
        return control;
    }

    /// <summary>
    /// First throws when no part has the name, so a renamed template part fails the test here, not
    /// at a later assert.
    /// </summary>
    private static TPart Part<TPart>(Visual root, string name) where TPart : Control =>
        root.GetVisualDescendants().OfType<TPart>().First(c => c.Name == name);

    private static void Click(Control c)
    {
        var window = (Window)TopLevel.GetTopLevel(c)!;
        // Bounds are only current after a layout pass; a control just made visible would still
        // have zero size and the click would miss it.
        window.UpdateLayout();
        var at = c.TranslatePoint(new Point(c.Bounds.Width / 2, c.Bounds.Height / 2), window)!.Value;
        window.MouseDown(at, MouseButton.Left);
        window.MouseUp(at, MouseButton.Left);
        // Runs the work the click posted to the dispatcher, such as opening a context menu, before
        // the caller asserts.
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// A control can be effectively visible and still get no width from layout; both are required
    /// so it really takes space.
    /// </summary>
    private static bool Shown(Control c) => c.IsEffectivelyVisible && c.Bounds.Width > 0;

    // A real file on disk as the platform's storage layer hands it over (IStorageFile is not implementable by user code).
    private static IStorageItem File(string name, int size)
    {
        // Each file gets its own temporary folder, so names never collide between tests.
        var path = System.IO.Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
        System.IO.File.WriteAllBytes(path, new byte[size]);
        // Single fails the test at once if that name matches no type or several.
        var type = typeof(IStorageFile).Assembly.GetTypes().Single(t => t.Name == "BclStorageFile");
        // Wraps the written file, so the panel reads the name and byte count set here.
        return (IStorageItem)Activator.CreateInstance(type, new FileInfo(path))!;
    }

    // A folder that is gone by the time it is read: listing it throws.
    private static IStorageItem GoneFolder()
    {
        var dir = Directory.CreateTempSubdirectory();
        var type = typeof(IStorageFolder).Assembly.GetTypes().Single(t => t.Name == "BclStorageFolder");
        var folder = (IStorageItem)Activator.CreateInstance(type, dir)!;
        // The folder object exists before the directory is deleted, so the failure only comes when
        // the panel lists it.
        dir.Delete();
        return folder;
    }

    // A file whose stream hands its bytes over a few at a time, as content and network streams do.
    public class ChunkedFile : DispatchProxy
    {
        /// <summary>
        /// Values 1 to 100, so a read that drops, repeats or reorders a chunk no longer equals this
        /// array.
        /// </summary>
        public static readonly byte[] Bytes = [.. Enumerable.Range(1, 100).Select(i => (byte)i)];

        /// <summary>
        /// Only the name and the stream are served; any other member the panel calls throws
        /// NotSupportedException.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "get_Name" => "scan.pdf",
            "OpenReadAsync" => Task.FromResult<Stream>(new ChunkedStream(Bytes)),
            _ => throw new NotSupportedException(method.Name),
        };

        private sealed class ChunkedStream(byte[] bytes) : MemoryStream(bytes)
        {
            /// <summary>
            /// At most 16 bytes per call, so the 100 bytes take seven reads (6 × 16 + 4); a single
            /// read would get only 16.
            /// </summary>
            public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken token = default) =>
                base.ReadAsync(buffer[..Math.Min(buffer.Length, 16)], token);
        }
    }

    // Counts who listens to it.
    private sealed class WatchedItems : ObservableCollection<string>
    {
        /// <summary>
        /// Rises with each subscription and falls with each removal, so it holds the number of
        /// handlers attached right now.
        /// </summary>
        public int Listeners;

        public override event NotifyCollectionChangedEventHandler? CollectionChanged
        {
            add { Listeners++; base.CollectionChanged += value; }
            remove { Listeners--; base.CollectionChanged -= value; }
        }
    }

    [AvaloniaFact]
    public void Attachment_item_shows_pdf_icon_and_size_and_runs_delete_from_its_menu()
    {
        object? deleted = null;
        var item = Show(new PeldevioAttachmentItem
        {
            FileName = "report.pdf", FileSizeText = "1.2 MB", Status = PeldevioAttachmentStatus.Uploaded,
            CanPreview = false, CanDownload = false, // headless text is wide: Ver/Descargar push the menu button out of its column
            DeleteCommand = new RelayCommand(() => deleted = true),
        });

        var icon = Part<TextBlock>(item, "PART_FileIcon");
        FluentIconGlyphs.TryResolve("DocumentPdf", out var pdfGlyph);
        Assert.Equal(pdfGlyph, icon.Text);
        Assert.True(Shown(icon));
        Assert.True(Shown(Part<TextBlock>(item, "PART_FileSize")) && Part<TextBlock>(item, "PART_FileSize").Text == "1.2 MB");
        Assert.True(Shown(Part<TextBlock>(item, "PART_StatusText")) && Part<TextBlock>(item, "PART_StatusText").Text == "Subido");

        var more = Part<Button>(item, "PART_MoreBtn");
        Assert.True(Shown(more));
        Click(more);
        Assert.True(more.ContextMenu!.IsOpen);
        var delete = more.ContextMenu.Items.OfType<MenuItem>().First(m => m.Name == "PART_DeleteMenuItem");
        // Raising Click on the item runs its command without pointer input having to reach the
        // popup.
        delete.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        Assert.Equal(true, deleted);
    }

    [AvaloniaFact]
    public void Attachment_item_keeps_an_explicit_type_detects_media_and_follows_CanX_and_status()
    {
        // An explicit FileType wins over the Pdf type the name would give.
        var item = Show(new PeldevioAttachmentItem { FileType = PeldevioFileType.Excel, FileName = "data.pdf", CanPreview = false });
        Assert.Equal(PeldevioFileType.Excel, item.FileType);
        Assert.False(Part<Button>(item, "PART_PreviewBtn").IsVisible);
        Assert.True(Shown(Part<Button>(item, "PART_DownloadBtn")));
        Assert.False(Part<ProgressBar>(item, "PART_Progress").IsEffectivelyVisible);

        // No FileType is set, so it comes from the name and changes when the name changes.
        var media = Show(new PeldevioAttachmentItem { FileName = "clip.mp4", CanDelete = false, Status = PeldevioAttachmentStatus.Uploading });
        Assert.Equal(PeldevioFileType.Video, media.FileType);
        media.FileName = "song.mp3";
        Assert.Equal(PeldevioFileType.Audio, media.FileType);
        // With CanDelete false the whole menu button is hidden.
        Assert.False(Part<Button>(media, "PART_MoreBtn").IsVisible);
        Assert.True(Shown(Part<ProgressBar>(media, "PART_Progress")));
    }

    [AvaloniaFact]
    public async Task Attachment_panel_lists_processed_files_and_hands_them_to_the_app_on_upload()
    {
        // Files outside these pipe-separated extensions are dropped, so notes.exe below is not
        // added.
        var panel = Show(new PeldevioAttachmentPanel { FilterExtensions = ".pdf|.png" });
        Assert.True(Shown(Part<Border>(panel, "PART_EmptyState")));
        Assert.True(panel.IsEmpty);

        await panel.ProcessFilesAsync([File("report.pdf", 2048), File("photo.png", 100), File("notes.exe", 10)]);
        Assert.Equal(2, panel.Attachments.Count);
        // The rows exist as visual descendants only after a layout pass.
        panel.UpdateLayout();

        Assert.False(Part<Border>(panel, "PART_EmptyState").IsVisible);
        var rows = panel.GetVisualDescendants().OfType<PeldevioAttachmentItem>().ToList();
        Assert.Equal(["report.pdf", "photo.png"], rows.Select(r => r.FileName));
        // 2048 bytes show as "2 KB", 100 bytes as "100 B".
        Assert.Equal(["2 KB", "100 B"], rows.Select(r => Part<TextBlock>(r, "PART_FileSize").Text));
        Assert.All(rows, r => Assert.Equal("Pendiente", Part<TextBlock>(r, "PART_StatusText").Text));
        Assert.Equal("Pendiente(s) para cargar: 2", Part<TextBlock>(panel, "PART_FooterPending").Text);

        var handed = new List<string>();
        // The handler collects the files that are Uploading when ItemsChanged fires, proving the
        // primary button marks every pending file before signalling the app.
        panel.ItemsChanged += (_, _) => handed.AddRange(panel.Attachments.Where(a => a.Status == PeldevioAttachmentStatus.Uploading).Select(a => a.FileName));
        Click(Part<Button>(panel, "PART_Footer_PRIMARY"));
        Assert.Equal(["report.pdf", "photo.png"], handed);

        // LoadedCount counts Uploaded items; the secondary footer button then empties the list.
        panel.Attachments[0].Status = PeldevioAttachmentStatus.Uploaded;
        Assert.Equal(1, panel.LoadedCount);
        Click(Part<Button>(panel, "PART_Footer_SECONDARY"));
        Assert.True(panel.IsEmpty && Shown(Part<Border>(panel, "PART_EmptyState")));

        await panel.ProcessFilesAsync([DispatchProxy.Create<IStorageFile, ChunkedFile>()]);
        // All 100 bytes must arrive, so the panel has to keep reading until the stream ends.
        Assert.Equal(ChunkedFile.Bytes, panel.Attachments.Single().Data);

        var errors = new List<Exception>();
        // A failure while reading a dropped item arrives here instead of being thrown.
        panel.ErrorOccurred += (_, ex) => errors.Add(ex);
        var drop = new DataTransfer();
        drop.Add(DataTransferItem.CreateFile(GoneFolder()));
        var window = (Window)TopLevel.GetTopLevel(panel)!;
        var at = Part<Border>(panel, "PART_DropZone").TranslatePoint(new Point(20, 20), window)!.Value;
        // DragEnter is sent before Drop, in the order a real drag gives.
        window.DragDrop(at, RawDragEventType.DragEnter, drop, DragDropEffects.Copy);
        window.DragDrop(at, RawDragEventType.Drop, drop, DragDropEffects.Copy);
        // The folder is read asynchronously, so the dispatcher is pumped until the error arrives,
        // for about one second at most.
        Pump(() => errors.Count > 0);
        Assert.IsType<DirectoryNotFoundException>(Assert.Single(errors));
    }

    [AvaloniaFact]
    public async Task Attachment_panel_states_and_items_source()
    {
        var source = new System.Collections.ObjectModel.ObservableCollection<PeldevioAttachment> { new() { FileName = "a.pdf", FileSize = 10 } };
        var panel = Show(new PeldevioAttachmentPanel { ItemsSource = source, Title = "Adjuntos" });
        // A second panel must start with its own empty list, not one shared by every instance.
        var other = new PeldevioAttachmentPanel();
        Assert.NotSame(panel.Attachments, other.Attachments);
        Assert.Single(panel.Attachments);
        Assert.True(Shown(Part<Grid>(panel, "PART_HeaderRow")));

        source.Add(new PeldevioAttachment { FileName = "b.pdf" });
        Assert.Equal(2, panel.Attachments.Count);
        Assert.Empty(other.Attachments);
        // Files the panel processes itself sit after the source's items; removing from the source
        // takes out only that item.
        await panel.ProcessFilesAsync([File("mine.pdf", 10)]);
        var removed = source[0];
        source.RemoveAt(0);
        panel.UpdateLayout();
        Assert.Equal(["b.pdf", "mine.pdf"], panel.GetVisualDescendants().OfType<PeldevioAttachmentItem>().Select(r => r.FileName));

        // Setting the same source again must not add a second handler, and the removed item must
        // no longer be followed: of the two status changes below only one updates LoadedCount.
        panel.ItemsSource = source;
        var updates = 0;
        panel.PropertyChanged += (_, e) => updates += e.Property == PeldevioAttachmentPanel.LoadedCountProperty ? 1 : 0;
        removed.Status = PeldevioAttachmentStatus.Uploaded;
        source[0].Status = PeldevioAttachmentStatus.Uploaded;
        Assert.Equal(1, updates);
        Assert.Equal(1, panel.LoadedCount);
        var kept = new PeldevioAttachment { FileName = "c.pdf" };
        var replaced = panel.Attachments;
        panel.Attachments = [kept]; // a list of the app's own: its items are followed, the old list's are not
        // From here only the new list's item may raise an update.
        updates = 0;
        replaced[0].Status = PeldevioAttachmentStatus.Rejected;
        kept.Status = PeldevioAttachmentStatus.Uploaded;
        Assert.Equal(1, updates);

        // RunJobs lets the state change reach the template before the parts are checked.
        panel.State = PeldevioAttachmentPanelState.Loading;
        Dispatcher.UIThread.RunJobs();
        Assert.True(Shown(Part<Border>(panel, "PART_Loading")));
        Assert.False(Part<Border>(panel, "PART_DropZone").IsVisible);
        panel.State = PeldevioAttachmentPanelState.Readonly;
        Assert.False(Part<Border>(panel, "PART_DropZone").IsVisible || Part<Border>(panel, "PART_Loading").IsVisible);
    }

    /// <summary>
    /// Runs dispatcher jobs every 5 ms for up to 200 rounds, about one second, stopping as soon as
    /// done is true; with a done that is never true it waits the full time.
    /// </summary>
    private static void Pump(Func<bool> done)
    {
        for (var i = 0; i < 200 && !done(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// A 10 ms debounce and a three-character minimum keep the tests short; each search parameter
    /// is added to searched.
    /// </summary>
    private static PeldevioSearchPanel SearchPanel(List<object?> searched, List<object?>? cleared = null) => Show(new PeldevioSearchPanel
    {
        Title = "Empleados", SearchMode = PeldevioSearchMode.Debounced, DebounceMs = 10, MinSearchLength = 3,
        SearchCommand = new RelayCommand<object?>(searched.Add), ClearCommand = new RelayCommand(() => cleared?.Add(null)),
        Content = new TextBlock { Text = "Resultados" }, FooterContent = new TextBlock { Text = "pie" },
    });

    [AvaloniaFact]
    public void Search_panel_runs_search_after_typing_past_min_length_and_shows_result_count()
    {
        var searched = new List<object?>();
        var panel = SearchPanel(searched);
        Assert.True(Shown(Part<TextBlock>(panel, "PART_Title")));
        // Typed text only reaches the inner TextBox while it has focus.
        var input = Part<PeldevioSearchBox>(panel, "PART_SearchBox").GetVisualDescendants().OfType<TextBox>().First();
        input.Focus();
        var window = (Window)TopLevel.GetTopLevel(panel)!;

        window.KeyTextInput("ab");
        // Waits the full second, far past the 10 ms debounce, so a search would have fired by now
        // had two characters been enough.
        Pump(() => false);
        Assert.Empty(searched);
        Assert.Equal("ab", panel.SearchText);
        Assert.True(Part<TextBlock>(panel, "PART_MinLengthMessage").IsVisible);
        // The min-length message follows MinSearchLength at once, without new typing.
        panel.MinSearchLength = 2;
        Assert.False(Part<TextBlock>(panel, "PART_MinLengthMessage").IsVisible);
        panel.MinSearchLength = 3;

        window.KeyTextInput("c");
        Pump(() => searched.Count > 0);
        Assert.Equal(["abc"], searched);
        panel.ResultCount = 5;
        panel.UpdateLayout();
        var count = Part<TextBlock>(panel, "PART_ResultCount");
        Assert.True(Shown(count));
        Assert.Equal("5 resultados encontrados", count.Text);
        Assert.True(Shown(Part<Border>(panel, "PART_ContentArea")));
        Assert.False(Part<Border>(panel, "PART_EmptyState").IsVisible);
    }

    [AvaloniaFact]
    public void Search_panel_shows_empty_and_error_states_and_clear_empties_it()
    {
        var cleared = new List<object?>();
        var panel = SearchPanel([], cleared);
        var raised = 0;
        panel.AddHandler(PeldevioSearchPanel.ClearRequestedEvent, (_, _) => raised++);

        // Text set in code counts as a search; with no ResultCount the empty state takes the
        // content area's place.
        panel.SearchText = "zzz";
        panel.UpdateLayout();
        Assert.True(Shown(Part<Border>(panel, "PART_EmptyState")));
        Assert.False(Part<Border>(panel, "PART_ContentArea").IsEffectivelyVisible);
        // Quick criteria show in the empty state until ShowQuickCriteriaWhenEmpty turns them off.
        panel.QuickCriteria = new TextBlock { Text = "Activos" };
        Assert.True(Part<Border>(panel, "PART_QuickCriteria").IsVisible);
        panel.ShowQuickCriteriaWhenEmpty = false;
        Assert.False(Part<Border>(panel, "PART_QuickCriteria").IsVisible);

        // While loading, the progress bar sits in the search box and both the empty state and the
        // content are hidden.
        panel.IsLoading = true;
        panel.UpdateLayout();
        Assert.True(Shown(Part<PeldevioSearchBox>(panel, "PART_SearchBox").GetVisualDescendants().OfType<ProgressBar>().Single()));
        Assert.False(Part<Border>(panel, "PART_EmptyState").IsVisible || Part<Border>(panel, "PART_ContentArea").IsVisible);
        panel.IsLoading = false;
        // An error message hides both the empty state and the content.
        panel.ErrorMessage = "Servicio no disponible";
        panel.UpdateLayout();
        Assert.True(Shown(Part<Border>(panel, "PART_ErrorState")));
        Assert.Equal("Servicio no disponible", Part<TextBlock>(panel, "PART_ErrorMessage").Text);
        Assert.False(Part<Border>(panel, "PART_EmptyState").IsVisible || Part<Border>(panel, "PART_ContentArea").IsVisible);

        // Clear all resets the error and the text, raises ClearRequested once and runs
        // ClearCommand once.
        Click(Part<Button>(panel, "PART_ClearAllButton"));
        Assert.Null(panel.ErrorMessage);
        Assert.True(string.IsNullOrEmpty(Part<PeldevioSearchBox>(panel, "PART_SearchBox").Text));
        Assert.Equal(1, raised);
        Assert.Single(cleared);
        Assert.False(Part<Border>(panel, "PART_ErrorState").IsVisible || Part<Border>(panel, "PART_EmptyState").IsVisible);
        Assert.True(Shown(Part<Border>(panel, "PART_ContentArea")));
        panel.FooterContent = null;
        Assert.False(Part<Border>(panel, "PART_Footer").IsVisible);
        // The header stays visible without a title while HeaderActions are set.
        panel.Title = null;
        panel.HeaderActions = new Button();
        Assert.True(Part<StackPanel>(panel, "PART_Header").IsVisible);

        // Detaching and reattaching the panel must leave exactly one CollectionChanged handler on
        // its source.
        var items = new WatchedItems();
        panel.ItemsSource = items;
        var window = (Window)TopLevel.GetTopLevel(panel)!;
        window.Content = null;
        window.Content = panel;
        Assert.Equal(1, items.Listeners);
    }

    [AvaloniaFact]
    public void Section_shows_its_header_title_and_content()
    {
        var section = Show(new PeldevioSection { Title = "Datos generales", Content = new TextBlock { Text = "cuerpo" } });
        var header = section.GetVisualDescendants().OfType<PeldevioSectionHeader>().Single();
        Assert.Equal("Datos generales", header.Title);
        Assert.True(Shown(section.GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "Datos generales")));
        Assert.True(Shown(section.GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "cuerpo")));
    }
}
