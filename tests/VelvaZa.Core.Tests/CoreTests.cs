/*
 * Unit tests for the core library, covering data paths, settings and recent files, caches,
 * progress texts, page boxes, links, XMP, modules, UI helper rules, update decisions, the kernel
 * package, analysis summaries, printing and kernel state. DataFolder's module initializer points
 * the data directory variable at a temp folder before any test runs, so every path that
 * VelvaZaPaths derives lands there. Most tests call pure functions with worked inputs and compare
 * exact results. Some write files under a per-instance temp directory that Dispose removes, and
 * KernelStateTests also resets the static store of effective options between tests.
 */
using VelvaZa.Core.Analysis;
using VelvaZa.Core.Cache;
using VelvaZa.Core.Kernel;
using VelvaZa.Core.Links;
using VelvaZa.Core.Metadata;
using VelvaZa.Core.Model;
using VelvaZa.Core.Modules;
using VelvaZa.Core.Settings;
using VelvaZa.Core.Storage;
using VelvaZa.Core.Ui;
using VelvaZa.Core.Updates;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Qpdf;
using VelvaZa.PdfCore.Tests;

namespace VelvaZa.Core.Tests;

public static class DataFolder
{
    public static readonly string Root = Directory.CreateTempSubdirectory("velvaza-core-").FullName;

    /// <summary>
    /// A module initializer runs when the assembly loads, before any test touches VelvaZaPaths, so
    /// the data directory can never resolve to the user's real folder.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Use() => Environment.SetEnvironmentVariable(VelvaZaPaths.DataDirectoryVariable, Root);
}

