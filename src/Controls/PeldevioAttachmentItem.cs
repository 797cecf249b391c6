/*
 * Shows one attachment row and drives its look through style classes and template parts. The file
 * type is detected from the extension of FileName unless the app has set a different FileType. The
 * status text is filled from Status unless the app supplied its own text. OnApplyTemplate finds
 * the named parts and binds the four command properties to them. RefreshState then sets the file-,
 * status- and has- classes, the icon glyph and colours, and which action controls are visible.
 * RefreshState runs from the constructor, after the template is applied, and whenever one of the
 * listed properties changes.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>
    /// Item visual de anexo na listagem.
    /// Exibe nome, icone, tamanho, status e comandos de acao.
    /// </summary>
    public class PeldevioAttachmentItem : ContentControl
    {
        public static readonly StyledProperty<string?> FileNameProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, string?>(nameof(FileName), null);

        public static readonly StyledProperty<string?> DescriptionProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, string?>(nameof(Description), null);

        public static readonly StyledProperty<string?> FileSizeTextProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, string?>(nameof(FileSizeText), null);

        public static readonly StyledProperty<PeldevioFileType> FileTypeProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, PeldevioFileType>(
                nameof(FileType),
                PeldevioFileType.Unknown);

        /// <summary>
        /// Defaults to None, which gets its own status-none class and no automatic status text.
        /// </summary>
        public static readonly StyledProperty<PeldevioAttachmentStatus> StatusProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, PeldevioAttachmentStatus>(
                nameof(Status),
                PeldevioAttachmentStatus.None);

        public static readonly StyledProperty<string?> StatusTextProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, string?>(nameof(StatusText), null);

        public static readonly StyledProperty<string?> UploadedByProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, string?>(nameof(UploadedBy), null);

        public static readonly StyledProperty<string?> UploadedAtTextProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, string?>(nameof(UploadedAtText), null);

        /// <summary>
        /// RefreshState does not read this value, and a change to it does not trigger a refresh, so
        /// showing it is left to the template.
        /// </summary>
        public static readonly StyledProperty<double> UploadProgressProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, double>(nameof(UploadProgress), 0d);

        public static readonly StyledProperty<bool> CanPreviewProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, bool>(nameof(CanPreview), true);

        public static readonly StyledProperty<bool> CanDownloadProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, bool>(nameof(CanDownload), true);

        public static readonly StyledProperty<bool> CanDeleteProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, bool>(nameof(CanDelete), true);

        /// <summary>
        /// Replace is off by default while preview, download and delete are on, so the more button
        /// is visible by default because CanDelete is true.
        /// </summary>
        public static readonly StyledProperty<bool> CanReplaceProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, bool>(nameof(CanReplace), false);

        public static readonly StyledProperty<ICommand?> PreviewCommandProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, ICommand?>(nameof(PreviewCommand), null);

        public static readonly StyledProperty<ICommand?> DownloadCommandProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, ICommand?>(nameof(DownloadCommand), null);

        public static readonly StyledProperty<ICommand?> DeleteCommandProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, ICommand?>(nameof(DeleteCommand), null);

        public static readonly StyledProperty<ICommand?> ReplaceCommandProperty =
            AvaloniaProperty.Register<PeldevioAttachmentItem, ICommand?>(nameof(ReplaceCommand), null);

        /// <summary>
        /// Holds the last status text this control generated itself. A StatusText equal to it
        /// counts as automatic and may be replaced; any other non-blank text is kept.
        /// </summary>
        private string? _autoStatusText;
        /// <summary>
        /// Holds the last file type detected from FileName. A FileType equal to it counts as
        /// automatic and follows later name changes.
        /// </summary>
        private PeldevioFileType _autoFileType;
        /// <summary>
        /// These template parts are null until OnApplyTemplate finds them, and stay null when the
        /// template lacks a part, so every use below checks for null.
        /// </summary>
        private TextBlock? _fileIcon;
        private Button? _previewButton;
        private Button? _downloadButton;
        private Button? _moreButton;
        private MenuItem? _deleteMenuItem;
        private MenuItem? _replaceMenuItem;

        /// <summary>Nome do arquivo com extensao.</summary>
        public string? FileName
        {
            get => GetValue(FileNameProperty);
            set => SetValue(FileNameProperty, value);
        }

        /// <summary>Descricao opcional do anexo.</summary>
        public string? Description
        {
            get => GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        /// <summary>Tamanho formatado (KB/MB/GB).</summary>
        public string? FileSizeText
        {
            get => GetValue(FileSizeTextProperty);
            set => SetValue(FileSizeTextProperty, value);
        }

        /// <summary>Tipo do arquivo.</summary>
        public PeldevioFileType FileType
        {
            get => GetValue(FileTypeProperty);
            set => SetValue(FileTypeProperty, value);
        }

        /// <summary>Status atual do anexo.</summary>
        public PeldevioAttachmentStatus Status
        {
            get => GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        /// <summary>Texto exibido para o status.</summary>
        public string? StatusText
        {
            get => GetValue(StatusTextProperty);
            set => SetValue(StatusTextProperty, value);
        }

        /// <summary>Usuario que enviou o anexo.</summary>
        public string? UploadedBy
        {
            get => GetValue(UploadedByProperty);
            set => SetValue(UploadedByProperty, value);
        }

        /// <summary>Data/hora do upload formatada.</summary>
        public string? UploadedAtText
        {
            get => GetValue(UploadedAtTextProperty);
            set => SetValue(UploadedAtTextProperty, value);
        }

        /// <summary>Progresso do upload (0-100).</summary>
        public double UploadProgress
        {
            get => GetValue(UploadProgressProperty);
            set => SetValue(UploadProgressProperty, value);
        }

        /// <summary>Se permite visualizar.</summary>
        public bool CanPreview
        {
            get => GetValue(CanPreviewProperty);
            set => SetValue(CanPreviewProperty, value);
        }

        /// <summary>Se permite download.</summary>
        public bool CanDownload
        {
            get => GetValue(CanDownloadProperty);
            set => SetValue(CanDownloadProperty, value);
        }

        /// <summary>Se permite excluir.</summary>
        public bool CanDelete
        {
            get => GetValue(CanDeleteProperty);
            set => SetValue(CanDeleteProperty, value);
        }

        /// <summary>Se permite substituir.</summary>
        public bool CanReplace
        {
            get => GetValue(CanReplaceProperty);
            set => SetValue(CanReplaceProperty, value);
        }

        /// <summary>Comando de visualizar.</summary>
        public ICommand? PreviewCommand
        {
            get => GetValue(PreviewCommandProperty);
            set => SetValue(PreviewCommandProperty, value);
        }

        /// <summary>Comando de download.</summary>
        public ICommand? DownloadCommand
        {
            get => GetValue(DownloadCommandProperty);
            set => SetValue(DownloadCommandProperty, value);
        }

        /// <summary>Comando de excluir.</summary>
        public ICommand? DeleteCommand
        {
            get => GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        /// <summary>Comando de substituir.</summary>
        public ICommand? ReplaceCommand
        {
            get => GetValue(ReplaceCommandProperty);
            set => SetValue(ReplaceCommandProperty, value);
        }

        /// <summary>
        /// Detection runs before the first refresh so that the initial file classes already use the
        /// type derived from FileName.
        /// </summary>
        public PeldevioAttachmentItem()
        {
            DetectFileTypeFromName();
            RefreshState();
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // Find returns null for a missing part, and each such part is then skipped instead of
            // causing a failure.
            _fileIcon = e.NameScope.Find<TextBlock>("PART_FileIcon");
            _previewButton = e.NameScope.Find<Button>("PART_PreviewBtn");
            _downloadButton = e.NameScope.Find<Button>("PART_DownloadBtn");
            _moreButton = e.NameScope.Find<Button>("PART_MoreBtn");
            _deleteMenuItem = e.NameScope.Find<MenuItem>("PART_DeleteMenuItem");
            _replaceMenuItem = e.NameScope.Find<MenuItem>("PART_ReplaceMenuItem");

            // The indexer with ! creates a binding from this control's command property to the
            // part's Command. Later changes to PreviewCommand and the other commands therefore
            // reach the parts without another template pass.
            if (_previewButton != null) _previewButton[!Button.CommandProperty] = this[!PreviewCommandProperty];
            if (_downloadButton != null) _downloadButton[!Button.CommandProperty] = this[!DownloadCommandProperty];
            if (_deleteMenuItem != null) _deleteMenuItem[!MenuItem.CommandProperty] = this[!DeleteCommandProperty];
            if (_replaceMenuItem != null) _replaceMenuItem[!MenuItem.CommandProperty] = this[!ReplaceCommandProperty];
            // The more button has no command of its own; a click opens the context menu attached
            // to it, if there is one.
            if (_moreButton != null) _moreButton.Click += (_, _) => _moreButton.ContextMenu?.Open(_moreButton);

            // Refreshes again because the earlier refreshes ran before any parts were found, so
            // the glyph, colours and visibility are first applied to the template here.
            RefreshState();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Type detection goes first so that RefreshState below sees the new FileType.
            // Assigning FileType inside detection raises its own change, which is also in the
            // refresh list.
            if (change.Property == FileNameProperty)
            {
                DetectFileTypeFromName();
            }

            // Changes to StatusText, FileSizeText, UploadProgress and the command properties are
            // not listed. Because of that, assigning StatusText inside RefreshState does not call
            // RefreshState again.
            if (change.Property == StatusProperty ||
                change.Property == FileNameProperty ||
                change.Property == FileTypeProperty ||
                change.Property == DescriptionProperty ||
                change.Property == UploadedByProperty ||
                change.Property == UploadedAtTextProperty ||
                change.Property == CanPreviewProperty ||
                change.Property == CanDownloadProperty ||
                change.Property == CanDeleteProperty ||
                change.Property == CanReplaceProperty)
            {
                RefreshState();
            }
        }

        private void DetectFileTypeFromName()
        {
            // A FileType set by the app stays; only the detected one follows FileName.
            if (FileType != _autoFileType)
                return;

            // The name is lowercased before matching. For example, "Relatorio.PDF" becomes
            // "relatorio.pdf" and gives Pdf, and a null name becomes an empty string and gives
            // Unknown.
            _autoFileType = DetectFileType(FileName?.ToLowerInvariant() ?? string.Empty);
            FileType = _autoFileType;
        }

        /// <summary>
        /// Checks only the end of the already lowercased name, in the order Pdf, Image, Word,
        /// Excel, Text, Zip, Video, Audio. A name such as "data.tar.gz", or one with no extension,
        /// matches none and gives Unknown. Checking ".doc" before ".docx" does no harm, because
        /// ".docx" does not end with ".doc".
        /// </summary>
        private static PeldevioFileType DetectFileType(string fileName)
        {
            if (fileName.EndsWith(".pdf"))
            {
                return PeldevioFileType.Pdf;
            }

            if (fileName.EndsWith(".jpg") || fileName.EndsWith(".jpeg") || fileName.EndsWith(".png") ||
                fileName.EndsWith(".gif") || fileName.EndsWith(".bmp") || fileName.EndsWith(".webp") || fileName.EndsWith(".svg"))
            {
                return PeldevioFileType.Image;
            }

            if (fileName.EndsWith(".doc") || fileName.EndsWith(".docx") || fileName.EndsWith(".rtf"))
            {
                return PeldevioFileType.Word;
            }

            if (fileName.EndsWith(".xls") || fileName.EndsWith(".xlsx") || fileName.EndsWith(".csv"))
            {
                return PeldevioFileType.Excel;
            }

            if (fileName.EndsWith(".txt"))
            {
                return PeldevioFileType.Text;
            }

            if (fileName.EndsWith(".zip") || fileName.EndsWith(".rar") || fileName.EndsWith(".7z"))
            {
                return PeldevioFileType.Zip;
            }

            if (fileName.EndsWith(".mp4") || fileName.EndsWith(".avi") || fileName.EndsWith(".mov") || fileName.EndsWith(".mkv") || fileName.EndsWith(".webm"))
            {
                return PeldevioFileType.Video;
            }

            if (fileName.EndsWith(".mp3") || fileName.EndsWith(".wav") || fileName.EndsWith(".ogg") || fileName.EndsWith(".m4a") || fileName.EndsWith(".flac"))
            {
                return PeldevioFileType.Audio;
            }

            return PeldevioFileType.Unknown;
        }

        private void RefreshState()
        {
            // Video and Audio match none of these seven classes, so items of those types carry no
            // file- class and differ only through their icon glyph.
            var fileType = FileType;
            Classes.Set("file-pdf", fileType == PeldevioFileType.Pdf);
            Classes.Set("file-image", fileType == PeldevioFileType.Image);
            Classes.Set("file-word", fileType == PeldevioFileType.Word);
            Classes.Set("file-excel", fileType == PeldevioFileType.Excel);
            Classes.Set("file-text", fileType == PeldevioFileType.Text);
            Classes.Set("file-zip", fileType == PeldevioFileType.Zip);
            Classes.Set("file-unknown", fileType == PeldevioFileType.Unknown);

            var status = Status;
            Classes.Set("status-none", status == PeldevioAttachmentStatus.None);
            Classes.Set("status-uploading", status == PeldevioAttachmentStatus.Uploading);
            Classes.Set("status-uploaded", status == PeldevioAttachmentStatus.Uploaded);
            // Pending and PendingValidation share this class, and below they also get the same
            // automatic text.
            Classes.Set("status-pending", status is PeldevioAttachmentStatus.Pending or PeldevioAttachmentStatus.PendingValidation);
            Classes.Set("status-validated", status == PeldevioAttachmentStatus.Validated);
            Classes.Set("status-rejected", status == PeldevioAttachmentStatus.Rejected);
            Classes.Set("status-error", status == PeldevioAttachmentStatus.Error);
            Classes.Set("status-locked", status == PeldevioAttachmentStatus.Locked);

            // Whitespace-only text counts as absent, so such values leave the has- classes unset.
            Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
            Classes.Set("has-uploadedby", !string.IsNullOrWhiteSpace(UploadedBy));
            Classes.Set("has-uploadedat", !string.IsNullOrWhiteSpace(UploadedAtText));

            // The status text is regenerated when it is blank or still equal to the last generated
            // text. For example, Status changing from Uploading to Uploaded turns "Subiendo..."
            // into "Subido", while text set by the app survives status changes. None maps to null.
            if (string.IsNullOrWhiteSpace(StatusText) || StatusText == _autoStatusText)
            {
                _autoStatusText = Status switch
                {
                    PeldevioAttachmentStatus.Pending => "Pendiente",
                    PeldevioAttachmentStatus.Uploading => "Subiendo...",
                    PeldevioAttachmentStatus.Uploaded => "Subido",
                    PeldevioAttachmentStatus.PendingValidation => "Pendiente",
                    PeldevioAttachmentStatus.Validated => "Validado",
                    PeldevioAttachmentStatus.Rejected => "Rechazado",
                    PeldevioAttachmentStatus.Error => "Error",
                    PeldevioAttachmentStatus.Locked => "Bloqueado",
                    _ => null
                };
                // Writing the value back makes StatusText equal _autoStatusText, so the next
                // status change is still recognised as automatic text and replaced.
                StatusText = _autoStatusText;
            }

            if (_fileIcon != null) _fileIcon.Text = GetFileIconGlyph(fileType);
            if (_fileIcon != null) _fileIcon.Foreground = new SolidColorBrush(GetFileIconForeground(fileType));
            // The background colour is applied to the icon's parent only when that parent is a
            // Border. New brushes are created on every refresh.
            if (_fileIcon?.Parent is Border iconBox) iconBox.Background = new SolidColorBrush(GetFileIconBackground(fileType));
            if (_previewButton != null) _previewButton.IsVisible = CanPreview;
            if (_downloadButton != null) _downloadButton.IsVisible = CanDownload;
            // The more button stays visible while at least one of its menu actions is allowed. For
            // example, CanDelete false with CanReplace true keeps it visible with only the replace
            // item shown.
            if (_moreButton != null) _moreButton.IsVisible = CanDelete || CanReplace;
            if (_deleteMenuItem != null) _deleteMenuItem.IsVisible = CanDelete;
            if (_replaceMenuItem != null) _replaceMenuItem.IsVisible = CanReplace;
        }

        public static string GetFileIconGlyph(PeldevioFileType fileType)
        {
            // Icon names of the kit's icon font (FluentIconGlyphs).
            var key = fileType switch
            {
                PeldevioFileType.Pdf => "DocumentPdf",
                PeldevioFileType.Image => "Image",
                PeldevioFileType.Word => "DocumentText",
                PeldevioFileType.Excel => "DocumentTable",
                PeldevioFileType.Zip => "FolderZip",
                PeldevioFileType.Text => "DocumentText",
                PeldevioFileType.Video => "Video",
                PeldevioFileType.Audio => "MusicNote2",
                _ => "Document"
            };
            // When the key cannot be resolved through FluentIconGlyphs, the icon text is an empty
            // string rather than an error. Word and Text share one glyph.
            return FluentIconGlyphs.TryResolve(key, out var glyph) ? glyph : string.Empty;
        }

        /// <summary>
        /// Word and Excel share one background, and Text shares the fallback colour used by
        /// Unknown, Video and Audio.
        /// </summary>
        public static Color GetFileIconBackground(PeldevioFileType fileType)
        {
            return fileType switch
            {
                PeldevioFileType.Pdf => Color.Parse("#FEF2F2"),
                PeldevioFileType.Image => Color.Parse("#EFF6FF"),
                PeldevioFileType.Word => Color.Parse("#F0FDF4"),
                PeldevioFileType.Excel => Color.Parse("#F0FDF4"),
                PeldevioFileType.Zip => Color.Parse("#FEFCE8"),
                PeldevioFileType.Text => Color.Parse("#F8FAFC"),
                _ => Color.Parse("#F8FAFC")
            };
        }

        /// <summary>
        /// Uses the same grouping as the background, so Word and Excel look alike and Text matches
        /// the fallback.
        /// </summary>
        public static Color GetFileIconForeground(PeldevioFileType fileType)
        {
            return fileType switch
            {
                PeldevioFileType.Pdf => Color.Parse("#DC2626"),
                PeldevioFileType.Image => Color.Parse("#2563EB"),
                PeldevioFileType.Word => Color.Parse("#059669"),
                PeldevioFileType.Excel => Color.Parse("#059669"),
                PeldevioFileType.Zip => Color.Parse("#CA8A04"),
                PeldevioFileType.Text => Color.Parse("#64748B"),
                _ => Color.Parse("#64748B")
            };
        }
    }
}
