namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>How many items of a <see cref="PeldevioAccordion"/> may be expanded at once.</summary>
public enum AccordionSelectionMode
{
    None,
    Single,
    Multiple
}
