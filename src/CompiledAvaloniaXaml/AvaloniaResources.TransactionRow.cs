/*
 * Builds a transaction row in code: a bordered three-column grid with an icon glyph, a stack of
 * label, description and detail texts, and a right-hand status badge over an amount. Each text and
 * the badge are bound either to a data-context property or to a dynamic resource brush. Build_434
 * creates the elements top-down. Each child goes through AddChild or SetChild, which begin its
 * initialization and push it on the context's parent stack, and EndChild later pops it and ends
 * initialization, so these calls must pair and close innermost first. BindSource and BindResource
 * set the context's ProvideTargetProperty only while their markup extension produces a value.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml;

public partial class AvaloniaResources
{
    private partial class XamlClosure_4
    {
        /// <summary>
        /// Returns the finished root Border as object; every element beneath it has been added,
        /// bound and had EndInit called before the return.
        /// </summary>
        public static object Build_434(IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var root = new Border();
            // The root is opened by hand rather than through SetChild because it has no parent;
            // EndChild closes it last, after the grid.
            context.IntermediateRoot = root;
            ((ISupportInitialize)root).BeginInit();
            context.PushParent(root);
            // Template priority ranks below local values and style triggers, so those can still
            // override every value set this way.
            root.SetValue(Decorator.PaddingProperty, new Thickness(12, 10, 12, 10), BindingPriority.Template);
            root.SetValue(Border.CornerRadiusProperty, new CornerRadius(6), BindingPriority.Template);
            // The alpha byte is zero, so the row background is fully transparent.
            root.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
            // Only the bottom edge has thickness, drawing a 1px line under each row.
            root.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 1), BindingPriority.Template);
            BindResource(context, root, Border.BorderBrushProperty, "PeldevioBrushSurfaceMuted");

            var grid = SetChild(context, root, new Grid());
            // Example: 400px wide gives 376px inside the 12px side padding; if the right stack
            // measures 80px, the star column gets 376 - 36 - 80 = 260px.
            grid.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(36, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
            };

            // No Grid.Column is set, so the icon stays in column 0; a 32px box centred in the 36px
            // column leaves 2px on each side.
            var icon = AddChild(context, grid, new Border());
            icon.SetValue(Layoutable.WidthProperty, 32d, BindingPriority.Template);
            icon.SetValue(Layoutable.HeightProperty, 32d, BindingPriority.Template);
            icon.SetValue(Border.CornerRadiusProperty, new CornerRadius(8), BindingPriority.Template);
            icon.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFFF0F5FFu), BindingPriority.Template);
            icon.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            icon.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

            var glyph = SetChild(context, icon, new TextBlock());
            BindSource(context, glyph, TextBlock.TextProperty, XamlIlHelpers.IconGlyphPropertyInfo());
            glyph.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            BindResource(context, glyph, TextBlock.ForegroundProperty, "PeldevioBrushAccent");
            glyph.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            glyph.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            BindResource(context, glyph, TextBlock.FontFamilyProperty, "FluentSystemIcons");
            // The glyph is closed before its icon, reversing the order in which they were pushed.
            EndChild(context, glyph);
            EndChild(context, icon);

            var center = AddChild(context, grid, new StackPanel());
            center.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            center.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);
            center.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // The left margin keeps 8px between the icon column and the texts.
            center.SetValue(Layoutable.MarginProperty, new Thickness(8, 0, 0, 0), BindingPriority.Template);

            var label = AddChild(context, center, new TextBlock());
            BindSource(context, label, TextBlock.TextProperty, XamlIlHelpers.LabelPropertyInfo());
            label.SetValue(TextBlock.FontSizeProperty, 14d, BindingPriority.Template);
            label.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
            BindResource(context, label, TextBlock.ForegroundProperty, "PeldevioBrushTextHeading");
            EndChild(context, label);

            var description = AddChild(context, center, new TextBlock());
            BindSource(context, description, TextBlock.TextProperty, XamlIlHelpers.DescriptionPropertyInfo());
            description.SetValue(TextBlock.FontSizeProperty, 12d, BindingPriority.Template);
            BindResource(context, description, TextBlock.ForegroundProperty, "PeldevioBrushTextMuted");
            // Only the description trims with an ellipsis; the label above it is not trimmed.
            description.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
            EndChild(context, description);

            var details = AddChild(context, center, new StackPanel());
            details.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            details.SetValue(StackPanel.SpacingProperty, 12d, BindingPriority.Template);
            // The three detail texts share one style through AddDetailText and differ only in
            // their source property.
            AddDetailText(context, details, XamlIlHelpers.FirstDetailPropertyInfo());
            AddDetailText(context, details, XamlIlHelpers.SecondDetailPropertyInfo());
            AddDetailText(context, details, XamlIlHelpers.ThirdDetailPropertyInfo());
            EndChild(context, details);
            EndChild(context, center);

            var right = AddChild(context, grid, new StackPanel());
            right.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            right.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            right.SetValue(StackPanel.SpacingProperty, 4d, BindingPriority.Template);

            // The badge's Status is bound like the text fields, and it aligns right to line up
            // with the amount below it.
            var badge = AddChild(context, right, new PeldevioStatusBadge());
            BindSource(context, badge, PeldevioStatusBadge.StatusProperty, XamlIlHelpers.StatusPropertyInfo());
            badge.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
            EndChild(context, badge);

            var amount = AddChild(context, right, new TextBlock());
            BindSource(context, amount, TextBlock.TextProperty, XamlIlHelpers.AmountPropertyInfo());
            amount.SetValue(TextBlock.FontSizeProperty, 11d, BindingPriority.Template);
            BindResource(context, amount, TextBlock.ForegroundProperty, "PeldevioBrushTextDisabled");
            amount.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
            EndChild(context, amount);
            EndChild(context, right);

            EndChild(context, grid);
            EndChild(context, root);
            return root;
        }

        /// <summary>
        /// Adds one small disabled-brush text bound to source, opening and closing it within the
        /// call so the caller's parent stack is unchanged afterwards.
        /// </summary>
        private static void AddDetailText(XamlIlContext.Context<Styles> context, Panel parent, IPropertyInfo source)
        {
            var text = AddChild(context, parent, new TextBlock());
            BindSource(context, text, TextBlock.TextProperty, source);
            text.SetValue(TextBlock.FontSizeProperty, 11d, BindingPriority.Template);
            BindResource(context, text, TextBlock.ForegroundProperty, "PeldevioBrushTextDisabled");
            EndChild(context, text);
        }

        /// <summary>
        /// Calls BeginInit before the child joins its parent, then pushes it as the current parent;
        /// the caller must close it with EndChild once its properties and children are set.
        /// </summary>
        private static T AddChild<T>(XamlIlContext.Context<Styles> context, Panel parent, T child) where T : Control
        {
            ((ISupportInitialize)child).BeginInit();
            parent.Children.Add(child);
            context.PushParent(child);
            return child;
        }

        /// <summary>
        /// Assigning Child replaces any earlier child of the decorator, so each decorator here
        /// receives exactly one SetChild call.
        /// </summary>
        private static T SetChild<T>(XamlIlContext.Context<Styles> context, Decorator parent, T child) where T : Control
        {
            ((ISupportInitialize)child).BeginInit();
            parent.Child = child;
            context.PushParent(child);
            return child;
        }

        /// <summary>
        /// Pops before EndInit and assumes child is the parent currently on top of the stack;
        /// nothing checks that they match.
        /// </summary>
        private static void EndChild(XamlIlContext.Context<Styles> context, Control child)
        {
            context.PopParent();
            ((ISupportInitialize)child).EndInit();
        }

        private static void BindSource(XamlIlContext.Context<Styles> context, AvaloniaObject target, AvaloniaProperty property, IPropertyInfo source)
        {
            // The path has a single step that reads source through an INotifyPropertyChanged
            // accessor, so a PropertyChanged event on the data context updates the target.
            var extension = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Property(source, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
            // The extension reads the target property from the context while producing the
            // binding.
            context.ProvideTargetProperty = property;
            var binding = (BindingBase)extension.ProvideValue(context);
            // Clearing it keeps the next ProvideValue call from seeing a stale target.
            context.ProvideTargetProperty = null;
            target.Bind(property, binding);
        }

        private static void BindResource(XamlIlContext.Context<Styles> context, AvaloniaObject target, AvaloniaProperty property, string resourceKey)
        {
            // A dynamic resource looks the key up from the element's position in the tree and
            // follows later changes to that resource, so theme brushes can switch at runtime.
            var extension = new DynamicResourceExtension(resourceKey);
            context.ProvideTargetProperty = property;
            var binding = extension.ProvideValue(context);
            // Cleared for the same reason as in BindSource.
            context.ProvideTargetProperty = null;
            target.Bind(property, binding);
        }
    }
}
