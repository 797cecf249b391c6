/*
 * Builds the visual tree for a summary-group control template: a spaced stack panel holding a
 * title text block and a content presenter, both fed by template bindings from the templated
 * control. The title is registered by name in the caller's name scope, or in a new scope attached
 * to the panel when none is supplied.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Media;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml {
    public partial class StyleResources {
        internal class TemplateBuilders {
            public static object BuildSummaryGroupTemplate(IServiceProvider p) {
                var panel = new StackPanel();
                panel.SetValue(StackPanel.SpacingProperty, 12d, BindingPriority.Template);

                // A null provider or one without INameScope leads to the fresh scope, so the name
                // registration below still has a target.
                var nameScope = p?.GetService(typeof(INameScope)) as INameScope;
                if (nameScope == null) {
                    nameScope = new NameScope();
                    NameScope.SetNameScope(panel, nameScope);
                }

                var title = new TextBlock();
                panel.Children.Add(title);
                title.Name = "PART_Title";
                nameScope.Register("PART_Title", title);
                title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioSummaryGroup.TitleProperty).ProvideValue());
                title.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                // The foreground follows the resource lookup, so it changes when that brush
                // resource changes.
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextHeading"));
                // The title starts hidden at Template priority, so a style or local value with
                // higher priority can make it visible.
                title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var presenter = new ContentPresenter();
                panel.Children.Add(presenter);
                // Forwards the templated control's Content into the panel below the title.
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());

                return panel;
            }
        }
    }
}
