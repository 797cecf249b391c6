using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using SolleVo.UiKit.Avalonia;

namespace SolleVo.UiKit.Avalonia.Controls;

[TemplatePart(PART_Root, typeof(global::Avalonia.Controls.Border))]
[TemplatePart(PART_AccentBar, typeof(global::Avalonia.Controls.Border))]
[TemplatePart(PART_IconText, typeof(global::Avalonia.Controls.TextBlock))]
[TemplatePart(PART_Title, typeof(global::Avalonia.Controls.TextBlock))]
[TemplatePart(PART_Message, typeof(global::Avalonia.Controls.TextBlock))]
[TemplatePart(PART_ActionContent, typeof(global::Avalonia.Controls.ContentControl))]
[PseudoClasses(":success", ":danger", ":warning", ":info")]
public class PeldevioAlert : global::Avalonia.Controls.Primitives.TemplatedControl
{
    public const string PART_Root = "PART_Root";

    public const string PART_AccentBar = "PART_AccentBar";

    public const string PART_IconText = "PART_IconText";

    public const string PART_Title = "PART_Title";

    public const string PART_Message = "PART_Message";

    public const string PART_ActionContent = "PART_ActionContent";
}
