/*
 * Draws a white rectangular outline along the control's edges and redraws whenever its object
 * collection changes. The collection is a direct property. Its setter moves the change handler
 * from the old collection to the new one, so only the current list triggers repaints. The control
 * also holds an item template styled property and a default output template copied from NodeTray.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;

namespace Controls;

public class Tray : Control
{
    public static readonly DirectProperty<Tray, ObservableCollection<object>> ListProperty =
        AvaloniaProperty.RegisterDirect<Tray, ObservableCollection<object>>(
            nameof(List), o => o.List, (o, v) => o.List = v);

    private ObservableCollection<object> _list = new();

    public ObservableCollection<object> List
    {
        get => _list;
        set
        {
            // Unhooking before the swap keeps a replaced collection from still invalidating this
            // control.
            _list.CollectionChanged -= ListOnCollectionChanged;
            SetAndRaise(ListProperty, ref _list, value);
            _list.CollectionChanged += ListOnCollectionChanged;
        }
    }
    public DataTemplate? ItemTemplate
    {
        get => GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }
    public DataTemplate DefaultOutputTemplate { get; }

    public static readonly StyledProperty<DataTemplate?> ItemTemplateProperty =
        AvaloniaProperty.Register<Tray, DataTemplate?>(nameof(ItemTemplate));

    public Tray()
    {
        DefaultOutputTemplate = NodeTray.OutputTemplate;
        // Hooks the initial collection, because the field initializer does not go through the List
        // setter.
        List.CollectionChanged += ListOnCollectionChanged;
        InvalidateVisual();
    }

    private void ListOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        InvalidateVisual();
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        // The four lines trace the bounds corner to corner; for example, a 100×40 control gets a
        // border from (0,0) to (100,40).
        var s = Bounds.Size;
        var pen = new Pen(Brushes.White);
        var topLeft = new Point(0, 0);
        var topRight = new Point(s.Width, 0);
        var bottomLeft = new Point(0, s.Height);
        var bottomRight = new Point(s.Width, s.Height);
        context.DrawLine(pen, topLeft, topRight);
        context.DrawLine(pen, topRight, bottomRight);
        context.DrawLine(pen, bottomRight, bottomLeft);
        context.DrawLine(pen, bottomLeft, topLeft);
    }
}
