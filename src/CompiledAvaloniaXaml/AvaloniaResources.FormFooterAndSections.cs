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
            public static global::System.Object Build_392(global::System.IServiceProvider P_0)
            {
                var ctx = CreateContext(P_0);
                ctx.IntermediateRoot=new Avalonia.Controls.Border();
                object obj_1 = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(obj_1)).BeginInit();
                var rootBorder = (Border)obj_1;
                ctx.PushParent(rootBorder);
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var stackPanel = new StackPanel();
                ((ISupportInitialize)stackPanel).BeginInit();
                rootBorder.Child = stackPanel;
                ctx.PushParent(stackPanel);
                stackPanel.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

                var divider = new Border();
                ((ISupportInitialize)divider).BeginInit();
                stackPanel.Children.Add(divider);
                ctx.PushParent(divider);
                divider.Name = "PART_Divider";
                ctx.AvaloniaNameScope.Register("PART_Divider", divider);
                divider.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
                var dynamicResourceExtension_1 = new DynamicResourceExtension((object)"PeldevioBrushDivider");
                ctx.ProvideTargetProperty = Border.BackgroundProperty;
                var bindingBase_1 = dynamicResourceExtension_1.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ((AvaloniaObject)divider).Bind((AvaloniaProperty)Border.BackgroundProperty, bindingBase_1);
                divider.SetValue(Visual.IsVisibleProperty, true, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)divider).EndInit();

                var grid = new Grid();
                ((ISupportInitialize)grid).BeginInit();
                stackPanel.Children.Add(grid);
                var columnDefinitions_1 = new ColumnDefinitions();
                columnDefinitions_1.Capacity = 2;
                columnDefinitions_1.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                columnDefinitions_1.Add(new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)));
                grid.ColumnDefinitions = columnDefinitions_1;
                grid.SetValue(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);

                var leftContent = new ContentPresenter();
                ((ISupportInitialize)leftContent).BeginInit();
                grid.Children.Add(leftContent);
                leftContent.Name = "PART_LeftContent";
                ctx.AvaloniaNameScope.Register("PART_LeftContent", leftContent);
                ((AvaloniaObject)leftContent).Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(SolleVo.UiKit.Avalonia.Controls.PeldevioFormFooter.LeftContentProperty).ProvideValue());
                leftContent.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                leftContent.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ((ISupportInitialize)leftContent).EndInit();

                var content = new ContentPresenter();
                ((ISupportInitialize)content).BeginInit();
                grid.Children.Add(content);
                content.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                ((AvaloniaObject)content).Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                ((ISupportInitialize)content).EndInit();

                ((ISupportInitialize)grid).EndInit();
                ctx.PopParent();
                ((ISupportInitialize)stackPanel).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(obj_1)).EndInit();
                return obj_1;
            }
            public static global::System.Object Build_393(global::System.IServiceProvider P_0)
            {
                var ctx = CreateContext(P_0);
                ctx.IntermediateRoot=new Avalonia.Controls.Border();
                object obj_1 = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(obj_1)).BeginInit();
                var rootBorder = (Border)obj_1;
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var stackPanel = new StackPanel();
                ((ISupportInitialize)stackPanel).BeginInit();
                rootBorder.Child = stackPanel;
                stackPanel.SetValue(StackPanel.SpacingProperty, 16d, BindingPriority.Template);

                var header = new ContentPresenter();
                ((ISupportInitialize)header).BeginInit();
                stackPanel.Children.Add(header);
                header.Name = "PART_Header";
                ctx.AvaloniaNameScope.Register("PART_Header", header);
                ((ISupportInitialize)header).EndInit();

                var content = new ContentPresenter();
                ((ISupportInitialize)content).BeginInit();
                stackPanel.Children.Add(content);
                content.Name = "PART_Content";
                ctx.AvaloniaNameScope.Register("PART_Content", content);
                ((AvaloniaObject)content).Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                ((ISupportInitialize)content).EndInit();

                ((ISupportInitialize)stackPanel).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)(obj_1)).EndInit();
                return obj_1;
            }
            public static global::System.Object Build_394(global::System.IServiceProvider P_0)
            {
                var ctx = CreateContext(P_0);
                ctx.IntermediateRoot=new Avalonia.Controls.Border();
                object obj_1 = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(obj_1)).BeginInit();
                var rootBorder = (Border)obj_1;
                ctx.PushParent(rootBorder);
                ((AvaloniaObject)rootBorder).Bind((AvaloniaProperty)Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var grid = new Grid();
                ((ISupportInitialize)grid).BeginInit();
                rootBorder.Child = grid;
                ctx.PushParent(grid);
                var columnDefinitions_1 = new ColumnDefinitions();
                columnDefinitions_1.Capacity = 2;
                columnDefinitions_1.Add(new ColumnDefinition(new GridLength(1d, GridUnitType.Star)));
                columnDefinitions_1.Add(new ColumnDefinition(new GridLength(0d, GridUnitType.Auto)));
                grid.ColumnDefinitions = columnDefinitions_1;
                grid.SetValue(Grid.ColumnSpacingProperty, 8d, BindingPriority.Template);
                var rowDefinitions_1 = new RowDefinitions();
                rowDefinitions_1.Capacity = 2;
                rowDefinitions_1.Add(new RowDefinition(new GridLength(0d, GridUnitType.Auto)));
                rowDefinitions_1.Add(new RowDefinition(new GridLength(0d, GridUnitType.Auto)));
                grid.RowDefinitions = rowDefinitions_1;
                grid.SetValue(Grid.RowSpacingProperty, 2d, BindingPriority.Template);

                var title = new TextBlock();
                ((ISupportInitialize)title).BeginInit();
                grid.Children.Add(title);
                ctx.PushParent(title);
                title.Name = "PART_Title";
                ctx.AvaloniaNameScope.Register("PART_Title", title);
                title.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                var dynamicResourceExtension_1 = new DynamicResourceExtension((object)"PeldevioBrushTextPrimary");
                ctx.ProvideTargetProperty = TextBlock.ForegroundProperty;
                var bindingBase_1 = dynamicResourceExtension_1.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ((AvaloniaObject)title).Bind((AvaloniaProperty)TextBlock.ForegroundProperty, bindingBase_1);
                title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)title).EndInit();

                var headerActions = new ContentPresenter();
                ((ISupportInitialize)headerActions).BeginInit();
                grid.Children.Add(headerActions);
                headerActions.Name = "PART_HeaderActions";
                ctx.AvaloniaNameScope.Register("PART_HeaderActions", headerActions);
                headerActions.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                ((AvaloniaObject)headerActions).Bind((AvaloniaProperty)ContentPresenter.ContentProperty, new TemplateBinding(SolleVo.UiKit.Avalonia.Controls.PeldevioSectionHeader.HeaderActionsProperty).ProvideValue());
                headerActions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                ((ISupportInitialize)headerActions).EndInit();

                var description = new TextBlock();
                ((ISupportInitialize)description).BeginInit();
                grid.Children.Add(description);
                ctx.PushParent(description);
                description.Name = "PART_Description";
                ctx.AvaloniaNameScope.Register("PART_Description", description);
                description.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                description.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                var dynamicResourceExtension_2 = new DynamicResourceExtension((object)"PeldevioBrushTextMuted");
                ctx.ProvideTargetProperty = TextBlock.ForegroundProperty;
                var bindingBase_2 = dynamicResourceExtension_2.ProvideValue(ctx);
                ctx.ProvideTargetProperty = null;
                ((AvaloniaObject)description).Bind((AvaloniaProperty)TextBlock.ForegroundProperty, bindingBase_2);
                description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                ctx.PopParent();
                ((ISupportInitialize)description).EndInit();

                ctx.PopParent();
                ((ISupportInitialize)grid).EndInit();
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(obj_1)).EndInit();
                return obj_1;
            }
        }
    }
}
