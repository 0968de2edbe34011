/*
 * Renders one page of a captured PDF source through the worker. It reuses a cached result when the
 * passport still matches the revision hash, page, engine and capture method. Print usage and any
 * clip rectangle are folded into the cache key, so each combination is stored separately. On a
 * miss the planes arrive through shared memory on Windows when that transport is chosen, or else
 * as a temporary PSD that is read, passported and handed to the cache.
 */
using System.Diagnostics;
using VelvaZa.PdfCore.Documents;

namespace VelvaZa.Color.Native;

public sealed partial class MuPdfNativeSeparationRenderer {
    /// <summary>
    /// Renders one page of a captured source through the worker: a cached generation whose
    /// passport still matches is reused; otherwise the worker renders the separations (as a PSD, or
    /// through shared memory on Windows), and the result is passported and committed to the cache.
    /// </summary>
    private async Task<SeparationRaster> RenderSourceAsync(PdfSourceSession source, int page, ColorContext context,
        CancellationToken ct, PixelRect? clip = null, bool print = false) {
        var clock = Stopwatch.StartNew();
        var warnings = new List<string>();
        using var snapshot = new ColorProfileSnapshot(context);
        var oi = (await ReadOutputIntentAsync(source, ct)).Info;
        var options = BuildOptions(snapshot.Context, oi, Threads, BandHeight, warnings);
        options.Budget = RasterBudget;
        options.PrintUsage = print;
        options.ExpectedProfileHashes = snapshot.ExpectedNativeHashes(options);
        // A clip passed in overrides the instance's Clip; if both are null the whole page is
        // rendered.
        var area = clip ?? Clip;
        if (area is { } c) options.Clip = new NativePixelRect(c.X, c.Y, c.Width, c.Height);
        // For an engine id E with print on and a clip of (10, 20, 300, 400), the key's engine part
        // is "E-print-clip10,20,300,400".
        var key = snapshot.CacheKey(source.Revision.Sha256, page, EngineId + (print ? "-print" : "") + (area is { } k ? $"-clip{k.X},{k.Y},{k.Width},{k.Height}" : ""));
        if (Cache is not null && Cache.TryGet(key, out var cached, out var meta) && meta?.Passport is { } stored) {
            var hit = PsdReader.Read(cached, RasterBudget ?? new NativeRasterBudget());
            // On a hit, a stored origin string that does not parse falls back to EngineBuiltin.
            if (SeparationPassport.CacheMatches(stored, hit, source.Revision.Sha256, page, EngineId, source.Revision.CaptureMethod))
                return Finish(hit, meta.Warnings, clock.Elapsed, true, context.Dpi,
                    Enum.TryParse<OutputProfileOrigin>(meta.Origin, out var cachedOrigin) ? cachedOrigin : OutputProfileOrigin.EngineBuiltin, stored);
        }
        WorkerResponse response;
        SeparationRaster raw;
        string? temporary = null;
        try {
            // This path leaves temporary null, so its result is never committed to the cache.
            if (Transport == PlaneTransport.SharedMemory && OperatingSystem.IsWindows()) {
                (response, raw) = await RenderSharedMemoryAsync(source, page, options, ct);
            } else {
                // Without a cache, a unique name in the system temp folder is used.
                temporary = Cache?.NewTempPath() ?? Path.Combine(Path.GetTempPath(), $"velvaza-sep-{Guid.NewGuid():N}.psd");
                response = await CallSourceAsync(source,
                    new WorkerRequest { Op = "separations", Page = page, Out = temporary, Transport = "psd", Render = options }, ct);
                raw = PsdReader.Read(temporary, RasterBudget ?? new NativeRasterBudget());
            }
            // Worker warnings are filtered with the same noise rule that the CLI engine uses.
            warnings.AddRange((response.Warnings ?? []).Where(w => !MuPdfCliSeparationRenderer.IsNoise(w)));
            var passport = SeparationPassport.Native(snapshot, source.Revision.Sha256, page, EngineId, raw, response, source.Revision);
            // Precedence: output intent, then default, then an OutputKind of 1 as User, and
            // otherwise EngineBuiltin.
            var origin = response.OutputFromOi ? OutputProfileOrigin.OutputIntent
                : response.OutputFromDefault ? OutputProfileOrigin.Default
                : response.Evidence?.Settings?.OutputKind == 1 ? OutputProfileOrigin.User : OutputProfileOrigin.EngineBuiltin;
            // A non-null Commit result means the cache took the file, so temporary is cleared and
            // the finally block does not delete it.
            if (Cache is not null && temporary is not null && Cache.Commit(key, temporary, new SeparationCache.Meta {
                    RenderMs = clock.Elapsed.TotalMilliseconds, Page = page, Engine = EngineId, Context = snapshot.Canonical,
                    File = source.OriginalPath, Warnings = warnings, Origin = origin.ToString(), Passport = passport }) is not null)
                temporary = null;
            return Finish(raw, warnings, clock.Elapsed, false, context.Dpi, origin, passport);
        } finally {
            if (temporary is not null) File.Delete(temporary);
        }
    }
}
