/*
 * Integration tests that run the qpdf-based reader, page-facts session, composer and stroke-width
 * editor against real PDF files in a temporary directory. Written output is validated by running
 * the qpdf command-line tool with --check. QpdfTests works from a two-page fixture whose contents
 * are implied by the expected values: a rotated first page holding four paths and two images, and
 * a second page with user unit 2. ContentWalkTests writes a one-page PDF for each content stream,
 * so each test can aim at one group of operators. Documents are opened in using blocks, which
 * release them before Dispose deletes the directory.
 */
using System.Diagnostics;
using VelvaZa.PdfCore.Composition;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Qpdf;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.PdfCore.Tests;

public sealed class QpdfTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own directory, and
    /// Dispose removes it recursively.
    /// </summary>
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-qpdf-").FullName;
    readonly string _pdf;
    public QpdfTests() => _pdf = TestPdf.TwoPages(System.IO.Path.Combine(_dir, "art.pdf"));
    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// This requires a qpdf executable that can be started by name.
    /// </summary>
    static void QpdfCheck(string path)
    {
        var check = Process.Start(new ProcessStartInfo("qpdf", ["--check", path]) { RedirectStandardOutput = true })!;
        // Standard output is read to the end before waiting, so a full pipe cannot stall the child
        // process. A non-zero exit code fails the test with qpdf's report as the message.
        var output = check.StandardOutput.ReadToEnd();
        check.WaitForExit();
        Assert.True(check.ExitCode == 0, output);
    }

    [Fact]
    public async Task CaptureAndOpenASourceRevision()
    {
        // The session is disposed after the document, and the document is opened from the
        // session's captured input path rather than from the original file.
        using var session = await PdfSourceSession.CaptureAsync(_pdf);
        using var document = QpdfVectorDocument.Open(session.InputPath);
        Assert.Equal(2, document.PageCount);
        // The digest recorded by the capture must match the opened document's digest, ignoring
        // letter case.
        Assert.Equal(session.Revision.Sha256, document.DocumentSha256, ignoreCase: true);
        Assert.True(document.VerifySource());
        var notPdf = System.IO.Path.Combine(_dir, "note.pdf");
        File.WriteAllText(notPdf, "not a PDF at all");
        // Strict opening of a text file with a .pdf name must fail; any exception type is
        // accepted.
        Assert.ThrowsAny<Exception>(() => QpdfVectorDocument.Open(notPdf, strict: true));
    }

    [Fact]
    public void PageFactsGiveBoxesRotationAndUserUnit()
    {
        using var document = QpdfVectorDocument.Open(_pdf);
        var first = document.QueryPageFacts(0);
        Assert.True(first.IsComplete);
        // The first page has no MediaBox of its own, so the value is reported as inherited from
        // the page tree.
        Assert.Equal(PdfPageValueOrigin.Inherited, first.MediaBox.Origin);
        Assert.Equal(new PdfPageRectangle(0, 0, 200, 100), first.CropBox!.EffectiveRectangle);
        Assert.Equal(90, first.Rotation.EffectiveValue);
        // A 200 × 100 crop box rotated 90° gives display dimensions of 100 × 200 pt.
        Assert.Equal((100, 200), (first.CropCoordinates.WidthPt, first.CropCoordinates.HeightPt));
        var second = document.QueryPageFacts(1);
        Assert.Equal(2, second.UserUnit.EffectiveValue);
        // The second page declares no CropBox, so its origin is reported as Default.
        Assert.Equal(PdfPageValueOrigin.Default, second.CropBox!.Origin);
        // A facts-only session must agree with the full document on the same page.
        using var session = QpdfPageFactsSession.Open(_pdf);
        Assert.Equal(2, session.PageCount);
        Assert.Equal(first.MediaBox.EffectiveRectangle, session.QueryPageFacts(0).MediaBox.EffectiveRectangle);
    }

    [Fact]
    public void AnalysePathsSpotsImagesAndGeometry()
    {
        using var document = QpdfVectorDocument.Open(_pdf);
        var analysis = document.AnalyzePage(0);
        // The four paths, in content order, are a CMYK fill, a Spot1 fill, a 3 pt stroke and a
        // path inside form Fm0.
        Assert.Equal(4, analysis.Paths.Count);
        var cmyk = analysis.Paths[0];
        Assert.Equal([0.1, 0.2, 0.3, 0.4], cmyk.FillPaint!.Components);
        Assert.Equal(FillRule.NonZero, cmyk.FillRule);
        var spotFill = analysis.Paths[1];
        Assert.Equal(["Spot1"], spotFill.FillPaint!.SpotNames);
        Assert.Equal([0.5], spotFill.FillPaint.Components);
        Assert.Equal(3, analysis.Paths[2].StrokeStyle.Width);
        var inForm = analysis.Paths[3];
        Assert.Equal("Fm0", Assert.Single(inForm.Source.Invocations).ResourceName);
        // The form's matrix carries into the paint matrix as a translation of 100 pt.
        Assert.Equal(new PdfMatrix(1, 0, 0, 1, 100, 0), inForm.PaintMatrix);
        // Clips are listed from the outermost inward: the page crop box first, then the form's
        // bounding box.
        Assert.Equal(["PageCropBox", "FormBBox"], inForm.Clips.Select(c => c.Kind));
        // The images are outside path analysis, and say so.
        Assert.Contains(analysis.Issues, i => i.Code == "non-path-xobject");

        var spots = document.QuerySpotPaths(0);
        // Three of the four paths use a spot colorant; the CMYK path is not counted.
        Assert.Equal(3, spots.Instances.Count);
        Assert.Equal(PdfCoverageState.Verified, spots.Coverage.PathEnumeration.State);
        // Repeating the query with the same arguments returns the same object.
        Assert.Same(spots, document.QuerySpotPaths(0));

        var images = document.QueryImages(0);
        Assert.Equal(2, images.Instances.Count);
        var xobject = images.Instances[0];
        Assert.Equal(("Im0", "DeviceCMYK", false), (xobject.ResourceName, xobject.DeclaredColorSpace, xobject.IsInline));
        // Two samples over 20 pt: 7.2 pixels per inch.
        Assert.Equal(7.2, xobject.Sampling.MinimumDirectionalPpi!.Value, 6);
        var inline = images.Instances[1];
        Assert.True(inline.IsInline);
        Assert.Equal("DeviceGray", inline.DeclaredColorSpace);
        Assert.True(images.QueryComplete);

        var geometry = document.GetPathGeometry(0, 0);
        var area = VelvaZa.PdfCore.Geometry.PdfAreaGeometry.Compute(geometry);
        // Path 0 covers 100 × 50 pt, which is 5000 pt² or about 622.3 mm².
        Assert.Equal(100 * 50 * 0.35277777 * 0.35277777, area.Combined.AreaMm2!.Value, tolerance: 0.5);
        // A path is selected by its source binding and instance id; the third spot instance maps
        // back to path index 3, the path inside the form.
        var selected = document.GetPathGeometry(new PdfPathGeometryQuery(spots.Instances[2].Source, spots.Instances[2].Identity.InstanceId));
        Assert.Equal(3, selected.PathIndex);
    }

    [Fact]
    public void ComposePagesWithSpotStrokesAndFills()
    {
        var output = System.IO.Path.Combine(_dir, "composed.pdf");
        using (var composer = new QpdfComposer())
        {
            // The second source page is imported as a form and placed at an offset of (20, 20) on
            // a new 300 × 200 page.
            var form = composer.ImportPage(_pdf, 1);
            var page = composer.AddPage(new PdfPageRectangle(0, 0, 300, 200));
            page.Place(form, new PdfMatrix(1, 0, 0, 1, 20, 20));
            // The square gives only three points and closes with Close, not with a fourth Line.
            var square = new PdfWritePath([
                new(PathVerb.Move, new PdfPoint(10, 10)), new(PathVerb.Line, new PdfPoint(90, 10)),
                new(PathVerb.Line, new PdfPoint(90, 90)), new(PathVerb.Close)]);
            var white = new PdfSpotColor("White", 0, 0, 0, 0.1);
            page.StrokeSpot([square], white, new PdfTechnicalStroke(0.5, true));
            page.FillSpot(square, white, rule: FillRule.EvenOdd);
            composer.AddPage(new PdfPageRectangle(0, 0, 100, 100)).StrokeSpot([square], white);
            var receipt = composer.Save(output);
            // The closing brace disposes the composer before the file is checked and reopened.
            Assert.Equal(2, receipt.Pages);
        }
        QpdfCheck(output);
        using var composed = QpdfVectorDocument.Open(output);
        // The name filter "White" excludes the Spot1 paths that arrive with the imported form.
        var spots = composed.QuerySpotPaths(0, new SpotPathQuery("White"));
        Assert.Equal(2, spots.Instances.Count);
        // Instances follow drawing order: first the stroke drawn with the technical stroke
        // settings, which reports overprint, then the even-odd fill.
        Assert.Equal(FillRule.EvenOdd, spots.Instances[1].FillRule);
        Assert.True(spots.Instances[0].StrokeOverprint);
    }

    [Fact]
    public void EditStrokeWidthAndSeeItInAFreshAnalysis()
    {
        SpotPathInstance stroke;
        using (var document = QpdfVectorDocument.Open(_pdf))
            stroke = document.QuerySpotPaths(0, new SpotPathQuery(StrokeOnly: true)).Instances[1];
        // A single invocation shows the path is reached through one form XObject.
        Assert.Single(stroke.Source.Invocations);
        var output = System.IO.Path.Combine(_dir, "edited.pdf");
        QpdfStrokeWidthEditor.Apply(_pdf, output, stroke.CreateStrokeWidthEdit("Spot1", 0.75));
        QpdfCheck(output);
        using var edited = QpdfVectorDocument.Open(output);
        var widths = edited.AnalyzePage(0).Paths.Select(p => p.StrokeStyle.Width).ToArray();
        // Only path 3 takes the new width; the separate 3 pt stroke at index 2 is unchanged.
        Assert.Equal(0.75, widths[3]);
        Assert.Equal(3, widths[2]);
        // A second edit built from the same instance, with width 1, is rejected.
        Assert.Throws<VelvaZa.PdfCore.Editing.PdfEditRejectedException>(() => QpdfStrokeWidthEditor.Apply(_pdf, output, stroke.CreateStrokeWidthEdit("Spot1", 1)));
    }
}

