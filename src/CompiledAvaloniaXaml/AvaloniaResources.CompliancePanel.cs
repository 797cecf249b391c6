/*
 * Builds the visual tree for a templated compliance panel in one static method. The tree is a
 * Border around a vertical stack that holds a header, a summary bar of four status badges, and an
 * items presenter. Each element is created, opened with BeginInit, attached to its parent, given
 * values at Template priority and closed with EndInit. A parent stack on the shared context is
 * pushed as each element is entered and popped as it is left, so dynamic-resource lookups and
 * compiled bindings resolve against the element being built. Texts and header actions come from
 * the templated control, brushes come from dynamic resources, and the header, the summary bar and
 * every badge start hidden.
 */
#pragma warning disable CA1510
#pragma warning disable CA1512
#pragma warning disable CA1513
#pragma warning disable CS0169
#pragma warning disable CS8618
#pragma warning disable CS8669
#pragma warning disable CS0108
#pragma warning disable CS0219
#pragma warning disable XAML1014
#pragma warning disable AVLN3001
#nullable enable
namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Returns the finished root Border typed as object. The service provider goes only to
            /// CreateContext, and the context it returns carries the parent stack, the name scope
            /// and the target-property slot that every later step uses. Each PushParent below is
            /// matched by exactly one PopParent, and the root's pop comes last, so the method
            /// leaves the stack with the same depth it started with.
            /// </summary>
            public static object Build_431(global::System.IServiceProvider serviceProvider)
            {
                // The context is typed by Styles. It is created before any element exists because
                // every registration, push and markup-extension call below goes through it.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                // IntermediateRoot is set first, so the context reports this Border as its root
                // for the whole time the rest of the tree is being built.
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                // rootInstance is the untyped handle; it receives the final EndInit and is the
                // value returned.
                object rootInstance = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(rootInstance)).BeginInit();
                // The same object is cast to Border so that Border-specific properties can be set
                // on it.
                global::Avalonia.Controls.Border rootBorder = (global::Avalonia.Controls.Border)rootInstance;
                // Pushed first and popped last, the root stays at the bottom of the parent stack
                // throughout the build.
                context.PushParent(rootBorder);
                // The root background is a fixed immutable brush rather than a dynamic resource.
                // Unlike the text and dot brushes below, it does not change when resources change.
                rootBorder.SetValue(
                    global::Avalonia.Controls.Border.BackgroundProperty,
                    new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215),
                    global::Avalonia.Data.BindingPriority.Template);

                // The root stack is the Border's only child. In order, it holds the header, the
                // summary bar and the items presenter, with Spacing 12 between neighbouring
                // children.
                global::Avalonia.Controls.StackPanel rootPanel = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(rootPanel)).BeginInit();
                // The child is attached before it is pushed or given any values, so its place in
                // the tree already exists when descendants ask the context for resources.
                rootBorder.Child = rootPanel;
                context.PushParent(rootPanel);
                rootPanel.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    12,
                    global::Avalonia.Data.BindingPriority.Template);

                // The header stacks its content grid vertically with Spacing 4.
                global::Avalonia.Controls.StackPanel headerPanel = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(headerPanel)).BeginInit();
                rootPanel.Children.Add(headerPanel);
                context.PushParent(headerPanel);
                // Registering in the name scope and also setting Name keeps them in step, so a
                // lookup by that string finds the panel whose Name reports the same string.
                context.AvaloniaNameScope.Register("PART_Header", headerPanel);
                headerPanel.Name = "PART_Header";
                headerPanel.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    4,
                    global::Avalonia.Data.BindingPriority.Template);
                // The whole header starts hidden at Template priority. A hidden panel hides all of
                // its descendants, so the title, the description and the header actions cannot
                // appear until this panel is made visible, whatever their own flags say.
                headerPanel.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);

                // The grid places the title block and the header-actions presenter side by side.
                global::Avalonia.Controls.Grid headerGrid = new global::Avalonia.Controls.Grid();
                ((global::System.ComponentModel.ISupportInitialize)(headerGrid)).BeginInit();
                headerPanel.Children.Add(headerGrid);
                context.PushParent(headerGrid);
                // There are two columns: the first takes all remaining width (one star), and the
                // second sizes to its content. For example, in a grid 400 wide whose actions need
                // 120, the title column gets 280.
                headerGrid.ColumnDefinitions = new global::Avalonia.Controls.ColumnDefinitions() { new global::Avalonia.Controls.ColumnDefinition(1, global::Avalonia.Controls.GridUnitType.Star), new global::Avalonia.Controls.ColumnDefinition(0, global::Avalonia.Controls.GridUnitType.Auto), };

                // titlePanel is added with no Grid.Column value, so it sits in column 0, the star
                // column, with Spacing 2 between title and description.
                global::Avalonia.Controls.StackPanel titlePanel = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(titlePanel)).BeginInit();
                headerGrid.Children.Add(titlePanel);
                context.PushParent(titlePanel);
                titlePanel.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    2,
                    global::Avalonia.Data.BindingPriority.Template);

                // The title TextBlock is the first line of the title block.
                global::Avalonia.Controls.TextBlock titleText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)(titleText)).BeginInit();
                titlePanel.Children.Add(titleText);
                context.PushParent(titleText);
                // Named PART_Title so it can be found in the name scope on its own, apart from the
                // header.
                context.AvaloniaNameScope.Register("PART_Title", titleText);
                titleText.Name = "PART_Title";
                // TemplateBinding links Text to the templated control's title property, so the
                // text follows that property rather than any data context.
                titleText.Bind(
                    global::Avalonia.Controls.TextBlock.TextProperty,
                    new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.TitleProperty).ProvideValue());
                // The title is size 16 and bold, larger and heavier than the 13-size text used
                // everywhere else in this tree.
                titleText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontSizeProperty,
                    16,
                    global::Avalonia.Data.BindingPriority.Template);
                titleText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontWeightProperty,
                    global::Avalonia.Media.FontWeight.Bold,
                    global::Avalonia.Data.BindingPriority.Template);
                // ProvideTargetProperty is set just before the extension's ProvideValue call so
                // the extension knows which property it serves. It is cleared right after so that
                // the next extension does not see a stale target. The same set, provide and clear
                // pattern wraps every dynamic resource and compiled binding below.
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                // The heading-text brush key is also used by all four badge text lines.
                var titleForeground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextHeading").ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The brush is applied with Bind instead of SetValue, so the foreground follows
                // the resource when the value under that key changes.
                titleText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, titleForeground);
                // The title is hidden on its own as well, so it shows only when both this
                // TextBlock and PART_Header are visible.
                titleText.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);
                // Popping before EndInit returns the stack to titlePanel, so the sibling
                // description is pushed onto titlePanel and not onto the title.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(titleText)).EndInit();

                // The description sits under the title in the same star column.
                global::Avalonia.Controls.TextBlock descriptionText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)(descriptionText)).BeginInit();
                titlePanel.Children.Add(descriptionText);
                context.PushParent(descriptionText);
                context.AvaloniaNameScope.Register("PART_Description", descriptionText);
                descriptionText.Name = "PART_Description";
                // Like the title, Text comes through a TemplateBinding, here to the control's
                // description property.
                descriptionText.Bind(
                    global::Avalonia.Controls.TextBlock.TextProperty,
                    new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.DescriptionProperty).ProvideValue());
                descriptionText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontSizeProperty,
                    13,
                    global::Avalonia.Data.BindingPriority.Template);
                // The description uses the muted-text brush key, the same key the pending badge's
                // dot uses further down.
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var descriptionForeground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextMuted").ProvideValue(context);
                context.ProvideTargetProperty = null;
                descriptionText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, descriptionForeground);
                // Wrap lets a long description break across lines within the width the star column
                // gives it; the title has no wrapping set.
                descriptionText.SetValue(
                    global::Avalonia.Controls.TextBlock.TextWrappingProperty,
                    global::Avalonia.Media.TextWrapping.Wrap,
                    global::Avalonia.Data.BindingPriority.Template);
                // Hidden independently of the title, so either line can be shown without the other
                // once the header is visible.
                descriptionText.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(descriptionText)).EndInit();
                // This pops titlePanel, so the header-actions presenter goes into the grid, not
                // the title block.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(titlePanel)).EndInit();

                // The header-actions presenter is never pushed onto the parent stack. Its only
                // binding is a TemplateBinding, and that binding's ProvideValue takes no context.
                global::Avalonia.Controls.Presenters.ContentPresenter headerActionsPresenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)(headerActionsPresenter)).BeginInit();
                headerGrid.Children.Add(headerActionsPresenter);
                // The presenter's content is bound through XamlDynamicSetters.BindContent, at
                // Template priority, to a TemplateBinding on the control's header-actions
                // property.
                XamlDynamicSetters.BindContent(headerActionsPresenter,
                    global::Avalonia.Data.BindingPriority.Template,
                    new global::Avalonia.Data.TemplateBinding(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.HeaderActionsProperty).ProvideValue());
                // Column 1 is the Auto column defined above. Top alignment keeps the actions level
                // with the title when a wrapped description makes the row taller than the actions.
                headerActionsPresenter.SetValue(
                    global::Avalonia.Controls.Grid.ColumnProperty,
                    1,
                    global::Avalonia.Data.BindingPriority.Template);
                headerActionsPresenter.SetValue(
                    global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                    global::Avalonia.Layout.VerticalAlignment.Top,
                    global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(headerActionsPresenter)).EndInit();
                // Pops headerGrid and then, two lines down, headerPanel, leaving rootPanel current
                // for the summary bar.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(headerGrid)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(headerPanel)).EndInit();

                // The summary bar is the second child of the root stack.
                global::Avalonia.Controls.StackPanel summaryBar = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(summaryBar)).BeginInit();
                rootPanel.Children.Add(summaryBar);
                context.PushParent(summaryBar);
                context.AvaloniaNameScope.Register("PART_SummaryBar", summaryBar);
                summaryBar.Name = "PART_SummaryBar";
                // Horizontal orientation lays the badges out left to right in the order they are
                // added: passed, failed, warning, pending. Spacing 16 separates neighbours.
                summaryBar.SetValue(
                    global::Avalonia.Controls.StackPanel.OrientationProperty,
                    global::Avalonia.Layout.Orientation.Horizontal,
                    global::Avalonia.Data.BindingPriority.Template);
                summaryBar.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    16,
                    global::Avalonia.Data.BindingPriority.Template);
                // The bar is hidden like the header. Each badge inside is also hidden, so a badge
                // appears only when both this bar and that badge are visible.
                summaryBar.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);

                // Each badge is a horizontal stack of a coloured dot and a text line, 4 units
                // apart. The four badges differ only in name, dot brush key, bound count property
                // and label text.
                global::Avalonia.Controls.StackPanel passedBadge = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(passedBadge)).BeginInit();
                summaryBar.Children.Add(passedBadge);
                context.PushParent(passedBadge);
                context.AvaloniaNameScope.Register("PART_PassedBadge", passedBadge);
                passedBadge.Name = "PART_PassedBadge";
                passedBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.OrientationProperty,
                    global::Avalonia.Layout.Orientation.Horizontal,
                    global::Avalonia.Data.BindingPriority.Template);
                passedBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    4,
                    global::Avalonia.Data.BindingPriority.Template);
                passedBadge.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);

                // The dot is a Border with no child, so only its background and shape are drawn.
                global::Avalonia.Controls.Border passedDot = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)(passedDot)).BeginInit();
                passedBadge.Children.Add(passedDot);
                context.PushParent(passedDot);
                passedDot.SetValue(
                    global::Avalonia.Layout.Layoutable.WidthProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                passedDot.SetValue(
                    global::Avalonia.Layout.Layoutable.HeightProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                // A corner radius of 4 is half of the 8-by-8 size set above, which rounds the
                // square into a circle.
                passedDot.SetValue(
                    global::Avalonia.Controls.Border.CornerRadiusProperty,
                    new global::Avalonia.CornerRadius(4, 4, 4, 4),
                    global::Avalonia.Data.BindingPriority.Template);
                // The passed dot uses the success brush key; the failed, warning and pending dots
                // use their own keys.
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                var passedDotBackground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushSuccess").ProvideValue(context);
                context.ProvideTargetProperty = null;
                passedDot.Bind(global::Avalonia.Controls.Border.BackgroundProperty, passedDotBackground);
                // Center alignment centres the 8-unit dot vertically against the taller text line
                // beside it.
                passedDot.SetValue(
                    global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                    global::Avalonia.Layout.VerticalAlignment.Center,
                    global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(passedDot)).EndInit();

                // The text line holds the count and the label as inlines rather than as a plain
                // Text value.
                global::Avalonia.Controls.TextBlock passedText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)(passedText)).BeginInit();
                passedBadge.Children.Add(passedText);
                context.PushParent(passedText);
                passedText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontSizeProperty,
                    13,
                    global::Avalonia.Data.BindingPriority.Template);
                passedText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontWeightProperty,
                    global::Avalonia.Media.FontWeight.DemiBold,
                    global::Avalonia.Data.BindingPriority.Template);
                // Every badge text uses the heading brush, so only the dot colour and the label
                // tell the badges apart.
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var passedForeground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextHeading").ProvideValue(context);
                context.ProvideTargetProperty = null;
                passedText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, passedForeground);
                // The count is a Run so that the number and its label share one TextBlock, one
                // line and one font setting.
                global::Avalonia.Controls.Documents.Run passedCountRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(passedCountRun)).BeginInit();
                // The Run is pushed so that, during ProvideValue, the context's current parent is
                // the Run itself.
                context.PushParent(passedCountRun);
                context.ProvideTargetProperty = global::Avalonia.Controls.Documents.Run.TextProperty;
                // The compiled path starts at the templated parent and reads the passed-count
                // property through an Avalonia-property accessor, so the Run's text follows that
                // property as it changes.
                var passedCountBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                    new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .TemplatedParent()
                        .Property(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.PassedCountProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()).ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The binding is attached only after ProvideTargetProperty has been cleared, so
                // nothing else sees the Run's text as a pending target.
                passedCountRun.Bind(global::Avalonia.Controls.Documents.Run.TextProperty, passedCountBinding);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(passedCountRun)).EndInit();
                // Inlines are added in order: the count run, a plain space string, then the label
                // run. With a count of 7, the line begins with 7, followed by the label.
                passedText.Inlines.Add(passedCountRun);
                passedText.Inlines.Add(" ");
                // The label run is never pushed, because its text is a constant set directly and
                // no extension needs the context for it.
                global::Avalonia.Controls.Documents.Run passedLabelRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(passedLabelRun)).BeginInit();
                passedLabelRun.SetValue(
                    global::Avalonia.Controls.Documents.Run.TextProperty,
                    " cumplen",
                    global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(passedLabelRun)).EndInit();
                passedText.Inlines.Add(passedLabelRun);
                // Pops passedText, then passedBadge, so the next badge is added to the summary
                // bar.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(passedText)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(passedBadge)).EndInit();

                // The failed badge repeats the passed badge's shape; only its name, the danger
                // brush key, the failed-count property and the label differ.
                global::Avalonia.Controls.StackPanel failedBadge = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(failedBadge)).BeginInit();
                summaryBar.Children.Add(failedBadge);
                context.PushParent(failedBadge);
                context.AvaloniaNameScope.Register("PART_FailedBadge", failedBadge);
                failedBadge.Name = "PART_FailedBadge";
                failedBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.OrientationProperty,
                    global::Avalonia.Layout.Orientation.Horizontal,
                    global::Avalonia.Data.BindingPriority.Template);
                failedBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    4,
                    global::Avalonia.Data.BindingPriority.Template);
                failedBadge.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);

                global::Avalonia.Controls.Border failedDot = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)(failedDot)).BeginInit();
                failedBadge.Children.Add(failedDot);
                context.PushParent(failedDot);
                failedDot.SetValue(
                    global::Avalonia.Layout.Layoutable.WidthProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                failedDot.SetValue(
                    global::Avalonia.Layout.Layoutable.HeightProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                failedDot.SetValue(
                    global::Avalonia.Controls.Border.CornerRadiusProperty,
                    new global::Avalonia.CornerRadius(4, 4, 4, 4),
                    global::Avalonia.Data.BindingPriority.Template);
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                // The danger brush key colours this dot, in contrast to the passed badge's success
                // brush key.
                var failedDotBackground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushDanger").ProvideValue(context);
                context.ProvideTargetProperty = null;
                failedDot.Bind(global::Avalonia.Controls.Border.BackgroundProperty, failedDotBackground);
                failedDot.SetValue(
                    global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                    global::Avalonia.Layout.VerticalAlignment.Center,
                    global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(failedDot)).EndInit();

                global::Avalonia.Controls.TextBlock failedText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)(failedText)).BeginInit();
                failedBadge.Children.Add(failedText);
                context.PushParent(failedText);
                failedText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontSizeProperty,
                    13,
                    global::Avalonia.Data.BindingPriority.Template);
                failedText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontWeightProperty,
                    global::Avalonia.Media.FontWeight.DemiBold,
                    global::Avalonia.Data.BindingPriority.Template);
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var failedForeground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextHeading").ProvideValue(context);
                context.ProvideTargetProperty = null;
                failedText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, failedForeground);
                global::Avalonia.Controls.Documents.Run failedCountRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(failedCountRun)).BeginInit();
                context.PushParent(failedCountRun);
                context.ProvideTargetProperty = global::Avalonia.Controls.Documents.Run.TextProperty;
                // Same path shape as the passed count, pointed at the failed-count property of the
                // templated parent.
                var failedCountBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                    new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .TemplatedParent()
                        .Property(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.FailedCountProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()).ProvideValue(context);
                context.ProvideTargetProperty = null;
                failedCountRun.Bind(global::Avalonia.Controls.Documents.Run.TextProperty, failedCountBinding);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(failedCountRun)).EndInit();
                failedText.Inlines.Add(failedCountRun);
                failedText.Inlines.Add(" ");
                global::Avalonia.Controls.Documents.Run failedLabelRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(failedLabelRun)).BeginInit();
                failedLabelRun.SetValue(
                    global::Avalonia.Controls.Documents.Run.TextProperty,
                    " incumplen",
                    global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(failedLabelRun)).EndInit();
                failedText.Inlines.Add(failedLabelRun);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(failedText)).EndInit();
                // Pops the failed badge so the warning badge also lands in the summary bar.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(failedBadge)).EndInit();

                // The warning badge is the third in the bar, with the same layout as the two
                // before it.
                global::Avalonia.Controls.StackPanel warningBadge = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(warningBadge)).BeginInit();
                summaryBar.Children.Add(warningBadge);
                context.PushParent(warningBadge);
                context.AvaloniaNameScope.Register("PART_WarningBadge", warningBadge);
                warningBadge.Name = "PART_WarningBadge";
                warningBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.OrientationProperty,
                    global::Avalonia.Layout.Orientation.Horizontal,
                    global::Avalonia.Data.BindingPriority.Template);
                warningBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    4,
                    global::Avalonia.Data.BindingPriority.Template);
                warningBadge.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);

                global::Avalonia.Controls.Border warningDot = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)(warningDot)).BeginInit();
                warningBadge.Children.Add(warningDot);
                context.PushParent(warningDot);
                warningDot.SetValue(
                    global::Avalonia.Layout.Layoutable.WidthProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                warningDot.SetValue(
                    global::Avalonia.Layout.Layoutable.HeightProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                warningDot.SetValue(
                    global::Avalonia.Controls.Border.CornerRadiusProperty,
                    new global::Avalonia.CornerRadius(4, 4, 4, 4),
                    global::Avalonia.Data.BindingPriority.Template);
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                // The warning brush key colours this dot.
                var warningDotBackground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushWarning").ProvideValue(context);
                context.ProvideTargetProperty = null;
                warningDot.Bind(global::Avalonia.Controls.Border.BackgroundProperty, warningDotBackground);
                warningDot.SetValue(
                    global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                    global::Avalonia.Layout.VerticalAlignment.Center,
                    global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(warningDot)).EndInit();

                global::Avalonia.Controls.TextBlock warningText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)(warningText)).BeginInit();
                warningBadge.Children.Add(warningText);
                context.PushParent(warningText);
                warningText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontSizeProperty,
                    13,
                    global::Avalonia.Data.BindingPriority.Template);
                warningText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontWeightProperty,
                    global::Avalonia.Media.FontWeight.DemiBold,
                    global::Avalonia.Data.BindingPriority.Template);
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var warningForeground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextHeading").ProvideValue(context);
                context.ProvideTargetProperty = null;
                warningText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, warningForeground);
                global::Avalonia.Controls.Documents.Run warningCountRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(warningCountRun)).BeginInit();
                context.PushParent(warningCountRun);
                context.ProvideTargetProperty = global::Avalonia.Controls.Documents.Run.TextProperty;
                // Same path shape again, reading the warning-count property of the templated
                // parent.
                var warningCountBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                    new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .TemplatedParent()
                        .Property(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.WarningCountProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()).ProvideValue(context);
                context.ProvideTargetProperty = null;
                warningCountRun.Bind(global::Avalonia.Controls.Documents.Run.TextProperty, warningCountBinding);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(warningCountRun)).EndInit();
                warningText.Inlines.Add(warningCountRun);
                warningText.Inlines.Add(" ");
                global::Avalonia.Controls.Documents.Run warningLabelRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(warningLabelRun)).BeginInit();
                warningLabelRun.SetValue(
                    global::Avalonia.Controls.Documents.Run.TextProperty,
                    " observados",
                    global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(warningLabelRun)).EndInit();
                warningText.Inlines.Add(warningLabelRun);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(warningText)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(warningBadge)).EndInit();

                // The pending badge is the last in the bar and follows the same dot, count and
                // label pattern.
                global::Avalonia.Controls.StackPanel pendingBadge = new global::Avalonia.Controls.StackPanel();
                ((global::System.ComponentModel.ISupportInitialize)(pendingBadge)).BeginInit();
                summaryBar.Children.Add(pendingBadge);
                context.PushParent(pendingBadge);
                context.AvaloniaNameScope.Register("PART_PendingBadge", pendingBadge);
                pendingBadge.Name = "PART_PendingBadge";
                pendingBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.OrientationProperty,
                    global::Avalonia.Layout.Orientation.Horizontal,
                    global::Avalonia.Data.BindingPriority.Template);
                pendingBadge.SetValue(
                    global::Avalonia.Controls.StackPanel.SpacingProperty,
                    4,
                    global::Avalonia.Data.BindingPriority.Template);
                pendingBadge.SetValue(
                    global::Avalonia.Visual.IsVisibleProperty,
                    false,
                    global::Avalonia.Data.BindingPriority.Template);

                global::Avalonia.Controls.Border pendingDot = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)(pendingDot)).BeginInit();
                pendingBadge.Children.Add(pendingDot);
                context.PushParent(pendingDot);
                pendingDot.SetValue(
                    global::Avalonia.Layout.Layoutable.WidthProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                pendingDot.SetValue(
                    global::Avalonia.Layout.Layoutable.HeightProperty,
                    8.0,
                    global::Avalonia.Data.BindingPriority.Template);
                pendingDot.SetValue(
                    global::Avalonia.Controls.Border.CornerRadiusProperty,
                    new global::Avalonia.CornerRadius(4, 4, 4, 4),
                    global::Avalonia.Data.BindingPriority.Template);
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                // The pending dot uses the muted-text brush rather than a status brush, so it
                // follows the same resource as the description text.
                var pendingDotBackground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextMuted").ProvideValue(context);
                context.ProvideTargetProperty = null;
                pendingDot.Bind(global::Avalonia.Controls.Border.BackgroundProperty, pendingDotBackground);
                pendingDot.SetValue(
                    global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                    global::Avalonia.Layout.VerticalAlignment.Center,
                    global::Avalonia.Data.BindingPriority.Template);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(pendingDot)).EndInit();

                global::Avalonia.Controls.TextBlock pendingText = new global::Avalonia.Controls.TextBlock();
                ((global::System.ComponentModel.ISupportInitialize)(pendingText)).BeginInit();
                pendingBadge.Children.Add(pendingText);
                context.PushParent(pendingText);
                pendingText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontSizeProperty,
                    13,
                    global::Avalonia.Data.BindingPriority.Template);
                pendingText.SetValue(
                    global::Avalonia.Controls.TextBlock.FontWeightProperty,
                    global::Avalonia.Media.FontWeight.DemiBold,
                    global::Avalonia.Data.BindingPriority.Template);
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                var pendingForeground = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("PeldevioBrushTextHeading").ProvideValue(context);
                context.ProvideTargetProperty = null;
                pendingText.Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty, pendingForeground);
                global::Avalonia.Controls.Documents.Run pendingCountRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(pendingCountRun)).BeginInit();
                context.PushParent(pendingCountRun);
                context.ProvideTargetProperty = global::Avalonia.Controls.Documents.Run.TextProperty;
                // Reads the pending-count property of the templated parent, using the same path
                // shape as the other three counts.
                var pendingCountBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                    new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .TemplatedParent()
                        .Property(global::SolleVo.UiKit.Avalonia.Controls.PeldevioCompliancePanel.PendingCountProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()).ProvideValue(context);
                context.ProvideTargetProperty = null;
                pendingCountRun.Bind(global::Avalonia.Controls.Documents.Run.TextProperty, pendingCountBinding);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(pendingCountRun)).EndInit();
                pendingText.Inlines.Add(pendingCountRun);
                pendingText.Inlines.Add(" ");
                global::Avalonia.Controls.Documents.Run pendingLabelRun = new global::Avalonia.Controls.Documents.Run();
                ((global::System.ComponentModel.ISupportInitialize)(pendingLabelRun)).BeginInit();
                pendingLabelRun.SetValue(
                    global::Avalonia.Controls.Documents.Run.TextProperty,
                    " pendientes",
                    global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)(pendingLabelRun)).EndInit();
                pendingText.Inlines.Add(pendingLabelRun);
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(pendingText)).EndInit();
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(pendingBadge)).EndInit();
                // Pops summaryBar; the stack is back at rootPanel for the last child.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(summaryBar)).EndInit();

                // The items presenter is the third child of the root stack, placed below the
                // header and the summary bar. It is the only named part not hidden at Template
                // priority.
                global::Avalonia.Controls.Presenters.ItemsPresenter itemsPresenter = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                ((global::System.ComponentModel.ISupportInitialize)(itemsPresenter)).BeginInit();
                rootPanel.Children.Add(itemsPresenter);
                // It is registered and named but never pushed, because nothing set on it needs the
                // context.
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                ((global::System.ComponentModel.ISupportInitialize)(itemsPresenter)).EndInit();
                // Pops rootPanel, then the root Border, so the stack ends where it started.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(rootPanel)).EndInit();
                // EndInit on the root runs last, after every descendant has finished its own
                // EndInit.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(rootInstance)).EndInit();
                // The caller receives the root as object even though it was built as a Border.
                return rootInstance;
            }
        }
    }
}