public sealed class CoreTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-core-test-").FullName;
    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void DataFoldersFollowTheSetting()
    {
        Assert.Equal(Path.GetFullPath(DataFolder.Root), Path.GetFullPath(VelvaZaPaths.DataDirectory));
        Assert.Equal(Path.Combine(VelvaZaPaths.DataDirectory, "Cache"), VelvaZaPaths.CacheDirectory);
    }

    [Fact]
    public void SettingsAndRecentFilesRoundTrip()
    {
        var settingsPath = Path.Combine(_dir, "settings.json");
        var recentsPath = Path.Combine(_dir, "recents.json");
        var settings = AppSettings.Load(settingsPath, recentsPath);
        Assert.Equal(AppSettings.Defaults().UpdateCheckMode, settings.UpdateCheckMode);
        settings.Save(settingsPath);
        Assert.True(File.Exists(settingsPath));
        // A corrupt settings file loads as defaults instead of throwing, which is why its schema
        // version matches the default one.
        File.WriteAllText(settingsPath, "{ not json");
        Assert.Equal(AppSettings.Defaults().SchemaVersion, AppSettings.Load(settingsPath, recentsPath).SchemaVersion);

        var recents = new RecentFilesStore(recentsPath, max: 2);
        // With room for two entries: a and b are added, a is pinned, then c arrives. b is dropped,
        // because a is pinned and c is the newest.
        recents.Add("/a.pdf"); recents.Add("/b.pdf"); recents.SetPinned("/a.pdf", true); recents.Add("/c.pdf");
        recents.Save();
        var loaded = new RecentFilesStore(recentsPath, max: 2).Load();
        Assert.True(loaded.Contains("/a.pdf") && loaded.IsPinned("/a.pdf"));
        Assert.True(loaded.Contains("/c.pdf"));
        Assert.False(loaded.Contains("/b.pdf"));
        // FileShare.None locks the file, so the save that Mutate tries cannot write it. The reload
        // after that still shows a pinned, so the failed save neither threw nor damaged the stored
        // list.
        using (new FileStream(recentsPath, FileMode.Open, FileAccess.Read, FileShare.None))
            loaded.Mutate(store => store.Add("/d.pdf"));
        Assert.True(new RecentFilesStore(recentsPath, max: 2).Load().IsPinned("/a.pdf"));
    }

    [Fact]
    public void MemoryAndDiskCachesKeepTheirBudgets()
    {
        var evicted = new List<string>();
        var cache = new MemoryBudgetCache<string, byte[]>(100, b => b.Length, (k, _) => evicted.Add(k));
        // a (60) and b (30) fill 90 of 100 bytes. TryGet marks a as recently used, so adding c
        // (40) evicts b, the least recent entry, leaving 100 bytes.
        cache.Set("a", new byte[60]); cache.Set("b", new byte[30]);
        Assert.True(cache.TryGet("a", out _));
        cache.Set("c", new byte[40]);
        Assert.Equal(["b"], evicted);
        Assert.True(cache.SizeBytes <= 100);
        // An entry larger than the whole budget is refused with false rather than emptying the
        // cache.
        Assert.False(cache.Set("huge", new byte[500]));

        var root = Path.Combine(_dir, "disk");
        Directory.CreateDirectory(root);
        File.WriteAllBytes(Path.Combine(root, "old.bin"), new byte[1000]);
        File.SetLastWriteTimeUtc(Path.Combine(root, "old.bin"), DateTime.UtcNow.AddDays(-60));
        File.WriteAllBytes(Path.Combine(root, "new.bin"), new byte[1000]);
        // With a 10 000-byte budget and 30-day age limit, the 60-day-old file is removed by age
        // even though the 2000 bytes in total are within budget.
        DiskCacheJanitor.Clean(root, 10_000, TimeSpan.FromDays(30));
        Assert.False(File.Exists(Path.Combine(root, "old.bin")));
        Assert.True(File.Exists(Path.Combine(root, "new.bin")));
        Assert.Equal(1000, DiskCacheJanitor.SizeBytes(root));
        var fingerprint = ResultCache.ComputeFileHash(Path.Combine(root, "new.bin"));
        File.SetLastWriteTimeUtc(Path.Combine(root, "new.bin"), DateTime.UtcNow.AddMinutes(-5));
        // Changing only the last-write time changes the hash, so the fingerprint covers the file's
        // timestamp as well as its bytes.
        Assert.NotEqual(fingerprint, ResultCache.ComputeFileHash(Path.Combine(root, "new.bin")));
    }

    [Fact]
    public void ProgressTextsFollowTheKernelStages()
    {
        Assert.Equal("Проверка рамок страниц", BoxesCheckText.Stage);
        Assert.Equal("Чтение дерева страниц…", BoxesCheckText.Describe(new PdfAnalysisProgress(PdfAnalysisStage.Pages, PagesDone: 3)).Detail);
        // The Verify stage is shown as complete: value 1 of maximum 1.
        Assert.Equal((1d, (double?)1), (BoxesCheckText.Describe(new PdfAnalysisProgress(PdfAnalysisStage.Verify)) is var v ? (v.Value, v.Maximum) : default));
        Assert.Equal("Стр. 4: геометрия страницы неизвестна", BoxesCheckText.GeometryUnknown(4));
        // A null progress and the PageTree stage produce the same detail text.
        Assert.Equal(BoxesCheckText.Describe(null).Detail, BoxesCheckText.Describe(new PdfAnalysisProgress(PdfAnalysisStage.PageTree)).Detail);
    }

    [Fact]
    public async Task PageBoxesFromRealPageFacts()
    {
        var pdf = TestPdf.TwoPages(Path.Combine(_dir, "art.pdf"));
        using var document = QpdfVectorDocument.Open(pdf);
        var first = PageBoxes.FromFacts(document.QueryPageFacts(0));
        // On the first page the MediaBox is inherited from the page tree, while the CropBox is set
        // on the page itself.
        Assert.Equal(BoxProvenance.Inherited, first.MediaProvenance);
        Assert.Equal(BoxProvenance.Direct, first.CropProvenance);
        Assert.Equal(200, first.MediaBox.Width);
        var second = PageBoxes.FromFacts(document.QueryPageFacts(1));
        Assert.Equal(2, second.UserUnit);
        Assert.Null(PageBoxes.UnknownGeometryReason(document.QueryPageFacts(1)));
        // 85 × 55 mm matches a standard business-card format by its Russian name.
        Assert.Equal("Визитка европейская", StandardFormats.FindMatch(85, 55)!.NameRu);
        await Task.CompletedTask;
    }

    [Fact]
    public void LinksAndViewerHistory()
    {
        // The JSON holds three links: a goto with a target page and point, an https URI, and a
        // javascript URI. The last one parses as Unsupported.
        var frames = MuPdfLinkJson.Parse("""{"pages":[{"w":200,"h":100,"links":[{"x":10,"y":10,"w":50,"h":20,"k":"goto","page":1,"px":5,"py":6},{"x":0,"y":0,"w":10,"h":10,"k":"uri","u":"https://example.org/a"},{"x":0,"y":0,"w":10,"h":10,"k":"uri","u":"javascript:alert(1)"}]}]}""");
        var links = Assert.Single(frames).Links;
        Assert.Equal([PageLinkKind.GoTo, PageLinkKind.Uri, PageLinkKind.Unsupported], links.Select(l => l.Kind));
        Assert.Equal(1, links[0].Page);
        // JSON with no pages array is a FormatException, not an empty result.
        Assert.Throws<FormatException>(() => MuPdfLinkJson.Parse("{}"));
        Assert.True(LinkSchemes.TryOpen("https://example.org/x", out _));
        // LinkSchemes accepts https but refuses a file: URI.
        Assert.False(LinkSchemes.TryOpen("file:///etc/passwd", out _));
        var history = new ViewerHistory();
        var here = new ViewPlace(0, 0, 0, 1);
        history.Push(here);
        // TryBack is given the current place (page 5) and returns the place pushed before. The
        // current place becomes the forward entry.
        Assert.True(history.TryBack(new ViewPlace(5, 0, 0, 1), out var back));
        Assert.Equal(here, back);
        Assert.True(history.TryForward(back, out var forward));
        Assert.Equal(5, forward.Page);
        // After stepping forward again, nothing is left ahead.
        Assert.False(history.CanForward);
    }

    [Fact]
    public void XmpPacketReadsItsProperties()
    {
        var xmp = XmpPacket.Parse("""
            <x:xmpmeta xmlns:x="adobe:ns:meta/"><rdf:RDF xmlns:rdf="http://www.w3.org/1999/02/22-rdf-syntax-ns#">
            <rdf:Description rdf:about="" xmlns:pdf="http://ns.adobe.com/pdf/1.3/" xmlns:xmp="http://ns.adobe.com/xap/1.0/" xmlns:dc="http://purl.org/dc/elements/1.1/"
              pdf:Producer="qpdf" xmp:CreatorTool="Tool 1"><dc:title><rdf:Alt><rdf:li xml:lang="x-default">Каталог</rdf:li></rdf:Alt></dc:title></rdf:Description>
            </rdf:RDF></x:xmpmeta>
            """);
        // Values come both from attributes on rdf:Description and from the x-default alternative
        // of dc:title.
        Assert.Equal(("qpdf", "Tool 1", "Каталог"), (xmp.Producer, xmp.CreatorTool, xmp.Title));
    }

    [Fact]
    public void ModulesAndTheirMenu()
    {
        var registry = ModuleRegistry.CreateDefault(new Dictionary<string, bool>());
        Assert.NotEmpty(registry.Core);
        var entries = ModuleMenuLayout.Entries(registry);
        Assert.Contains(entries, e => e.Kind == ModuleMenuEntryKind.CoreList);
    }

    [Fact]
    public void UiHelperRules()
    {
        // Pages at [0, 0, 180] turned clockwise at indices [0, 2, 0, 7] become [90, 0, 270]. The
        // repeated index 0 turns only once, and index 7, past the last page, is ignored.
        Assert.Equal([90, 0, 270], PageRotation.Apply([0, 0, 180], [0, 2, 0, 7], PageTurn.Clockwise));
        // Zero-based indices become a sorted one-based list with consecutive runs collapsed: 0→1,
        // 2→3, 4..8→5–9.
        Assert.Equal("1, 3, 5–9", PageRotation.PageList([4, 0, 2, 5, 6, 7, 8]));
        // DontSave closes an unsaved temporary document, Save on an unsaved one does not close it
        // yet, and Cancel keeps it open even when saved.
        Assert.True(UnsavedTempClose.Closes(CloseAnswer.DontSave, saved: false));
        Assert.False(UnsavedTempClose.Closes(CloseAnswer.Save, saved: false));
        Assert.False(UnsavedTempClose.Closes(CloseAnswer.Cancel, saved: true));
        Assert.Equal(Workspace.Document, Workspaces.Of("unknown"));
        var memory = new DocWorkspaceMemory();
        memory.Remember("print"); memory.Remember("module:numbering");
        // Numbering is disabled, so the remembered numbering mode falls back to the earlier
        // remembered print mode. The same flags drive RestoreMode below.
        Assert.Equal("print", Workspaces.FallbackMode("module:numbering", memory, true, true, numberingEnabled: false));
        Assert.Equal("print", memory.RestoreMode(true, true, numberingEnabled: false));
        Assert.Equal("module:numbering", memory.RestoreMode(false, false, numberingEnabled: true));
        Assert.Equal(RevealKind.None, RevealInFolder.Resolve(null).Kind);
        // With capacity 2, touching 3 after 1 and 2 drops 1, the least recently touched.
        var live = new LiveSet<int>(2);
        live.Touch(1); live.Touch(2); live.Touch(3);
        Assert.False(live.Contains(1));
        Assert.Equal(RotateEntryKind.Current, RotateMenu.Build(3, 0, [], false)[0].Kind);
    }

    [Fact]
    public void UpdateDecisionsAndFeedAddress()
    {
        // For the beta channel the explicit feed address is used, and its source is reported as
        // env.
        Assert.Equal("https://updates.example/beta", UpdateFeed.Resolve("beta", "https://updates.example/beta", null, null, out var source, out _));
        Assert.Equal("env", source);
        // Channel names are case-sensitive: "Beta" is an unknown channel.
        Assert.Null(UpdateFeed.Resolve("Beta", null, null, null, out _, out var reason));
        Assert.Equal("unknown-channel", reason);
        // An ftp address is rejected as bad-url.
        Assert.Null(UpdateFeed.Resolve("stable", "ftp://x", null, null, out _, out reason));
        Assert.Equal("bad-url", reason);
        // With no previous check the timer is due. A check one hour ago, against a 24-hour
        // interval, is not due.
        Assert.True(UpdatePolicy.IsTimerDue(null, DateTime.UtcNow, 24));
        Assert.False(UpdatePolicy.IsTimerDue(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow, 24));
        var state = new UpdateCheckState();
        state.FinishCheck(UpdateCheckOutcome.Ready, "2.0");
        // A later Error does not overwrite an earlier Ready outcome.
        state.FinishCheck(UpdateCheckOutcome.Error);
        Assert.Equal(UpdateCheckOutcome.Ready, state.Outcome);
    }

    [Fact]
    public async Task WithoutAKernelPackageTheBackendIsUnavailable()
    {
        // Points the package variable at a folder that does not exist. The finally block clears it
        // so that later tests see the default.
        Environment.SetEnvironmentVariable(KernelPackage.PackageVariable, Path.Combine(_dir, "no-kernel"));
        try
        {
            Assert.Null(KernelRuntime.TryPackage());
            var error = await Assert.ThrowsAsync<KernelWorkerException>(() => KernelRuntime.GetWorkerAsync(default));
            Assert.Equal("backend-unavailable", error.Code);
        }
        finally { Environment.SetEnvironmentVariable(KernelPackage.PackageVariable, null); }
        Assert.Equal("Модуль анализа PDF: встроенный", AboutText.Kernel(null));
        // A release is shown by the first eight characters of the third argument: "1234567890"
        // gives 12345678.
        Assert.Equal("Модуль анализа PDF: выпуск 12345678", AboutText.Kernel(new KernelPackage(_dir, "x", "1234567890", "f")));
    }
}

