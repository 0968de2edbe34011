/*
 * Produces per-page separation rasters by running the mutool executable as a child process and
 * reading the PSD file it writes. RenderAsync validates the colour context, hashes the PDF, and
 * builds a cache key from the canonical profile snapshot, the file hash, the page and the engine
 * id. A stored entry whose passport still matches is returned without running mutool. On a miss it
 * checks the page against the page count and reads the output intent. It then gathers warnings for
 * settings the command line does not apply, renders into a temporary path, passports the raster,
 * commits it to the cache and deletes the temporary path. Every mutool call goes through RunAsync
 * and its time limit.
 */
using System.Diagnostics;
using System.Globalization;
using VelvaZa.Color.Native;

namespace VelvaZa.Color;

/// <summary>
/// Separation engine over the mutool command line: renders a page to a CMYK PSD with its spot
/// channels (<c>mutool draw -F psd -c cmyk</c>) and reads it with <see cref="PsdReader"/>. Rendered
/// pages are kept in the <see cref="SeparationCache"/> with their result passport.
/// </summary>
public sealed class MuPdfCliSeparationRenderer : ISeparationRenderer
{
    /// <summary>Whether the document has an output intent, and its colour components.</summary>
    public sealed record OutputIntentInfo(bool Present, int Components);

    /// <summary>
    /// One static budget is shared by all instances and passed to every PsdReader.Read, for cache
    /// hits and fresh renders alike.
    /// </summary>
    static readonly NativeRasterBudget Budget = new();
    /// <summary>
    /// Applies to each mutool call on its own, counted from after the process starts, and is linked
    /// with the caller's token.
    /// </summary>
    static readonly TimeSpan Timeout = TimeSpan.FromMinutes(3);
    readonly SeparationCache cache;
    readonly string? builtInProfile;
    readonly bool available;

    public MuPdfCliSeparationRenderer(string? mutoolPath, SeparationCache cache, string? builtInProfile = null)
    {
        // An explicit path skips the locator and counts as available without any check that the
        // file exists; only a null path triggers the search.
        var found = mutoolPath ?? MutoolLocator.Find();
        available = found is not null;
        // When nothing is found, the bare name is still used for process start, but IsAvailable
        // reports false.
        MutoolPath = found ?? "mutool";
        this.cache = cache;
        this.builtInProfile = builtInProfile;
    }

    public string MutoolPath { get; }
    public string EngineId => "mupdf-cli";
    public bool IsAvailable => available;
    /// <summary>The engine that was asked for when this one stands in for it.</summary>
    public string? RequestedBackend { get; set; }
    public event Action<string>? Log;

    /// <summary>MuPDF stderr lines that say nothing about the page.</summary>
    public static bool IsNoise(string line) =>
        string.IsNullOrWhiteSpace(line) || line.Contains("ICC support is not available", StringComparison.Ordinal)
        || line.StartsWith("page ", StringComparison.Ordinal) || line.StartsWith("total ", StringComparison.Ordinal);

    public async Task<int> GetPageCountAsync(string pdfPath, CancellationToken ct = default)
    {
        var output = await RunAsync(["show", pdfPath, "trailer/Root/Pages/Count"], ct).ConfigureAwait(false);
        // Zero, negative or non-numeric output throws, so callers never receive a count below 1.
        return int.TryParse(output.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var count) && count > 0
            ? count : throw new SeparationRenderException("mutool reported no page count for " + pdfPath);
    }

    /// <summary>The first output intent's profile components (its /N), or not present.</summary>
    public async Task<OutputIntentInfo> GetOutputIntentAsync(string pdfPath, CancellationToken ct = default)
    {
        // A failed mutool run and non-numeric output both yield (false, 0), so a missing output
        // intent never throws from here.
        try
        {
            // mutool show numbers array items from 1.
            var n = await RunAsync(["show", pdfPath, "trailer/Root/OutputIntents/1/DestOutputProfile/N"], ct).ConfigureAwait(false);
            return int.TryParse(n.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var components)
                ? new(true, components) : new(false, 0);
        }
        catch (SeparationRenderException) { return new(false, 0); }
    }

