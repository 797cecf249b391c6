namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>
    /// Only Local writes split sizes; leaving Local clears PersistStateKey.
    /// </summary>
    public enum PeldevioSplitPersistMode
    {
        None,
        Local
    }
}
