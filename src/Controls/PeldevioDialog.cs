/*
 * Dialog overlay: the overlay base with class prefix "peldevio-dialog".
 */
using Avalonia;

namespace SolleVo.UiKit.Avalonia.Controls
{
    public class PeldevioDialog : PeldevioOverlayBase
    {
        public PeldevioDialog()
        {
            ClassPrefix = "peldevio-dialog";
        }
    }
}
