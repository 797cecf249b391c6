using Avalonia;
using Avalonia.Data;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioToolbarButton : PeldevioButton
{
    public static readonly global::Avalonia.StyledProperty<string?> IconProperty =
        global::Avalonia.AvaloniaProperty.Register<PeldevioToolbarButton, string?>(
            nameof(Icon),
            coerce: null,
            defaultBindingMode: BindingMode.OneWay);

    public string? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public PeldevioToolbarButton()
    {
        // Normalization defaults for predictable toolbar baselines.
        Size = "Small";
        Variant = "Secondary";
    }

    protected override void OnPropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == IconProperty)
        {
            SetCurrentValue(StartIconProperty, change.GetNewValue<string?>());
        }
    }
}
