/*
 * Builds a WrapPanel with item and line spacing both set to 6, applied between BeginInit and
 * EndInit, and returns it as object.
 */
#pragma warning disable 1591

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        partial class XamlClosure_4 {
            public static object Build_385(global::System.IServiceProvider provider)
            {
                // The context made from the provider keeps the panel under construction in
                // IntermediateRoot.
                var scope = CreateContext(provider);
                // The spacing set below uses Template priority, so a local value set later on the
                // panel outranks it.
                scope.IntermediateRoot = new global::Avalonia.Controls.WrapPanel();
                ((global::System.ComponentModel.ISupportInitialize)scope.IntermediateRoot).BeginInit();
                ((global::Avalonia.Controls.WrapPanel)scope.IntermediateRoot).SetValue<double>(global::Avalonia.Controls.WrapPanel.ItemSpacingProperty, 6d, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.Controls.WrapPanel)scope.IntermediateRoot).SetValue<double>(global::Avalonia.Controls.WrapPanel.LineSpacingProperty, 6d, global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)scope.IntermediateRoot).EndInit();
                // Callers get an object and must cast it to WrapPanel.
                return scope.IntermediateRoot;
            }
        }
    }
}
#pragma warning restore 1591
