/*
 * Shows one PDF page at a time in a control that builds its whole visual tree in code: a toolbar
 * row, a body with an optional sidebar, and a viewer area where a rendered page bitmap sits in a
 * scroller under loading and error overlays. Setting Source drives the rest: the property handler
 * disposes the previous document and bitmap, resets page and error state, then opens the file
 * synchronously and renders page one. Later changes to page, zoom, zoom mode, zoom limits or
 * viewer size go through OnPropertyChanged or the size handler into SyncPageUI, SyncZoomUI and
 * RenderCurrentPage, which read the shared open document and current property values. Fit modes
 * derive the zoom from the viewer area's laid-out size, so the shown zoom can differ from the Zoom
 * property. Print and download only raise events carrying the source path.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using System.IO;

namespace SolleVo.UiKit.Avalonia.Controls;

// Simple PDF viewer.
// Uses PdfPig for PDF parsing and SkiaSharp for page rendering.
// Provides a toolbar with page navigation, zoom, print and download buttons.
// Exposes events for page changes, zoom changes, load success/failure, and print/download requests.
public class PeldevioPdfViewer : ContentControl
{
    // --- Public properties ---

    public static readonly StyledProperty<string?> SourceProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, string?>(nameof(Source));

    /// <summary>
    /// One-based page number; the property itself is not clamped, so GoToPage and the render and
    /// zoom paths clamp it to 1..TotalPages where it is used.
    /// </summary>
    public static readonly StyledProperty<int> CurrentPageProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, int>(nameof(CurrentPage), defaultValue: 1);

    public static readonly StyledProperty<int> TotalPagesProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, int>(nameof(TotalPages));

    /// <summary>
    /// Zoom factor applied to PDF points, used as-is only in Custom mode; fit modes ignore it
    /// unless the viewer area has no size yet.
    /// </summary>
    public static readonly StyledProperty<double> ZoomProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, double>(nameof(Zoom), defaultValue: 1.0);

    public static readonly StyledProperty<double> MinZoomProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, double>(nameof(MinZoom), defaultValue: 0.25);

    public static readonly StyledProperty<double> MaxZoomProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, double>(nameof(MaxZoom), defaultValue: 5.0);

    /// <summary>
    /// Increment used by the zoom buttons and the grid that StepZoom rounds to; a value of zero or
    /// less is reset to 0.1 by the change handler.
    /// </summary>
    public static readonly StyledProperty<double> ZoomStepProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, double>(nameof(ZoomStep), defaultValue: 0.1);

    public static readonly StyledProperty<PeldevioPdfZoomMode> ZoomModeProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, PeldevioPdfZoomMode>(nameof(ZoomMode), defaultValue: PeldevioPdfZoomMode.FitWidth);

    public static readonly StyledProperty<PeldevioPdfScrollMode> ScrollModeProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, PeldevioPdfScrollMode>(nameof(ScrollMode), defaultValue: PeldevioPdfScrollMode.SinglePage);

    public static readonly StyledProperty<bool> ShowToolbarProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, bool>(nameof(ShowToolbar), defaultValue: true);

    public static readonly StyledProperty<bool> ShowSidebarProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, bool>(nameof(ShowSidebar), defaultValue: false);

    public static readonly StyledProperty<bool> ShowPrintButtonProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, bool>(nameof(ShowPrintButton), defaultValue: true);

    public static readonly StyledProperty<bool> ShowDownloadButtonProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, bool>(nameof(ShowDownloadButton), defaultValue: true);

    public static readonly StyledProperty<object?> SidebarContentProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, object?>(nameof(SidebarContent));

    /// <summary>
    /// IsLoading and HasError together decide whether the scroller or an overlay is visible; see
    /// the IsLoading branch and RefreshError.
    /// </summary>
    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, bool>(nameof(IsLoading));

    public static readonly StyledProperty<bool> HasErrorProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, bool>(nameof(HasError));

    public static readonly StyledProperty<string?> ErrorMessageProperty =
        AvaloniaProperty.Register<PeldevioPdfViewer, string?>(nameof(ErrorMessage));

    public string? Source
    {
        get => GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public int CurrentPage
    {
        get => GetValue(CurrentPageProperty);
        set => SetValue(CurrentPageProperty, value);
    }

    public int TotalPages
    {
        get => GetValue(TotalPagesProperty);
        set => SetValue(TotalPagesProperty, value);
    }

    public double Zoom
    {
        get => GetValue(ZoomProperty);
        set => SetValue(ZoomProperty, value);
    }

    public double MinZoom
    {
        get => GetValue(MinZoomProperty);
        set => SetValue(MinZoomProperty, value);
    }

    public double MaxZoom
    {
        get => GetValue(MaxZoomProperty);
        set => SetValue(MaxZoomProperty, value);
    }

    public double ZoomStep
    {
        get => GetValue(ZoomStepProperty);
        set => SetValue(ZoomStepProperty, value);
    }

    public PeldevioPdfZoomMode ZoomMode
    {
        get => GetValue(ZoomModeProperty);
        set => SetValue(ZoomModeProperty, value);
    }

    public PeldevioPdfScrollMode ScrollMode
    {
        get => GetValue(ScrollModeProperty);
        set => SetValue(ScrollModeProperty, value);
    }

    public bool ShowToolbar
    {
        get => GetValue(ShowToolbarProperty);
        set => SetValue(ShowToolbarProperty, value);
    }

    public bool ShowSidebar
    {
        get => GetValue(ShowSidebarProperty);
        set => SetValue(ShowSidebarProperty, value);
    }

    public bool ShowPrintButton
    {
        get => GetValue(ShowPrintButtonProperty);
        set => SetValue(ShowPrintButtonProperty, value);
    }

    public bool ShowDownloadButton
    {
        get => GetValue(ShowDownloadButtonProperty);
        set => SetValue(ShowDownloadButtonProperty, value);
    }

    public object? SidebarContent
    {
        get => GetValue(SidebarContentProperty);
        set => SetValue(SidebarContentProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public bool HasError
    {
        get => GetValue(HasErrorProperty);
        set => SetValue(HasErrorProperty, value);
    }

    public string? ErrorMessage
    {
        get => GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    /// <summary>
    /// PageChanged fires on every CurrentPage change, including the reset to 1 when Source changes,
    /// and ZoomChanged fires on Zoom or ZoomMode changes even when the rendered zoom stays the
    /// same.
    /// </summary>
    public event EventHandler<int>? PageChanged;
    public event EventHandler<double>? ZoomChanged;
    public event EventHandler? PdfLoaded;
    /// <summary>
    /// Raised by RefreshError whenever an error is showing, so both load failures and page render
    /// failures reach it, with the message text.
    /// </summary>
    public event EventHandler<string>? LoadFailed;
    /// <summary>
    /// The viewer does not print or save anything itself; these carry the Source path to the host,
    /// and fire only when Source is not blank.
    /// </summary>
    public event EventHandler<string>? PrintRequested;
    public event EventHandler<string>? DownloadRequested;

    /// <summary>
    /// Open document owned by this control; RefreshSource disposes it before replacing it, and null
    /// means nothing is loaded.
    /// </summary>
    private UglyToad.PdfPig.PdfDocument? _pdfDoc;

    /// <summary>
    /// Builds the full control tree once; all child controls are readonly fields wired to the
    /// handlers below, and RefreshState at the end applies the initial property values.
    /// </summary>
    public PeldevioPdfViewer()
    {
        _prevButton = new PeldevioIconButton
        {
            IconKey = "ChevronLeft",
            Title = "Página anterior",
            Size = "Small",
            Appearance = "Subtle",
            Width = 28,
            Height = 28,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _prevButton.Click += (_, _) => GoToPage(CurrentPage - 1);

        _pageInput = new TextBox
        {
            Text = "1",
            Width = 44,
            Height = 26,
            Padding = new Thickness(4, 0),
            FontSize = 13,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            VerticalContentAlignment = VerticalAlignment.Center
        };
        _pageInput.Classes.Add("peldevio-pdf-page-input");
        // Enter commits the typed page; text that does not parse falls back to CurrentPage, and
        // GoToPage then rewrites the box so bad input is replaced by the real page number.
        _pageInput.KeyDown += (_, e) =>
        {
            if (e.Key == Key.Enter)
                GoToPage(int.TryParse(_pageInput.Text, out var p) ? p : CurrentPage);
        };

        _pageIndicator = new TextBlock
        {
            Text = "/ 0",
            FontSize = 13,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(4, 0, 0, 0)
        };
        _pageIndicator.Classes.Add("peldevio-pdf-toolbar-text");

        _nextButton = new PeldevioIconButton
        {
            IconKey = "ChevronRight",
            Title = "Página siguiente",
            Size = "Small",
            Appearance = "Subtle",
            Width = 28,
            Height = 28,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _nextButton.Click += (_, _) => GoToPage(CurrentPage + 1);

        var pageNav = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };
        pageNav.Children.Add(_prevButton);
        pageNav.Children.Add(_pageInput);
        pageNav.Children.Add(_pageIndicator);
        pageNav.Children.Add(_nextButton);

        // Single Auto column on the left so the page navigation keeps its natural width while the
        // toolbar's star column absorbs the remaining space.
        var pageNavGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto"),
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center
        };
        pageNavGrid.Children.Add(pageNav);

        _toolbarLeft = pageNavGrid;

        _zoomOutButton = new PeldevioIconButton
        {
            IconKey = "ZoomOut",
            Title = "Alejar",
            Size = "Small",
            Appearance = "Subtle",
            Width = 28,
            Height = 28,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        // Zoom buttons pass plus or minus ZoomStep; StepZoom also forces Custom mode so the new
        // value is not overridden by a fit mode.
        _zoomOutButton.Click += (_, _) => StepZoom(-ZoomStep);

        _zoomLabel = new TextBlock
        {
            Text = "100%",
            FontSize = 13,
            MinWidth = 48,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        _zoomLabel.Classes.Add("peldevio-pdf-toolbar-text");

        _zoomInButton = new PeldevioIconButton
        {
            IconKey = "ZoomIn",
            Title = "Acercar",
            Size = "Small",
            Appearance = "Subtle",
            Width = 28,
            Height = 28,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _zoomInButton.Click += (_, _) => StepZoom(ZoomStep);

        var zoomBar = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };
        zoomBar.Children.Add(_zoomOutButton);
        zoomBar.Children.Add(_zoomLabel);
        zoomBar.Children.Add(_zoomInButton);

        _printButton = new PeldevioIconButton
        {
            IconKey = "Print",
            Title = "Imprimir",
            Size = "Small",
            Appearance = "Subtle",
            Width = 28,
            Height = 28,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _printButton.Click += (_, _) =>
        {
            if (!string.IsNullOrWhiteSpace(Source))
                PrintRequested?.Invoke(this, Source!);
        };

        _downloadButton = new PeldevioIconButton
        {
            IconKey = "Save",
            Title = "Descargar",
            Size = "Small",
            Appearance = "Subtle",
            Width = 28,
            Height = 28,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        _downloadButton.Click += (_, _) =>
        {
            if (!string.IsNullOrWhiteSpace(Source))
                DownloadRequested?.Invoke(this, Source!);
        };

        var outputBar = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };
        outputBar.Children.Add(_printButton);
        outputBar.Children.Add(_downloadButton);

        _toolbarExtraHost = new ContentPresenter
        {
            VerticalAlignment = VerticalAlignment.Center
        };

        // Right toolbar group in fixed column order: print and download, then zoom controls, then
        // an extra content slot.
        _toolbarRight = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,Auto,Auto"),
            ColumnSpacing = 8,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(outputBar, 0);
        Grid.SetColumn(zoomBar, 1);
        Grid.SetColumn(_toolbarExtraHost, 2);
        _toolbarRight.Children.Add(outputBar);
        _toolbarRight.Children.Add(zoomBar);
        _toolbarRight.Children.Add(_toolbarExtraHost);

        var toolbarGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto")
        };
        Grid.SetColumn(_toolbarLeft, 0);
        Grid.SetColumn(_toolbarRight, 1);

        toolbarGrid.Children.Add(_toolbarLeft);
        toolbarGrid.Children.Add(_toolbarRight);

        _toolbar = new Border
        {
            Padding = new Thickness(8, 4),
            MinHeight = 40,
            Child = toolbarGrid
        };
        _toolbar.Classes.Add("peldevio-pdf-toolbar");

        // The sidebar is 200 wide and starts hidden; ShowSidebar toggles it and SidebarContent
        // fills the presenter.
        _sidebarHost = new ContentPresenter();
        _sidebar = new Border
        {
            Width = 200,
            Child = _sidebarHost,
            IsVisible = false
        };
        _sidebar.Classes.Add("peldevio-pdf-sidebar");

        // Stretch None plus the explicit Width and Height set after rendering keeps the image at
        // its bitmap pixel size, so larger zooms make the ScrollViewer scroll instead of shrinking
        // the page.
        _pageImage = new Image
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Stretch = Stretch.None
        };
        _pageImage.Classes.Add("peldevio-pdf-page-image");

        // The 16-unit padding on each side is why the fit-zoom helpers subtract 32 from the viewer
        // area's size.
        var pageSurface = new Border
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Padding = new Thickness(16),
            Child = _pageImage
        };
        pageSurface.Classes.Add("peldevio-pdf-page-surface");

        _viewerScroller = new ScrollViewer
        {
            HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto,
            Content = pageSurface
        };

        _loadingText = new TextBlock
        {
            Text = "Cargando PDF...",
            FontSize = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        _loadingText.Classes.Add("peldevio-pdf-loading-text");

        _loadingOverlay = new Border
        {
            Child = _loadingText,
            IsVisible = false,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        _loadingOverlay.Classes.Add("peldevio-pdf-loading");

        _errorText = new TextBlock
        {
            FontSize = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            TextWrapping = TextWrapping.Wrap
        };
        _errorText.Classes.Add("peldevio-pdf-error-text");

        _errorOverlay = new Border
        {
            Child = _errorText,
            IsVisible = false,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        _errorOverlay.Classes.Add("peldevio-pdf-error");

        // All three children share one grid cell; later children draw on top, so the error overlay
        // covers the loading overlay, which covers the scroller.
        var viewerStack = new Grid();
        viewerStack.Children.Add(_viewerScroller);
        viewerStack.Children.Add(_loadingOverlay);
        viewerStack.Children.Add(_errorOverlay);

        _viewerArea = new Border
        {
            Child = viewerStack,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        _viewerArea.Classes.Add("peldevio-pdf-viewer-area");
        // Fit modes depend on the viewer area's bounds, so each resize recomputes the label and
        // re-renders; in Custom mode size does not affect zoom and the work is skipped.
        _viewerArea.SizeChanged += (_, _) =>
        {
            if (ZoomMode == PeldevioPdfZoomMode.Custom)
                return;

            SyncZoomUI();
            RenderCurrentPage();
        };

        // The sidebar column is Auto, so a hidden sidebar takes no width and the viewer area fills
        // the row.
        var body = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*")
        };
        Grid.SetColumn(_sidebar, 0);
        Grid.SetColumn(_viewerArea, 1);
        body.Children.Add(_sidebar);
        body.Children.Add(_viewerArea);

        _rootLayout = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*")
        };
        Grid.SetRow(_toolbar, 0);
        Grid.SetRow(body, 1);
        _rootLayout.Children.Add(_toolbar);
        _rootLayout.Children.Add(body);

        Content = _rootLayout;
        // Applies default property values to the freshly built controls, since OnPropertyChanged
        // does not run for defaults that were never set.
        RefreshState();
    }

    /// <summary>
    /// Central dispatcher: each branch handles one property group and returns; several branches
    /// write other properties, which re-enters this method for those properties.
    /// </summary>
    protected override void OnPropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == SourceProperty)
        {
            // A new Source resets and reloads everything, which also triggers the page, error and
            // loading branches through the properties RefreshSource writes.
            RefreshSource();
            return;
        }

        if (change.Property == CurrentPageProperty)
        {
            // Updates the toolbar before raising PageChanged so handlers see a consistent toolbar,
            // then draws the new page.
            SyncPageUI();
            PageChanged?.Invoke(this, CurrentPage);
            RenderCurrentPage();
            return;
        }

        if (change.Property == TotalPagesProperty)
        {
            SyncPageUI();
            SyncZoomUI();
            return;
        }

        if (change.Property == ZoomProperty || change.Property == ZoomModeProperty)
        {
            // Coercion first, because CoerceZoom may write Zoom back through SetCurrentValue; that
            // write re-enters this branch, so ZoomChanged and the render can run twice for one
            // out-of-range value.
            CoerceZoom();
            SyncZoomUI();
            ZoomChanged?.Invoke(this, Zoom);
            RenderCurrentPage();
            return;
        }

        if (change.Property == MinZoomProperty || change.Property == MaxZoomProperty)
        {
            CoerceZoom();
            SyncZoomUI();
            RenderCurrentPage();
            return;
        }

        if (change.Property == ZoomStepProperty)
        {
            // Guards StepZoom, which divides by ZoomStep; the reset re-enters this branch once
            // with 0.1 and then stops.
            if (ZoomStep <= 0)
                SetCurrentValue(ZoomStepProperty, 0.1);
            return;
        }

        if (change.Property == ShowToolbarProperty)
        {
            _toolbar.IsVisible = ShowToolbar;
            return;
        }

        if (change.Property == ShowSidebarProperty)
        {
            _sidebar.IsVisible = ShowSidebar;
            return;
        }

        if (change.Property == ShowPrintButtonProperty)
        {
            _printButton.IsVisible = ShowPrintButton;
            return;
        }

        if (change.Property == ShowDownloadButtonProperty)
        {
            _downloadButton.IsVisible = ShowDownloadButton;
            return;
        }

        if (change.Property == SidebarContentProperty)
        {
            _sidebarHost.Content = SidebarContent;
            return;
        }

        if (change.Property == IsLoadingProperty)
        {
            _loadingOverlay.IsVisible = IsLoading;
            // The scroller is visible only when neither loading nor an error is showing, mirroring
            // the rule in RefreshError.
            _viewerScroller.IsVisible = !IsLoading && !HasError;
            return;
        }

        // Both properties feed RefreshError because the overlay needs a true flag and a non-blank
        // message; whichever is written second makes the error appear.
        if (change.Property == HasErrorProperty || change.Property == ErrorMessageProperty)
        {
            RefreshError();
            return;
        }
    }

    /// <summary>
    /// Pushes every visual flag from current property values; only the constructor calls it.
    /// </summary>
    private void RefreshState()
    {
        _toolbar.IsVisible = ShowToolbar;
        _sidebar.IsVisible = ShowSidebar;
        _loadingOverlay.IsVisible = IsLoading;
        _printButton.IsVisible = ShowPrintButton;
        _downloadButton.IsVisible = ShowDownloadButton;

        SyncPageUI();
        SyncZoomUI();
        RefreshError();
    }

    /// <summary>
    /// Releases the old document and bitmap before clearing references, so nothing from the
    /// previous file stays alive or on screen.
    /// </summary>
    private void RefreshSource()
    {
        _pdfDoc?.Dispose();
        _pdfDoc = null;

        if (_pageImage.Source is IDisposable oldBmp)
            oldBmp.Dispose();

        _pageImage.Source = null;
        // NaN width and height return the image to automatic sizing after the fixed pixel size set
        // by the last render.
        _pageImage.Width = double.NaN;
        _pageImage.Height = double.NaN;
        // These writes go through OnPropertyChanged: CurrentPage = 1 raises PageChanged and runs a
        // render that only clears the image, since _pdfDoc is already null.
        TotalPages = 0;
        CurrentPage = 1;
        HasError = false;
        ErrorMessage = null;

        if (!string.IsNullOrWhiteSpace(Source))
        {
            IsLoading = true;
            // Loading runs synchronously on the caller's thread, so IsLoading is true only for the
            // duration of this call.
            LoadPdf();
        }
        else
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Opens the file at Source and publishes its page count; every failure path sets HasError
    /// before ErrorMessage and clears IsLoading, so the error overlay replaces the loading one.
    /// </summary>
    private void LoadPdf()
    {
        try
        {
            // Source is non-blank here because RefreshSource checks before calling.
            var path = Source!;
            if (!File.Exists(path))
            {
                HasError = true;
                ErrorMessage = $"Archivo no encontrado: {path}";
                IsLoading = false;
                return;
            }

            // PdfPig parses the document; any exception here or below is caught and turned into an
            // error message instead of escaping the property setter.
            _pdfDoc = UglyToad.PdfPig.PdfDocument.Open(path);
            TotalPages = _pdfDoc.NumberOfPages;
            // CurrentPage is normally already 1 from RefreshSource, so this write raises no
            // change; the explicit sync and render calls below are what draw the first page.
            CurrentPage = 1;
            IsLoading = false;
            PdfLoaded?.Invoke(this, EventArgs.Empty);

            SyncPageUI();
            SyncZoomUI();
            RenderCurrentPage();
        }
        catch (Exception ex)
        {
            HasError = true;
            ErrorMessage = $"Error al cargar PDF: {ex.Message}";
            IsLoading = false;
        }
    }

    /// <summary>
    /// Draws the current page into a bitmap sized by the effective zoom, then swaps it into the
    /// image; with no document or no pages it just clears the image.
    /// </summary>
    private void RenderCurrentPage()
    {
        if (_pdfDoc is null || TotalPages == 0)
        {
            if (_pageImage.Source is IDisposable bmp)
                bmp.Dispose();
            _pageImage.Source = null;
            _pageImage.Width = double.NaN;
            _pageImage.Height = double.NaN;
            return;
        }

        try
        {
            // Clamping keeps GetPage in range even when CurrentPage was set outside 1..TotalPages
            // directly.
            var pageNum = Math.Clamp(CurrentPage, 1, TotalPages);
            var pdfPage = _pdfDoc.GetPage(pageNum);

            var effectiveZoom = ResolveEffectiveZoom(pdfPage.Width, pdfPage.Height);
            // Bitmap size in pixels is page points times zoom, at least 1: a 612 by 792 point page
            // at zoom 1.5 gives 918 by 1188.
            var imgWidth = Math.Max(1, (int)Math.Round(pdfPage.Width * effectiveZoom));
            var imgHeight = Math.Max(1, (int)Math.Round(pdfPage.Height * effectiveZoom));

            // Draw each letter of the page at its position on a white background
            using var bitmap = new SkiaSharp.SKBitmap(imgWidth, imgHeight);
            using var canvas = new SkiaSharp.SKCanvas(bitmap);
            canvas.Clear(SkiaSharp.SKColors.White);

            var fontSize = 0f;
            SkiaSharp.SKFont? currentFont = null;
            SkiaSharp.SKPaint? currentPaint = null;

            foreach (var letter in pdfPage.Letters)
            {
                // Font and paint are recreated only when the point size differs from the previous
                // letter's, and the old pair is disposed first, so runs of same-size text share
                // one font.
                if (letter.PointSize != fontSize || currentFont is null || currentPaint is null)
                {
                    currentFont?.Dispose();
                    currentPaint?.Dispose();
                    fontSize = (float)letter.PointSize;
                    // The font size is scaled by the zoom so text matches the scaled positions;
                    // every letter uses the default typeface, whatever font the PDF declares.
                    currentFont = new SkiaSharp.SKFont(SkiaSharp.SKTypeface.Default, fontSize * (float)effectiveZoom, 1f, 0f);
                    currentPaint = new SkiaSharp.SKPaint
                    {
                        Color = SkiaSharp.SKColors.Black,
                        IsAntialias = true
                    };
                }

                float x = (float)(letter.StartBaseLine.X * effectiveZoom);
                // PDF y grows upward from the bottom and Skia y grows downward from the top, so y
                // is flipped against the page height: baseline 700 on a 792 page at zoom 1.5 lands
                // at (792 - 700) * 1.5 = 138.
                float y = (float)((pdfPage.Height - letter.StartBaseLine.Y) * effectiveZoom);

                canvas.DrawText(letter.Value.ToString(), x, y, SkiaSharp.SKTextAlign.Left, currentFont, currentPaint);
            }

            // Releases the last font and paint, which the loop leaves alive after its final
            // letter.
            currentFont?.Dispose();
            currentPaint?.Dispose();

            // The Skia bitmap is encoded to PNG in memory and decoded into an Avalonia Bitmap,
            // which is how the pixels cross from SkiaSharp to the Image control.
            using var image = SkiaSharp.SKImage.FromBitmap(bitmap);
            using var data = image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            using var stream = data.AsStream();
            var avBitmap = new Bitmap(stream);

            // The old bitmap is disposed only after the new one is built, so a failure earlier
            // leaves the previous page on screen.
            if (_pageImage.Source is IDisposable oldBmp)
                oldBmp.Dispose();

            _pageImage.Source = avBitmap;
            _pageImage.Width = imgWidth;
            _pageImage.Height = imgHeight;
            // A successful render clears any earlier error, including a previous render failure.
            HasError = false;
            ErrorMessage = null;
        }
        catch (Exception ex)
        {
            HasError = true;
            ErrorMessage = $"Error al renderizar página {CurrentPage}: {ex.Message}";
            IsLoading = false;
        }
    }

    /// <summary>
    /// Shows the error overlay only when HasError is set and the message is non-blank, and raises
    /// LoadFailed on every call where that holds.
    /// </summary>
    private void RefreshError()
    {
        var hasError = HasError && !string.IsNullOrWhiteSpace(ErrorMessage);
        _errorOverlay.IsVisible = hasError;
        _errorText.Text = ErrorMessage;
        _viewerScroller.IsVisible = !hasError && !IsLoading;

        if (hasError)
            LoadFailed?.Invoke(this, ErrorMessage!);
    }

    /// <summary>
    /// Mirrors CurrentPage and TotalPages into the toolbar; with zero pages both arrows are
    /// disabled because CurrentPage is at least 1.
    /// </summary>
    private void SyncPageUI()
    {
        _pageInput.Text = CurrentPage.ToString();
        _pageIndicator.Text = $"/ {Math.Max(TotalPages, 0)}";
        _prevButton.IsEnabled = CurrentPage > 1;
        _nextButton.IsEnabled = CurrentPage < TotalPages;
    }

    /// <summary>
    /// Shows the zoom actually used for drawing, not the raw Zoom property, so a fit mode showing
    /// 147% disables zoom-in once that value reaches MaxZoom.
    /// </summary>
    private void SyncZoomUI()
    {
        _zoomLabel.Text = $"{ResolveDisplayZoom() * 100:F0}%";
        _zoomOutButton.IsEnabled = ResolveDisplayZoom() > MinZoom;
        _zoomInButton.IsEnabled = ResolveDisplayZoom() < MaxZoom;
    }

    /// <summary>
    /// Clamps to 1..TotalPages, for example 15 becomes 10 in a 10-page file and 0 becomes 1; with
    /// no pages loaded only the lower bound applies.
    /// </summary>
    private void GoToPage(int page)
    {
        if (page < 1) page = 1;
        if (TotalPages > 0 && page > TotalPages) page = TotalPages;
        CurrentPage = page;
        SyncPageUI(); // también si la página no cambió: el cuadro vuelve a mostrarla
    }

    private void StepZoom(double delta)
    {
        // Steps from the displayed zoom and snaps to a multiple of ZoomStep: fit width at 1.37
        // plus 0.1 gives 1.47 / 0.1 = 14.7, rounded to 15, so 1.5.
        var newZoom = Math.Round((ResolveDisplayZoom() + delta) / ZoomStep) * ZoomStep;
        if (newZoom < MinZoom) newZoom = MinZoom;
        if (newZoom > MaxZoom) newZoom = MaxZoom;

        // Mode is switched before Zoom is written, so each write triggers its own render; the
        // first draws at the old Zoom in Custom mode, the second at the new value.
        ZoomMode = PeldevioPdfZoomMode.Custom;
        Zoom = newZoom;
    }

    /// <summary>
    /// Keeps MinZoom at least 0.01, MaxZoom at least MinZoom and Zoom between them: Min 0, Max 5,
    /// Zoom 7 becomes 0.01, 5 and 5.
    /// </summary>
    private void CoerceZoom()
    {
        var min = Math.Max(0.01, MinZoom);
        var max = Math.Max(min, MaxZoom);
        var zoom = Math.Clamp(Zoom, min, max);

        // Writes back only when a value actually moved beyond the tolerance, so the re-entrant
        // change handler stops after one pass.
        if (!AreClose(MinZoom, min)) SetCurrentValue(MinZoomProperty, min);
        if (!AreClose(MaxZoom, max)) SetCurrentValue(MaxZoomProperty, max);
        if (!AreClose(Zoom, zoom)) SetCurrentValue(ZoomProperty, zoom);
    }

    /// <summary>
    /// Without a loaded page there is no page size to fit, so the raw Zoom stands in for the
    /// display value.
    /// </summary>
    private double ResolveDisplayZoom()
    {
        if (_pdfDoc is null || TotalPages == 0)
            return Zoom;

        var pageNum = Math.Clamp(CurrentPage, 1, TotalPages);
        var pdfPage = _pdfDoc.GetPage(pageNum);
        return ResolveEffectiveZoom(pdfPage.Width, pdfPage.Height);
    }

    /// <summary>
    /// Picks the zoom for the current mode and clamps it between the lower limit of at least 0.01
    /// and the larger of MinZoom and MaxZoom; FitBoth takes the smaller fit so the whole page fits.
    /// </summary>
    private double ResolveEffectiveZoom(double pageWidth, double pageHeight)
    {
        var resolved = ZoomMode switch
        {
            PeldevioPdfZoomMode.FitWidth => ResolveFitWidthZoom(pageWidth),
            PeldevioPdfZoomMode.FitHeight => ResolveFitHeightZoom(pageHeight),
            PeldevioPdfZoomMode.FitBoth => Math.Min(ResolveFitWidthZoom(pageWidth), ResolveFitHeightZoom(pageHeight)),
            _ => Zoom
        };

        return Math.Clamp(resolved, Math.Max(0.01, MinZoom), Math.Max(MinZoom, MaxZoom));
    }

    private double ResolveFitWidthZoom(double pageWidth)
    {
        // Before the first layout the bounds are zero, so the raw Zoom is used until the size
        // handler renders again with real bounds.
        if (pageWidth <= 0 || _viewerArea.Bounds.Width <= 0)
            return Zoom;

        // Subtracts the page surface's 16 padding on both sides: a 932-wide area and a 612-point
        // page give 900 / 612, about 1.47.
        var availableWidth = _viewerArea.Bounds.Width - 32;
        return Math.Max(0.01, availableWidth / pageWidth);
    }

    private double ResolveFitHeightZoom(double pageHeight)
    {
        // Same fallback and padding rule as the width fit, applied to height.
        if (pageHeight <= 0 || _viewerArea.Bounds.Height <= 0)
            return Zoom;

        var availableHeight = _viewerArea.Bounds.Height - 32;
        return Math.Max(0.01, availableHeight / pageHeight);
    }

    /// <summary>
    /// Tolerance comparison for zoom values, so float noise from clamping does not trigger extra
    /// property writes.
    /// </summary>
    private static bool AreClose(double left, double right)
    {
        return Math.Abs(left - right) < 0.0001;
    }

    private readonly Grid _rootLayout;
    private readonly Border _toolbar;
    private readonly Grid _toolbarLeft;
    private readonly PeldevioIconButton _prevButton;
    private readonly PeldevioIconButton _nextButton;
    private readonly TextBlock _pageIndicator;
    private readonly TextBox _pageInput;
    private readonly Grid _toolbarRight;
    private readonly PeldevioIconButton _zoomOutButton;
    private readonly TextBlock _zoomLabel;
    private readonly PeldevioIconButton _zoomInButton;
    /// <summary>
    /// Third column of the right toolbar group; nothing in this class assigns its content.
    /// </summary>
    private readonly ContentPresenter _toolbarExtraHost;
    private readonly PeldevioIconButton _printButton;
    private readonly PeldevioIconButton _downloadButton;
    private readonly Border _sidebar;
    private readonly ContentPresenter _sidebarHost;
    /// <summary>
    /// Its bounds are the reference size for the fit zoom modes, and its SizeChanged drives
    /// re-rendering.
    /// </summary>
    private readonly Border _viewerArea;
    private readonly ScrollViewer _viewerScroller;
    private readonly Border _loadingOverlay;
    private readonly TextBlock _loadingText;
    private readonly Border _errorOverlay;
    private readonly TextBlock _errorText;
    private readonly Image _pageImage;
}
