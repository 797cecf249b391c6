using Avalonia.Markup.Xaml;

namespace SolleVo.UiKit.Avalonia.Themes;

/// <summary>
/// The kit's theme: an app adds it after FluentTheme (<c>&lt;themes:PeldevioTheme /&gt;</c>).
/// It holds the palette, the kit's style files and the templates of the controls.
/// </summary>
public partial class PeldevioTheme : global::Avalonia.Styling.Styles
{
    /// <summary>
    /// The XAML loader fills this instance, so the palette, styles and templates exist once
    /// construction ends.
    /// </summary>
    public PeldevioTheme()
    {
        AvaloniaXamlLoader.Load(this);
        CompiledAvaloniaXaml.AvaloniaResources.LoadPeldevioTheme(this);
    }
}
