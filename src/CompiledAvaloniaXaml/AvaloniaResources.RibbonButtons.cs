/*
 * Builds three control templates as element trees. The first is a bordered icon-and-label face for
 * the ribbon split button, the second is the same face with a trailing arrow glyph for the ribbon
 * drop-down button, and the third is a bordered, scrollable host for items. Each builder creates a
 * context from the service provider, makes a Border the root, and nests children while pushing and
 * popping each parent on that context, so markup extensions resolve against the element being
 * built. Every element is bracketed by BeginInit and EndInit, closed innermost first. Most values
 * use Template priority, and fonts and brushes come from dynamic resources, so theme changes reach
 * the parts.
 */
#pragma warning disable 1585
#pragma warning disable 414
namespace CompiledAvaloniaXaml
{
    using System;
    using System.ComponentModel;

    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Returns the split-button face as a Border that holds a two-column Grid: the icon
            /// presenter in column 0 and the label in column 1. The caller gets the root typed as
            /// object and must cast it to use it as a Border.
            /// </summary>
            public static object Build_449(global::System.IServiceProvider serviceProvider)
            {
                // The context carries the parent stack, the name scope and the target-property
                // slot used by every later step, so it must exist before any element is created.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                // The Border is stored as the intermediate root before its children are built, so
                // lookups made during construction can reach the template root.
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                var rootResult = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)rootResult).BeginInit();
                var border = (global::Avalonia.Controls.Border)rootResult;
                // Pushed here and popped only after the whole Grid is finished, which keeps the
                // Border as an ancestor while resources for nested elements are resolved.
                context.PushParent(border);
                border.Name = "PART_Border";
                // Registering in the name scope, and not only setting Name, is what lets the
                // owning control find this part by the "PART_Border" key once the template is
                // applied.
                context.AvaloniaNameScope.Register("PART_Border", border);
                // Template bindings follow the templated parent, so background and corner radius
                // set on the button itself flow into this Border.
                border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                // Thickness takes left, top, right and bottom, giving 10 on each side and 4 above
                // and below. A 60-wide, 20-high grid therefore yields an 80 by 28 border. Template
                // priority lets local values on the Border override it.
                border.SetValue(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Thickness(10.0, 4.0, 10.0, 4.0), global::Avalonia.Data.BindingPriority.Template);

                var grid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)grid).BeginInit();
                border.Child = grid;
                context.PushParent(grid);
                var columns = new global::Avalonia.Controls.ColumnDefinitions();
                // Capacity only preallocates room for the two definitions added next. The Auto
                // unit ignores the 0.0 value, so each column sizes to its content.
                columns.Capacity = 2;
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
                grid.ColumnDefinitions = columns;
                // The spacing is applied between columns only, so a 16-wide icon and a 40-wide
                // label measure 16 + 4 + 40 = 60.
                grid.SetValue(global::Avalonia.Controls.Grid.ColumnSpacingProperty, 4.0, global::Avalonia.Data.BindingPriority.Template);

                var iconPresenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)iconPresenter).BeginInit();
                grid.Children.Add(iconPresenter);
                context.PushParent(iconPresenter);
                // The icon content is bound through a dynamic setter instead of Bind, still at
                // Template priority. It comes from the split button's Icon property, so the icon
                // can be any content, including a glyph string.
                XamlDynamicSetters.BindContent(iconPresenter, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioRibbonSplitButton.IconProperty).ProvideValue());
                iconPresenter.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                // The 16.0 size and the icon font set just below apply to text content rendered by
                // this presenter, such as a glyph.
                iconPresenter.SetValue(global::Avalonia.Controls.Presenters.ContentPresenter.FontSizeProperty, 16.0, global::Avalonia.Data.BindingPriority.Template);
                var iconFontResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("FluentSystemIcons");
                // The target property is set only for the duration of ProvideValue, so the
                // resource extension knows it is producing a FontFamily.
                context.ProvideTargetProperty = global::Avalonia.Controls.Presenters.ContentPresenter.FontFamilyProperty;
                var iconFontBinding = iconFontResource.ProvideValue(context);
                // Resetting to null keeps a later extension from seeing a stale target property.
                context.ProvideTargetProperty = null;
                iconPresenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.FontFamilyProperty, iconFontBinding);
                // The pop must match the push for the icon presenter. Without it, the label below
                // would be resolved with the presenter as its parent.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)iconPresenter).EndInit();

                var labelText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)labelText).BeginInit();
                grid.Children.Add(labelText);
                context.PushParent(labelText);
                // The label text follows the split button's Label property. A null or empty label
                // leaves column 1 at zero width, though the 4-unit spacing remains.
                labelText.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioRibbonSplitButton.LabelProperty).ProvideValue());
                // Column 1 is the second Auto column. The icon presenter has no column set and
                // stays in column 0.
                labelText.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                labelText.SetValue(global::Avalonia.Controls.TextBlock.FontSizeProperty, 12.0, global::Avalonia.Data.BindingPriority.Template);
                // The foreground comes from a dynamic resource, so the label recolours when that
                // resource changes without rebuilding the template.
                var labelBrushResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextPrimary");
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var labelBrushBinding = labelBrushResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                labelText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, labelBrushBinding);
                labelText.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)labelText).EndInit();

                // The pops unwind in reverse order (Grid, then Border), and each EndInit follows
                // its pop, leaving the parent stack as it was after CreateContext.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)grid).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)rootResult).EndInit();
                return rootResult;
            }
            /// <summary>
            /// Builds the drop-down button face. It matches the split-button face, binds icon and
            /// label to the drop-down button's properties, and adds a fixed arrow glyph in a third
            /// Auto column.
            /// </summary>
            public static object Build_450(global::System.IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                var rootResult = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)rootResult).BeginInit();
                var border = (global::Avalonia.Controls.Border)rootResult;
                context.PushParent(border);
                border.Name = "PART_Border";
                context.AvaloniaNameScope.Register("PART_Border", border);
                border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                border.SetValue(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Thickness(10.0, 4.0, 10.0, 4.0), global::Avalonia.Data.BindingPriority.Template);

                var grid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)grid).BeginInit();
                border.Child = grid;
                context.PushParent(grid);
                var columns = new global::Avalonia.Controls.ColumnDefinitions();
                // There are three Auto columns: icon, label and arrow. Removing one would push the
                // arrow's column index 2 past the last column.
                columns.Capacity = 3;
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
                columns.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
                grid.ColumnDefinitions = columns;
                grid.SetValue(global::Avalonia.Controls.Grid.ColumnSpacingProperty, 4.0, global::Avalonia.Data.BindingPriority.Template);

                var iconPresenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)iconPresenter).BeginInit();
                grid.Children.Add(iconPresenter);
                context.PushParent(iconPresenter);
                // The icon and label use the same properties as the split-button face but read
                // them from the drop-down button type, so this template must be applied to that
                // control.
                XamlDynamicSetters.BindContent(iconPresenter, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioRibbonDropDownButton.IconProperty).ProvideValue());
                iconPresenter.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                iconPresenter.SetValue(global::Avalonia.Controls.Presenters.ContentPresenter.FontSizeProperty, 16.0, global::Avalonia.Data.BindingPriority.Template);
                var iconFontResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("FluentSystemIcons");
                context.ProvideTargetProperty = global::Avalonia.Controls.Presenters.ContentPresenter.FontFamilyProperty;
                var iconFontBinding = iconFontResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                iconPresenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.FontFamilyProperty, iconFontBinding);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)iconPresenter).EndInit();

                var labelText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)labelText).BeginInit();
                grid.Children.Add(labelText);
                context.PushParent(labelText);
                labelText.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioRibbonDropDownButton.LabelProperty).ProvideValue());
                labelText.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                labelText.SetValue(global::Avalonia.Controls.TextBlock.FontSizeProperty, 12.0, global::Avalonia.Data.BindingPriority.Template);
                var labelBrushResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextPrimary");
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var labelBrushBinding = labelBrushResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                labelText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, labelBrushBinding);
                labelText.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)labelText).EndInit();

                // Unlike the label, the arrow has no binding to the button. Its text and size are
                // fixed here at Template priority.
                var arrowText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)arrowText).BeginInit();
                grid.Children.Add(arrowText);
                context.PushParent(arrowText);
                arrowText.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                // The glyph is a literal string, so it draws in the TextBlock's font and not the
                // icon font used by the presenter.
                arrowText.SetValue(global::Avalonia.Controls.TextBlock.TextProperty, "▼", global::Avalonia.Data.BindingPriority.Template);
                arrowText.SetValue(global::Avalonia.Controls.TextBlock.FontSizeProperty, 8.0, global::Avalonia.Data.BindingPriority.Template);
                var arrowBrushResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextSecondary");
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var arrowBrushBinding = arrowBrushResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                arrowText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, arrowBrushBinding);
                arrowText.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                // The 4-unit left margin adds to the 4-unit column spacing, so the arrow sits 8
                // units after the label. With a 16 icon, a 40 label and an arrow glyph w wide, the
                // grid width is 16 + 4 + 40 + 4 + 4 + w.
                arrowText.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(4.0, 0.0, 0.0, 0.0), global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)arrowText).EndInit();

                // The unwind order matches the first builder: the Grid closes before the root
                // Border.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)grid).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)rootResult).EndInit();
                return rootResult;
            }
            /// <summary>
            /// Builds an items host: a Border clipping a ScrollViewer whose content is an
            /// ItemsPresenter. Unlike the other builders, it pushes no parents, because no markup
            /// extension here needs one.
            /// </summary>
            public static object Build_451(global::System.IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                var rootResult = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)rootResult).BeginInit();
                var border = (global::Avalonia.Controls.Border)rootResult;
                // Background, border brush and border thickness all follow the templated parent.
                // No padding is set, so the scroller fills the area inside the border thickness.
                border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                // Clipping at the Border keeps scrolled content from drawing over the border or
                // outside it.
                border.SetValue(global::Avalonia.Visual.ClipToBoundsProperty, true, global::Avalonia.Data.BindingPriority.Template);

                var scrollViewer = new global::Avalonia.Controls.ScrollViewer();
                ((global::System.ComponentModel.ISupportInitialize)scrollViewer).BeginInit();
                border.Child = scrollViewer;
                // "PART_ScrollViewer" is registered so the owning control can look up the scroller
                // after the template is applied.
                scrollViewer.Name = "PART_ScrollViewer";
                context.AvaloniaNameScope.Register("PART_ScrollViewer", scrollViewer);
                // Each scrollbar visibility is read from the templated parent's value of the same
                // ScrollViewer property, so setting it on the host control controls scrolling
                // here.
                scrollViewer.Bind(global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                scrollViewer.Bind(global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty, new global::Avalonia.Data.TemplateBinding(
                    global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());
                // Stretch on both axes makes the viewport take the full space inside the Border,
                // so scrolling starts only when items exceed that space.
                scrollViewer.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);
                scrollViewer.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Stretch, global::Avalonia.Data.BindingPriority.Template);
                scrollViewer.SetValue(global::Avalonia.Visual.ClipToBoundsProperty, true, global::Avalonia.Data.BindingPriority.Template);

                // The ItemsPresenter is where the host control's items are laid out. It is the
                // ScrollViewer's content, so the items scroll as one block.
                var itemsPresenter = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                ((global::System.ComponentModel.ISupportInitialize)itemsPresenter).BeginInit();
                // The EndInit calls close the presenter, then the ScrollViewer, then the root,
                // innermost first, as in the other builders.
                scrollViewer.Content = itemsPresenter;
                ((global::System.ComponentModel.ISupportInitialize)itemsPresenter).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)scrollViewer).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)rootResult).EndInit();
                // The root is returned as object, like the other builders.
                return rootResult;
            }
        }
    }
}
#pragma warning restore 1585
#pragma warning restore 414
