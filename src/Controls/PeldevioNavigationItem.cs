/*
 * A button that renders one navigation entry, building its visual content in code and mirroring
 * its state into style classes. A change to any of the thirteen styled properties runs
 * RefreshState and then RefreshVisual, so the whole content tree and tooltip are rebuilt rather
 * than patched. In compact mode only an icon is shown and the text moves into a tooltip. Otherwise
 * a three-column grid holds the icon, a text stack with optional badge, description and secondary
 * line, and a chevron for expandable entries. Icons go through CreateGlyphBlock, which falls back
 * to the first character of the text.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioNavigationItem : Button
{
      public string Text
      {
            get => GetValue(TextProperty);
            set => SetValue(TextProperty, value);
      }

      public string Description
      {
            get => GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
      }

      public string IconKey
      {
            get => GetValue(IconKeyProperty);
            set => SetValue(IconKeyProperty, value);
      }

      public string BadgeText
      {
            get => GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
      }

      public string SecondaryText
      {
            get => GetValue(SecondaryTextProperty);
            set => SetValue(SecondaryTextProperty, value);
      }

      public int Level
      {
            get => GetValue(LevelProperty);
            set => SetValue(LevelProperty, value);
      }

      public bool IsSelected
      {
            get => GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
      }

      public bool IsCompact
      {
            get => GetValue(IsCompactProperty);
            set => SetValue(IsCompactProperty, value);
      }

      public bool HasChildren
      {
            get => GetValue(HasChildrenProperty);
            set => SetValue(HasChildrenProperty, value);
      }

      public bool IsExpanded
      {
            get => GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
      }

      public bool ShowChevron
      {
            get => GetValue(ShowChevronProperty);
            set => SetValue(ShowChevronProperty, value);
      }

      public bool IsFavorite
      {
            get => GetValue(IsFavoriteProperty);
            set => SetValue(IsFavoriteProperty, value);
      }

      public bool IsRecent
      {
            get => GetValue(IsRecentProperty);
            set => SetValue(IsRecentProperty, value);
      }

      public static readonly StyledProperty<string> TextProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, string>(nameof(Text));

      public static readonly StyledProperty<string> DescriptionProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, string>(nameof(Description));

      public static readonly StyledProperty<string> IconKeyProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, string>(nameof(IconKey));

      public static readonly StyledProperty<string> BadgeTextProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, string>(nameof(BadgeText));

      public static readonly StyledProperty<string> SecondaryTextProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, string>(nameof(SecondaryText));

      public static readonly StyledProperty<int> LevelProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, int>(nameof(Level));

      public static readonly StyledProperty<bool> IsSelectedProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(IsSelected));

      public static readonly StyledProperty<bool> IsCompactProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(IsCompact));

      public static readonly StyledProperty<bool> HasChildrenProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(HasChildren));

      public static readonly StyledProperty<bool> IsExpandedProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(IsExpanded));

      public static readonly StyledProperty<bool> ShowChevronProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(ShowChevron), true);

      public static readonly StyledProperty<bool> IsFavoriteProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(IsFavorite));

      public static readonly StyledProperty<bool> IsRecentProperty =
          AvaloniaProperty.Register<PeldevioNavigationItem, bool>(nameof(IsRecent));

      /// <summary>
      /// Both passes run once here because defaults raise no change notification. This gives a new
      /// item its level-root class and an initial content grid whose title falls back to
      /// "Navigation".
      /// </summary>
      public PeldevioNavigationItem()
      {
            RefreshState();
            RefreshVisual();
      }

      protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
      {
            base.OnPropertyChanged(change);

            if (change.Property == TextProperty ||
                change.Property == DescriptionProperty ||
                change.Property == IconKeyProperty ||
                change.Property == BadgeTextProperty ||
                change.Property == SecondaryTextProperty ||
                change.Property == LevelProperty ||
                change.Property == IsSelectedProperty ||
                change.Property == IsCompactProperty ||
                change.Property == HasChildrenProperty ||
                change.Property == IsExpandedProperty ||
                change.Property == ShowChevronProperty ||
                change.Property == IsFavoriteProperty ||
                change.Property == IsRecentProperty)
            {
                  // Content is replaced on each of these changes, so any content set from outside
                  // is overwritten the next time one of them changes.
                  RefreshState();
                  RefreshVisual();
            }
      }

      private void RefreshState()
      {
            // Whitespace-only strings count as absent for the description, badge and secondary
            // classes, matching the checks BuildContent uses to decide whether to add those
            // elements.
            Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
            Classes.Set("has-badge", !string.IsNullOrWhiteSpace(BadgeText));
            Classes.Set("has-secondary", !string.IsNullOrWhiteSpace(SecondaryText));
            Classes.Set("is-selected", IsSelected);
            Classes.Set("is-compact", IsCompact);
            Classes.Set("has-children", HasChildren);
            Classes.Set("is-expanded", IsExpanded);
            // show-chevron needs both flags. ShowChevron defaults to true, but an item without
            // children never gets the class, which matches BuildContent's rule for adding the
            // chevron.
            Classes.Set("show-chevron", ShowChevron && HasChildren);
            Classes.Set("is-favorite", IsFavorite);
            Classes.Set("is-recent", IsRecent);
            // Level maps to three bands: 0 or negative is root, 1 is child, and 2 or more (for
            // example 3) is grandchild. Exactly one of the three classes is set for any value.
            Classes.Set("level-root", Level <= 0);
            Classes.Set("level-child", Level == 1);
            Classes.Set("level-grandchild", Level >= 2);
      }

      private void RefreshVisual()
      {
            Content = BuildContent();
            // The tooltip exists only in compact mode; passing null in the full layout clears a
            // tooltip left from an earlier compact state.
            ToolTip.SetTip(this, IsCompact ? BuildCompactToolTip() : null);
      }

      /// <summary>
      /// Returns Text with the badge, or failing that the secondary text, appended. For example,
      /// Text "Inbox" with BadgeText "3" gives "Inbox — 3", and with neither badge nor secondary
      /// text just "Inbox". When Text is blank, Description is returned as is, and it may itself be
      /// null or blank.
      /// </summary>
      private string BuildCompactToolTip()
      {
            if (string.IsNullOrWhiteSpace(Text))
                  return Description;

            var extra = string.IsNullOrWhiteSpace(BadgeText) ? SecondaryText : BadgeText;
            return string.IsNullOrWhiteSpace(extra) ? Text : $"{Text} — {extra}";
      }

      private object BuildContent()
      {
            // The compact view is a fixed 24 by 24 box with a 16-point glyph. Badge, description
            // and chevron are not shown here, and only the tooltip carries the text.
            if (IsCompact)
            {
                  return new Border
                  {
                        Width = 24,
                        Height = 24,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Child = CreateGlyphBlock(IconKey, 16, Text)
                  };
            }

            // Indentation grows by 12 per level, and negative levels are clamped to 0; for
            // example, Level 2 gives a left margin of 24.
            var grid = new Grid
            {
                  ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                  ColumnSpacing = 10,
                  Margin = new Thickness(Math.Max(0, Level) * 12, 0, 0, 0)
            };

            var iconHost = new Border
            {
                  Width = 28,
                  Height = 28,
                  CornerRadius = new CornerRadius(8),
                  VerticalAlignment = VerticalAlignment.Top,
                  Child = CreateGlyphBlock(IconKey, 14, Text)
            };
            // is-selected is set on the icon host and the title as well as on the item, so styles
            // can target those children directly.
            iconHost.Classes.Add("peldevio-navigation-item-icon");
            iconHost.Classes.Set("is-selected", IsSelected);
            Grid.SetColumn(iconHost, 0);
            grid.Children.Add(iconHost);

            var contentStack = new StackPanel
            {
                  Orientation = Orientation.Vertical,
                  Spacing = 2,
                  VerticalAlignment = VerticalAlignment.Center
            };

            var titleGrid = new Grid
            {
                  ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                  ColumnSpacing = 8
            };

            var title = new TextBlock
            {
                  Text = Text ?? "Navigation",
                  FontSize = 13,
                  FontWeight = IsSelected ? FontWeight.SemiBold : FontWeight.Medium,
                  VerticalAlignment = VerticalAlignment.Center,
                  TextTrimming = TextTrimming.CharacterEllipsis
            };
            title.Classes.Add("peldevio-navigation-item-title");
            title.Classes.Set("is-selected", IsSelected);
            titleGrid.Children.Add(title);

            // The badge sits in the title row's Auto column, so when space runs short it is the
            // title, in the star column, that gets trimmed.
            if (!string.IsNullOrWhiteSpace(BadgeText))
            {
                  var badge = new PeldevioBadge
                  {
                        Content = BadgeText,
                        BadgeSize = PeldevioBadgeSize.Small,
                        Appearance = PeldevioBadgeAppearance.Tint,
                        VerticalAlignment = VerticalAlignment.Center
                  };
                  Grid.SetColumn(badge, 1);
                  titleGrid.Children.Add(badge);
            }

            contentStack.Children.Add(titleGrid);

            // The description wraps rather than trimming, so a long description makes the item
            // taller instead of being cut off.
            if (!string.IsNullOrWhiteSpace(Description))
            {
                  var descriptionText = new TextBlock
                  {
                        Text = Description,
                        FontSize = 11,
                        TextWrapping = TextWrapping.Wrap
                  };
                  descriptionText.Classes.Add("peldevio-navigation-item-description");
                  contentStack.Children.Add(descriptionText);
            }

            if (!string.IsNullOrWhiteSpace(SecondaryText))
            {
                  var secondary = new TextBlock
                  {
                        Text = SecondaryText,
                        FontSize = 10
                  };
                  secondary.Classes.Add("peldevio-navigation-item-secondary");
                  contentStack.Children.Add(secondary);
            }

            Grid.SetColumn(contentStack, 1);
            grid.Children.Add(contentStack);

            // The chevron points down when expanded and right when collapsed. It passes no
            // fallback text, so if its key does not resolve, the key itself is shown.
            if (ShowChevron && HasChildren)
            {
                  var chevron = CreateGlyphBlock(IsExpanded ? "chevrondown" : "chevronright", 12, null);
                  chevron.Classes.Add("peldevio-navigation-item-chevron");
                  chevron.VerticalAlignment = VerticalAlignment.Center;
                  Grid.SetColumn(chevron, 2);
                  grid.Children.Add(chevron);
            }

            return grid;
      }

      /// <summary>
      /// Chooses the text and font for an icon. A blank key is replaced by the first character of
      /// fallbackText, or by a bullet when that is null or empty; for example, IconKey null with
      /// Text "Settings" tries "S". If FluentIconGlyphs resolves the key, its glyph is shown in
      /// FluentIconGlyphs.FontFamily; otherwise the key itself is shown in the default font.
      /// </summary>
      private static TextBlock CreateGlyphBlock(string? iconKey, double fontSize, string? fallbackText)
      {
            var resolvedIconKey = iconKey;
            if (string.IsNullOrWhiteSpace(resolvedIconKey))
                  resolvedIconKey = fallbackText?.Length > 0 ? fallbackText[..1] : "•";

            var glyph = FluentIconGlyphs.TryResolve(resolvedIconKey, out var glyphText) ? glyphText! : resolvedIconKey;

            return new TextBlock
            {
                  Text = glyph,
                  FontFamily = FluentIconGlyphs.TryResolve(resolvedIconKey, out _) ? FluentIconGlyphs.FontFamily : FontFamily.Default,
                  FontSize = fontSize,
                  HorizontalAlignment = HorizontalAlignment.Center,
                  VerticalAlignment = VerticalAlignment.Center,
                  TextAlignment = TextAlignment.Center
            };
      }
}
