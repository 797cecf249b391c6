/*
 * Registers the headless test application for every [AvaloniaFact] in this assembly. Initialize
 * adds the Fluent theme and then the kit's theme, so controls under test find the kit's templates
 * and resources.
 */
using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using SolleVo.UiKit.Avalonia.Themes;

[assembly: AvaloniaTestApplication(typeof(SolleVo.UiKit.Avalonia.Tests.TestApp))]

namespace SolleVo.UiKit.Avalonia.Tests;

public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new PeldevioTheme());
    }
}
