/*
 * Builds an invoice summary panel: an optional title, a fixed sequence of optional label and value
 * rows, a total row under a divider, and an optional amount-in-words legend. Each line is driven
 * by three styled properties: label text, value text and a visibility flag. Values are
 * pre-formatted strings that are shown as given; nothing here parses, sums or checks them against
 * each other. A change to any registered property rebuilds the whole visual tree through
 * BuildContent and swaps it into Content, and the constructor runs the same build once so the
 * defaults render immediately. Appearance comes from external styles that match the class names
 * given to each element.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Resumen financiero reutilizable para comprobantes electrónicos u operaciones similares.
/// </summary>
public class PeldevioInvoiceSummary : ContentControl
{
    /// <summary>
    /// Shown as the heading only when ShowHeader is true and the text is not null, empty or
    /// whitespace; a blank title hides the heading even with ShowHeader on.
    /// </summary>
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(Title), "Resumen de comprobante");

    /// <summary>
    /// Defaults to true, so a fresh control shows the default title until either this flag or the
    /// title is cleared.
    /// </summary>
    public static readonly StyledProperty<bool> ShowHeaderProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowHeader), true);

    /// <summary>
    /// Label texts are shown as given; a null label still yields a row whose left cell is empty,
    /// because AddRow checks only the visibility flag.
    /// </summary>
    public static readonly StyledProperty<string?> TaxedOperationsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(TaxedOperationsLabel), "Operaciones gravadas");

    /// <summary>
    /// The default "S/ 0.00" is plain text, not a number; callers must pass already formatted
    /// amounts, currency symbol included.
    /// </summary>
    public static readonly StyledProperty<string?> TaxedOperationsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(TaxedOperationsValue), "S/ 0.00");

    /// <summary>
    /// With all defaults only four things render: the title, this taxed operations row, the IGV row
    /// and the total row with its divider; every other Show flag starts false.
    /// </summary>
    public static readonly StyledProperty<bool> ShowTaxedOperationsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowTaxedOperations), true);

    public static readonly StyledProperty<string?> ExoneratedOperationsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(ExoneratedOperationsLabel), "Operaciones exoneradas");

    public static readonly StyledProperty<string?> ExoneratedOperationsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(ExoneratedOperationsValue), "S/ 0.00");

    /// <summary>
    /// Off by default, like every row flag except taxed operations, IGV and total.
    /// </summary>
    public static readonly StyledProperty<bool> ShowExoneratedOperationsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowExoneratedOperations), false);

    public static readonly StyledProperty<string?> UnaffectedOperationsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(UnaffectedOperationsLabel), "Operaciones inafectas");

    public static readonly StyledProperty<string?> UnaffectedOperationsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(UnaffectedOperationsValue), "S/ 0.00");

    /// <summary>
    /// Hidden by default; turning it on puts the row third, right after exonerated operations.
    /// </summary>
    public static readonly StyledProperty<bool> ShowUnaffectedOperationsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowUnaffectedOperations), false);

    public static readonly StyledProperty<string?> ExportOperationsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(ExportOperationsLabel), "Operaciones exportación");

    public static readonly StyledProperty<string?> ExportOperationsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(ExportOperationsValue), "S/ 0.00");

    /// <summary>
    /// Hidden by default; when visible the row sits between unaffected and free operations.
    /// </summary>
    public static readonly StyledProperty<bool> ShowExportOperationsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowExportOperations), false);

    public static readonly StyledProperty<string?> FreeOperationsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(FreeOperationsLabel), "Operaciones gratuitas");

    public static readonly StyledProperty<string?> FreeOperationsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(FreeOperationsValue), "S/ 0.00");

    /// <summary>
    /// Hidden by default; when visible the row comes right before discounts.
    /// </summary>
    public static readonly StyledProperty<bool> ShowFreeOperationsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowFreeOperations), false);

    public static readonly StyledProperty<string?> DiscountsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(DiscountsLabel), "Descuentos");

    public static readonly StyledProperty<string?> DiscountsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(DiscountsValue), "S/ 0.00");

    /// <summary>
    /// When visible, the discounts row is drawn just before IGV, not after the subtotal.
    /// </summary>
    public static readonly StyledProperty<bool> ShowDiscountsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowDiscounts), false);

    public static readonly StyledProperty<string?> AdvanceLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(AdvanceLabel), "Anticipo");

    public static readonly StyledProperty<string?> AdvanceValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(AdvanceValue), "S/ 0.00");

    /// <summary>
    /// The advance row is drawn after other charges and before the subtotal, so its place in the
    /// panel differs from its place in this declaration list.
    /// </summary>
    public static readonly StyledProperty<bool> ShowAdvanceProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowAdvance), false);

    public static readonly StyledProperty<string?> SubtotalLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(SubtotalLabel), "Subtotal");

    public static readonly StyledProperty<string?> SubtotalValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(SubtotalValue), "S/ 0.00");

    /// <summary>
    /// Off by default; when on, the subtotal row appears after the tax rows (IGV, ISC, ICBPER),
    /// other charges and advance, not ahead of them.
    /// </summary>
    public static readonly StyledProperty<bool> ShowSubtotalProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowSubtotal), false);

    public static readonly StyledProperty<string?> IgvLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(IgvLabel), "IGV");

    public static readonly StyledProperty<string?> IgvValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(IgvValue), "S/ 0.00");

    /// <summary>
    /// One of the three rows visible by default.
    /// </summary>
    public static readonly StyledProperty<bool> ShowIgvProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowIgv), true);

    public static readonly StyledProperty<string?> IscLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(IscLabel), "ISC");

    public static readonly StyledProperty<string?> IscValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(IscValue), "S/ 0.00");

    public static readonly StyledProperty<bool> ShowIscProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowIsc), false);

    public static readonly StyledProperty<string?> OtherTaxesLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(OtherTaxesLabel), "Otros tributos");

    public static readonly StyledProperty<string?> OtherTaxesValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(OtherTaxesValue), "S/ 0.00");

    /// <summary>
    /// Other taxes are drawn after the subtotal, away from the ISC and ICBPER rows, because of the
    /// AddRow order in BuildContent.
    /// </summary>
    public static readonly StyledProperty<bool> ShowOtherTaxesProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowOtherTaxes), false);

    public static readonly StyledProperty<string?> OtherChargesLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(OtherChargesLabel), "Otros cargos");

    public static readonly StyledProperty<string?> OtherChargesValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(OtherChargesValue), "S/ 0.00");

    public static readonly StyledProperty<bool> ShowOtherChargesProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowOtherCharges), false);

    public static readonly StyledProperty<string?> IcbperLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(IcbperLabel), "ICBPER");

    public static readonly StyledProperty<string?> IcbperValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(IcbperValue), "S/ 0.00");

    /// <summary>
    /// When visible, the ICBPER row is drawn straight after ISC, before other charges.
    /// </summary>
    public static readonly StyledProperty<bool> ShowIcbperProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowIcbper), false);

    public static readonly StyledProperty<string?> RoundingLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(RoundingLabel), "Redondeo");

    public static readonly StyledProperty<string?> RoundingValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(RoundingValue), "S/ 0.00");

    /// <summary>
    /// The rounding row is the last ordinary row, drawn just above the divider and total.
    /// </summary>
    public static readonly StyledProperty<bool> ShowRoundingProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowRounding), false);

    public static readonly StyledProperty<string?> TotalLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(TotalLabel), "Importe total");

    /// <summary>
    /// Shown in the total row with the total-specific classes, not the regular row classes.
    /// </summary>
    public static readonly StyledProperty<string?> TotalValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(TotalValue), "S/ 0.00");

    /// <summary>
    /// Controls both the divider border and the total row; turning it off removes both together.
    /// </summary>
    public static readonly StyledProperty<bool> ShowTotalProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowTotal), true);

    public static readonly StyledProperty<string?> AmountInWordsLabelProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(AmountInWordsLabel), "Son");

    /// <summary>
    /// A fixed string, not derived from TotalValue; changing the total does not update this text,
    /// so callers keep the two consistent.
    /// </summary>
    public static readonly StyledProperty<string?> AmountInWordsValueProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, string?>(nameof(AmountInWordsValue), "CERO Y 00/100 SOLES");

    /// <summary>
    /// Off by default; when on, the legend is appended below the total, or below the last visible
    /// row when the total is hidden.
    /// </summary>
    public static readonly StyledProperty<bool> ShowAmountInWordsProperty =
        AvaloniaProperty.Register<PeldevioInvoiceSummary, bool>(nameof(ShowAmountInWords), false);

    /// <summary>
    /// Lists all 50 registered properties (the title, the header flag and 16 label, value and flag
    /// triples) and is checked in OnPropertyChanged to decide whether to rebuild. A property added
    /// to the class but left out of this set will update its value without redrawing the panel. The
    /// set also keeps changes to inherited properties, Content among them, from starting a rebuild.
    /// </summary>
    private static readonly HashSet<AvaloniaProperty> RefreshProperties = new()
    {
        TitleProperty,
        ShowHeaderProperty,
        TaxedOperationsLabelProperty,
        TaxedOperationsValueProperty,
        ShowTaxedOperationsProperty,
        ExoneratedOperationsLabelProperty,
        ExoneratedOperationsValueProperty,
        ShowExoneratedOperationsProperty,
        UnaffectedOperationsLabelProperty,
        UnaffectedOperationsValueProperty,
        ShowUnaffectedOperationsProperty,
        ExportOperationsLabelProperty,
        ExportOperationsValueProperty,
        ShowExportOperationsProperty,
        FreeOperationsLabelProperty,
        FreeOperationsValueProperty,
        ShowFreeOperationsProperty,
        DiscountsLabelProperty,
        DiscountsValueProperty,
        ShowDiscountsProperty,
        AdvanceLabelProperty,
        AdvanceValueProperty,
        ShowAdvanceProperty,
        SubtotalLabelProperty,
        SubtotalValueProperty,
        ShowSubtotalProperty,
        IgvLabelProperty,
        IgvValueProperty,
        ShowIgvProperty,
        IscLabelProperty,
        IscValueProperty,
        ShowIscProperty,
        OtherTaxesLabelProperty,
        OtherTaxesValueProperty,
        ShowOtherTaxesProperty,
        OtherChargesLabelProperty,
        OtherChargesValueProperty,
        ShowOtherChargesProperty,
        IcbperLabelProperty,
        IcbperValueProperty,
        ShowIcbperProperty,
        RoundingLabelProperty,
        RoundingValueProperty,
        ShowRoundingProperty,
        TotalLabelProperty,
        TotalValueProperty,
        ShowTotalProperty,
        AmountInWordsLabelProperty,
        AmountInWordsValueProperty,
        ShowAmountInWordsProperty
    };

    /// <summary>
    /// Each wrapper below only reads or writes its styled property; redrawing happens in
    /// OnPropertyChanged, not in the setters.
    /// </summary>
    public string? Title
    {
        get => GetValue(TitleProperty);
        // Setting an equal value does not raise a property change, so no rebuild follows.
        set => SetValue(TitleProperty, value);
    }

    public bool ShowHeader
    {
        get => GetValue(ShowHeaderProperty);
        set => SetValue(ShowHeaderProperty, value);
    }

    public string? TaxedOperationsLabel
    {
        get => GetValue(TaxedOperationsLabelProperty);
        set => SetValue(TaxedOperationsLabelProperty, value);
    }

    /// <summary>
    /// Assigning a new string here causes a full rebuild, not just an update of this one row's
    /// text.
    /// </summary>
    public string? TaxedOperationsValue
    {
        get => GetValue(TaxedOperationsValueProperty);
        set => SetValue(TaxedOperationsValueProperty, value);
    }

    /// <summary>
    /// Toggling a flag rebuilds every row, since the panel is always recreated as a whole.
    /// </summary>
    public bool ShowTaxedOperations
    {
        get => GetValue(ShowTaxedOperationsProperty);
        set => SetValue(ShowTaxedOperationsProperty, value);
    }

    public string? ExoneratedOperationsLabel
    {
        get => GetValue(ExoneratedOperationsLabelProperty);
        set => SetValue(ExoneratedOperationsLabelProperty, value);
    }

    public string? ExoneratedOperationsValue
    {
        get => GetValue(ExoneratedOperationsValueProperty);
        set => SetValue(ExoneratedOperationsValueProperty, value);
    }

    public bool ShowExoneratedOperations
    {
        get => GetValue(ShowExoneratedOperationsProperty);
        set => SetValue(ShowExoneratedOperationsProperty, value);
    }

    public string? UnaffectedOperationsLabel
    {
        get => GetValue(UnaffectedOperationsLabelProperty);
        set => SetValue(UnaffectedOperationsLabelProperty, value);
    }

    public string? UnaffectedOperationsValue
    {
        get => GetValue(UnaffectedOperationsValueProperty);
        set => SetValue(UnaffectedOperationsValueProperty, value);
    }

    public bool ShowUnaffectedOperations
    {
        get => GetValue(ShowUnaffectedOperationsProperty);
        set => SetValue(ShowUnaffectedOperationsProperty, value);
    }

    public string? ExportOperationsLabel
    {
        get => GetValue(ExportOperationsLabelProperty);
        set => SetValue(ExportOperationsLabelProperty, value);
    }

    public string? ExportOperationsValue
    {
        get => GetValue(ExportOperationsValueProperty);
        set => SetValue(ExportOperationsValueProperty, value);
    }

    public bool ShowExportOperations
    {
        get => GetValue(ShowExportOperationsProperty);
        set => SetValue(ShowExportOperationsProperty, value);
    }

    public string? FreeOperationsLabel
    {
        get => GetValue(FreeOperationsLabelProperty);
        set => SetValue(FreeOperationsLabelProperty, value);
    }

    public string? FreeOperationsValue
    {
        get => GetValue(FreeOperationsValueProperty);
        set => SetValue(FreeOperationsValueProperty, value);
    }

    public bool ShowFreeOperations
    {
        get => GetValue(ShowFreeOperationsProperty);
        set => SetValue(ShowFreeOperationsProperty, value);
    }

    public string? DiscountsLabel
    {
        get => GetValue(DiscountsLabelProperty);
        set => SetValue(DiscountsLabelProperty, value);
    }

    public string? DiscountsValue
    {
        get => GetValue(DiscountsValueProperty);
        set => SetValue(DiscountsValueProperty, value);
    }

    public bool ShowDiscounts
    {
        get => GetValue(ShowDiscountsProperty);
        set => SetValue(ShowDiscountsProperty, value);
    }

    public string? AdvanceLabel
    {
        get => GetValue(AdvanceLabelProperty);
        set => SetValue(AdvanceLabelProperty, value);
    }

    public string? AdvanceValue
    {
        get => GetValue(AdvanceValueProperty);
        set => SetValue(AdvanceValueProperty, value);
    }

    public bool ShowAdvance
    {
        get => GetValue(ShowAdvanceProperty);
        set => SetValue(ShowAdvanceProperty, value);
    }

    public string? SubtotalLabel
    {
        get => GetValue(SubtotalLabelProperty);
        set => SetValue(SubtotalLabelProperty, value);
    }

    public string? SubtotalValue
    {
        get => GetValue(SubtotalValueProperty);
        set => SetValue(SubtotalValueProperty, value);
    }

    public bool ShowSubtotal
    {
        get => GetValue(ShowSubtotalProperty);
        set => SetValue(ShowSubtotalProperty, value);
    }

    public string? IgvLabel
    {
        get => GetValue(IgvLabelProperty);
        set => SetValue(IgvLabelProperty, value);
    }

    /// <summary>
    /// Like every value property, the text is placed right-aligned in the second column of its row.
    /// </summary>
    public string? IgvValue
    {
        get => GetValue(IgvValueProperty);
        set => SetValue(IgvValueProperty, value);
    }

    public bool ShowIgv
    {
        get => GetValue(ShowIgvProperty);
        set => SetValue(ShowIgvProperty, value);
    }

    public string? IscLabel
    {
        get => GetValue(IscLabelProperty);
        set => SetValue(IscLabelProperty, value);
    }

    public string? IscValue
    {
        get => GetValue(IscValueProperty);
        set => SetValue(IscValueProperty, value);
    }

    public bool ShowIsc
    {
        get => GetValue(ShowIscProperty);
        set => SetValue(ShowIscProperty, value);
    }

    public string? OtherTaxesLabel
    {
        get => GetValue(OtherTaxesLabelProperty);
        set => SetValue(OtherTaxesLabelProperty, value);
    }

    public string? OtherTaxesValue
    {
        get => GetValue(OtherTaxesValueProperty);
        set => SetValue(OtherTaxesValueProperty, value);
    }

    public bool ShowOtherTaxes
    {
        get => GetValue(ShowOtherTaxesProperty);
        set => SetValue(ShowOtherTaxesProperty, value);
    }

    public string? OtherChargesLabel
    {
        get => GetValue(OtherChargesLabelProperty);
        set => SetValue(OtherChargesLabelProperty, value);
    }

    public string? OtherChargesValue
    {
        get => GetValue(OtherChargesValueProperty);
        set => SetValue(OtherChargesValueProperty, value);
    }

    public bool ShowOtherCharges
    {
        get => GetValue(ShowOtherChargesProperty);
        set => SetValue(ShowOtherChargesProperty, value);
    }

    public string? IcbperLabel
    {
        get => GetValue(IcbperLabelProperty);
        set => SetValue(IcbperLabelProperty, value);
    }

    public string? IcbperValue
    {
        get => GetValue(IcbperValueProperty);
        set => SetValue(IcbperValueProperty, value);
    }

    public bool ShowIcbper
    {
        get => GetValue(ShowIcbperProperty);
        set => SetValue(ShowIcbperProperty, value);
    }

    public string? RoundingLabel
    {
        get => GetValue(RoundingLabelProperty);
        set => SetValue(RoundingLabelProperty, value);
    }

    public string? RoundingValue
    {
        get => GetValue(RoundingValueProperty);
        set => SetValue(RoundingValueProperty, value);
    }

    public bool ShowRounding
    {
        get => GetValue(ShowRoundingProperty);
        set => SetValue(ShowRoundingProperty, value);
    }

    public string? TotalLabel
    {
        get => GetValue(TotalLabelProperty);
        set => SetValue(TotalLabelProperty, value);
    }

    /// <summary>
    /// Unlike the other rows, the total never checks a flag inside AddRow; BuildContent passes true
    /// once ShowTotal has passed.
    /// </summary>
    public string? TotalValue
    {
        get => GetValue(TotalValueProperty);
        set => SetValue(TotalValueProperty, value);
    }

    public bool ShowTotal
    {
        get => GetValue(ShowTotalProperty);
        set => SetValue(ShowTotalProperty, value);
    }

    public string? AmountInWordsLabel
    {
        get => GetValue(AmountInWordsLabelProperty);
        set => SetValue(AmountInWordsLabelProperty, value);
    }

    /// <summary>
    /// Displayed with wrapping enabled, so long amount-in-words strings break across lines instead
    /// of widening the panel.
    /// </summary>
    public string? AmountInWordsValue
    {
        get => GetValue(AmountInWordsValueProperty);
        set => SetValue(AmountInWordsValueProperty, value);
    }

    public bool ShowAmountInWords
    {
        get => GetValue(ShowAmountInWordsProperty);
        set => SetValue(ShowAmountInWordsProperty, value);
    }

    /// <summary>
    /// Builds the tree once from the registered defaults, so the control shows the title, taxed
    /// operations, IGV and total rows before any property is set.
    /// </summary>
    public PeldevioInvoiceSummary()
    {
        BuildContent();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        // The base call runs first so that Avalonia's own handling of the change happens before
        // the content is rebuilt.
        base.OnPropertyChanged(change);

        // Filters to the summary's own properties; setting Content at the end of BuildContent
        // raises a change for ContentProperty, which is not in the set, so the rebuild does not
        // call itself again.
        if (RefreshProperties.Contains(change.Property))
        {
            // Rebuilds everything on each change, so setting several properties one after another
            // builds the tree once per change.
            BuildContent();
        }
    }

    /// <summary>
    /// Creates a fresh StackPanel on every call and fills it in a fixed order: heading, the
    /// fourteen optional rows, divider and total, then the legend. It reads the current property
    /// values and holds no state between calls, so the result depends only on those values at call
    /// time.
    /// </summary>
    private void BuildContent()
    {
        // Spacing is zero, so any gap between rows has to come from the row classes in the styles.
        var root = new StackPanel { Spacing = 0 };

        // Requires both conditions: ShowHeader true and a title with visible characters. For
        // example, Title set to "  " hides the heading even with ShowHeader true.
        if (ShowHeader && !string.IsNullOrWhiteSpace(Title))
        {
            root.Children.Add(new TextBlock
            {
                Text = Title,
                Classes = { "peldevio-invoice-summary-title" }
            });
        }

        // This order sets the on-screen layout and differs from the order the properties are
        // declared in; moving a line here moves that row in the panel.
        AddRow(root, ShowTaxedOperations, TaxedOperationsLabel, TaxedOperationsValue);
        AddRow(root, ShowExoneratedOperations, ExoneratedOperationsLabel, ExoneratedOperationsValue);
        AddRow(root, ShowUnaffectedOperations, UnaffectedOperationsLabel, UnaffectedOperationsValue);
        AddRow(root, ShowExportOperations, ExportOperationsLabel, ExportOperationsValue);
        AddRow(root, ShowFreeOperations, FreeOperationsLabel, FreeOperationsValue);
        AddRow(root, ShowDiscounts, DiscountsLabel, DiscountsValue);
        AddRow(root, ShowIgv, IgvLabel, IgvValue);
        AddRow(root, ShowIsc, IscLabel, IscValue);
        AddRow(root, ShowIcbper, IcbperLabel, IcbperValue);
        AddRow(root, ShowOtherCharges, OtherChargesLabel, OtherChargesValue);
        AddRow(root, ShowAdvance, AdvanceLabel, AdvanceValue);
        AddRow(root, ShowSubtotal, SubtotalLabel, SubtotalValue);
        AddRow(root, ShowOtherTaxes, OtherTaxesLabel, OtherTaxesValue);
        // Every AddRow call above returns at once when its flag is false, so hidden rows add
        // nothing, not even an empty placeholder.
        AddRow(root, ShowRounding, RoundingLabel, RoundingValue);

        // The divider is added only together with the total, so hiding the total also removes the
        // line above it.
        if (ShowTotal)
        {
            // An empty Border that only carries a class name; its size and look come entirely from
            // styles.
            root.Children.Add(new Border { Classes = { "peldevio-invoice-summary-divider" } });
            // isTotal switches the row, label and value to the total-specific class names so
            // styles can emphasise this line.
            AddRow(root, true, TotalLabel, TotalValue, isTotal: true);
        }

        // The legend is independent of ShowTotal and can show even when the total row is hidden.
        if (ShowAmountInWords)
        {
            root.Children.Add(new StackPanel
            {
                Classes = { "peldevio-invoice-summary-legend" },
                Spacing = 4,
                Children =
                {
                    new TextBlock
                    {
                        // Shown even when null or blank; only ShowAmountInWords decides whether
                        // the legend appears.
                        Text = AmountInWordsLabel,
                        Classes = { "peldevio-invoice-summary-legend-label" }
                    },
                    new TextBlock
                    {
                        Text = AmountInWordsValue,
                        TextWrapping = TextWrapping.Wrap,
                        Classes = { "peldevio-invoice-summary-legend-value" }
                    }
                }
            });
        }

        // Replaces any earlier content, including content a caller set on this ContentControl, and
        // drops the previous tree, so references held to old child elements no longer point at
        // what is on screen.
        Content = root;
    }

    /// <summary>
    /// Adds one two-column row to root, or nothing when isVisible is false. Label and value may be
    /// null; the text blocks are still created and simply show no text. Shared by every regular row
    /// and by the total row.
    /// </summary>
    private static void AddRow(Panel root, bool isVisible, string? label, string? value, bool isTotal = false)
    {
        if (!isVisible)
        {
            return;
        }

        // "*,Auto" lets the label take the remaining width while the value column shrinks to its
        // text, keeping amounts aligned on the right edge; ColumnSpacing keeps 12 units between
        // them.
        var row = new Grid
        {
            Classes = { isTotal ? "peldevio-invoice-summary-row-total" : "peldevio-invoice-summary-row" },
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12
        };

        // The label goes into column 0, the grid's default, so it needs no column assignment.
        row.Children.Add(new TextBlock
        {
            Text = label,
            Classes = { isTotal ? "peldevio-invoice-summary-total-label" : "peldevio-invoice-summary-label" }
        });

        var valueBlock = new TextBlock
        {
            Text = value,
            HorizontalAlignment = HorizontalAlignment.Right,
            Classes = { isTotal ? "peldevio-invoice-summary-total-value" : "peldevio-invoice-summary-value" }
        };

        // Sets the value block's column before adding it to the grid; without it the value would
        // sit in column 0 on top of the label.
        Grid.SetColumn(valueBlock, 1);
        row.Children.Add(valueBlock);

        // Rows are appended in call order, which is why the AddRow sequence in BuildContent
        // decides the visual order.
        root.Children.Add(row);
    }
}
