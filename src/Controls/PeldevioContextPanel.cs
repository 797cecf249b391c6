using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>A side panel with a title, description, status, header actions, body and footer.</summary>
    public class PeldevioContextPanel : ContentControl
    {
        public static readonly StyledProperty<double> PanelWidthProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, double>(nameof(PanelWidth), 320d);

        public static readonly StyledProperty<string?> TitleProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, string?>(nameof(Title));

        public static readonly StyledProperty<object?> HeaderActionsProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, object?>(nameof(HeaderActions));

        public static readonly StyledProperty<string?> DescriptionProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, string?>(nameof(Description));

        public static readonly StyledProperty<string?> StatusTextProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, string?>(nameof(StatusText));

        public static readonly StyledProperty<object?> FooterContentProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, object?>(nameof(FooterContent));

        public static readonly StyledProperty<PeldevioContextPanelPlacement> PlacementProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, PeldevioContextPanelPlacement>(nameof(Placement), PeldevioContextPanelPlacement.Right);

        public static readonly StyledProperty<PeldevioContextPanelVariant> VariantProperty =
            AvaloniaProperty.Register<PeldevioContextPanel, PeldevioContextPanelVariant>(nameof(Variant), PeldevioContextPanelVariant.Sidebar);

        public double PanelWidth { get => GetValue(PanelWidthProperty); set => SetValue(PanelWidthProperty, value); }
        public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public object? HeaderActions { get => GetValue(HeaderActionsProperty); set => SetValue(HeaderActionsProperty, value); }
        public string? Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
        public string? StatusText { get => GetValue(StatusTextProperty); set => SetValue(StatusTextProperty, value); }
        public object? FooterContent { get => GetValue(FooterContentProperty); set => SetValue(FooterContentProperty, value); }
        public PeldevioContextPanelPlacement Placement { get => GetValue(PlacementProperty); set => SetValue(PlacementProperty, value); }
        public PeldevioContextPanelVariant Variant { get => GetValue(VariantProperty); set => SetValue(VariantProperty, value); }

        public PeldevioContextPanel()
        {
            UpdateClasses();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == TitleProperty || change.Property == DescriptionProperty ||
                change.Property == StatusTextProperty || change.Property == FooterContentProperty ||
                change.Property == PlacementProperty || change.Property == VariantProperty)
            {
                UpdateClasses();
            }
        }

        private void UpdateClasses()
        {
            Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
            Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
            Classes.Set("has-status", !string.IsNullOrWhiteSpace(StatusText));
            Classes.Set("show-footer", FooterContent is not null);
            Classes.Set("placement-left", Placement == PeldevioContextPanelPlacement.Left);
            Classes.Set("placement-right", Placement == PeldevioContextPanelPlacement.Right);
            Classes.Set("variant-overlay", Variant == PeldevioContextPanelVariant.Overlay);
        }
    }
}
