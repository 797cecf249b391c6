using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using SolleVo.UiKit.Avalonia.Styles.Components;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        /// <summary>Hands the compiled palette and control templates to the kit's theme.</summary>
        internal static unsafe void LoadPeldevioTheme(Styles theme)
        {
            // The palette is merged before any template is registered. Templates reach its brushes
            // through dynamic resource lookups, which resolve when the controls are used.
            var palette = new ResourceDictionary();
            PopulatePeldevioDarkTheme(null!, palette);
            theme.Resources.MergedDictionaries.Add(palette);

            var context = CreateContext(null);
            context.RootObject = theme;
            var resources = theme.Resources;
            // The icon font is stored under the key that templates look up with DynamicResource
            // for their glyph text.
            resources["FluentSystemIcons"] = FluentIconGlyphs.FontFamily;

            // panel
            resources[typeof(PeldevioPanel)] = ControlThemeOf<PeldevioPanel>(Template(&XamlClosure_4.Build_373, context));

            // navigation
            resources[typeof(PeldevioSearchResultItem)] = ControlThemeOf<PeldevioSearchResultItem>(PeldevioSearchResultItemTemplate.Create());
            // The items panel is a factory, so each control instance builds its own panel. One
            // panel instance cannot serve several parents.
            var favorites = ControlThemeOf<PeldevioNavigationFavorites>(Template(&XamlClosure_4.Build_416, context));
            favorites.Setters.Add(new Setter(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(() => (Panel)XamlClosure_4.Build_417(context))));
            resources[typeof(PeldevioNavigationFavorites)] = favorites;
            // Keyed by control type, which is the key Avalonia uses to find a control's default
            // theme.
            resources[typeof(PeldevioNavigationModuleSwitcher)] = ControlThemeOf<PeldevioNavigationModuleSwitcher>(Template(&XamlClosure_4.Build_420, context));

            // editable grid
            resources[typeof(PeldevioEditableGrid)] = ControlThemeOf<PeldevioEditableGrid>(Template(&SolleVo.UiKit.Avalonia.ControlThemes.TemplateBuilders.BuildDataGridTemplate, context));
            // alert (notice bar reuses it by style key), context panel and pane styles, drawer host
            resources[typeof(PeldevioAlert)] = ControlThemeOf<PeldevioAlert>(
                new FuncControlTemplate(SolleVo.UiKit.Avalonia.Themes.PeldevioThemeTemplates.AlertTemplates.BuildAlertTemplate));
            resources[typeof(PeldevioContextPanel)] = ControlThemeOf<PeldevioContextPanel>(
                new FuncControlTemplate((_, scope) => SolleVo.UiKit.Avalonia.Themes.ControlStyles.BuildContextPanelTemplate(scope)));
            // Panel lays its children over one another in order, so host.Stack draws on top of the
            // content presenter.
            resources[typeof(PeldevioDrawerHost)] = ControlThemeOf<PeldevioDrawerHost>(new FuncControlTemplate<PeldevioDrawerHost>((host, scope) =>
            {
                var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                // Registered so that a lookup of PART_ContentPresenter in the template's name
                // scope finds this presenter.
                scope.Register(presenter.Name, presenter);
                return new Panel { Children = { presenter, host.Stack } };
            }));
            // Added as a nested style collection rather than a resource, so its selectors take
            // part in styling wherever this theme applies.
            var contextPaneStyles = new Styles();
            PopulateContextPaneStyles(context, contextPaneStyles);
            theme.Add(contextPaneStyles);

            // form fields, cards, badges, timeline, accordion, panels, headers
            resources[typeof(PeldevioField)] = new PeldevioFieldChromeTemplateControlTheme();
            // A string key alongside the type key. A control only gets this theme when it names it
            // explicitly.
            resources["PeldevioFieldTheme"] = new PeldevioFieldTheme();
            resources[typeof(PeldevioFieldGroup)] = new PeldevioFieldGroupTheme();
            resources[typeof(PeldevioFormHeader)] = ControlThemeOf<PeldevioFormHeader>(Template(&XamlClosure_4.Build_390, context));
            resources[typeof(PeldevioFormFooter)] = ControlThemeOf<PeldevioFormFooter>(Template(&XamlClosure_4.Build_392, context));
            resources[typeof(PeldevioStatusBadge)] = ControlThemeOf<PeldevioStatusBadge>(PeldevioStatusBadgeTemplate.Build());
            resources[typeof(PeldevioStatCard)] = ControlThemeOf<PeldevioStatCard>(Template(&CompiledTemplates.StatCardTemplates.BuildStatCard, context));
            resources[typeof(PeldevioSummaryCard)] = ControlThemeOf<PeldevioSummaryCard>(Template(&SolleVo.UiKit.Avalonia.ControlThemes.TemplateBuilders.BuildSummaryCardTemplate, context));
            resources[typeof(PeldevioSummaryGroup)] = ControlThemeOf<PeldevioSummaryGroup>(Template(&StyleResources.TemplateBuilders.BuildSummaryGroupTemplate, context));
            resources[typeof(PeldevioItemsControl)] = ControlThemeOf<PeldevioItemsControl>(Template(&XamlClosure_4.Build_380, context));
            resources[typeof(PeldevioTimelineItem)] = ControlThemeOf<PeldevioTimelineItem>(new FuncControlTemplate((_, scope) => UiKitStyles.TimelineItemTemplate.Build(scope)));
            resources[typeof(PeldevioSummarySurface)] = ControlThemeOf<PeldevioSummarySurface>(new FuncControlTemplate<PeldevioSummarySurface>(PeldevioSummarySurface.BuildTemplate));
            resources[typeof(PeldevioSectionHeader)] = ControlThemeOf<PeldevioSectionHeader>(Template(&XamlClosure_4.Build_394, context));

            // ribbon split and drop-down buttons
            resources[typeof(PeldevioRibbonSplitButton)] = ControlThemeOf<PeldevioRibbonSplitButton>(Template(&XamlClosure_4.Build_449, context));
            resources[typeof(PeldevioRibbonDropDownButton)] = ControlThemeOf<PeldevioRibbonDropDownButton>(Template(&XamlClosure_4.Build_450, context));

            // compliance panel, audit panel, transaction summary, log console line
            resources[typeof(PeldevioCompliancePanel)] = ControlThemeOf<PeldevioCompliancePanel>(Template(&XamlClosure_4.Build_431, context));
            resources[typeof(PeldevioAuditPanel)] = ControlThemeOf<PeldevioAuditPanel>(PeldevioAuditPanelTemplate.Create());
            resources[typeof(PeldevioTransactionSummary)] = ControlThemeOf<PeldevioTransactionSummary>(Template(&XamlClosure_4.Build_424, context));
            // Keyed by data type, so LogConsoleLineItem data renders through this template. The
            // factory builds a fresh tree for each use.
            resources[typeof(LogConsoleLineItem)] = new DataTemplate
            {
                DataType = typeof(LogConsoleLineItem),
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&XamlClosure_4.Build_430, context)
            };
            // attachments and search panel
            resources[typeof(PeldevioAttachmentItem)] = ControlThemeOf<PeldevioAttachmentItem>(
                new FuncControlTemplate((_, scope) => SolleVo.UiKit.Avalonia.Themes.PeldevioThemeStyles.TemplateBuilders.BuildAttachmentItemTemplate(scope)));
            resources[typeof(PeldevioSection)] = ControlThemeOf<PeldevioSection>(Template(&XamlClosure_4.Build_393, context));
        }

        /// <summary>
        /// Wraps a template in a theme for T that sets only the Template property.
        /// </summary>
        internal static ControlTheme ControlThemeOf<T>(object template) => new(typeof(T))
        {
            Setters = { new Setter(TemplatedControl.TemplateProperty, template) }
        };
    }
}
