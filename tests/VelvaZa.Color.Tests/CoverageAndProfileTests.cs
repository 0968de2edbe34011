/*
 * Covers ink coverage for every page through the mutool-backed provider, ICC profile lookup and
 * colour-context building from the host's ghostscript profile folder, and writing the light-tone
 * test sheet. The profile and sheet tests read fixed system paths, so those files must be
 * installed. Each test instance has its own temp folder, which Dispose removes.
 */
using VelvaZa.Color.Profiles;
using VelvaZa.Color.TestSheets;
using VelvaZa.PdfCore.Tests;

namespace VelvaZa.Color.Tests;

public sealed class CoverageAndProfileTests : IDisposable
{
    const string Profiles = "/usr/share/color/icc/ghostscript";
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-coverage-").FullName;
    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public async Task InkCoverageOfEveryPage()
    {
        var pdf = TestPdf.TwoPages(Path.Combine(_dir, "art.pdf"));
        var provider = new MuPdfInkCoverageProvider(new MuPdfCliSeparationRenderer(null,
            new SeparationCache(Path.Combine(_dir, "cache"), SeparationCache.DefaultMaxBytes, null, _dir))) { Context = ColorContext.Default with { Dpi = 36 }, TacLimit = 50 };
        Assert.True(provider.IsAvailable);
        var result = await provider.AnalyzeAsync(pdf);
        Assert.Equal([1, 2], result.Pages.Select(p => p.PageNumber));
        // Pages is ordered by page number, so index 1 is page 2.
        Assert.True(result.Pages[1].BlackPercent > 0);
        Assert.True(result.MaxTac >= 100);
        // The CMYK rectangle (100% in all) goes over a 50% limit, and the report says so in Russian.
        Assert.Contains(result.Warnings, w => w.Code == "tac-over-limit" && w.MessageRu!.Contains("покрытие"));
    }

    [Fact]
    public void ProfilesByNameAndColourContexts()
    {
        var catalog = new ProfileCatalog([Profiles]);
        // Looks the profile up by the name "SWOP" together with the CMYK colour space. The same
        // catalog also resolves a full file path.
        var swop = catalog.Resolve("SWOP", "CMYK");
        Assert.NotNull(swop);
        Assert.True(swop!.IsCmykOutput);
        Assert.Equal("RGB", catalog.Resolve(Path.Combine(Profiles, "srgb.icc"))!.ColorSpace);
        // Passing "SWOP" as the output profile must give the same path that Resolve found, and an
        // unknown profile name must make Build throw.
        var context = ColorContextParser.Build(catalog, 150, PageBox.TrimBox, "SWOP", "convert", "perceptual", "on", false,
            null, null, null, null, true);
        Assert.Equal(swop.Path, context.OutputProfilePath);
        Assert.Equal((150, PageBox.TrimBox), (context.Dpi, context.Box));
        Assert.Empty(context.Validate());
        Assert.ThrowsAny<Exception>(() => ColorContextParser.Build(catalog, 150, PageBox.CropBox, "no-such-profile", "convert",
            "perceptual", "on", false, null, null, null, null, true));
    }

    [Fact]
    public void LightToneTestSheetIsAValidPdf()
    {
        var output = Path.Combine(_dir, "sheet.pdf");
        LightToneTestSheet.Write(output, "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
        // A zero exit from qpdf --check is taken as proof that the written sheet is a readable
        // PDF. The test waits synchronously for it.
        var check = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("qpdf", ["--check", output]) { RedirectStandardOutput = true })!;
        check.WaitForExit();
        Assert.Equal(0, check.ExitCode);
    }
}
