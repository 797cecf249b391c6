namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioToolbarOverflowButton : PeldevioToolbarIconButton
{
    /// <summary>
    /// Defaults only; property assignments made after construction replace these values.
    /// </summary>
    public PeldevioToolbarOverflowButton()
    {
        Icon = "MoreHorizontal";
        Title = "Mas acciones";
    }
}
