/*
 * Builds a content container that exposes its title, subtitle, footer, header actions and variant
 * only as style classes, leaving layout to a theme or template. The constructor and every change
 * of the six card properties run RefreshState, which recomputes all classes and the cursor
 * together. When IsClickable is set, a completed left-button press inside the card raises Click.
 * This does not happen when the press came from within a button, text box or combo box placed in
 * the card.
 */
using System;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.VisualTree;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public partial class PeldevioCard : ContentControl
    {
        public static readonly StyledProperty<string?> TitleProperty =
            AvaloniaProperty.Register<PeldevioCard, string?>(nameof(Title));

        public static readonly StyledProperty<string?> SubtitleProperty =
            AvaloniaProperty.Register<PeldevioCard, string?>(nameof(Subtitle));

        public static readonly StyledProperty<object?> FooterProperty =
            AvaloniaProperty.Register<PeldevioCard, object?>(nameof(Footer));

        /// <summary>
        /// Default is Elevated. NormalizeVariant trims and lowercases, so " Outlined " maps to
        /// outlined and anything unknown or null maps to elevated.
        /// </summary>
        public static readonly StyledProperty<string> VariantProperty =
            AvaloniaProperty.Register<PeldevioCard, string>(nameof(Variant), "Elevated");

        public static readonly StyledProperty<object?> HeaderActionsProperty =
            AvaloniaProperty.Register<PeldevioCard, object?>(nameof(HeaderActions));

        public static readonly StyledProperty<bool> IsClickableProperty =
            AvaloniaProperty.Register<PeldevioCard, bool>(nameof(IsClickable));

        public string? Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string? Subtitle
        {
            get => GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
        }

        public object? Footer
        {
            get => GetValue(FooterProperty);
            set => SetValue(FooterProperty, value);
        }

        public string Variant
        {
            get => GetValue(VariantProperty);
            set => SetValue(VariantProperty, value);
        }

        public object? HeaderActions
        {
            get => GetValue(HeaderActionsProperty);
            set => SetValue(HeaderActionsProperty, value);
        }

        public bool IsClickable
        {
            get => GetValue(IsClickableProperty);
            set => SetValue(IsClickableProperty, value);
        }

        /// <summary>
        /// Raised only from OnPointerReleased after its checks pass; the sender is the card and the
        /// arguments are EventArgs.Empty.
        /// </summary>
        public event EventHandler? Click;

        public PeldevioCard()
        {
            RefreshState();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == TitleProperty
                || change.Property == SubtitleProperty
                || change.Property == FooterProperty
                || change.Property == VariantProperty
                || change.Property == HeaderActionsProperty
                || change.Property == IsClickableProperty)
            {
                RefreshState();
            }
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            base.OnPointerReleased(e);

            // All four conditions must pass. The card must be clickable and the press must have
            // started with the left button. The release point must lie inside the card's own size,
            // measured from its top-left. The source must sit outside nested input controls.
            // Releasing after dragging off the card therefore does not click.
            if (!IsClickable || e.InitialPressMouseButton != MouseButton.Left
                || !new Rect(Bounds.Size).Contains(e.GetPosition(this)) || IsInteractiveChild(e.Source))
            {
                return;
            }

            Click?.Invoke(this, EventArgs.Empty);
            // Marking the event handled keeps parent elements from acting on the same release.
            e.Handled = true;
        }

        private void RefreshState()
        {
            var normalizedVariant = NormalizeVariant(Variant);
            Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
            Classes.Set("has-subtitle", !string.IsNullOrWhiteSpace(Subtitle));
            // Footer and header actions count as present for any non-null object, even an empty
            // string, while title and subtitle need non-blank text.
            Classes.Set("has-footer", Footer is not null);
            Classes.Set("has-header-actions", HeaderActions is not null);
            Classes.Set("variant-elevated", normalizedVariant == "elevated");
            Classes.Set("variant-outlined", normalizedVariant == "outlined");
            Classes.Set("variant-flat", normalizedVariant == "flat");
            Classes.Set("is-clickable", IsClickable);
            // Non-clickable cards clear their local cursor rather than setting an arrow.
            Cursor = IsClickable ? new Cursor(StandardCursorType.Hand) : null;
        }

        private static string NormalizeVariant(string? value)
        {
            return value?.Trim().ToLowerInvariant() switch
            {
                "outlined" => "outlined",
                "flat" => "flat",
                _ => "elevated",
            };
        }

        /// <summary>
        /// Walks the visual ancestors of the element that received the release. A hit anywhere
        /// under a Button, TextBox or ComboBox counts as interactive, so using those controls does
        /// not also click the card.
        /// </summary>
        private static bool IsInteractiveChild(object? source)
        {
            return source is Control control && (
                control.FindAncestorOfType<Button>() is not null ||
                control.FindAncestorOfType<TextBox>() is not null ||
                control.FindAncestorOfType<ComboBox>() is not null);
        }
    }
}
