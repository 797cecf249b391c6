/*
 * Builds a transaction list row in code: a three-column grid holding an icon tile, a title over a
 * subtitle, and a right-aligned amount over a status badge. The displayed text, icon glyph and
 * amount colours come from bindings on the row's DataContext. Theme colours are pulled from
 * resources by key, so they follow resource changes. A bottom border separates stacked rows, and a
 * style owned by the row changes its background on hover.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioTransactionRow : Border
{
    /// <summary>
    /// Reporting Border as the style key lets Border-targeted styles apply here, and it is what
    /// makes the OfType&lt;Border&gt; selector below match this row.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(Border);

    public PeldevioTransactionRow()
    {
        Classes.Add("transaction-row");
        // Style priority rather than a local value lets the hover setter outrank this background.
        // A local value would win, and hover would never show. The transparent brush also keeps
        // empty areas hit-testable for pointerover.
        SetValue(BackgroundProperty, Brushes.Transparent, BindingPriority.Style);
        // A resource observable re-applies the brush whenever the keyed resource changes, for
        // example on a theme switch.
        this.Bind(BorderBrushProperty, this.GetResourceObservable("PeldevioBrushBorder"));
        BorderThickness = new Thickness(0, 0, 0, 1);

        // This style sits in the row's own Styles collection and only matches while the
        // transaction-row class added above is present.
        Styles.Add(new Style(x => x.OfType<Border>().Class("transaction-row").Class(":pointerover"))
        {
            Setters =
            {
                new Setter(BackgroundProperty, new DynamicResourceExtension("PeldevioBrushInteractiveHover"))
            }
        });

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("40,*,160"),
            Margin = new Thickness(0, 10, 0, 10)
        };
        Child = grid;

        var iconHost = new Border
        {
            Width = 32,
            Height = 32,
            CornerRadius = new CornerRadius(8),
            VerticalAlignment = VerticalAlignment.Center
        };
        iconHost.Bind(BackgroundProperty, iconHost.GetResourceObservable("PeldevioBrushSurfaceHover"));
        grid.Children.Add(iconHost);

        var icon = new TextBlock
        {
            FontFamily = FluentIconGlyphs.FontFamily,
            FontSize = 16,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        // These bindings name no source, so they resolve against the DataContext that the row
        // inherits.
        icon.Bind(TextBlock.ForegroundProperty, new Binding("IconBrush"));
        icon.Bind(TextBlock.TextProperty, new Binding("IconGlyph"));
        iconHost.Child = icon;

        var infoPanel = new StackPanel
        {
            Spacing = 1,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(infoPanel, 1);
        grid.Children.Add(infoPanel);

        var title = new TextBlock
        {
            FontSize = 14,
            FontWeight = FontWeight.Medium
        };
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextHeading"));
        infoPanel.Children.Add(title);

        var subtitle = new TextBlock
        {
            FontSize = 12
        };
        subtitle.Bind(TextBlock.TextProperty, new Binding("Subtitle"));
        subtitle.Bind(TextBlock.ForegroundProperty, subtitle.GetResourceObservable("PeldevioBrushTextMuted"));
        infoPanel.Children.Add(subtitle);

        var amountPanel = new StackPanel
        {
            Spacing = 4,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center
        };
        Grid.SetColumn(amountPanel, 2);
        grid.Children.Add(amountPanel);

        var amount = new TextBlock
        {
            FontSize = 14,
            FontWeight = FontWeight.Bold,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        amount.Bind(TextBlock.TextProperty, new Binding("Amount"));
        amount.Bind(TextBlock.ForegroundProperty, new Binding("AmountBrush"));
        amountPanel.Children.Add(amount);

        // The badge stacks under the amount with 4 pixels of spacing, and both are aligned right
        // within the fixed column.
        var badge = new PeldevioStatusBadge
        {
            HorizontalAlignment = HorizontalAlignment.Right
        };
        badge.Bind(PeldevioStatusBadge.StatusProperty, new Binding("Status"));
        badge.Bind(PeldevioStatusBadge.TextProperty, new Binding("StatusText"));
        amountPanel.Children.Add(badge);
    }
}
