/*
 * Shows PeldevioTreeNode items in a TreeView whose item template is built in code. It rebuilds an
 * item's header whenever a display option or one of the node's own properties changes. Styled
 * properties feed three paths: RefreshState sets style classes and reruns the search filter,
 * RebuildContainersInPlace replaces the headers of realized containers, and UpdateLoadingState
 * fills a skeleton overlay taken from the control template. Building a header subscribes the
 * control to that node's PropertyChanged event and records the node in _handledNodes, so check
 * changes can cascade down, cascade up or act radio-like. Search hides nodes through their
 * IsVisible flag and restores the saved flags once the text is blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Control de árbol avanzado para Avalonia.
/// Basado en TreeView con soporte para checkboxes, skeleton loading, búsqueda y propagación de estados.
/// </summary>
public class PeldevioTreeView : TreeView
{
    #region Propiedades StyledProperty

    /// <summary>
    /// Checkboxes appear only when this is true and CheckMode is not None; the same pair also sets
    /// the show-checkboxes class.
    /// </summary>
    public static readonly StyledProperty<bool> ShowCheckboxesProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(ShowCheckboxes));

    /// <summary>
    /// Defaults to true. It also decides whether skeleton rows get a circular icon placeholder.
    /// </summary>
    public static readonly StyledProperty<bool> ShowIconsProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(ShowIcons), true);

    public static readonly StyledProperty<bool> ShowBadgesProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(ShowBadges));

    public static readonly StyledProperty<bool> IsReadOnlyProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(IsReadOnly));

    /// <summary>
    /// Non-blank text hides nodes whose Text does not contain it, ignoring case, unless a
    /// descendant matches.
    /// </summary>
    public static readonly StyledProperty<string?> SearchTextProperty =
        AvaloniaProperty.Register<PeldevioTreeView, string?>(nameof(SearchText));

    /// <summary>
    /// RadioLike makes checking one node uncheck every other node in the tree. Any other value
    /// sends check changes through CheckPropagationMode.
    /// </summary>
    public static readonly StyledProperty<PeldevioTreeCheckMode> CheckModeProperty =
        AvaloniaProperty.Register<PeldevioTreeView, PeldevioTreeCheckMode>(nameof(CheckMode), PeldevioTreeCheckMode.None);

    /// <summary>
    /// Has no effect while CheckMode is RadioLike, because that branch never calls
    /// PropagateCheckState.
    /// </summary>
    public static readonly StyledProperty<PeldevioTreeCheckPropagationMode> CheckPropagationModeProperty =
        AvaloniaProperty.Register<PeldevioTreeView, PeldevioTreeCheckPropagationMode>(
            nameof(CheckPropagationMode), PeldevioTreeCheckPropagationMode.None);

    public static readonly StyledProperty<string> EmptyStateTextProperty =
        AvaloniaProperty.Register<PeldevioTreeView, string>(nameof(EmptyStateText), "No hay elementos");

    public static readonly StyledProperty<bool> IsLoadingProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(IsLoading));

    /// <summary>
    /// Number of placeholder rows; zero or a negative value gives no rows.
    /// </summary>
    public static readonly StyledProperty<int> SkeletonCountProperty =
        AvaloniaProperty.Register<PeldevioTreeView, int>(nameof(SkeletonCount), 8);

    /// <summary>
    /// Clamped to at least 1 when the skeleton is built, so 0 or a negative value behaves like 1.
    /// </summary>
    public static readonly StyledProperty<int> SkeletonMaxDepthProperty =
        AvaloniaProperty.Register<PeldevioTreeView, int>(nameof(SkeletonMaxDepth), 2);

    public static readonly StyledProperty<bool> SkeletonShowExpandersProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(SkeletonShowExpanders), true);

    /// <summary>
    /// The overlay is visible only when both this and IsLoading are true.
    /// </summary>
    public static readonly StyledProperty<bool> ShowLoadingOverlayProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(ShowLoadingOverlay), true);

    /// <summary>
    /// Compact rows show one trimmed line of Text with no code, description, error or loading
    /// lines, and use 6 instead of 8 of vertical padding.
    /// </summary>
    public static readonly StyledProperty<bool> CompactModeProperty =
        AvaloniaProperty.Register<PeldevioTreeView, bool>(nameof(CompactMode));

    /// <summary>
    /// Spacing of each row's outer grid. Changing it rebuilds the realized headers but does not
    /// call RefreshState.
    /// </summary>
    public static readonly StyledProperty<double> ColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioTreeView, double>(nameof(ColumnSpacing), 6d);

    /// <summary>
    /// Spacing between the code text and the main text, used only outside compact mode.
    /// </summary>
    public static readonly StyledProperty<double> TitleColumnSpacingProperty =
        AvaloniaProperty.Register<PeldevioTreeView, double>(nameof(TitleColumnSpacing), 4d);

    #endregion

    #region Propiedades CLR

    public bool ShowCheckboxes
    {
        get => GetValue(ShowCheckboxesProperty);
        set => SetValue(ShowCheckboxesProperty, value);
    }

    public bool ShowIcons
    {
        get => GetValue(ShowIconsProperty);
        set => SetValue(ShowIconsProperty, value);
    }

    public bool ShowBadges
    {
        get => GetValue(ShowBadgesProperty);
        set => SetValue(ShowBadgesProperty, value);
    }

    public bool IsReadOnly
    {
        get => GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public string? SearchText
    {
        get => GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public PeldevioTreeCheckMode CheckMode
    {
        get => GetValue(CheckModeProperty);
        set => SetValue(CheckModeProperty, value);
    }

    public PeldevioTreeCheckPropagationMode CheckPropagationMode
    {
        get => GetValue(CheckPropagationModeProperty);
        set => SetValue(CheckPropagationModeProperty, value);
    }

    public string EmptyStateText
    {
        get => GetValue(EmptyStateTextProperty);
        set => SetValue(EmptyStateTextProperty, value);
    }

    public bool IsLoading
    {
        get => GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public int SkeletonCount
    {
        get => GetValue(SkeletonCountProperty);
        set => SetValue(SkeletonCountProperty, value);
    }

    public int SkeletonMaxDepth
    {
        get => GetValue(SkeletonMaxDepthProperty);
        set => SetValue(SkeletonMaxDepthProperty, value);
    }

    public bool SkeletonShowExpanders
    {
        get => GetValue(SkeletonShowExpandersProperty);
        set => SetValue(SkeletonShowExpandersProperty, value);
    }

    public bool ShowLoadingOverlay
    {
        get => GetValue(ShowLoadingOverlayProperty);
        set => SetValue(ShowLoadingOverlayProperty, value);
    }

    public bool CompactMode
    {
        get => GetValue(CompactModeProperty);
        set => SetValue(CompactModeProperty, value);
    }

    public double ColumnSpacing
    {
        get => GetValue(ColumnSpacingProperty);
        set => SetValue(ColumnSpacingProperty, value);
    }

    public double TitleColumnSpacing
    {
        get => GetValue(TitleColumnSpacingProperty);
        set => SetValue(TitleColumnSpacingProperty, value);
    }

    #endregion

    // Campos privados para el estado interno
    private ScrollViewer? _scrollViewer;
    /// <summary>
    /// Set while EnsureLeftHorizontalOffset writes Offset, because that write raises the
    /// ScrollViewer's own change event and would otherwise call back into the method.
    /// </summary>
    private bool _syncingHorizontalOffset;
    /// <summary>
    /// Template part; stays null until the template is applied or if the template lacks it. The
    /// loading methods return early while it is null.
    /// </summary>
    private Border? _loadingOverlay;
    /// <summary>
    /// Host for skeleton rows. It is cleared and refilled on each rebuild, so rows never pile up.
    /// </summary>
    private Panel? _skeletonContainer;
    private FuncTreeDataTemplate? _defaultTemplate;
    /// <summary>
    /// Each node's IsVisible value from before the current search. It is empty when no search is
    /// active, and a blank search writes these values back and clears it.
    /// </summary>
    private readonly Dictionary<PeldevioTreeNode, bool> _savedVisibility = new();
    /// <summary>
    /// True only inside PropagateCheckState, so the IsChecked writes made by the cascade do not
    /// re-enter OnNodePropertyChanged and start a second cascade.
    /// </summary>
    private bool _isPropagating;
    /// <summary>
    /// Every node whose header has been built. Handlers are removed and re-added through this set
    /// on detach, attach and ItemsSource changes.
    /// </summary>
    private readonly HashSet<PeldevioTreeNode> _handledNodes = new();

    #region Constructor

    public PeldevioTreeView()
    {
        // Style class the theme can select on. The state classes set by RefreshState sit alongside
        // it.
        Classes.Add("peldevio-tree-view");

        // Configura un ItemsPanel virtualizado (mejor rendimiento)
        ItemsPanel = new FuncTemplate<Panel>(() =>
            new VirtualizingStackPanel { Orientation = Orientation.Vertical });

        // Sets the initial state classes from default property values. No search text is set yet,
        // so the filter restores nothing.
        RefreshState();

        // Template cableado al construir (no en el setter de ItemTemplate).
        _defaultTemplate = CreateItemTemplate();
        ItemTemplate = _defaultTemplate;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Plantilla por defecto: construida una sola vez en el constructor y reutilizada.
    /// </summary>
    private FuncTreeDataTemplate CreateItemTemplate()
    {
        // The match function accepts every item, so all items, PeldevioTreeNode or not, go through
        // this template. Its third function supplies the children that make the hierarchy.
        return new FuncTreeDataTemplate(
            // match → acepta cualquier elemento
            _ => true,
            // build → contenido del nodo (el control ya reconstruido tal cual; texto plano si no es un PeldevioTreeNode)
            (node, _) =>
            {
                if (node is not PeldevioTreeNode treeNode)
                    return node as Control ?? new TextBlock { Text = node?.ToString() ?? "(null)" };

                return BuildNodeContent(treeNode);
            },
            // children → enumerar PeldevioTreeNode.Children
            node => node is PeldevioTreeNode treeNode ? treeNode.Children : Array.Empty<object>());
    }

    /// <summary>
    /// Builds a fresh header control tree from the node's current values on each call. It is called
    /// from the template, from RebuildContainersInPlace and from OnNodePropertyChanged. Only the
    /// checkbox state and row visibility are bound; text, icon, weight and foreground are fixed
    /// until the next rebuild.
    /// </summary>
    private Control BuildNodeContent(PeldevioTreeNode node)
    {
        // Limpiar handler anterior y suscribir uno nuevo
        node.PropertyChanged -= OnNodePropertyChanged;
        // Removing before adding keeps exactly one subscription per node, however many times its
        // header is rebuilt.
        node.PropertyChanged += OnNodePropertyChanged;
        // The HashSet ignores a node that is already recorded.
        _handledNodes.Add(node);

        var grid = new Grid
        {
            ColumnSpacing = ColumnSpacing,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        // Column definitions are collected in the same order that colIndex hands out columns, so
        // both must advance together. For example, checkbox, icon, text and badge give
        // "Auto,Auto,*,Auto" with indexes 0 to 3.
        var columns = new List<string>();
        int colIndex = 0;

        // Checkbox
        if (ShowCheckboxes && CheckMode != PeldevioTreeCheckMode.None)
        {
            columns.Add("Auto");
            var checkbox = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // The path resolves against the Border's DataContext, which is the node. TwoWay means
            // a click writes node.IsChecked, which raises PropertyChanged into
            // OnNodePropertyChanged.
            checkbox.Bind(CheckBox.IsCheckedProperty,
                new Binding("IsChecked") { Mode = BindingMode.TwoWay });
            Grid.SetColumn(checkbox, colIndex++);
            grid.Children.Add(checkbox);
        }

        // Icono (glifo de la fuente de iconos Fluent)
        if (ShowIcons && !string.IsNullOrWhiteSpace(node.IconKey))
        {
            // A key that does not resolve adds no column, so the row is laid out as if the node
            // had no icon.
            if (FluentIconGlyphs.TryResolve(node.IconKey, out var fluentGlyph))
            {
                columns.Add("Auto");
                var iconText = new TextBlock
                {
                    Text = fluentGlyph,
                    FontFamily = FluentIconGlyphs.FontFamily,
                    FontSize = 16,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 6, 0)
                };
                // A dynamic resource lets a theme switch recolor the glyph without rebuilding the
                // header.
                iconText.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextSecondary"));
                Grid.SetColumn(iconText, colIndex++);
                grid.Children.Add(iconText);
            }
        }

        // Text
        columns.Add("*");

        if (CompactMode)
        {
            var textBlock = new TextBlock
            {
                Text = PeldevioHelpers.Truncate(node.Text, 500),
                FontSize = 13,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            // The foreground is chosen once from IsEnabled when the header is built.
            if (node.IsEnabled)
                textBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextPrimary"));
            else
                textBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextMuted"));

            Grid.SetColumn(textBlock, colIndex++);
            grid.Children.Add(textBlock);
        }
        else
        {
            var titlePanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                MinWidth = 0
            };

            // Inner grid for an optional code column followed by the main text. titleColumns and
            // titleColIndex must stay in step, just like the outer pair.
            var titleGrid = new Grid
            {
                ColumnSpacing = TitleColumnSpacing,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            var titleColumns = new List<string>();
            int titleColIndex = 0;

            if (!string.IsNullOrWhiteSpace(node.Code))
            {
                titleColumns.Add("Auto");
                var codeTextBlock = new TextBlock
                {
                    Text = PeldevioHelpers.Truncate(node.Code, 100),
                    FontSize = 12,
                    FontWeight = FontWeight.Medium,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                codeTextBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextMuted"));
                Grid.SetColumn(codeTextBlock, titleColIndex++);
                titleGrid.Children.Add(codeTextBlock);
            }

            titleColumns.Add("*");
            // Weight comes from IsSelected at build time, so it follows selection only when the
            // header is rebuilt.
            var mainTextBlock = new TextBlock
            {
                Text = PeldevioHelpers.Truncate(node.Text, 500),
                FontSize = 14,
                FontWeight = node.IsSelected ? FontWeight.SemiBold : FontWeight.Normal,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                MinWidth = 0
            };
            if (node.IsEnabled)
                mainTextBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextPrimary"));
            else
                mainTextBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextMuted"));

            Grid.SetColumn(mainTextBlock, titleColIndex++);
            titleGrid.Children.Add(mainTextBlock);
            // For example, a node with a code gets "Auto,*" and one without gets "*".
            titleGrid.ColumnDefinitions = new ColumnDefinitions(string.Join(",", titleColumns));

            titlePanel.Children.Add(titleGrid);

            // Descripción
            if (!string.IsNullOrWhiteSpace(node.Description))
            {
                var descBlock = new TextBlock
                {
                    Text = PeldevioHelpers.Truncate(node.Description, 500),
                    FontSize = 11,
                    TextWrapping = TextWrapping.Wrap,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                descBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextMuted"));
                titlePanel.Children.Add(descBlock);
            }

            // Mensaje de error
            if (node.HasError && !string.IsNullOrWhiteSpace(node.ErrorMessage))
            {
                var errorBlock = new TextBlock
                {
                    Text = PeldevioHelpers.Truncate(node.ErrorMessage, 500),
                    FontSize = 11,
                    TextWrapping = TextWrapping.Wrap,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                errorBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushDanger"));
                titlePanel.Children.Add(errorBlock);
            }

            // Indicador de carga
            if (node.IsLoading)
            {
                var loadingBlock = new TextBlock
                {
                    Text = "Cargando...",
                    FontSize = 11,
                    FontStyle = FontStyle.Italic
                };
                loadingBlock.Bind(TextBlock.ForegroundProperty,
                    new DynamicResourceExtension("PeldevioBrushTextMuted"));
                titlePanel.Children.Add(loadingBlock);
            }

            // The title panel takes the star column added before the compact/normal branch.
            Grid.SetColumn(titlePanel, colIndex++);
            grid.Children.Add(titlePanel);
        }

        // Badge
        if (ShowBadges && !string.IsNullOrWhiteSpace(node.BadgeText))
        {
            columns.Add("Auto");
            var badge = new PeldevioBadge
            {
                Content = PeldevioHelpers.Truncate(node.BadgeText, 100),
                BadgeSize = PeldevioBadgeSize.Small,
                Appearance = PeldevioBadgeAppearance.Tint,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetColumn(badge, colIndex++);
            grid.Children.Add(badge);
        }

        // For example, hidden checkboxes, a resolved icon and no badge give "Auto,*".
        grid.ColumnDefinitions = new ColumnDefinitions(string.Join(",", columns));

        // Container con padding
        var container = new Border
        {
            DataContext = node, // también cuando se pone como Header ya construido
            Child = grid,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new Thickness(12, CompactMode ? 6 : 8),
            Background = Brushes.Transparent,
            CornerRadius = new CornerRadius(0)
        };
        container.Classes.Add("peldevio-tree-item-content");
        // Ties the row to node.IsVisible, so the search filter hides rows without any rebuild.
        container.Bind(IsVisibleProperty, new Binding("IsVisible"));

        return container;
    }

    /// <summary>
    /// Returns a new PeldevioTreeItem for every item and does not use the recycle key.
    /// </summary>
    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
    {
        return new PeldevioTreeItem();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        // The template can be applied more than once, so the old ScrollViewer is unhooked before
        // the new part is looked up.
        base.OnApplyTemplate(e);

        if (_scrollViewer is not null)
        {
            _scrollViewer.PropertyChanged -= OnScrollViewerPropertyChanged;
        }

        _scrollViewer = e.NameScope.Find<ScrollViewer>("PART_ScrollViewer");
        if (_scrollViewer is not null)
        {
            _scrollViewer.PropertyChanged += OnScrollViewerPropertyChanged;
            // Corrects a horizontal offset that already exists when the template is applied.
            EnsureLeftHorizontalOffset();
        }

        // Buscar el overlay de loading
        _loadingOverlay = e.NameScope.Find<Border>("PART_LoadingOverlay");
        _skeletonContainer = e.NameScope.Find<Panel>("PART_SkeletonContainer");
        // Property changes made before the template existed found null parts and returned early,
        // so the current loading state is applied here.
        UpdateLoadingState();
    }

    // Los nodos suelen vivir más que el control: soltarlos al salir del árbol y al cambiar la fuente.
    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        // Resubscribes every recorded node after re-attachment. Remove-then-add avoids a second
        // subscription for nodes that were never detached.
        base.OnAttachedToVisualTree(e);
        foreach (var node in _handledNodes)
        {
            node.PropertyChanged -= OnNodePropertyChanged;
            node.PropertyChanged += OnNodePropertyChanged;
        }
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        // Handlers are dropped, but the nodes stay in the set so the next attach can resubscribe
        // them.
        base.OnDetachedFromVisualTree(e);
        foreach (var node in _handledNodes)
            node.PropertyChanged -= OnNodePropertyChanged;
    }

    #endregion

    #region Manejo de cambios de propiedad

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        // Runs before base so the old source's nodes lose their handlers and leave the set before
        // anything tied to the new source happens.
        if (change.Property == ItemsSourceProperty)
        {
            foreach (var node in _handledNodes)
                node.PropertyChanged -= OnNodePropertyChanged;
            _handledNodes.Clear();
        }

        base.OnPropertyChanged(change);

        // Every property in this list reruns the search filter as well as the classes, not only
        // SearchText.
        if (change.Property == ShowCheckboxesProperty ||
            change.Property == ShowIconsProperty ||
            change.Property == ShowBadgesProperty ||
            change.Property == SearchTextProperty ||
            change.Property == CheckModeProperty ||
            change.Property == CheckPropagationModeProperty ||
            change.Property == IsReadOnlyProperty ||
            change.Property == IsLoadingProperty ||
            change.Property == CompactModeProperty)
        {
            RefreshState();
        }

        // Reconstruir los contenedores al cambiar propiedades
        if (change.Property == ShowCheckboxesProperty ||
            change.Property == ShowIconsProperty ||
            change.Property == ShowBadgesProperty ||
            change.Property == CheckModeProperty ||
            change.Property == CompactModeProperty ||
            change.Property == ColumnSpacingProperty ||
            change.Property == TitleColumnSpacingProperty)
        {
            RebuildContainersInPlace();
        }

        // Manejar skeleton loading
        if (change.Property == IsLoadingProperty || change.Property == ShowLoadingOverlayProperty)
        {
            UpdateLoadingState();
        }

        // Actualizar skeleton al cambiar propiedades si está cargando
        if (IsLoading)
        {
            if (change.Property == SkeletonCountProperty ||
                change.Property == SkeletonMaxDepthProperty ||
                change.Property == SkeletonShowExpandersProperty ||
                change.Property == ShowIconsProperty)
            {
                RebuildSkeletonVisual();
            }
        }
    }

    #endregion

    #region Métodos internos

    /// <summary>
    /// Reconstruye la UI de cada ítem realizado in-situ (sin remover containers),
    /// conservando el scroll y la posición virtualizada.
    /// </summary>
    private void RebuildContainersInPlace() => RebuildContainersInPlace(this);

    /// <summary>
    /// Walks realized containers depth-first, replacing each header and then recursing into that
    /// container's own items. Each level stops at the first index with no TreeViewItem container.
    /// </summary>
    private void RebuildContainersInPlace(ItemsControl owner)
    {
        if (_defaultTemplate is null)
            return;

        var index = 0;
        while (owner.ContainerFromIndex(index) is TreeViewItem container)
        {
            // Reemplaza el Header con el control reconstruido con las nuevas propiedades
            if (container.DataContext is PeldevioTreeNode treeNode)
                container.Header = BuildNodeContent(treeNode);
            RebuildContainersInPlace(container);
            index++;
        }
    }

    #endregion

    #region Clases de estado

    private void RefreshState()
    {
        // Uses the same condition as the checkbox column in BuildNodeContent, so the class and the
        // column agree.
        Classes.Set("show-checkboxes", ShowCheckboxes && CheckMode != PeldevioTreeCheckMode.None);
        Classes.Set("show-icons", ShowIcons);
        Classes.Set("show-badges", ShowBadges);
        Classes.Set("is-readonly", IsReadOnly);
        Classes.Set("is-searching", !string.IsNullOrWhiteSpace(SearchText));
        Classes.Set("is-loading", IsLoading);
        Classes.Set("is-compact", CompactMode);

        // Aplicar filtro de búsqueda cuando cambia SearchText
        ApplySearchFilter();
    }

    #endregion

    #region Búsqueda

    /// <summary>
    /// Nodos raíz del árbol: el ItemsSource si es una colección de PeldevioTreeNode,
    /// o en su defecto los PeldevioTreeNode de Items.
    /// </summary>
    private static IEnumerable<PeldevioTreeNode> GetRootNodes(IEnumerable? itemsSource, ItemCollection items)
        => itemsSource as IEnumerable<PeldevioTreeNode> ?? items.OfType<PeldevioTreeNode>();

    private void ApplySearchFilter()
    {
        var search = SearchText;
        // Root nodes are materialized once so the save and apply passes walk the same list.
        var roots = GetRootNodes(ItemsSource, Items).ToList();

        if (string.IsNullOrWhiteSpace(search))
        {
            // A blank search writes back every saved flag and empties the map, so the next search
            // takes a fresh snapshot.
            foreach (var kvp in _savedVisibility)
            {
                kvp.Key.IsVisible = kvp.Value;
            }

            _savedVisibility.Clear();
            return;
        }

        // Only the first non-blank text takes a snapshot. Narrowing "ab" to "abc" keeps the
        // pre-search flags instead of saving nodes that "ab" already hid. Nodes added during a
        // search are not in the snapshot and are not restored.
        if (_savedVisibility.Count == 0)
        {
            foreach (var node in roots)
            {
                SaveVisibilityDeep(node);
            }
        }

        foreach (var node in roots)
        {
            ApplySearchToNode(node, search);
        }
    }

    private void SaveVisibilityDeep(PeldevioTreeNode node)
    {
        // TryAdd keeps the first value if a node is reached twice.
        _savedVisibility.TryAdd(node, node.IsVisible);

        foreach (var child in node.Children)
        {
            SaveVisibilityDeep(child);
        }
    }

    /// <summary>
    /// Evaluates children before their parent, so a parent stays visible when any descendant
    /// matches. For example, a root "Docs" with child "Report" and search "rep": the child matches,
    /// so "Docs" stays visible. Null or blank text shows the node and every descendant.
    /// </summary>
    private static bool ApplySearchToNode(PeldevioTreeNode node, string searchText)
    {
        if (string.IsNullOrWhiteSpace(searchText))
        {
            node.IsVisible = true;
            foreach (var child in node.Children)
            {
                ApplySearchToNode(child, null!);
            }

            return true;
        }

        // Only Text is searched, as an ordinal, case-insensitive substring; Code and Description
        // are not.
        var matches = node.Text.Contains(searchText, StringComparison.OrdinalIgnoreCase);
        var anyChildMatches = false;

        // The loop never stops early, so every descendant gets its IsVisible set even after a
        // match is found.
        foreach (var child in node.Children)
        {
            if (ApplySearchToNode(child, searchText))
                anyChildMatches = true;
        }

        node.IsVisible = matches || anyChildMatches;

        return node.IsVisible;
    }

    #endregion

    #region Propagación de checks

    /// <summary>
    /// Handles every subscribed node. IsChecked changes go to the check logic, and most other
    /// property changes rebuild that node's header.
    /// </summary>
    private void OnNodePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Drops every notification, of any property, raised while a propagation cascade is
        // running.
        if (_isPropagating) return;

        if (e.PropertyName == nameof(PeldevioTreeNode.IsChecked))
        {
            if (sender is PeldevioTreeNode node)
            {
                // Any mode but RadioLike goes to PropagateCheckState, which itself returns when
                // CheckPropagationMode is None. In RadioLike only a check clears the others; the
                // unchecks it causes come back here with IsChecked false and do nothing.
                if (CheckMode != PeldevioTreeCheckMode.RadioLike)
                    PropagateCheckState(node);
                else if (node.IsChecked)
                    UncheckOthers(node, GetRootNodes(ItemsSource, Items));
            }
        }
        else if (e.PropertyName != nameof(PeldevioTreeNode.IsVisible) && sender is PeldevioTreeNode changed
            && TreeContainerFromItem(changed) is TreeViewItem container)
        {
            // Text, Description, BadgeText, HasError o IsLoading cambiados tras mostrarse
            container.Header = BuildNodeContent(changed);
        }
    }

    // RadioLike: marcar un nodo desmarca los demás del árbol.
    private static void UncheckOthers(PeldevioTreeNode node, IEnumerable<PeldevioTreeNode> nodes)
    {
        // Walks the whole tree from the roots, depth-first, and clears every checked node except
        // the one just checked.
        foreach (var other in nodes)
        {
            if (other != node && other.IsChecked)
                other.IsChecked = false;
            UncheckOthers(node, other.Children);
        }
    }

    private void PropagateCheckState(PeldevioTreeNode node)
    {
        var mode = CheckPropagationMode;
        if (mode == PeldevioTreeCheckPropagationMode.None) return;

        // The flag is set before any cascading write, and finally resets it even if a setter
        // throws.
        _isPropagating = true;
        try
        {
            // Propagar hacia abajo (parent → children)
            if (mode == PeldevioTreeCheckPropagationMode.ParentToChildren ||
                mode == PeldevioTreeCheckPropagationMode.Bidirectional)
            {
                // Downward propagation runs first, so in Bidirectional mode the ancestors are
                // recomputed after the subtree has taken the node's state.
                SetChildrenChecked(node, node.IsChecked);
            }

            // Propagar hacia arriba (children → parent)
            if (mode == PeldevioTreeCheckPropagationMode.ChildrenToParent ||
                mode == PeldevioTreeCheckPropagationMode.Bidirectional)
            {
                UpdateParentChecked(node);
            }
        }
        finally
        {
            _isPropagating = false;
        }
    }

    /// <summary>
    /// Sets every descendant, not only direct children, to the same value.
    /// </summary>
    private static void SetChildrenChecked(PeldevioTreeNode node, bool isChecked)
    {
        foreach (var child in node.Children)
        {
            child.IsChecked = isChecked;
            SetChildrenChecked(child, isChecked);
        }
    }

    /// <summary>
    /// A parent changes only when its children agree. For example, with child A checked and child B
    /// unchecked, neither test holds and the parent keeps its value. The walk still continues to
    /// the root, so ancestors above an unchanged parent are also rechecked.
    /// </summary>
    private static void UpdateParentChecked(PeldevioTreeNode node)
    {
        var parent = node.Parent;
        if (parent == null) return;

        // Actualizar el padre según el estado de sus hijos
        var allChecked = parent.Children.All(c => c.IsChecked);
        var allUnchecked = parent.Children.All(c => !c.IsChecked);

        if (allChecked)
        {
            parent.IsChecked = true;
        }
        else if (allUnchecked)
        {
            parent.IsChecked = false;
        }

        // Propagar recursivamente hacia arriba
        UpdateParentChecked(parent);
    }

    #endregion

    #region Skeleton Loading

    /// <summary>
    /// Muestra / oculta el overlay de skeleton y construye la representación visual.
    /// </summary>
    private void UpdateLoadingState()
    {
        // Before the template is applied there is nothing to show; OnApplyTemplate calls this
        // again.
        if (_loadingOverlay == null) return;

        bool show = IsLoading && ShowLoadingOverlay;
        _loadingOverlay.IsVisible = show;

        if (show)
        {
            RebuildSkeletonVisual();
        }
        else if (_skeletonContainer != null)
        {
            // Clears stale rows once loading ends or the overlay is turned off.
            _skeletonContainer.Children.Clear();
        }
    }

    /// <summary>
    /// Construye las filas skeleton cuando <see cref="IsLoading"/> está activo.
    /// </summary>
    private void RebuildSkeletonVisual()
    {
        if (_skeletonContainer == null) return;
        _skeletonContainer.Children.Clear();

        // Indent is 20 per level plus 4, so a depth-2 row gets a left margin of 44.
        int maxDepth = Math.Max(1, SkeletonMaxDepth);
        const double indent = 20d;

        // Generar profundidades deterministas (seeded)
        int[] depths = GenerateSkeletonDepths(SkeletonCount, maxDepth);

        for (int i = 0; i < depths.Length; i++)
        {
            int depth = depths[i];
            var columns = new ColumnDefinitions();
            // Columns are added in the same order as the placeholders below, so each col index
            // lands in a defined column.
            if (SkeletonShowExpanders) columns.Add(new ColumnDefinition(GridLength.Auto));
            if (ShowIcons) columns.Add(new ColumnDefinition(GridLength.Auto));
            columns.Add(new ColumnDefinition(GridLength.Star));

            var grid = new Grid
            {
                Height = 32,
                ColumnDefinitions = columns,
                ColumnSpacing = 4,
                Margin = new Thickness(depth * indent + 4, 0, 12, 0)
            };

            int col = 0;
            if (SkeletonShowExpanders)
            {
                var exp = new PeldevioSkeleton { Variant = "rectangle", Width = 12, Height = 12, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetColumn(exp, col++);
                grid.Children.Add(exp);
            }

            if (ShowIcons)
            {
                var icon = new PeldevioSkeleton { Variant = "circle", Width = 16, Height = 16, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetColumn(icon, col++);
                grid.Children.Add(icon);
            }

            var label = new PeldevioSkeleton
            {
                Variant = "line",
                Lines = 1,
                Height = 14,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(label, col++);
            grid.Children.Add(label);

            _skeletonContainer.Children.Add(grid);
        }
    }

    /// <summary>
    /// Genera un array de profundidades deterministas para el skeleton visual:
    /// grupos de un padre seguido de sus hijos.
    /// </summary>
    private static int[] GenerateSkeletonDepths(int count, int maxDepth)
    {
        // Fills the array with a depth-0 parent followed by 1 to 3 children. For example, count 5
        // with a first child count of 2 gives [0, d, d, 0, d], where each d is between 1 and
        // maxDepth.
        if (count <= 0) return Array.Empty<int>();
        var depths = new int[count];

        // A fixed seed gives the same pattern on every rebuild, so the skeleton does not jump
        // between updates.
        var random = new Random(42);
        int idx = 0;

        while (idx < count)
        {
            depths[idx++] = 0; // padre

            // When the parent takes the last slot, no children are generated.
            if (idx >= count) break;

            int childCount = random.Next(1, 4); // 1-3 hijos
            for (int c = 0; c < childCount && idx < count; c++)
            {
                // The upper bound is exclusive, so depths run from 1 to maxDepth; with maxDepth 1
                // every child has depth 1.
                depths[idx++] = random.Next(1, maxDepth + 1);
            }
        }

        return depths;
    }

    #endregion

    #region ScrollViewer

    private void OnScrollViewerPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs change)
    {
        // Offset, extent and viewport changes can each leave a non-zero horizontal offset, so all
        // three trigger the reset.
        if (change.Property == ScrollViewer.OffsetProperty ||
            change.Property == ScrollViewer.ExtentProperty ||
            change.Property == ScrollViewer.ViewportProperty)
        {
            EnsureLeftHorizontalOffset();
        }
    }

    private void EnsureLeftHorizontalOffset()
    {
        // Returns when the content is already at the left edge, which also ends the event loop
        // caused by the write below.
        if (_syncingHorizontalOffset || _scrollViewer is null || _scrollViewer.Offset.X <= 0)
        {
            return;
        }

        _syncingHorizontalOffset = true;
        _scrollViewer.Offset = new Vector(0, _scrollViewer.Offset.Y);
        _syncingHorizontalOffset = false;
    }

    #endregion
}
