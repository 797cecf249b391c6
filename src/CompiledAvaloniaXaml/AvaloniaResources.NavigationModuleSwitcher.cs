/*
 * Builds two visual trees used as control templates and returns each root Border. Build_420
 * assembles a rounded panel whose header button holds a current-module title and description
 * beside a chevron glyph, followed by an items presenter and an empty-state border. Build_421
 * wraps a single content presenter in a border drawn only on its right edge. Both follow the same
 * bracketed sequence per element: BeginInit, attach to the parent, PushParent onto the shared
 * context, set properties, then PopParent and EndInit in reverse nesting order, with
 * BindDynamicResource turning resource keys into bindings through that context.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            public static object Build_420(IServiceProvider provider)
            {
                // A fresh context is created from the provider on every call, so each call returns
                // a new, independent tree rather than a shared instance.
                XamlIlContext.Context<Styles> ctx = CreateContext(provider);
                ctx.IntermediateRoot = new Border();
                object root = ctx.IntermediateRoot;
                var rootBorder = (Border)root;
                // BeginInit defers initialization until the matching EndInit; elements are closed
                // in reverse order of opening, so the root's EndInit runs last, after every child
                // is complete.
                rootBorder.BeginInit();
                // While the border is on top of the context's parent stack, its dynamic resources
                // resolve against it; each PushParent below has a matching PopParent before that
                // element's EndInit, and an unbalanced pair would leave later elements resolving
                // against the wrong parent.
                ctx.PushParent(rootBorder);
                BindDynamicResource(ctx, rootBorder, Border.BackgroundProperty, "PeldevioBrushSurfaceSubtle");
                BindDynamicResource(ctx, rootBorder, Border.BorderBrushProperty, "PeldevioBrushBorder");
                // Fixed values here are set at Template priority, so a local value later set on
                // the same element takes precedence over them.
                rootBorder.SetValue(Border.BorderThicknessProperty, new Thickness(1, 1, 1, 1), BindingPriority.Template);
                rootBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(12, 12, 12, 12), BindingPriority.Template);
                rootBorder.SetValue(Decorator.PaddingProperty, new Thickness(8, 8, 8, 8), BindingPriority.Template);

                var layoutPanel = new StackPanel();
                layoutPanel.BeginInit();
                rootBorder.Child = layoutPanel;
                ctx.PushParent(layoutPanel);
                layoutPanel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

                var headerButton = new Button();
                headerButton.BeginInit();
                layoutPanel.Children.Add(headerButton);
                ctx.PushParent(headerButton);
                headerButton.Name = "PART_HeaderButton";
                // The name is both assigned and registered in the context's name scope, so the
                // part can be found by that name from the template's scope.
                ctx.AvaloniaNameScope.Register("PART_HeaderButton", headerButton);
                headerButton.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
                headerButton.SetValue(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
                headerButton.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
                headerButton.SetValue(TemplatedControl.PaddingProperty, new Thickness(8, 8, 8, 8), BindingPriority.Template);
                headerButton.SetValue(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);

                var headerGrid = new Grid();
                headerGrid.BeginInit();
                headerButton.Content = headerGrid;
                ctx.PushParent(headerGrid);
                // The star column takes whatever width the auto column leaves; for example, a
                // 200-wide grid with a 12-wide chevron and 8 of column spacing leaves 180 for the
                // text.
                var columns = new ColumnDefinitions();
                columns.Capacity = 2;
                columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
                columns.Add(new ColumnDefinition(new GridLength(0, GridUnitType.Auto)));
                headerGrid.ColumnDefinitions = columns;
                headerGrid.SetValue(Grid.ColumnSpacingProperty, 8d, BindingPriority.Template);

                var textPanel = new StackPanel();
                textPanel.BeginInit();
                // No Grid.Column is set on the text panel, so it stays in the star column 0.
                headerGrid.Children.Add(textPanel);
                ctx.PushParent(textPanel);
                textPanel.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);

                var moduleText = new TextBlock();
                moduleText.BeginInit();
                textPanel.Children.Add(moduleText);
                ctx.PushParent(moduleText);
                moduleText.Name = "PART_CurrentModuleText";
                ctx.AvaloniaNameScope.Register("PART_CurrentModuleText", moduleText);
                // The TemplateBinding keeps this text in step with the templated switcher's
                // CurrentModuleText property.
                moduleText.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioNavigationModuleSwitcher.CurrentModuleTextProperty).ProvideValue());
                moduleText.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
                moduleText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                BindDynamicResource(ctx, moduleText, TextBlock.ForegroundProperty, "PeldevioBrushTextHeading");
                // The title starts hidden; nothing in this template sets it visible.
                moduleText.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ctx.PopParent();
                moduleText.EndInit();

                var moduleDescription = new TextBlock();
                moduleDescription.BeginInit();
                textPanel.Children.Add(moduleDescription);
                ctx.PushParent(moduleDescription);
                moduleDescription.Name = "PART_CurrentModuleDescription";
                ctx.AvaloniaNameScope.Register("PART_CurrentModuleDescription", moduleDescription);
                moduleDescription.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioNavigationModuleSwitcher.CurrentModuleDescriptionProperty).ProvideValue());
                moduleDescription.SetValue(TextBlock.FontSizeProperty, 11d, BindingPriority.Template);
                BindDynamicResource(ctx, moduleDescription, TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
                moduleDescription.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                // Like the title, the description starts hidden, and wrapping lets long text grow
                // downward instead of widening the star column.
                moduleDescription.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ctx.PopParent();
                moduleDescription.EndInit();

                ctx.PopParent();
                textPanel.EndInit();

                var chevron = new TextBlock();
                chevron.BeginInit();
                headerGrid.Children.Add(chevron);
                ctx.PushParent(chevron);
                chevron.Name = "PART_Chevron";
                ctx.AvaloniaNameScope.Register("PART_Chevron", chevron);
                // Column 1 places the chevron in the auto-sized column to the right of the text.
                chevron.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                BindDynamicResource(ctx, chevron, TextBlock.FontFamilyProperty, "FluentSystemIcons");
                chevron.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                BindDynamicResource(ctx, chevron, TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
                chevron.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // When the glyph name does not resolve, Text is set to null, so the chevron shows
                // nothing instead of throwing.
                chevron.SetValue(TextBlock.TextProperty, FluentIconGlyphs.TryResolve("ChevronDown", out var chevronGlyph) ? chevronGlyph : null, BindingPriority.Template);
                ctx.PopParent();
                chevron.EndInit();

                ctx.PopParent();
                headerGrid.EndInit();
                ctx.PopParent();
                headerButton.EndInit();

                // The presenter is never pushed onto the parent stack, since nothing set on it
                // resolves through the context; its ItemsPanel follows the templated
                // ItemsControl's ItemsPanel.
                var itemsPresenter = new ItemsPresenter();
                itemsPresenter.BeginInit();
                layoutPanel.Children.Add(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                ctx.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());
                itemsPresenter.EndInit();

                // The empty-state border starts hidden and receives no child in this template.
                var emptyState = new Border();
                emptyState.BeginInit();
                layoutPanel.Children.Add(emptyState);
                emptyState.Name = "PART_EmptyState";
                ctx.AvaloniaNameScope.Register("PART_EmptyState", emptyState);
                emptyState.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
                emptyState.SetValue(Decorator.PaddingProperty, new Thickness(8, 8, 8, 8), BindingPriority.Template);
                emptyState.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                emptyState.EndInit();

                // Pops run in reverse of the pushes: the stack panel first, then the root border,
                // leaving the context's stack as it was at entry.
                ctx.PopParent();
                layoutPanel.EndInit();
                ctx.PopParent();
                rootBorder.EndInit();
                return root;
            }

            public static object Build_421(IServiceProvider provider)
            {
                // Same per-call context creation as Build_420, so each call yields a separate
                // tree.
                XamlIlContext.Context<Styles> ctx = CreateContext(provider);
                ctx.IntermediateRoot = new Border();
                object root = ctx.IntermediateRoot;
                var rootBorder = (Border)root;
                rootBorder.BeginInit();
                ctx.PushParent(rootBorder);
                // The background follows the templated control's own Background, unlike Build_420,
                // which takes its background from a resource key.
                rootBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                BindDynamicResource(ctx, rootBorder, Border.BorderBrushProperty, "PeldevioNavigationPaneBorder");
                // Thickness order is left, top, right, bottom, so only the right edge gets a
                // 1-unit border line.
                rootBorder.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 0), BindingPriority.Template);

                var contentPresenter = new ContentPresenter();
                contentPresenter.BeginInit();
                rootBorder.Child = contentPresenter;
                contentPresenter.Name = "PART_Content";
                ctx.AvaloniaNameScope.Register("PART_Content", contentPresenter);
                // The presenter shows whatever the templated ContentControl holds in its Content
                // property.
                contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                contentPresenter.EndInit();

                ctx.PopParent();
                rootBorder.EndInit();
                return root;
            }

            /// <summary>
            /// Shared by both builders to attach a resource lookup by key to one property of one
            /// element.
            /// </summary>
            private static void BindDynamicResource(XamlIlContext.Context<Styles> ctx, AvaloniaObject target, AvaloniaProperty property, string resourceKey)
            {
                var extension = new DynamicResourceExtension(resourceKey);
                // The extension reads its target property from the context while producing the
                // binding; setting it just before and clearing it right after keeps one element's
                // target from leaking into the next ProvideValue on the same shared context.
                ctx.ProvideTargetProperty = property;
                BindingBase binding = extension.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                // The result is applied with Bind rather than SetValue, so the property keeps
                // following the resource under that key instead of taking a one-time copy.
                target.Bind(property, binding);
            }
        }
    }
}
