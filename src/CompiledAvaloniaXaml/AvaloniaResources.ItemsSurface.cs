/*
 * Two static builders each create one control tree, set its values at Template priority and return
 * the root as object. Build_436 yields a horizontal StackPanel with spacing 4. Build_437 yields a
 * Border named PART_Surface with zeroed border thickness, corner radius and padding, whose child
 * ItemsPresenter takes its ItemsPanel from the templated ItemsControl. Each builder starts from a
 * context made from the caller's service provider and wraps every object it creates in
 * BeginInit/EndInit.
 */
using Avalonia;

namespace CompiledAvaloniaXaml {
    public partial class AvaloniaResources {
                private partial class XamlClosure_4 {
                    /// <summary>
                    /// Takes no input beyond the service provider and builds a fresh panel on every
                    /// call, so callers never share one instance.
                    /// </summary>
                    public static object Build_436(global::System.IServiceProvider serviceProvider) {
                        // The context is created first because it supplies the name scope and
                        // intermediate root that the later steps use.
                        XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                        context.IntermediateRoot = new global::Avalonia.Controls.StackPanel();
                        // Template priority on the following values means a local value set on the
                        // panel wins over them.
                        object panel = context.IntermediateRoot;
                        ((global::System.ComponentModel.ISupportInitialize)panel).BeginInit();
                        ((global::Avalonia.AvaloniaObject)panel).SetValue(global::Avalonia.Controls.StackPanel.OrientationProperty, global::Avalonia.Layout.Orientation.Horizontal, global::Avalonia.Data.BindingPriority.Template);
                        ((global::Avalonia.AvaloniaObject)panel).SetValue(global::Avalonia.Controls.StackPanel.SpacingProperty, 4D, global::Avalonia.Data.BindingPriority.Template);
                        ((global::System.ComponentModel.ISupportInitialize)panel).EndInit();
                        // Returns the panel as object, so callers must cast it to use it as a
                        // control.
                        return panel;
                    }
                    public static object Build_437(global::System.IServiceProvider serviceProvider) {
                        XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                        // The Border becomes the root of this tree and is returned at the end, so
                        // the presenter is reachable only through its Child.
                        context.IntermediateRoot = new global::Avalonia.Controls.Border();
                        object surface = context.IntermediateRoot;
                        ((global::System.ComponentModel.ISupportInitialize)surface).BeginInit();
                        ((global::Avalonia.StyledElement)surface).Name = "PART_Surface";
                        // The element gets both the Name and an entry in the context's name scope,
                        // so a name-scope lookup for "PART_Surface" finds this Border.
                        context.AvaloniaNameScope.Register("PART_Surface", surface);
                        ((global::Avalonia.AvaloniaObject)surface).SetValue(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215), global::Avalonia.Data.BindingPriority.Template);
                        ((global::Avalonia.AvaloniaObject)surface).SetValue(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215), global::Avalonia.Data.BindingPriority.Template);
                        ((global::Avalonia.AvaloniaObject)surface).SetValue(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Thickness(0D, 0D, 0D, 0D), global::Avalonia.Data.BindingPriority.Template);
                        ((global::Avalonia.AvaloniaObject)surface).SetValue(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.CornerRadius(0D, 0D, 0D, 0D), global::Avalonia.Data.BindingPriority.Template);
                        ((global::Avalonia.AvaloniaObject)surface).SetValue(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Thickness(0D, 0D, 0D, 0D), global::Avalonia.Data.BindingPriority.Template);
                        {
                            // The presenter is set as the Border's Child while both are still
                            // between BeginInit and EndInit. Its EndInit runs before the Border's,
                            // so the child finishes initializing first.
                            global::Avalonia.Controls.Presenters.ItemsPresenter presenter = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                            ((global::System.ComponentModel.ISupportInitialize)presenter).BeginInit();
                            ((global::Avalonia.Controls.Decorator)surface).Child = presenter;
                            {
                                ((global::Avalonia.AvaloniaObject)presenter).Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty));
                            }
                            ((global::System.ComponentModel.ISupportInitialize)presenter).EndInit();
                        }
                        ((global::System.ComponentModel.ISupportInitialize)surface).EndInit();
                        // The surface's EndInit has already run here, so the returned Border and
                        // its presenter have both completed initialization.
                        return surface;
                    }
                }
    }
}
