/*
 * Exercises the app's mask jobs on one shared page, built once in InitializeAsync as a PDF source
 * plus its loaded preview. The tests cover colour-region picking into a layer, replacement inside
 * a limit box, the automatic stock white with material letters, the growing and shrinking of
 * selective white, ink readings, the mask raster, the White PDF export (checked with qpdf),
 * project round trips and photo segmentation without models. Areas are compared in square points
 * through the Area helper, against figures derived from the page's shapes.
 */
using System.Diagnostics;
using System.Drawing;
using System.Text.Json.Nodes;
using SpotMaster.App;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Qpdf;
using VelvaZa.PdfCore.Queries;
using VelvaZa.PdfCore.Tests;

namespace SpotMaster.App.Tests;

/// <summary>The app's jobs on a 200 x 100 pt page: a magenta CMYK rectangle and a spot stroke on a kraft-coloured
/// material (the page background).</summary>
public sealed class WorkflowTests : IAsyncLifetime
{
    readonly string _dir = Directory.CreateTempSubdirectory("spotmaster-flow-").FullName;
    PdfSourceSession _source = null!;
    PagePreview _page = null!;
    // The rectangle spans x 10..110 and y 40..90 on the canvas (y down, in points).
    static readonly CanvasPoint Inside = new(50, 60);

    public async Task InitializeAsync()
    {
        // The page is filled with the kraft CMYK colour. A 100 x 50 magenta rectangle sits at PDF
        // x 10..110 and y 10..60, which becomes canvas y 40..90 on the 100 pt tall page. A 4 pt
        // Gold stroke runs from x 130 to 190 at y 50, covering 60 x 4 = 240 square points.
        var pdf = TestPdf.Write(Path.Combine(_dir, "art.pdf"),
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Resources << /ColorSpace << /CS0 [/Separation /Gold /DeviceCMYK 5 0 R] >> >> /Contents 4 0 R >>",
            TestPdf.Stream("", "0 0.25 0.5 0.45 k 0 0 200 100 re f 0 1 0 0 k 10 10 100 50 re f /CS0 CS 1 SCN 4 w 130 50 m 190 50 l S"),
            "<< /FunctionType 2 /Domain [0 1] /C0 [0 0 0 0] /C1 [0 0.2 1 0] /N 1 >>");
        _source = await PdfSourceSession.CaptureAsync(pdf);
        _page = await PagePreview.LoadAsync(_source, 0, default);
    }

    public Task DisposeAsync() { _source.Dispose(); Directory.Delete(_dir, true); return Task.CompletedTask; }

    /// <summary>
    /// Sums the absolute ring areas and divides by the square of the geometry units in one point,
    /// so the result reads in square points. For example, the rectangle should come to about 5000.
    /// </summary>
    static double Area(List<MaskBand> bands) => bands.Sum(b => Math.Abs(Clipper2Lib.Clipper.Area(b.Rings))) / Math.Pow(MaskGeometry.Point(1, 0).X, 2);

