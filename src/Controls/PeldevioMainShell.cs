/*
 * Lays out an optional sidebar next to a main area in a two-column grid that the shell sets as its
 * own content. SidebarContent and MainContent are passed to separate content presenters, and only
 * a sidebar change calls RefreshState, which resizes the first column and toggles the
 * "has-sidebar" style class.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Markup.Xaml;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioMainShell : ContentControl
{
    public static readonly StyledProperty<object?> SidebarContentProperty =
        AvaloniaProperty.Register<PeldevioMainShell, object?>(nameof(SidebarContent));

    public static readonly StyledProperty<object?> MainContentProperty =
        AvaloniaProperty.Register<PeldevioMainShell, object?>(nameof(MainContent));

    private readonly ContentPresenter _sidebarPresenter;
    private readonly ContentPresenter _mainPresenter;
    private readonly Grid _rootGrid;

    public object? SidebarContent
    {
        get => GetValue(SidebarContentProperty);
        set => SetValue(SidebarContentProperty, value);
    }

    public object? MainContent
    {
        get => GetValue(MainContentProperty);
        set => SetValue(MainContentProperty, value);
    }

    public PeldevioMainShell()
    {
        _sidebarPresenter = new ContentPresenter();
        _mainPresenter = new ContentPresenter();

        var sidebarBorder = new Border { Child = _sidebarPresenter };

        _rootGrid = new Grid();
        // The sidebar column starts at zero pixels, so with no sidebar the main area gets the full
        // width.
        _rootGrid.ColumnDefinitions.Add(new ColumnDefinition(0, GridUnitType.Pixel));
        _rootGrid.ColumnDefinitions.Add(new ColumnDefinition(1.0, GridUnitType.Star));

        Grid.SetColumn(sidebarBorder, 0);
        _rootGrid.Children.Add(sidebarBorder);

        var mainBorder = new Border { Child = _mainPresenter };
        Grid.SetColumn(mainBorder, 1);
        _rootGrid.Children.Add(mainBorder);

        Content = _rootGrid;
        // Called once here so the column width and the "has-sidebar" class are correct before any
        // sidebar is assigned.
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == SidebarContentProperty)
        {
            _sidebarPresenter.Content = SidebarContent;
            RefreshState();
        }
        else if (change.Property == MainContentProperty)
        {
            _mainPresenter.Content = MainContent;
        }
    }

    private void RefreshState()
    {
        var hasSidebar = SidebarContent is not null;
        // A non-null sidebar gets an Auto column sized to its content; null collapses the column
        // back to zero pixels, and the main column keeps the remaining star width.
        _rootGrid.ColumnDefinitions[0].Width = hasSidebar ? new GridLength(1, GridUnitType.Auto) : new GridLength(0, GridUnitType.Pixel);
        // Gives styles a class to select on, so sidebar-dependent looks can follow the same null
        // check.
        Classes.Set("has-sidebar", hasSidebar);
    }
}
