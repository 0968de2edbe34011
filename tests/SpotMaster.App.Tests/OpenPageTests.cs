/*
 * Checks that PagePreview loads each page of a captured two-page PDF with its page count, a PNG, a
 * size and identified objects, and that loading page 0 of a text file fails. Each test gets a
 * fresh temporary folder, which is deleted with its contents on dispose.
 */
using SpotMaster.App;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Tests;

namespace SpotMaster.App.Tests;

public sealed class OpenPageTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("spotmaster-").FullName;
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
        // Capturing the text file is not asserted to fail; only the page load must throw.
        using var broken = await PdfSourceSession.CaptureAsync(notPdf);
        await Assert.ThrowsAnyAsync<Exception>(() => PagePreview.LoadAsync(broken, 0, default));
    }
}
