/*
 * Builds two visual trees for templated controls. Build_416 nests a Border, an outer StackPanel
 * and a header grid holding title and description text plus a header-actions presenter, then an
 * items presenter and an empty-state box. Each element is added to its parent before its own
 * properties are set, and its BeginInit/EndInit calls bracket that setup. Elements with children
 * are pushed on the context's parent stack, and every push is matched by a pop in reverse order.
 * The parts named PART_Header, PART_Title, PART_Description, PART_ItemsPresenter and
 * PART_EmptyState are registered in the context's name scope so they can be looked up by those
 * names. Build_417 returns only a StackPanel with 4.0 spacing.
 */
namespace CompiledAvaloniaXaml
{
	public partial class AvaloniaResources
	{
		private partial class XamlClosure_4
		{
			/// <summary>
			/// Returns the root Border as object, and each call builds a new tree. All property
			/// values here use Template priority, so a local value set on one of these parts takes
			/// precedence over them.
			/// </summary>
			public static object Build_416(global::System.IServiceProvider serviceProvider)
			{
				// The context holds the name scope, the parent stack and the target property that
				// BindResource and the registrations below read, so it must exist before any
				// element is built.
				XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);

				// Local helper that captures the context and attaches a dynamic-resource binding
				// for the given key, so the property follows that resource as it is resolved or
				// replaced.
				void BindResource(global::Avalonia.AvaloniaObject target, global::Avalonia.AvaloniaProperty property, string key)
				{
					var extension = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(key);
					// The extension reads the target property from the context while providing its
					// value. The property is cleared again afterwards so a later ProvideValue call
					// does not see a stale target.
					context.ProvideTargetProperty = property;
					var binding = extension.ProvideValue(context);
					context.ProvideTargetProperty = null;
					target.Bind(property, binding);
				}

