using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Header + body + footer container for grouped navigation sidebars.
/// Wraps a body with optional section title, description, header actions, and a footer.
/// </summary>
public partial class PeldevioNavigationSection : ContentControl
{
}
