/*
 * Builds, in code, the control template for one attachment row: a bordered three-column grid
 * holding a file-type icon, a stack with the name, metadata and upload progress, and a right-hand
 * stack with size, status badge and action buttons. Local helper functions write values at
 * Template priority, bind brushes to dynamic resources so they follow theme changes, bind texts to
 * the templated PeldevioAttachmentItem's properties, and register named PART_ elements in the
 * supplied name scope. Most optional parts start hidden here, so anything showing them must write
 * IsVisible at a priority that outranks Template.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using SolleVo.UiKit.Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Themes;

public partial class PeldevioThemeStyles
{
    internal static partial class TemplateBuilders
    {
        /// <summary>
        /// Builds the visual tree of a single attachment row.
        /// </summary>
        public static Control BuildAttachmentItemTemplate(INameScope nameScope)
        {
            // Template priority ranks below local values and triggered style setters, so
            // per-instance values and pseudo-class styles can override anything this builder
            // writes.
            void Set<T>(AvaloniaObject target, StyledProperty<T> property, T value) =>
                target.SetValue(property, value, BindingPriority.Template);

            // The brush is looked up by key at runtime, so a theme or resource change updates the
            // element without rebuilding the tree.
            void BindResource(AvaloniaObject target, AvaloniaProperty property, string key) =>
                target.Bind(property, new DynamicResourceExtension(key));

            // Pulls the value from the templated control's property, so the part follows later
            // changes to that property.
            void BindTemplate(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty source) =>
                target.Bind(property, new TemplateBinding(source));

            // Sets the name and registers it so the parts can be found by name later. Each name
            // used below appears once, since registering a name a second time in the same scope
            // fails.
            T Named<T>(T element, string name) where T : StyledElement
            {
                element.Name = name;
                nameScope.Register(name, element);
                return element;
            }

            // Every call passes exactly one of source (a bound text) or text (a fixed string such
            // as the separator dot), and all metadata texts share the 12pt size.
            TextBlock MetaText(string name, AvaloniaProperty? source, string? text, string brushKey)
            {
                var block = Named(new TextBlock(), name);
                if (source is not null) BindTemplate(block, TextBlock.TextProperty, source);
                if (text is not null) Set(block, TextBlock.TextProperty, text);
                Set(block, TextBlock.FontSizeProperty, 12d);
                BindResource(block, TextBlock.ForegroundProperty, brushKey);
                return block;
            }

            // Writes only content, size and padding. The foreground, cursor, flat look and hidden
            // state are applied afterwards by FinishLinkButton.
            Button LinkButton(string name, string content, double fontSize, Thickness padding, string foregroundKey)
            {
                var button = Named(new Button(), name);
                Set(button, ContentControl.ContentProperty, content);
                Set(button, TemplatedControl.FontSizeProperty, fontSize);
                Set(button, TemplatedControl.PaddingProperty, padding);
                return button;
            }

            // Turns a plain Button into a borderless, transparent, hand-cursor link. It also hides
            // the button, so each action starts invisible.
            void FinishLinkButton(Button button, string foregroundKey)
            {
                Set(button, InputElement.CursorProperty, new Cursor(StandardCursorType.Hand));
                Set(button, TemplatedControl.BackgroundProperty, Brushes.Transparent);
                Set(button, TemplatedControl.BorderThicknessProperty, new Thickness(0));
                BindResource(button, TemplatedControl.ForegroundProperty, foregroundKey);
                Set(button, Visual.IsVisibleProperty, false);
            }

            // Row container
            var root = new Border();
            // A transparent rather than absent background makes the whole row area hit-testable,
            // so :pointerover fires across the row and not only over its children.
            Set(root, Border.BackgroundProperty, Brushes.Transparent);
            BindResource(root, Border.BorderBrushProperty, "PeldevioBrushBorder");
            // Bottom-only border draws a divider line between stacked rows.
            Set(root, Border.BorderThicknessProperty, new Thickness(0, 0, 0, 1));
            Set(root, Decorator.PaddingProperty, new Thickness(0, 8, 0, 8));
            // The pseudo-class setter is a triggered style value, which outranks the
            // Template-priority transparent background, so the hover brush shows while the pointer
            // is over the row.
            root.Styles.Add(new Style(x => x.OfType<Border>().Class(":pointerover"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("PeldevioBrushInteractiveHover")),
                },
            });

            // Fixed 40px icon column, 160px side column, and the star column takes the rest. For
            // example, a 500px-wide row leaves 300px for the name and metadata.
            var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("40,*,160") };
            root.Child = grid;

            // File type icon
            var iconBox = Named(new Border(), "PART_FileIconBox");
            grid.Children.Add(iconBox);
            // 36px square inside the 40px column leaves a small gap before the text column. Top
            // alignment keeps the icon at the first line when the info stack grows taller with
            // metadata and progress.
            Set(iconBox, Layoutable.WidthProperty, 36d);
            Set(iconBox, Layoutable.HeightProperty, 36d);
            Set(iconBox, Border.CornerRadiusProperty, new CornerRadius(8));
            BindResource(iconBox, Border.BackgroundProperty, "PeldevioBrushSurfaceSubtle");
            Set(iconBox, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top);

            // The glyph text is not set here, so the icon stays empty until a value is written
            // into this named part.
            var fileIcon = Named(new TextBlock(), "PART_FileIcon");
            iconBox.Child = fileIcon;
            Set(fileIcon, TextBlock.FontFamilyProperty, FluentIconGlyphs.FontFamily);
            Set(fileIcon, TextBlock.FontSizeProperty, 18d);
            BindResource(fileIcon, TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
            Set(fileIcon, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            Set(fileIcon, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);

            // Name, metadata and progress
            var info = new StackPanel();
            grid.Children.Add(info);
            Set(info, Grid.ColumnProperty, 1);
            Set(info, StackPanel.SpacingProperty, 1d);
            Set(info, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
            // Right margin keeps long names and metadata clear of the size/status column.
            Set(info, Layoutable.MarginProperty, new Thickness(0, 0, 12, 0));

            var fileName = Named(new TextBlock(), "PART_FileName");
            info.Children.Add(fileName);
            BindTemplate(fileName, TextBlock.TextProperty, PeldevioAttachmentItem.FileNameProperty);
            Set(fileName, TextBlock.FontSizeProperty, 14d);
            Set(fileName, TextBlock.FontWeightProperty, FontWeight.Medium);
            BindResource(fileName, TextBlock.ForegroundProperty, "PeldevioBrushTextHeading");
            // Trims with an ellipsis instead of wrapping, so a long file name keeps the row's
            // height unchanged.
            Set(fileName, TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);

            // Description, separators, uploader and upload time sit on one line. Each item starts
            // hidden, so a missing field leaves no stray separator.
            var meta = new StackPanel();
            info.Children.Add(meta);
            Set(meta, StackPanel.OrientationProperty, Orientation.Horizontal);
            Set(meta, StackPanel.SpacingProperty, 4d);

            var description = MetaText("PART_DescriptionText", PeldevioAttachmentItem.DescriptionProperty, null, "PeldevioBrushTextMuted");
            Set(description, TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            Set(description, Visual.IsVisibleProperty, false);
            meta.Children.Add(description);

            // Fixed dot between description and uploader, drawn in the neutral border brush
            // instead of the muted text brush.
            var separator1 = MetaText("PART_Separator1", null, "·", "PeldevioBrushBorderNeutral");
            Set(separator1, Visual.IsVisibleProperty, false);
            meta.Children.Add(separator1);

            var uploadedBy = MetaText("PART_UploadedByText", PeldevioAttachmentItem.UploadedByProperty, null, "PeldevioBrushTextMuted");
            Set(uploadedBy, Visual.IsVisibleProperty, false);
            meta.Children.Add(uploadedBy);

            var separator2 = MetaText("PART_Separator2", null, "·", "PeldevioBrushBorderNeutral");
            Set(separator2, Visual.IsVisibleProperty, false);
            meta.Children.Add(separator2);

            var uploadedAt = MetaText("PART_UploadedAt", PeldevioAttachmentItem.UploadedAtTextProperty, null, "PeldevioBrushTextMuted");
            Set(uploadedAt, Visual.IsVisibleProperty, false);
            meta.Children.Add(uploadedAt);

            // No Minimum or Maximum is set here, so UploadProgress is read against the
            // ProgressBar's default range.
            var progress = Named(new ProgressBar(), "PART_Progress");
            info.Children.Add(progress);
            BindTemplate(progress, RangeBase.ValueProperty, PeldevioAttachmentItem.UploadProgressProperty);
            Set(progress, Layoutable.HeightProperty, 4d);
            Set(progress, TemplatedControl.CornerRadiusProperty, new CornerRadius(2));
            Set(progress, Visual.IsVisibleProperty, false);

            // Size, status and actions
            var side = new StackPanel();
            grid.Children.Add(side);
            Set(side, Grid.ColumnProperty, 2);
            Set(side, StackPanel.SpacingProperty, 4d);
            Set(side, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);
            Set(side, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right);

            // Shows preformatted text from FileSizeText, with no size formatting done in the
            // template.
            var fileSize = Named(new TextBlock(), "PART_FileSize");
            side.Children.Add(fileSize);
            BindTemplate(fileSize, TextBlock.TextProperty, PeldevioAttachmentItem.FileSizeTextProperty);
            Set(fileSize, TextBlock.FontSizeProperty, 13d);
            BindResource(fileSize, TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
            Set(fileSize, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right);

            // No background is set on the badge here, so its color has to come from outside this
            // builder.
            var statusBadge = Named(new Border(), "PART_StatusBadge");
            side.Children.Add(statusBadge);
            Set(statusBadge, Border.CornerRadiusProperty, new CornerRadius(10));
            Set(statusBadge, Decorator.PaddingProperty, new Thickness(8, 2, 8, 3));
            Set(statusBadge, Layoutable.MinHeightProperty, 20d);
            Set(statusBadge, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            Set(statusBadge, Visual.IsVisibleProperty, false);

            var statusText = Named(new TextBlock(), "PART_StatusText");
            statusBadge.Child = statusText;
            BindTemplate(statusText, TextBlock.TextProperty, PeldevioAttachmentItem.StatusTextProperty);
            Set(statusText, TextBlock.FontSizeProperty, 11d);
            Set(statusText, TextBlock.FontWeightProperty, FontWeight.SemiBold);
            Set(statusText, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            Set(statusText, Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center);

            var actions = Named(new StackPanel(), "PART_Actions");
            side.Children.Add(actions);
            Set(actions, StackPanel.OrientationProperty, Orientation.Horizontal);
            Set(actions, StackPanel.SpacingProperty, 2d);
            Set(actions, Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right);

            // Preview and download share the same size, padding and accent foreground, differing
            // only in name and label.
            var previewButton = LinkButton("PART_PreviewBtn", "Ver", 12d, new Thickness(6, 2, 6, 2), "PeldevioBrushAccent");
            FinishLinkButton(previewButton, "PeldevioBrushAccent");
            actions.Children.Add(previewButton);

            var downloadButton = LinkButton("PART_DownloadBtn", "Descargar", 12d, new Thickness(6, 2, 6, 2), "PeldevioBrushAccent");
            FinishLinkButton(downloadButton, "PeldevioBrushAccent");
            actions.Children.Add(downloadButton);

            // Uses a larger 16pt glyph with tighter padding. The minimum size keeps a usable click
            // target for the single-character content.
            var moreButton = LinkButton("PART_MoreBtn", "⋯", 16d, new Thickness(4, 0, 4, 0), "PeldevioBrushTextMuted");
            Set(moreButton, Layoutable.MinWidthProperty, 22d);
            Set(moreButton, Layoutable.MinHeightProperty, 18d);
            FinishLinkButton(moreButton, "PeldevioBrushTextMuted");
            actions.Children.Add(moreButton);

            // The menu is attached to the more button rather than the row, so it belongs to that
            // button only.
            var menu = new ContextMenu();
            Set(moreButton, Control.ContextMenuProperty, menu);

            // Only delete and replace are registered by name. The history and primary items below
            // have no name, so they cannot be looked up through the name scope.
            var deleteItem = Named(new MenuItem(), "PART_DeleteMenuItem");
            menu.Items.Add(deleteItem);
            Set(deleteItem, HeaderedSelectingItemsControl.HeaderProperty, "Eliminar");
            // The danger brush sets the destructive action apart from the other menu entries.
            BindResource(deleteItem, TemplatedControl.ForegroundProperty, "PeldevioBrushDanger");

            var replaceItem = Named(new MenuItem(), "PART_ReplaceMenuItem");
            menu.Items.Add(replaceItem);
            Set(replaceItem, HeaderedSelectingItemsControl.HeaderProperty, "Reemplazar");

            var historyItem = new MenuItem();
            menu.Items.Add(historyItem);
            Set(historyItem, HeaderedSelectingItemsControl.HeaderProperty, "Ver historial");

            var primaryItem = new MenuItem();
            menu.Items.Add(primaryItem);
            Set(primaryItem, HeaderedSelectingItemsControl.HeaderProperty, "Marcar como principal");

            // The Border is returned as the template root, and the named parts inside it are
            // reached through nameScope, not through this return value.
            return root;
        }
    }
}