public sealed class ContentWalkTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-walk-").FullName;
    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Each call writes a minimal four-object PDF (catalog, page tree, page, content stream) with
    /// 100 × 100 media and crop boxes. A new GUID file name keeps repeated calls from overwriting
    /// each other. The method then analyses the first page.
    /// </summary>
    VectorAnalysis Analyse(string content, string resources = "<< >>", VectorAnalysisLimits? limits = null)
    {
        var pdf = TestPdf.Write(System.IO.Path.Combine(_dir, Guid.NewGuid().ToString("N") + ".pdf"),
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] /CropBox [0 0 100 100] /Resources {resources} /Contents 4 0 R >>",
            TestPdf.Stream("", content));
        using var document = QpdfVectorDocument.Open(pdf);
        return document.AnalyzePage(0);
    }

    [Fact]
    public void ClipsDashesAndGraphicsState()
    {
        // The q … Q group sets a 50 × 50 clip, a dash pattern, a scale of 2 and a blue fill, then
        // fills and strokes a triangle with B*. After Q, a curve is filled with f, which yields
        // the second path.
        var analysis = Analyse("q 0 0 50 50 re W n [3 1] 0.5 d 2 0 0 2 0 0 cm 0 0 1 rg 1 1 m 10 1 l 10 10 l h B* Q 5 5 m 20 5 20 20 5 20 c f");
        Assert.Equal(2, analysis.Paths.Count);
        var clipped = analysis.Paths[0];
        Assert.Equal(FillRule.EvenOdd, clipped.FillRule);
        Assert.True(clipped.Stroke);
        // The crop box always comes first, and the W n rectangle adds a Path clip after it.
        Assert.Equal(["PageCropBox", "Path"], clipped.Clips.Select(c => c.Kind));
        Assert.Equal([3.0, 1.0], clipped.StrokeStyle.Dash);
        Assert.Equal(0.5, clipped.StrokeStyle.DashPhase);
        Assert.Equal(new PdfMatrix(2, 0, 0, 2, 0, 0), clipped.PaintMatrix);
        Assert.Equal("DeviceRGB", clipped.FillPaint!.Space);
        // Q restored the state: no clip, identity matrix, black; the curve stays one cubic segment.
        var after = analysis.Paths[1];
        Assert.Equal(["PageCropBox"], after.Clips.Select(c => c.Kind));
        Assert.Equal(PdfMatrix.Identity, after.PaintMatrix);
        Assert.Equal([PathVerb.Move, PathVerb.Cubic], after.Segments.Select(s => s.Verb));
        // The issue codes serve as the failure message if the walk reports itself incomplete.
        Assert.True(analysis.IsComplete, string.Join(", ", analysis.Issues.Select(i => i.Code)));
    }

    [Fact]
    public void CloseAndPaintWithNoCurrentPathPaintsNothing()
    {
        // s, b and b* arrive before any path has begun. Only the final line is painted, and s adds
        // the Close segment.
        var analysis = Analyse("/CS0 CS 1 SCN s b b* 10 10 m 20 20 l s",
            "<< /ColorSpace << /CS0 [/Separation /White /DeviceCMYK << /FunctionType 2 /Domain [0 1] /C0 [0 0 0 0] /C1 [0 0 0 1] /N 1 >>] >> >>");
        var stroke = Assert.Single(analysis.Paths);
        Assert.Equal([PathVerb.Move, PathVerb.Line, PathVerb.Close], stroke.Segments.Select(s => s.Verb));
    }

    [Fact]
    public void OutOfScopeContentIsReported()
    {
        // Each construct here is out of scope: clipping text (mode 7), a shading, marked content,
        // an unknown operator inside BX/EX, another outside it, and sc with two operands while the
        // fill space is still default gray.
        const string content = "BT /F1 12 Tf 7 Tr (x) Tj ET /Sh0 sh /OC /L1 BDC EMC BX 1 zz EX 2 yy 0.5 0.5 sc 10 10 m 20 20 l S";
        var analysis = Analyse(content,
            "<< /Font << /F1 << /Type /Font /Subtype /Type1 /BaseFont /Helvetica >> >> >>");
        var codes = analysis.Issues.Select(i => i.Code).ToHashSet();
        Assert.Superset(new HashSet<string> { "text", "text-clip", "shading", "marked-content", "compatibility-operator", "content-syntax", "color-operands" }, codes);
        // Every issue is bound to its operator's offset in the decoded stream.
        var shading = analysis.Issues.First(i => i.Code == "shading").Source!;
        // Adding 1 skips the space matched before "sh", so the offset points at the operator's
        // first byte.
        Assert.Equal(content.IndexOf(" sh ", StringComparison.Ordinal) + 1, shading.OperatorOffset);
        // Text clipping leaves the clip incomplete for what follows.
        Assert.False(Assert.Single(analysis.Paths).ClipComplete);
    }

    [Fact]
    public void TheOperatorBudgetStopsTheWalk()
    {
        // Fifty repetitions of three operators each make 150 operators and 50 stroked lines.
        var content = string.Concat(Enumerable.Repeat("0 0 m 1 1 l S ", 50));
        var pdf = TestPdf.Write(System.IO.Path.Combine(_dir, "many.pdf"),
            "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] /CropBox [0 0 100 100] /Contents 4 0 R >>", TestPdf.Stream("", content));
        using var document = QpdfVectorDocument.Open(pdf);
        var limited = document.QueryImages(0, new PdfImageQuery(MaxOperators: 10));
        // The image query stops after 10 operators and marks itself incomplete. A path analysis of
        // the same page, run without that limit, still sees all 50 paths.
        Assert.Contains(limited.Issues, i => i.Code == "operator-limit");
        Assert.False(limited.QueryComplete);
        Assert.Equal(50, document.AnalyzePage(0).Paths.Count);
    }
}
