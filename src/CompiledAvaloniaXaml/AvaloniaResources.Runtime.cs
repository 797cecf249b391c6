using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class AvaloniaResources
    {
        /// <summary>
        /// Resource URIs are resolved against this base, so it has to name the assembly that embeds
        /// these resources.
        /// </summary>
        private const string BaseUri = "avares://SolleVo.UiKit.Avalonia/";

        /// <summary>
        /// Each call builds a fresh context, so builders share no state. The namespace provider is
        /// the only parent-stack object passed in.
        /// </summary>
        internal static XamlIlContext.Context<Styles> CreateContext(IServiceProvider? serviceProvider) =>
            new(serviceProvider, new object[] { XmlNamespaceInfoProvider.Singleton }, BaseUri);

        /// <summary>Wraps a compiled template builder as the content of a control template.</summary>
        internal static unsafe ControlTemplate Template(delegate*<IServiceProvider, object> build, IServiceProvider provider) =>
            new() { Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)build, provider) };

        /// <summary>The XML namespaces of the compiled files (none are resolved at run time).</summary>
        internal sealed class XmlNamespaceInfoProvider : IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// A single instance is shared by every context. Its dictionary stays empty and is
            /// never written.
            /// </summary>
            public static readonly XmlNamespaceInfoProvider Singleton = new();

            public IReadOnlyDictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>> XmlNamespaces { get; } =
                new Dictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>>();
        }
    }

    internal static class XamlDynamicSetters
    {
        /// <summary>
        /// A binding is attached with Bind and the priority argument is ignored. Any other value,
        /// including null, is set at the given priority.
        /// </summary>
        public static void BindContent(ContentPresenter target, BindingPriority priority, object? value)
        {
            if (value is BindingBase binding)
                target.Bind(ContentPresenter.ContentProperty, binding);
            else
                target.SetValue(ContentPresenter.ContentProperty, value, priority);
        }
    }
}
