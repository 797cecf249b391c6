/*
 * Tests the world map control against its embedded data and the file and composite data providers.
 * Map data loads asynchronously, so Pump runs dispatcher jobs between short sleeps until a
 * condition holds, and ShowMap waits until MapData is set. Each region is drawn as a Path child
 * tagged with its region, so RegionPath finds it by code and At takes the center of its geometry
 * bounds, which serves directly as a window point because the map fills the window. The last test
 * checks that loads started under an older provider never overwrite data from a newer one.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Path = Avalonia.Controls.Shapes.Path;
using SolleVo.UiKit.Avalonia.Controls.Maps;
using SolleVo.UiKit.Avalonia.Controls.Maps.Data;
using Xunit;

namespace SolleVo.UiKit.Avalonia.Tests;

public class WorldMapTests
{
    // 720x360 window: the world's 360x180 map units are drawn at scale 2 from the top-left corner.
    private static (Window, PeldevioWorldMap) ShowMap(Func<PeldevioWorldMap, bool>? until = null)
    {
        var map = new PeldevioWorldMap();
        var window = new Window { Content = map, Width = 720, Height = 360 };
        window.Show();
        // With no until predicate, the ?? makes the wait end as soon as MapData is set.
        Pump(() => map.MapData != null && (until?.Invoke(map) ?? true));
        return (window, map);
    }

    private static void Pump(Func<bool> done)
    {
        // At most 500 rounds of 5 ms, about 2.5 s plus job time; the assert after the loop fails
        // the test if the condition still does not hold.
        for (var i = 0; i < 500 && !done(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    /// <summary>
    /// Halo paths are tagged with a string, not a region, so Single matches only the region's own
    /// path, and it throws if that code appears on no path or on more than one.
    /// </summary>
    private static Path RegionPath(PeldevioWorldMap map, string code) =>
        map.Children.OfType<Path>().Single(p => p.Tag is PeldevioMapRegion r && r.Code == code);

    private static Point At(PeldevioWorldMap map, string code) => RegionPath(map, code).Data!.Bounds.Center;

    /// <summary>
    /// The tasks are returned exactly as given, so the test decides when each load completes; with
    /// no regions task, every drill-down load returns null.
    /// </summary>
    private sealed class WorldFrom(Task<PeldevioMapData> world, Task<PeldevioMapData?>? regions = null) : IPeldevioMapDataProvider
    {
        public Task<PeldevioMapData> LoadWorldAsync() => world;
        public Task<PeldevioMapData?> LoadCountryRegionsAsync(string countryCode, PeldevioMapRegionLevel level) => regions ?? Task.FromResult<PeldevioMapData?>(null);
    }

    [AvaloniaFact]
    public void World_map_loads_embedded_world_and_draws_its_countries()
    {
        var (_, map) = ShowMap();

        Assert.Equal("world-countries", map.MapData!.Id);
        var paths = map.Children.OfType<Path>().ToList();
        Assert.True(paths.Count > 170);
        var peru = RegionPath(map, "PE");
        Assert.True(peru.IsEffectivelyVisible && peru.Bounds.Width > 0);
        // An unselected country is filled with the same muted-surface brush instance.
        Assert.Same(Application.Current!.FindResource("PeldevioBrushSurfaceMuted"), peru.Fill);
        // Peru lies around 70-81°W, 0-18°S: x = (lon + 180) * 2, y = (90 - lat) * 2.
        var b = peru.Data!.Bounds;
        // Peru's western edge near 81°W gives x = (−81 + 180) * 2 = 198, inside 195–200.
        Assert.InRange(b.Left, 195, 200);
        Assert.InRange(b.Right, 220, 225);
        // Its southern edge near 18°S gives y = (90 + 18) * 2 = 216.
        Assert.InRange(b.Bottom, 214, 218);
    }

    [AvaloniaFact]
    public void Click_on_a_country_selects_it()
    {
        var (window, map) = ShowMap();

        var br = At(map, "BR");
        // A press and release at the same point make a click, and RunJobs then runs the work the
        // click queued.
        window.MouseDown(br, MouseButton.Left);
        window.MouseUp(br, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal("BR", map.SelectedRegionCode);
        Assert.Null(map.CurrentCountryCode); // no regions shipped for Brazil
        Assert.Same(Application.Current!.FindResource("PeldevioBrushAccent"), RegionPath(map, "BR").Fill);
        // Selecting a country also adds a halo path that reuses the country's geometry.
        Assert.Contains(map.Children.OfType<Path>(), p => p.Tag is "halo" && p.Data == RegionPath(map, "BR").Data);
    }

    [AvaloniaFact]
    public async Task Selecting_PE_drills_into_its_regions_and_back()
    {
        var (window, map) = ShowMap();

        var pe = At(map, "PE");
        window.MouseDown(pe, MouseButton.Left);
        window.MouseUp(pe, MouseButton.Left);
        // Clicking PE starts a drill-down that loads asynchronously, so the test waits until the
        // map's data id changes.
        Pump(() => map.MapData!.Id == "pe-admin1");

        Assert.Equal("PE", map.CurrentCountryCode);
        Assert.Equal(26, map.Children.OfType<Path>().Count(p => p.Tag is PeldevioMapRegion r && r.ParentCode == "PE"));
        Assert.Contains(map.Children.OfType<TextBlock>(), t => t.Text == "Cusco" && t.IsEffectivelyVisible);

        var pecus = At(map, "PE-CUS");
        window.MouseDown(pecus, MouseButton.Left);
        window.MouseUp(pecus, MouseButton.Left);
        // A click at region level selects the region without drilling any further, so MapData
        // stays the same.
        Assert.Equal("PE-CUS", map.SelectedRegionCode);
        Assert.Equal("pe-admin1", map.MapData!.Id);

        // Drilling up restores the world data and clears the current country, but keeps the
        // country as the selection.
        await map.DrillUpAsync();
        Assert.Equal("world-countries", map.MapData!.Id);
        Assert.Null(map.CurrentCountryCode);
        Assert.Equal("PE", map.SelectedRegionCode);
    }

    [AvaloniaFact]
    public async Task File_provider_reads_a_folder_and_composite_falls_back()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        // The test JSON gives Bounds as [x, y, width, height]. GeographicBounds [−170, 68, −166,
        // 70] is read as two corners, so it becomes Rect(−170, 68, 4, 2).
        File.WriteAllText(System.IO.Path.Combine(dir, "xx-admin1.json"), """
            {"Id":"xx","Projection":"equirectangular","Bounds":[10,20,4,2],"GeographicBounds":[-170,68,-166,70],
             "Regions":[{"Code":"XX-A","Name":"A","ParentCode":"XX","Path":"M10 20L14 20L14 22Z","Bounds":[10,20,4,2],"Centroid":[12,21]}]}
            """);
        var file = new FilePeldevioMapDataProvider(dir);

        // The country code comes from the file name in upper case, so "xx-admin1.json" gives "XX".
        Assert.Equal(["XX"], file.GetAvailableCountries(PeldevioMapRegionLevel.Admin1));
        // The lookup ignores case, so asking for "xx" finds the same file.
        var xx = await file.LoadCountryRegionsAsync("xx", PeldevioMapRegionLevel.Admin1);
        Assert.Equal(new Rect(10, 20, 4, 2), xx!.Bounds);
        Assert.Equal(new Rect(-170, 68, 4, 2), xx.GeographicBounds);
        Assert.Equal("XX-A", Assert.Single(xx.Regions).Code);
        // A missing country file gives null, but a missing world file throws.
        Assert.Null(await file.LoadCountryRegionsAsync("PE", PeldevioMapRegionLevel.Admin1));
        await Assert.ThrowsAsync<FileNotFoundException>(file.LoadWorldAsync);

        // Judging by the asserts, the composite falls back to the embedded provider when the file
        // provider throws or returns null. Its set of available countries is the union of both
        // providers.
        var composite = new CompositePeldevioMapDataProvider(file, EmbeddedPeldevioMapDataProvider.Instance);
        Assert.Equal("world-countries", (await composite.LoadWorldAsync()).Id);
        Assert.Equal("pe-admin1", (await composite.LoadCountryRegionsAsync("PE", PeldevioMapRegionLevel.Admin1))!.Id);
        Assert.Equal("xx", (await composite.LoadCountryRegionsAsync("XX", PeldevioMapRegionLevel.Admin1))!.Id);
        Assert.True(composite.GetAvailableCountries(PeldevioMapRegionLevel.Admin1).SetEquals(["XX", "PE"]));

        // A slow provider's load that ends after the next provider's does not replace its map.
        var (_, map) = ShowMap();
        var slow = new TaskCompletionSource<PeldevioMapData>();
        // Setting DataProvider twice starts two loads; the first one stays pending until slow is
        // completed.
        map.DataProvider = new WorldFrom(slow.Task);
        map.DataProvider = new WorldFrom(Task.FromResult(xx));
        Pump(() => map.MapData == xx);
        var world = await composite.LoadWorldAsync();
        // The older load finishes after the newer one, and xx must stay in place.
        slow.SetResult(world);
        Dispatcher.UIThread.RunJobs();
        Assert.Same(xx, map.MapData);

        // Nor does a drill-down that the next provider's load overtakes.
        var slowRegions = new TaskCompletionSource<PeldevioMapData?>();
        map.DataProvider = new WorldFrom(Task.FromResult(xx), slowRegions.Task);
        // The drill-down starts under a provider whose regions task is still pending, and a new
        // provider then replaces it.
        var drill = map.DrillDownAsync("XX");
        map.DataProvider = new WorldFrom(Task.FromResult(world));
        Pump(() => map.MapData == world);
        slowRegions.SetResult(xx);
        // An overtaken drill-down reports false and leaves the newer world data in place.
        Assert.False(await drill);
        Assert.Same(world, map.MapData);
    }

    [AvaloniaFact]
    public void Marker_appears_at_its_coordinates()
    {
        var (window, map) = ShowMap();

        // A marker of Size 5 draws 10 wide at scale 2. Its center is x = (−77.04 + 180) * 2 =
        // 205.92 and y = (90 + 12.05) * 2 = 204.1.
        map.Markers = [new PeldevioMapMarker { Latitude = -12.05, Longitude = -77.04, Size = 5, Title = "Lima" }];
        window.UpdateLayout();

        // The marker is drawn as an Ellipse tagged with its marker object.
        var marker = map.Children.OfType<Ellipse>().Single(e => e.Tag is PeldevioMapMarker);
        Assert.True(marker.IsEffectivelyVisible);
        Assert.Equal(10, marker.Bounds.Width);
        Assert.Equal((-77.04 + 180) * 2, marker.Bounds.Center.X, 0.5);
        Assert.Equal((90 + 12.05) * 2, marker.Bounds.Center.Y, 0.5);
    }
}