public class AnalysisAndPrintingTests
{
    [Fact]
    public void ResolutionLevelsAndMaskCarriers()
    {
        // A later level is worse: the page's worst level is the maximum.
        Assert.Equal(PpiLevel.VeryLow, new[] { PpiLevel.Ok, PpiLevel.VeryLow, PpiLevel.BelowTarget }.Max());
        // Lower steps one level toward better, so VeryLow becomes Low.
        Assert.Equal(PpiLevel.Low, ImageGroups.Lower(PpiLevel.VeryLow));
        Assert.True(ImageGroups.Severity(PpiLevel.Low) > ImageGroups.Severity(PpiLevel.Unknown));
        // A 2x2 carrier at 72 ppi with a 400x300 soft mask is rebased onto the mask grid.
        var carrier = new VelvaZa.PdfCore.Queries.PdfColourImageMetadata(false, 2, 2,
            new VelvaZa.PdfCore.Queries.PdfColourMaskGrid(400, 300, VelvaZa.PdfCore.Queries.PdfCoverageState.Verified, []), null);
        // The mask grid is 200 times wider than the 2-pixel carrier and 150 times taller, so 72
        // ppi becomes 14400 ppi across and 10800 ppi down.
        var rebased = MaskCarrier.Apply(carrier, 72, 72);
        Assert.Equal((MaskCarrier.State.Rebased, 14400d, 10800d), (rebased.State, rebased.PpiX!.Value, rebased.PpiY!.Value));
        // With only partial mask coverage the grid size cannot be trusted, so no rebase happens.
        var unknown = MaskCarrier.Apply(carrier with { SoftMask = carrier.SoftMask! with { State = VelvaZa.PdfCore.Queries.PdfCoverageState.Partial } }, 72, 72);
        Assert.Equal(MaskCarrier.State.MaskSizeUnknown, unknown.State);
    }

