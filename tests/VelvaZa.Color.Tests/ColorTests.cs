/*
 * Checks the colour stack against page 1 of the two-page test PDF, rendered at 72 dpi with
 * antialiasing off. It covers the CLI separation engine and its on-disk cache, plate statistics
 * and previews built from the rendered raster, the object tracer's paint kinds and colour
 * families, and reading a PSD that mutool writes directly, under a pixel budget, together with
 * file hashing. Each instance works in its own temporary folder, and the separation cache lives
 * inside it.
 */
using VelvaZa.Color.Objects;
using VelvaZa.Color.Profiles;
using VelvaZa.PdfCore.Tests;

namespace VelvaZa.Color.Tests;

public sealed class ColorTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-color-").FullName;
    readonly string _pdf;
    public ColorTests() => _pdf = TestPdf.TwoPages(Path.Combine(_dir, "art.pdf"));
    public void Dispose() => Directory.Delete(_dir, true);

    SeparationCache Cache() => new(Path.Combine(_dir, "cache"), SeparationCache.DefaultMaxBytes, null, _dir);

    /// <summary>
    /// With antialiasing off, edges are not blended, so plate bytes keep the exact tint values the
    /// assertions look for.
    /// </summary>
    async Task<SeparationRaster> RenderPage1(ISeparationRenderer renderer) =>
        await renderer.RenderAsync(_pdf, 1, ColorContext.Default with { Dpi = 72, AntiAliasBits = 0 });

    [Fact]
    public async Task CliEngineRendersProcessAndSpotPlatesAndReusesTheCache()
    {
        var renderer = SeparationEngines.Create(SeparationEngineKind.Cli, Cache());
        Assert.IsType<MuPdfCliSeparationRenderer>(renderer);
        Assert.Equal(2, await renderer.GetPageCountAsync(_pdf));
        // Pages are numbered from 1, so 0 and 3 fall outside the two-page document.
        foreach (var missing in new[] { 0, 3 })
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => renderer.RenderAsync(_pdf, missing, ColorContext.Default));
        var raster = await RenderPage1(renderer);
        // Page 1 is turned a quarter: 200 x 100 pt shows 100 x 200 px at 72 dpi.
        Assert.Equal((100, 200), (raster.Width, raster.Height));
        Assert.Equal(["Cyan", "Magenta", "Yellow", "Black"], raster.ProcessPlates.Select(p => p.Name));
        Assert.Equal("Spot1", Assert.Single(raster.SpotPlates).Name);
        Assert.False(raster.FromCache);
        Assert.NotNull(raster.Passport);
        // The same page and settings are rendered a second time; the raster now comes from the
        // cache with identical spot plate bytes.
        var again = await RenderPage1(renderer);
        Assert.True(again.FromCache);
        Assert.Equal(raster.Plates[4].Data, again.Plates[4].Data);
        // The CMYK rectangle carries 40% black (102 of 255); the spot plate has its CMYK equivalent.
        Assert.Contains((byte)102, again["Black"]!.Data);
        // The spot plate's equivalent magenta must equal 1 to two decimal places.
        Assert.Equal(1, again["Spot1"]!.Equivalent!.Value.M, 2);
    }

    [Fact]
    public async Task CoverageDensitometerPreviewAndHighlight()
    {
        var raster = await RenderPage1(new MuPdfCliSeparationRenderer(null, Cache()));
        var stats = new CoverageCalculator().Calculate(raster, null, 50);
        Assert.True(stats.TacMax >= 100);
        Assert.True(stats["Spot1"] > 0 && stats["Black"] > 0);
        Assert.True(stats.AreaOverLimitPercent > 0);
        // The reading is taken at (50, 100) with a sample size normalised from 5.
        var reading = Densitometer.Read(raster, 50, 100, Densitometer.NormalizeSize(5))!;
        Assert.NotNull(reading);
        // Sampling a position left of the raster yields no values.
        Assert.Empty(raster.Sample(-1, 0));
        // Index 3 is Black in the process plate order, and index 4 is the spot plate. The gray
        // preview is one BGRA pixel per raster pixel.
        var gray = SeparationPreview.PlateGrayBgra(raster, 3);
        Assert.Equal(raster.Width * raster.Height * 4, gray.Length);
        var highlight = SeparationPreview.PlateHighlightBgra(raster, 4);
        Assert.NotNull(highlight);
        Assert.Equal(64, ProofFrameKey.PlateSet(raster).Length);
    }

    [Fact]
    public async Task TraceFillsStrokesAndImagesWithTheirColourSpaces()
    {
        var tracer = new MuPdfCliObjectTracer();
        var page = await tracer.TracePageAsync(_pdf, 1);
        Assert.Contains(page.Objects, o => o.Kind == PaintKind.Fill);
        Assert.Contains(page.Objects, o => o.Kind == PaintKind.Stroke && o.ColorSpace.Family == ColorFamily.Spot);
        Assert.Contains(page.Objects, o => o.Kind == PaintKind.Image && o.ColorSpace.Family == ColorFamily.CMYK);
        // The page list "1,2" comes back in that page order.
        var pages = await tracer.TraceDocumentAsync(_pdf, "1,2");
        Assert.Equal([1, 2], pages.Select(p => p.Page));
        var media = await tracer.TracePageAsync(_pdf, 2, "MediaBox");
        Assert.Single(media.Objects);
        var text = TestPdf.Write(Path.Combine(_dir, "text.pdf"), "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /Font << /F1 << /Type /Font /Subtype /Type1 /BaseFont /Helvetica >> >> >> /Contents 4 0 R >>",
            TestPdf.Stream("", "0 0 0 1 k BT /F1 24 Tf 10 40 Td (Hi) Tj ET"));
        // The text page paints one CMYK black run of glyphs, so the trace holds exactly one Text
        // object.
        var glyphs = Assert.Single((await tracer.TracePageAsync(text, 1)).Objects);
        Assert.Equal(PaintKind.Text, glyphs.Kind);
        Assert.Equal(ColorFamily.CMYK, glyphs.ColorSpace.Family);
    }

    [Fact]
    public async Task PsdHashAndTestSheet()
    {
        var psd = Path.Combine(_dir, "p.psd");
        var mutool = MutoolLocator.Find()!;
        // Renders page 1 at 36 dpi straight to a CMYK PSD with spot plates, so that the PSD reader
        // can be tested apart from the renderers.
        var run = System.Diagnostics.Process.Start(mutool, ["draw", "-q", "-b", "CropBox", "-r", "36", "-M", "2", "-F", "psd", "-c", "cmyk", "-o", psd, _pdf, "1"]);
        await run.WaitForExitAsync();
        var raster = PsdReader.Read(psd, new Native.NativeRasterBudget());
        Assert.Equal(PlateKind.Spot, raster.Plates[4].Kind);
        // A budget of 100 pixels is far below the page's raster size at 36 dpi, so reading must
        // fail with the budget exception.
        Assert.Throws<Native.RasterBudgetExceededException>(() => PsdReader.Read(psd, new Native.NativeRasterBudget(MaximumPixels: 100)));
        // The synchronous and asynchronous hashes agree for the same file, and they differ for a
        // different file.
        Assert.Equal(FileHasher.HashFile(_pdf), await FileHasher.HashFileAsync(_pdf));
        Assert.NotEqual(FileHasher.HashFile(_pdf), FileHasher.HashFile(psd));
    }
}
