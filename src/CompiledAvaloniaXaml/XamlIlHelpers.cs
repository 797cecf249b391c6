/*
 * Builds the property descriptors that compiled bindings use to read and write the fields of a
 * transaction row item. Each public method hands a typed getter and setter to Info, which wraps
 * them for untyped objects and reports the property type, string unless another type is given.
 */
using Avalonia.Data.Core;
using SolleVo.UiKit.Avalonia.Controls;

namespace CompiledAvaloniaXaml;

/// <summary>Property infos of <see cref="PeldevioTransactionItem"/> for the compiled bindings of its row template.</summary>
internal static class XamlIlHelpers
{
    public static IPropertyInfo IconGlyphPropertyInfo() => Info(nameof(PeldevioTransactionItem.IconGlyph), i => i.IconGlyph, (i, v) => i.IconGlyph = (string?)v);
    public static IPropertyInfo LabelPropertyInfo() => Info(nameof(PeldevioTransactionItem.Label), i => i.Label, (i, v) => i.Label = (string?)v);
    public static IPropertyInfo DescriptionPropertyInfo() => Info(nameof(PeldevioTransactionItem.Description), i => i.Description, (i, v) => i.Description = (string?)v);
    public static IPropertyInfo FirstDetailPropertyInfo() => Info(nameof(PeldevioTransactionItem.FirstDetail), i => i.FirstDetail, (i, v) => i.FirstDetail = (string?)v);
    public static IPropertyInfo SecondDetailPropertyInfo() => Info(nameof(PeldevioTransactionItem.SecondDetail), i => i.SecondDetail, (i, v) => i.SecondDetail = (string?)v);
    public static IPropertyInfo ThirdDetailPropertyInfo() => Info(nameof(PeldevioTransactionItem.ThirdDetail), i => i.ThirdDetail, (i, v) => i.ThirdDetail = (string?)v);
    public static IPropertyInfo AmountPropertyInfo() => Info(nameof(PeldevioTransactionItem.Amount), i => i.Amount, (i, v) => i.Amount = (string?)v);

    /// <summary>
    /// Status is the only non-string property here, so it passes its enum type; its setter unboxes
    /// with a non-null cast, so a null value throws.
    /// </summary>
    public static IPropertyInfo StatusPropertyInfo() =>
        Info(nameof(PeldevioTransactionItem.Status), i => i.Status, (i, v) => i.Status = (PeldevioTransactionStatus)v!, typeof(PeldevioTransactionStatus));

    /// <summary>
    /// Each call allocates a new ClrPropertyInfo, and the casts to PeldevioTransactionItem throw
    /// InvalidCastException if a binding passes any other object.
    /// </summary>
    private static ClrPropertyInfo Info(string name, Func<PeldevioTransactionItem, object?> get, Action<PeldevioTransactionItem, object?> set, Type? type = null) =>
        new(name, o => get((PeldevioTransactionItem)o), (o, v) => set((PeldevioTransactionItem)o, v), type ?? typeof(string));
}