    [Fact]
    public void PrintSequenceAndUnits()
    {
        // Three pages, two copies, collated, duplex: a null slot follows page 3 so that the second
        // copy starts on a new sheet.
        Assert.Equal([1, 2, 3, null, 1, 2, 3], VelvaZa.Core.Printing.PrintLayout.Sequence([1, 2, 3], 2, true, VelvaZa.Core.Printing.PrintDuplex.LongEdge));
        // Uncollated copies repeat each page in turn.
        Assert.Equal([1, 1, 2, 2], VelvaZa.Core.Printing.PrintLayout.Sequence([1, 2], 2, false, VelvaZa.Core.Printing.PrintDuplex.Off));
        // 72 points per inch; points map to themselves.
        Assert.Equal(72.0, VelvaZa.Core.Printing.PrintLayout.PointsPerUnit(VelvaZa.Core.Printing.PrintUnits.Inches));
        Assert.Equal(1, VelvaZa.Core.Printing.PrintLayout.PointsPerUnit(VelvaZa.Core.Printing.PrintUnits.Points));
    }
}

public class AnalysisResultTests
{
    [Fact]
    public void PageSummaryDiffFindsTheOddPages()
    {
        PageSummary A4(int n, int rotation = 0) => new() { PageNumber = n, MediaWidthMm = 210, MediaHeightMm = 297, HasTrimBox = true, Rotation = rotation };
        var pages = new[] { A4(1), A4(2), new PageSummary { PageNumber = 3, MediaWidthMm = 148, MediaHeightMm = 210, HasTrimBox = true }, A4(4, 90) };
        // A4 is the majority size, so the A5 page 3 is the size deviation, and page 4's 90°
        // rotation is a separate deviation.
        var deviations = PageSummaryDiff.Compute(pages);
        var size = Assert.Single(deviations, d => d.Kind == PageDeviationKind.Size);
        Assert.Equal([3], size.Pages);
        Assert.Contains("отличается от основного", size.TitleRu);
        Assert.Equal([4], Assert.Single(deviations, d => d.Kind == PageDeviationKind.Rotation).Pages);
        // Uniform pages give no deviations at all.
        Assert.Empty(PageSummaryDiff.Compute([A4(1), A4(2)]));
    }

