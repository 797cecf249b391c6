/*
 * Nine file types; Unknown holds value 0, so an unset field holds it.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioFileType
    {
        Unknown,
        Pdf,
        Image,
        Word,
        Excel,
        Text,
        Zip,
        Video,
        Audio
    }
}
