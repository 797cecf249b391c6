/*
 * Builds, in code, the visual tree of the PeldevioSearchResultItem template. The tree is a Border
 * whose background, border, corner radius and padding are template-bound to the item itself,
 * holding a three-column grid with an icon circle, a text column and a badge. Create wraps Build
 * in a FuncControlTemplate, and Build calls the three helpers in grid order. Parts built through
 * Named get a Name and are registered in the scope passed in, so they can be looked up by name
 * after templating. Fixed values share one binding priority, while theme brushes come from
 * resource lookups that follow resource changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Builds the control template of <see cref="PeldevioSearchResultItem"/>: an icon circle,
/// a text column (title, subtitle, description, metadata) and a badge.
/// </summary>
public static class PeldevioSearchResultItemTemplate
{
    /// <summary>
    /// Template priority outranks ordinary style setters but yields to local values and style
    /// triggers, so any fixed value set below can still be overridden by those on the parts.
    /// </summary>
    private const BindingPriority Priority = BindingPriority.Template;

    /// <summary>
    /// Creates the template for <see cref="PeldevioSearchResultItem"/>.
    /// </summary>
    public static IControlTemplate Create()
        => new FuncControlTemplate<PeldevioSearchResultItem>((_, scope) => Build(scope));

    /// <summary>
    /// Builds the template's visual tree and registers its named parts in <paramref name="scope"/>.
    /// </summary>
    public static Control Build(INameScope scope)
    {
        var root = new Border();
        BindTemplate(root, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
        BindTemplate(root, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
        BindTemplate(root, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
        BindTemplate(root, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
        BindTemplate(root, Decorator.PaddingProperty, TemplatedControl.PaddingProperty);

        // With Auto,*,Auto the icon and badge keep their natural width and the text column takes
        // the rest. The icon circle sets no Grid.Column, so it falls into column 0.
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };
        grid.SetValue(Grid.ColumnSpacingProperty, 10d, Priority);
        root.Child = grid;

        grid.Children.Add(BuildIconCircle(scope));
        grid.Children.Add(BuildTextColumn(scope));
        grid.Children.Add(BuildBadge(scope));

        return root;
    }

    private static Border BuildIconCircle(INameScope scope)
    {
        var iconCircle = Named(new Border(), "PART_IconCircle", scope);
        iconCircle.SetValue(Layoutable.WidthProperty, 36d, Priority);
        iconCircle.SetValue(Layoutable.HeightProperty, 36d, Priority);
        // A radius of 18 is half the 36 width and height, which turns the square border into a
        // circle.
        iconCircle.SetValue(Border.CornerRadiusProperty, new CornerRadius(18), Priority);
        BindResource(iconCircle, Border.BackgroundProperty, "PeldevioBrushAccentSubtle");
        iconCircle.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, Priority);

        var iconText = Named(new TextBlock(), "PART_IconText", scope);
        BindResource(iconText, TextBlock.FontFamilyProperty, "FluentSystemIcons");
        iconText.SetValue(TextBlock.FontSizeProperty, 16d, Priority);
        BindResource(iconText, TextBlock.ForegroundProperty, "PeldevioBrushAccent");
        iconText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, Priority);
        iconText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, Priority);
        // If the glyph lookup fails, the text is null and the circle is drawn empty.
        iconText.SetValue(TextBlock.TextProperty, FluentIconGlyphs.TryResolve("Search", out var glyph) ? glyph : null, Priority);
        iconCircle.Child = iconText;

        return iconCircle;
    }

    private static StackPanel BuildTextColumn(INameScope scope)
    {
        var column = new StackPanel();
        column.SetValue(Grid.ColumnProperty, 1, Priority);
        column.SetValue(StackPanel.SpacingProperty, 2d, Priority);
        column.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, Priority);

        var title = Named(new TextBlock(), "PART_Title", scope);
        BindTemplate(title, TextBlock.TextProperty, PeldevioSearchResultItem.TitleProperty);
        title.SetValue(TextBlock.FontSizeProperty, 14d, Priority);
        title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, Priority);
        BindResource(title, TextBlock.ForegroundProperty, "PeldevioBrushTextHeading");
        // The title, subtitle and description all start hidden. Because this is a
        // Template-priority value, a local IsVisible set on the named part overrides it.
        title.SetValue(Visual.IsVisibleProperty, false, Priority);
        column.Children.Add(title);

        var subtitle = Named(new TextBlock(), "PART_Subtitle", scope);
        BindTemplate(subtitle, TextBlock.TextProperty, PeldevioSearchResultItem.SubtitleProperty);
        subtitle.SetValue(TextBlock.FontSizeProperty, 12d, Priority);
        BindResource(subtitle, TextBlock.ForegroundProperty, "PeldevioBrushTextSecondary");
        subtitle.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, Priority);
        subtitle.SetValue(Visual.IsVisibleProperty, false, Priority);
        column.Children.Add(subtitle);

        var description = Named(new TextBlock(), "PART_Description", scope);
        BindTemplate(description, TextBlock.TextProperty, PeldevioSearchResultItem.DescriptionProperty);
        description.SetValue(TextBlock.FontSizeProperty, 11d, Priority);
        // This is a fixed brush parsed here instead of a resource lookup, so unlike its siblings
        // it does not change when resources change.
        description.SetValue(TextBlock.ForegroundProperty, Brush.Parse("#8A8A8A"), Priority);
        description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, Priority);
        description.SetValue(Visual.IsVisibleProperty, false, Priority);
        column.Children.Add(description);

        // This presenter is neither named nor hidden, so it stays in the column and shows nothing
        // while MetadataContent is null.
        var metadata = new ContentPresenter();
        BindTemplate(metadata, ContentPresenter.ContentProperty, PeldevioSearchResultItem.MetadataContentProperty);
        column.Children.Add(metadata);

        return column;
    }

    private static Border BuildBadge(INameScope scope)
    {
        var badge = Named(new Border(), "PART_Badge", scope);
        badge.SetValue(Grid.ColumnProperty, 2, Priority);
        badge.SetValue(Layoutable.MinWidthProperty, 18d, Priority);
        badge.SetValue(Layoutable.HeightProperty, 18d, Priority);
        // A radius of 9 is half the 18 height, which rounds the ends into a pill. MinWidth rather
        // than Width lets longer badge text widen it, with 5 of padding on each side.
        badge.SetValue(Border.CornerRadiusProperty, new CornerRadius(9), Priority);
        badge.SetValue(Decorator.PaddingProperty, new Thickness(5, 0, 5, 0), Priority);
        // Top alignment keeps the badge level with the title when wrapped subtitle or description
        // text makes the row taller.
        badge.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, Priority);
        badge.SetValue(Visual.IsVisibleProperty, false, Priority);

        var badgeText = Named(new TextBlock(), "PART_BadgeText", scope);
        BindTemplate(badgeText, TextBlock.TextProperty, PeldevioSearchResultItem.BadgeTextProperty);
        badgeText.SetValue(TextBlock.FontSizeProperty, 10d, Priority);
        badgeText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, Priority);
        BindResource(badgeText, TextBlock.ForegroundProperty, "PeldevioBrushTextOnAccent");
        badgeText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, Priority);
        badgeText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, Priority);
        badge.Child = badgeText;

        return badge;
    }

    private static T Named<T>(T control, string name, INameScope scope) where T : Control
    {
        // The part is both named and registered, so lookups through the template's name scope can
        // find it.
        control.Name = name;
        scope.Register(name, control);
        return control;
    }

    private static void BindTemplate(Control target, AvaloniaProperty property, AvaloniaProperty source)
        => target.Bind(property, new TemplateBinding(source));

    private static void BindResource(Control target, AvaloniaProperty property, string key)
        => target.Bind(property, target.GetResourceObservable(key), Priority);
}
