/*
 * Defines a fieldset-style content control with an optional title and description, plus a control
 * theme that builds its template in code. The template stacks a header holding the title and
 * description above a presenter for the grouped content, 8 units apart. Each text is filled
 * through template bindings on the group's properties, and each hides itself when empty.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>ContentControl fieldset; contenuto = PeldevioField figli.</summary>
public sealed class PeldevioFieldGroup : ContentControl
{
    /// <summary>
    /// Both properties are nullable with a null default, so a new group shows no header until Title
    /// is set.
    /// </summary>
    public static readonly StyledProperty<string?> TitleProperty = AvaloniaProperty.Register<PeldevioFieldGroup, string?>(nameof(Title));
    public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<PeldevioFieldGroup, string?>(nameof(Description));

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }
}

/// <summary>ControlTheme fieldset peldevio (derivata da PeldevioFieldGroup.axaml).</summary>
public sealed class PeldevioFieldGroupTheme : ControlTheme
{
    public PeldevioFieldGroupTheme()
    {
        TargetType = typeof(PeldevioFieldGroup);
        Setters.Add(
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<PeldevioFieldGroup>((_, scope) =>
            {
                var stack = new StackPanel { Spacing = 8 };
                var header = new StackPanel { Name = "PART_Header", Spacing = 4 };
                // Visibility of the whole header follows only Title. For example, Title "" and
                // Description "Details" make the converter return false, so the description is
                // hidden along with the title.
                header.Bind(Visual.IsVisibleProperty, new TemplateBinding(PeldevioFieldGroup.TitleProperty) { Converter = global::Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty });
                scope.Register("PART_Header", header);
                var title = new TextBlock { Name = "PART_Title", FontSize = 15, FontWeight = FontWeight.SemiBold };
                title.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioFieldGroup.TitleProperty));
                // The title brush is a resource observable, so it follows changes to that resource
                // at runtime.
                title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("PeldevioQuickActionsHeaderForeground"));
                scope.Register("PART_Title", title);
                header.Children.Add(title);
                var desc = new TextBlock { Name = "PART_Description", FontSize = 13, TextWrapping = TextWrapping.Wrap };
                // Inside a visible header the description hides on its own when null or "",
                // leaving the title alone.
                desc.Bind(Visual.IsVisibleProperty, new TemplateBinding(PeldevioFieldGroup.DescriptionProperty) { Converter = global::Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty });
                desc.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioFieldGroup.DescriptionProperty));
                desc.Bind(TextBlock.ForegroundProperty, desc.GetResourceObservable("PeldevioQuickActionsDescriptionForeground"));
                scope.Register("PART_Description", desc);
                header.Children.Add(desc);
                stack.Children.Add(header);
                var presenter = new ContentPresenter();
                // Only Content is passed to the presenter, so a ContentTemplate set on the group
                // is not used by this template.
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                stack.Children.Add(presenter);
                return stack;
            })));
    }
}
