/*
 * Opens a PDF once as a captured source session and sends page-count, render and release calls
 * through a separation renderer. Renderers that implement ISourceBoundSeparationRenderer receive
 * the session itself, and others receive only its input path. SeparationDocument owns the session
 * and caps concurrent calls with a semaphore of 1 to 64 slots. On disposal it takes every slot, so
 * no call is in flight while it releases renderer state and disposes the session.
 * SeparationDocumentSlot shares one opening per renderer and full path, and releases the previous
 * entry whenever it is replaced or reset.
 */
using VelvaZa.PdfCore.Documents;

namespace VelvaZa.Color;

public static class SeparationDocuments
{
    public static async Task<SeparationDocument> OpenDocumentAsync(
        this ISeparationRenderer renderer, string path,
        CancellationToken ct = default, IProgress<PdfSourceCaptureProgress>? progress = null,
        string? temporaryRoot = null, long maximumBytes = long.MaxValue,
        PdfSourceCaptureMode mode = PdfSourceCaptureMode.Automatic, int concurrency = 1)
    {
        ArgumentNullException.ThrowIfNull(renderer);
        // Availability is checked before capture, so an unavailable renderer fails before any
        // source session is created.
        if (!renderer.IsAvailable)
            throw new SeparationRenderException(
                $"Separation renderer unavailable: {renderer.EngineId}", null);
        var source = await PdfSourceSession.CaptureAsync(
            path, ct, progress, temporaryRoot, maximumBytes, mode).ConfigureAwait(false);
        // The returned document takes ownership of the captured session and disposes it when the
        // document is disposed.
        return new SeparationDocument(renderer, source, concurrency);
    }

    /// <summary>
    /// The same type test is used in all three helpers: source-bound renderers get the session, and
    /// plain renderers get source.InputPath.
    /// </summary>
    internal static Task<int> PageCountAsync(
        ISeparationRenderer renderer, PdfSourceSession source, CancellationToken ct)
        => renderer is ISourceBoundSeparationRenderer bound
            ? bound.PageCountAsync(source, ct)
            : renderer.GetPageCountAsync(source.InputPath, ct);

    internal static Task<SeparationRaster> RenderAsync(
        ISeparationRenderer renderer, PdfSourceSession source,
        int page, ColorContext context, CancellationToken ct)
        => renderer is ISourceBoundSeparationRenderer bound
            ? bound.RenderAsync(source, page, context, ct)
            : renderer.RenderAsync(source.InputPath, page, context, ct);

    /// <summary>
    /// Plain renderers keep nothing per session, so their release is an already completed task.
    /// </summary>
    internal static ValueTask ReleaseAsync(
        ISeparationRenderer renderer, PdfSourceSession source)
        => renderer is ISourceBoundSeparationRenderer bound
            ? bound.ReleaseAsync(source)
            : ValueTask.CompletedTask;
}

public sealed class SeparationDocument : IAsyncDisposable
{
    private readonly ISeparationRenderer renderer;
    private readonly PdfSourceSession source;
    private readonly SemaphoreSlim gate;
    private readonly int slots;
    private bool disposed;

    internal SeparationDocument(ISeparationRenderer renderer, PdfSourceSession source, int concurrency = 1)
    {
        this.renderer = renderer; this.source = source;
        // Out-of-range values are pulled into 1..64, for example 0 becomes 1 and 100 becomes 64.
        // Both the semaphore and the disposal loop depend on this count.
        slots = Math.Clamp(concurrency, 1, 64);
        gate = new SemaphoreSlim(slots, slots);
    }

    public PdfSourceRevision Revision => source.Revision;

    public Task<int> GetPageCountAsync(CancellationToken ct = default)
        => UseAsync(() => SeparationDocuments.PageCountAsync(renderer, source, ct), ct);

    public Task<SeparationRaster> RenderAsync(
        int pageNumber, ColorContext context, CancellationToken ct = default)
        => UseAsync(() => SeparationDocuments.RenderAsync(renderer, source, pageNumber, context, ct), ct);

