/*
 * Nine single-bit Vm action flags that combine with |; Start | Stop is 3, None is 0.
 */
using System;

namespace SolleVo.UiKit.Avalonia.Controls
{
    [Flags]
    public enum PeldevioVmActionPermissions
    {
        None = 0,
        Start = 1 << 0,
        Stop = 1 << 1,
        Restart = 1 << 2,
        Resize = 1 << 3,
        Console = 1 << 4,
        Clone = 1 << 5,
        MarkReady = 1 << 6,
        Delete = 1 << 7,
        Maximize = 1 << 8,
    }
}
