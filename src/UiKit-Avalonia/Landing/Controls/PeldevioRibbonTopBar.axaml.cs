using Avalonia.Markup.Xaml;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioRibbonTopBar
{
    public PeldevioRibbonTopBar()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