    [Fact]
    public void PageSummaryDiffTitlesSayWhatDiffers()
    {
        PageSummary Page(int n, bool transparency, bool overprint, double width = 210, double height = 297) => new()
        {
            PageNumber = n, MediaWidthMm = width, MediaHeightMm = height, HasTrimBox = true,
            Color = new PageColorFacts { Rgb = true, Transparency = transparency, Overprint = overprint, Spots = ["White"] }
        };
        // RGB and the White spot appear on all four pages, so they are reported with an empty page
        // list. Only page 3 lacks transparency and only page 3 has overprint.
        var titles = PageSummaryDiff.Compute([Page(1, true, false), Page(2, true, false), Page(3, false, true), Page(4, true, false, 148, 210)])
            .ToDictionary(d => d.Kind, d => (d.TitleRu, string.Join(",", d.Pages)));
        Assert.Equal(("Формат 148×210 мм отличается от основного 210×297 мм", "4"), titles[PageDeviationKind.Size]);
        Assert.Equal(("RGB на всех страницах", ""), titles[PageDeviationKind.Rgb]);
        Assert.Equal(("Плашечные краски на всех страницах: White", ""), titles[PageDeviationKind.Spots]);
        Assert.Equal(("Без прозрачности", "3"), titles[PageDeviationKind.Transparency]);
        Assert.Equal(("Есть наложение (overprint)", "3"), titles[PageDeviationKind.Overprint]);
        Assert.Equal("MediaBox 210×297, без BleedBox", Page(1, false, false).BoxesKey);
    }

