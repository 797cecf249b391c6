using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioToggle : ToggleSwitch
{
    public static readonly StyledProperty<bool> ValueProperty =
        AvaloniaProperty.Register<PeldevioToggle, bool>(
            nameof(Value),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<string?> CheckedMessageProperty =
        AvaloniaProperty.Register<PeldevioToggle, string?>(nameof(CheckedMessage));

    public static readonly StyledProperty<string?> UncheckedMessageProperty =
        AvaloniaProperty.Register<PeldevioToggle, string?>(nameof(UncheckedMessage));

    private bool _syncing;

    protected override Type StyleKeyOverride => typeof(ToggleSwitch);

    public PeldevioToggle()
    {
        RefreshVisualState();
    }

    public bool Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public string? CheckedMessage
    {
        get => GetValue(CheckedMessageProperty);
        set => SetValue(CheckedMessageProperty, value);
    }

    public string? UncheckedMessage
    {
        get => GetValue(UncheckedMessageProperty);
        set => SetValue(UncheckedMessageProperty, value);
    }

    private void RefreshVisualState(AvaloniaProperty? sourceProperty = null)
    {
        _syncing = true;
        try
        {
            if (sourceProperty == ValueProperty)
                IsChecked = Value;

            var isOn = IsChecked == true;
            if (Value != isOn)
                SetCurrentValue(ValueProperty, isOn);

            OnContent = CheckedMessage ?? "On";
            OffContent = UncheckedMessage ?? "Off";
        }
        finally
        {
            _syncing = false;
        }
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (_syncing)
            return;

        if (change.Property == ValueProperty ||
            change.Property == ToggleButton.IsCheckedProperty ||
            change.Property == CheckedMessageProperty ||
            change.Property == UncheckedMessageProperty)
        {
            RefreshVisualState(change.Property);
        }
    }

}
