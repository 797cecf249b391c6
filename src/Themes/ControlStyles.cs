/*
 * Builds in code the visual tree for a context panel's control template. The root Border takes its
 * background, corners, border, padding and width from the templated control. Inside it, a
 * DockPanel holds a header docked at the top, a footer docked at the bottom and a scrolling body
 * that fills the rest. Named parts are registered in the supplied name scope so they can be looked
 * up by their PART_ names. Each value is set at template priority, and several parts start hidden,
 * so visibility and styling can be changed later from outside this builder.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using SolleVo.UiKit.Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Themes;

public partial class ControlStyles
{
	/// <summary>
	/// Template priority outranks style setters but yields to local values, so a value set directly
	/// on a part replaces these defaults.
	/// </summary>
	private const BindingPriority TemplatePriority = BindingPriority.Template;

	/// <summary>
	/// Each call registers the same fixed PART names, so every template instance needs its own name
	/// scope.
	/// </summary>
	internal static Control BuildContextPanelTemplate(INameScope nameScope)
	{
		var root = new Border();
		root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
		root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
		root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
		root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
		root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
		// The panel's width comes from its own PanelWidth property rather than the control's
		// Width.
		root.Bind(Layoutable.WidthProperty, new TemplateBinding(PeldevioContextPanel.PanelWidthProperty));

		var dock = new DockPanel();
		// With LastChildFill, only the child added last stretches into the leftover space, which
		// is why the scroll viewer is added after both the header and the footer.
		dock.SetValue(DockPanel.LastChildFillProperty, true, TemplatePriority);
		root.Child = dock;

		dock.Children.Add(BuildHeader(nameScope));
		// The footer must be added before the scroll viewer. If it came after, it would become the
		// filling last child, and the body would no longer fill the middle.
		dock.Children.Add(BuildFooter(nameScope));

		var scrollViewer = new ScrollViewer();
		// Turning off horizontal scrolling limits the body to the viewport width, so wide content
		// wraps or clips instead of scrolling sideways.
		scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled, TemplatePriority);
		scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto, TemplatePriority);
		scrollViewer.SetValue(TemplatedControl.PaddingProperty, new Thickness(16, 12, 16, 16), TemplatePriority);

		var bodyPresenter = new ContentPresenter();
		bodyPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
		scrollViewer.Content = bodyPresenter;

		dock.Children.Add(scrollViewer);

		return root;
	}

	/// <summary>
	/// The header stacks a title row, a description, a status badge and a divider vertically with 4
	/// units of spacing between them.
	/// </summary>
	private static Border BuildHeader(INameScope nameScope)
	{
		var header = new Border { Name = "PART_Header" };
		nameScope.Register("PART_Header", header);
		header.SetValue(DockPanel.DockProperty, Dock.Top, TemplatePriority);
		header.SetValue(Decorator.PaddingProperty, new Thickness(16, 16, 16, 12), TemplatePriority);

		var stack = new StackPanel();
		stack.SetValue(StackPanel.SpacingProperty, 4d, TemplatePriority);
		header.Child = stack;

		// Column 0 ("*") gives the title all remaining width. The pin button, close button and
		// header actions sit in Auto columns 1, 2 and 3 and take only the space they need.
		var titleRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto,Auto") };
		titleRow.SetValue(Grid.ColumnSpacingProperty, 4d, TemplatePriority);
		stack.Children.Add(titleRow);

		var title = new TextBlock { Name = "PART_Title" };
		nameScope.Register("PART_Title", title);
		title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioContextPanel.TitleProperty));
		title.SetValue(TextBlock.FontSizeProperty, 16d, TemplatePriority);
		title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, TemplatePriority);
		title.SetValue(TextBlock.ForegroundProperty, new ImmutableSolidColorBrush(0xFF242424), TemplatePriority);
		// The title starts hidden even though its text is bound; it appears only if something sets
		// IsVisible above template priority.
		title.SetValue(Visual.IsVisibleProperty, false, TemplatePriority);
		titleRow.Children.Add(title);

		// The column indexes passed here must match the Auto columns defined for the title row.
		titleRow.Children.Add(CreateChromeButton(nameScope, "PART_PinButton", 1, "\uD924\uDE79"));
		titleRow.Children.Add(CreateChromeButton(nameScope, "PART_CloseButton", 2, "\uD948\uDF13"));

		var headerActions = new ContentPresenter { Name = "PART_HeaderActions" };
		nameScope.Register("PART_HeaderActions", headerActions);
		headerActions.SetValue(Grid.ColumnProperty, 3, TemplatePriority);
		headerActions.Bind(ContentPresenter.ContentProperty, new TemplateBinding(PeldevioContextPanel.HeaderActionsProperty));
		headerActions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, TemplatePriority);
		titleRow.Children.Add(headerActions);

		var description = new TextBlock { Name = "PART_Description" };
		nameScope.Register("PART_Description", description);
		description.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioContextPanel.DescriptionProperty));
		description.SetValue(TextBlock.FontSizeProperty, 13d, TemplatePriority);
		description.SetValue(TextBlock.ForegroundProperty, new ImmutableSolidColorBrush(0xFF616161), TemplatePriority);
		description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, TemplatePriority);
		// The description wraps inside the header's width and, like the title, starts hidden.
		description.SetValue(Visual.IsVisibleProperty, false, TemplatePriority);
		stack.Children.Add(description);

		var statusBadge = new Border { Name = "PART_StatusBadge" };
		nameScope.Register("PART_StatusBadge", statusBadge);
		statusBadge.SetValue(Border.CornerRadiusProperty, new CornerRadius(4), TemplatePriority);
		statusBadge.SetValue(Decorator.PaddingProperty, new Thickness(8, 2, 8, 2), TemplatePriority);
		statusBadge.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFFEFF6FF), TemplatePriority);
		// The badge starts hidden. Its text is bound below, but showing the text depends on the
		// badge becoming visible.
		statusBadge.SetValue(Visual.IsVisibleProperty, false, TemplatePriority);
		stack.Children.Add(statusBadge);

		var statusText = new TextBlock { Name = "PART_StatusText" };
		nameScope.Register("PART_StatusText", statusText);
		statusText.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioContextPanel.StatusTextProperty));
		statusText.SetValue(TextBlock.FontSizeProperty, 11d, TemplatePriority);
		statusText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, TemplatePriority);
		statusText.SetValue(TextBlock.ForegroundProperty, new ImmutableSolidColorBrush(0xFF0078D4), TemplatePriority);
		statusBadge.Child = statusText;

		var divider = new Border();
		divider.SetValue(Layoutable.HeightProperty, 1d, TemplatePriority);
		divider.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFFEDEDED), TemplatePriority);
		// The -16 horizontal margins cancel the header's 16-unit left and right padding, so the
		// line runs across the header's full width instead of stopping at the padded content.
		divider.SetValue(Layoutable.MarginProperty, new Thickness(-16, 4, -16, 0), TemplatePriority);
		divider.SetValue(Visual.IsVisibleProperty, true, TemplatePriority);
		stack.Children.Add(divider);

		return header;
	}

	/// <summary>
	/// The whole footer starts hidden, so footer content bound below is not shown until the
	/// footer's IsVisible is raised.
	/// </summary>
	private static Border BuildFooter(INameScope nameScope)
	{
		var footer = new Border { Name = "PART_Footer" };
		nameScope.Register("PART_Footer", footer);
		footer.SetValue(DockPanel.DockProperty, Dock.Bottom, TemplatePriority);
		footer.SetValue(Visual.IsVisibleProperty, false, TemplatePriority);
		footer.SetValue(Decorator.PaddingProperty, new Thickness(16, 12, 16, 16), TemplatePriority);

		var stack = new StackPanel();
		stack.SetValue(StackPanel.SpacingProperty, 8d, TemplatePriority);
		footer.Child = stack;

		var divider = new Border();
		divider.SetValue(Layoutable.HeightProperty, 1d, TemplatePriority);
		divider.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFFEDEDED), TemplatePriority);
		// As in the header, -16 offsets the 16-unit horizontal padding. The 8-unit bottom margin
		// sits above the stack's own 8-unit spacing, so the content starts 16 units below the
		// line.
		divider.SetValue(Layoutable.MarginProperty, new Thickness(-16, 0, -16, 8), TemplatePriority);
		stack.Children.Add(divider);

		var footerPresenter = new ContentPresenter();
		footerPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(PeldevioContextPanel.FooterContentProperty));
		stack.Children.Add(footerPresenter);

		return footer;
	}

	/// <summary>
	/// Creates one icon button for the title row, registers it under the given name and places it
	/// in the given grid column. The button is a fixed 28 by 28 square with no padding or border, a
	/// fully transparent background (alpha 0) and a hand cursor, and it starts hidden.
	/// </summary>
	private static Button CreateChromeButton(INameScope nameScope, string name, int column, string glyph)
	{
		var button = new Button { Name = name };
		nameScope.Register(name, button);
		button.SetValue(Grid.ColumnProperty, column, TemplatePriority);
		button.SetValue(Layoutable.WidthProperty, 28d, TemplatePriority);
		button.SetValue(Layoutable.HeightProperty, 28d, TemplatePriority);
		button.SetValue(TemplatedControl.PaddingProperty, new Thickness(0), TemplatePriority);
		button.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(4), TemplatePriority);
		button.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF), TemplatePriority);
		button.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0), TemplatePriority);
		button.SetValue(Visual.IsVisibleProperty, false, TemplatePriority);
		button.SetValue(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand), TemplatePriority);

		var icon = new TextBlock();
		// The glyph string is shown as text at size 14, centred in the button. How it renders
		// depends on the font in effect.
		icon.SetValue(TextBlock.TextProperty, glyph, TemplatePriority);
		icon.SetValue(TextBlock.FontSizeProperty, 14d, TemplatePriority);
		icon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, TemplatePriority);
		icon.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, TemplatePriority);
		button.Content = icon;

		return button;
	}
}
