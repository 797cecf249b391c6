/*
 * Strips a leading "chip-" prefix, ignoring case, from the badge's Text whenever it changes,
 * through a class handler that the static constructor registers once.
 */
using System;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public partial class PeldevioStatusBadge
{
    #region Constructors
    static PeldevioStatusBadge()
    {
        TextProperty.Changed.AddClassHandler<PeldevioStatusBadge>((o, e) => o.NormalizeText());
    }

    #endregion

    #region Method
    private void NormalizeText()
    {
        if (string.IsNullOrWhiteSpace(Text))
        {
            return;
        }

        if (Text.StartsWith("chip-", StringComparison.OrdinalIgnoreCase))
        {
            // Assigning Text raises the change handler again, so "chip-chip-ok" is stripped twice
            // and ends as "ok".
            Text = Text["chip-".Length..];
        }
    }
    #endregion
}
