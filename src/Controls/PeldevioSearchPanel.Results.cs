/*
 * Holds the results side of a search panel: it declares styled properties and bubbling clear
 * events, and keeps the templated parts' text and visibility in step with those properties. Every
 * state-bearing property change is routed by static class handlers into UpdatePseudoClasses,
 * UpdateStateVisibility or both, and these read the derived HasFilters and ShouldShowEmptyState.
 * Template parts are found in OnApplyTemplate, and each update step skips a part that is null, so
 * calls made before the template exists only touch pseudo-classes. A single disposable tracks the
 * change subscription on ItemsSource; it is replaced on each subscribe and dropped on detach.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace SolleVo.UiKit.Avalonia.Controls
{
    [PseudoClasses(PseudoClassState, PseudoClassLoading, PseudoClassEmpty, PseudoClassError, PseudoClassDisabled)]
    public partial class PeldevioSearchPanel : ContentControl
    {
        /// <summary>
        /// Set whenever HasFilters is true, that is, when the search text contains at least one
        /// non-whitespace character.
        /// </summary>
        public const string PseudoClassState = ":has-filters";
        public const string PseudoClassLoading = ":loading";
        /// <summary>
        /// Mirrors ShouldShowEmptyState, so styles can target a finished search that found nothing.
        /// </summary>
        public const string PseudoClassEmpty = ":empty-state";
        public const string PseudoClassError = ":error";
        public const string PseudoClassDisabled = ":disabled";

        /// <summary>
        /// Raised by ClearSearch and bubbles up to ancestors, so a parent can reset its own query
        /// state.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> ClearRequestedEvent =
            RoutedEvent.Register<PeldevioSearchPanel, RoutedEventArgs>(nameof(ClearRequestedEvent), RoutingStrategies.Bubble);

        /// <summary>
        /// Raised only by ClearFilters, after ClearSearch has already raised ClearRequestedEvent,
        /// so listeners see the two events in that order.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> ClearAllRequestedEvent =
            RoutedEvent.Register<PeldevioSearchPanel, RoutedEventArgs>(nameof(ClearAllRequestedEvent), RoutingStrategies.Bubble);

        public static readonly StyledProperty<string> TitleProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string>(nameof(Title), string.Empty);

        public static readonly StyledProperty<string> DescriptionProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string>(nameof(Description), string.Empty);

        /// <summary>
        /// Forwarded one-way into the search box's placeholder. A non-empty value also enables the
        /// default empty-state message in UpdateEmptyStateContent.
        /// </summary>
        public static readonly StyledProperty<string> PlaceholderProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string>(nameof(Placeholder), PeldevioSearchBox.DefaultPlaceholder);

        public static readonly StyledProperty<object?> HeaderActionsProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, object?>(nameof(HeaderActions));

        public static readonly StyledProperty<object?> QuickCriteriaProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, object?>(nameof(QuickCriteria));

        public static readonly StyledProperty<object?> FooterContentProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, object?>(nameof(FooterContent));

        /// <summary>
        /// The panel never counts these items. Only a source that implements
        /// INotifyCollectionChanged causes refreshes when its contents change, and the displayed
        /// count still comes from ResultCount.
        /// </summary>
        public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, IEnumerable?>(nameof(ItemsSource));

        /// <summary>
        /// Zero is the value that allows the empty state. A value of 1 picks the singular wording
        /// in the default result label.
        /// </summary>
        public static readonly StyledProperty<int> ResultCountProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, int>(nameof(ResultCount));

        public static readonly StyledProperty<string?> ResultLabelProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(ResultLabel));

        public static readonly StyledProperty<string?> EmptyTitleProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(EmptyTitle));

        public static readonly StyledProperty<string?> EmptyMessageProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(EmptyMessage));

        /// <summary>
        /// The default glyph is looked up once, when the type is initialised. If "Search" cannot be
        /// resolved, the default is null and the empty-state icon stays hidden.
        /// </summary>
        public static readonly StyledProperty<string?> EmptyIconProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(EmptyIcon), FluentIconGlyphs.TryResolve("Search", out var searchGlyph) ? searchGlyph : null);

        public static readonly StyledProperty<string?> ErrorMessageProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(ErrorMessage));

        public static readonly StyledProperty<string?> ErrorTitleProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(ErrorTitle));

        public static readonly StyledProperty<bool> IsLoadingProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, bool>(nameof(IsLoading));

        /// <summary>
        /// The default of 0 means no minimum: any non-blank text can reach the empty state, and the
        /// minimum-length message never appears.
        /// </summary>
        public static readonly StyledProperty<int> MinSearchLengthProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, int>(nameof(MinSearchLength), 0);

        public static readonly StyledProperty<string?> MinSearchLengthMessageProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, string?>(nameof(MinSearchLengthMessage));

        /// <summary>
        /// When true, quick criteria stay visible beside the empty state; when false, they are
        /// hidden while the empty state shows.
        /// </summary>
        public static readonly StyledProperty<bool> ShowQuickCriteriaWhenEmptyProperty =
            AvaloniaProperty.Register<PeldevioSearchPanel, bool>(nameof(ShowQuickCriteriaWhenEmpty), true);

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

        public string Placeholder
        {
            get => GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public object? HeaderActions
        {
            get => GetValue(HeaderActionsProperty);
            set => SetValue(HeaderActionsProperty, value);
        }

        public object? QuickCriteria
        {
            get => GetValue(QuickCriteriaProperty);
            set => SetValue(QuickCriteriaProperty, value);
        }

        public object? FooterContent
        {
            get => GetValue(FooterContentProperty);
            set => SetValue(FooterContentProperty, value);
        }

        public IEnumerable? ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int ResultCount
        {
            get => GetValue(ResultCountProperty);
            set => SetValue(ResultCountProperty, value);
        }

        public string? ResultLabel
        {
            get => GetValue(ResultLabelProperty);
            set => SetValue(ResultLabelProperty, value);
        }

        public string? EmptyTitle
        {
            get => GetValue(EmptyTitleProperty);
            set => SetValue(EmptyTitleProperty, value);
        }

        public string? EmptyMessage
        {
            get => GetValue(EmptyMessageProperty);
            set => SetValue(EmptyMessageProperty, value);
        }

        public string? EmptyIcon
        {
            get => GetValue(EmptyIconProperty);
            set => SetValue(EmptyIconProperty, value);
        }

        public string? ErrorMessage
        {
            get => GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public string? ErrorTitle
        {
            get => GetValue(ErrorTitleProperty);
            set => SetValue(ErrorTitleProperty, value);
        }

        public bool IsLoading
        {
            get => GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public int MinSearchLength
        {
            get => GetValue(MinSearchLengthProperty);
            set => SetValue(MinSearchLengthProperty, value);
        }

        public string? MinSearchLengthMessage
        {
            get => GetValue(MinSearchLengthMessageProperty);
            set => SetValue(MinSearchLengthMessageProperty, value);
        }

        public bool ShowQuickCriteriaWhenEmpty
        {
            get => GetValue(ShowQuickCriteriaWhenEmptyProperty);
            set => SetValue(ShowQuickCriteriaWhenEmptyProperty, value);
        }

        /// <summary>There is a search text to filter by.</summary>
        public bool HasFilters => !string.IsNullOrWhiteSpace(SearchText);

        /// <summary>A search long enough to run came back with no results.</summary>
        public bool ShouldShowEmptyState =>
            HasFilters && SearchText!.Length >= MinSearchLength && ResultCount == 0 && !IsLoading && string.IsNullOrEmpty(ErrorMessage);

        /// <summary>
        /// Its Text is bound two-way to SearchText, and UpdateMinLengthMessageVisibility reads that
        /// Text directly.
        /// </summary>
        private PeldevioSearchBox? _searchBox;
        private Border? _contentArea;
        private Border? _emptyState;
        private Border? _errorState;
        private Border? _quickCriteria;
        private Border? _footer;
        private TextBlock? _resultCountLabel;
        private TextBlock? _emptyStateTitle;
        private TextBlock? _emptyStateMessage;
        private TextBlock? _emptyStateIcon;
        private TextBlock? _errorMessageText;
        private TextBlock? _errorTitleText;
        private TextBlock? _titleBlock;
        private TextBlock? _descriptionBlock;
        private TextBlock? _minLengthMessageBlock;
        /// <summary>
        /// Shown only when Title, Description or HeaderActions has content; the check lives in
        /// UpdatePseudoClasses.
        /// </summary>
        private global::Avalonia.Controls.StackPanel? _header;
        /// <summary>
        /// Non-null only while a handler is attached to an INotifyCollectionChanged ItemsSource.
        /// Disposing it removes that handler.
        /// </summary>
        private IDisposable? _itemsCollectionSubscription;

        /// <summary>
        /// Maps each property to the refreshes it affects. Properties that change state (items,
        /// count, loading, search text, error, minimum length) run both updates. Properties that
        /// only hold text for a part run UpdateStateVisibility. Title, Description and
        /// HeaderActions run only UpdatePseudoClasses, because header visibility is computed there.
        /// </summary>
        static PeldevioSearchPanel()
        {
            QuickCriteriaProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            ShowQuickCriteriaWhenEmptyProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            FooterContentProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            ItemsSourceProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) =>
            {
                // Resubscribing first detaches the handler from the previous collection before the
                // new one is watched, so a replaced collection no longer triggers refreshes.
                panel.SubscribeToItemsSource();
                panel.UpdatePseudoClasses();
                panel.UpdateStateVisibility();
            });
            ResultCountProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) =>
            {
                panel.UpdatePseudoClasses();
                panel.UpdateStateVisibility();
            });
            IsLoadingProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) =>
            {
                panel.UpdatePseudoClasses();
                panel.UpdateStateVisibility();
            });
            SearchTextProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) =>
            {
                panel.UpdatePseudoClasses();
                panel.UpdateStateVisibility();
            });
            ErrorMessageProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) =>
            {
                panel.UpdatePseudoClasses();
                panel.UpdateStateVisibility();
            });
            MinSearchLengthProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) =>
            {
                panel.UpdatePseudoClasses();
                panel.UpdateStateVisibility();
            });
            TitleProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdatePseudoClasses());
            DescriptionProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdatePseudoClasses());
            ResultLabelProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            ShowResultCountProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            EmptyTitleProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            EmptyMessageProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            EmptyIconProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            ErrorTitleProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            MinSearchLengthMessageProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdateStateVisibility());
            HeaderActionsProperty.Changed.AddClassHandler<PeldevioSearchPanel>((panel, _) => panel.UpdatePseudoClasses());
        }

        public PeldevioSearchPanel()
        {
            // Template parts are still null at this point, so nothing here touches visuals beyond
            // what RefreshState itself does.
            SubscribeToItemsSource();
            RefreshState();
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            _searchBox = e.NameScope.Find<PeldevioSearchBox>("PART_SearchBox");
            if (_searchBox != null)
            {
                // These handlers are attached to whichever search box the current template
                // supplies. Search runs ExecuteSearch; clear runs the full ClearSearch reset.
                _searchBox.SearchClicked += (_, _) => ExecuteSearch();
                _searchBox.ClearClicked += (_, _) => ClearSearch();
                // The double-bang binding is two-way, so typing in the box updates SearchText, and
                // setting SearchText in code updates the box. The single-bang bindings below flow
                // only from the panel to the box.
                _searchBox[!!PeldevioSearchBox.TextProperty] = this[!!SearchTextProperty];
                _searchBox[!PeldevioSearchBox.PlaceholderTextProperty] = this[!PlaceholderProperty];
                _searchBox[!PeldevioSearchBox.IsSearchingProperty] = this[!IsLoadingProperty];
            }

            _contentArea = e.NameScope.Find<Border>("PART_ContentArea");
            _emptyState = e.NameScope.Find<Border>("PART_EmptyState");
            _errorState = e.NameScope.Find<Border>("PART_ErrorState");
            _quickCriteria = e.NameScope.Find<Border>("PART_QuickCriteria");
            _footer = e.NameScope.Find<Border>("PART_Footer");
            _resultCountLabel = e.NameScope.Find<TextBlock>("PART_ResultCount");
            _emptyStateTitle = e.NameScope.Find<TextBlock>("PART_EmptyStateTitle");
            _emptyStateMessage = e.NameScope.Find<TextBlock>("PART_EmptyStateMessage");
            _emptyStateIcon = e.NameScope.Find<TextBlock>("PART_EmptyStateIcon");
            _errorMessageText = e.NameScope.Find<TextBlock>("PART_ErrorMessage");
            _errorTitleText = e.NameScope.Find<TextBlock>("PART_ErrorTitle");
            _titleBlock = e.NameScope.Find<TextBlock>("PART_Title");
            _descriptionBlock = e.NameScope.Find<TextBlock>("PART_Description");
            _minLengthMessageBlock = e.NameScope.Find<TextBlock>("PART_MinLengthMessage");

            // The button is not kept in a field; its click only routes into ClearFilters.
            var clearAllButton = e.NameScope.Find<Button>("PART_ClearAllButton");
            if (clearAllButton != null)
                clearAllButton.Click += ClearAllButton_Click;

            _header = e.NameScope.Find<global::Avalonia.Controls.StackPanel>("PART_Header");

            // Runs after every part has been located, so values set before the template was
            // applied are pushed into the new parts at once.
            RefreshState();
            UpdatePseudoClasses();
            UpdateStateVisibility();
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            // Detaching dropped the collection subscription, so it is renewed here; this keeps a
            // panel that is removed and re-added reacting to ItemsSource changes.
            base.OnAttachedToVisualTree(e);
            SubscribeToItemsSource();
            UpdateStateVisibility();
            UpdatePseudoClasses();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            // Removing the handler keeps the source collection's event from holding a reference to
            // a panel that is no longer shown.
            UnsubscribeFromItemsSource();
            base.OnDetachedFromVisualTree(e);
        }

        private void SubscribeToItemsSource()
        {
            // Always unsubscribing first keeps at most one subscription alive, even when this runs
            // from the constructor, ItemsSource changes and attach in turn. Sources that don't
            // notify, such as arrays, end up with no subscription.
            UnsubscribeFromItemsSource();

            if (ItemsSource is INotifyCollectionChanged incc)
            {
                incc.CollectionChanged += OnItemsCollectionChanged;
                // Captures the collection itself, so disposal removes the handler from the
                // collection it was added to, even after ItemsSource has moved on.
                _itemsCollectionSubscription = new DelegateDisposable(() => incc.CollectionChanged -= OnItemsCollectionChanged);
            }
        }

        private void UnsubscribeFromItemsSource()
        {
            _itemsCollectionSubscription?.Dispose();
            _itemsCollectionSubscription = null;
        }

        private void OnItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // A content change does not alter ResultCount here. The refresh re-evaluates
            // visibility using whatever count the owner has set.
            UpdateStateVisibility();
            UpdatePseudoClasses();
        }

        private void ClearAllButton_Click(object? sender, RoutedEventArgs e)
        {
            ClearFilters();
        }

        private void UpdatePseudoClasses()
        {
            PseudoClasses.Set(PseudoClassState, HasFilters);
            PseudoClasses.Set(PseudoClassLoading, IsLoading);
            // The length check counts whitespace, but HasFilters ignores it. Example: with
            // MinSearchLength 3, "ab" gives length 2 and no empty state; " ab" has length 3 and
            // qualifies once ResultCount is 0, loading has stopped and ErrorMessage is empty.
            PseudoClasses.Set(PseudoClassEmpty, ShouldShowEmptyState);
            PseudoClasses.Set(PseudoClassError, !string.IsNullOrEmpty(ErrorMessage));
            PseudoClasses.Set(PseudoClassDisabled, !IsEnabled);

            if (_header != null)
                _header.IsVisible = !string.IsNullOrEmpty(Title) || !string.IsNullOrEmpty(Description) || HeaderActions != null;
        }

        private void UpdateStateVisibility()
        {
            // The empty and error states cannot both show, because ShouldShowEmptyState requires
            // an empty ErrorMessage. Text is refreshed only when the state is about to be visible.
            if (_emptyState != null)
            {
                _emptyState.IsVisible = ShouldShowEmptyState;
                if (ShouldShowEmptyState)
                    UpdateEmptyStateContent();
            }

            if (_errorState != null)
            {
                _errorState.IsVisible = !string.IsNullOrEmpty(ErrorMessage);
                if (!string.IsNullOrEmpty(ErrorMessage))
                    UpdateErrorStateContent();
            }

            UpdateResultCountDisplay();
            UpdateQuickCriteriaVisibility();
            UpdateFooterVisibility();
            UpdateMinLengthMessageVisibility();
        }

        private void UpdateEmptyStateContent()
        {
            if (_emptyStateTitle != null)
            {
                // Fallback order: EmptyTitle, then a non-empty Title, then a fixed Spanish
                // default. An EmptyTitle of "" is kept as set, and it hides the title line.
                var title = EmptyTitle ?? (!string.IsNullOrEmpty(Title) ? Title : "Sin resultados");
                _emptyStateTitle.Text = title;
                _emptyStateTitle.IsVisible = !string.IsNullOrEmpty(title);
            }

            if (_emptyStateMessage != null)
            {
                // This state only shows when ResultCount is 0, so in practice the default message
                // depends on whether Placeholder is non-empty. An explicit empty EmptyMessage
                // hides the line.
                var message = EmptyMessage ?? (ResultCount == 0 && !string.IsNullOrEmpty(Placeholder)
                    ? "Intente con otros términos de búsqueda"
                    : null);
                _emptyStateMessage.Text = message;
                _emptyStateMessage.IsVisible = !string.IsNullOrEmpty(message);
            }

            if (_emptyStateIcon != null)
            {
                _emptyStateIcon.Text = EmptyIcon;
                _emptyStateIcon.IsVisible = !string.IsNullOrEmpty(EmptyIcon);
            }
        }

        private void UpdateErrorStateContent()
        {
            if (_errorTitleText != null)
            {
                // A null ErrorTitle falls back to a fixed default, while an empty ErrorTitle hides
                // the title line.
                var title = ErrorTitle ?? "Error al buscar";
                _errorTitleText.Text = title;
                _errorTitleText.IsVisible = !string.IsNullOrEmpty(title);
            }

            if (_errorMessageText != null)
            {
                _errorMessageText.Text = ErrorMessage;
                _errorMessageText.IsVisible = !string.IsNullOrEmpty(ErrorMessage);
            }
        }

        private void UpdateResultCountDisplay()
        {
            if (_resultCountLabel != null)
            {
                // A custom ResultLabel is appended straight after the number with no separator, so
                // it must supply its own leading space. With the default, a count of 1 gives "1
                // resultado encontrado" and a count of 5 gives "5 resultados encontrados".
                var label = ResultLabel ?? $" {(ResultCount == 1 ? "resultado encontrado" : "resultados encontrados")}";
                _resultCountLabel.Text = IsLoading || !ShowResultCount ? null : $"{ResultCount}{label}";
                // Hidden while loading, when ShowResultCount is false, and when there is no
                // non-blank search text.
                _resultCountLabel.IsVisible = !IsLoading && ShowResultCount && HasFilters;
            }
        }

        private void UpdateQuickCriteriaVisibility()
        {
            if (_quickCriteria != null)
            {
                var hasCriteria = QuickCriteria != null;
                // Any error hides the quick criteria. While the empty state shows,
                // ShowQuickCriteriaWhenEmpty decides. In every other case, the criteria show
                // whenever they are set.
                var shouldShow = hasCriteria &&
                    (!ShouldShowEmptyState || ShowQuickCriteriaWhenEmpty) &&
                    string.IsNullOrEmpty(ErrorMessage);

                _quickCriteria.IsVisible = shouldShow;
            }
        }

        private void UpdateFooterVisibility()
        {
            if (_footer != null)
            {
                var hasFooter = FooterContent != null;
                // The footer is hidden during loading even when content is set.
                _footer.IsVisible = hasFooter && !IsLoading;
            }
        }

        private void UpdateMinLengthMessageVisibility()
        {
            if (_minLengthMessageBlock != null)
            {
                // Reads the box's own Text rather than SearchText; if the template has no search
                // box, the query counts as empty and the message stays hidden.
                var query = _searchBox?.Text ?? string.Empty;
                // Example: with MinSearchLength 3, a query of "ab" shows "Mínimo 3 caracteres",
                // while "abc" or an empty box shows nothing. A minimum of 0 never shows the
                // message.
                var shouldShow = MinSearchLength > 0 &&
                    !string.IsNullOrEmpty(query) &&
                    query.Length < MinSearchLength;

                _minLengthMessageBlock.Text = shouldShow
                    ? (MinSearchLengthMessage ?? $"Mínimo {MinSearchLength} caracteres")
                    : null;
                _minLengthMessageBlock.IsVisible = shouldShow;
            }
        }

        /// <summary>
        /// Order matters: the text and error state are reset first, so the property handlers
        /// refresh the visuals before listeners run. Then the routed event, the ClearClicked
        /// handlers and ClearCommand (with a null parameter) fire in turn.
        /// </summary>
        public void ClearSearch()
        {
            if (_searchBox != null)
                _searchBox.Text = string.Empty;
            SearchText = null;
            HasResults = false;
            HasError = false;
            ErrorMessage = null;
            // Run directly so the minimum-length message is checked against the now-empty box
            // text.
            UpdateMinLengthMessageVisibility();
            RaiseEvent(new RoutedEventArgs(ClearRequestedEvent));
            ClearClicked?.Invoke(this, new RoutedEventArgs());
            ClearCommand?.Execute(null);
        }

        /// <summary>
        /// Performs a full ClearSearch, including its events and command, and then additionally
        /// raises ClearAllRequestedEvent.
        /// </summary>
        public void ClearFilters()
        {
            ClearSearch();
            RaiseEvent(new RoutedEventArgs(ClearAllRequestedEvent));
        }

        /// <summary>
        /// Runs the wrapped action on every Dispose call. UnsubscribeFromItemsSource clears its
        /// field right after disposing, so each subscription's removal runs once.
        /// </summary>
        private sealed class DelegateDisposable : IDisposable
        {
            private readonly Action _onDispose;

            public DelegateDisposable(Action onDispose)
            {
                _onDispose = onDispose;
            }

            public void Dispose()
            {
                _onDispose();
            }
        }
    }
}
