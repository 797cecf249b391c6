/*
 * Checks that the theme loaded by the test application supplies the kit's brushes, icon font and
 * templates. It also checks that icon names resolve to glyphs the font really contains. A glyph
 * counts as present when its code point maps to a non-zero index in the font's character map,
 * because index 0 is the font's missing-glyph shape.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using SolleVo.UiKit.Avalonia.Controls;
using Xunit;

namespace SolleVo.UiKit.Avalonia.Tests;

public class ThemeTests
{
    [AvaloniaFact]
    public void Window_with_the_kit_theme_resolves_palette_and_icon_font()
    {
        var window = new Window();
        window.Show();

        // Passing ActualThemeVariant makes the lookup also search variant-specific theme
        // dictionaries.
        Assert.True(window.TryFindResource("PeldevioBrushAccent", window.ActualThemeVariant, out var accent));
        Assert.IsAssignableFrom<ISolidColorBrush>(accent);
        Assert.True(window.TryFindResource("FluentSystemIcons", window.ActualThemeVariant, out var font));
        Assert.Same(FluentIconGlyphs.FontFamily, font);
        Assert.True(window.TryFindResource("DefaultCalendarDialogTemplate", window.ActualThemeVariant, out _));
    }

    [AvaloniaFact]
    public void Icon_names_resolve_case_insensitively_to_glyphs_of_the_font()
    {
        Assert.True(FluentIconGlyphs.TryResolve("ChevronDown", out var glyph));
        Assert.True(FluentIconGlyphs.TryResolve("chevrondown", out var lower));
        Assert.Equal(glyph, lower);
        Assert.False(FluentIconGlyphs.TryResolve("NoSuchIconName", out _));
        // A null name returns false rather than throwing.
        Assert.False(FluentIconGlyphs.TryResolve(null, out _));

        var typeface = new Typeface(FluentIconGlyphs.FontFamily).GlyphTypeface;
        // ConvertToUtf32 reads a full code point, so a glyph stored as a surrogate pair is looked
        // up correctly.
        Assert.NotEqual(0, typeface.CharacterToGlyphMap[char.ConvertToUtf32(glyph, 0)]);

        var root = new StackPanel { Children = { new PeldevioNavigationModuleSwitcher(), new PeldevioSearchResultItem(),
            new PeldevioSearchPanel { SearchText = "x" }, new PeldevioTextField { Value = "x", Clearable = true } } };
        TestUi.ShowInWindow(root, 400, 800);
        // Icon TextBlocks are picked by template part name or as the content of the text field's
        // clear button, and these four controls must yield exactly four of them.
        var icons = root.GetVisualDescendants().OfType<TextBlock>().Where(t => t.Name is "PART_Chevron" or "PART_IconText" or "PART_EmptyStateIcon"
            || t.Parent is Button b && b.Classes.Contains("peldevio-textfield-clear")).ToList();
        Assert.Equal(4, icons.Count);
        // A TextBlock that is not in the icon font maps to 0 and fails, so one assert checks both
        // the font and the glyph.
        Assert.All(icons, t => Assert.NotEqual(0, t.FontFamily == FluentIconGlyphs.FontFamily ? typeface.CharacterToGlyphMap[char.ConvertToUtf32(t.Text!, 0)] : 0));
    }

    [AvaloniaFact]
    public void Compiled_template_builds_named_parts_with_resolved_brushes()
    {
        var panel = new PeldevioPanel { Title = "Ventas", Content = new TextBlock { Text = "cuerpo" } };
        var window = new Window { Content = panel };
        window.Show();

        // The compiled template's single root is a Border whose background is the very same
        // surface brush instance found in the window's resources.
        var root = Assert.IsType<Border>(panel.GetVisualChildren().Single());
        Assert.Equal(window.FindResource("PeldevioBrushSurface"), root.Background);
        var title = panel.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "PART_Title");
        Assert.Equal("Ventas", title.Text);
        Assert.Equal(window.FindResource("PeldevioBrushTextHeading"), title.Foreground);
    }
}
