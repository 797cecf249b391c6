using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;

namespace SolleVo.UiKit.Avalonia.Tests;

public class FormAndCardTests
{
    private static Window Show(Control content)
    {
        var window = new Window { Content = content, Width = 800, Height = 600 };
        window.Show();
        window.UpdateLayout();
        return window;
    }

    private static bool Shows(Control root, string text) =>
        root.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text && t.IsEffectivelyVisible && t.Bounds.Width > 0);

    [AvaloniaFact]
    public void Field_shows_label_required_mark_and_validation_message_when_invalid()
    {
        var field = new PeldevioField { Label = "Nombre", HelperText = "Como en el DNI", ValidationMessage = "Obligatorio", IsRequired = true, Content = new TextBox() };
        var window = Show(field);
        Assert.True(Shows(field, "Nombre") && Shows(field, "*") && Shows(field, "Como en el DNI"));
        Assert.False(Shows(field, "Obligatorio"));

        field.IsInvalid = true;
        window.UpdateLayout();
        Assert.True(Shows(field, "Obligatorio"));
        Assert.False(Shows(field, "Como en el DNI"));
    }

    [AvaloniaFact]
    public void Headers_show_their_texts_and_actions()
    {
        var section = new PeldevioSectionHeader { Title = "Datos", HeaderActions = new Button { Content = "Editar" } };
        var form = new PeldevioFormHeader { Title = "Factura", StatusText = "Borrador" };
        var footer = new PeldevioFormFooter { LeftContent = new TextBlock { Text = "Guardado" }, Content = new Button { Content = "Aceptar" } };
        var window = Show(new StackPanel { Children = { section, form, footer } });
        Assert.True(Shows(section, "Datos") && Shows(section, "Editar"));
        Assert.False(section.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "PART_Description").IsVisible);
        Assert.True(Shows(form, "Factura") && Shows(form, "Borrador"));
        Assert.True(Shows(footer, "Guardado") && Shows(footer, "Aceptar"));
    }
}