				// The intermediate root is set before the tree is filled, so lookups made through
				// the context while the children are built can reach the root.
				context.IntermediateRoot = new global::Avalonia.Controls.Border();
				object root = context.IntermediateRoot;
				((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
				var rootBorder = (global::Avalonia.Controls.Border)root;
				context.PushParent(rootBorder);
				// Fixed brush for the root background, set directly rather than taken from a
				// resource key.
				rootBorder.SetValue(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(0x00FFFFFFu), global::Avalonia.Data.BindingPriority.Template);

				var content = new global::Avalonia.Controls.StackPanel();
				((global::System.ComponentModel.ISupportInitialize)content).BeginInit();
				// The panel is attached to the Border before it is pushed, so the parent stack
				// mirrors the real visual nesting.
				rootBorder.Child = content;
				context.PushParent(content);
				content.SetValue(global::Avalonia.Controls.StackPanel.SpacingProperty, 8.0, global::Avalonia.Data.BindingPriority.Template);

				var header = new global::Avalonia.Controls.StackPanel();
				((global::System.ComponentModel.ISupportInitialize)header).BeginInit();
				content.Children.Add(header);
				context.PushParent(header);
				header.Name = "PART_Header";
				// Registering the name in the name scope, not only setting Name, is what makes
				// this element findable by its part name.
				context.AvaloniaNameScope.Register("PART_Header", header);
				header.SetValue(global::Avalonia.Controls.StackPanel.SpacingProperty, 4.0, global::Avalonia.Data.BindingPriority.Template);

				var headerGrid = new global::Avalonia.Controls.Grid();
				((global::System.ComponentModel.ISupportInitialize)headerGrid).BeginInit();
				header.Children.Add(headerGrid);
				context.PushParent(headerGrid);
				// Two columns. The first is Star and takes all width the second leaves, and the
				// second is Auto and sizes to the header actions. For example, with 300 wide and
				// actions measuring 60, the text column gets 300 - 60 - 8 spacing = 232.
				var columnDefinitions = new global::Avalonia.Controls.ColumnDefinitions();
				// Capacity only preallocates room for the two definitions added next and does not
				// limit the count.
				columnDefinitions.Capacity = 2;
				columnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1.0, global::Avalonia.Controls.GridUnitType.Star)));
				columnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0.0, global::Avalonia.Controls.GridUnitType.Auto)));
				headerGrid.ColumnDefinitions = columnDefinitions;
				headerGrid.SetValue(global::Avalonia.Controls.Grid.ColumnSpacingProperty, 8.0, global::Avalonia.Data.BindingPriority.Template);

				// No Grid.Column is set here, so this text stack stays in column 0, the Star
				// column.
				var headerText = new global::Avalonia.Controls.StackPanel();
				((global::System.ComponentModel.ISupportInitialize)headerText).BeginInit();
				headerGrid.Children.Add(headerText);
				context.PushParent(headerText);
				headerText.SetValue(global::Avalonia.Controls.StackPanel.SpacingProperty, 4.0, global::Avalonia.Data.BindingPriority.Template);

				var title = new global::Avalonia.Controls.TextBlock();
				((global::System.ComponentModel.ISupportInitialize)title).BeginInit();
				headerText.Children.Add(title);
				context.PushParent(title);
				title.Name = "PART_Title";
				context.AvaloniaNameScope.Register("PART_Title", title);
				// TemplateBinding takes the text from the templated control's Title property, so
				// the text changes along with that property.
				title.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioNavigationFavorites.TitleProperty).ProvideValue());
				title.SetValue(global::Avalonia.Controls.TextBlock.FontSizeProperty, 12.0, global::Avalonia.Data.BindingPriority.Template);
				title.SetValue(global::Avalonia.Controls.TextBlock.FontWeightProperty, global::Avalonia.Media.FontWeight.SemiBold, global::Avalonia.Data.BindingPriority.Template);
				BindResource(title, global::Avalonia.Controls.TextBlock.ForegroundProperty, "PeldevioBrushTextHeading");
				// The title starts hidden at Template priority and appears only if a stronger
				// value makes it visible.
				title.SetValue(global::Avalonia.Visual.IsVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)title).EndInit();

				var description = new global::Avalonia.Controls.TextBlock();
				((global::System.ComponentModel.ISupportInitialize)description).BeginInit();
				headerText.Children.Add(description);
				context.PushParent(description);
				description.Name = "PART_Description";
				context.AvaloniaNameScope.Register("PART_Description", description);
				description.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioNavigationFavorites.DescriptionProperty).ProvideValue());
				description.SetValue(global::Avalonia.Controls.TextBlock.FontSizeProperty, 11.0, global::Avalonia.Data.BindingPriority.Template);
				BindResource(description, global::Avalonia.Controls.TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
				description.SetValue(global::Avalonia.Controls.TextBlock.TextWrappingProperty, global::Avalonia.Media.TextWrapping.Wrap, global::Avalonia.Data.BindingPriority.Template);
				// Like the title, the description starts hidden, and its text wraps within the
				// Star column.
				description.SetValue(global::Avalonia.Visual.IsVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)description).EndInit();

				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)headerText).EndInit();

				// Not pushed as a parent because it has no children of its own here. Its content
				// comes only from the binding below.
				var headerActions = new global::Avalonia.Controls.Presenters.ContentPresenter();
				((global::System.ComponentModel.ISupportInitialize)headerActions).BeginInit();
				headerGrid.Children.Add(headerActions);
				// Places the actions in the Auto column so they sit to the right of the text.
				headerActions.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
				// The content is bound through XamlDynamicSetters at Template priority and
				// forwards whatever object HeaderActions holds.
				XamlDynamicSetters.BindContent(headerActions, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioNavigationFavorites.HeaderActionsProperty).ProvideValue());
				headerActions.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
				((global::System.ComponentModel.ISupportInitialize)headerActions).EndInit();

				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)headerGrid).EndInit();
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)header).EndInit();

				var itemsPresenter = new global::Avalonia.Controls.Presenters.ItemsPresenter();
				((global::System.ComponentModel.ISupportInitialize)itemsPresenter).BeginInit();
				content.Children.Add(itemsPresenter);
				itemsPresenter.Name = "PART_ItemsPresenter";
				context.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
				// The items presenter takes its ItemsPanel from the templated control's
				// ItemsControl.ItemsPanel, so the layout panel for the items can be swapped
				// without changing this tree.
				itemsPresenter.Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
				((global::System.ComponentModel.ISupportInitialize)itemsPresenter).EndInit();

				// The empty-state box is a sibling placed after the items presenter. It starts
				// hidden, like the title and description.
				var emptyState = new global::Avalonia.Controls.Border();
				((global::System.ComponentModel.ISupportInitialize)emptyState).BeginInit();
				content.Children.Add(emptyState);
				context.PushParent(emptyState);
				emptyState.Name = "PART_EmptyState";
				context.AvaloniaNameScope.Register("PART_EmptyState", emptyState);
				// Both brushes are dynamic resources, so the box follows any change to the
				// resources it resolves.
				BindResource(emptyState, global::Avalonia.Controls.Border.BackgroundProperty, "PeldevioBrushSurfaceSubtle");
				BindResource(emptyState, global::Avalonia.Controls.Border.BorderBrushProperty, "PeldevioBrushBorder");
				emptyState.SetValue(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Thickness(1.0, 1.0, 1.0, 1.0), global::Avalonia.Data.BindingPriority.Template);
				emptyState.SetValue(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.CornerRadius(10.0, 10.0, 10.0, 10.0), global::Avalonia.Data.BindingPriority.Template);
				emptyState.SetValue(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Thickness(12.0, 12.0, 12.0, 12.0), global::Avalonia.Data.BindingPriority.Template);
				emptyState.SetValue(global::Avalonia.Visual.IsVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);

				var emptyText = new global::Avalonia.Controls.TextBlock();
				((global::System.ComponentModel.ISupportInitialize)emptyText).BeginInit();
				// A Border holds only one child, so the text is assigned as Child rather than
				// added to a collection.
				emptyState.Child = emptyText;
				context.PushParent(emptyText);
				// Shows the templated control's EmptyText, wrapped and muted in the same way as
				// the description.
				emptyText.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioNavigationFavorites.EmptyTextProperty).ProvideValue());
				emptyText.SetValue(global::Avalonia.Controls.TextBlock.FontSizeProperty, 11.0, global::Avalonia.Data.BindingPriority.Template);
				BindResource(emptyText, global::Avalonia.Controls.TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
				emptyText.SetValue(global::Avalonia.Controls.TextBlock.TextWrappingProperty, global::Avalonia.Media.TextWrapping.Wrap, global::Avalonia.Data.BindingPriority.Template);
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)emptyText).EndInit();

				// These pops unwind emptyState, content and root in reverse push order. Each
				// EndInit runs after its pop, so an element finishes initialising only after all
				// its children are complete.
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)emptyState).EndInit();
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)content).EndInit();
				context.PopParent();
				((global::System.ComponentModel.ISupportInitialize)root).EndInit();
				return root;
			}

			/// <summary>
			/// Returns a bare StackPanel with Template-priority spacing of 4.0 and no children,
			/// name registrations or resource bindings.
			/// </summary>
			public static object Build_417(global::System.IServiceProvider serviceProvider)
			{
				XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
				context.IntermediateRoot = new global::Avalonia.Controls.StackPanel();
				object root = context.IntermediateRoot;
				((global::System.ComponentModel.ISupportInitialize)root).BeginInit();
				((global::Avalonia.AvaloniaObject)root).SetValue(global::Avalonia.Controls.StackPanel.SpacingProperty, 4.0, global::Avalonia.Data.BindingPriority.Template);
				((global::System.ComponentModel.ISupportInitialize)root).EndInit();
				return root;
			}
		}
	}
}