    [Fact]
    public void DifferencesFromTheDefaultsNameTheirSettings()
    {
        var changed = new DocumentOptions
        {
            OutputProfile = "press.icc", Mode = "convert", Intent = "perceptual", ForceIntent = true, Overprint = false,
            SourceCmyk = "c.icc", SourceRgb = "r.icc", SourceGray = "g.icc", Priority = "user", SoftProof = false,
            PaperWhite = true, SeparationEngine = "cli"
        };
        // Every changed field gets its own Russian message, in this fixed order.
        Assert.Equal(["Изменён профиль вывода", "Изменён режим обработки цвета", "Изменён замысел цветопередачи",
            "Изменено принудительное применение замысла", "Изменена симуляция наложения", "Изменён исходный профиль CMYK",
            "Изменён исходный профиль RGB", "Изменён исходный профиль Gray", "Изменён приоритет профилей",
            "Изменена экранная цветопроба", "Изменена имитация белизны бумаги", "Изменён движок цветоделения"],
            changed.DifferencesFrom(new DocumentOptions()));
    }

    [Fact]
    public void ResolutionSummaryGivesThePlacedSizeInMillimetres()
    {
        var before = System.Globalization.CultureInfo.CurrentCulture;
        // Culture is pinned to invariant, yet the expected text uses decimal commas, so DescribeRu
        // applies its own Russian number format.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            var image = new ImageInfo
            {
                PixelWidth = 2480, PixelHeight = 3508, ColorSpace = new ColorSpaceInfo { Type = ColorSpaceType.DeviceCMYK },
                EffectivePpiX = 300, EffectivePpiY = 300, PlacedWidthMm = 210, PlacedHeightMm = 297
            };
            // 2480 × 3508 px at 300 ppi fills 210 × 297 mm.
            Assert.EndsWith(" · 300 ppi · 210,0 × 297,0 мм", ResolutionSummary.DescribeRu(image));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = before; }
    }

    [Fact]
    public void PageFindingsForBoxCoverage()
    {
        // TrimBox on all 3 of 3 pages gives an Ok finding, whatever tone was passed for a gap.
        var all = PageFindings.Coverage("TrimBox", [1, 2, 3], 3, FindingTone.Warn);
        Assert.Equal((FindingTone.Ok, "TrimBox есть на всех 3 страницах"), (all.Tone, all.TextRu));
        // Pages [1, 2, 4, 2] of 5: the duplicate counts once, and the missing pages 3 and 5 form
        // one group at the given Warn tone.
        var some = PageFindings.Coverage("TrimBox", [1, 2, 4, 2], 5, FindingTone.Warn);
        Assert.Equal(FindingTone.Warn, some.Tone);
        Assert.Equal([3, 5], Assert.Single(some.Groups).Pages);
        // With no page having a BleedBox, no groups are produced.
        Assert.Empty(PageFindings.Coverage("BleedBox", [], 2, FindingTone.Info).Groups);
    }

    [Fact]
    public void PlacementGeometryOfAnImage()
    {
        // A 100 x 50 image placed at (10, 20), then seen through the page and a clip.
        var placed = PlacementGeometry.UnitSquare(new PdfMatrix(100, 0, 0, 50, 10, 20));
        Assert.Equal(new PlacementBox(10, 20, 110, 70), placed);
        // A clip 60 wide cuts the 10..110 span to 10..60, so the visible width is 50 and clipped
        // is true.
        var (visible, clipped) = PlacementGeometry.Visible(placed, new PlacementBox(0, 0, 60, 100), new PlacementBox(0, 0, 200, 200));
        Assert.True(clipped);
        Assert.Equal(50, visible.Width);
        Assert.True(PlacementGeometry.Map(new PdfBounds(0, 0, 0, 0), PdfMatrix.Identity).Width == 0);
    }
}

