/*
 * Declares a notice bar as an alert subtype that adds a progress template part. It reuses the
 * alert's styles and template instead of having its own.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using SolleVo.UiKit.Avalonia;

namespace SolleVo.UiKit.Avalonia.Controls;

[TemplatePart(PART_Root, typeof(global::Avalonia.Controls.Border))]
[TemplatePart(PART_Progress, typeof(global::Avalonia.Controls.Border))]
[TemplatePart(PART_ActionContent, typeof(global::Avalonia.Controls.ContentControl))]
[PseudoClasses(":success", ":danger", ":warning", ":info")]
public class PeldevioNoticeBar : PeldevioAlert
{
    /// <summary>
    /// This constant hides the inherited one but keeps the same string, so both names refer to the
    /// same part.
    /// </summary>
    public new const string PART_Root = "PART_Root";

    public const string PART_Progress = "PART_Progress";

    /// <summary>
    /// Styles that select PeldevioAlert also match this control, so it receives the alert theme and
    /// template.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(PeldevioAlert);

    public new const string PART_ActionContent = "PART_ActionContent";
}
