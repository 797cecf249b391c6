/*
 * Builds the visual tree for one PeldevioPanel template and returns its root Border. The Border
 * holds a two-row Grid: a header StackPanel with title and subtitle TextBlocks sits in the
 * auto-sized row, and a ContentPresenter fills the star row. The context acts as a parent stack,
 * so each element is pushed before its own properties are set and popped once its children are
 * done. Around each DynamicResourceExtension call, ProvideTargetProperty is set to the property
 * being bound and then cleared. Named parts are registered in the context's name scope.
 */
using System;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Data;
using global::Avalonia.Markup.Xaml.MarkupExtensions;
using global::Avalonia.Media;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            public static object Build_373(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);

                var root = new Border();
                context.PushParent(root);
                context.ProvideTargetProperty = Border.BackgroundProperty;
                // The brush is bound to the resource key rather than copied, so it follows later
                // changes to that resource.
                root.Bind(Border.BackgroundProperty, new DynamicResourceExtension("PeldevioBrushSurface").ProvideValue(context));
                context.ProvideTargetProperty = null;
                context.ProvideTargetProperty = Border.BorderBrushProperty;
                root.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("PeldevioBrushBorder").ProvideValue(context));
                context.ProvideTargetProperty = null;
                root.SetValue(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0), BindingPriority.Template);
                root.SetValue(Border.CornerRadiusProperty, new CornerRadius(6.0, 6.0, 6.0, 6.0), BindingPriority.Template);
                // With the 1-wide border this insets the grid by 19 on each side, so a 300-wide
                // panel leaves 262 for content.
                root.SetValue(Decorator.PaddingProperty, new Thickness(18.0, 18.0, 18.0, 18.0), BindingPriority.Template);

                var layoutGrid = new Grid();
                root.Child = layoutGrid;
                context.PushParent(layoutGrid);
                // Row 0 takes only the height the header needs, and row 1 gets all the remaining
                // height for the content.
                layoutGrid.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(new GridLength(0.0, GridUnitType.Auto)),
                    new RowDefinition(new GridLength(1.0, GridUnitType.Star))
                };
                layoutGrid.SetValue(Grid.RowSpacingProperty, 14.0, BindingPriority.Template);

                var header = new StackPanel();
                // No Grid.Row is set, so the header falls into row 0 by default.
                layoutGrid.Children.Add(header);
                context.PushParent(header);
                header.Name = "PART_Header";
                context.AvaloniaNameScope.Register("PART_Header", header);
                header.SetValue(StackPanel.SpacingProperty, 4.0, BindingPriority.Template);
                // The header starts hidden. Template priority lets a local value or a style
                // trigger override this and show it.
                header.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var title = new TextBlock();
                header.Children.Add(title);
                context.PushParent(title);
                title.Name = "PART_Title";
                context.AvaloniaNameScope.Register("PART_Title", title);
                // TemplateBinding reads Title from the templated control, so no context is passed
                // to ProvideValue.
                title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioPanel.TitleProperty).ProvideValue());
                title.SetValue(TextBlock.FontSizeProperty, 16.0, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                context.ProvideTargetProperty = TextBlock.ForegroundProperty;
                title.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("PeldevioBrushTextHeading").ProvideValue(context));
                context.ProvideTargetProperty = null;
                // A long title is cut to one line ending in an ellipsis, while the subtitle below
                // wraps instead.
                title.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
                context.PopParent();

                var subtitle = new TextBlock();
                header.Children.Add(subtitle);
                context.PushParent(subtitle);
                subtitle.Name = "PART_Subtitle";
                context.AvaloniaNameScope.Register("PART_Subtitle", subtitle);
                subtitle.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioPanel.SubtitleProperty).ProvideValue());
                subtitle.SetValue(TextBlock.FontSizeProperty, 13.0, BindingPriority.Template);
                context.ProvideTargetProperty = TextBlock.ForegroundProperty;
                subtitle.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("PeldevioBrushTextSecondary").ProvideValue(context));
                context.ProvideTargetProperty = null;
                subtitle.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                // The subtitle has its own hidden flag, so it can stay hidden while a shown header
                // displays only the title.
                subtitle.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                context.PopParent();

                // This pops the header and returns the parent stack to the grid before the
                // presenter is added.
                context.PopParent();

                // The presenter is never pushed, since none of its values go through a resource
                // lookup that needs the parent stack.
                var contentPresenter = new ContentPresenter();
                layoutGrid.Children.Add(contentPresenter);
                contentPresenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                // The panel's Content is shown in the star row.
                contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());

                context.PopParent();
                context.PopParent();
                return root;
            }
        }
    }
}