    private async Task<T> UseAsync<T>(Func<Task<T>> action, CancellationToken ct)
    {
        // If the wait is cancelled, no slot was taken, which is why the wait sits outside the try
        // whose finally releases a slot.
        await gate.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            // The flag is checked only after a slot is held. DisposeAsync sets it while holding
            // every slot, so any call that enters afterwards throws.
            ObjectDisposedException.ThrowIf(disposed, this);
            return await action().ConfigureAwait(false);
        }
        finally
        {
            gate.Release();
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Takes every slot without a token so disposal waits for all in-flight calls and cannot be
        // cancelled. The final Release(slots) wakes queued callers, which then hit the disposed
        // check.
        for (var i = 0; i < slots; i++) await gate.WaitAsync().ConfigureAwait(false);
        try
        {
            if (disposed) { source.Dispose(); return; }
            disposed = true;
            // The session is disposed even when the renderer's release throws.
            try { await SeparationDocuments.ReleaseAsync(renderer, source).ConfigureAwait(false); }
            finally { source.Dispose(); }
        }
        finally { gate.Release(slots); }
    }
}

public sealed class SeparationDocumentSlot
{
    private readonly object gate = new();
    private Entry? current;

    public Task<SeparationDocument> GetAsync(
        ISeparationRenderer renderer, string path, CancellationToken ct = default)
    {
        // Cancellation is checked before the path is normalised and before the lock is taken.
        ct.ThrowIfCancellationRequested();
        // Normalising the path makes relative and absolute spellings of one file compare equal
        // under the ordinal == used below.
        path = Path.GetFullPath(path);
        Entry entry;
        Entry? old = null;
        lock (gate)
        {
            // The entry is reused only while its opening is still pending or has succeeded, for
            // the same renderer instance and the same full path.
            if (current is null || current.Document.IsFaulted || current.Document.IsCanceled ||
                !ReferenceEquals(current.Renderer, renderer) || current.Path != path)
            {
                old = current;
                // Each entry gets its own token rather than the caller's, so one caller giving up
                // does not cancel an opening that other callers share.
                var lifetime = new CancellationTokenSource();
                current = new Entry(
                    renderer, path, lifetime,
                    Task.Run(() => SeparationDocuments.OpenDocumentAsync(
                        renderer, path, lifetime.Token), lifetime.Token));
            }
            entry = current;
        }
        // The old entry is released outside the lock because releasing awaits its opening and
        // disposal.
        return WaitAsync(entry, old, ct);
    }

    private static async Task<SeparationDocument> WaitAsync(
        Entry entry, Entry? old, CancellationToken ct)
    {
        if (old is not null) await ReleaseAsync(old).ConfigureAwait(false);
        // WaitAsync(ct) lets this caller stop waiting without cancelling the shared opening.
        return await entry.Document.WaitAsync(ct).ConfigureAwait(false);
    }

    public Task ResetAsync()
    {
        Entry? old;
        // The entry is swapped out under the lock, so a concurrent GetAsync creates a fresh entry
        // instead of reusing the one being released.
        lock (gate) { old = current; current = null; }
        return old is null ? Task.CompletedTask : ReleaseAsync(old);
    }

    private static async Task ReleaseAsync(Entry entry)
    {
        // Cancelling first stops an opening that is still running. A faulted or cancelled opening
        // has no document to dispose.
        entry.Lifetime.Cancel();
        try
        {
            SeparationDocument document;
            try { document = await entry.Document.ConfigureAwait(false); }
            catch (OperationCanceledException) { return; }
            catch (Exception) { return; }
            await document.DisposeAsync().ConfigureAwait(false);
        }
        finally { entry.Lifetime.Dispose(); }
    }

    private sealed record Entry(
        ISeparationRenderer Renderer,
        string Path,
        CancellationTokenSource Lifetime,
        Task<SeparationDocument> Document);
}
