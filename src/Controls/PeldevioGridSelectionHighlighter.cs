/*
 * Tracks the grid cell the user last clicked or focused and repaints the grid around it. The
 * active cell gets a stronger tint and a full border, the rest of its row and column get a lighter
 * tint, and the matching column header and row header take accent colors. Attach hooks pointer,
 * focus, row-loading and layout events on one grid at a time. Each handler updates the shared
 * active row index and column, then calls Refresh, which walks every visible row, cell and column
 * header. Highlighting shows only while keyboard focus is inside the grid.
 */
using System;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.VisualTree;
using System.Linq;

namespace SolleVo.UiKit.Avalonia.Controls;

internal sealed class PeldevioGridSelectionHighlighter
{
    private readonly global::Avalonia.AvaloniaObject _resourceHost;
    /// <summary>
    /// These delegates are re-read on every repaint, so changes to the settings show on the next
    /// Refresh without reattaching.
    /// </summary>
    private readonly Func<bool> _isHighlightEnabled;
    private readonly Func<IBrush?> _highlightBrush;
    private readonly Func<bool> _showRowNumbers;
    private readonly Func<IBrush?> _headerBackgroundBrush;
    private DataGrid? _grid;
    /// <summary>
    /// A value of -1 means there is no active cell. Checks use &gt;= 0 rather than comparing with a
    /// specific row.
    /// </summary>
    private int _activeRowIndex = -1;
    private DataGridColumn? _activeColumn;

    public PeldevioGridSelectionHighlighter(
        global::Avalonia.AvaloniaObject resourceHost,
        Func<bool> isHighlightEnabled,
        Func<IBrush?> highlightBrush,
        Func<bool> showRowNumbers,
        Func<IBrush?> headerBackgroundBrush)
    {
        _resourceHost = resourceHost;
        _isHighlightEnabled = isHighlightEnabled;
        _highlightBrush = highlightBrush;
        _showRowNumbers = showRowNumbers;
        _headerBackgroundBrush = headerBackgroundBrush;
    }

