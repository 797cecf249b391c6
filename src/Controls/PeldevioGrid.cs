using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public enum PeldevioGridLineStyle
{
    Solid,
    Dashed,
    Dotted
}

/// <summary>Grupo de columnas con un encabezado común sobre ellas.</summary>
public class PeldevioGridColumnGroup
{
    public object? Header { get; set; }

    public ObservableCollection<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();
}

/// <summary>DataGrid del kit con filas alternas (zebra) y las propiedades adjuntas de columnas agrupadas.</summary>
public class PeldevioGrid : DataGrid
{
    public static readonly StyledProperty<bool> UseZebraStripingProperty =
        AvaloniaProperty.Register<PeldevioGrid, bool>(nameof(UseZebraStriping));

    public static readonly AttachedProperty<object?> GroupHeaderProperty =
        AvaloniaProperty.RegisterAttached<PeldevioGrid, DataGridColumn, object?>("GroupHeader");

    public static readonly AttachedProperty<object?> GroupIdProperty =
        AvaloniaProperty.RegisterAttached<PeldevioGrid, DataGridColumn, object?>("GroupId");

    public static readonly AttachedProperty<bool> IsGroupFirstProperty =
        AvaloniaProperty.RegisterAttached<PeldevioGrid, DataGridColumn, bool>("IsGroupFirst");

    public static readonly AttachedProperty<bool> IsGroupLastProperty =
        AvaloniaProperty.RegisterAttached<PeldevioGrid, DataGridColumn, bool>("IsGroupLast");

    public static readonly AttachedProperty<bool> IsWrappedGroupedHeaderProperty =
        AvaloniaProperty.RegisterAttached<PeldevioGrid, DataGridColumn, bool>("IsWrappedGroupedHeader");

    public static readonly AttachedProperty<object?> OriginalHeaderProperty =
        AvaloniaProperty.RegisterAttached<PeldevioGrid, DataGridColumn, object?>("OriginalHeader");

    protected override Type StyleKeyOverride => typeof(DataGrid);

    public bool UseZebraStriping
    {
        get => GetValue(UseZebraStripingProperty);
        set => SetValue(UseZebraStripingProperty, value);
    }

    public PeldevioGrid()
    {
        LoadingRow += (_, e) => PeldevioGridVisualSettings.ApplyRowBackground(
            e.Row,
            PeldevioGridVisualSettings.ResolveBrush(this, "PeldevioBrushSurface", Brushes.White),
            PeldevioGridVisualSettings.ResolveBrush(this, "PeldevioBrushSurfaceSubtle", Brushes.WhiteSmoke),
            UseZebraStriping);
    }
}

/// <summary>
/// Encabezado de columna en modo agrupado: el título del grupo se dibuja sobre todas sus columnas
/// (desde la última columna del grupo) y el título propio de la columna debajo de la línea del grupo.
/// </summary>
public class PeldevioGridCompositeHeader : Panel
{
    private readonly DataGridColumn _column;
    private readonly IList<DataGridColumn>? _groupColumns;
    private readonly bool _drawGroupHeader;
    private readonly double _groupLineTop;
    private readonly bool _drawOriginalHeader;
    private readonly TextBlock _titleBlock;
    private readonly TextBlock? _groupBlock;
    private readonly Border? _groupBand;

    public PeldevioGridCompositeHeader(
        DataGridColumn column,
        object? originalHeader,
        object? groupHeader,
        IList<DataGridColumn>? groupColumns,
        bool drawGroupHeader,
        double groupLineTop,
        bool drawOriginalHeader)
    {
        _column = column;
        _groupColumns = groupColumns;
        _drawGroupHeader = drawGroupHeader && groupColumns is not null;
        _groupLineTop = groupLineTop;
        _drawOriginalHeader = drawOriginalHeader;
        ClipToBounds = false;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;

        _titleBlock = new TextBlock
        {
            Text = Convert.ToString(originalHeader, CultureInfo.CurrentCulture),
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(12, 0, 0, 0),
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        Children.Add(_titleBlock);

        if (_drawGroupHeader)
        {
            _groupBlock = new TextBlock
            {
                Text = Convert.ToString(groupHeader, CultureInfo.CurrentCulture),
                FontWeight = FontWeight.SemiBold,
                TextAlignment = TextAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            _groupBand = new Border
            {
                BorderThickness = new Thickness(0, 0, 0, 1),
                Child = _groupBlock
            };
            _groupBand.Bind(Border.BorderBrushProperty, _groupBand.GetResourceObservable("PeldevioBrushBorder"));
            Children.Add(_groupBand);
        }
    }

    // Ancho de las columnas del grupo que preceden a esta (el título del grupo se extiende hacia la izquierda).
    private double LeadingGroupWidth => _groupColumns is null
        ? 0
        : _groupColumns.TakeWhile(c => c != _column).Where(c => c.IsVisible).Sum(c => c.ActualWidth);

    protected override Size MeasureOverride(Size availableSize)
    {
        foreach (var child in Children)
            child.Measure(availableSize);
        return new Size(_titleBlock.DesiredSize.Width, _drawOriginalHeader ? _titleBlock.DesiredSize.Height : _groupLineTop + _titleBlock.DesiredSize.Height);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var top = _drawOriginalHeader ? 0 : Math.Min(_groupLineTop, finalSize.Height);
        _titleBlock.Arrange(new Rect(0, top, finalSize.Width, Math.Max(0, finalSize.Height - top)));
        if (_groupBand is not null)
        {
            var leading = LeadingGroupWidth;
            _groupBand.Arrange(new Rect(-leading, 0, leading + _column.ActualWidth, Math.Max(0, _groupLineTop)));
        }
        return finalSize;
    }
}
