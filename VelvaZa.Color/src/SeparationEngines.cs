/*
 * Builds a separation renderer from an engine name and wraps a native renderer with a CLI
 * fallback. Parse maps "cli" or "mutool", ignoring case, to Cli and any other value, including
 * null, to Native. Create returns the CLI renderer for Cli or when the native renderer is
 * unavailable, and otherwise returns a FallbackSeparationRenderer. That wrapper switches to its
 * fallback only when the primary throws SeparationRenderException wrapping RenderWorkerException
 * with Code -101 and the fallback is available. A page rendered this way carries a warning and a
 * fallback passport.
 */
using VelvaZa.Color.Native;
using VelvaZa.PdfCore.Documents;

namespace VelvaZa.Color;

/// <summary>Renderer factory and fallback policy.</summary>
public static class SeparationEngines
{
    /// <summary>
    /// "native" uses libmupdf in VelvaZa.Render.Worker; "cli" uses mutool.exe.
    /// </summary>
    public static SeparationEngineKind Parse(string? s) =>
        string.Equals(s, "cli", StringComparison.OrdinalIgnoreCase) ||
        string.Equals(s, "mutool", StringComparison.OrdinalIgnoreCase)
        ? SeparationEngineKind.Cli
        : SeparationEngineKind.Native;

    /// <summary>
    /// Native renderer with mutool CLI as a fallback whenever subprocess/native
    /// separation plates cannot be completed.
    /// </summary>
    public static ISeparationRenderer Create(
        SeparationEngineKind kind, SeparationCache cache, Action<string>? log = null)
    {
        // The CLI renderer is built first because it is the result both for Cli and for an
        // unavailable native renderer.
        var cli = new MuPdfCliSeparationRenderer(null, cache);
        if (log != null) cli.Log += log;
        if (kind == SeparationEngineKind.Cli) return cli;

        var native = new MuPdfNativeSeparationRenderer(cache, null, null);
        if (log != null) native.Log += log;
        if (!native.IsAvailable)
        {
            log?.Invoke("native render worker not found (" + native.Worker.WorkerPath + "): using mutool CLI");
            // RequestedBackend keeps the native engine id on the CLI result, and the unused native
            // renderer is disposed.
            cli.RequestedBackend = native.EngineId; native.Dispose();
            return cli;
        }
        return new FallbackSeparationRenderer(native, cli, log);
    }

    /// <summary>
    /// Human-readable path of the worker that actually handles a given
    /// renderer — for CLI reports ("native engine: libmupdf_Color_Core.dll,
    /// worker C:\...\VelvaZa.Render.Worker.exe").
    /// </summary>
    public static string Describe(ISeparationRenderer r) => r switch
    {
        MuPdfNativeSeparationRenderer n => n.Worker.WorkerPath,
        MuPdfCliSeparationRenderer c => c.MutoolPath,
        FallbackSeparationRenderer f => Describe(f.Primary),
        _ => r.EngineId
    };
}

/// <summary>
/// Primary renderer with fallback for resilience: native (worker) →
/// mutool CLI, CLI → native. If the primary crashes mid-render (lost
/// worker) or is unavailable, fallback takes over — and marks the page
/// with a warning so packaging does not treat it as clean born-digital PDF/X.
/// </summary>
public sealed class FallbackSeparationRenderer : ISeparationRenderer, IDisposable, ISourceBoundSeparationRenderer
{
    public FallbackSeparationRenderer(
        ISeparationRenderer primary, ISeparationRenderer fallback, Action<string>? log = null)
    {
        Primary = primary; Fallback = fallback; this.log = log;
    }
    private Action<string>? log;

    public ISeparationRenderer Primary { get; }
    public ISeparationRenderer Fallback { get; }

    /// <summary>
    /// The primary's id is reported even for pages the fallback rendered. Those pages record the
    /// switch through SeparationPassport.WithFallback instead.
    /// </summary>
    public string EngineId => Primary.EngineId;
    public bool IsAvailable => Primary.IsAvailable || Fallback.IsAvailable;

    public Task<int> GetPageCountAsync(string pdfPath, CancellationToken ct = default)
        => Run(r => r.GetPageCountAsync(pdfPath, ct), "page count");

    public async Task<SeparationRaster> RenderAsync(
        string pdfPath, int pageNumber, ColorContext context, CancellationToken ct = default)
    {
        // When both renderers are source-bound, a path-based render opens a one-page
        // SeparationDocument on this wrapper. The wrapper is source-bound too, so the call reaches
        // the explicit interface members below, and the session is released and disposed after the
        // page.
        if (Primary is ISourceBoundSeparationRenderer && Fallback is ISourceBoundSeparationRenderer)
        {
            await using var document = await SeparationDocuments.OpenDocumentAsync(this, pdfPath, ct);
            return await document.RenderAsync(pageNumber, context, ct);
        }
        return await RenderWithFallback(r => r.RenderAsync(pdfPath, pageNumber, context, ct), pageNumber);
    }

    private async Task<SeparationRaster> RenderWithFallback(
        Func<ISeparationRenderer, Task<SeparationRaster>> render, int pageNumber)
    {
        // The exception filter is evaluated before unwinding. Any other exception, another Code,
        // or an unavailable fallback propagates unchanged.
        try { return await render(Primary); }
        catch (SeparationRenderException ex)
            when (ex.InnerException is Color.Native.RenderWorkerException { Code: -101 }
                  && Fallback.IsAvailable)
        {
            log?.Invoke($"native worker crashed on page {pageNumber} ({ex.Message}); rendering with mutool CLI");
            var r = await render(Fallback);
            // The warning is inserted at index 0 so the fallback reason comes before any warnings
            // from the fallback render.
            r.Warnings.Insert(0, "Native MuPDF worker crashed on this page; rendered by mutool CLI ("
                + ex.Message + ")");
            return SeparationPassport.WithFallback(r, Primary.EngineId, "native-worker-crashed");
        }
    }

    /// <summary>
    /// Uses the same filter as RenderWithFallback, but adds no warning because the result is not a
    /// raster.
    /// </summary>
    private async Task<T> Run<T>(Func<ISeparationRenderer, Task<T>> f, string what)
    {
        try { return await f(Primary); }
        catch (SeparationRenderException ex)
            when (ex.InnerException is Color.Native.RenderWorkerException { Code: -101 }
                  && Fallback.IsAvailable)
        {
            log?.Invoke($"native worker crashed ({what}): {ex.Message}; using mutool CLI");
            return await f(Fallback);
        }
    }

    Task<int> ISourceBoundSeparationRenderer.PageCountAsync(
        PdfSourceSession source, CancellationToken ct)
        => Run(r => SeparationDocuments.PageCountAsync(r, source, ct), "page count");

    Task<SeparationRaster> ISourceBoundSeparationRenderer.RenderAsync(
        PdfSourceSession source, int page, ColorContext context, CancellationToken ct)
        => RenderWithFallback(r => SeparationDocuments.RenderAsync(r, source, page, context, ct), page);

    async ValueTask ISourceBoundSeparationRenderer.ReleaseAsync(PdfSourceSession source)
    {
        // The fallback's per-session state is released even when the primary's release throws.
        try { await SeparationDocuments.ReleaseAsync(Primary, source); }
        finally { await SeparationDocuments.ReleaseAsync(Fallback, source); }
    }

    /// <summary>
    /// Disposal reaches only Primary, and only when it implements IDisposable.
    /// </summary>
    public void Dispose() => (Primary as IDisposable)?.Dispose();
}
