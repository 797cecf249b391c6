/*
 * Wraps a borderless TextBox in a framed box with a label row, a helper row, start and end icons,
 * a clear button and an underline indicator, and keeps the styled Value property and the inner
 * text in step. Typing flows from the inner TextBox's change handler through numeric filtering
 * into Value and raises the bubbling TextChanged event. Changes to Value flow back through
 * SyncInputText, whose _syncingFromInput flag stops that write from echoing back. Decimal
 * formatting and text transforms wait for a commit on Enter or focus loss. Most property changes
 * funnel into RefreshVisualState, which sets style classes and child properties and then calls
 * UpdateChrome to pick cached theme brushes by enabled, focus, hover and error state.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Input;

namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>
    /// Boxed text field with optional label, helper text, icons and input transformations.
    /// </summary>
    public class PeldevioTextField : UserControl
    {
        /// <summary>
        /// Two-way by default, so a binding to Value receives typed text without a mode being
        /// stated; the control writes it through SetCurrentValue so the binding stays in place.
        /// </summary>
        public static readonly StyledProperty<string?> ValueProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(Value), defaultBindingMode: global::Avalonia.Data.BindingMode.TwoWay);

        public static readonly StyledProperty<string?> PlaceholderProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(Placeholder));

        public static readonly StyledProperty<string?> StartIconProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(StartIcon));

        public static readonly StyledProperty<string?> EndIconProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(EndIcon));

        /// <summary>
        /// Read through NormalizeType, so any value other than search or code, in any case and with
        /// surrounding spaces, acts as the default type.
        /// </summary>
        public static readonly StyledProperty<string?> TextFieldTypeProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(TextFieldType), defaultValue: "Default");

        public static readonly StyledProperty<string?> LabelProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(Label));

        public static readonly StyledProperty<string?> HelperTextProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(HelperText));

        public static readonly StyledProperty<bool> HasErrorProperty =
            AvaloniaProperty.Register<PeldevioTextField, bool>(nameof(HasError));

        public static readonly StyledProperty<bool> ClearableProperty =
            AvaloniaProperty.Register<PeldevioTextField, bool>(nameof(Clearable));

        public static readonly StyledProperty<bool> PasswordModeProperty =
            AvaloniaProperty.Register<PeldevioTextField, bool>(nameof(PasswordMode));

        /// <summary>
        /// Defaults to false, which makes the frame's border transparent so that only the underline
        /// indicator outlines the field.
        /// </summary>
        public static readonly StyledProperty<bool> ShowBorderLineProperty =
            AvaloniaProperty.Register<PeldevioTextField, bool>(nameof(ShowBorderLine));

        /// <summary>
        /// When false the underline stays one pixel high and muted whatever the focus, and focus no
        /// longer picks the border colour.
        /// </summary>
        public static readonly StyledProperty<bool> ShowFocusIndicatorProperty =
            AvaloniaProperty.Register<PeldevioTextField, bool>(nameof(ShowFocusIndicator), defaultValue: true);

        /// <summary>
        /// Numeric input restriction mode. Accepted values: "None", "Integer", "Decimal".
        /// When "Integer", only digits and leading minus sign are allowed.
        /// When "Decimal", digits and a single decimal point up to DecimalPlaces are allowed.
        /// </summary>
        public static readonly StyledProperty<string?> NumericModeProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(NumericMode), defaultValue: "None");

        /// <summary>
        /// Number of decimal places enforced when NumericMode is "Decimal".
        /// Ignored for other modes.
        /// </summary>
        public static readonly StyledProperty<int> DecimalPlacesProperty =
            AvaloniaProperty.Register<PeldevioTextField, int>(nameof(DecimalPlaces), 0);

        /// <summary>
        /// Text transformation applied to the input value.
        /// Accepted values: "None", "Trim", "SentenceCase", "InitCap", "Lowercase", "Uppercase".
        /// </summary>
        public static readonly StyledProperty<string?> TextTransformProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(TextTransform), defaultValue: "None");

        /// <summary>
        /// Horizontal text alignment of the input.
        /// Accepted values: "Left", "Center", "Right".
        /// </summary>
        public static readonly StyledProperty<string?> TextAlignmentProperty =
            AvaloniaProperty.Register<PeldevioTextField, string?>(nameof(TextAlignment), defaultValue: "Left");

        /// <summary>
        /// Maximum number of characters allowed. 0 means unlimited.
        /// </summary>
        public static readonly StyledProperty<int> MaxLengthProperty =
            AvaloniaProperty.Register<PeldevioTextField, int>(nameof(MaxLength), 0);

        /// <summary>
        /// Raised only for edits that reach the inner TextBox's change handler outside a sync, so a
        /// Value set from code or a binding does not raise it.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> TextChangedEvent =
            RoutedEvent.Register<PeldevioTextField, RoutedEventArgs>(nameof(TextChanged), RoutingStrategies.Bubble);

        /// <summary>
        /// Fallback brushes, used when ResolveBrush finds no theme resource for a key; each call
        /// site pairs a resource key with one of these.
        /// </summary>
        private static readonly IBrush DefaultBackgroundBrush = Brushes.White;
        private static readonly IBrush DefaultBorderBrush = Brushes.LightGray;
        private static readonly IBrush HoverBorderBrush = Brushes.LightGray;
        private static readonly IBrush FocusBorderBrush = Brushes.LightGray;
        private static readonly IBrush DefaultIndicatorBrush = Brushes.Gray;
        private static readonly IBrush HoverIndicatorBrush = Brushes.DimGray;
        private static readonly IBrush FocusIndicatorBrush = Brushes.DodgerBlue;
        private static readonly IBrush DisabledBackgroundBrush = Brushes.WhiteSmoke;
        private static readonly IBrush DisabledBorderBrush = Brushes.Gainsboro;
        private static readonly IBrush DisabledIndicatorBrush = Brushes.LightGray;
        private static readonly IBrush TextBrush = Brushes.Black;
        private static readonly IBrush MutedBrush = Brushes.DimGray;
        private static readonly IBrush DisabledTextBrush = Brushes.DarkGray;

        /// <summary>
        /// _chrome is the framed box around the icons and input; _indicator is the bar inside it
        /// that serves as its bottom edge.
        /// </summary>
        private readonly Border _chrome;
        private readonly Border _indicator;
        private readonly TextBlock _startIconBlock;
        private readonly TextBlock _endIconBlock;
        private readonly TextBox _input;
        private readonly TextBlock _labelTextBlock;
        private readonly TextBlock _helperTextBlock;
        private readonly Button _clearButton;
        /// <summary>
        /// _hasFocus and _isPointerOver are the state that UpdateChrome reads; the focus and
        /// pointer handlers set them before calling it.
        /// </summary>
        private bool _hasFocus;
        /// <summary>
        /// Stays false until the constructor has created every child, so refreshes triggered by
        /// property sets made during construction return early.
        /// </summary>
        private bool _isInitialized;
        private bool _isPointerOver;
        /// <summary>
        /// Set around code-driven writes to _input.Text so the TextChanged handler ignores them,
        /// rather than writing Value back or raising TextChanged.
        /// </summary>
        private bool _syncingFromInput;
        /// <summary>
        /// _hasAppliedVisualState blocks the expansion animation on the first chrome update;
        /// _lastAnimatedFocusState remembers the focus state last drawn, so only a change replays
        /// it.
        /// </summary>
        private bool _hasAppliedVisualState;
        private bool _lastAnimatedFocusState;
        /// <summary>
        /// Remembers whether this control set PasswordChar, so turning PasswordMode off clears only
        /// a value it applied itself.
        /// </summary>
        private bool _passwordModeApplied;
        /// <summary>
        /// Maps resource keys to resolved brushes, including null for keys the theme lacks, so a
        /// miss is not looked up again; it is cleared on theme change and on attach.
        /// </summary>
        private readonly Dictionary<string, IBrush?> _brushCache = new();

        public PeldevioTextField()
        {

            _startIconBlock = CreateIconBlock();
            _endIconBlock = CreateIconBlock();
            // FontSize here copies the control's current size; RefreshVisualState copies it again
            // on each refresh so later changes reach the input.
            _input = new TextBox
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                MinHeight = 0,
                FontSize = FontSize,
                FocusAdorner = null,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlignment = global::Avalonia.Media.TextAlignment.Left
            };
            _input.Classes.Add("peldevio-textfield-input");

            // KeyDown handles Enter as a commit and Ctrl+V as a manual paste.
            _input.KeyDown += OnInputKeyDown;
            ConfigureBrowserContextMenu();

            _labelTextBlock = new TextBlock();
            _labelTextBlock.Classes.Add("peldevio-textfield-label");

            _helperTextBlock = new TextBlock();
            _helperTextBlock.Classes.Add("peldevio-textfield-helper");

            _clearButton = new Button
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Padding = new Thickness(4),
                Cursor = new global::Avalonia.Input.Cursor(StandardCursorType.Hand),
                FocusAdorner = null,
                IsVisible = false,
                Content = new TextBlock { Text = FluentIconGlyphs.TryResolve("Dismiss", out var dismissGlyph) ? dismissGlyph : null, FontFamily = FluentIconGlyphs.FontFamily, VerticalAlignment = VerticalAlignment.Center, FontSize = 13 }
            };
            _clearButton.Classes.Add("peldevio-textfield-clear");
            // Setting Value to null goes through OnPropertyChanged, which empties the input via
            // SyncInputText and hides this button again because Value is then blank.
            _clearButton.Click += (_, _) => SetCurrentValue(ValueProperty, null);

            // Carries user edits into Value: it filters numeric input, rewrites the TextBox when
            // filtering changed it, updates Value if different and raises TextChanged.
            _input.TextChanged += (_, _) =>
            {
                if (_syncingFromInput)
                {
                    return;
                }

                var next = _input.Text ?? string.Empty;
                if (!IsNumericMode("None"))
                {
                    next = FilterNumericInput(next);
                    if (!string.Equals(_input.Text, next, StringComparison.Ordinal))
                    {
                        // The caret stays where it was, clamped to the shorter text; typing a
                        // letter after "12" gives "12a" with caret 3, which filters to "12" with
                        // caret 2.
                        var caret = _input.CaretIndex;
                        // The flag stops the write below from re-entering this handler and running
                        // the filter and Value update a second time.
                        _syncingFromInput = true;
                        _input.Text = next;
                        _input.CaretIndex = Math.Min(caret, next.Length);
                        _syncingFromInput = false;
                    }
                }

                // Comparing first avoids a redundant property change and the refresh it would
                // trigger.
                if (!string.Equals(Value, next, StringComparison.Ordinal))
                {
                    // SetCurrentValue changes the value without replacing a binding or local value
                    // on Value, so a two-way binding keeps receiving updates.
                    SetCurrentValue(ValueProperty, next);
                }

                // Raised for every user edit, even when Value did not change, such as a typed
                // character that filtering removed again.
                RaiseEvent(new RoutedEventArgs(TextChangedEvent));
            };

            _input.GotFocus += (_, _) =>
            {
                _hasFocus = true;
                UpdateChrome();
            };

            // Commit runs before the chrome update, so decimal formatting and text transforms
            // apply once the user leaves the field.
            _input.LostFocus += (_, _) =>
            {
                _hasFocus = false;
                CommitInputValue();
                UpdateChrome();
            };

            // Columns hold the start icon, the input taking the remaining width, the end icon and
            // the clear button; hidden children in the Auto columns take no width.
            var layoutGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,Auto"),
                ColumnSpacing = 8,
                VerticalAlignment = VerticalAlignment.Center
            };

            Grid.SetColumn(_startIconBlock, 0);
            Grid.SetColumn(_input, 1);
            Grid.SetColumn(_endIconBlock, 2);
            Grid.SetColumn(_clearButton, 3);

            layoutGrid.Children.Add(_startIconBlock);
            layoutGrid.Children.Add(_input);
            layoutGrid.Children.Add(_endIconBlock);
            layoutGrid.Children.Add(_clearButton);

            var contentHost = new Border
            {
                Padding = new Thickness(11, 7, 11, 6),
                Background = Brushes.Transparent,
                Child = layoutGrid
            };

            // WASM does not reliably animate layout/render transforms — derive indicator
            // appearance directly from focus state instead.
            var useTransitions = !OperatingSystem.IsBrowser();
            // Both branches start at scale 1; only the non-browser branch attaches a 160 ms ScaleX
            // transition, so in the browser SetIndicatorVisual's scale changes take effect at
            // once.
            ScaleTransform indicatorScale;
            if (useTransitions)
            {
                indicatorScale = new ScaleTransform(1, 1);
                indicatorScale.Transitions = new Transitions
                {
                    new DoubleTransition
                    {
                        Property = ScaleTransform.ScaleXProperty,
                        Duration = TimeSpan.FromMilliseconds(160)
                    }
                };
            }
            else
            {
                indicatorScale = new ScaleTransform(1, 1);
            }

            // Height and background of the underline ease over 110 ms where transitions are
            // enabled; in the browser the collection stays empty.
            var indicatorTransitions = new Transitions();
            if (useTransitions)
            {
                indicatorTransitions.Add(new DoubleTransition
                {
                    Property = HeightProperty,
                    Duration = TimeSpan.FromMilliseconds(110)
                });
                indicatorTransitions.Add(new BrushTransition
                {
                    Property = BackgroundProperty,
                    Duration = TimeSpan.FromMilliseconds(110)
                });
            }

            // The one-pixel bar sits at the bottom of the stack; RenderTransformOrigin at the
            // centre makes a ScaleX change grow or shrink it from the middle outward.
            _indicator = new Border
            {
                Height = 1,
                Background = DefaultIndicatorBrush,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(3, 0, 3, 0),
                RenderTransformOrigin = new RelativePoint(0.5, 0.5, RelativeUnit.Relative),
                RenderTransform = indicatorScale,
                Transitions = indicatorTransitions
            };

            var chromeContent = new StackPanel
            {
                Orientation = Orientation.Vertical
            };
            chromeContent.Children.Add(contentHost);
            chromeContent.Children.Add(_indicator);

            var borderTransitions = new Transitions();
            if (useTransitions)
            {
                borderTransitions.Add(new BrushTransition
                {
                    Property = BorderBrushProperty,
                    Duration = TimeSpan.FromMilliseconds(110)
                });
            }

            // The bottom thickness is 0, so the indicator below the content forms the bottom edge
            // of the frame.
            _chrome = new Border
            {
                Background = DefaultBackgroundBrush,
                BorderBrush = DefaultBorderBrush,
                BorderThickness = new Thickness(1, 1, 1, 0),
                CornerRadius = CornerRadius,
                Child = chromeContent,
                Transitions = borderTransitions
            };

            // Rows hold the label, the framed input and the helper text; the label and helper rows
            // collapse when RefreshVisualState hides those blocks.
            var root = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,Auto,Auto")
            };

            Grid.SetRow(_labelTextBlock, 0);
            Grid.SetRow(_chrome, 1);
            Grid.SetRow(_helperTextBlock, 2);

            root.Children.Add(_labelTextBlock);
            root.Children.Add(_chrome);
            root.Children.Add(_helperTextBlock);
            Content = root;

            // Assigned after the children exist but before _isInitialized is set, so the refresh
            // it triggers returns early and the single RefreshVisualState at the end does the
            // work.
            CornerRadius = new CornerRadius(6);
            PointerEntered += OnPointerEntered;
            PointerExited += OnPointerExited;
            // Cached brushes belong to the previous theme variant, so the cache is emptied before
            // refreshing.
            ActualThemeVariantChanged += (_, _) =>
            {
                _brushCache.Clear();
                RefreshVisualState();
            };
            _isInitialized = true;
            RefreshVisualState();
        }

        public string? Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string? Placeholder
        {
            get => GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public string? StartIcon
        {
            get => GetValue(StartIconProperty);
            set => SetValue(StartIconProperty, value);
        }

        public string? EndIcon
        {
            get => GetValue(EndIconProperty);
            set => SetValue(EndIconProperty, value);
        }

        public string? TextFieldType
        {
            get => GetValue(TextFieldTypeProperty);
            set => SetValue(TextFieldTypeProperty, value);
        }

        public string? Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string? HelperText
        {
            get => GetValue(HelperTextProperty);
            set => SetValue(HelperTextProperty, value);
        }

        public bool HasError
        {
            get => GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        public bool Clearable
        {
            get => GetValue(ClearableProperty);
            set => SetValue(ClearableProperty, value);
        }

        public bool PasswordMode
        {
            get => GetValue(PasswordModeProperty);
            set => SetValue(PasswordModeProperty, value);
        }

        public bool ShowBorderLine
        {
            get => GetValue(ShowBorderLineProperty);
            set => SetValue(ShowBorderLineProperty, value);
        }

        public bool ShowFocusIndicator
        {
            get => GetValue(ShowFocusIndicatorProperty);
            set => SetValue(ShowFocusIndicatorProperty, value);
        }

        public string? NumericMode
        {
            get => GetValue(NumericModeProperty);
            set => SetValue(NumericModeProperty, value);
        }

        public int DecimalPlaces
        {
            get => GetValue(DecimalPlacesProperty);
            // Clamps negatives to 0 only for assignments through this wrapper; the filter itself
            // treats any value of 0 or less as no limit on decimals.
            set => SetValue(DecimalPlacesProperty, Math.Max(0, value));
        }

        public string? TextTransform
        {
            get => GetValue(TextTransformProperty);
            set => SetValue(TextTransformProperty, value);
        }

        public string? TextAlignment
        {
            get => GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        public int MaxLength
        {
            get => GetValue(MaxLengthProperty);
            // Same clamp as DecimalPlaces; 0 means no limit both in InsertText and in the inner
            // TextBox's MaxLength, which receives this value.
            set => SetValue(MaxLengthProperty, Math.Max(0, value));
        }

        public event EventHandler<RoutedEventArgs> TextChanged
        {
            add => AddHandler(TextChangedEvent, value);
            remove => RemoveHandler(TextChangedEvent, value);
        }

        public void FocusInput() => _input.Focus();

        public void SelectAll() => _input.SelectAll();

        /// <summary>
        /// Reads and writes the inner TextBox's caret directly; it is not a styled property and
        /// raises no change notification.
        /// </summary>
        public int CaretIndex
        {
            get => _input.CaretIndex;
            set => _input.CaretIndex = value;
        }

        /// <summary>
        /// Each branch returns after handling its own property; the normalising branches write
        /// Value through SetCurrentValue, which re-enters this method under ValueProperty to sync
        /// the input.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == ValueProperty)
            {
                // A Value change only resyncs the text and the end icon; clear-button visibility
                // is updated inside SyncInputText.
                SyncInputText();
                UpdateEndIconVisibility();
                return;
            }

            // Switching modes re-filters the existing Value, so going to Integer turns "12.5" into
            // "125".
            if (change.Property == NumericModeProperty)
            {
                if (!string.IsNullOrEmpty(Value))
                {
                    var filtered = FilterNumericInput(Value);
                    if (!string.Equals(Value, filtered, StringComparison.Ordinal))
                    {
                        SetCurrentValue(ValueProperty, filtered);
                    }
                }
                RefreshVisualState();
                return;
            }

            if (change.Property == DecimalPlacesProperty)
            {
                // This path formats even when DecimalPlaces is 0, using the format F0, while
                // CommitInputValue formats only above 0; changing DecimalPlaces to 2 with Value
                // "7" gives "7.00".
                if (IsNumericMode("Decimal") && !string.IsNullOrEmpty(Value))
                {
                    var formatted = FormatDecimalValue(Value);
                    if (!string.Equals(Value, formatted, StringComparison.Ordinal))
                    {
                        SetCurrentValue(ValueProperty, formatted);
                    }
                }
                RefreshVisualState();
                return;
            }

            if (change.Property == TextTransformProperty)
            {
                // While focused, the transform waits for the commit on Enter or focus loss, so the
                // text under the caret is not rewritten mid-edit.
                if (!_hasFocus && !string.IsNullOrEmpty(Value))
                {
                    var transformed = ApplyTextTransform(Value);
                    if (!string.Equals(Value, transformed, StringComparison.Ordinal))
                    {
                        SetCurrentValue(ValueProperty, transformed);
                    }
                }
                RefreshVisualState();
                return;
            }

            // These need only a visual refresh; CornerRadius, IsEnabled and FontSize are inherited
            // control properties that RefreshVisualState copies onto the children.
            if (change.Property == PlaceholderProperty
                || change.Property == TextAlignmentProperty
                || change.Property == StartIconProperty
                || change.Property == EndIconProperty
                || change.Property == TextFieldTypeProperty
                || change.Property == CornerRadiusProperty
                || change.Property == IsEnabledProperty
                || change.Property == LabelProperty
                || change.Property == HelperTextProperty
                || change.Property == HasErrorProperty
                || change.Property == ClearableProperty
                || change.Property == PasswordModeProperty
                || change.Property == ShowBorderLineProperty
                || change.Property == ShowFocusIndicatorProperty
                || change.Property == MaxLengthProperty
                || change.Property == FontSizeProperty)
            {
                RefreshVisualState();
            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            _brushCache.Clear(); // the theme's brushes are only found once the field is in a tree
            RefreshVisualState();
        }

        /// <summary>
        /// Recomputes the whole look from current property values rather than applying the one
        /// change: style classes, input settings, icons, label and helper, then clear-button state,
        /// input text and chrome.
        /// </summary>
        private void RefreshVisualState()
        {
            if (!_isInitialized)
            {
                return;
            }

            var normalizedType = NormalizeType(TextFieldType);
            var resolvedStartIcon = ResolveStartIcon(normalizedType);

            // Style classes let theme styles target the field's type and flags; each is set true
            // or false, so stale classes are removed.
            Classes.Set("type-search", normalizedType == "search");
            Classes.Set("type-code", normalizedType == "code");
            Classes.Set("has-start-icon", !string.IsNullOrWhiteSpace(resolvedStartIcon));
            Classes.Set("has-end-icon", !string.IsNullOrWhiteSpace(EndIcon));
            Classes.Set("has-label", !string.IsNullOrWhiteSpace(Label));
            Classes.Set("has-helper", !string.IsNullOrWhiteSpace(HelperText));
            Classes.Set("has-error", HasError);
            Classes.Set("clearable", Clearable);
            Classes.Set("password", PasswordMode);

            // NumericMode and TextTransform are trimmed and compared without regard to case, so "
            // Decimal " sets numeric-decimal.
            var normalizedNumericMode = (NumericMode ?? "None").Trim().ToLowerInvariant();
            Classes.Set("numeric-integer", normalizedNumericMode == "integer");
            Classes.Set("numeric-decimal", normalizedNumericMode == "decimal");

            var normalizedTransform = (TextTransform ?? "None").Trim();
            Classes.Set("transform-trim", string.Equals(normalizedTransform, "trim", StringComparison.OrdinalIgnoreCase));
            Classes.Set("transform-sentencecase", string.Equals(normalizedTransform, "sentencecase", StringComparison.OrdinalIgnoreCase));
            Classes.Set("transform-initcap", string.Equals(normalizedTransform, "initcap", StringComparison.OrdinalIgnoreCase));
            Classes.Set("transform-lowercase", string.Equals(normalizedTransform, "lowercase", StringComparison.OrdinalIgnoreCase));
            Classes.Set("transform-uppercase", string.Equals(normalizedTransform, "uppercase", StringComparison.OrdinalIgnoreCase));
            _chrome.CornerRadius = CornerRadius;
            _input.IsEnabled = IsEnabled;
            _input.PlaceholderText = Placeholder;
            _input.MaxLength = MaxLength;
            _input.FontSize = FontSize;
            ApplyTextAlignment();

            // '*' masks the input; switching back clears the property so the TextBox returns to
            // its default instead of keeping a masking character.
            if (PasswordMode)
            {
                _input.PasswordChar = '*';
                _passwordModeApplied = true;
            }
            else if (_passwordModeApplied)
            {
                _input.ClearValue(TextBox.PasswordCharProperty);
                _passwordModeApplied = false;
            }

            // The text set here may be replaced by ApplyIconStyle with a glyph for the same key.
            _startIconBlock.Text = resolvedStartIcon;
            _startIconBlock.IsVisible = !string.IsNullOrWhiteSpace(resolvedStartIcon);
            ApplyIconStyle(_startIconBlock, resolvedStartIcon);

            _endIconBlock.Text = EndIcon;
            // End icon visibility also depends on Clearable and Value, so it goes through the
            // shared helper that Value changes use.
            UpdateEndIconVisibility();
            ApplyIconStyle(_endIconBlock, EndIcon);

            _labelTextBlock.Text = Label;
            _labelTextBlock.IsVisible = !string.IsNullOrWhiteSpace(Label);

            // With HasError and no helper text a single space is shown, so the helper row stays
            // visible under an error.
            _helperTextBlock.Text = HasError && string.IsNullOrWhiteSpace(HelperText) ? " " : HelperText;
            _helperTextBlock.IsVisible = !string.IsNullOrWhiteSpace(HelperText) || HasError;

            UpdateClearButtonVisibility();
            // SyncInputText runs here too, so the refresh that ends construction loads an existing
            // Value into the input.
            SyncInputText();
            UpdateChrome();
        }

        // Con valor, el botón de borrar ocupa el lugar del icono final.
        private void UpdateEndIconVisibility()
        {
            // With EndIcon "Search", Clearable true and Value "abc" the icon is hidden; with Value
            // empty or whitespace it shows.
            _endIconBlock.IsVisible = !string.IsNullOrWhiteSpace(EndIcon) && (!Clearable || string.IsNullOrWhiteSpace(Value));
        }

        private void UpdateClearButtonVisibility()
        {
            // Returns without effect if the button has not been created yet.
            if (_clearButton is null) return;
            // IsEnabled is required too, so a disabled clearable field with a value shows neither
            // this button nor the end icon.
            _clearButton.IsVisible = Clearable && !string.IsNullOrWhiteSpace(Value) && IsEnabled;
        }

        /// <summary>
        /// Pushes Value into the input; null becomes empty text, and equal text skips the write so
        /// the TextBox is not rewritten.
        /// </summary>
        private void SyncInputText()
        {
            if (!_isInitialized)
            {
                return;
            }

            var nextText = Value ?? string.Empty;
            if (string.Equals(_input.Text, nextText, StringComparison.Ordinal))
            {
                UpdateClearButtonVisibility();
                return;
            }

            // The flag keeps this write from feeding back into Value or raising TextChanged.
            _syncingFromInput = true;
            _input.Text = nextText;
            _syncingFromInput = false;
            UpdateClearButtonVisibility();
        }

        /// <summary>
        /// Picks colours for the frame, underline, input and icons from enabled, focus, hover and
        /// error state; the disabled branch returns early and leaves the animation bookkeeping
        /// untouched.
        /// </summary>
        private void UpdateChrome()
        {
            if (!_isInitialized)
            {
                return;
            }

            // Resolve theme-aware colours once and reuse across all branches
            var textPrimary = ResolveBrush("PeldevioBrushTextPrimary", TextBrush);
            var textSecondary = ResolveBrush("PeldevioBrushTextSecondary", MutedBrush);
            var textMuted = ResolveBrush("PeldevioBrushTextMuted", MutedBrush);
            var textDisabled = ResolveBrush("PeldevioBrushTextDisabled", DisabledTextBrush);

            // The disabled look wins over focus, hover and error, and the indicator never animates
            // here.
            if (!IsEnabled)
            {
                _chrome.Background = ResolveBrush("PeldevioBrushSurfaceMuted", DisabledBackgroundBrush);
                _chrome.BorderBrush = ShowBorderLine ? ResolveBrush("PeldevioBrushDivider", DisabledBorderBrush) : Brushes.Transparent;
                SetIndicatorVisual(ResolveBrush("PeldevioBrushTextDisabled", DisabledIndicatorBrush), 1, false);
                _input.Foreground = textDisabled;
                _input.PlaceholderForeground = textDisabled;
                _startIconBlock.Foreground = textDisabled;
                _endIconBlock.Foreground = textDisabled;
                _startIconBlock.Opacity = 0.6;
                _endIconBlock.Opacity = 0.6;
                return;
            }

            _input.Foreground = textPrimary;
            _input.PlaceholderForeground = textMuted;
            _startIconBlock.Foreground = textSecondary;
            _endIconBlock.Foreground = textSecondary;
            _chrome.Background = ResolveBrush("PeldevioBrushSurface", DefaultBackgroundBrush);
            // Focus outranks hover for the border, but only while ShowFocusIndicator is on; focus
            // and hover use the same theme key with different fallbacks.
            _chrome.BorderBrush = ShowBorderLine
                ? (_hasFocus && ShowFocusIndicator
                    ? ResolveBrush("PeldevioBrushBorderNeutralHover", FocusBorderBrush)
                    : _isPointerOver
                        ? ResolveBrush("PeldevioBrushBorderNeutralHover", HoverBorderBrush)
                        : ResolveBrush("PeldevioBrushBorderNeutral", DefaultBorderBrush))
                : Brushes.Transparent;

            IBrush? indicatorBrush;
            double indicatorHeight;
            bool animateExpansion;
            if (!ShowFocusIndicator)
            {
                indicatorBrush = ResolveBrush("PeldevioBrushTextMuted", DefaultIndicatorBrush);
                indicatorHeight = 1;
                animateExpansion = false;
            }
            else
            {
                // Focused with the indicator on gives the focus-ring brush at height 2; hover
                // alone gives the secondary text brush at height 1.
                indicatorBrush = _hasFocus
                    ? ResolveBrush("PeldevioBrushFocusRing", FocusIndicatorBrush)
                    : _isPointerOver
                        ? ResolveBrush("PeldevioBrushTextSecondary", HoverIndicatorBrush)
                        : ResolveBrush("PeldevioBrushTextMuted", DefaultIndicatorBrush);
                indicatorHeight = _hasFocus ? 2 : 1;
                // Animation needs one earlier chrome update and a focus change since the last
                // drawn state, so both gaining and losing focus replay it.
                animateExpansion = _hasAppliedVisualState && _lastAnimatedFocusState != _hasFocus;
            }

            // HasError replaces the brush but keeps the height, so a field with an error still
            // thickens its line on focus.
            SetIndicatorVisual(HasError ? ResolveBrush("PeldevioBrushDanger", Brushes.Red) : indicatorBrush, indicatorHeight, animateExpansion);
            // Stored as false while the indicator is off, so turning it on while focused counts as
            // a change and animates.
            _lastAnimatedFocusState = _hasFocus && ShowFocusIndicator;
            _hasAppliedVisualState = true;

            // Restores full opacity after the disabled branch dimmed the icons to 0.6.
            _startIconBlock.Opacity = 1;
            _endIconBlock.Opacity = 1;
        }

        /// <summary>
        /// Applies brush and height; when the render transform is a ScaleTransform and animation is
        /// requested, ScaleX drops to 0 first and then returns to 1.
        /// </summary>
        private void SetIndicatorVisual(IBrush? brush, double height, bool animateExpansion)
        {
            // Collapsing ScaleX before restoring it lets the ScaleX transition replay the expansion.
            if (_indicator.RenderTransform is not ScaleTransform scale)
            {
                // Without a ScaleTransform the brush and height are set directly and no expansion
                // runs.
                _indicator.Background = brush;
                _indicator.Height = height;
                return;
            }

            if (animateExpansion)
            {
                scale.ScaleX = 0;
            }

            _indicator.Background = brush;
            _indicator.Height = height;
            scale.ScaleX = 1;
        }

        private void OnInputKeyDown(object? sender, KeyEventArgs e)
        {
            // Enter commits formatting and transforms without leaving the field and is marked
            // handled so the TextBox does not also process it.
            if (e.Key == Key.Enter)
            {
                CommitInputValue();
                e.Handled = true;
                return;
            }

            // Marked handled before the paste starts, so the TextBox's own paste does not also
            // insert the text; the task is not awaited and its failures are caught inside it.
            if (ShouldHandlePaste(e))
            {
                e.Handled = true;
                _ = PasteFromClipboardAsync();
            }
        }

        private void ConfigureBrowserContextMenu()
        {
            // Only in the browser is the input's context menu replaced by one with a single paste
            // item, which routes through the same clipboard path as Ctrl+V.
            if (!OperatingSystem.IsBrowser()) return;
            var pasteItem = new MenuItem { Header = "Pegar" };
            pasteItem.Click += async (_, _) => await PasteFromClipboardAsync();
            _input.ContextMenu = new ContextMenu { ItemsSource = new[] { pasteItem } };
        }

        /// <summary>
        /// Reads clipboard text through the top level this control belongs to; with no top level,
        /// no clipboard or empty text nothing changes, and any exception is swallowed.
        /// </summary>
        private async Task PasteFromClipboardAsync()
        {
            try
            {
                var topLevel = TopLevel.GetTopLevel(this);
                var clipboard = topLevel?.Clipboard;
                if (clipboard is null) return;

                var text = await clipboard.TryGetTextAsync();
                if (!string.IsNullOrEmpty(text))
                {
                    InsertText(text);
                }
            }
            catch
            {
                // Clipboard API not accessible or unavailable
            }
        }

        private static bool ShouldHandlePaste(KeyEventArgs e)
        {
            // Matches V with Control among the modifiers, so Ctrl+Shift+V also counts.
            return e.Key == Key.V && e.KeyModifiers.HasFlag(KeyModifiers.Control);
        }

        /// <summary>
        /// Replaces the current selection with the text, honouring MaxLength and numeric filtering,
        /// then puts the caret after the insertion.
        /// </summary>
        private void InsertText(string text)
        {
            var current = _input.Text ?? string.Empty;
            // Selection ends can arrive in either order and are clamped to the text length before
            // slicing.
            var selStart = Math.Clamp(Math.Min(_input.SelectionStart, _input.SelectionEnd), 0, current.Length);
            var selEnd = Math.Clamp(Math.Max(_input.SelectionStart, _input.SelectionEnd), 0, current.Length);

            if (MaxLength > 0)
            {
                // Counts the room left once the selection is removed: MaxLength 10 with 8
                // characters and 2 selected gives 10 - 6 = 4, so a pasted "abcdef" becomes "abcd".
                var remaining = MaxLength - (current.Length - (selEnd - selStart));
                if (remaining <= 0) return;
                text = text[..Math.Min(text.Length, remaining)];
            }

            var next = current[..selStart] + text + current[selEnd..];
            // Filtering runs on the whole joined text and can shorten it, which is why the caret
            // below is clamped.
            if (!IsNumericMode("None"))
            {
                next = FilterNumericInput(next);
            }

            // Written without the sync flag, so the TextChanged handler runs, filters again,
            // updates Value and raises TextChanged.
            _input.Text = next;
            // The caret goes after the inserted text; pasting "ab" at index 1 of "xy" gives "xaby"
            // with the caret at 3.
            _input.CaretIndex = Math.Clamp(selStart + text.Length, 0, next.Length);
            _input.SelectionStart = _input.CaretIndex;
            _input.SelectionEnd = _input.CaretIndex;
        }

        /// <summary>
        /// An explicit StartIcon wins; otherwise the search and code types get a built-in icon key,
        /// and the default type gets none.
        /// </summary>
        private string? ResolveStartIcon(string normalizedType)
        {
            if (!string.IsNullOrWhiteSpace(StartIcon))
            {
                return StartIcon;
            }

            return normalizedType switch
            {
                "search" => "Search",
                "code" => "DocumentPdf",
                _ => null
            };
        }

        /// <summary>
        /// Trims and lowercases, mapping null and unknown values to "default".
        /// </summary>
        private static string NormalizeType(string? value) => value?.Trim().ToLowerInvariant() switch
        {
            "search" => "search",
            "code" => "code",
            _ => "default"
        };

        /// <summary>
        /// Icon blocks start hidden; RefreshVisualState shows them when a key is present.
        /// </summary>
        private static TextBlock CreateIconBlock() => new()
        {
            IsVisible = false,
            FontSize = 13,
            FontWeight = FontWeight.SemiBold,
            VerticalAlignment = VerticalAlignment.Center
        };

        /// <summary>
        /// A cached null still yields this call's fallback, because the cache stores the lookup
        /// result rather than the fallback, so one key can fall back differently per call site, as
        /// the muted text key does.
        /// </summary>
        private IBrush? ResolveBrush(string resourceKey, IBrush? fallback)
        {
            if (_brushCache.TryGetValue(resourceKey, out var cached))
                return cached ?? fallback;

            var result = ResolveBrushCore(resourceKey);
            _brushCache[resourceKey] = result;
            return result ?? fallback;
        }

        /// <summary>
        /// Looks the key up for the current theme variant from this control outward; a Color
        /// resource is wrapped in a new brush, and any other type counts as missing.
        /// </summary>
        private IBrush? ResolveBrushCore(string resourceKey)
        {
            if (this.TryFindResource(resourceKey, ActualThemeVariant, out var resource))
            {
                return resource switch
                {
                    IBrush brush => brush,
                    Color color => new SolidColorBrush(color),
                    _ => null
                };
            }

            return null;
        }

        /// <summary>
        /// When FluentIconGlyphs.TryResolve succeeds, the glyph is shown in its font at normal
        /// weight; otherwise the key itself is shown as text, semibold.
        /// </summary>
        private static void ApplyIconStyle(TextBlock block, string? iconKey)
        {
            if (SolleVo.UiKit.Avalonia.Controls.FluentIconGlyphs.TryResolve(iconKey, out var glyph))
            {
                block.Text = glyph;
                block.FontFamily = SolleVo.UiKit.Avalonia.Controls.FluentIconGlyphs.FontFamily;
                block.FontWeight = FontWeight.Normal;
            }
            else
            {
                block.Text = iconKey;
                // ClearValue rather than assigning a font, so text shown after a glyph goes back
                // to the inherited or styled family.
                block.ClearValue(TextBlock.FontFamilyProperty);
                block.FontWeight = FontWeight.SemiBold;
            }
        }

        /// <summary>
        /// Runs on Enter and on focus loss: decimal formatting when places are set, then the text
        /// transform, writing Value only when the result differs.
        /// </summary>
        private void CommitInputValue()
        {
            var text = _input.Text ?? string.Empty;
            // With DecimalPlaces 2, "3.5" commits as "3.50" and "7" as "7.00"; text that does not
            // parse, such as "-", is kept unchanged.
            if (IsNumericMode("Decimal") && DecimalPlaces > 0)
            {
                text = FormatDecimalValue(text);
            }

            // The transform runs after decimal formatting, on the formatted text.
            text = ApplyTextTransform(text);

            if (!string.Equals(Value, text, StringComparison.Ordinal))
            {
                SetCurrentValue(ValueProperty, text);
            }
        }

        /// <summary>
        /// Keeps only characters valid for the numeric mode; Integer keeps digits and a minus only
        /// as the first character, so "-12a3-4" becomes "-1234" and "a-5" becomes "5".
        /// </summary>
        private string FilterNumericInput(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var mode = (NumericMode ?? "None").Trim().ToLowerInvariant();
            if (mode == "none")
            {
                return text;
            }

            if (mode == "integer")
            {
                var sb = new System.Text.StringBuilder(text.Length);
                for (var i = 0; i < text.Length; i++)
                {
                    var c = text[i];
                    if (char.IsDigit(c))
                    {
                        sb.Append(c);
                    }
                    else if (c == '-' && i == 0 && sb.Length == 0)
                    {
                        sb.Append(c);
                    }
                }

                return sb.ToString();
            }

            // Decimal mode
            var maxDecimals = DecimalPlaces > 0 ? DecimalPlaces : int.MaxValue;
            var result = new System.Text.StringBuilder(text.Length);
            var seenDecimal = false;
            var decimalCount = 0;

            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (char.IsDigit(c))
                {
                    if (seenDecimal)
                    {
                        if (decimalCount < maxDecimals)
                        {
                            result.Append(c);
                            decimalCount++;
                        }
                    }
                    else
                    {
                        result.Append(c);
                    }
                }
                else if ((c == '.' || c == ',') && !seenDecimal)
                {
                    // The first '.' or ',' becomes '.' and later separators are dropped; with
                    // DecimalPlaces 2, "1,234.567" becomes "1.23".
                    seenDecimal = true;
                    result.Append('.');
                    continue;
                }
                else if (c == '-' && i == 0 && result.Length == 0)
                {
                    // A minus survives only as the very first character of the text.
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        private void ApplyTextAlignment()
        {
            // Parsed case-insensitively against the TextAlignment enum, so "center" works; a null
            // or unparsable value leaves the current alignment.
            if (Enum.TryParse<global::Avalonia.Media.TextAlignment>(TextAlignment, ignoreCase: true, out var alignment))
            {
                _input.TextAlignment = alignment;
            }
        }

        /// <summary>
        /// Applies the TextTransform mode; the case changes use the current culture's rules.
        /// </summary>
        private string ApplyTextTransform(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var mode = (TextTransform ?? "None").Trim().ToLowerInvariant();
            switch (mode)
            {
                case "trim":
                    return text.Trim();
                // For example "hELLO World" becomes "Hello world".
                case "sentencecase":
                    if (text.Length == 0)
                    {
                        return text;
                    }

                    return char.ToUpper(text[0]) + text[1..].ToLower();
                case "initcap":
                    // Splitting drops empty entries, so runs of spaces collapse: "  hello   WORLD
                    // " becomes "Hello World".
                    var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    for (var i = 0; i < words.Length; i++)
                    {
                        // Each entry is non-empty after RemoveEmptyEntries, so indexing its first
                        // character is valid.
                        words[i] = char.ToUpper(words[i][0]) + words[i][1..].ToLower();
                    }

                    return string.Join(' ', words);
                case "lowercase":
                    return text.ToLower();
                case "uppercase":
                    return text.ToUpper();
                default:
                    return text;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so the '.' written by the filter is the decimal
        /// point, and formats to exactly DecimalPlaces digits; outside Decimal mode or on a parse
        /// failure the text is returned as is.
        /// </summary>
        private string FormatDecimalValue(string text)
        {
            if (string.IsNullOrEmpty(text) || !IsNumericMode("Decimal"))
            {
                return text;
            }

            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var d))
            {
                return d.ToString($"F{DecimalPlaces}", CultureInfo.InvariantCulture);
            }

            return text;
        }

        /// <summary>
        /// Trimmed, case-insensitive comparison; a null NumericMode counts as "None".
        /// </summary>
        private bool IsNumericMode(string mode)
        {
            return string.Equals((NumericMode ?? "None").Trim(), mode, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hover only changes chrome colours, so only UpdateChrome runs.
        /// </summary>
        private void OnPointerEntered(object? sender, PointerEventArgs e)
        {
            _isPointerOver = true;
            UpdateChrome();
        }

        private void OnPointerExited(object? sender, PointerEventArgs e)
        {
            _isPointerOver = false;
            UpdateChrome();
        }
    }
}
