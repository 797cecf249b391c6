/*
 * Shows a start and an end date as two labelled inner date pickers, side by side in a three-column
 * grid with a dash between them. StartValue and EndValue are two-way properties.
 * RefreshVisualState copies them, the placeholders and the enabled state into the inner pickers.
 * OnInnerPickerPropertyChanged sends a picker's new value back to the matching outer property. The
 * _syncing flag stops each direction from echoing into the other. Label and separator colours come
 * from theme resources, with fixed brushes as fallback.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
using System;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public class PeldevioDateRangePicker : UserControl
    {
        public static readonly StyledProperty<DateTimeOffset?> StartValueProperty =
            AvaloniaProperty.Register<PeldevioDateRangePicker, DateTimeOffset?>(nameof(StartValue), defaultBindingMode: BindingMode.TwoWay);

        public static readonly StyledProperty<DateTimeOffset?> EndValueProperty =
         AvaloniaProperty.Register<PeldevioDateRangePicker, DateTimeOffset?>(nameof(EndValue), defaultBindingMode: BindingMode.TwoWay);

        public static readonly StyledProperty<string> StartLabelProperty =
         AvaloniaProperty.Register<PeldevioDateRangePicker, string>(nameof(StartLabel), defaultValue: "Desde");

        public static readonly StyledProperty<string> EndLabelProperty =
         AvaloniaProperty.Register<PeldevioDateRangePicker, string>(nameof(EndLabel), defaultValue: "Hasta");

        public static readonly StyledProperty<string?> StartPlaceholderProperty =
         AvaloniaProperty.Register<PeldevioDateRangePicker, string?>(nameof(StartPlaceholder));

        public static readonly StyledProperty<string?> EndPlaceholderProperty =
         AvaloniaProperty.Register<PeldevioDateRangePicker, string?>(nameof(EndPlaceholder));

        /// <summary>
        /// Fallback colours, used when the theme lookup in ResolveBrush finds nothing usable.
        /// </summary>
        private static readonly IBrush LabelBrush = Brushes.Black;
        private static readonly IBrush SeparatorBrush = Brushes.DimGray;
        private static readonly IBrush DisabledBrush = Brushes.DarkGray;

        private readonly TextBlock _startLabelBlock;
        private readonly TextBlock _endLabelBlock;
        private readonly TextBlock _separatorBlock;
        private readonly PeldevioDatePicker _startPicker;
        private readonly PeldevioDatePicker _endPicker;
        /// <summary>
        /// True only while RefreshVisualState writes into the inner pickers. Both change handlers
        /// then ignore the resulting events, so a pushed value does not return as a user edit.
        /// </summary>
        private bool _syncing;
        /// <summary>
        /// Property changes raised before the constructor finishes would reach RefreshVisualState
        /// while the readonly child fields are still null, so OnPropertyChanged waits for this
        /// flag.
        /// </summary>
        private bool _isInitialized;

        public PeldevioDateRangePicker()
        {
            _startLabelBlock = CreateLabelBlock();
            _endLabelBlock = CreateLabelBlock();

            _startPicker = new PeldevioDatePicker { HorizontalAlignment = HorizontalAlignment.Stretch };
            _endPicker = new PeldevioDatePicker { HorizontalAlignment = HorizontalAlignment.Stretch };
            _startPicker.PropertyChanged += OnInnerPickerPropertyChanged;
            _endPicker.PropertyChanged += OnInnerPickerPropertyChanged;

            _separatorBlock = new TextBlock
            {
                Text = "–",
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 22, 10, 0),
                FontSize = 13,
                Foreground = SeparatorBrush
            };

            var root = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto,*"),
                ColumnSpacing = 0,
                RowDefinitions = new RowDefinitions("Auto")
            };

            var startColumn = new StackPanel { Spacing = 4 };
            startColumn.Children.Add(_startLabelBlock);
            startColumn.Children.Add(_startPicker);

            var endColumn = new StackPanel { Spacing = 4 };
            endColumn.Children.Add(_endLabelBlock);
            endColumn.Children.Add(_endPicker);

            Grid.SetColumn(startColumn, 0);
            Grid.SetColumn(_separatorBlock, 1);
            Grid.SetColumn(endColumn, 2);

            root.Children.Add(startColumn);
            root.Children.Add(_separatorBlock);
            root.Children.Add(endColumn);

            Content = root;

            // Resource brushes depend on ActualThemeVariant, so a theme switch must re-resolve
            // them.
            ActualThemeVariantChanged += (_, __) => RefreshVisualState();
            // Set before the first refresh, so the default labels and placeholder text reach the
            // children at once.
            _isInitialized = true;
            RefreshVisualState();
        }

        public DateTimeOffset? StartValue
        {
            get => GetValue(StartValueProperty);
            set => SetValue(StartValueProperty, value);
        }

        public DateTimeOffset? EndValue
        {
            get => GetValue(EndValueProperty);
            set => SetValue(EndValueProperty, value);
        }

        public string StartLabel
        {
            get => GetValue(StartLabelProperty);
            set => SetValue(StartLabelProperty, value);
        }

        public string EndLabel
        {
            get => GetValue(EndLabelProperty);
            set => SetValue(EndLabelProperty, value);
        }

        public string? StartPlaceholder
        {
            get => GetValue(StartPlaceholderProperty);
            set => SetValue(StartPlaceholderProperty, value);
        }

        public string? EndPlaceholder
        {
            get => GetValue(EndPlaceholderProperty);
            set => SetValue(EndPlaceholderProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (_syncing || !_isInitialized)
                return;

            // IsEnabledProperty is included so that disabling the outer control also disables both
            // pickers and switches the text to the disabled brush.
            if (change.Property == StartValueProperty ||
                change.Property == EndValueProperty ||
                change.Property == StartLabelProperty ||
                change.Property == EndLabelProperty ||
                change.Property == StartPlaceholderProperty ||
                change.Property == EndPlaceholderProperty ||
                change.Property == InputElement.IsEnabledProperty)
            {
                RefreshVisualState();
            }
        }

        private void RefreshVisualState()
        {
            // The finally block clears the flag even if a setter throws; otherwise every later
            // change would be ignored.
            _syncing = true;
            try
            {
                _startPicker.Value = StartValue;
                _endPicker.Value = EndValue;
                // A null placeholder falls back to a fixed default text, so the pickers never show
                // an empty hint.
                _startPicker.Placeholder = StartPlaceholder ?? "Seleccione una fecha";
                _endPicker.Placeholder = EndPlaceholder ?? "Seleccione una fecha";
                _startPicker.IsEnabled = IsEnabled;
                _endPicker.IsEnabled = IsEnabled;
            }
            finally
            {
                _syncing = false;
            }

            // When enabled, labels and separator use different resources. When disabled, both use
            // the same disabled brush.
            var labelBrush = IsEnabled
                ? ResolveBrush("PeldevioBrushTextPrimary", LabelBrush)
                : ResolveBrush("PeldevioBrushTextDisabled", DisabledBrush);
            var separatorBrush = IsEnabled
                ? ResolveBrush("PeldevioBrushTextSecondary", SeparatorBrush)
                : ResolveBrush("PeldevioBrushTextDisabled", DisabledBrush);

            _startLabelBlock.Text = StartLabel;
            _startLabelBlock.Foreground = labelBrush;

            _endLabelBlock.Text = EndLabel;
            _endLabelBlock.Foreground = labelBrush;

            _separatorBlock.Foreground = separatorBrush;
        }

        private void OnInnerPickerPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs change)
        {
            // Only Value changes are forwarded. Echoes from RefreshVisualState are dropped through
            // _syncing.
            if (_syncing || change.Property != PeldevioDatePicker.ValueProperty)
                return;

            if (ReferenceEquals(sender, _startPicker))
            {
                // SetCurrentValue changes the value without replacing a binding on StartValue, so
                // a two-way binding still carries the new date to its source. The resulting
                // OnPropertyChanged then refreshes the pickers, and writing back the value they
                // already hold causes no further change.
                SetCurrentValue(StartValueProperty, _startPicker.Value);
            }
            else if (ReferenceEquals(sender, _endPicker))
            {
                SetCurrentValue(EndValueProperty, _endPicker.Value);
            }
        }

        /// <summary>
        /// Labels start with the static black brush. RefreshVisualState replaces it with the
        /// resolved theme brush.
        /// </summary>
        private static TextBlock CreateLabelBlock()
        {
            return new TextBlock
            {
                FontSize = 13,
                FontWeight = FontWeight.Normal,
                Foreground = LabelBrush
            };
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Resources defined higher in the tree can be found only after attachment, so the
            // brushes are resolved again here.
            RefreshVisualState();
        }

        /// <summary>
        /// The lookup uses the current theme variant. A brush resource is returned as it is, and a
        /// Color resource is wrapped in a new SolidColorBrush. Any other resource type, or a
        /// missing key, yields the fallback. For example, a "PeldevioBrushTextPrimary" stored as a
        /// Color gives a solid brush of that colour, while a string stored under that key gives
        /// black.
        /// </summary>
        private IBrush ResolveBrush(string resourceKey, IBrush fallback)
        {
            if (this.TryFindResource(resourceKey, ActualThemeVariant, out var resource))
            {
                return resource switch
                {
                    IBrush brush => brush,
                    Color color => new SolidColorBrush(color),
                    _ => fallback
                };
            }

            return fallback;
        }
    }
}
