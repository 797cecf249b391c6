/*
 * Headless Avalonia tests for the kit's form, card, badge, list and accordion controls. Each test
 * shows a control in an 800×600 window through ShowInWindow and checks visible text through Shows
 * and named template parts. It then changes properties or sends mouse and text input straight to
 * the window, and checks the result. After a property change, UpdateLayout is called so the
 * template re-evaluates what it shows before Shows is read again. Mouse presses land on chosen
 * points so that a press hits one area of a control, such as a card's padding.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

public class FormAndCardTests
{
    /// <summary>
    /// The fixed 800×600 size gives stacked controls room to lay out their parts.
    /// </summary>
    private static Window Show(Control content) => ShowInWindow(content, 800, 600);

    [AvaloniaFact]
    public void Field_shows_label_required_mark_and_validation_message_when_invalid()
    {
        // A valid field shows its helper text and hides the validation message; setting IsInvalid
        // must swap the two.
        var field = new PeldevioField { Label = "Nombre", HelperText = "Como en el DNI", ValidationMessage = "Obligatorio", IsRequired = true, Content = new TextBox() };
        var window = Show(field);
        Assert.True(Shows(field, "Nombre") && Shows(field, "*") && Shows(field, "Como en el DNI"));
        Assert.False(Shows(field, "Obligatorio"));

        field.IsInvalid = true;
        window.UpdateLayout();
        Assert.True(Shows(field, "Obligatorio"));
        Assert.False(Shows(field, "Como en el DNI"));
    }

    [AvaloniaFact]
    public void Headers_show_their_texts_and_actions()
    {
        var section = new PeldevioSectionHeader { Title = "Datos", HeaderActions = new Button { Content = "Editar" } };
        var form = new PeldevioFormHeader { Title = "Factura", StatusText = "Borrador" };
        var footer = new PeldevioFormFooter { LeftContent = new TextBlock { Text = "Guardado" }, Content = new Button { Content = "Aceptar" } };
        var window = Show(new StackPanel { Children = { section, form, footer } });
        Assert.True(Shows(section, "Datos") && Shows(section, "Editar"));
        // No Description is set, so PART_Description must be hidden rather than left as an empty
        // line.
        Assert.False(section.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "PART_Description").IsVisible);
        Assert.True(Shows(form, "Factura") && Shows(form, "Borrador"));
        Assert.True(Shows(footer, "Guardado") && Shows(footer, "Aceptar"));
    }

    [AvaloniaFact]
    public void Checkbox_shows_a_box_and_three_state_cycles_check_state()
    {
        // With ThreeState on and a start of false, each click advances the cycle one step.
        var box = new PeldevioCheckbox { Content = "Activo", ThreeState = true, CheckState = false };
        var window = Show(box);
        Assert.Contains(box.GetVisualDescendants().OfType<Border>(), b => b.Name == "NormalRectangle" && b.Bounds.Width > 0);
        var states = new List<bool?>();
        var point = box.Bounds.Center;
        // Three presses from false give true, then null (indeterminate), then false again, so
        // Value ends false.
        for (var i = 0; i < 3; i++)
        {
            window.MouseDown(point, MouseButton.Left);
            window.MouseUp(point, MouseButton.Left);
            states.Add(box.CheckState);
        }
        Assert.Equal(new bool?[] { true, null, false }, states);
        Assert.False(box.Value);
    }

    [AvaloniaFact]
    public void Toggle_switches_and_shows_its_messages()
    {
        var toggle = new PeldevioToggle { CheckedMessage = "Sí", UncheckedMessage = "No" };
        var window = Show(toggle);
        Assert.True(Shows(toggle, "No"));
        toggle.Value = true;
        window.UpdateLayout();
        Assert.True(toggle.IsChecked);
        Assert.True(Shows(toggle, "Sí"));
    }

    [AvaloniaFact]
    public void Date_range_picker_takes_the_dates_picked_in_its_two_pickers()
    {
        var range = new PeldevioDateRangePicker();
        var bound = new PeldevioDatePicker();
        // The binding puts range.Tag behind bound's Value, so the picker's writes can be read back
        // from Tag: picking 2 May stores a DateTimeOffset there.
        bound.Bind(PeldevioDatePicker.ValueProperty, new global::Avalonia.Data.Binding(nameof(Control.Tag)) { Source = range });
        Show(new StackPanel { Children = { range, bound } });
        Assert.True(Shows(range, "Desde") && Shows(range, "Hasta"));
        // The first picker found is the "Desde" start and the second the "Hasta" end; their dates
        // flow into StartValue and EndValue.
        var pickers = range.GetVisualDescendants().OfType<PeldevioDatePicker>().ToList();
        pickers[0].SelectedDate = new DateTime(2024, 3, 1);
        pickers[1].SelectedDate = new DateTime(2024, 3, 31);
        Assert.Equal(new DateTime(2024, 3, 1), range.StartValue?.Date);
        Assert.Equal(new DateTime(2024, 3, 31), range.EndValue?.Date);
        bound.SelectedDate = new DateTime(2024, 5, 2);
        Assert.Equal(new DateTime(2024, 5, 2), (range.Tag as DateTimeOffset?)?.Date);
        // The moment is 15:30 at UTC−5 on 3 June; bound shows only that date, and Tag keeps the
        // exact moment with its offset.
        var moment = new DateTimeOffset(2024, 6, 3, 15, 30, 0, TimeSpan.FromHours(-5));
        range.Tag = moment; // a bound moment shows its date and is not written back
        Assert.Equal(new DateTime(2024, 6, 3), bound.SelectedDate);
        Assert.Equal(moment, range.Tag);
    }

    [AvaloniaFact]
    public void Card_shows_title_subtitle_footer_and_raises_click_when_clickable()
    {
        // IsClickable starts on; the later presses test which input counts as a click.
        var card = new PeldevioCard { Title = "Ventas", Subtitle = "Marzo", Footer = new TextBlock { Text = "Ver más" }, Content = new TextBlock { Text = "Cuerpo" }, IsClickable = true };
        var window = Show(card);
        Assert.True(Shows(card, "Ventas") && Shows(card, "Marzo") && Shows(card, "Ver más") && Shows(card, "Cuerpo"));
        var clicks = 0;
        card.Click += (_, _) => clicks++;
        // A card-local (20, 20) is mapped into window coordinates so the press hits the card
        // itself and none of its text children.
        var point = card.TranslatePoint(new Point(20, 20), window)!.Value; // the card's padding, nothing else there
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        window.MouseDown(point, MouseButton.Right); // a right click, and a press dragged off the card, are no click
        window.MouseUp(point, MouseButton.Right);
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(new Point(-20, -20), MouseButton.Left);
        // Once IsClickable is off, a clean left click is ignored, so of four press pairs only the
        // first counts.
        card.IsClickable = false;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Assert.Equal(1, clicks);
    }

    [AvaloniaFact]
    public void Stat_card_shows_value_and_delta_and_badge_shows_status_text()
    {
        var runs = 0;
        // DeltaDirection is Down although the text reads "+5%", so the delta's foreground must not
        // be the success brush; the command's CanExecute returns false.
        var stat = new PeldevioStatCard { Title = "Ingresos", Value = "1.200", DeltaText = "+5%", DeltaDirection = PeldevioDeltaDirection.Down, IsClickable = true, Command = new RelayCommand(() => runs++, () => false) };
        var summary = new PeldevioSummaryCard { Title = "Pedidos", Value = "30", DeltaText = "-2%" };
        var badge = new PeldevioStatusBadge();
        var window = Show(new StackPanel { Children = { stat, summary, badge } });
        Assert.True(Shows(stat, "Ingresos") && Shows(stat, "1.200") && Shows(stat, "+5%"));
        Assert.True(Shows(summary, "Pedidos") && Shows(summary, "-2%"));
        Assert.True(Shows(badge, "Completado"));
        var delta = stat.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "PART_Delta");
        Assert.NotEqual(stat.FindResource("PeldevioBrushSuccess"), delta.Foreground);
        stat.Background = global::Avalonia.Media.Brushes.White; // the whole card takes the press
        // Only a press is sent, at a card-local (10, 10); runs stays 0 because the command cannot
        // execute.
        window.MouseDown(stat.TranslatePoint(new Point(10, 10), window)!.Value, MouseButton.Left);
        Assert.Equal(0, runs); // the command can't run now
        stat.Command = new RelayCommand(() => runs++);
        // The new command can execute, but a right press must still not run it.
        window.MouseDown(stat.TranslatePoint(new Point(10, 10), window)!.Value, MouseButton.Right);
        Assert.Equal(0, runs); // nor on a right press
        // A new badge defaults to the "Completado" text; switching Status to Failed changes the
        // text to "Rechazado" and swaps the background.
        var completed = badge.Background;
        badge.Status = PeldevioTransactionStatus.Failed;
        Assert.Equal("Rechazado", badge.Text);
        Assert.NotEqual(completed, badge.Background);
        // A text set with the "chip-" prefix reads back without it.
        badge.Text = "chip-Revisar";
        Assert.Equal("Revisar", badge.Text);
    }

    [AvaloniaFact]
    public void Timeline_item_shows_title_and_timestamp_and_items_control_its_empty_text()
    {
        var item = new PeldevioTimelineItem { Title = "Factura emitida", Timestamp = "10:45" };
        // EmptyText shows while there are no items; the fixed height gives the empty list room to
        // display it.
        var list = new PeldevioItemsControl { EmptyText = "Nada por aquí", Height = 200 };
        var window = Show(new StackPanel { Children = { item, list } });
        Assert.True(Shows(item, "Factura emitida") && Shows(item, "10:45"));
        Assert.True(Shows(list, "Nada por aquí"));

        // Once ItemsSource has an item, the empty text goes and the item's text shows.
        list.ItemsSource = new[] { "Uno" };
        window.UpdateLayout();
        Assert.False(Shows(list, "Nada por aquí"));
        Assert.True(Shows(list, "Uno"));
    }

    [AvaloniaFact]
    public void Accordion_in_single_mode_keeps_one_item_open_and_items_get_their_own_data_context()
    {
        // An ObservableCollection lets the later Add reach the accordion and add a third item.
        var source = new System.Collections.ObjectModel.ObservableCollection<string> { "Datos", "Pagos" };
        var accordion = new PeldevioAccordion
        {
            SelectionMode = AccordionSelectionMode.Single,
            ItemsSource = source,
            ItemTemplate = new global::Avalonia.Controls.Templates.FuncDataTemplate<string>((_, _) => new TextBlock(), true)
        };
        var window = Show(accordion);
        // Each generated PeldevioAccordionItem is a direct child whose DataContext is its own
        // source string.
        var items = accordion.Children.OfType<PeldevioAccordionItem>().ToList();
        Assert.Equal(new object[] { "Datos", "Pagos" }, items.Select(i => i.DataContext));
        Assert.True(Shows(items[0], "Datos"));
        items[1].Subtitle = "Tarjeta";
        window.UpdateLayout();
        Assert.True(Shows(items[1], "Tarjeta"));

        // In Single mode, expanding the second item collapses the first.
        items[0].IsExpanded = true;
        items[1].IsExpanded = true;
        window.UpdateLayout();
        Assert.False(items[0].IsExpanded);
        Assert.True(items[1].IsExpanded);

        // The header takes the brush the app sets, over the theme's.
        items[0].HeaderBackground = global::Avalonia.Media.Brushes.Red;
        Assert.Same(global::Avalonia.Media.Brushes.Red, items[0].GetVisualDescendants().OfType<Border>().Single(b => b.Name == "PART_HeaderHost").Background);

        // A template applied again still animates its content.
        var template = items[0].Template;
        items[0].Template = null;
        window.UpdateLayout();
        items[0].Template = template;
        window.UpdateLayout();
        Assert.True(items[0].GetVisualDescendants().OfType<Border>().Single(b => b.Name == "PART_ContentBorder").Transitions?.Count > 0);

        source.Add("Envío");
        window.UpdateLayout();
        Assert.True(Shows(accordion, "Envío"));
        // AllowMultipleExpanded set to false maps to Single selection mode.
        Assert.Equal(AccordionSelectionMode.Single, new PeldevioAccordion { AllowMultipleExpanded = false }.SelectionMode);
    }

    [AvaloniaFact]
    public void Text_field_takes_typed_text_and_numeric_mode_rejects_letters()
    {
        var field = new PeldevioTextField { Label = "Importe" };
        var window = Show(field);
        Assert.True(Shows(field, "Importe"));
        // The first TextBox in the field's template is the editor that typed text goes to.
        var box = field.GetVisualDescendants().OfType<TextBox>().First();
        box.Focus();
        // Without a numeric mode, letters pass through, so "12a" is kept whole.
        window.KeyTextInput("12a");
        Assert.Equal("12a", field.Value);

        // Text is cleared first so the value restarts; in "Integer" mode typing "4b5" drops the
        // letter and leaves "45".
        field.NumericMode = "Integer";
        box.Text = "";
        window.KeyTextInput("4b5");
        Assert.Equal("45", field.Value);

        // Clearable with an end icon: the clear button stands in for the icon while there is a value.
        field.EndIcon = "€";
        field.Clearable = true;
        window.UpdateLayout();
        // The field still holds "45", so the clear button replaces the "€" icon, which comes back
        // once Value is null.
        Assert.False(Shows(field, "€"));
        field.Value = null;
        window.UpdateLayout();
        Assert.True(Shows(field, "€"));

        // Put in a dark scope before it had a window, the field still takes the theme's surface brush.
        var dark = new PeldevioTextField();
        window.Content = new ThemeVariantScope { RequestedThemeVariant = global::Avalonia.Styling.ThemeVariant.Dark, Child = dark };
        window.UpdateLayout();
        // The brush is resolved from the dark field itself, so the compare uses the dark variant's
        // PeldevioBrushSurface instance.
        Assert.Contains(dark.GetVisualDescendants().OfType<Border>(), b => b.Background == dark.FindResource("PeldevioBrushSurface"));
    }

    [AvaloniaFact]
    public void Summary_surface_shows_title_and_footer_texts()
    {
        // The surface must show its title, the SourceText in its footer, and its content.
        var surface = new PeldevioSummarySurface { Title = "Resumen", SourceText = "ERP", Content = new TextBlock { Text = "Total" } };
        Show(surface);
        Assert.True(Shows(surface, "Resumen") && Shows(surface, "ERP") && Shows(surface, "Total"));
    }
}
