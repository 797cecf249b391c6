using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using SolleVo.UiKit.Avalonia.Styles.Thanh_phan;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class ea
    {
        /// <summary>Hands the compiled palette and control templates to the kit's theme.</summary>
        internal static unsafe void LoadPeldevioTheme(Styles theme)
        {
            var palette = new ResourceDictionary();
            alg(null!, palette);
            theme.Resources.MergedDictionaries.Add(palette);

            var context = CreateContext(null);
            context.RootObject = theme;
            var resources = theme.Resources;
            resources["FluentSystemIcons"] = FluentIconGlyphs.FontFamily;

            // issue 3: theme runtime
            resources[typeof(PeldevioPanel)] = ControlThemeOf<PeldevioPanel>(Template(&XamlClosure_4.Build_373, context));

            // issue 10: compliance panel, audit panel, log console line
            resources[typeof(PeldevioCompliancePanel)] = ControlThemeOf<PeldevioCompliancePanel>(Template(&XamlClosure_4.Build_431, context));
            resources[typeof(PeldevioAuditPanel)] = ControlThemeOf<PeldevioAuditPanel>(PeldevioAuditPanelTemplate.Create());
            resources[typeof(LogConsoleLineItem)] = new DataTemplate
            {
                DataType = typeof(LogConsoleLineItem),
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&XamlClosure_4.Build_430, context)
            };
        }

        internal static ControlTheme ControlThemeOf<T>(object template) => new(typeof(T))
        {
            Setters = { new Setter(TemplatedControl.TemplateProperty, template) }
        };
    }
}
