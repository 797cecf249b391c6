using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml.Templates;

namespace Controls;

/// <summary>Templates of the node tray.</summary>
public static class NodeTray
{
    /// <summary>Shows an output of the tray as its text.</summary>
    public static DataTemplate OutputTemplate { get; } = new()
    {
        Content = (Func<IServiceProvider?, object?>)(_ =>
            new TemplateResult<Control>(new TextBlock { [!TextBlock.TextProperty] = new Binding() }, new NameScope()))
    };
}
