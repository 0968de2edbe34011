/*
 * Renders PDF separations and answers page-count, output-intent, ink and RGB queries by sending
 * requests to a persistent render worker. Path-based public calls capture a PdfSourceSession, run
 * the operation and release the session in a finally block; each request carries a binding of
 * session id, revision hash, byte count and capture method, and replies whose Source differs from
 * it are rejected. CallAsync, the shared-memory render and session release all wait on a
 * single-slot semaphore, so only one of these requests is in flight at a time. Per-session page
 * counts and output intents are cached and dropped when the worker's start count changes.
 */
using System.Runtime.CompilerServices;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Results;

namespace VelvaZa.Color.Native;

/// <summary>Separation renderer backed by the persistent native worker.</summary>
public sealed partial class MuPdfNativeSeparationRenderer : ISeparationRenderer, IDisposable,
    ISourceBoundSeparationRenderer {
    public const string MuPdfVersion = "1.28.5";

    /// <summary>
    /// Cached worker answers for one source session; Generation is the worker StartCount at the
    /// time the values were stored, so answers from an earlier worker process are not reused.
    /// </summary>
    private sealed class DocumentInfo {
        public int Generation;
        public int? PageCount;
        public (MuPdfCliSeparationRenderer.OutputIntentInfo Info, string? Name)? OutputIntent;
    }

    /// <summary>
    /// Keyed on session object identity; entries disappear when a session is collected, and
    /// ReleaseSourceAsync also removes them explicitly.
    /// </summary>
    private readonly ConditionalWeakTable<PdfSourceSession, DocumentInfo> documents = new();
    private readonly SemaphoreSlim _gate = new(1, 1);

    /// <summary>
    /// Returns the cache entry, clearing it first when no worker process is running or the worker
    /// has started again since it was filled; e.g. values stored at StartCount 2 are cleared once
    /// StartCount reads 3.
    /// </summary>
    private DocumentInfo SourceInfo(PdfSourceSession source) {
        var value = documents.GetOrCreateValue(source);
        if (!Worker.ProcessId.HasValue || value.Generation != Worker.StartCount) {
            value.PageCount = null;
            value.OutputIntent = null;
            value.Generation = Worker.StartCount;
        }
        return value;
    }

    public RenderWorkerClient Worker { get; }
    public SeparationCache? Cache { get; }
    public int Threads { get; }
    /// <summary>
    /// Only sent to the worker when more than one thread is used; with a single thread BuildOptions
    /// sends 0.
    /// </summary>
    public int BandHeight { get; init; } = 256;
    public NativeRasterBudget? RasterBudget { get; init; }
    public PixelRect? Clip { get; init; }

    /// <summary>Worker-to-host plane transport.</summary>
    public PlaneTransport Transport { get; init; }

    /// <summary>Worker shard count, capped at 64 by the protocol.</summary>
    public MuPdfNativeSeparationRenderer(
        SeparationCache? cache = null,
        int? threads = null,
        RenderWorkerClient? worker = null) {
        Cache = cache;
        // A null value falls back to the processor count, and the result is clamped to 1..64, so 0
        // becomes 1 and 200 becomes 64.
        Threads = Math.Clamp(threads ?? Environment.ProcessorCount, 1, 64);
        Worker = worker ?? new RenderWorkerClient();
        // The lambda reads Log at call time, so handlers subscribed after construction still
        // receive worker messages.
        Worker.Log += m => Log?.Invoke(m);
    }

    public string EngineId => "mupdf-native-" + MuPdfVersion;
    public bool IsAvailable => Worker.IsAvailable;
    public event Action<string>? Log;

    /// <summary>
    /// Maps a ColorContext to worker options, adding human-readable warnings to the caller's list.
    /// Band height and thread count are sent as 0 for single-threaded runs, Mode is 2 for
    /// ConvertAllCmyk and 1 otherwise, and spot handling is 2 only with overprint simulation.
    /// </summary>
    public static NativeRenderOptions BuildOptions(
        ColorContext ctx,
        MuPdfCliSeparationRenderer.OutputIntentInfo oi,
        int threads,
        int bandHeight,
        List<string> warnings) {
        var render = new NativeRenderOptions {
            Dpi = ctx.Dpi,
            Box = (int)ctx.Box,
            AaBits = ctx.AntiAliasBits,
            Spots = ctx.OverprintSimulation ? 2 : 0,
            BandHeight = threads > 1 ? bandHeight : 0,
            Threads = threads > 1 ? threads : 0,
            Mode = ctx.Mode == CoverageMode.ConvertAllCmyk ? 2 : 1,
            SourcePriority = ctx.Priority switch {
                ProfilePriority.UserOverride => 1,
                ProfilePriority.EngineDefault => 2,
                _ => 0
            },
            SourceCmykIcc = ctx.SourceCmykProfilePath,
            SourceRgbIcc = ctx.SourceRgbProfilePath,
            SourceGrayIcc = ctx.SourceGrayProfilePath,
            Intent = ctx.Intent == RenderingIntent.RelativeColorimetric && !ctx.ForceIntent
                ? -1 : (int)ctx.Intent,
            Bpc = ctx.BlackPointCompensation && !ctx.ForceIntent
                ? -1 : ctx.BlackPointCompensation ? 1 : 0,
            ForceIntent = ctx.ForceIntent,
            ProofIcc = ctx.ProofProfilePath,
            SpotsToProcess = ctx.ConvertSpotsToProcess ? "*" : null,
            ColorManaged = ctx.ColorManaged,
            DefaultCmykIcc = ctx.EffectiveDefaultCmyk
        };

        // OutputIntentFirst uses kind 0 when the PDF has a four-component output intent, otherwise
        // the user profile as kind 1 when one is set, else kind 0; a present non-CMYK intent also
        // adds a warning. UserOverride demands a profile path and EngineDefault uses kind 2. Any
        // other priority leaves OutputKind unset here.
        switch (ctx.Priority) {
            case ProfilePriority.OutputIntentFirst:
                if (oi.Present && oi.Components == 4) render.OutputKind = 0;
                else if (!string.IsNullOrEmpty(ctx.OutputProfilePath)) {
                    render.OutputKind = 1;
                    render.OutputIcc = ctx.OutputProfilePath;
                } else render.OutputKind = 0;
                if (oi.Present && oi.Components != 4)
                    warnings.Add($"OutputIntent is not CMYK ({oi.Components} components): ignored");
                break;
            case ProfilePriority.UserOverride:
                if (string.IsNullOrEmpty(ctx.OutputProfilePath))
                    throw new ArgumentException(
                        "ProfilePriority.UserOverride requires OutputProfilePath");
                render.OutputKind = 1;
                render.OutputIcc = ctx.OutputProfilePath;
                break;
            case ProfilePriority.EngineDefault:
                render.OutputKind = 2;
                break;
        }

        if (!ctx.OverprintSimulation)
            warnings.Add("Overprint simulation off: spot colours are folded into CMYK (-M 0)");
        if (!ctx.ColorManaged)
            warnings.Add("Colour management off (-N): naive device conversions, diagnostics only");
        return render;
    }

    public Task<int> GetPageCountAsync(string pdfPath,
            CancellationToken ct = default) => UseSourceAsync(
        pdfPath, source => PageCountSourceAsync(source, ct), ct);

    /// <summary>
    /// Returns the cached count when it is still valid for the current worker; otherwise asks the
    /// worker and stamps the entry with the current StartCount.
    /// </summary>
    private async Task<int> PageCountSourceAsync(PdfSourceSession source, CancellationToken ct) {
        var info = SourceInfo(source);
        if (info.PageCount.HasValue) return info.PageCount.Value;
        var response = await CallSourceAsync(source, new WorkerRequest { Op = "pagecount" }, ct);
        info.Generation = Worker.StartCount;
        info.PageCount = response.PageCount;
        return response.PageCount;
    }

    public Task<MuPdfCliSeparationRenderer.OutputIntentInfo> GetOutputIntentAsync(
            string pdfPath, string? fileHash = null,
            CancellationToken ct = default) => UseSourceAsync(
        pdfPath, source => OutputIntentSourceAsync(source, ct), ct);

    private async Task<MuPdfCliSeparationRenderer.OutputIntentInfo> OutputIntentSourceAsync(
        PdfSourceSession source, CancellationToken ct)
        => (await ReadOutputIntentAsync(source, ct)).Info;

    /// <summary>
    /// Strips the prefix and the closing parenthesis from the worker's name, e.g.
    /// "ICCBased(CMYK,Coated)" becomes "Coated"; other names pass through unchanged. Present is
    /// true only for a four-component intent.
    /// </summary>
    public async Task<(bool Present, string? Name)> GetPrintConditionAsync(
        PdfSourceSession source,
        CancellationToken ct = default) {
        var output = await ReadOutputIntentAsync(source, ct);
        var name = output.Name;
        const string prefix = "ICCBased(CMYK,";
        if (name is not null && name.StartsWith(prefix, StringComparison.Ordinal)
            && name.EndsWith(')'))
            name = name[prefix.Length..^1];
        return (output.Info.Present && output.Info.Components == 4, name);
    }

    private async Task<(MuPdfCliSeparationRenderer.OutputIntentInfo Info, string? Name)>
        ReadOutputIntentAsync(PdfSourceSession source, CancellationToken ct) {
        var info = SourceInfo(source);
        if (info.OutputIntent.HasValue) return info.OutputIntent.Value;
        var response = await CallSourceAsync(
            source, new WorkerRequest { Op = "outputintent" }, ct);
        // A component count of zero or less is recorded as no output intent.
        var output = (new MuPdfCliSeparationRenderer.OutputIntentInfo(
            response.OiComponents > 0, response.OiComponents), response.OiName);
        info.Generation = Worker.StartCount;
        info.OutputIntent = output;
        return output;
    }

    /// <summary>Ink list with its alternate CMYK values, for press-border decisions the
    /// plate set alone cannot make (Cyan vs a CMYK-equal "Cyan 1" / PANTONE 300 C).</summary>
    public async Task<IReadOnlyList<NativeInk>> GetInksAsync(
        string pdfPath, int pageNumber, CancellationToken ct = default) {
        // A reply without an ink list yields an empty list rather than null.
        return await UseSourceAsync(
            pdfPath, async source => (await CallSourceAsync(
                source, new WorkerRequest {
                    Op = "inks", Page = pageNumber
                }, ct)).Inks ?? [], ct);
    }

    /// <summary>Display-space RGB evidence from the persistent worker.</summary>
    public Task<WorkerResponse> RenderRgbAsync(
        string pdfPath,
        int pageNumber,
        int dpi,
        string outPng,
        PageBox box = PageBox.CropBox,
        CancellationToken ct = default) => UseSourceAsync(
        pdfPath, source => CallSourceAsync(source, new WorkerRequest {
            Op = "rgb",
            Page = pageNumber,
            Out = Path.GetFullPath(outPng),
            Render = new NativeRenderOptions { Dpi = dpi, Box = (int)box }
        }, ct), ct);

    /// <summary>
    /// Sends one request while holding the gate. A failure reply becomes SeparationRenderException
    /// carrying the status name, except that code -6 with a cancelled token throws
    /// OperationCanceledException; transport errors from the worker client are wrapped the same
    /// way.
    /// </summary>
    private async Task<WorkerResponse> CallAsync(WorkerRequest req, CancellationToken ct) {
        await _gate.WaitAsync(ct);
        try {
            var response = await Worker.SendAsync(req, ct);
            if (!response.Ok) {
                if (response.Code == -6) ct.ThrowIfCancellationRequested();
                throw new SeparationRenderException(
                    $"MuPDF ({PdfmNative.StatusName(response.Code)}): {response.Error}");
            }
            return response;
        } catch (RenderWorkerException e) {
            throw new SeparationRenderException(e.Message, e);
        } finally {
            _gate.Release();
        }
    }

    public Task<SeparationRaster> RenderAsync(string pdfPath, int pageNumber,
            ColorContext context, CancellationToken ct = default) {
        // Page number and context are validated before a source is captured, so invalid input
        // fails without contacting the worker.
        if (pageNumber < 1) throw new ArgumentOutOfRangeException(nameof(pageNumber));
        var errors = context.Validate();
        if (errors.Count > 0)
            throw new ArgumentException(string.Join("; ", errors));
        return UseSourceAsync(
            pdfPath, source => RenderSourceAsync(source, pageNumber, context, ct), ct);
    }

    /// <summary>
    /// The caller owns the session here; no capture or release happens, and the clip plus the true
    /// flag go straight to RenderSourceAsync.
    /// </summary>
    public Task<SeparationRaster> RenderPrintAsync(
            PdfSourceSession source, int pageNumber, ColorContext context,
            PixelRect? clip,
            CancellationToken ct = default)
        => RenderSourceAsync(source, pageNumber, context, ct, clip, true);

    /// <summary>Renders through the read-only shared-memory plane protocol.</summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private async Task<(WorkerResponse Response, SeparationRaster Raster)> RenderSharedMemoryAsync(
        PdfSourceSession source,
        int pageNumber,
        NativeRenderOptions options,
        CancellationToken ct) {
        // The gate stays held until the plane release message has been sent, so no other request
        // runs between the render reply and the release.
        await _gate.WaitAsync(ct);
        var releaseId = 0L;
        try {
            var request = new WorkerRequest {
                Op = "separations", Page = pageNumber, Transport = "shm", Render = options, Pdf = source.InputPath, Source = Binding(source)
            };
            var response = await Worker.SendAsync(request, ct);
            if (!response.Ok) {
                if (response.Code == -6) ct.ThrowIfCancellationRequested();
                throw new SeparationRenderException(
                    $"MuPDF ({PdfmNative.StatusName(response.Code)}): {response.Error}");
            }
            if (response.Source != request.Source)
                throw new SeparationRenderException(
                    "Render worker returned no matching source-session evidence; rebuild the worker");
            if (response.Planes is null)
                throw new SeparationRenderException(
                    "Render worker returned no shared-memory planes");
            // releaseId is set only after the reply passed the source and plane checks; a non-zero
            // id makes the finally block ask the worker to free the planes.
            releaseId = response.Id;
            var raster = SharedMemoryPlaneReader.Read(response.Planes, RasterBudget);
            return (response, raster);
        } catch (RenderWorkerException e) {
            throw new SeparationRenderException(e.Message, e);
        } finally {
            if (releaseId != 0) {
                // Errors from the release message are swallowed so they do not replace the render
                // result or the original exception.
                try { Worker.SendNoReply(new WorkerRequest { Op = "release-planes", Target = releaseId }); }
                catch { }
            }
            _gate.Release();
        }
    }

    /// <summary>
    /// Builds a new raster that shares the input's planes, dimensions and profile data, and stamps
    /// engine id, dpi, timing, cache flag, origin and passport. The warnings are appended to the
    /// input's own list, which the new raster reuses.
    /// </summary>
    private SeparationRaster Finish(SeparationRaster r, List<string> warnings, TimeSpan elapsed,
        bool fromCache, double dpi, OutputProfileOrigin origin,
        PdfResultPassport passport) {
        r.Warnings.AddRange(warnings);
        return new SeparationRaster {
            Width = r.Width,
            Height = r.Height,
            Dpi = dpi,
            Plates = r.Plates,
            OutputProfileDescription = r.OutputProfileDescription,
            OutputProfileIcc = r.OutputProfileIcc,
            Warnings = r.Warnings,
            EngineId = EngineId,
            RenderTime = elapsed,
            FromCache = fromCache,
            OutputOrigin = origin,
            Passport = passport
        };
    }

    public void Dispose() {
        // The worker is disposed even when it was supplied by the caller.
        Worker.Dispose();
    }

    private static NativeDocumentBinding Binding(PdfSourceSession source)
        => new NativeDocumentBinding(
            source.SessionId,
            source.Revision.Sha256,
            source.Revision.Bytes,
            source.Revision.CaptureMethod);

    /// <summary>
    /// Fills in the document path and binding, overwriting any the caller set, then rejects a reply
    /// whose Source is not equal to the binding sent.
    /// </summary>
    private async Task<WorkerResponse> CallSourceAsync(
        PdfSourceSession source, WorkerRequest request, CancellationToken ct) {
        request.Pdf = source.InputPath;
        request.Source = Binding(source);
        var response = await CallAsync(request, ct);
        if (response.Source != request.Source)
            throw new SeparationRenderException(
                "Render worker returned no matching source-session evidence; rebuild the worker");
        return response;
    }

    /// <summary>
    /// Availability is checked before capturing the session. ReleaseSourceAsync runs in the finally
    /// block before the using declaration disposes the session, and it runs even if the operation
    /// throws.
    /// </summary>
    private async Task<T> UseSourceAsync<T>(string path,
            Func<PdfSourceSession, Task<T>> operation, CancellationToken ct) {
        if (!IsAvailable)
            throw new SeparationRenderException("Render worker unavailable: " + Worker.WorkerPath);
        using var source = await PdfSourceSession.CaptureAsync(path, ct)
            .ConfigureAwait(false);
        try {
            return await operation(source).ConfigureAwait(false);
        } finally {
            await ReleaseSourceAsync(source).ConfigureAwait(false);
        }
    }

    Task<int> ISourceBoundSeparationRenderer.PageCountAsync(PdfSourceSession source,
            CancellationToken ct)
        => PageCountSourceAsync(source, ct);

    Task<SeparationRaster> ISourceBoundSeparationRenderer.RenderAsync(
            PdfSourceSession source, int page, ColorContext context,
            CancellationToken ct)
        => RenderSourceAsync(source, page, context, ct);

    ValueTask ISourceBoundSeparationRenderer.ReleaseAsync(PdfSourceSession source)
        => ReleaseSourceAsync(source);

    /// <summary>
    /// Removes the cached entry and, if a worker process is running, asks it to close the document.
    /// It takes no caller token, so a cancelled operation still releases its session.
    /// </summary>
    private async ValueTask ReleaseSourceAsync(PdfSourceSession source) {
        await _gate.WaitAsync().ConfigureAwait(false);
        try {
            documents.Remove(source);
            if (!Worker.ProcessId.HasValue) return;
            try {
                // A fixed 5-second deadline, independent of any caller cancellation, bounds the
                // close request.
                using var deadline = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                var response = await Worker.SendAsync(new WorkerRequest {
                    Op = "close-document", Source = Binding(source)
                }, deadline.Token).ConfigureAwait(false);
                if (!response.Ok)
                    throw new SeparationRenderException(
                        "Cannot close source session: " + response.Error);
            } catch (Exception exception)
                when (exception is RenderWorkerException or OperationCanceledException
                    or ObjectDisposedException or SeparationRenderException) {
                // Any listed failure while closing, including a timeout or a failure reply, stops
                // the worker process and logs the reason instead of propagating.
                Worker.Stop();
                Log?.Invoke(
                    "Source session release stopped render worker: " + exception.Message);
            }
        } finally {
            _gate.Release();
        }
    }
}
