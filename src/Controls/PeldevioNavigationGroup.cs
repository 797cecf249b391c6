/*
 * A collapsible, headered group of navigation entries that turns its header, description,
 * expansion, count and item state into style classes for its template. The caller supplies the
 * count text through ItemCountText; it is not computed from the items. The constructor and each
 * watched property change call RefreshState, which rewrites all eight classes in one pass.
 */
using Avalonia;
using Avalonia.Controls.Primitives;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioNavigationGroup : HeaderedItemsControl
{
      public string Description
      {
            get => GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
      }

      public object HeaderActions
      {
            get => GetValue(HeaderActionsProperty);
            set => SetValue(HeaderActionsProperty, value);
      }

      public bool IsExpanded
      {
            get => GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
      }

      public bool ShowHeader
      {
            get => GetValue(ShowHeaderProperty);
            set => SetValue(ShowHeaderProperty, value);
      }

      public bool ShowCount
      {
            get => GetValue(ShowCountProperty);
            set => SetValue(ShowCountProperty, value);
      }

      public string ItemCountText
      {
            get => GetValue(ItemCountTextProperty);
            set => SetValue(ItemCountTextProperty, value);
      }

      public static readonly StyledProperty<string> DescriptionProperty =
          AvaloniaProperty.Register<PeldevioNavigationGroup, string>(nameof(Description));

      public static readonly StyledProperty<object?> HeaderActionsProperty =
          AvaloniaProperty.Register<PeldevioNavigationGroup, object?>(nameof(HeaderActions));

      public static readonly StyledProperty<bool> IsExpandedProperty =
      AvaloniaProperty.Register<PeldevioNavigationGroup, bool>(nameof(IsExpanded), true);

      public static readonly StyledProperty<bool> ShowHeaderProperty =
          AvaloniaProperty.Register<PeldevioNavigationGroup, bool>(nameof(ShowHeader), true);

      public static readonly StyledProperty<bool> ShowCountProperty =
          AvaloniaProperty.Register<PeldevioNavigationGroup, bool>(nameof(ShowCount));

      public static readonly StyledProperty<string> ItemCountTextProperty =
          AvaloniaProperty.Register<PeldevioNavigationGroup, string>(nameof(ItemCountText));

      /// <summary>
      /// Applies classes for the defaults up front, since no change notification is raised for
      /// them. Because IsExpanded and ShowHeader default to true, is-expanded and show-header are
      /// present from the start.
      /// </summary>
      public PeldevioNavigationGroup()
      {
            RefreshState();
      }

      protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
      {
            base.OnPropertyChanged(change);

            // HeaderProperty comes from HeaderedItemsControl; watching it keeps has-header in step
            // when a header is assigned or cleared.
            if (change.Property == HeaderProperty ||
                change.Property == DescriptionProperty ||
                change.Property == IsExpandedProperty ||
                change.Property == ShowHeaderProperty ||
                change.Property == ShowCountProperty ||
                change.Property == ItemCountTextProperty ||
                change.Property.Name == nameof(ItemCount))
            {
                  RefreshState();
            }
      }

      private void RefreshState()
      {
            // Any non-null header counts, including an empty string, unlike the whitespace checks
            // used for Description and ItemCountText.
            Classes.Set("has-header", Header is not null);
            Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
            // Both is-expanded and is-collapsed are written, always as opposites, so styles can
            // select either state without a negation.
            Classes.Set("is-expanded", IsExpanded);
            Classes.Set("is-collapsed", !IsExpanded);
            Classes.Set("show-header", ShowHeader);
            Classes.Set("show-count", ShowCount);
            // has-count depends only on the text, so ShowCount true with an empty ItemCountText
            // gives show-count without has-count.
            Classes.Set("has-count", !string.IsNullOrWhiteSpace(ItemCountText));
            Classes.Set("has-items", ItemCount > 0);
      }
}
