/*
 * Builds the visual tree of a control template for a transaction summary control and returns its
 * root border. The tree stacks four sections: a header with title, description and an actions
 * slot, then an item list, an empty-state box, and a total line. Most text and content come from
 * template bindings to the templated control's properties. Colours mostly come from resource
 * lookups. The header, description, empty box and total line start hidden, and each is registered
 * under a PART_ name so code holding the name scope can find it and change its visibility.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Builds a fresh tree on each call, so every templated control gets its own instances.
            /// The context created from the service provider holds the name scope where each named
            /// part is registered.
            /// </summary>
            public static unsafe object Build_424(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);

                var root = new Border();
                // The root is recorded on the context before any child is attached or registered.
                context.IntermediateRoot = root;
                // The outer border mirrors the templated control's background, border brush,
                // border thickness, corner radius and padding, so setting these on the control
                // styles the whole frame.
                root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var contentPanel = new StackPanel();
                root.Child = contentPanel;
                // With zero spacing, the gaps between sections come only from their own margins:
                // 12 below the header, 16 above the empty box and 8 above the total line.
                contentPanel.SetValue(StackPanel.SpacingProperty, 0d, BindingPriority.Style);

                // Header: title, description and optional actions
                var header = new Border();
                contentPanel.Children.Add(header);
                // The Name and the registered key are the same string; if only one of them is
                // changed, lookups by name in the scope no longer match the element.
                header.Name = "PART_Header";
                context.AvaloniaNameScope.Register("PART_Header", header);
                header.SetValue(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 12d), BindingPriority.Style);
                // Hidden at Style priority, so a local value set on the part later takes
                // precedence over this default.
                header.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Style);

                var headerGrid = new Grid();
                header.Child = headerGrid;
                // The star column takes whatever width the auto column leaves. For example, in a
                // 400-pixel grid with actions measuring 100, the title text gets 300.
                headerGrid.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(1d, GridUnitType.Star),
                    new ColumnDefinition(0d, GridUnitType.Auto),
                };

                var headerText = new StackPanel();
                headerGrid.Children.Add(headerText);
                headerText.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Style);

                var title = new TextBlock();
                headerText.Children.Add(title);
                title.Name = "PART_Title";
                context.AvaloniaNameScope.Register("PART_Title", title);
                title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTransactionSummary.TitleProperty).ProvideValue());
                title.SetValue(TextBlock.FontSizeProperty, 16d, BindingPriority.Style);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.Bold, BindingPriority.Style);
                // A resource observable re-reads the brush whenever the resource changes, so theme
                // switches recolour the title without rebuilding the tree.
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextHeading"));

                var description = new TextBlock();
                headerText.Children.Add(description);
                description.Name = "PART_Description";
                context.AvaloniaNameScope.Register("PART_Description", description);
                description.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTransactionSummary.DescriptionProperty).ProvideValue());
                description.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Style);
                description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("PeldevioBrushTextMuted"));
                // The description stays collapsed until something makes it visible, so an empty
                // description takes no vertical space.
                description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Style);

                var headerActions = new ContentPresenter();
                headerGrid.Children.Add(headerActions);
                headerActions.Name = "PART_HeaderActions";
                context.AvaloniaNameScope.Register("PART_HeaderActions", headerActions);
                headerActions.SetValue(Grid.ColumnProperty, 1, BindingPriority.Style);
                // Whatever the control supplies as header actions is presented in the auto-sized
                // second column, centred vertically against the title block.
                headerActions.Bind(ContentPresenter.ContentProperty, new TemplateBinding(PeldevioTransactionSummary.HeaderActionsProperty).ProvideValue());
                headerActions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Style);

                // Transaction rows
                var itemsHost = new ItemsControl();
                contentPanel.Children.Add(itemsHost);
                // The item list follows the control's transaction items property, and a new source
                // replaces the rows.
                itemsHost.Bind(ItemsControl.ItemsSourceProperty, new TemplateBinding(PeldevioTransactionSummary.TransactionItemsProperty).ProvideValue());
                // The data template applies to items of the transaction item type. Its row content
                // is produced lazily by Build_434 through a function pointer, with the same
                // context, each time a row is realised.
                itemsHost.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate
                {
                    DataType = typeof(PeldevioTransactionItem),
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_434, context)
                }, BindingPriority.Style);

                // Empty state
                var empty = new Border();
                contentPanel.Children.Add(empty);
                empty.Name = "PART_Empty";
                context.AvaloniaNameScope.Register("PART_Empty", empty);
                empty.SetValue(Layoutable.MarginProperty, new Thickness(0d, 16d, 0d, 0d), BindingPriority.Style);
                // The padding of 24 on every side plus the corner radius of 8 make the empty
                // message a rounded, inset panel rather than a bare line of text.
                empty.SetValue(Decorator.PaddingProperty, new Thickness(24d, 24d, 24d, 24d), BindingPriority.Style);
                empty.SetValue(Border.CornerRadiusProperty, new CornerRadius(8d, 8d, 8d, 8d), BindingPriority.Style);
                empty.Bind(Border.BackgroundProperty, empty.GetResourceObservable("PeldevioBrushSurfaceSubtle"));
                empty.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Style);

                var emptyText = new TextBlock();
                empty.Child = emptyText;
                emptyText.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTransactionSummary.EmptyTextProperty).ProvideValue());
                emptyText.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Style);
                // Unlike the other texts, this colour is a fixed brush set at Style priority, so
                // theme resource changes do not affect it.
                emptyText.SetValue(TextBlock.ForegroundProperty, new ImmutableSolidColorBrush(0xFF8A8A8Au), BindingPriority.Style);
                emptyText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Style);

                // Total line
                var total = new Border();
                contentPanel.Children.Add(total);
                total.Name = "PART_Total";
                context.AvaloniaNameScope.Register("PART_Total", total);
                total.SetValue(Layoutable.MarginProperty, new Thickness(0d, 8d, 0d, 0d), BindingPriority.Style);
                total.SetValue(Decorator.PaddingProperty, new Thickness(0d, 10d, 0d, 0d), BindingPriority.Style);
                // Hidden by default like the header and empty box; the 8 margin and 10 top padding
                // only matter once it is shown.
                total.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Style);

                var totalGrid = new Grid();
                total.Child = totalGrid;
                // The amount column has a fixed 150-pixel width, so amounts line up regardless of
                // label length. For example, in a 400-pixel grid the label gets 250.
                totalGrid.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(1d, GridUnitType.Star),
                    new ColumnDefinition(150d, GridUnitType.Pixel),
                };

                var totalLabel = new TextBlock();
                totalGrid.Children.Add(totalLabel);
                totalLabel.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTransactionSummary.TotalLabelProperty).ProvideValue());
                totalLabel.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Style);
                totalLabel.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Style);
                totalLabel.Bind(TextBlock.ForegroundProperty, totalLabel.GetResourceObservable("PeldevioBrushTextHeading"));

                var totalAmount = new TextBlock();
                totalGrid.Children.Add(totalAmount);
                totalAmount.Name = "PART_TotalAmount";
                context.AvaloniaNameScope.Register("PART_TotalAmount", totalAmount);
                // Column 1 is the fixed-width column; with the right alignment set below, the
                // amount hugs the right edge of the summary.
                totalAmount.SetValue(Grid.ColumnProperty, 1, BindingPriority.Style);
                totalAmount.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioTransactionSummary.TotalAmountTextProperty).ProvideValue());
                totalAmount.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Style);
                totalAmount.SetValue(TextBlock.FontWeightProperty, FontWeight.Bold, BindingPriority.Style);
                totalAmount.Bind(TextBlock.ForegroundProperty, totalAmount.GetResourceObservable("PeldevioBrushTextHeading"));
                totalAmount.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Style);

                // The root is returned as object; all named parts are already registered in the
                // context's name scope by this point.
                return root;
            }
        }
    }
}
