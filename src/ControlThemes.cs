/*
 * Builds Avalonia control templates in code: each builder creates a visual tree, registers its
 * named parts in a name scope and returns the root as an object. The summary card template is a
 * bordered vertical stack of title, a value with its delta, a label and optional content, whose
 * border settings and texts follow the templated control through template bindings. The data grid
 * template puts a DataGrid above a footer row whose inner grid is left empty here. Both builders
 * get their name scope from ResolveNameScope before registering any part.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using SolleVo.UiKit.Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class ControlThemes
    {
        internal partial class TemplateBuilders
        {
            /// <summary>
            /// Returns a Border as the template root; serviceProvider may be null, in which case
            /// ResolveNameScope gives the root a scope of its own.
            /// </summary>
            public static object BuildSummaryCardTemplate(IServiceProvider serviceProvider)
            {
                var root = new Border();
                var nameScope = ResolveNameScope(serviceProvider, root);
                // Template bindings tie the border's background, brush, thickness, corner radius
                // and padding to the card's own properties, so setting those on the card restyles
                // this border.
                root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var stackPanel = new StackPanel();
                root.Child = stackPanel;
                // Values here are set at Template priority, so a local value set on a part takes
                // precedence over them.
                stackPanel.SetValue(StackPanel.SpacingProperty, 4.0, BindingPriority.Template);

                var title = new TextBlock();
                stackPanel.Children.Add(title);
                title.Name = "PART_Title";
                // Each part is given a Name and registered under the same string in the resolved
                // scope, which is how it can be looked up by name afterwards.
                nameScope.Register("PART_Title", title);
                title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioSummaryCard.TitleProperty).ProvideValue());
                title.SetValue(TextBlock.FontSizeProperty, 13.0, BindingPriority.Template);
                // The brush comes from a resource observable rather than a fixed value, so it
                // updates when the resource for that key changes, such as on a theme switch.
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextSecondary"), BindingPriority.Template);
                // Title, delta and label all start hidden at Template priority, and this builder
                // never makes them visible, so showing them needs a value of higher priority.
                title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                // A horizontal row places the large value and its delta side by side, vertically
                // centred.
                var valueRow = new StackPanel();
                stackPanel.Children.Add(valueRow);
                valueRow.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                valueRow.SetValue(StackPanel.SpacingProperty, 8.0, BindingPriority.Template);
                valueRow.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var value = new TextBlock();
                valueRow.Children.Add(value);
                value.Name = "PART_Value";
                nameScope.Register("PART_Value", value);
                value.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioSummaryCard.ValueProperty).ProvideValue());
                // The value is the dominant text at 28 bold in the heading brush, while the delta
                // beside it is 13 semi-bold and centred against it.
                value.SetValue(TextBlock.FontSizeProperty, 28.0, BindingPriority.Template);
                value.SetValue(TextBlock.FontWeightProperty, FontWeight.Bold, BindingPriority.Template);
                value.Bind(TextBlock.ForegroundProperty, value.GetResourceObservable("PeldevioBrushTextHeading"), BindingPriority.Template);

                var delta = new TextBlock();
                valueRow.Children.Add(delta);
                delta.Name = "PART_Delta";
                nameScope.Register("PART_Delta", delta);
                delta.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioSummaryCard.DeltaTextProperty).ProvideValue());
                delta.SetValue(TextBlock.FontSizeProperty, 13.0, BindingPriority.Template);
                delta.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                delta.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                delta.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var label = new TextBlock();
                stackPanel.Children.Add(label);
                label.Name = "PART_Label";
                nameScope.Register("PART_Label", label);
                label.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioSummaryCard.LabelProperty).ProvideValue());
                label.SetValue(TextBlock.FontSizeProperty, 13.0, BindingPriority.Template);
                label.Bind(TextBlock.ForegroundProperty, label.GetResourceObservable("PeldevioBrushTextMuted"), BindingPriority.Template);
                label.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var content = new ContentPresenter();
                stackPanel.Children.Add(content);
                content.Name = "PART_Content";
                nameScope.Register("PART_Content", content);
                content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                // Visibility follows the card's Content through ObjectConverters.IsNotNull: null
                // content gives false and hides the presenter, any other content shows it.
                content.Bind(Visual.IsVisibleProperty, new TemplateBinding(ContentControl.ContentProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull }.ProvideValue());

                return root;
            }

            /// <summary>
            /// Returns a two-row Grid holding the DataGrid and a footer; the caller receives it as
            /// an object.
            /// </summary>
            public static object BuildDataGridTemplate(IServiceProvider serviceProvider)
            {
                var root = new Grid();
                var nameScope = ResolveNameScope(serviceProvider, root);
                // Row 0 is star-sized and takes the remaining height, while row 1 is Auto and
                // sizes to the footer, so while the footer is hidden that row takes no height and
                // the DataGrid fills the whole area.
                root.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(new GridLength(1, GridUnitType.Star)),
                    new RowDefinition(new GridLength(0, GridUnitType.Auto)),
                };

                var dataGrid = new DataGrid();
                root.Children.Add(dataGrid);
                dataGrid.Name = "PART_DataGrid";
                nameScope.Register("PART_DataGrid", dataGrid);
                // The Grid.Row attached property puts the DataGrid in the star row.
                dataGrid.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                dataGrid.Bind(DataGrid.RowBackgroundProperty, dataGrid.GetResourceObservable("PeldevioBrushSurface"), BindingPriority.Template);
                // Defaults: no grid lines, column headers only, scroll bars on demand, resizable
                // and sortable columns, single-row selection.
                dataGrid.SetValue(DataGrid.GridLinesVisibilityProperty, DataGridGridLinesVisibility.None, BindingPriority.Template);
                dataGrid.SetValue(DataGrid.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, BindingPriority.Template);
                dataGrid.SetValue(DataGrid.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, BindingPriority.Template);
                dataGrid.SetValue(DataGrid.HeadersVisibilityProperty, DataGridHeadersVisibility.Column, BindingPriority.Template);
                dataGrid.SetValue(DataGrid.CanUserResizeColumnsProperty, true, BindingPriority.Template);
                dataGrid.SetValue(DataGrid.CanUserSortColumnsProperty, true, BindingPriority.Template);
                dataGrid.SetValue(DataGrid.SelectionModeProperty, DataGridSelectionMode.Single, BindingPriority.Template);

                var footer = new Border();
                root.Children.Add(footer);
                footer.Name = "PART_Footer";
                nameScope.Register("PART_Footer", footer);
                // The footer sits in the Auto row beneath the DataGrid.
                footer.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                footer.Bind(Border.BackgroundProperty, footer.GetResourceObservable("PeldevioBrushSurfaceSubtle"), BindingPriority.Template);
                footer.Bind(Border.BorderBrushProperty, footer.GetResourceObservable("PeldevioBrushBorder"), BindingPriority.Template);
                // Only the top edge is 1 thick, drawing a single line between the grid and the
                // footer.
                footer.SetValue(Border.BorderThicknessProperty, new Thickness(0, 1, 0, 0), BindingPriority.Template);
                // The footer starts hidden at Template priority and is not shown anywhere in this
                // builder.
                footer.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var scrollViewer = new ScrollViewer();
                footer.Child = scrollViewer;
                // With both scroll bars disabled, the footer grid is measured to the viewer's own
                // size rather than allowed to extend past it, and no scroll bars appear.
                scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled, BindingPriority.Template);
                scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled, BindingPriority.Template);

                var footerGrid = new Grid();
                scrollViewer.Content = footerGrid;
                // The footer grid is created empty and registered by name so it can be found and
                // filled later.
                footerGrid.Name = "PART_FooterGrid";
                nameScope.Register("PART_FooterGrid", footerGrid);

                return root;
            }

            /// <summary>
            /// A scope supplied by the service provider is used when available; otherwise a new
            /// NameScope is created and attached to the root, so names registered by the builder
            /// are resolved from that root.
            /// </summary>
            private static INameScope ResolveNameScope(IServiceProvider serviceProvider, StyledElement root)
            {
                // The null-conditional call makes a null provider fall through to the local scope,
                // as does a provider with no INameScope service.
                if (serviceProvider?.GetService(typeof(INameScope)) is INameScope scope)
                    return scope;
                var ownScope = new NameScope();
                // Attaching the new scope to the root is what lets name lookups starting from the
                // template tree find the registered parts.
                NameScope.SetNameScope(root, ownScope);
                return ownScope;
            }
        }
    }
}
