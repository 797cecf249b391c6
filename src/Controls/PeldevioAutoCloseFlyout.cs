using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// CloseOnClick (default true): a click inside the control closes the flyout or popup that holds it.
/// </summary>
public class PeldevioAutoCloseFlyout
{
    public static readonly AttachedProperty<bool> CloseOnClickProperty =
        AvaloniaProperty.RegisterAttached<PeldevioAutoCloseFlyout, Control, bool>("CloseOnClick", true);

    internal static void CloseIfEnabled(Control control)
    {
        if (control.GetValue(CloseOnClickProperty))
            control.FindLogicalAncestorOfType<Popup>()?.Close();
    }
}