    [Fact]
    public async Task ColourRegionIntoALayerWithTolerance()
    {
        using Bitmap raster = await _page.RenderForEdgeAsync(_source, default);
        var picker = new ColorRegionPicker(_page.Data, raster, default);
        // A point left of the canvas maps to no pixel, which is reported as -1.
        Assert.Equal(-1, picker.PixelAt(new CanvasPoint(-5, 10)));
        var match = picker.At(Inside, 20, null, default);
        Assert.NotNull(match.Outline);
        Assert.True(picker.Matches(match, picker.PixelAt(Inside), Inside));
        var mask = PageMask.Empty.AddManualMask(out var layer);
        var stroke = MaskGeometry.CreateRegionEdit(_page.Data, mask, layer, match.Outline!.Area!, false, default)!;
        var area = Area(MaskGeometry.Build(_page.Data, mask.AddStroke(stroke, layer), false));
        // The region picked at tolerance 20 inside the rectangle should cover the rectangle's 100
        // x 50 = 5000 square points, within 5%.
        Assert.InRange(area, 100 * 50 * 0.95, 100 * 50 * 1.05);
        // A limit box keeps the region inside it; the largest tolerance takes the whole page.
        var limited = picker.Pick(picker.PixelAt(Inside), 20, new PhotoBox(new(20, 45), new(60, 80)), default)!;
        // This is the width of one raster pixel in points. The outline may overshoot the limit box
        // edges at x 20 and x 60 by up to one pixel.
        double pixel = 200.0 / raster.Width;
        Assert.True(limited.Outline!.Area!.SelectMany(r => r).All(p => p.X >= 20 - pixel && p.X <= 60 + pixel));
        // Replace: inside the limit box the layer becomes the picked region, whatever it held there.
        var box = new PhotoBox(new(20, 45), new(60, 80));
        var held = mask.AddStroke(stroke, layer);
        // The held layer already covers the whole box (x 20..60, y 45..80 lies inside the
        // rectangle), so the replacement changes nothing and returns the same mask instance.
        Assert.Same(held, MaskGeometry.ReplaceInsidePhotoBox(_page.Data, held, layer, box, limited.Outline.Area!, default));
        var replaced = MaskGeometry.ReplaceInsidePhotoBox(_page.Data, mask, layer, box, limited.Outline.Area!, default);
        // Starting from an empty layer, the result is just the picked region clipped to the box:
        // 40 x 35 = 1400 square points, within 40.
        Assert.Equal(40 * 35, Area(MaskGeometry.Build(_page.Data, replaced, false)), tolerance: 40);
        // At the widest tolerance, 255, the pick spreads past the rectangle, so its covered area
        // must exceed that of the tolerance-20 match.
        var everything = picker.Pick(picker.PixelAt(Inside), 255, null, default)!;
        Assert.True(MaskGeometry.Coverage(everything.Outline!.Area!).Sum(Clipper2Lib.Clipper.Area) > MaskGeometry.Coverage(match.Outline.Area!).Sum(Clipper2Lib.Clipper.Area));
    }

    [Fact]
    public async Task AutomaticAndSelectiveWhite()
    {
        using Bitmap raster = await _page.RenderForUnderbaseAsync(_source, default);
        var coverage = StockWhiteRaster.Calculate(_page.Data, raster, UnderbaseSettings.Default, default);
        Assert.NotEmpty(coverage.White);
        var mask = MaterialUnderbase.InstallStock(PageMask.Empty, coverage, false, false, false, out var layer);
        Assert.NotNull(mask.Material);
        Assert.True(mask.IsInPrint(layer!));
        var white = Area(MaskGeometry.Build(_page.Data, mask.ForPrint(), false));
        // White goes under the artwork, not under the bare material: the rectangle and the stroke,
        // less the choke.
        Assert.InRange(white, 100 * 50 * 0.9, (100 * 50 + 60 * 4) * 1.05);
        // Material letters: the shapes in the sampled material colour clear CMYK and carry no white.
        int color = MaterialUnderbase.Sample(_page.Data, raster, Inside);
        // Inside lies in the rectangle, so the sampled colour is the rectangle's. The search box
        // (x 0..120) holds the rectangle but not the stroke at x 130..190.
        var letters = MaterialUnderbase.FindLetters(_page.Data, raster, color, new PhotoBox(new(0, 0), new(120, 100)), default);
        Assert.NotEmpty(letters);
        var lettered = MaterialUnderbase.ApplyLetters(_page.Data, mask, letters, printWhite: false, default);
        Assert.NotSame(mask, lettered);
        Assert.NotEmpty(lettered.Material!.ClearCmyk!);
        // Selective white: the first picked piece becomes its own layer, a second lasso grows that
        // layer, and a removal takes white away from it.
        var piece = MaskGeometry.Coverage([[new(20, 50), new(40, 50), new(40, 70), new(20, 70)]]);
        var (selected, selectedLayer) = WhiteUnderbaseSelection.Apply(_page.Data, PageMask.Empty, piece, false, default);
        Assert.NotNull(selectedLayer);
        // The first piece is a 20 x 20 square, so the new layer covers 400 square points exactly.
        Assert.Equal(400, Area(MaskGeometry.Build(_page.Data, selected, false)), 0);
        var other = MaskGeometry.Coverage([[new(60, 50), new(80, 50), new(80, 70), new(60, 70)]]);
        var (grown, grownLayer) = WhiteUnderbaseSelection.Apply(_page.Data, selected, other, false, default);
        Assert.Equal(selectedLayer, grownLayer);
        Assert.Single(grown.ManualMasks);
        // The second square at x 60..80 does not overlap the first, so the same single layer grows
        // to 400 + 400 = 800.
        Assert.Equal(800, Area(MaskGeometry.Build(_page.Data, grown, false)), 0);
        var (shrunk, shrunkLayer) = WhiteUnderbaseSelection.Apply(_page.Data, grown, piece, true, default);
        Assert.NotSame(grown, shrunk);
        Assert.Equal(selectedLayer, shrunkLayer);
        // Removing the first square again takes the layer back to the 400 of the second square
        // only, while keeping the same layer identity.
        Assert.Equal(400, Area(MaskGeometry.Build(_page.Data, shrunk, false)), 0);
    }

