using System.Collections;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Unified toolbar with three regions:
/// left <see cref="LeadingItems"/> and <see cref="StartContent"/>, middle <see cref="CenterItems"/>,
/// right <see cref="TrailingItems"/>, <see cref="EndContent"/> and the shared overflow button.
/// When there is not enough room, leading items that can overflow move into the overflow button's menu,
/// lowest priority first, so that <see cref="CenterItems"/>, <see cref="TrailingItems"/> and
/// <see cref="EndContent"/> remain visible.
/// <see cref="CenterItemsPanel"/> overrides the panel used by the center cluster.
/// </summary>
public partial class PeldevioToolbar : ContentControl
{
	public static readonly StyledProperty<object?> StartContentProperty = AvaloniaProperty.Register<PeldevioToolbar, object?>(nameof(StartContent));

	/// <summary>
	/// Optional panel override for <see cref="CenterItems"/>. When null the toolbar uses a horizontal stack panel.
	/// </summary>
	public static readonly StyledProperty<ITemplate<Panel?>?> CenterItemsPanelProperty
		= AvaloniaProperty.Register<PeldevioToolbar, ITemplate<Panel?>?>(nameof(CenterItemsPanel));

	public object? StartContent { get => GetValue(StartContentProperty); set => SetValue(StartContentProperty, value); }

	public ITemplate<Panel?>? CenterItemsPanel { get => GetValue(CenterItemsPanelProperty); set => SetValue(CenterItemsPanelProperty, value); }
}
