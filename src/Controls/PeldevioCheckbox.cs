/*
 * Keeps two bindable views of the base CheckBox state in step with IsChecked. Value is a plain
 * bool, CheckState is a nullable bool, and both bind two-way by default. ThreeState decides which
 * view drives IsChecked and is copied to IsThreeState. Every relevant property change funnels into
 * RefreshVisualState, which first pushes the driving view into IsChecked and then writes IsChecked
 * back into both views.
 */
using global::Avalonia;
using global::Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public class PeldevioCheckbox : CheckBox
    {
        public static readonly StyledProperty<bool> ValueProperty =
            AvaloniaProperty.Register<PeldevioCheckbox, bool>(nameof(Value), defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);

        public static readonly StyledProperty<bool?> CheckStateProperty =
            AvaloniaProperty.Register<PeldevioCheckbox, bool?>(nameof(CheckState), defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);

        public static readonly StyledProperty<bool> ThreeStateProperty =
            AvaloniaProperty.Register<PeldevioCheckbox, bool>(nameof(ThreeState));

        /// <summary>
        /// True while RefreshVisualState is writing. Its writes to IsChecked and the two views
        /// raise property changes, and this flag makes OnPropertyChanged ignore them instead of
        /// recursing.
        /// </summary>
        private bool _syncing;

        /// <summary>
        /// Reuses the CheckBox style key, so this subclass picks up the standard check box theme.
        /// </summary>
        protected override System.Type StyleKeyOverride => typeof(CheckBox);

        public bool Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool? CheckState
        {
            get => GetValue(CheckStateProperty);
            set => SetValue(CheckStateProperty, value);
        }

        public bool ThreeState
        {
            get => GetValue(ThreeStateProperty);
            set => SetValue(ThreeStateProperty, value);
        }

        public PeldevioCheckbox()
        {
            RefreshVisualState();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (_syncing)
            {
                return;
            }

            if (change.Property == ValueProperty
                || change.Property == CheckStateProperty
                || change.Property == ThreeStateProperty
                || change.Property == IsCheckedProperty)
            {
                RefreshVisualState(change.Property);
            }
        }

        private void RefreshVisualState(AvaloniaProperty? sourceProperty = null)
        {
            _syncing = true;
            try
            {
                IsThreeState = ThreeState;

                // Only the view matching the mode may set IsChecked. A CheckState set in two-state
                // mode is overwritten below from IsChecked, so CheckState null while checked snaps
                // back to true. A user click arrives as IsCheckedProperty, matches no branch and
                // is only copied outward.
                if (sourceProperty == ValueProperty && !ThreeState)
                {
                    IsChecked = Value;
                }
                else if (sourceProperty == CheckStateProperty && ThreeState)
                {
                    IsChecked = CheckState;
                }
                else if (sourceProperty == ThreeStateProperty)
                {
                    // Switching modes reloads IsChecked from the view that drives the new mode.
                    IsChecked = ThreeState ? CheckState : Value;
                }

                if (ThreeState)
                {
                    var actualCheckState = IsChecked;
                    if (CheckState != actualCheckState)
                    {
                        // SetCurrentValue changes the value without replacing a binding on the
                        // property, so two-way bindings stay attached and receive the update.
                        SetCurrentValue(CheckStateProperty, actualCheckState);
                    }

                    // In three-state mode the indeterminate null maps to Value false.
                    var actualValue = actualCheckState == true;
                    if (Value != actualValue)
                    {
                        SetCurrentValue(ValueProperty, actualValue);
                    }
                }
                else
                {
                    var actualValue = IsChecked == true;
                    if (Value != actualValue)
                    {
                        SetCurrentValue(ValueProperty, actualValue);
                    }

                    if (CheckState != IsChecked)
                    {
                        SetCurrentValue(CheckStateProperty, IsChecked);
                    }
                }
            }
            finally
            {
                // Resets the flag even if a write throws, so later changes are not ignored.
                _syncing = false;
            }
        }
    }
}
