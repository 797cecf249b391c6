/*
 * Holds shared theme brush resource key names and a string-shortening helper.
 */
using Avalonia;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

public static class PeldevioHelpers
{
    // Canonical Peldevio upstream brush resource keys
    public const string BrushTextPrimary = "PeldevioBrushTextPrimary";
    public const string BrushTextSecondary = "PeldevioBrushTextSecondary";
    public const string BrushTextMuted = "PeldevioBrushTextMuted";
    public const string BrushTextDisabled = "PeldevioBrushTextDisabled";
    public const string BrushTextHeading = "PeldevioBrushTextHeading";
    public const string BrushSurfaceHover = "PeldevioBrushSurfaceHover";
    public const string BrushDanger = "PeldevioBrushDanger";
    public const string BrushSuccess = "PeldevioBrushSuccess";
    public const string BrushInfo = "PeldevioBrushInfo";

    public static string Truncate(string? value, int maxLength)
    {
        // Null or empty input is returned as it is, so null in gives null out despite the
        // non-nullable return type.
        if (string.IsNullOrEmpty(value)) return value!;
        // Longer strings are cut to their first maxLength characters with no ellipsis, so "abcdef"
        // with 4 gives "abcd".
        return value.Length > maxLength ? value[..maxLength] : value;
    }
}
