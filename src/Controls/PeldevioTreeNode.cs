using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Data;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>Nodo de <see cref="PeldevioTreeView"/>.</summary>
public class PeldevioTreeNode : INotifyPropertyChanged
{
    private bool _isChecked;
    private bool _isVisible = true;

    public PeldevioTreeNode()
    {
        Children.CollectionChanged += (_, e) =>
        {
            if (e.NewItems is null) return;
            foreach (PeldevioTreeNode child in e.NewItems)
                child.Parent = this;
        };
    }

    public ObservableCollection<PeldevioTreeNode> Children { get; } = new ObservableCollection<PeldevioTreeNode>();

    public PeldevioTreeNode? Parent { get; private set; }

    public string Text { get; set { field = value; OnPropertyChanged(nameof(Text)); } } = string.Empty;

    public string? IconKey { get; set; }

    public string? Code { get; set; }

    public string? Description { get; set { field = value; OnPropertyChanged(nameof(Description)); } }

    public string? ErrorMessage { get; set; }

    public string? BadgeText { get; set { field = value; OnPropertyChanged(nameof(BadgeText)); } }

    public bool IsEnabled { get; set; } = true;

    public bool IsSelected { get; set; }

    public bool HasError { get; set { field = value; OnPropertyChanged(nameof(HasError)); } }

    public bool IsLoading { get; set { field = value; OnPropertyChanged(nameof(IsLoading)); } }

    public bool IsVisible
    {
        get => _isVisible;
        set { _isVisible = value; OnPropertyChanged(nameof(IsVisible)); }
    }

    public bool IsChecked
    {
        get => _isChecked;
        set { _isChecked = value; OnPropertyChanged(nameof(IsChecked)); }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

/// <summary>Contenedor de fila de <see cref="PeldevioTreeView"/>: se oculta cuando su nodo queda filtrado.</summary>
public class PeldevioTreeItem : TreeViewItem
{
    protected override Type StyleKeyOverride => typeof(TreeViewItem);

    public PeldevioTreeItem()
    {
        this.Bind(IsVisibleProperty, new Binding(nameof(PeldevioTreeNode.IsVisible)) { FallbackValue = true });
    }
}
