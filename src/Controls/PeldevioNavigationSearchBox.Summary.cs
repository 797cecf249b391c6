using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Search section. Wraps PeldevioSearchBox + results text + header info.
/// </summary>
public partial class PeldevioNavigationSearchBox : TemplatedControl
{
}