    public void Attach(DataGrid grid)
    {
        // Reattaching the same grid only repaints, so the handlers are never registered twice.
        if (ReferenceEquals(_grid, grid))
        {
            Refresh();
            return;
        }

        // The previous grid is unhooked first, so it stops calling into this instance and its
        // stale selection is dropped.
        Detach();

        _grid = grid;
        // With tunnel routing and handledEventsToo, the press is still seen when the grid or a
        // cell marks it handled.
        _grid.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel, handledEventsToo: true);
        _grid.AddHandler(InputElement.GotFocusEvent, OnGotFocus, RoutingStrategies.Bubble, handledEventsToo: true);
        _grid.AddHandler(InputElement.LostFocusEvent, OnLostFocus, RoutingStrategies.Bubble, handledEventsToo: true);
        _grid.LoadingRow += OnGridLoadingRow;
        _grid.LayoutUpdated += OnGridLayoutUpdated;
        Refresh();
    }

    public void Detach()
    {
        if (_grid is null)
        {
            return;
        }

        _grid.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
        _grid.RemoveHandler(InputElement.GotFocusEvent, OnGotFocus);
        _grid.RemoveHandler(InputElement.LostFocusEvent, OnLostFocus);
        _grid.LoadingRow -= OnGridLoadingRow;
        _grid.LayoutUpdated -= OnGridLayoutUpdated;
        _grid = null;
        _activeRowIndex = -1;
        _activeColumn = null;
    }

    public void Refresh()
    {
        if (_grid is null)
        {
            return;
        }

        // All four conditions must hold. A set active cell still shows nothing once focus has left
        // the grid.
        var highlightEnabled = _isHighlightEnabled() && _activeRowIndex >= 0 && _activeColumn is not null && _grid.IsKeyboardFocusWithin;
        var accentBrush = _highlightBrush() ?? PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioBrushAccent", Brushes.DodgerBlue);
        // For a solid accent brush, the same color is reused at opacity 0.10 for the row, 0.18 for
        // the cell and 0.14 for the headers. A non-solid accent is returned unchanged, so all four
        // brushes would be identical.
        var rowBrush = CreateOpacityBrush(accentBrush, 0.10);
        var cellBrush = CreateOpacityBrush(accentBrush, 0.18);
        var headerActiveBrush = CreateOpacityBrush(accentBrush, 0.14);
        var headerForegroundBrush = CreateOpacityBrush(accentBrush, 1.0);
        var defaultHeaderBackground = _headerBackgroundBrush() ?? PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioRibbonBackground", Brushes.Gainsboro);
        var defaultHeaderForeground = PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioBrushTextHeading", Brushes.Black);
        var verticalGridLinesEnabled = _grid.GridLinesVisibility is DataGridGridLinesVisibility.Vertical or DataGridGridLinesVisibility.All;

        foreach (var row in _grid.GetVisualDescendants().OfType<DataGridRow>())
        {
            var cells = PeldevioGridVisualSettings.GetOrderedCells(row);

            for (var index = 0; index < cells.Count; index++)
            {
                var cell = cells[index];
                var column = PeldevioGridVisualSettings.GetColumn(cell);
                var isActiveRowCell = row.Index == _activeRowIndex;
                var isInActiveColumn = Equals(column, _activeColumn);
                // Un solo valor por pasada: Refresh corre en cada LayoutUpdated y alternar el grosor relanzaría el layout.
                var isActiveCell = highlightEnabled && isActiveRowCell && isInActiveColumn;
                cell.BorderBrush = isActiveCell ? headerForegroundBrush : _grid.VerticalGridLinesBrush;
                // Non-active cells get only a right border, and only between cells. With three
                // cells, indices 0 and 1 get thickness 1 and index 2 gets 0.
                cell.BorderThickness = isActiveCell ? new Thickness(1) : new Thickness(
                    0,
                    0,
                    verticalGridLinesEnabled && index < cells.Count - 1 ? 1 : 0,
                    0);

                if (!highlightEnabled)
                {
                    // When highlighting is off, the local value is cleared rather than set to
                    // transparent, so styled backgrounds apply again.
                    cell.ClearValue(TemplatedControl.BackgroundProperty);
                    continue;
                }

                var rowOrColumnActive = isActiveRowCell || isInActiveColumn;

                // Example with active row 2: the active column's cell in row 2 gets cellBrush.
                // Other cells in row 2 and the active column's cells in other rows get rowBrush.
                // Every remaining cell is set transparent.
                cell.Background = isActiveRowCell && isInActiveColumn
                    ? cellBrush
                    : rowOrColumnActive
                        ? rowBrush
                        : Brushes.Transparent;
            }

            ApplyRowHeader(row, row.Index == _activeRowIndex && highlightEnabled, headerActiveBrush, headerForegroundBrush, defaultHeaderBackground, defaultHeaderForeground);
        }

        // Headers are ordered by column display index. Headers whose column cannot be resolved
        // sort last via int.MaxValue.
        var headers = _grid.GetVisualDescendants()
            .OfType<DataGridColumnHeader>()
            .OrderBy(header => PeldevioGridVisualSettings.GetOrCacheHeaderColumn(header)?.DisplayIndex ?? int.MaxValue)
            .ToList();

        foreach (var header in headers)
        {
            if (highlightEnabled && Equals(PeldevioGridVisualSettings.GetOrCacheHeaderColumn(header), _activeColumn))
            {
                header.Background = headerActiveBrush;
                header.Foreground = headerForegroundBrush;
            }
            else
            {
                header.Background = defaultHeaderBackground;
                header.Foreground = defaultHeaderForeground;
            }
        }

        // Column header borders are reapplied after the header colors, using the same grid-line
        // brush and vertical-line setting as the cells.
        PeldevioGridVisualSettings.ApplyColumnHeaderBorders(_grid, _grid.VerticalGridLinesBrush, verticalGridLinesEnabled);
    }

    /// <summary>
    /// A newly realized row gets its row header painted at once, using the same brush choices
    /// Refresh makes, instead of waiting for the next layout pass.
    /// </summary>
    private void OnGridLoadingRow(object? sender, DataGridRowEventArgs e)
    {
        ApplyRowHeader(
            e.Row,
            _grid?.IsKeyboardFocusWithin == true && e.Row.Index == _activeRowIndex && _isHighlightEnabled(),
            CreateOpacityBrush(_highlightBrush() ?? PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioBrushAccent", Brushes.DodgerBlue), 0.14),
            CreateOpacityBrush(_highlightBrush() ?? PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioBrushAccent", Brushes.DodgerBlue), 1.0),
            _headerBackgroundBrush() ?? PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioRibbonBackground", Brushes.Gainsboro),
            PeldevioGridVisualSettings.ResolveBrush(_resourceHost, "PeldevioBrushTextHeading", Brushes.Black));
    }

    private void OnGridLayoutUpdated(object? sender, EventArgs e)
    {
        // Las filas recicladas al desplazar cambian de índice: con celda activa hay que repintarlas.
        if (_showRowNumbers() || _activeRowIndex >= 0)
        {
            Refresh();
        }
    }

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Presses outside any cell leave the active cell unchanged, because UpdateActiveCell
        // returns early.
        UpdateActiveCell(e.Source);
    }

    private void OnGotFocus(object? sender, RoutedEventArgs e)
    {
        UpdateActiveCell(e.Source);
        Refresh(); // el clic fija la celda antes de que la grilla reciba el foco
    }

    private void OnLostFocus(object? sender, RoutedEventArgs e)
    {
        // Focus moving between elements inside the grid also raises LostFocus. The selection is
        // cleared only when focus has left the grid entirely.
        if (_grid?.IsKeyboardFocusWithin == true)
        {
            return;
        }

        _activeRowIndex = -1;
        _activeColumn = null;
        Refresh();
    }

    private void UpdateActiveCell(object? source)
    {
        if (_grid is null)
        {
            return;
        }

        // The event source may be an element nested inside a cell, so the tree is walked up to the
        // cell and then to its row.
        var cell = source is Visual sourceVisual ? sourceVisual.FindAncestorOfType<DataGridCell>() : null;
        var row = cell?.FindAncestorOfType<DataGridRow>();

        if (cell is null || row is null)
        {
            return;
        }

        var column = PeldevioGridVisualSettings.GetOrCacheCellColumn(cell);
        if (column is null)
        {
            return;
        }

        // The row index is stored, not the row object, so a recycled row is matched by its current
        // index on each repaint.
        _activeRowIndex = row.Index;
        _activeColumn = column;
        Refresh();
    }

    private void ApplyRowHeader(
        DataGridRow row,
        bool isActive,
        IBrush activeBackground,
        IBrush activeForeground,
        IBrush defaultBackground,
        IBrush defaultForeground)
    {
        var header = FindRowHeader(row);
        if (header is null)
        {
            return;
        }

        // Visibility follows the row-number setting even when the header is not a ContentControl
        // and nothing else can be applied.
        header.IsVisible = _showRowNumbers();

        if (header is not ContentControl rowHeader)
        {
            return;
        }

        if (!_showRowNumbers())
        {
            rowHeader.Content = null;
            return;
        }

        // The Border and TextBlock built on an earlier call are reused. New ones are created only
        // when the content is missing or has been replaced.
        Border? border = rowHeader.Content as Border;
        TextBlock? textBlock = border?.Child as TextBlock;
        if (border is null || textBlock is null)
        {
            textBlock = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            border = new Border
            {
                Padding = new Thickness(8, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Child = textBlock
            };

            rowHeader.Content = border;
        }

        // The header type is found by name, not referenced directly, so its brush properties are
        // set through reflection.
        SetBrushIfPropertyExists(header, "Background", isActive ? activeBackground : defaultBackground);
        SetBrushIfPropertyExists(header, "Foreground", isActive ? activeForeground : defaultForeground);
        border.Background = isActive ? activeBackground : defaultBackground;
        // The zero-based row index is shown one-based: row 0 displays "1".
        textBlock.Text = (row.Index + 1).ToString();
        textBlock.Foreground = isActive ? activeForeground : defaultForeground;
    }

    private static Control? FindRowHeader(DataGridRow row)
    {
        // The header is matched by exact type name with an ordinal comparison. Only the first
        // match in the row's visual tree is used.
        return row.GetVisualDescendants()
            .OfType<Control>()
            .FirstOrDefault(control => string.Equals(control.GetType().Name, "DataGridRowHeader", StringComparison.Ordinal));
    }

    private static void SetBrushIfPropertyExists(Control control, string propertyName, IBrush brush)
    {
        var property = control.GetType().GetProperty(propertyName);
        // The property is set only if it is writable and its type can hold an IBrush, such as
        // IBrush itself or object.
        if (property is not null && property.CanWrite && property.PropertyType.IsAssignableFrom(typeof(IBrush)))
        {
            property.SetValue(control, brush);
        }
    }

    /// <summary>
    /// A solid brush yields a new immutable brush of the same color with the given opacity. Any
    /// other brush passes through without any opacity applied.
    /// </summary>
    private static IBrush CreateOpacityBrush(IBrush brush, double opacity)
    {
        return brush switch
        {
            ISolidColorBrush solidColorBrush => new ImmutableSolidColorBrush(solidColorBrush.Color, opacity),
            _ => brush
        };
    }
}
