/*
 * Immutable event data that carries a primary and a secondary size, both as strings, fixed when
 * the constructor runs.
 */
using System;

namespace SolleVo.UiKit.Avalonia.Controls;

public sealed class PeldevioSplitViewResizedEventArgs : EventArgs
{
    public PeldevioSplitViewResizedEventArgs(string primarySize, string secondarySize)
    {
        PrimarySize = primarySize;
        SecondarySize = secondarySize;
    }

    public string PrimarySize { get; }

    public string SecondarySize { get; }
}