    public async Task<SeparationRaster> RenderAsync(string pdfPath, int pageNumber, ColorContext context, CancellationToken ct = default)
    {
        // All violations are joined with "; " into a single ArgumentException before any file work
        // starts.
        if (context.Validate() is { Count: > 0 } violations)
            throw new ArgumentException(string.Join("; ", violations));
        // Page numbers are 1-based; mutool would render the nearest page for one out of range.
        if (pageNumber < 1) throw new ArgumentOutOfRangeException(nameof(pageNumber));
        // The clock starts before hashing, so RenderTime includes the hash and the cache lookup as
        // well as the render.
        var clock = Stopwatch.StartNew();
        // The key uses the content hash, so a file changed in place under the same path misses the
        // cache.
        var fileHash = await FileHasher.HashFileAsync(pdfPath, ct).ConfigureAwait(false);
        using var snapshot = new ColorProfileSnapshot(context, builtInProfile);
        var key = ColorContext.Key(snapshot.Canonical, fileHash, pageNumber, EngineId);
        // An entry without a stored passport counts as a miss and is rendered again.
        if (cache.TryGet(key, out var cached, out var meta) && meta?.Passport is { } stored)
        {
            var hit = PsdReader.Read(cached, Budget);
            // If the passport no longer fits the raster, file hash, page or engine, control falls
            // through to a fresh render that commits under the same key.
            if (SeparationPassport.CacheMatches(stored, hit, fileHash, pageNumber, EngineId))
                return Finish(hit, stored, meta.Warnings, clock.Elapsed, fromCache: true);
        }
        // Only a page that rendered is cached, so the page count is read on a miss alone.
        if (pageNumber > await GetPageCountAsync(pdfPath, ct).ConfigureAwait(false))
            throw new ArgumentOutOfRangeException(nameof(pageNumber));
        // The output intent is read only on a miss, because it is needed only for the new
        // passport.
        var oi = await GetOutputIntentAsync(pdfPath, ct).ConfigureAwait(false);
        var warnings = new List<string>();
        // Profile paths never reach the arguments, so setting any of them only adds this warning.
        if (context.OutputProfilePath is not null || context.ProofProfilePath is not null || context.SourceCmykProfilePath is not null
            || context.SourceRgbProfilePath is not null || context.SourceGrayProfilePath is not null)
            warnings.Add("mutool CLI: ICC profile switches are not applied");
        if (!context.OverprintSimulation)
            warnings.Add("Overprint simulation off: spot colours are folded into CMYK (-M 0)");
        if (!context.ColorManaged)
            warnings.Add("Colour management off (-N): naive device conversions, diagnostics only");
        var temporary = cache.NewTempPath();
        try
        {
            // Numbers are formatted with the invariant culture so the arguments do not depend on
            // the machine's locale; overprint simulation maps to -M 2 and its absence to -M 0.
            List<string> args = ["draw", "-q", "-b", context.Box.ToString(), "-r", context.Dpi.ToString(CultureInfo.InvariantCulture),
                "-A", context.AntiAliasBits.ToString(CultureInfo.InvariantCulture), "-M", context.OverprintSimulation ? "2" : "0"];
            if (!context.ColorManaged) args.Add("-N");
            // The page number is the last positional argument, after the PDF path.
            args.AddRange(["-F", "psd", "-c", "cmyk", "-o", temporary, pdfPath, pageNumber.ToString(CultureInfo.InvariantCulture)]);
            // The image goes to the -o file, so only stderr is kept as the result.
            var stderr = await RunAsync(args, ct, errors: true).ConfigureAwait(false);
            // Trimming also strips a trailing '\r'. For example, 15 stderr lines with 3 noise
            // lines and 2 duplicates leave 10, and all 10 are kept, each prefixed with "mupdf: ".
            warnings.AddRange(stderr.Split('\n').Select(l => l.Trim()).Where(l => !IsNoise(l)).Distinct().Take(10).Select(l => "mupdf: " + l));
            var raw = PsdReader.Read(temporary, Budget);
            // The passport records a hash of the mutool executable file alongside the page and the
            // context.
            var passport = SeparationPassport.Cli(snapshot, fileHash, pageNumber, EngineId, raw,
                FileHasher.HashFile(MutoolPath), oi, warnings);
            cache.Commit(key, temporary, new SeparationCache.Meta
            {
                RenderMs = clock.Elapsed.TotalMilliseconds, Page = pageNumber, Engine = EngineId,
                Context = snapshot.Canonical, File = pdfPath, Warnings = warnings, Passport = passport
            });
            return Finish(raw, passport, warnings, clock.Elapsed, fromCache: false);
        }
        finally { File.Delete(temporary); }
    }

    /// <summary>
    /// The warnings are copied into a new list, so the returned raster does not share the list held
    /// in the cache metadata.
    /// </summary>
    SeparationRaster Finish(SeparationRaster raw, VelvaZa.PdfCore.Results.PdfResultPassport passport, List<string> warnings,
        TimeSpan elapsed, bool fromCache) => new()
    {
        Width = raw.Width, Height = raw.Height, Dpi = raw.Dpi, Plates = raw.Plates, EngineId = EngineId,
        Warnings = [.. warnings], OutputProfileDescription = raw.OutputProfileDescription, OutputProfileIcc = raw.OutputProfileIcc,
        OutputOrigin = raw.OutputOrigin, Passport = passport, RenderTime = elapsed, FromCache = fromCache,
    };

    async Task<string> RunAsync(IEnumerable<string> arguments, CancellationToken ct, bool errors = false)
    {
        // Both streams are redirected and read at the same time below, so neither pipe can fill
        // and block the child.
        var info = new ProcessStartInfo(MutoolPath) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        // ArgumentList passes each item as one argument, so paths with spaces stay whole without
        // manual quoting.
        foreach (var a in arguments) info.ArgumentList.Add(a);
        Log?.Invoke("mutool " + string.Join(' ', info.ArgumentList));
        // A missing executable makes Process.Start throw; the null case is mapped to a render
        // exception.
        using var process = Process.Start(info) ?? throw new SeparationRenderException("mutool did not start: " + MutoolPath);
        using var limit = CancellationTokenSource.CreateLinkedTokenSource(ct);
        limit.CancelAfter(Timeout);
        // Both reads start before the wait so that output drains while mutool runs.
        var stdout = process.StandardOutput.ReadToEndAsync(limit.Token);
        var stderr = process.StandardError.ReadToEndAsync(limit.Token);
        try { await process.WaitForExitAsync(limit.Token).ConfigureAwait(false); }
        catch (OperationCanceledException)
        {
            // Kill throws InvalidOperationException when the process has already exited, which is
            // ignored here.
            try { process.Kill(true); } catch (InvalidOperationException) { }
            // Caller cancellation is rethrown as cancellation; any other cancel of the linked
            // token can only come from the timeout.
            ct.ThrowIfCancellationRequested();
            throw new SeparationRenderException("mutool timed out");
        }
        var (output, error) = (await stdout.ConfigureAwait(false), await stderr.ConfigureAwait(false));
        // A non-zero exit throws with the trimmed stderr text, whichever stream the caller asked
        // for.
        if (process.ExitCode != 0)
            throw new SeparationRenderException($"mutool exited {process.ExitCode}: {error.Trim()}");
        return errors ? error : output;
    }
}
