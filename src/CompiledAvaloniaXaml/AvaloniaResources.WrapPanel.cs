#pragma warning disable 1591

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        partial class XamlClosure_4 {
            public static object Build_385(global::System.IServiceProvider provider)
            {
                var scope = default(global::CompiledAvaloniaXaml.XamlIlContext.Context<global::Avalonia.Styling.Styles>);
                scope = CreateContext(provider);
                scope.IntermediateRoot = (global::Avalonia.Controls.WrapPanel)new global::Avalonia.Controls.WrapPanel()
                ;
                ((global::System.ComponentModel.ISupportInitialize)scope.IntermediateRoot).BeginInit();
                ((global::Avalonia.AvaloniaObject)(global::Avalonia.Controls.WrapPanel)(scope.IntermediateRoot)).SetValue<double>(global::Avalonia.Controls.WrapPanel.ItemSpacingProperty, ((double)6), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)(global::Avalonia.Controls.WrapPanel)(scope.IntermediateRoot)).SetValue<double>(global::Avalonia.Controls.WrapPanel.LineSpacingProperty, ((double)6), global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)scope.IntermediateRoot).EndInit();
                return (global::Avalonia.Controls.WrapPanel)scope.IntermediateRoot;
            }
        }
    }
}
#pragma warning restore 1591
