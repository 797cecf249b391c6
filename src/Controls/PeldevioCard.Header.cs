/*
 * Shows or hides a card's header area and its title, subtitle and action parts according to
 * whether Title, Subtitle and HeaderActions hold anything. Template parts are found when the
 * template is applied, and one refresh runs then and on each change of those three properties.
 */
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
        /// <summary>
        /// Each part reference stays null if the template has no part of that name, and the refresh
        /// skips null parts.
        /// </summary>
        private Control? HeaderHost;
        private TextBlock? TitleText;
        private TextBlock? SubtitleText;
        private ContentPresenter? ActionPresenter;

        static PeldevioCard()
        {
            TitleProperty.Changed.AddClassHandler<PeldevioCard>((x, _) => x.RefreshTitleLayoutVisibility());
            SubtitleProperty.Changed.AddClassHandler<PeldevioCard>((x, _) => x.RefreshTitleLayoutVisibility());
            HeaderActionsProperty.Changed.AddClassHandler<PeldevioCard>((x, _) => x.RefreshTitleLayoutVisibility());
        }

        private void RefreshTitleLayoutVisibility()
        {
            var header = HeaderHost;
            // With no header part, nothing is toggled, not even the title, subtitle or actions.
            if (header == null)
            {
                return;
            }

            // Whitespace-only text counts as empty, so a Title of "  " hides PART_Title.
            var hasTitle = !string.IsNullOrWhiteSpace(Title);
            var hasSubtitle = !string.IsNullOrWhiteSpace(Subtitle);
            var hasActions = HeaderActions != null;
            // The header stays visible if any one of the three has content.
            var shouldShow = hasTitle || hasSubtitle || hasActions;

            header.IsVisible = shouldShow;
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

        protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            HeaderHost = e.NameScope.Find<Control>("PART_Header");
            TitleText = e.NameScope.Find<TextBlock>("PART_Title");
            SubtitleText = e.NameScope.Find<TextBlock>("PART_Subtitle");
            ActionPresenter = e.NameScope.Find<ContentPresenter>("PART_HeaderActions");
            // Property changes made before the parts existed did nothing, so the current values
            // are applied here.
            RefreshTitleLayoutVisibility();
        }
    }
}
