/*
 * Builds three control-template visual trees in code, each factory taking a service provider and
 * returning the root control. Every element follows the same sequence: BeginInit, attach it to its
 * parent, set its values at Template priority, then EndInit, and each parent ends only after all
 * its children. Named parts are registered in the template's name scope when one is supplied, so
 * they can be found by name. Values from the templated control reach the tree only through
 * TemplateBinding, for its content, padding and header actions.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            // Title above the templated content.
            public static object Build_389(IServiceProvider serviceProvider)
            {
                // The name scope is optional; if the provider is null or has none, parts still get
                // their Name but are not registered, so looking them up by name in the scope finds
                // nothing.
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

                var root = new StackPanel();
                root.BeginInit();
                // Template priority lets a local value set on this element later take precedence
                // over these defaults.
                root.SetValue(StackPanel.SpacingProperty, 8d, BindingPriority.Template);

                var title = new TextBlock();
                title.BeginInit();
                // Attaching before the resource binding below lets the brush lookup walk up
                // through the parent chain once the tree is connected.
                root.Children.Add(title);
                title.Name = "PART_Title";
                // The registered key matches the Name set on the line above, so lookup by name and
                // the element's own Name agree.
                nameScope?.Register("PART_Title", title);
                title.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                // The foreground follows the keyed brush resource, so it updates when that
                // resource changes or first resolves once the element is attached to a tree.
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextPrimary"), BindingPriority.Template);
                // The title starts hidden and shows only once something sets IsVisible at a higher
                // priority than Template, for example a local value.
                title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                title.EndInit();

                var content = new ContentPresenter();
                content.BeginInit();
                root.Children.Add(content);
                // The presenter shows whatever the templated control holds in its Content, and
                // updates as that content changes.
                content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                content.EndInit();

                root.EndInit();
                return root;
            }

            // Form header: breadcrumb, title with status, description, metadata, actions and divider.
            public static object Build_390(IServiceProvider serviceProvider)
            {
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

                var root = new StackPanel();
                root.BeginInit();
                root.SetValue(StackPanel.SpacingProperty, 0d, BindingPriority.Template);

                var headerGrid = new Grid();
                headerGrid.BeginInit();
                root.Children.Add(headerGrid);
                // The star column gives the text stack all remaining width after the Auto column
                // for actions. For example, at 600 width with 150 of actions and 12 spacing, the
                // text gets 438.
                headerGrid.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                };
                // The 12 of spacing applies only between the two columns, not at the outer edges.
                headerGrid.SetValue(Grid.ColumnSpacingProperty, 12d, BindingPriority.Template);

                var textStack = new StackPanel();
                textStack.BeginInit();
                headerGrid.Children.Add(textStack);
                textStack.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);

                var breadcrumb = new TextBlock();
                breadcrumb.BeginInit();
                textStack.Children.Add(breadcrumb);
                breadcrumb.Name = "PART_Breadcrumb";
                nameScope?.Register("PART_Breadcrumb", breadcrumb);
                breadcrumb.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                breadcrumb.Bind(TextBlock.ForegroundProperty, breadcrumb.GetResourceObservable("PeldevioBrushTextMuted"), BindingPriority.Template);
                // The breadcrumb, description, metadata and status text all start hidden in the
                // same way as the title.
                breadcrumb.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                breadcrumb.EndInit();

                var titleRow = new Grid();
                titleRow.BeginInit();
                textStack.Children.Add(titleRow);
                // Title and status use Auto columns sized to their content, so the status sits 8
                // after the title's end. The trailing star column holds nothing and absorbs the
                // leftover width.
                titleRow.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                };
                titleRow.SetValue(Grid.ColumnSpacingProperty, 8d, BindingPriority.Template);

                var title = new TextBlock();
                title.BeginInit();
                titleRow.Children.Add(title);
                title.Name = "PART_Title";
                nameScope?.Register("PART_Title", title);
                title.SetValue(TextBlock.FontSizeProperty, 16d, BindingPriority.Template);
                title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioBrushTextPrimary"), BindingPriority.Template);
                title.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                title.EndInit();

                var statusText = new TextBlock();
                statusText.BeginInit();
                titleRow.Children.Add(statusText);
                statusText.Name = "PART_StatusText";
                nameScope?.Register("PART_StatusText", statusText);
                // The title sets no column, so it stays in column 0. The status is placed in
                // column 1, directly beside it.
                statusText.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                statusText.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                statusText.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
                statusText.Bind(TextBlock.ForegroundProperty, statusText.GetResourceObservable("PeldevioBrushAccent"), BindingPriority.Template);
                // Centring vertically keeps the 12-size status aligned with the taller 16-size
                // title in the same row.
                statusText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                statusText.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                statusText.EndInit();

                titleRow.EndInit();

                var description = new TextBlock();
                description.BeginInit();
                textStack.Children.Add(description);
                description.Name = "PART_Description";
                nameScope?.Register("PART_Description", description);
                description.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
                description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("PeldevioBrushTextSecondary"), BindingPriority.Template);
                // Only the description wraps; the other text parts keep a single line.
                description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                description.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                description.EndInit();

                var metadataText = new TextBlock();
                metadataText.BeginInit();
                textStack.Children.Add(metadataText);
                metadataText.Name = "PART_MetadataText";
                nameScope?.Register("PART_MetadataText", metadataText);
                metadataText.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
                metadataText.Bind(TextBlock.ForegroundProperty, metadataText.GetResourceObservable("PeldevioBrushTextMuted"), BindingPriority.Template);
                metadataText.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                metadataText.EndInit();

                textStack.EndInit();

                var headerActions = new ContentPresenter();
                headerActions.BeginInit();
                headerGrid.Children.Add(headerActions);
                headerActions.Name = "PART_HeaderActions";
                nameScope?.Register("PART_HeaderActions", headerActions);
                headerActions.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // The actions come from the form header's HeaderActions property rather than
                // Content, and fill the Auto column on the right.
                headerActions.Bind(ContentPresenter.ContentProperty, new TemplateBinding(SolleVo.UiKit.Avalonia.Controls.PeldevioFormHeader.HeaderActionsProperty));
                headerActions.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                headerActions.EndInit();

                headerGrid.EndInit();

                var divider = new Border();
                divider.BeginInit();
                root.Children.Add(divider);
                divider.Name = "PART_Divider";
                nameScope?.Register("PART_Divider", divider);
                // A 1-high Border with a background acts as a horizontal rule spanning the root
                // panel's width.
                divider.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
                divider.Bind(Border.BackgroundProperty, divider.GetResourceObservable("PeldevioBrushDivider"), BindingPriority.Template);
                // With the root's spacing at 0, this 16 top margin is the only gap between the
                // header grid and the rule.
                divider.SetValue(Layoutable.MarginProperty, new Thickness(0, 16, 0, 0), BindingPriority.Template);
                // Unlike the text parts, the divider starts visible; a higher-priority value can
                // still hide it.
                divider.SetValue(Visual.IsVisibleProperty, true, BindingPriority.Template);
                divider.EndInit();

                root.EndInit();
                return root;
            }

            // Padded container around the templated content.
            public static object Build_391(IServiceProvider serviceProvider)
            {
                var root = new Border();
                root.BeginInit();
                // The Border's padding follows the templated control's Padding, so changing
                // Padding on the control moves the content inward.
                root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

                var content = new ContentPresenter();
                content.BeginInit();
                // The presenter is the Border's single child, so it is set as Child rather than
                // added to a Children collection.
                root.Child = content;
                content.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                content.EndInit();

                root.EndInit();
                return root;
            }
        }
    }
}
