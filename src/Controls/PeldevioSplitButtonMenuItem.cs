/*
 * Plain data for one split button menu entry: a header, an optional icon and shortcut, a separator
 * flag, check and enabled flags, a command with its parameter, and child entries in Items for
 * nesting. Its setters raise no change notifications.
 */
using Avalonia.Collections;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public class PeldevioSplitButtonMenuItem
    {
        public string Header { get; set; }
        public string Icon { get; set; }
        public string ShortcutText { get; set; }
        public bool IsSeparator { get; set; } = false;
        public bool ReserveIconSpace { get; set; } = true;
        public bool IsChecked { get; set; } = false;
        public bool IsEnabled { get; set; } = true;
        public System.Windows.Input.ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public AvaloniaList<PeldevioSplitButtonMenuItem> Items { get; } = new AvaloniaList<PeldevioSplitButtonMenuItem>();
    }
}
