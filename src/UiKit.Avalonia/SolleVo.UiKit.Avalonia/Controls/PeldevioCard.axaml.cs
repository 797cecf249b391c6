using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Metadata;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public partial class PeldevioCard : ContentControl
    {
        public static readonly StyledProperty<object?> HeaderActionsProperty =
            AvaloniaProperty.Register<PeldevioCard, object?>(nameof(HeaderActions));

        public static readonly StyledProperty<object?> FooterProperty =
            AvaloniaProperty.Register<PeldevioCard, object?>(nameof(Footer));

        public static readonly StyledProperty<string?> TitleProperty =
            AvaloniaProperty.Register<PeldevioCard, string?>(nameof(Title));

        public static readonly StyledProperty<string?> SubtitleProperty =
            AvaloniaProperty.Register<PeldevioCard, string?>(nameof(Subtitle));

        public object? HeaderActions
        {
            get => GetValue(HeaderActionsProperty);
            set => SetValue(HeaderActionsProperty, value);
        }

        public object? Footer
        {
            get => GetValue(FooterProperty);
            set => SetValue(FooterProperty, value);
        }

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

        static PeldevioCard()
        {
            TitleProperty.Changed.AddClassHandler<PeldevioCard>((x, _) => x.RefreshTitleLayoutVisibility());
            SubtitleProperty.Changed.AddClassHandler<PeldevioCard>((x, _) => x.RefreshTitleLayoutVisibility());
            HeaderActionsProperty.Changed.AddClassHandler<PeldevioCard>((x, _) => x.RefreshTitleLayoutVisibility());
        }

        private void RefreshTitleLayoutVisibility()
        {
            var headerPresenter = TitleVisibleHost;
            if (headerPresenter == null)
            {
                return;
            }

            var hasTitle = !string.IsNullOrWhiteSpace(Title);
            var hasSubtitle = !string.IsNullOrWhiteSpace(Subtitle);
            var hasActions = HeaderActions != null;
            var shouldShow = hasTitle || hasSubtitle || hasActions;

            headerPresenter.IsVisible = shouldShow;
            if (TitleText != null)
            {
                TitleText.IsVisible = hasTitle;
            }
            if (SubtitleText != null)
            {
                SubtitleText.IsVisible = hasSubtitle;
            }
            if (ActionPresenter != null)
            {
                ActionPresenter.IsVisible = hasActions;
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == TitleProperty)
            {
                RefreshTitleLayoutVisibility();
                return;
            }

            if (change.Property == SubtitleProperty)
            {
                RefreshTitleLayoutVisibility();
                return;
            }

            if (change.Property == HeaderActionsProperty)
            {
                RefreshTitleLayoutVisibility();
                return;
            }
        }
    }
}
