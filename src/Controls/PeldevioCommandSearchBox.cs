using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Compact variant of the search box with smaller fonts, tighter padding and no search button. Only
/// the look differs from the base.
/// </summary>
public class PeldevioCommandSearchBox : PeldevioSearchBox
{
    public PeldevioCommandSearchBox()
    {
        SetCurrentValue(PlaceholderTextProperty, "Buscar herramientas, comandos y ayuda");
        Density = "Compact";
    }

    protected override TextBox CreateInput()
    {
        var input = base.CreateInput();
        input.FontSize = 13;
        return input;
    }

    protected override TextBlock CreateSearchIcon()
    {
        var icon = base.CreateSearchIcon();
        icon.FontSize = 14;
        return icon;
    }

    protected override Button CreateClearButton()
    {
        var button = base.CreateClearButton();
        button.FontSize = 13;
        // Only a TextBlock glyph is resized. Any other clear-button content keeps its own size.
        if (button.Content is TextBlock glyph)
        {
            glyph.FontSize = 13;
        }
        return button;
    }

    protected override Button CreateSearchButton()
    {
        var button = base.CreateSearchButton();
        // Compacto: el icono lupa izquierdo ya indica que es una búsqueda.
        button.IsVisible = false;
        return button;
    }

    protected override void CustomizeContent()
    {
        // The base runs first so the values below are applied over what it sets.
        base.CustomizeContent();

        // Each element may be null, and each tweak is then skipped on its own.
        if (contentHost is not null)
        {
            contentHost.Padding = new Thickness(9, 5, 8, 4);
        }

        if (inputChrome is not null)
        {
            inputChrome.CornerRadius = new CornerRadius(6);
        }

        if (inputIndicator is not null)
        {
            inputIndicator.Margin = new Thickness(3, 0, 3, 0);
        }
    }
}
