/*
 * Builds theme templates as control trees in code. BuildAlertTemplate creates the alert layout. It
 * has an accent bar, an icon next to a title and message stack, a presenter for the action
 * content, and a dismiss button. It registers each named part in the given name scope so styles
 * and the control can find them. Template bindings link parts to the owner's properties, and fixed
 * sizes are set at template priority. BuildContentBorderTemplate wraps a content presenter in a
 * border that passes through the owner's content, content template, padding and alignment.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using SolleVo.UiKit.Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Themes;

public partial class PeldevioThemeTemplates
{
    internal partial class AlertTemplates
    {
        public static Control BuildAlertTemplate(TemplatedControl owner, INameScope nameScope)
        {
            var root = new Border { Name = "PART_Root" };
            // Registering the name in the scope lets /template/ selectors and part lookups find
            // this element.
            nameScope.Register("PART_Root", root);
            // The border's brushes, thickness and corners follow the owner. Setting Background on
            // the alert repaints this root.
            root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            // The padding is fixed at zero and ignores the owner's Padding. The spacing inside
            // comes from the margins of each child.
            root.SetValue(Decorator.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            root.SetValue(Layoutable.MinHeightProperty, 44d, BindingPriority.Template);

            // The columns are a 3-pixel accent column, then the text content in the star column,
            // then the action presenter and the dismiss button in the two Auto columns.
            var layoutGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("3,*,Auto,Auto") };
            root.Child = layoutGrid;

            var accentBar = new Border { Name = "PART_AccentBar" };
            // The bar sets no Grid.Column, so it sits in column 0.
            layoutGrid.Children.Add(accentBar);
            nameScope.Register("PART_AccentBar", accentBar);
            accentBar.SetValue(Layoutable.WidthProperty, 3d, BindingPriority.Template);
            // A radius of 1.5 is half of the 3-pixel width, so both ends of the bar are fully
            // rounded.
            accentBar.SetValue(Border.CornerRadiusProperty, new CornerRadius(1.5, 1.5, 1.5, 1.5), BindingPriority.Template);
            accentBar.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
            // The top and bottom margins of 10 keep the bar 20 pixels shorter than the row it
            // fills.
            accentBar.SetValue(Layoutable.MarginProperty, new Thickness(4, 10, 0, 10), BindingPriority.Template);

            var contentGrid = new Grid();
            layoutGrid.Children.Add(contentGrid);
            contentGrid.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            // The icon takes an Auto column and the text stack takes the rest, with 10 pixels
            // between them.
            contentGrid.ColumnDefinitions = new ColumnDefinitions("Auto,*");
            contentGrid.SetValue(Grid.ColumnSpacingProperty, 10d, BindingPriority.Template);
            contentGrid.SetValue(Layoutable.MarginProperty, new Thickness(14, 10, 12, 10), BindingPriority.Template);

            var iconText = new TextBlock { Name = "PART_IconText" };
            contentGrid.Children.Add(iconText);
            nameScope.Register("PART_IconText", iconText);
            iconText.SetValue(TextBlock.FontSizeProperty, 18d, BindingPriority.Template);
            iconText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            iconText.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            // Binding to the resource observable updates the font whenever the FluentSystemIcons
            // resource changes, for example on a theme switch.
            iconText.Bind(TextBlock.FontFamilyProperty, iconText.GetResourceObservable("FluentSystemIcons"), BindingPriority.Template);
            // The intent is mapped to an icon name, and the name is resolved through
            // FluentIconGlyphs.TryResolve. For example, Error becomes "ErrorCircle", and Info or
            // any other value becomes "Info". If the name is not resolved, the text is null and no
            // icon shows.
            iconText.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioAlert.IntentProperty)
            {
                Converter = new FuncValueConverter<PeldevioAlertIntent, string?>(intent => FluentIconGlyphs.TryResolve(intent switch
                {
                    PeldevioAlertIntent.Success => "CheckmarkCircle",
                    PeldevioAlertIntent.Warning => "Warning",
                    PeldevioAlertIntent.Error => "ErrorCircle",
                    _ => "Info"
                }, out var glyph) ? glyph : null)
            });

            var textStack = new StackPanel();
            contentGrid.Children.Add(textStack);
            textStack.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            textStack.SetValue(StackPanel.SpacingProperty, 3d, BindingPriority.Template);
            // The text stack is centered vertically while the icon stays top-aligned, so the icon
            // lines up with the first line when the text wraps.
            textStack.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

            var title = new TextBlock { Name = "PART_Title" };
            textStack.Children.Add(title);
            nameScope.Register("PART_Title", title);
            title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioAlert.TitleProperty));
            title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
            title.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextHeading"), BindingPriority.Template);
            title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            // The title starts hidden at template priority, so a value of higher priority is
            // needed to show it.
            title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var message = new TextBlock { Name = "PART_Message" };
            textStack.Children.Add(message);
            nameScope.Register("PART_Message", message);
            message.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioAlert.MessageProperty));
            message.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
            message.Bind(TextBlock.ForegroundProperty, message.GetResourceObservable("PeldevioBrushTextSecondary"), BindingPriority.Template);
            message.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
            // The message starts hidden in the same way as the title, at template priority.
            message.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var actionContent = new ContentPresenter { Name = "PART_ActionContent" };
            layoutGrid.Children.Add(actionContent);
            nameScope.Register("PART_ActionContent", actionContent);
            actionContent.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            // The presenter shows whatever object is in the owner's ActionContent.
            actionContent.Bind(ContentPresenter.ContentProperty, new TemplateBinding(PeldevioAlert.ActionContentProperty));
            actionContent.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            actionContent.SetValue(Layoutable.MarginProperty, new Thickness(0, 8, 8, 8), BindingPriority.Template);
            // The action area starts hidden like the title and message, and it takes no width
            // while collapsed.
            actionContent.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

            var dismissButton = new Button { Name = "PART_DismissButton" };
            layoutGrid.Children.Add(dismissButton);
            nameScope.Register("PART_DismissButton", dismissButton);
            dismissButton.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
            // The dismiss button sits in the last Auto column, and starting hidden means that
            // column takes no width.
            dismissButton.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
            dismissButton.SetValue(TemplatedControl.BackgroundProperty, Brushes.Transparent, BindingPriority.Template);
            dismissButton.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
            dismissButton.SetValue(TemplatedControl.PaddingProperty, new Thickness(8, 6, 8, 6), BindingPriority.Template);
            dismissButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
            dismissButton.SetValue(Layoutable.MarginProperty, new Thickness(0, 4, 4, 0), BindingPriority.Template);
            dismissButton.SetValue(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand), BindingPriority.Template);
            dismissButton.Bind(TemplatedControl.ForegroundProperty, dismissButton.GetResourceObservable("PeldevioBrushTextMuted"), BindingPriority.Template);
            dismissButton.SetValue(TemplatedControl.FontSizeProperty, 14d, BindingPriority.Template);

            var dismissGlyph = new TextBlock();
            dismissButton.Content = dismissGlyph;
            // The fixed surrogate pair is drawn in the font from the FluentSystemIcons resource
            // bound on the next line.
            dismissGlyph.SetValue(TextBlock.TextProperty, "\uD948\uDF13", BindingPriority.Template);
            dismissGlyph.Bind(TextBlock.FontFamilyProperty, dismissGlyph.GetResourceObservable("FluentSystemIcons"), BindingPriority.Template);
            dismissGlyph.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            // The glyph binds the muted brush itself, so it keeps that color even if the button's
            // foreground is restyled.
            dismissGlyph.Bind(TextBlock.ForegroundProperty, dismissGlyph.GetResourceObservable("PeldevioBrushTextMuted"), BindingPriority.Template);

            return root;
        }

        /// <summary>
        /// Builds a simple content-control template. Unlike the alert root, the border here uses
        /// the owner's Padding.
        /// </summary>
        public static Control BuildContentBorderTemplate(TemplatedControl owner, INameScope nameScope)
        {
            var border = new Border();
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

            var presenter = new ContentPresenter();
            border.Child = presenter;
            // Content and ContentTemplate both pass through, so data templates set on the owner
            // still apply to its content.
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            // The owner's content alignment settings position the presenter inside the border.
            presenter.Bind(Layoutable.HorizontalAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            presenter.Bind(Layoutable.VerticalAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));

            return border;
        }
    }
}
