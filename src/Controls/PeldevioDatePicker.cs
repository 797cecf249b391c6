using System;
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>Calendar date picker with a DateTimeOffset? Value and a Placeholder (used by PeldevioDateRangePicker).</summary>
    public class PeldevioDatePicker : CalendarDatePicker
    {
        public static readonly StyledProperty<DateTimeOffset?> ValueProperty =
            AvaloniaProperty.Register<PeldevioDatePicker, DateTimeOffset?>(nameof(Value), defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);

        protected override Type StyleKeyOverride => typeof(CalendarDatePicker);

        public DateTimeOffset? Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string? Placeholder
        {
            get => PlaceholderText;
            set => PlaceholderText = value;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ValueProperty)
                SelectedDate = Value?.Date;
            else if (change.Property == SelectedDateProperty && SelectedDate != Value?.Date)
                Value = SelectedDate is { } date ? new DateTimeOffset(date) : null;
        }
    }
}
