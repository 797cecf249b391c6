namespace SolleVo.UiKit.Avalonia.Controls;

public class PeldevioToolbarSplitButton : PeldevioSplitButton
{
    /// <summary>
    /// Toolbar defaults; values assigned after construction still replace them.
    /// </summary>
    public PeldevioToolbarSplitButton()
    {
        Appearance = "Secondary";
        Size = "Small";
    }
}
