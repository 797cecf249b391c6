/*
 * An items control for a favorites list that turns its title, description, header and empty-state
 * settings, and whether it has any items, into style classes, so its template can show or hide
 * parts by selector. The styled properties hold the values. The constructor and every watched
 * property change both run RefreshState, which recomputes all five classes together rather than
 * only the one that changed.
 */
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioNavigationFavorites : ItemsControl
{
      public string Title
      {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
      }

      public string Description
      {
            get => GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
      }

      public string EmptyText
      {
            get => GetValue(EmptyTextProperty);
            set => SetValue(EmptyTextProperty, value);
      }

      public object HeaderActions
      {
            get => GetValue(HeaderActionsProperty);
            set => SetValue(HeaderActionsProperty, value);
      }

      public bool ShowHeader
      {
            get => GetValue(ShowHeaderProperty);
            set => SetValue(ShowHeaderProperty, value);
      }

      public bool ShowEmptyState
      {
            get => GetValue(ShowEmptyStateProperty);
            set => SetValue(ShowEmptyStateProperty, value);
      }

      public static readonly StyledProperty<string> TitleProperty =
          AvaloniaProperty.Register<PeldevioNavigationFavorites, string>(nameof(Title), "Favoritos");

      public static readonly StyledProperty<string> DescriptionProperty =
          AvaloniaProperty.Register<PeldevioNavigationFavorites, string>(nameof(Description));

      public static readonly StyledProperty<string> EmptyTextProperty =
          AvaloniaProperty.Register<PeldevioNavigationFavorites, string>(nameof(EmptyText), "No hay favoritos configurados.");

      public static readonly StyledProperty<object?> HeaderActionsProperty =
          AvaloniaProperty.Register<PeldevioNavigationFavorites, object?>(nameof(HeaderActions));

      public static readonly StyledProperty<bool> ShowHeaderProperty =
          AvaloniaProperty.Register<PeldevioNavigationFavorites, bool>(nameof(ShowHeader), true);

      public static readonly StyledProperty<bool> ShowEmptyStateProperty =
          AvaloniaProperty.Register<PeldevioNavigationFavorites, bool>(nameof(ShowEmptyState), true);

      /// <summary>
      /// Classes are set once here because no property-changed callback fires for registered
      /// defaults. Without this call, show-header and show-empty-state would be missing until those
      /// properties were set, even though both default to true.
      /// </summary>
      public PeldevioNavigationFavorites()
      {
            RefreshState();
      }

      protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
      {
            base.OnPropertyChanged(change);

            // ItemCount is matched by name rather than by property identity; adding or removing
            // items raises it, which keeps has-items current. EmptyText and HeaderActions are not
            // listed because no class depends on them.
            if (change.Property == TitleProperty ||
                change.Property == DescriptionProperty ||
                change.Property == ShowHeaderProperty ||
                change.Property == ShowEmptyStateProperty ||
                change.Property.Name == nameof(ItemCount))
            {
                  RefreshState();
            }
      }

      private void RefreshState()
      {
            // Whitespace-only text counts as absent, so a Title of "  " clears has-title.
            Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
            Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
            Classes.Set("show-header", ShowHeader);
            Classes.Set("show-empty-state", ShowEmptyState);
            Classes.Set("has-items", ItemCount > 0);
      }
}
