/*
 * Builds three control templates, each a visual tree rooted in a Border: a footer with a divider
 * line above a two-column row, a bordered section that stacks a header slot over its content, and
 * a section header with a title, a description and an actions slot. Each Build method takes the
 * service provider, gets a context from CreateContext and makes a new Border the intermediate
 * root. It then nests each child inside a BeginInit/EndInit pair and closes every child before its
 * parent. Named parts are registered in the context's name scope. PushParent and PopParent calls
 * are balanced within each method.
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
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Footer template. A vertical stack holds a one-unit divider line above a grid whose
            /// star column holds optional left content and whose auto column holds the control's
            /// Content.
            /// </summary>
            public static object Build_392(IServiceProvider serviceProvider)
            {
                var ctx = CreateContext(serviceProvider);
                ctx.IntermediateRoot=new Avalonia.Controls.Border();
                object root = ctx.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var rootBorder = (Border)root;
                ctx.PushParent(rootBorder);
                // The TemplateBinding ties the border padding to the templated control's Padding,
                // so changing Padding on the control insets the divider and the row together.
                rootBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var stackPanel = new StackPanel();
                ((ISupportInitialize)stackPanel).BeginInit();
                rootBorder.Child = stackPanel;
                ctx.PushParent(stackPanel);
                // The spacing of 8 is placed once, between the divider and the grid, because the
                // stack has only those two children.
                stackPanel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

                var divider = new Border();
                ((ISupportInitialize)divider).BeginInit();
                stackPanel.Children.Add(divider);
                ctx.PushParent(divider);
                // The name is set on the control and also registered in the context's name scope
                // under the same string, and that string is the key a lookup by name must use.
                divider.Name = "PART_Divider";
                ctx.AvaloniaNameScope.Register("PART_Divider", divider);
                // With height 1 and no child, the border draws as a thin horizontal rule whose
                // colour is its Background.
                divider.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
                var dividerBrushResource = new DynamicResourceExtension("PeldevioBrushDivider");
                // The target property is set only around ProvideValue and cleared right after, so
                // a later extension on this context does not see Background as its target.
                ctx.ProvideTargetProperty = Border.BackgroundProperty;
                var dividerBrushBinding = dividerBrushResource.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                divider.Bind(Border.BackgroundProperty, dividerBrushBinding);
                divider.SetValue(Visual.IsVisibleProperty, true, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)divider).EndInit();

                var grid = new Grid();
                ((ISupportInitialize)grid).BeginInit();
                stackPanel.Children.Add(grid);
                // Column 0 takes the space left over and column 1 fits its content: with 400 units
                // of width, a 120-wide right column and spacing 12, the left column gets 400 - 120
                // - 12 = 268.
                var columns = new ColumnDefinitions();
                columns.Capacity = 2;
                columns.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                columns.Add(new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)));
                grid.ColumnDefinitions = columns;
                grid.SetValue(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);

                var leftContent = new ContentPresenter();
                ((ISupportInitialize)leftContent).BeginInit();
                // No Grid.Column is set, so this presenter sits in column 0, the star column.
                grid.Children.Add(leftContent);
                leftContent.Name = "PART_LeftContent";
                ctx.AvaloniaNameScope.Register("PART_LeftContent", leftContent);
                leftContent.Bind(ContentPresenter.ContentProperty, new TemplateBinding(SolleVo.UiKit.Avalonia.Controls.PeldevioFormFooter.LeftContentProperty).ProvideValue());
                leftContent.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // It starts hidden, and nothing in this method makes it visible.
                leftContent.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ((ISupportInitialize)leftContent).EndInit();

                var content = new ContentPresenter();
                ((ISupportInitialize)content).BeginInit();
                grid.Children.Add(content);
                // Column 1 is the Auto column, so the width of the control's Content decides how
                // much the left column loses.
                content.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                ((ISupportInitialize)content).EndInit();

                ((ISupportInitialize)grid).EndInit();
                // These two pops match the pushes of the stack panel and the root border. The grid
                // was never pushed, so nothing needs popping for it.
                ctx.PopParent();
                ((ISupportInitialize)stackPanel).EndInit();
                ctx.PopParent();
                ((ISupportInitialize)root).EndInit();
                return root;
            }
            /// <summary>
            /// Bordered section template. The root Border takes its background, border brush,
            /// border thickness, corner radius and padding from the templated control. It uses no
            /// dynamic resources, so this method never touches the parent stack or the target
            /// property.
            /// </summary>
            public static object Build_393(IServiceProvider serviceProvider)
            {
                var ctx = CreateContext(serviceProvider);
                ctx.IntermediateRoot=new Avalonia.Controls.Border();
                object root = ctx.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var rootBorder = (Border)root;
                rootBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                rootBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                rootBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                rootBorder.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                rootBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var stackPanel = new StackPanel();
                ((ISupportInitialize)stackPanel).BeginInit();
                rootBorder.Child = stackPanel;
                // A spacing of 16 separates the header presenter from the content presenter.
                stackPanel.SetValue(StackPanel.SpacingProperty, 16d, BindingPriority.Template);

                var header = new ContentPresenter();
                ((ISupportInitialize)header).BeginInit();
                stackPanel.Children.Add(header);
                // In this method the header presenter only gets its name and a registration, with
                // no content binding.
                header.Name = "PART_Header";
                ctx.AvaloniaNameScope.Register("PART_Header", header);
                ((ISupportInitialize)header).EndInit();

                var content = new ContentPresenter();
                ((ISupportInitialize)content).BeginInit();
                stackPanel.Children.Add(content);
                content.Name = "PART_Content";
                ctx.AvaloniaNameScope.Register("PART_Content", content);
                // The content presenter shows the control's Content.
                content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                ((ISupportInitialize)content).EndInit();

                ((ISupportInitialize)stackPanel).EndInit();
                ((ISupportInitialize)root).EndInit();
                return root;
            }
            /// <summary>
            /// Section header template. A two-by-two grid puts the title and the actions in the
            /// first row and the description under the title in the second row.
            /// </summary>
            public static object Build_394(IServiceProvider serviceProvider)
            {
                var ctx = CreateContext(serviceProvider);
                ctx.IntermediateRoot=new Avalonia.Controls.Border();
                object root = ctx.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var rootBorder = (Border)root;
                ctx.PushParent(rootBorder);
                rootBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var grid = new Grid();
                ((ISupportInitialize)grid).BeginInit();
                rootBorder.Child = grid;
                ctx.PushParent(grid);
                var columns = new ColumnDefinitions();
                columns.Capacity = 2;
                // Column 0 stretches and column 1 fits the actions: at 400 units of width with
                // 100-wide actions and spacing 8, the title and description column is 400 - 100 -
                // 8 = 292 wide.
                columns.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                columns.Add(new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)));
                grid.ColumnDefinitions = columns;
                grid.SetValue(Grid.ColumnSpacingProperty, 8d, BindingPriority.Template);
                var rows = new RowDefinitions();
                rows.Capacity = 2;
                // Both rows are Auto, so each row is as tall as its tallest child.
                rows.Add(new RowDefinition(new GridLength(0d, GridUnitType.Auto)));
                rows.Add(new RowDefinition(new GridLength(0d, GridUnitType.Auto)));
                grid.RowDefinitions = rows;
                // A row spacing of 2 separates the title row from the description row.
                grid.SetValue(Grid.RowSpacingProperty, 2d, BindingPriority.Template);

                var title = new TextBlock();
                ((ISupportInitialize)title).BeginInit();
                // No row or column is set on the title, so it sits in row 0, column 0.
                grid.Children.Add(title);
                ctx.PushParent(title);
                title.Name = "PART_Title";
                ctx.AvaloniaNameScope.Register("PART_Title", title);
                title.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                var titleBrushResource = new DynamicResourceExtension("PeldevioBrushTextPrimary");
                ctx.ProvideTargetProperty = TextBlock.ForegroundProperty;
                var titleBrushBinding = titleBrushResource.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                title.Bind(TextBlock.ForegroundProperty, titleBrushBinding);
                // The title starts hidden, and this method sets no text on it.
                title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)title).EndInit();

                var headerActions = new ContentPresenter();
                ((ISupportInitialize)headerActions).BeginInit();
                grid.Children.Add(headerActions);
                headerActions.Name = "PART_HeaderActions";
                ctx.AvaloniaNameScope.Register("PART_HeaderActions", headerActions);
                // The actions go in column 1 of row 0. They sit level with the title and take no
                // room in the description row.
                headerActions.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                headerActions.Bind(ContentPresenter.ContentProperty, new TemplateBinding(SolleVo.UiKit.Avalonia.Controls.PeldevioSectionHeader.HeaderActionsProperty).ProvideValue());
                headerActions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                ((ISupportInitialize)headerActions).EndInit();

                var description = new TextBlock();
                ((ISupportInitialize)description).BeginInit();
                grid.Children.Add(description);
                ctx.PushParent(description);
                description.Name = "PART_Description";
                ctx.AvaloniaNameScope.Register("PART_Description", description);
                // Row 1, column 0: the description wraps within the star column, which is 292
                // units wide in the example above.
                description.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                description.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                var descriptionBrushResource = new DynamicResourceExtension("PeldevioBrushTextMuted");
                ctx.ProvideTargetProperty = TextBlock.ForegroundProperty;
                var descriptionBrushBinding = descriptionBrushResource.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                description.Bind(TextBlock.ForegroundProperty, descriptionBrushBinding);
                description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                // Like the title, the description starts hidden and gets no text here.
                description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)description).EndInit();

                // The pops go grid first and then root border, the reverse of the order in which
                // they were pushed.
                ctx.PopParent();
                ((ISupportInitialize)grid).EndInit();
                ctx.PopParent();
                ((ISupportInitialize)root).EndInit();
                return root;
            }
        }
    }
}
