/*
 * Main window of the example app; its content is loaded from the paired XAML when it is
 * constructed.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SolleVo.UiKit.Example;

public partial class MainWindow : Window
{
    public MainWindow() => AvaloniaXamlLoader.Load(this);
}
