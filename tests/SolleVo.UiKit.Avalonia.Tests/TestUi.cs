using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace SolleVo.UiKit.Avalonia.Tests;

/// <summary>What every test file does to put a control on screen and read it back.</summary>
internal static class TestUi
{
    public static Window ShowInWindow(Control content, double width, double height)
    {
        var window = new Window { Content = content, Width = width, Height = height };
        window.Show();
        // Show queues work on the dispatcher. Running that work and then forcing layout fills in
        // Bounds before the caller asserts.
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        return window;
    }

    /// <summary>
    /// Zero width counts as not shown, so text that layout collapsed fails the check just as hidden
    /// text does.
    /// </summary>
    public static bool Shows(Visual root, string text) =>
        root.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text && t.IsEffectivelyVisible && t.Bounds.Width > 0);
}
