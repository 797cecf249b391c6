/*
 * Four tree check propagation modes; None holds value 0, so it is default.
 */
namespace SolleVo.UiKit.Avalonia.Controls
{
    public enum PeldevioTreeCheckPropagationMode
    {
        None,
        ParentToChildren,
        ChildrenToParent,
        Bidirectional
    }
}
