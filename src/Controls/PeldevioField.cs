/*
 * Defines a form field control with styled properties for a label, helper text, a validation
 * message and invalid and required flags, plus two control themes that build its visuals in code.
 * PeldevioFieldTheme draws the field as a border around a content presenter. The border's
 * background, brush, thickness, corner radius and padding are passed through from the control.
 * PeldevioFieldChromeTemplateControlTheme stacks a label row with a required mark, the content,
 * helper text and a validation line, each filled through template bindings on the field's
 * properties. The constructor hooks PseudoClassesSyncHost so that :invalid and :required follow
 * the two flags, letting styles select on them.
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
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>ContentControl wrapper Field per UiKit.PeldevioField.</summary>
public sealed class PeldevioField : ContentControl
{
    public static readonly StyledProperty<string> LabelProperty = AvaloniaProperty.Register<PeldevioField, string>(nameof(Label));
    public static readonly StyledProperty<string?> HelperTextProperty = AvaloniaProperty.Register<PeldevioField, string?>(nameof(HelperText));
    public static readonly StyledProperty<string?> ValidationMessageProperty = AvaloniaProperty.Register<PeldevioField, string?>(nameof(ValidationMessage));
    public static readonly StyledProperty<bool> IsInvalidProperty = AvaloniaProperty.Register<PeldevioField, bool>(nameof(IsInvalid));
    public static readonly StyledProperty<bool> IsRequiredProperty = AvaloniaProperty.Register<PeldevioField, bool>(nameof(IsRequired));

    /// <summary>
    /// Runs once for the type and sets the default of Focusable to false for every PeldevioField,
    /// so the wrapper is not a focus stop of its own and focus goes to the control placed as its
    /// content.
    /// </summary>
    static PeldevioField()
    {
        FocusableProperty.OverrideDefaultValue<PeldevioField>(false);
    }

    public PeldevioField()
    {
        // Hooks the handler in the constructor so it sees every later change, including values set
        // from XAML right after construction. Both flags start false, which matches the pseudo
        // classes being absent, so no initial sync is needed.
        PseudoClassesSyncHost.Sync(this);
    }

    public string Label
    {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public string? HelperText
    {
        get => GetValue(HelperTextProperty);
        set => SetValue(HelperTextProperty, value);
    }

    /// <summary>Messaggio errore mostrato sotto al campo (stato invalido).</summary>
    public string? ValidationMessage
    {
        get => GetValue(ValidationMessageProperty);
        set => SetValue(ValidationMessageProperty, value);
    }

    public bool IsInvalid
    {
        get => GetValue(IsInvalidProperty);
        set => SetValue(IsInvalidProperty, value);
    }

    public bool IsRequired
    {
        get => GetValue(IsRequiredProperty);
        set => SetValue(IsRequiredProperty, value);
    }
}

/// <summary>ControlTheme carta field (stile file theme PeldevioField.axaml).</summary>
public sealed class PeldevioFieldTheme : ControlTheme
{
    public PeldevioFieldTheme()
    {
        TargetType = typeof(PeldevioField);
        // The lambda runs each time the template is applied and builds a new border and presenter
        // for that control. The name scope argument is ignored, because this template registers no
        // named parts.
        Setters.Add(
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<PeldevioField>((_, _) =>
            {
                var border = new Border();
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
                // Padding is bound on the Border, so it insets the content inside the drawn border
                // rather than around it.
                border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
                var presenter = new ContentPresenter();
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
                border.Child = presenter;
                return border;
            })));
    }
}

/// <summary>ControlTheme fasce label, helper, errore (stile file theme PeldevioField.axaml).</summary>
public sealed class PeldevioFieldChromeTemplateControlTheme : ControlTheme
{
    public PeldevioFieldChromeTemplateControlTheme()
    {
        TargetType = typeof(ContentControl);
        Setters.Add(
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ContentControl>((_, scope) =>
            {
                // Children are added in order: label row, content, helper, then validation line, 4
                // units apart.
                var stack = new StackPanel { Spacing = 4 };
                var labelRow = new StackPanel { Name = "PART_LabelRow", Orientation = Orientation.Horizontal, Spacing = 3 };
                // With IsNotNullOrEmpty, a null or "" Label hides the whole row, the required mark
                // included, whatever IsRequired is.
                labelRow.Bind(Visual.IsVisibleProperty, new TemplateBinding(PeldevioField.LabelProperty) { Converter = global::Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty });
                scope.Register("PART_LabelRow", labelRow);
                var label = new TextBlock { Name = "PART_Label", FontSize = 13, FontWeight = FontWeight.Normal };
                // The brush comes from a resource observable, so the label follows changes to the
                // PeldevioBrushTextPrimary resource while shown.
                label.Bind(TextBlock.ForegroundProperty, label.GetResourceObservable("PeldevioBrushTextPrimary"));
                label.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioField.LabelProperty));
                scope.Register("PART_Label", label);
                labelRow.Children.Add(label);
                var requiredMark = new TextBlock { Name = "PART_RequiredMark", Text = "*", FontSize = 12, FontWeight = FontWeight.Normal, Foreground = new ImmutableSolidColorBrush(0xFFC50F1Fu), VerticalAlignment = VerticalAlignment.Center };
                // Hidden at Template priority, which a local value or a triggered style setter
                // such as one under a pseudo-class selector outranks, so either can show the mark
                // without clearing this value.
                requiredMark.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                scope.Register("PART_RequiredMark", requiredMark);
                labelRow.Children.Add(requiredMark);
                stack.Children.Add(labelRow);
                var presenter = new ContentPresenter();
                // Only Content is passed through here, not ContentTemplate as in
                // PeldevioFieldTheme.
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                stack.Children.Add(presenter);
                var helper = new TextBlock { Name = "PART_Helper", FontSize = 12, TextWrapping = TextWrapping.Wrap };
                helper.Bind(TextBlock.ForegroundProperty, helper.GetResourceObservable("PeldevioBrushTextSecondary"));
                // The helper line is hidden when HelperText is null or "". For example, "Max 20
                // chars" makes it visible with that text.
                helper.Bind(Visual.IsVisibleProperty, new TemplateBinding(PeldevioField.HelperTextProperty) { Converter = global::Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty });
                helper.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioField.HelperTextProperty));
                scope.Register("PART_Helper", helper);
                stack.Children.Add(helper);
                // Uses the same fixed brush value as the required mark instead of a theme
                // resource.
                var validation = new TextBlock { Name = "PART_Validation", FontSize = 12, Foreground = new ImmutableSolidColorBrush(0xFFC50F1Fu), TextWrapping = TextWrapping.Wrap };
                // Starts hidden at Template priority whatever ValidationMessage holds. Setting a
                // message alone does not show it; a higher-priority value must set IsVisible.
                validation.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                validation.Bind(TextBlock.TextProperty, new TemplateBinding(PeldevioField.ValidationMessageProperty));
                scope.Register("PART_Validation", validation);
                stack.Children.Add(validation);
                return stack;
            })));
    }
}

/// <summary>Keeps the :invalid and :required pseudo classes in step with IsInvalid and IsRequired.</summary>
internal static class PseudoClassesSyncHost
{
    /// <summary>
    /// Registers a handler on the control that maps changes of IsInvalid and IsRequired onto pseudo
    /// classes for the control's whole lifetime.
    /// </summary>
    public static void Sync(Control control)
    {
        control.PropertyChanged += (_, e) =>
        {
            // Matches by property name and only when the new value is a bool. For example,
            // IsRequired changing to true calls Set(":required", true), which adds the class, and
            // a later false removes it. Any other property is ignored.
            if (e.Property.Name is "IsInvalid" or "IsRequired" && e.NewValue is bool on)
                ((IPseudoClasses)control.Classes).Set(e.Property.Name == "IsInvalid" ? ":invalid" : ":required", on);
        };
    }
}
