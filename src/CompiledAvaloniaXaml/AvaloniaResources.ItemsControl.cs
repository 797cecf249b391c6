/*
 * Builds in code the visual tree for a templated items control. A bordered surface holds a dock
 * panel with header, footer and item-count strips around a grid that stacks a scrolling items
 * presenter under loading and empty overlays. Build_380 resolves a name scope from the optional
 * service provider and registers each PART_ element there, so code holding that scope can find the
 * parts by name. Local helpers wire template bindings, resource lookups and a binding to the
 * templated parent itself. Every optional strip and overlay starts hidden at template priority,
 * and nothing in this method makes them visible.
 */
namespace CompiledAvaloniaXaml {
    using System;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
    using SolleVo.UiKit.Avalonia.Controls;
    
    
    public partial class AvaloniaResources {
        private partial class XamlClosure_4 {
            public static object Build_380(IServiceProvider serviceProvider) {
                // With a null provider, or one that supplies no INameScope, a fresh NameScope is
                // created, and the names then live only in this new scope.
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

                // Sets the control's Name and registers it under that name in the shared scope, so
                // the Name property and the scope entry always match.
                void Register(Control control, string name) {
                    control.Name = name;
                    nameScope.Register(name, control);
                }

                // Wraps a TemplateBinding to the source property of the templated parent, so later
                // changes on the parent flow into the part.
                void BindTemplate(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty source) {
                    target.Bind(property, new TemplateBinding(source).ProvideValue());
                }

                // Binds to the resource observable rather than a one-time lookup, so the value is
                // resolved from the target's place in the tree and follows later resource changes.
                void BindResource(Control target, AvaloniaProperty property, string key) {
                    target.Bind(property, target.GetResourceObservable(key));
                }

                // A path with only a TemplatedParent step yields the templated control itself as
                // the value. The loading and empty ContentControls use it as Content, so their
                // custom templates receive the control as their data.
                CompiledBindingExtension TemplatedParentBinding() {
                    return new CompiledBindingExtension(new CompiledBindingPathBuilder().TemplatedParent().Build());
                }

                var surface = new Border();
                Register(surface, "PART_Surface");
                BindTemplate(surface, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                BindTemplate(surface, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
                BindTemplate(surface, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
                BindTemplate(surface, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
                BindTemplate(surface, Decorator.PaddingProperty, TemplatedControl.PaddingProperty);
                // Clipping keeps children from drawing outside the surface's bounds.
                surface.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);

                var dock = new DockPanel();
                surface.Child = dock;
                // With LastChildFill on, the last child added (the content grid) takes the
                // remaining space, so the order of the Children.Add calls below decides the
                // layout.
                dock.SetValue(DockPanel.LastChildFillProperty, true, BindingPriority.Template);

                var header = new ContentPresenter();
                dock.Children.Add(header);
                Register(header, "PART_Header");
                header.SetValue(DockPanel.DockProperty, Dock.Top, BindingPriority.Template);
                BindTemplate(header, ContentPresenter.ContentProperty, PeldevioItemsControl.HeaderProperty);
                // A bottom margin of 10 separates the header from the content below it.
                header.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 10d), BindingPriority.Template);
                header.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var footer = new ContentPresenter();
                dock.Children.Add(footer);
                Register(footer, "PART_Footer");
                // The footer is the first bottom-docked child, so it takes the lowest edge.
                footer.SetValue(DockPanel.DockProperty, Dock.Bottom, BindingPriority.Template);
                BindTemplate(footer, ContentPresenter.ContentProperty, PeldevioItemsControl.FooterProperty);
                footer.SetValue(Layoutable.MarginProperty, new Thickness(0d, 10d, 0d, 0d), BindingPriority.Template);
                footer.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var itemCount = new TextBlock();
                dock.Children.Add(itemCount);
                Register(itemCount, "PART_ItemCount");
                // Because it is docked after the footer, the count sits above the footer, between
                // the content and the footer.
                itemCount.SetValue(DockPanel.DockProperty, Dock.Bottom, BindingPriority.Template);
                var itemCountBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                    .TemplatedParent()
                    .Property(ItemsControl.ItemCountProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build());
                // The format turns the parent's ItemCount into text; for example, 5 becomes "5
                // registros".
                itemCountBinding.StringFormat = "{0} registros";
                itemCount.Bind(TextBlock.TextProperty, itemCountBinding);
                itemCount.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                BindResource(itemCount, TextBlock.ForegroundProperty, "PeldevioBrushTextSecondary");
                itemCount.SetValue(Layoutable.MarginProperty, new Thickness(0d, 10d, 0d, 0d), BindingPriority.Template);
                itemCount.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var content = new Grid();
                dock.Children.Add(content);

                var scrollViewer = new ScrollViewer();
                content.Children.Add(scrollViewer);
                Register(scrollViewer, "PART_ScrollViewer");
                // Both scroll bars follow the same resolved value from the parent, so they always
                // share one visibility setting.
                BindTemplate(scrollViewer, ScrollViewer.HorizontalScrollBarVisibilityProperty, PeldevioItemsControl.ResolvedScrollBarVisibilityProperty);
                BindTemplate(scrollViewer, ScrollViewer.VerticalScrollBarVisibilityProperty, PeldevioItemsControl.ResolvedScrollBarVisibilityProperty);
                scrollViewer.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);

