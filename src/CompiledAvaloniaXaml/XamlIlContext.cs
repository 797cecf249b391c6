/*
 * Supplies the service provider that compiled XAML builders query while they build objects. A
 * Context starts from an optional parent provider, an array of static providers and a base URI. It
 * takes over the parent's name scope, and the parent's root object when that root has the right
 * type. Builders push and pop parent objects as they descend the tree, and that stack drives both
 * the reported target object and the Parents sequence. GetService answers for its own interfaces
 * first, then the name scope, then the first matching static provider, and finally defers to the
 * parent provider.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;

namespace CompiledAvaloniaXaml
{
    /// <summary>
    /// The service provider that the compiled template and resource builders of the kit run through
    /// (Avalonia's own generated context is internal to each assembly).
    /// </summary>
    public static class XamlIlContext
    {
        public class Context<TTarget> : IServiceProvider, IProvideValueTarget, IRootObjectProvider, IUriContext,
            IAvaloniaXamlIlEagerParentStackProvider
        {
            private readonly IServiceProvider? _parentServiceProvider;
            private readonly object[] _staticProviders;
            private readonly List<object> _parents = new();

            public TTarget? RootObject;
            public object? IntermediateRoot;
            public object? ProvideTargetObject;
            public object? ProvideTargetProperty;
            public INameScope AvaloniaNameScope;

            public Context(IServiceProvider? parentServiceProvider, object[] staticProviders, string baseUri)
            {
                _parentServiceProvider = parentServiceProvider;
                _staticProviders = staticProviders;
                BaseUri = string.IsNullOrEmpty(baseUri) ? null : new Uri(baseUri);
                // Reusing the parent's name scope puts names from nested builders into the same
                // scope; a new NameScope is made only when the parent offers none.
                AvaloniaNameScope = parentServiceProvider?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
                // The root is taken over only when the parent's root already is a TTarget;
                // otherwise RootObject stays null and IntermediateRoot stands in for it.
                if (parentServiceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider root
                    && root.RootObject is TTarget target)
                    RootObject = target;
            }

            public Uri? BaseUri { get; set; }

            public void PushParent(object parent) => _parents.Add(parent);

            /// <summary>
            /// Each call must pair with an earlier PushParent; on an empty stack RemoveAt(-1)
            /// throws.
            /// </summary>
            public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

            /// <summary>
            /// The target falls back from an explicit ProvideTargetObject to the innermost pushed
            /// parent, then to the intermediate root.
            /// </summary>
            object IProvideValueTarget.TargetObject => ProvideTargetObject ?? (_parents.Count > 0 ? _parents[^1] : IntermediateRoot)!;

            object IProvideValueTarget.TargetProperty => ProvideTargetProperty!;

            object IRootObjectProvider.RootObject => (object?)RootObject ?? IntermediateRoot!;

            object IRootObjectProvider.IntermediateRootObject => IntermediateRoot ?? RootObject!;

            public IReadOnlyList<object> DirectParentsStack => _parents;

            public IAvaloniaXamlIlEagerParentStackProvider? ParentProvider =>
                _parentServiceProvider?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) as IAvaloniaXamlIlEagerParentStackProvider;

            public IEnumerable<object> Parents
            {
                get
                {
                    // Yields the innermost pushed parent first and works outward, then continues
                    // with the parent provider's parents, so the sequence runs nearest-first
                    // across nested contexts.
                    for (var i = _parents.Count - 1; i >= 0; i--)
                        yield return _parents[i];
                    if (_parentServiceProvider?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) is IAvaloniaXamlIlParentStackProvider parent)
                        foreach (var item in parent.Parents)
                            yield return item;
                }
            }

            public object? GetService(Type serviceType)
            {
                if (serviceType == typeof(IProvideValueTarget) || serviceType == typeof(IRootObjectProvider)
                    || serviceType == typeof(IUriContext) || serviceType == typeof(IAvaloniaXamlIlParentStackProvider))
                    return this;
                if (serviceType == typeof(INameScope))
                    return AvaloniaNameScope;
                // Static providers are matched by type in array order, so the first assignable one
                // wins over any later one and over the parent provider.
                foreach (var provider in _staticProviders)
                    if (serviceType.IsInstanceOfType(provider))
                        return provider;
                return _parentServiceProvider?.GetService(serviceType);
            }
        }
    }
}
