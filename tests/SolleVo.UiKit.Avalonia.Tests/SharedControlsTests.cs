/*
 * Headless UI tests for the shared controls. Each test shows a control in a 500x300 window through
 * the shared helper and then inspects the built visual tree. Shown<T> keeps only descendants that
 * are effectively visible and have a non-zero size, so the counts cover what was actually laid out
 * rather than every template part. The search box test sends real keyboard input through the
 * window, so the text box must have focus before typing.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;
using static SolleVo.UiKit.Avalonia.Tests.TestUi;

namespace SolleVo.UiKit.Avalonia.Tests;

public class SharedControlsTests
{
    /// <summary>
    /// A fixed 500x300 window gives every test the same known area to measure against.
    /// </summary>
    private static Window Show(Control control) => ShowInWindow(control, 500, 300);

    /// <summary>
    /// Both checks are needed: IsEffectivelyVisible drops parts hidden by an ancestor, and the
    /// bounds check drops parts that laid out at zero size.
    /// </summary>
    private static IEnumerable<T> Shown<T>(Visual root) where T : Visual =>
        root.GetVisualDescendants().OfType<T>().Where(v => v.IsEffectivelyVisible && v.Bounds.Width > 0 && v.Bounds.Height > 0);

    [AvaloniaFact]
    public void SearchBox_typing_reaches_a_bound_caller_and_clear_and_search_raise_their_events()
    {
        var source = new TextBlock();
        var box = new PeldevioSearchBox();
        // No Mode is set, so the binding relies on TextProperty's default binding mode; the
        // asserts below need text to flow both ways, from typing into source.Text and from
        // source.Text into the input.
        box.Bind(PeldevioSearchBox.TextProperty, new Binding(nameof(source.Text)) { Source = source });
        int searched = 0, cleared = 0;
        box.SearchClicked += (_, _) => searched++;
        box.ClearClicked += (_, _) => cleared++;
        var window = Show(box);
        var input = box.GetVisualDescendants().OfType<TextBox>().Single();
        // Judging by the asserts, buttons[0] is the clear button: it is hidden while the text is
        // empty and raises ClearClicked. buttons[1] raises SearchClicked.
        var buttons = box.GetVisualDescendants().OfType<Button>().ToList();
        Assert.Equal(PeldevioSearchBox.DefaultPlaceholder, input.PlaceholderText);
        Assert.False(buttons[0].IsVisible);

        // KeyTextInput goes to the focused element, so focusing first is what routes "pedidos"
        // into the inner TextBox.
        input.Focus();
        window.KeyTextInput("pedidos");
        Assert.Equal("pedidos", source.Text);
        // Layout must run before Shown filters by bounds; otherwise the clear button that just
        // became visible could still measure zero.
        window.UpdateLayout();
        Assert.Equal(2, Shown<Button>(box).Count());

        // Pressing Enter in the input and clicking the search button each raise SearchClicked
        // once, which gives the count of 2 below.
        window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, "\r");
        buttons[1].RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal(2, searched);

        buttons[0].RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // Clearing empties the bound source and the input and fires ClearClicked exactly once; a
        // tuple checks all three in one assert.
        Assert.Equal(("", "", 1), (source.Text, input.Text, cleared));
        Assert.False(buttons[0].IsVisible);

        // Setting the source checks the other direction of the binding, from the caller into the
        // input.
        source.Text = "abc";
        Assert.Equal("abc", input.Text);
        // The progress bar appears only after a layout pass gives it real bounds.
        box.IsSearching = true;
        window.UpdateLayout();
        Assert.Single(Shown<ProgressBar>(box));
    }

    [AvaloniaFact]
    public void CommandSearchBox_shows_its_compact_layout_without_search_button()
    {
        // The compact variant is checked against fixed metrics: its placeholder, 13pt text,
        // padding, corner radius and spacing.
        var box = new PeldevioCommandSearchBox();
        Show(box);
        var input = box.GetVisualDescendants().OfType<TextBox>().Single();
        Assert.Equal("Buscar herramientas, comandos y ayuda", input.PlaceholderText);
        Assert.Equal(13, input.FontSize);
        Assert.Contains(Shown<Border>(box), b => b.Padding == new Thickness(9, 5, 8, 4));
        Assert.Contains(Shown<Border>(box), b => b.CornerRadius == new CornerRadius(6));
        // Unlike the plain search box, no button is shown at all, even while the text is empty.
        Assert.Empty(Shown<Button>(box));
        // First() in descendant order picks the outermost Grid, which is the one whose column
        // spacing is checked.
        Assert.Equal(6, box.GetVisualDescendants().OfType<Grid>().First().ColumnSpacing);
        Assert.Contains(Shown<TextBlock>(box), t => t.FontFamily == FluentIconGlyphs.FontFamily && t.FontSize == 14);
    }

    [AvaloniaFact]
    public void Skeleton_draws_one_bar_per_line_or_a_single_shape()
    {
        // Three lines at width 200 should give three shape bars, each stretched across the full
        // 200.
        var skeleton = new PeldevioSkeleton { Lines = 3, Height = 72, Width = 200 };
        Show(skeleton);
        var bars = Shown<Border>(skeleton).Where(b => b.Classes.Contains("peldevio-skeleton-shape")).ToList();
        Assert.Equal(3, bars.Count);
        Assert.All(bars, b => Assert.Equal(200, b.Bounds.Width));
        Assert.NotNull(bars[0].Background);

        skeleton.Variant = "circle";
        // The Variant change only affects bounds after a new layout pass, and Shown filters on
        // bounds.
        skeleton.UpdateLayout();
        Assert.Single(Shown<Border>(skeleton).Where(b => b.Classes.Contains("peldevio-skeleton-shape")));
    }

    [AvaloniaFact]
    public void EmptyState_shows_title_and_icon_glyph()
    {
        var empty = new PeldevioEmptyState { Title = "Sin módulos", IconKey = "Search" };
        Show(empty);
        var texts = Shown<TextBlock>(empty).ToList();
        Assert.Contains(texts, t => t.Text == "Sin módulos");
        // The icon text must be the exact glyph that TryResolve returns for the same IconKey,
        // drawn in the icon font.
        Assert.Contains(texts, t => t.FontFamily == FluentIconGlyphs.FontFamily && FluentIconGlyphs.TryResolve("Search", out var g) && t.Text == g);
    }

    [AvaloniaFact]
    public void Badge_shows_its_content_as_a_tinted_chip()
    {
        var badge = new PeldevioBadge { Content = "12", BadgeSize = PeldevioBadgeSize.Small, Appearance = PeldevioBadgeAppearance.Tint };
        // A vertical StackPanel measures the badge with unbounded height, so the height checked
        // below is the badge's own, not the window's 300.
        Show(new StackPanel { Children = { badge } });
        Assert.Contains(Shown<TextBlock>(badge), t => t.Text == "12" && t.FontSize == 11);
        Assert.IsAssignableFrom<ISolidColorBrush>(badge.Background);
        // A Small badge still has to be at least 16 tall.
        Assert.True(badge.Bounds.Height >= 16);
    }
}