                var itemsPresenter = new ItemsPresenter();
                scrollViewer.Content = itemsPresenter;
                Register(itemsPresenter, "PART_ItemsPresenter");

                // The scroll viewer, the loading overlay and the empty overlay all share the
                // grid's single cell. Later children draw on top, so a visible empty overlay
                // covers the loading overlay, which covers the list.
                var loading = new Border();
                content.Children.Add(loading);
                Register(loading, "PART_Loading");
                BindResource(loading, Border.BackgroundProperty, "PeldevioBrushSurface");
                // Uniform padding of 16 on every side keeps the loading content away from the
                // overlay's edges.
                loading.SetValue(Decorator.PaddingProperty, new Thickness(16d, 16d, 16d, 16d), BindingPriority.Template);
                loading.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var loadingPanel = new StackPanel();
                loading.Child = loadingPanel;
                loadingPanel.SetValue(StackPanel.SpacingProperty, 10d, BindingPriority.Template);
                loadingPanel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                loadingPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                // Content is the parent control and ContentTemplate comes from LoadingTemplate, so
                // a custom template renders with the control as its data.
                var loadingTemplate = new ContentControl();
                loadingPanel.Children.Add(loadingTemplate);
                Register(loadingTemplate, "PART_LoadingTemplate");
                loadingTemplate.Bind(ContentControl.ContentProperty, TemplatedParentBinding());
                BindTemplate(loadingTemplate, ContentControl.ContentTemplateProperty, PeldevioItemsControl.LoadingTemplateProperty);
                loadingTemplate.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                // The built-in loading look: a skeleton above a text line, spaced 10 apart.
                var defaultLoading = new StackPanel();
                loadingPanel.Children.Add(defaultLoading);
                Register(defaultLoading, "PART_DefaultLoading");
                defaultLoading.SetValue(StackPanel.SpacingProperty, 10d, BindingPriority.Template);

                var skeleton = new PeldevioSkeleton();
                defaultLoading.Children.Add(skeleton);
                // Three skeleton lines drawn inside a fixed height of 72.
                skeleton.SetValue(PeldevioSkeleton.LinesProperty, 3, BindingPriority.Template);
                skeleton.SetValue(Layoutable.HeightProperty, 72d, BindingPriority.Template);

                var loadingText = new TextBlock();
                defaultLoading.Children.Add(loadingText);
                // The text comes from the parent's LoadingText and is centred under the skeleton.
                BindTemplate(loadingText, TextBlock.TextProperty, PeldevioItemsControl.LoadingTextProperty);
                loadingText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                BindResource(loadingText, TextBlock.ForegroundProperty, "PeldevioBrushTextSecondary");

                var empty = new Border();
                content.Children.Add(empty);
                Register(empty, "PART_Empty");
                BindResource(empty, Border.BackgroundProperty, "PeldevioBrushSurface");
                empty.SetValue(Decorator.PaddingProperty, new Thickness(16d, 16d, 16d, 16d), BindingPriority.Template);
                empty.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                // The grid is stretched horizontally and centred vertically, so empty-state
                // content sits mid-height in the overlay.
                var emptyGrid = new Grid();
                empty.Child = emptyGrid;
                emptyGrid.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                emptyGrid.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var emptyTemplate = new ContentControl();
                emptyGrid.Children.Add(emptyTemplate);
                Register(emptyTemplate, "PART_EmptyTemplate");
                // As with the loading part, the custom empty template gets the parent control as
                // content and EmptyTemplate as its template.
                emptyTemplate.Bind(ContentControl.ContentProperty, TemplatedParentBinding());
                BindTemplate(emptyTemplate, ContentControl.ContentTemplateProperty, PeldevioItemsControl.EmptyTemplateProperty);
                emptyTemplate.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                // The default empty state shares the grid cell with the custom template and is
                // drawn above it when both are visible.
                var defaultEmpty = new PeldevioEmptyState();
                emptyGrid.Children.Add(defaultEmpty);
                Register(defaultEmpty, "PART_DefaultEmpty");
                // Title and icon key mirror the parent's EmptyText and EmptyIcon.
                BindTemplate(defaultEmpty, PeldevioEmptyState.TitleProperty, PeldevioItemsControl.EmptyTextProperty);
                BindTemplate(defaultEmpty, PeldevioEmptyState.IconKeyProperty, PeldevioItemsControl.EmptyIconProperty);

                // Only the root border is returned, and the whole tree hangs beneath it.
                return surface;
            }
        }
    }
}
