/*
 * Checks that a captured PDF source opens into page previews and that the shipped samples open
 * with their white tints. The first test loads pages 0 and 1 of a two-page file, then shows that a
 * file that is not a PDF still captures as a session but fails once a page is loaded. The second
 * test reads each sample's "White" source plate and then scans the main window's layout source to
 * confirm that every save item names a sample that exists.
 */
using SpotMaster.App;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Tests;

namespace SpotMaster.App.Tests;

public sealed class OpenPageTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("spotmaster-").FullName;
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temporary folder, and
    /// it is removed recursively with everything inside it.
    /// </summary>
    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public async Task OpenAPdfAndItsPages()
    {
        var pdf = TestPdf.TwoPages(Path.Combine(_dir, "art.pdf"));
        using var source = await PdfSourceSession.CaptureAsync(pdf);
        var first = await PagePreview.LoadAsync(source, 0, default);
        Assert.Equal(2, first.Data.PageCount);
        Assert.NotEmpty(first.Png);
        Assert.True(first.Width > 0 && first.Height > 0);
        Assert.Contains(first.Data.Objects, o => o.Id.Length > 0);
        var second = await PagePreview.LoadAsync(source, 1, default);
        Assert.Equal(1, second.Data.PageIndex);

        var notPdf = Path.Combine(_dir, "note.pdf");
        File.WriteAllText(notPdf, "not a PDF at all");
        using var broken = await PdfSourceSession.CaptureAsync(notPdf);
        // Capture alone succeeds on the text file; the failure only surfaces when a page is
        // loaded.
        await Assert.ThrowsAnyAsync<Exception>(() => PagePreview.LoadAsync(broken, 0, default));
    }

    [Fact]
    public async Task TheSamplesOfTheFileMenuShipAndOpen()
    {
        // Beside the program, where the File menu's handlers look for them.
        var samples = Path.Combine(AppContext.BaseDirectory, "samples");
        foreach (var (name, tints) in new[] { ("koi-practice.pdf", new[] { 100, 50 }), ("white-test-sheet.pdf", new[] { 100, 75, 50, 25, 10 }) })
        {
            using var source = await PdfSourceSession.CaptureAsync(Path.Combine(samples, name));
            var page = await PagePreview.LoadAsync(source, 0, default);
            var white = Assert.Single(page.SourcePlates, p => p.Name == "White").Coverage;
            foreach (var tint in tints)
                Assert.Contains(white, v => Math.Abs(v - tint * 255 / 100.0) < 2);
            Assert.Contains(page.Data.Objects, o => o.Id.Length > 0);
        }
        // Every save item of the menu names a sample that ships.
        var layout = File.ReadAllText(Path.Combine(VelvaZa.Color.Tests.Engines.Root, "SpotMaster.App", "src", "MainWindow.Layout.cs"));
        // Matches assignments such as PrintTestItem.Tag = "file.pdf", in any letter case, and
        // keeps only the quoted file name.
        var saved = System.Text.RegularExpressions.Regex.Matches(layout, @"(?i)PrintTestItem\.Tag = ""([^""]+)""").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(3, saved.Count);
        Assert.All(saved, file => Assert.True(File.Exists(Path.Combine(samples, file)), file));
    }
}
