using Avalonia;
using Avalonia.Data;

namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioToolbarIconButton : PeldevioIconButton
{
    public PeldevioToolbarIconButton()
    {
        Appearance = "Subtle";
        Size = "Medium";
    }

    protected override void OnPropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == IconProperty)
        {
            var icon = change.GetNewValue<object?>() as string;
            if (icon is not null)
            {
                SetCurrentValue(IconKeyProperty, icon);
            }
        }
    }
}