public sealed class KernelStateTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-kernel-").FullName;
    /// <summary>
    /// KernelEffectiveOptions is static, so Reset clears the learned entries before the directory
    /// goes away.
    /// </summary>
    public void Dispose() { KernelEffectiveOptions.Reset(); Directory.Delete(_dir, true); }

    [Fact]
    public void JobStoreTrustEffectiveOptionsAndProvenanceKeys()
    {
        // The job store holds its session; an abandoned one is cleaned, the live one is not.
        using (var store = KernelJobStore.Create(_dir))
        {
            // A directory named like a session id and dated three days back plays the abandoned
            // session.
            var abandoned = Directory.CreateDirectory(Path.Combine(_dir, Guid.NewGuid().ToString("N"))).FullName;
            Directory.SetLastWriteTimeUtc(abandoned, DateTime.UtcNow.AddDays(-3));
            // The live session's id is passed in, so its directory survives the cleanup.
            var removed = KernelJobStore.CleanAbandoned(_dir, keepSessionId: store.SessionId, nowUtc: DateTime.UtcNow);
            Assert.True(Directory.Exists(store.Directory));
            Assert.DoesNotContain(store.Directory, removed);
        }

        // Trust: recovered outranks unknown; only untrusted documents warn.
        Assert.True(KernelTrustLedger.Rank("recovered") > KernelTrustLedger.Rank("unknown"));
        Assert.Equal(WarningLevel.Warning, KernelTrustLedger.Warning("recovered")!.Level);
        Assert.Null(KernelTrustLedger.Warning("trusted"));

        // Effective options are learned per fingerprint, operation and request; fingerprints ignore case.
        KernelEffectiveOptions.StorePath = Path.Combine(_dir, "effective.json");
        KernelEffectiveOptions.Reset();
        var binding = new KernelResultBinding(new string('A', 64), "fp", "page-facts-v1", 2, "guardedPath", "{\"x\":1}", [1]);
        // Learned under "FP" and found under "fp", which shows the fingerprint match ignores case.
        // The options and contract version come from the binding.
        KernelEffectiveOptions.Learn("FP", "page-facts-v1", "{}", binding);
        Assert.True(KernelEffectiveOptions.TryGet("fp", "page-facts-v1", "{}", out var entry));
        Assert.Equal(("{\"x\":1}", 2), (entry.Options, entry.ResultContractVersion));
        // A different request JSON is a different entry and misses.
        Assert.False(KernelEffectiveOptions.TryGet("fp", "page-facts-v1", "{\"other\":1}", out _));

        // Provenance keys: request order does not matter, any field does.
        KernelOperationProvenance A(string op) => new(op, 2, "{}", "1-2", "guardedPath");
        var one = new KernelCacheExpectation("Worker", "FP", null, [A("fonts-v1"), A("page-facts-v1")], 3);
        // Same operations in another order, fingerprint in another case, and "" instead of null,
        // yet the key is the same, even with the hash in upper case.
        var two = new KernelCacheExpectation("Worker", "fp", "", [A("page-facts-v1"), A("fonts-v1")], 3);
        var sha = new string('b', 64);
        Assert.Equal(one.Key(sha), two.Key(sha.ToUpperInvariant()));
        // Changing the policy version changes the key.
        Assert.NotEqual(one.Key(sha), (one with { PolicyVersion = 4 }).Key(sha));
        Assert.True(two.Matches(one.Provenance(sha)));
        // A different Mode no longer matches the stored provenance.
        Assert.False((one with { Mode = "InProcess" }).Matches(one.Provenance(sha)));
    }
}
