/*
 * Four data states; Loading holds value 0 and is the default, Content is 3.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioDataState
    {
        Loading,
        Error,
        Empty,
        Content
    }
}
