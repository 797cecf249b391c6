/*
 * Builds the visual tree for one log console line and returns it as an object. A padded Border
 * holds a three-column Grid: a 16-pixel round icon in column 0, a stack of title and description
 * text in column 1, and a rounded category badge in column 2. The icon, badge and text values are
 * bound to a LogConsoleLineItem through compiled property accessors that listen for change
 * notifications, while the title and description colors come from dynamic resources looked up by
 * key. The shared context keeps a parent stack that is pushed on entering each element and popped
 * on leaving it, and each element's BeginInit is matched by an EndInit once its own children are
 * finished.
 */
namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// The service provider is the only input; it is wrapped in a context, and all per-line
            /// data reaches the tree later through bindings rather than as arguments.
            /// </summary>
            public static object Build_430(global::System.IServiceProvider serviceProvider)
            {
                // The context carries the root, the parent stack and the current target property,
                // and every markup extension below reads it, so it must exist before any element
                // is made.
                var ctx = CreateContext(serviceProvider);
                // The root is stored on the context as IntermediateRoot before any child is built;
                // that same object receives the last EndInit and is the value returned.
                ctx.IntermediateRoot = new global::Avalonia.Controls.Border() { };
                object root = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(root)).BeginInit();
                // Typed alias of the root. Its Padding of 6 above and below makes the row 12
                // pixels taller than its grid, for example 44 pixels for a 32-pixel grid.
                global::Avalonia.Controls.Border rootBorder = (global::Avalonia.Controls.Border)root;
                // The stack gains one entry here and loses it at the final PopParent; every push
                // below is matched by a pop in reverse nesting order, nine of each in all.
                ctx.PushParent(rootBorder);
                // Padding
                rootBorder.Padding = new global::Avalonia.Thickness(0, 6, 0, 6);
                // Child
                global::Avalonia.Controls.Grid grid = new global::Avalonia.Controls.Grid() { };
                ((global::System.ComponentModel.ISupportInitialize)(grid)).BeginInit();
                // The grid is attached to the border before it is pushed and filled, so its
                // children are added while it already sits in the tree.
                rootBorder.Child = grid;
                ctx.PushParent(grid);
                // ColumnDefinitions
                global::Avalonia.Controls.ColumnDefinitions columns = new global::Avalonia.Controls.ColumnDefinitions() { };
                // Capacity matches the three Add calls that follow; a new column needs another Add
                // here and a matching Grid.SetColumn on its element.
                columns.Capacity = 3;
                // Column 0 is a fixed 24 pixels, leaving 8 pixels around the 16-pixel icon; the
                // icon gets no SetColumn call and lands here because the attached column defaults
                // to 0.
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(24, global::Avalonia.Controls.GridUnitType.Pixel)));
                // The star column takes whatever width the other two leave: on a 300-pixel row
                // with a 60-pixel badge it gets 300 − 24 − 60 = 216 pixels, of which the text
                // panel's left margin uses 10.
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)));
                // Auto width sizes this column to the category badge, so a longer category label
                // widens this column and narrows the star column.
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)));
                // Assigned after all three definitions are added, so the grid lays out with
                // exactly these columns.
                grid.ColumnDefinitions = columns;
                // VerticalAlignment
                grid.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // Children
                global::Avalonia.Controls.Border icon = new global::Avalonia.Controls.Border() { };
                ((global::System.ComponentModel.ISupportInitialize)(icon)).BeginInit();
                // First child of the grid, placed in column 0.
                grid.Children.Add(icon);
                // Pushed so that the binding extensions for the icon and its glyph see the icon as
                // the enclosing parent.
                ctx.PushParent(icon);
                // Width
                icon.Width = 16;
                // Height
                icon.Height = 16;
                // CornerRadius
                icon.CornerRadius = new global::Avalonia.CornerRadius(8);
                // Background
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension iconBackgroundExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("BackgroundBrush",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).BackgroundBrush,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).BackgroundBrush = (global::Avalonia.Media.IBrush)value,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // ProvideTargetProperty tells the extension which property the binding is for; it
                // is set just before ProvideValue and cleared just after so it cannot carry over
                // into the next extension, and every binding below repeats these three steps.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                // Yields a binding whose getter casts the source to LogConsoleLineItem and reads
                // BackgroundBrush; because the accessor comes from the INPC factory, a
                // PropertyChanged raise for that name updates the background.
                global::Avalonia.Data.CompiledBinding iconBackgroundBinding = iconBackgroundExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                // With Width and Height 16 and CornerRadius 8, half the side, the bound background
                // fills a circle rather than a rounded square.
                icon.Bind(global::Avalonia.Controls.Border.BackgroundProperty, iconBackgroundBinding);
                // VerticalAlignment
                icon.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // Child
                global::Avalonia.Controls.TextBlock glyph = new global::Avalonia.Controls.TextBlock() { };
                ((global::System.ComponentModel.ISupportInitialize)(glyph)).BeginInit();
                // The glyph is set as the icon's single child before it is pushed, the same
                // attach-then-push order used for the grid.
                icon.Child = glyph;
                // The parent stack now holds root, grid, icon and glyph, four deep.
                ctx.PushParent(glyph);
                // FontFamily
                glyph.FontFamily = global::SolleVo.UiKit.Avalonia.Controls.FluentIconGlyphs.FontFamily;
                // FontSize
                glyph.FontSize = 10;
                // Foreground
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension glyphForegroundExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Brush",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Brush,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Brush = (global::Avalonia.Media.IBrush)value,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // The glyph foreground reads the item's Brush, the same property that later colors
                // the category label, so a change to Brush recolors both.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.CompiledBinding glyphForegroundBinding = glyphForegroundExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                // FontFamily was set from a static property and does not follow the item; only the
                // foreground here and the text below do.
                glyph.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, glyphForegroundBinding);
                // HorizontalAlignment
                glyph.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center;
                // VerticalAlignment
                glyph.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // Text
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension glyphTextExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Glyph",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Glyph,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Glyph = (string)value,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // The shown text is the item's Glyph string, drawn in the icon font at size 10 and
                // centered both ways inside the 16-pixel circle.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding glyphTextBinding = glyphTextExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                glyph.Bind(global::Avalonia.Controls.TextBlock.TextProperty, glyphTextBinding);
                // Pops the glyph before its EndInit, leaving root, grid and icon on the stack.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(glyph)).EndInit();
                // Child
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(icon)).EndInit();
                // Children
                global::Avalonia.Controls.StackPanel textPanel = new global::Avalonia.Controls.StackPanel() { };
                ((global::System.ComponentModel.ISupportInitialize)(textPanel)).BeginInit();
                // Second child of the grid; without the SetColumn call below it would overlap the
                // icon in column 0.
                grid.Children.Add(textPanel);
                // Pushed after being added, so the title and description extensions see the panel
                // as their parent.
                ctx.PushParent(textPanel);
                // Column
                global::Avalonia.Controls.Grid.SetColumn(textPanel, 1);
                // Spacing
                textPanel.Spacing = 1;
                // Margin
                textPanel.Margin = new global::Avalonia.Thickness(10, 0, 0, 0);
                // VerticalAlignment
                textPanel.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // Children
                global::Avalonia.Controls.TextBlock title = new global::Avalonia.Controls.TextBlock() { };
                ((global::System.ComponentModel.ISupportInitialize)(title)).BeginInit();
                // First child of the panel, so it sits on top; Spacing 1 leaves one pixel between
                // it and the description.
                textPanel.Children.Add(title);
                ctx.PushParent(title);
                // Text
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension titleTextExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Title",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Title,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Title = (string)value,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // Title text comes from the item's Title property through the same casting getter
                // as the icon bindings.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding titleTextBinding = titleTextExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                title.Bind(global::Avalonia.Controls.TextBlock.TextProperty, titleTextBinding);
                // FontSize
                title.FontSize = 13;
                // FontWeight
                title.FontWeight = global::Avalonia.Media.FontWeight.Medium;
                // Foreground
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension titleForegroundExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextHeading");
                // Unlike the item bindings, this foreground comes from a dynamic resource key, so
                // it follows resource changes rather than the item.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                // The dynamic resource extension yields a BindingBase rather than a
                // CompiledBinding, yet it is attached with the same Bind call.
                global::Avalonia.Data.BindingBase titleForegroundBinding = titleForegroundExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                title.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, titleForegroundBinding);
                // TextWrapping
                title.TextWrapping = global::Avalonia.Media.TextWrapping.NoWrap;
                // The title was set to NoWrap so a long title stays on one line; this pop leaves
                // root, grid and text panel on the stack.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(title)).EndInit();
                // Children
                global::Avalonia.Controls.TextBlock description = new global::Avalonia.Controls.TextBlock() { };
                ((global::System.ComponentModel.ISupportInitialize)(description)).BeginInit();
                // Second child of the panel, placed beneath the title.
                textPanel.Children.Add(description);
                ctx.PushParent(description);
                // Text
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension descriptionTextExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Description",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Description,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Description = (string)value,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // Description text is read from the item's Description property.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding descriptionTextBinding = descriptionTextExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                description.Bind(global::Avalonia.Controls.TextBlock.TextProperty, descriptionTextBinding);
                // FontSize
                description.FontSize = 12;
                // Foreground
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension descriptionForegroundExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextMuted");
                // The muted color also comes from a dynamic resource key and changes with
                // resources, not with the item.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.BindingBase descriptionForegroundBinding = descriptionForegroundExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                description.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, descriptionForegroundBinding);
                // TextWrapping
                description.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                // The description wraps, so long text makes the row taller; the icon, panel and
                // badge are each centered vertically and stay level as it grows.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(description)).EndInit();
                // Children
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(textPanel)).EndInit();
                // Children
                global::Avalonia.Controls.Border categoryBadge = new global::Avalonia.Controls.Border() { };
                ((global::System.ComponentModel.ISupportInitialize)(categoryBadge)).BeginInit();
                // Third child of the grid, moved into the auto column by the SetColumn call below.
                grid.Children.Add(categoryBadge);
                // Pushed so the badge's binding extensions see it as their parent.
                ctx.PushParent(categoryBadge);
                // Column
                global::Avalonia.Controls.Grid.SetColumn(categoryBadge, 2);
                // Padding
                categoryBadge.Padding = new global::Avalonia.Thickness(8, 2, 8, 2);
                // CornerRadius
                categoryBadge.CornerRadius = new global::Avalonia.CornerRadius(4);
                // Background
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension categoryBackgroundExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("BackgroundBrush",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).BackgroundBrush,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).BackgroundBrush = (global::Avalonia.Media.IBrush)value,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // The badge background binds to the same BackgroundBrush as the icon circle,
                // through a separately built binding, so both show one color source.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                global::Avalonia.Data.CompiledBinding categoryBackgroundBinding = categoryBackgroundExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                categoryBadge.Bind(global::Avalonia.Controls.Border.BackgroundProperty, categoryBackgroundBinding);
                // VerticalAlignment
                categoryBadge.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // Child
                global::Avalonia.Controls.TextBlock categoryLabel = new global::Avalonia.Controls.TextBlock() { };
                ((global::System.ComponentModel.ISupportInitialize)(categoryLabel)).BeginInit();
                // The label is the badge's only child; with padding 8 on each side and 2 above and
                // below, the badge is 16 pixels wider and 4 taller than the label.
                categoryBadge.Child = categoryLabel;
                ctx.PushParent(categoryLabel);
                // Text
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension categoryTextExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Category",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Category,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Category = (string)value,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // Category text comes from the item, and its width sets the width of the auto
                // column.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding categoryTextBinding = categoryTextExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                categoryLabel.Bind(global::Avalonia.Controls.TextBlock.TextProperty, categoryTextBinding);
                // FontSize
                categoryLabel.FontSize = 11;
                // FontWeight
                categoryLabel.FontWeight = global::Avalonia.Media.FontWeight.SemiBold;
                // Foreground
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension categoryForegroundExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Brush",
                        static (item) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Brush,
                        static (item, value) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)item).Brush = (global::Avalonia.Media.IBrush)value,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                // The label foreground reads Brush, matching the glyph color.
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.CompiledBinding categoryForegroundBinding = categoryForegroundExtension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                categoryLabel.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, categoryForegroundBinding);
                // Pops the label; the badge, grid and root are then popped in that order, each
                // just before its own EndInit.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(categoryLabel)).EndInit();
                // Child
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(categoryBadge)).EndInit();
                // Children
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(grid)).EndInit();
                // Pops the root last, emptying what this method pushed, before the root's EndInit
                // finishes initializing the whole tree.
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(ctx.IntermediateRoot)).EndInit();
                // Returned as object, so a caller needs a cast to Border to use its control
                // members.
                return root;
            }
        }
    }
}
