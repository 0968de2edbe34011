/*
 * Checks that the native separation engine renders through an out-of-process render worker, and
 * that a missing, crashing, mismatched or licence-denying worker is either replaced by the mutool
 * CLI engine or refused with a clear error. Each test chooses the worker executable through the
 * VELVAZA_RENDER_WORKER environment variable, over a two-page test PDF in a per-instance temp
 * directory. StandIn finds the built worker, and Script writes small bash workers that misbehave
 * on purpose. SeparationEngines.Create then returns either a FallbackSeparationRenderer wrapping
 * the native renderer, or the CLI renderer outright when no worker can be found. The StartCount
 * checks depend on one worker process serving every call in a test.
 */
using VelvaZa.Color.Native;
using VelvaZa.Licensing;
using VelvaZa.PdfCore.Tests;

namespace VelvaZa.Color.Tests;

public sealed class RenderWorkerTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temp directory, and Dispose deletes it recursively, so
    /// scripts, the cache and the rendered PNG all go with it.
    /// </summary>
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-worker-").FullName;
    readonly string _pdf;
    public RenderWorkerTests() => _pdf = TestPdf.TwoPages(Path.Combine(_dir, "art.pdf"));
    /// <summary>
    /// The variable is process-wide, so it is cleared here; otherwise one test's worker choice
    /// would carry over into the next test.
    /// </summary>
    public void Dispose() { Environment.SetEnvironmentVariable("VELVAZA_RENDER_WORKER", null); Directory.Delete(_dir, true); }

    // The stand-in worker, built beside these tests in the same configuration.
    static string StandIn()
    {
        // Takes the last three segments of the test output directory, such as [bin, Debug, tfm]
        // for a path ending in bin/Debug/tfm/. The trailing separator is trimmed first, so the
        // split does not end in an empty segment.
        var parts = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar)[^3..];
        // Those same three segments are placed under the stubs folder, so the worker picked is the
        // one built in the same configuration as the tests.
        return Path.Combine([Engines.Root, "stubs", "RenderWorker", .. parts, RenderWorkerLocator.ExecutableFileName]);
    }

    // A misbehaving worker: a script with the native library beside it, as the locator requires.
    string Script(string name, string body)
    {
        var dir = Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;
        // The locator accepts a worker only when the native library sits beside it, so the library
        // is copied from the test output into the script's folder.
        File.Copy(Path.Combine(AppContext.BaseDirectory, PdfmNative.PlatformFileName), Path.Combine(dir, PdfmNative.PlatformFileName));
        var path = Path.Combine(dir, "worker");
        // Bodies such as "read line; exit 3" wait for the first request before failing, so the
        // failure shows up on a request rather than at process start.
        File.WriteAllText(path, "#!/usr/bin/env bash\n" + body + "\n");
        // File.SetUnixFileMode is not supported on Windows, so these tests, like the bash scripts
        // and fixed profile paths they use, need a Unix host.
        File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        return path;
    }

    /// <summary>
    /// Every call builds a fresh SeparationCache rooted inside the temp directory with the default
    /// size budget, so no test sees another's cached rasters.
    /// </summary>
    SeparationCache Cache() => new(Path.Combine(_dir, "cache"), SeparationCache.DefaultMaxBytes, null, _dir);

    [Fact]
    public async Task TheNativeEngineRendersThroughTheWorker()
    {
        Environment.SetEnvironmentVariable("VELVAZA_RENDER_WORKER", StandIn());
        // With the worker found, the Native kind yields a FallbackSeparationRenderer whose Primary
        // is the native renderer; the cast fails if anything else comes back.
        using var renderer = (FallbackSeparationRenderer)SeparationEngines.Create(SeparationEngineKind.Native, Cache());
        Assert.IsType<MuPdfNativeSeparationRenderer>(renderer.Primary);
        Assert.Equal(2, await renderer.GetPageCountAsync(_pdf));
        var raster = await renderer.RenderAsync(_pdf, 1, ColorContext.Default with { Dpi = 72 });
        Assert.StartsWith("mupdf-native", raster.EngineId);
        Assert.Equal(["Cyan", "Magenta", "Yellow", "Black"], raster.ProcessPlates.Select(p => p.Name));
        var spot = Assert.Single(raster.SpotPlates);
        // The spot's M equivalent is rounded to two places so that it compares as exactly 1.0.
        Assert.Equal(("Spot1", 1.0), (spot.Name, Math.Round(spot.Equivalent!.Value.M, 2)));
        Assert.NotNull(raster.Passport);
        var native = (MuPdfNativeSeparationRenderer)renderer.Primary;
        var inks = await native.GetInksAsync(_pdf, 1);
        Assert.Contains(inks, i => i.Name == "Spot1");
        // Every call closes its source session on the worker, which keeps running: one start serves them all.
        for (int dpi = 30; dpi < 36; dpi++)
            Assert.StartsWith("mupdf-native", (await renderer.RenderAsync(_pdf, 2, ColorContext.Default with { Dpi = dpi })).EngineId);
        // Page 1 is turned a quarter: 200 x 100 pt shows 100 x 200 px at 72 dpi.
        var rgb = await native.RenderRgbAsync(_pdf, 1, 72, Path.Combine(_dir, "page.png"));
        Assert.Equal((100, 200), (rgb.Width, rgb.Height));
        // Page count, a render, the ink query, six more renders and the RGB render all ran on one
        // process, which shows no call restarted the worker.
        Assert.Equal(1, native.Worker.StartCount);
    }

    // A copy of the two-page art with a CMYK output intent (Debian's SWOP profile).
    string WithOutputIntent()
    {
        // Latin1 maps each byte to exactly one char and back, so the binary ICC profile survives
        // the trip through a string into the PDF stream.
        var icc = System.Text.Encoding.Latin1.GetString(File.ReadAllBytes("/usr/share/color/icc/ghostscript/default_cmyk.icc"));
        var art = File.ReadAllText(_pdf, System.Text.Encoding.Latin1);
        // Splits the art into object bodies in file order. The catalog replacement assumes object
        // 1 comes first.
        var objects = System.Text.RegularExpressions.Regex.Matches(art, @"\d+ 0 obj\n(.*?)\nendobj", System.Text.RegularExpressions.RegexOptions.Singleline)
            .Select(m => m.Groups[1].Value).ToList();
        // The appended profile stream has to become object 11, because this catalog refers to it
        // as 11 0 R.
        objects[0] = "<< /Type /Catalog /Pages 2 0 R /OutputIntents [<< /Type /OutputIntent /S /GTS_PDFX /OutputConditionIdentifier (SWOP) /DestOutputProfile 11 0 R >>] >>";
        // /N 4 declares four colour components, which the intent queries below report back as
        // (true, 4).
        objects.Add(TestPdf.Stream("/N 4", icc));
        return TestPdf.Write(Path.Combine(_dir, "intent.pdf"), [.. objects]);
    }

    [Fact]
    public async Task OutputIntentsAreFoundAndPrintConditionsReachTheProof()
    {
        Environment.SetEnvironmentVariable("VELVAZA_RENDER_WORKER", StandIn());
        var intent = WithOutputIntent();
        var cli = (MuPdfCliSeparationRenderer)SeparationEngines.Create(SeparationEngineKind.Cli, Cache());
        // The record holds whether an output intent was found and its component count; the art
        // without an intent gives (false, 0).
        Assert.Equal(new(true, 4), await cli.GetOutputIntentAsync(intent));
        Assert.Equal(new(false, 0), await cli.GetOutputIntentAsync(_pdf));
        using var renderer = (FallbackSeparationRenderer)SeparationEngines.Create(SeparationEngineKind.Native, Cache());
        var native = (MuPdfNativeSeparationRenderer)renderer.Primary;
        Assert.Equal(new(true, 4), await native.GetOutputIntentAsync(intent));
        // The proof of the document's own condition, and of a selected one on art without an intent.
        const string Profiles = "/usr/share/color/icc/ghostscript/";
        var rgb = PrintProofProfile.Open(Profiles + "srgb.icc", rgbDestination: true);
        // Two runs: the intent PDF with a null CMYK profile, so the proof falls back on the
        // document's own condition, and the plain art with a CMYK profile chosen explicitly.
        foreach (var (pdf, cmyk) in new[] { (intent, (PrintProofProfile?)null), (_pdf, PrintProofProfile.Open(Profiles + "default_cmyk.icc", false)) })
        {
            using var source = await PdfCore.Documents.PdfSourceSession.CaptureAsync(pdf);
            using var proof = new PrintProofSession(rgb, cmyk, RenderingIntent.RelativeColorimetric, true);
            var image = await proof.RenderAsync(native, source, 1, 36, null, default);
            // The proof image is BGRA, four bytes per pixel, so its buffer must hold exactly width
            // × height × 4 bytes.
            Assert.Equal(image.Width * image.Height * 4, image.Bgra.Length);
            Assert.True(image.Width > 0);
        }
        // The proof renders used the native renderer's existing worker, so the start count is
        // still one.
        Assert.Equal(1, native.Worker.StartCount);
    }

    [Fact]
    public async Task MissingDeadOrWrongWorkersAndLicenceDenials()
    {
        // A path that does not exist makes Create with the Native kind return the CLI renderer
        // directly, and log why.
        Environment.SetEnvironmentVariable("VELVAZA_RENDER_WORKER", Path.Combine(_dir, "nowhere", "worker"));
        var logged = new List<string>();
        Assert.IsType<MuPdfCliSeparationRenderer>(SeparationEngines.Create(SeparationEngineKind.Native, Cache(), logged.Add));
        Assert.Contains(logged, l => l.Contains("using mutool CLI"));

        // A worker that dies on its first request: the client reports a crash and the CLI engine takes over.
        using (var dead = new RenderWorkerClient(Script("dead", "read line; exit 3")))
            Assert.Equal(RenderWorkerException.Crashed, (await Assert.ThrowsAsync<RenderWorkerException>(() => dead.SendAsync(new WorkerRequest { Op = "pagecount" }))).Code);
        Environment.SetEnvironmentVariable("VELVAZA_RENDER_WORKER", Script("crash", "read line; exit 3"));
        using (var fallback = (FallbackSeparationRenderer)SeparationEngines.Create(SeparationEngineKind.Native, Cache()))
        {
            // The fallback renderer catches the crash, renders with the CLI engine, and records a
            // warning that mentions the crash.
            var raster = await fallback.RenderAsync(_pdf, 1, ColorContext.Default with { Dpi = 36 });
            Assert.Equal("mupdf-cli", raster.EngineId);
            Assert.Contains(raster.Warnings, w => w.Contains("crashed"));
        }

        // A worker that answers for another source binding is refused.
        var wrong = Script("wrong", """while read line; do id=$(echo "$line" | sed 's/.*"id":\([0-9]*\).*/\1/'); echo "{\"id\":$id,\"ok\":true,\"pageCount\":2,\"source\":{\"sessionId\":\"x\",\"sha256\":\"y\",\"bytes\":1,\"captureMethod\":\"z\"}}"; done""");
        using (var renderer = new MuPdfNativeSeparationRenderer(Cache(), null, new RenderWorkerClient(wrong)))
            Assert.Contains("source-session evidence", (await Assert.ThrowsAsync<SeparationRenderException>(() => renderer.GetPageCountAsync(_pdf))).Message);

        // Licence refusals: a denial code in the answer, and the denied exit code.
        var denied = Script("denied", """while read line; do id=$(echo "$line" | sed 's/.*"id":\([0-9]*\).*/\1/'); echo "{\"id\":$id,\"ok\":false,\"code\":-103,\"error\":\"license-revoked\"}"; done""");
        using (var client = new RenderWorkerClient(denied))
            Assert.Equal("license-revoked", (await Assert.ThrowsAsync<LicenseDeniedException>(() => client.SendAsync(new WorkerRequest { Op = "pagecount" }))).Code);
        // Exit status 78 on its own is turned into the license-completion-limit denial.
        using (var client = new RenderWorkerClient(Script("limit", "read line; exit 78")))
            Assert.Equal("license-completion-limit", (await Assert.ThrowsAsync<LicenseDeniedException>(() => client.SendAsync(new WorkerRequest { Op = "pagecount" }))).Code);
    }
}
