/*
 * Styles an Avalonia DataGrid's rows, cells and column headers from a set of visual options. Apply
 * resolves brushes from theme resources, with fixed fallbacks, and sets the grid-level background
 * and grid-line properties. It then walks the current visual tree to stripe rows and give each
 * cell and header a right border, except the last one in display order. Display order comes from
 * each cell's or header's owning column, which is read once by reflection and then kept in weak
 * tables shared by every grid. Dashed and dotted lines are built as tiled drawing brushes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace SolleVo.UiKit.Avalonia.Controls;

internal static class PeldevioGridVisualSettings
{
    // Weak table — entries expire when the DataGrid releases its cells and headers.
    private static readonly ConditionalWeakTable<DataGridCell,         DataGridColumn> s_cellColumnCache   = new();
    /// <summary>
    /// Headers get their own table so that a header and a cell can never collide on one key type.
    /// </summary>
    private static readonly ConditionalWeakTable<DataGridColumnHeader, DataGridColumn> s_headerColumnCache = new();

    private static readonly object s_cellLock   = new();
    private static readonly object s_headerLock = new();
    private static PropertyInfo?   s_cellColumnProp;
    private static PropertyInfo?   s_headerColumnProp;
    /// <summary>
    /// These flags are separate from the PropertyInfo fields so that a failed lookup, which leaves
    /// the field null, is still remembered and reflection is not retried.
    /// </summary>
    private static bool            s_cellPropResolved;
    private static bool            s_headerPropResolved;

    /// <summary>
    /// Only rows and headers already in the visual tree when this runs are styled; rows realised
    /// later are not touched by this call. Both line brushes fall back to the same border resource
    /// but are patterned separately, because the dash tile is laid out along a different axis.
    /// </summary>
    public static void Apply(
        AvaloniaObject resourceHost,
        DataGrid grid,
        bool useZebraStriping,
        IBrush? zebraStripeBackground,
        bool showVerticalLines,
        bool showHorizontalLines,
        IBrush? verticalLineBrush,
        IBrush? horizontalLineBrush,
        PeldevioGridLineStyle lineStyle)
    {
        var surfaceBrush    = ResolveBrush(resourceHost, "PeldevioBrushSurface",       Brushes.White);
        // An explicit stripe brush wins over the theme resource.
        var zebraBrush      = zebraStripeBackground   ?? ResolveBrush(resourceHost, "PeldevioBrushSurfaceSubtle", Brushes.WhiteSmoke);
        var resolvedVertical = CreateLineBrush(verticalLineBrush   ?? ResolveBrush(resourceHost, "PeldevioBrushBorder", Brushes.LightGray), lineStyle, vertical: true);
        var resolvedHorizontal = CreateLineBrush(horizontalLineBrush ?? ResolveBrush(resourceHost, "PeldevioBrushBorder", Brushes.LightGray), lineStyle, vertical: false);

        grid.RowBackground              = surfaceBrush;
        grid.GridLinesVisibility        = ResolveGridLinesVisibility(showVerticalLines, showHorizontalLines);
        grid.VerticalGridLinesBrush     = resolvedVertical;
        grid.HorizontalGridLinesBrush   = resolvedHorizontal;

        foreach (var row in grid.GetVisualDescendants().OfType<DataGridRow>())
        {
            ApplyRowBackground(row, surfaceBrush, zebraBrush, useZebraStriping);
            ApplyRowCellBorders(row, resolvedVertical, showVerticalLines);
        }

        ApplyColumnHeaderBorders(grid, resolvedVertical, showVerticalLines);
    }

    public static void ApplyRowBackground(
        DataGridRow row,
        IBrush defaultBrush,
        IBrush zebraBrush,
        bool useZebraStriping)
    {
        // Striping follows the row's Index, not its visual position. With striping on, indexes 0,
        // 2 and 4 get defaultBrush and 1, 3 and 5 get zebraBrush. A negative index gives -1 % 2 ==
        // -1, so it is not striped.
        row.Background = useZebraStriping && row.Index % 2 == 1
            ? zebraBrush
            : defaultBrush;
    }

    public static void ApplyRowCellBorders(
        DataGridRow row,
        IBrush verticalLineBrush,
        bool showVerticalLines)
    {
        var orderedCells = GetOrderedCells(row);
        // No cell had a resolvable column, so there is nothing to border.
        if (orderedCells.Count == 0) return;
        for (var i = 0; i < orderedCells.Count; i++)
        {
            var cell          = orderedCells[i];
            var isLastVisible = i == orderedCells.Count - 1;
            cell.BorderBrush      = verticalLineBrush;
            // Only a right edge is drawn, and the last cell in display order gets 0 so no line
            // sits against the grid's edge. Three cells get right thicknesses of 1, 1 and 0.
            cell.BorderThickness  = new Thickness(0, 0, showVerticalLines && !isLastVisible ? 1 : 0, 0);
        }
    }

    public static void ApplyColumnHeaderBorders(
        DataGrid grid,
        IBrush verticalLineBrush,
        bool showVerticalLines)
    {
        // Headers whose column cannot be resolved are dropped, so they keep their current border
        // and do not count toward being last.
        var headers = grid.GetVisualDescendants()
            .OfType<DataGridColumnHeader>()
            .Select(header => (Header: header, Column: GetOrCacheHeaderColumn(header)))
            .Where(x => x.Column is not null)
            .OrderBy(x => x.Column!.DisplayIndex)
            .ToList();

        for (var i = 0; i < headers.Count; i++)
        {
            var header        = headers[i].Header;
            var isLastVisible = i == headers.Count - 1;
            header.BorderBrush     = verticalLineBrush;
            // The bottom edge is always 1, whatever the horizontal-line setting, which keeps the
            // header row separated from the data rows.
            header.BorderThickness = new Thickness(0, 0, showVerticalLines && !isLastVisible ? 1 : 0, 1);
        }
    }

    public static IReadOnlyList<DataGridCell> GetOrderedCells(DataGridRow row)
    {
        // Cells without a resolvable column are left out here too, so the last cell in the list is
        // the last one that has a known DisplayIndex.
        return row.GetVisualDescendants()
            .OfType<DataGridCell>()
            .Select(cell => (Cell: cell, Column: GetOrCacheCellColumn(cell)))
            .Where(x => x.Column is not null)
            .OrderBy(x => x.Column!.DisplayIndex)
            .Select(x => x.Cell)
            .ToList();
    }

    /// <summary>Remove a single cell from the cache. Safe to call even if the cell is not cached.</summary>
    public static void RemoveCellFromCache(DataGridCell cell)
        => s_cellColumnCache.Remove(cell);

    /// <summary>Remove all cells belonging to a row from the cache.</summary>
    public static void RemoveRowCellsFromCache(DataGridRow row)
    {
        // Only cells currently in the row's visual tree are removed.
        foreach (var cell in row.GetVisualDescendants().OfType<DataGridCell>())
            s_cellColumnCache.Remove(cell);
    }

    /// <summary>
    /// Retrieve the column for a cell from the cache.
    /// Does not create a new cache entry on miss.
    /// </summary>
    public static DataGridColumn? GetColumn(DataGridCell cell)
        => s_cellColumnCache.TryGetValue(cell, out var col) ? col : null;

    /// <summary>
    /// Retrieve the column for a header from the cache.
    /// </summary>
    public static DataGridColumn? GetColumn(DataGridColumnHeader header)
        => s_headerColumnCache.TryGetValue(header, out var col) ? col : null;

    /// <summary>
    /// Get the owning column for a header. Caches the result on first retrieval
    /// using the same reflection fallback as cells.
    /// </summary>
    public static DataGridColumn? GetOrCacheHeaderColumn(DataGridColumnHeader header)
    {
        // Only non-null results are stored, so a header whose column was missing is looked up
        // again on the next call.
        if (s_headerColumnCache.TryGetValue(header, out var cached)) return cached;
        var column = InternalGetHeaderColumn(header);
        if (column is not null)
            s_headerColumnCache.AddOrUpdate(header, column);
        return column;
    }

    public static DataGridColumn? GetOrCacheCellColumn(DataGridCell cell)
    {
        if (s_cellColumnCache.TryGetValue(cell, out var cached)) return cached;
        var column = InternalGetCellColumn(cell);
        if (column is not null)
            s_cellColumnCache.AddOrUpdate(cell, column);
        return column;
    }

    /// <summary>
    /// This gives null when the property was not found or the value is not a DataGridColumn.
    /// </summary>
    private static DataGridColumn? InternalGetCellColumn(DataGridCell cell)
        => LazyInitCellColumnProp()?.GetValue(cell) as DataGridColumn;

    private static DataGridColumn? InternalGetHeaderColumn(DataGridColumnHeader header)
        => LazyInitHeaderColumnProp()?.GetValue(header) as DataGridColumn;

    // Lazy-initialised, cached PropertyInfo — resolved once on first use.
    private static PropertyInfo? LazyInitCellColumnProp()
    {
        if (s_cellPropResolved) return s_cellColumnProp;
        lock (s_cellLock)
        {
            // The check is repeated inside the lock because another thread may have finished the
            // lookup while this one waited.
            if (s_cellPropResolved) return s_cellColumnProp;
            s_cellColumnProp      = typeof(DataGridCell)
                .GetProperty("OwningColumn", BindingFlags.NonPublic | BindingFlags.Instance);
            // The flag is set even when GetProperty returned null, so a missing property is
            // searched for only once.
            s_cellPropResolved    = true;
        }
        return s_cellColumnProp;
    }

    private static PropertyInfo? LazyInitHeaderColumnProp()
    {
        if (s_headerPropResolved) return s_headerColumnProp;
        lock (s_headerLock)
        {
            if (s_headerPropResolved) return s_headerColumnProp;
            s_headerColumnProp    = typeof(DataGridColumnHeader)
                .GetProperty("OwningColumn", BindingFlags.NonPublic | BindingFlags.Instance);
            s_headerPropResolved  = true;
        }
        return s_headerColumnProp;
    }

    public static IBrush ResolveBrush(AvaloniaObject resourceHost, string resourceKey, IBrush fallback)
    {
        // Passing ActualThemeVariant picks the resource from the dictionary of the host's current
        // theme. A host that is not a StyledElement always gets the fallback.
        if (resourceHost is StyledElement styled &&
            styled.TryFindResource(resourceKey, styled.ActualThemeVariant, out var resource))
        {
            // A Color resource is wrapped in a new SolidColorBrush on every call. Any other
            // resource type falls back.
            return resource switch
            {
                IBrush brush => brush,
                Color color   => new SolidColorBrush(color),
                _             => fallback,
            };
        }

        return fallback;
    }

    public static IBrush CreateLineBrush(IBrush baseBrush, PeldevioGridLineStyle lineStyle, bool vertical)
    {
        // Any style other than Dashed or Dotted returns the base brush unchanged, which gives a
        // solid line.
        return lineStyle switch
        {
            PeldevioGridLineStyle.Dashed => CreatePatternBrush(baseBrush, vertical, dashLength: 6, gapLength: 3),
            PeldevioGridLineStyle.Dotted => CreatePatternBrush(baseBrush, vertical, dashLength: 1, gapLength: 2),
            _ => baseBrush,
        };
    }

    private static DrawingBrush CreatePatternBrush(
        IBrush baseBrush,
        bool vertical,
        double dashLength,
        double gapLength)
    {
        // A vertical dashed tile is 1×9: a 1×6 dash, then 3 units left empty as the gap. A dotted
        // tile is 1×3 with a 1-unit dot. Horizontal lines swap the axes.
        var tileWidth  = vertical ? 1d : dashLength + gapLength;
        var tileHeight = vertical ? dashLength + gapLength : 1d;
        var dashRect   = vertical
            ? new Rect(0, 0, 1, dashLength)
            : new Rect(0, 0, dashLength, 1);

        // Stretch.None and absolute source and destination rects keep the tile at its own size
        // instead of scaling it to the line's bounds. Top-left alignment anchors the pattern's
        // start, and TileMode.Tile repeats it along the line.
        return new DrawingBrush
        {
            Stretch        = Stretch.None,
            TileMode       = TileMode.Tile,
            AlignmentX     = AlignmentX.Left,
            AlignmentY     = AlignmentY.Top,
            SourceRect     = new RelativeRect(new Rect(0, 0, tileWidth, tileHeight), RelativeUnit.Absolute),
            DestinationRect = new RelativeRect(new Rect(0, 0, tileWidth, tileHeight), RelativeUnit.Absolute),
            Drawing        = new GeometryDrawing
            {
                Brush    = baseBrush,
                Geometry = new RectangleGeometry(dashRect),
            },
        };
    }

    private static DataGridGridLinesVisibility ResolveGridLinesVisibility(
        bool showVerticalLines,
        bool showHorizontalLines)
    {
        // The two flags map onto the grid's combined enum; both false gives None.
        if (showVerticalLines && showHorizontalLines) return DataGridGridLinesVisibility.All;
        if (showVerticalLines)                         return DataGridGridLinesVisibility.Vertical;
        if (showHorizontalLines)                       return DataGridGridLinesVisibility.Horizontal;
        return DataGridGridLinesVisibility.None;
    }
}
