/*
 * An Avalonia items control that shows a header for the current module above a list of items and
 * toggles between expanded and collapsed when the header is clicked. Property changes are turned
 * into style classes by RefreshState, so the template reacts through selectors instead of code.
 * The template supplies a header button and a border that hosts one empty-state view, which is
 * created in the constructor. A header click flips IsExpanded, raises HeaderClicked and then runs
 * ToggleCommand with the new value.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Controls.Primitives;
using System;
using System.Windows.Input;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioNavigationModuleSwitcher : ItemsControl
{
    private Button? _headerButton;
    /// <summary>
    /// Created once in the constructor and kept for the control's lifetime, so each template
    /// application places this same instance in the new border.
    /// </summary>
    private PeldevioEmptyState _emptyState;
    private Border? _emptyStateBorder;

    public static readonly StyledProperty<string?> CurrentModuleTextProperty =
        AvaloniaProperty.Register<PeldevioNavigationModuleSwitcher, string?>(nameof(CurrentModuleText));

    public static readonly StyledProperty<string?> CurrentModuleDescriptionProperty =
        AvaloniaProperty.Register<PeldevioNavigationModuleSwitcher, string?>(nameof(CurrentModuleDescription));

    public static readonly StyledProperty<string> EmptyTextProperty =
        AvaloniaProperty.Register<PeldevioNavigationModuleSwitcher, string>(nameof(EmptyText), "No hay módulos disponibles.");

    public static readonly StyledProperty<bool> IsExpandedProperty =
        AvaloniaProperty.Register<PeldevioNavigationModuleSwitcher, bool>(nameof(IsExpanded), false);

    public static readonly StyledProperty<bool> ShowChevronProperty =
        AvaloniaProperty.Register<PeldevioNavigationModuleSwitcher, bool>(nameof(ShowChevron), true);
    public static readonly StyledProperty<ICommand?> ToggleCommandProperty =
        AvaloniaProperty.Register<PeldevioNavigationModuleSwitcher, ICommand?>(nameof(ToggleCommand));

    public string? CurrentModuleText
    {
        get => GetValue(CurrentModuleTextProperty);
        set => SetValue(CurrentModuleTextProperty, value);
    }

    public string? CurrentModuleDescription
    {
        get => GetValue(CurrentModuleDescriptionProperty);
        set => SetValue(CurrentModuleDescriptionProperty, value);
    }

    public string EmptyText
    {
        get => GetValue(EmptyTextProperty);
        set => SetValue(EmptyTextProperty, value);
    }

    public bool IsExpanded
    {
        get => GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public bool ShowChevron
    {
        get => GetValue(ShowChevronProperty);
        set => SetValue(ShowChevronProperty, value);
    }
    public ICommand? ToggleCommand
    {
        get => GetValue(ToggleCommandProperty);
        set => SetValue(ToggleCommandProperty, value);
    }

    public event EventHandler<RoutedEventArgs>? HeaderClicked;

    public PeldevioNavigationModuleSwitcher()
    {
        // At construction EmptyText holds its registered default, and later changes reach the
        // title through OnPropertyChanged. RefreshState runs here so the classes match the
        // defaults from the start: is-collapsed and show-chevron set, has-items unset.
        _emptyState = new PeldevioEmptyState { Title = EmptyText };
        RefreshState();
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Detaching from the previous button when the template is applied again avoids handling
        // clicks twice.
        if (_headerButton is not null)
        {
            _headerButton.Click -= OnHeaderButtonClick;
        }

        // Template parts are optional; without this button the header never toggles.
        _headerButton = e.NameScope.Find<Button>("PART_HeaderButton");

        if (_headerButton is not null)
        {
            _headerButton.Click += OnHeaderButtonClick;
        }

        // If the template has no such border, the empty-state view is not shown.
        _emptyStateBorder = e.NameScope.Find<Border>("PART_EmptyState");

        if (_emptyStateBorder is not null)
        {
            _emptyStateBorder.Child = _emptyState;
        }
        
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == CurrentModuleTextProperty ||
            change.Property == CurrentModuleDescriptionProperty ||
            change.Property == IsExpandedProperty ||
            change.Property == ShowChevronProperty ||
            change.Property.Name == nameof(ItemCount))
        {
            RefreshState();
        }

        if (change.Property == EmptyTextProperty && _emptyState is not null)
        {
            _emptyState.Title = EmptyText;
        }
    }

    private void OnHeaderButtonClick(object? sender, RoutedEventArgs e)
    {
        // Toggling before the event and the command lets both see the new state: a collapsed
        // switcher becomes expanded and the command receives true.
        IsExpanded = !IsExpanded;
        HeaderClicked?.Invoke(this, e);

        // A null command or a false CanExecute skips execution, but the toggle and the event have
        // already happened.
        if (ToggleCommand?.CanExecute(IsExpanded) == true)
        {
            ToggleCommand.Execute(IsExpanded);
        }
    }

    private void RefreshState()
    {
        // Set adds or removes each class. Text that is only whitespace counts as no title, and
        // is-expanded and is-collapsed are always opposites.
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(CurrentModuleText));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(CurrentModuleDescription));
        Classes.Set("is-expanded", IsExpanded);
        Classes.Set("is-collapsed", !IsExpanded);
        Classes.Set("show-chevron", ShowChevron);
        Classes.Set("has-items", ItemCount > 0);
    }
}