    [Fact]
    public void InkProbeAndRenderedPreviews()
    {
        Assert.NotNull(_page.Separations);
        var proof = new ProofInkMap(_page.Width, _page.Height);
        var reading = InkReading.At(_page, "White", Inside, proof)!.Value;
        Assert.Equal(100, reading.Process, 0);
        // x 250 is beyond the 200-point page width, so there is no reading.
        Assert.Null(InkReading.At(_page, "White", new CanvasPoint(250, 10), proof));
        var mask = PageMask.Empty.AddStroke(new MaskStroke([new(20, 50), new(80, 50)], 10, false), null);
        var bgra = MaskRaster.Render(_page.Data, 200, 100, mask, tinted: false);
        Assert.Equal(200 * 100 * 4, bgra.Length);
        // A 200 x 100 BGRA buffer holds 200 x 100 x 4 = 80000 bytes, and the alpha of pixel (x, y)
        // sits at (y x 200 + x) x 4 + 3. Pixel (50, 50) lies on the 10-wide stroke from x 20 to 80
        // at y 50, and (150, 10) lies away from it, so their alphas must differ.
        Assert.NotEqual(bgra[(50 * 200 + 50) * 4 + 3], bgra[(10 * 200 + 150) * 4 + 3]);
    }

    [Fact]
    public async Task ExportTheWhiteInkPdf()
    {
        var mask = PageMask.Empty.AddStroke(new MaskStroke([new(20, 50), new(80, 50)], 10, false), null);
        var output = Path.Combine(_dir, "white.pdf");
        await Task.Run(() => WhitePdfExport.Save(_source, _page.Data, mask, output, default, "White"));
        var check = Process.Start(new ProcessStartInfo("qpdf", ["--check", output]) { RedirectStandardOutput = true })!;
        await check.WaitForExitAsync();
        Assert.Equal(0, check.ExitCode);
        using (var exported = QpdfVectorDocument.Open(output))
            Assert.NotEmpty(exported.QuerySpotPaths(0, new SpotPathQuery("White")).Instances);
        // A spot name made of a control character must make the export throw.
        Assert.ThrowsAny<Exception>(() => WhitePdfExport.Save(_source, _page.Data, mask, Path.Combine(_dir, "bad.pdf"), default, "\u0001"));
    }

    [Fact]
    public async Task ProjectsRoundTripAndRefuseOthers()
    {
        var mask = PageMask.Empty.AddStroke(new MaskStroke([new(20, 50), new(80, 50)], 10, false), null);
        var path = Path.Combine(_dir, "art.spotmask");
        await MaskProject.SaveAsync(path, _source.Revision.Sha256, new() { [0] = mask });
        // The stored hash is compared with a lower-cased copy of the same hash, and loading still
        // succeeds.
        var loaded = await MaskProject.LoadAsync(path, _source.Revision.Sha256.ToLowerInvariant(), 1);
        Assert.Single(loaded.Pages[0].Strokes);
        await Assert.ThrowsAsync<InvalidDataException>(() => MaskProject.LoadAsync(path, new string('0', 64), 1));
        var json = JsonNode.Parse(File.ReadAllText(path))!;
        // The key is found regardless of case, so the test does not depend on the casing the
        // serializer writes.
        var versionKey = json.AsObject().First(p => p.Key.Equals("version", StringComparison.OrdinalIgnoreCase)).Key;
        json[versionKey] = 99;
        File.WriteAllText(path, json.ToJsonString());
        await Assert.ThrowsAsync<InvalidDataException>(() => MaskProject.LoadAsync(path, _source.Revision.Sha256, 1));
    }

    [Fact]
    public void PhotoSegmentationIsOffWithoutItsModels()
    {
        // The folder is never created, so no models can be found there.
        var segmenter = new PhotoSegmenter(Path.Combine(_dir, "no-models"));
        Assert.False(segmenter.IsInstalled);
    }
}
