namespace VelvaZa.Core.Analysis;

using System.Threading.Tasks;

/// <summary>
/// How a run ended, as far as the window is concerned.
/// </summary>
public enum AnalysisRunState
{
    /// <summary>The worker finished and the caller may publish its result.</summary>
    Completed,

    /// <summary>
    /// Cancellation was requested and the worker observed it. No work product
    /// from this run is published.
    /// </summary>
    Cancelled,

    /// <summary>
    /// Cancellation was requested but the worker did not finish within the hard
    /// budget. The worker is allowed to finish on its own and, whatever it
    /// produces, is discarded here.
    /// </summary>
    Abandoned,

    /// <summary>The worker threw. See <see cref="AnalysisRunOutcome{T}.Error"/>.</summary>
    Failed,
}

/// <summary>
/// The result of driving one <see cref="AnalysisRun"/> through its window.
///
/// <para>
/// <see cref="ShouldPublish"/> is the single question a work window asks before
/// handing its product to the next stage, and it is true only for
/// <see cref="AnalysisRunState.Completed"/> — which is what stops a late result
/// from an earlier run writing into a window the user has since cancelled.
/// </para>
/// </summary>
public sealed record AnalysisRunOutcome<T>(
    AnalysisRunState State,
    T? Result,
    Exception? Error = null,
    bool WindowShown = false)
{
    public bool ShouldPublish => State == AnalysisRunState.Completed;
}

/// <summary>
/// Lifecycle state for a single window-driven analysis run.
///
/// This type carries no UI and no document type:
///
/// <list type="bullet">
///   <item><description>each run has its own cancellation source, linked to any
///   outer caller token, so one window's Cancel reaches its own worker without
///   touching another run.</description></item>
///   <item><description>a window is shown only after <see cref="ShowAfter"/>
///   elapses, so work that finishes first never flashes an empty window.</description></item>
///   <item><description>after <see cref="HardCancelAfter"/> a stale worker is
///   abandoned rather than waited on; its eventual result cannot be published
///   because <see cref="AnalysisRunOutcome{T}.ShouldPublish"/> is false.</description></item>
/// </list>
/// </summary>
public sealed class AnalysisRun : IDisposable
{
    /// <summary>
    /// The waiting window appears after one second. Once cancelled, an unresponsive worker is
    /// abandoned after three more seconds.
    /// </summary>
    public static readonly TimeSpan DefaultShowAfter = TimeSpan.FromSeconds(1);
    public static readonly TimeSpan DefaultHardCancelAfter = TimeSpan.FromSeconds(3);

    private readonly CancellationTokenSource _cts;
    private readonly CancellationTokenRegistration _outerRegistration;
    /// <summary>
    /// Holds 0 or 1. It is written only through Interlocked and read through Volatile, so the first
    /// Cancel from any thread wins.
    /// </summary>
    private int _cancelled;

    /// <summary>Elapsed time before the waiting window is shown.</summary>
    public TimeSpan ShowAfter { get; }

    /// <summary>Elapsed cancellation time before an unobserved worker is abandoned.</summary>
    public TimeSpan HardCancelAfter { get; }

    /// <summary>
    /// Continuations run asynchronously, so the thread calling Cancel does not run the rest of
    /// RunAsync inline.
    /// </summary>
    private readonly TaskCompletionSource _cancelSignal =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <param name="outer">
    /// An optional caller token. It is linked, and cancelling it cancels this run
    /// the same way the window does.
    /// </param>
    /// <param name="showAfter">
    /// The delay before the waiting window is shown. Defaults to
    /// <see cref="DefaultShowAfter"/>.
    /// </param>
    /// <param name="hardCancelAfter">
    /// The abandonment budget measured from Cancel to run completion. A fast
    /// completion does not wait for it; an unobserved worker is stopped by it.
    /// </param>
    public AnalysisRun(
        CancellationToken outer = default,
        TimeSpan? showAfter = null,
        TimeSpan? hardCancelAfter = null)
    {
        ShowAfter = showAfter ?? DefaultShowAfter;
        HardCancelAfter = hardCancelAfter ?? DefaultHardCancelAfter;

        _cts = CancellationTokenSource.CreateLinkedTokenSource(outer);
        // Linking alone would cancel Token but would neither set _cancelled nor release
        // _cancelSignal. Registering Cancel does both. If outer is already cancelled, Cancel runs
        // here during construction.
        _outerRegistration = outer.Register(Cancel);
    }

    /// <summary>
    /// The token the <see cref="RunAsync{T}"/> callback observes. It is distinct
    /// from any caller token and from every other run's token.
    /// </summary>
    public CancellationToken Token => _cts.Token;

    public bool IsCancellationRequested => Volatile.Read(ref _cancelled) != 0;

    /// <summary>
    /// Request cancellation. Idempotent: the first caller wins and later calls
    /// are no-ops, so it is safe to wire to several sources that can both fire.
    /// </summary>
    public void Cancel()
    {
        if (Interlocked.Exchange(ref _cancelled, 1) != 0) return;
        // Swallowing the exception keeps Cancel usable after Dispose. The signal below is still
        // set, so a pending wait is released.
        try { _cts.Cancel(); } catch (ObjectDisposedException) { }
        _cancelSignal.TrySetResult();
    }

    /// <summary>
    /// Drive <paramref name="work"/> to a terminal outcome.
    ///
    /// <para>
    /// <paramref name="showWindow"/> is invoked inline on the continuation once the
    /// show delay has elapsed. It is never called for a run that finished first
    /// or was cancelled before then.
    /// </para>
    ///
    /// <para>
    /// <paramref name="work"/> receives <see cref="Token"/>. Whether it actually
    /// stops promptly when cancelled is not assumed here; that is what the
    /// hard-cancel budget and <see cref="AnalysisRunState.Abandoned"/> exist for.
    /// </para>
    /// </summary>
    public async Task<AnalysisRunOutcome<T>> RunAsync<T>(
        Func<CancellationToken, Task<T>> work,
        Action? showWindow = null,
        Action<Task<T>>? onAbandoned = null)
    {
        Task<T> task;
        try
        {
            // The work is invoked synchronously. A throw before it returns a task ends the run at
            // once without showing a window: cancellation counts as Cancelled, anything else as
            // Failed.
            task = work(Token);
        }
        catch (OperationCanceledException)
        {
            return new AnalysisRunOutcome<T>(AnalysisRunState.Cancelled, default);
        }
        catch (Exception ex)
        {
            return new AnalysisRunOutcome<T>(AnalysisRunState.Failed, default, ex);
        }

        bool windowShown = false;

        // Wait until the work finishes OR the show delay elapses OR cancellation is requested
        if (!task.IsCompleted && !IsCancellationRequested)
        {
            await Task.WhenAny(task, Task.Delay(ShowAfter), _cancelSignal.Task);
            // Conditions are checked again after waking, so the window is not shown if the work
            // finished or Cancel arrived during the delay.
            if (!task.IsCompleted && !IsCancellationRequested && showWindow != null)
            {
                showWindow.Invoke();
                windowShown = true;
            }
        }

        // Wait for completion or cancellation, then give the worker the hard-cancel budget
        if (!task.IsCompleted)
            await Task.WhenAny(task, _cancelSignal.Task);

        if (!task.IsCompleted)
            await Task.WhenAny(task, Task.Delay(HardCancelAfter));

        // Worker unobserved — abandon it (do not await it).
        // Consume the eventual exception so it is not flagged as unobserved by the runtime.
        if (!task.IsCompleted)
        {
            // Reading Exception in the continuation marks a later fault as observed, so the
            // runtime does not report it as unobserved.
            task.ContinueWith(static t => t.Exception,
                TaskScheduler.Default);
            // The callback receives the still-running task, so the caller can track it without
            // this run waiting on it.
            onAbandoned?.Invoke(task);
            return new AnalysisRunOutcome<T>(
                AnalysisRunState.Abandoned, default, null, windowShown);
        }

        // Success or post-cancellation completion
        if (IsCancellationRequested || task.IsCanceled)
        {
            _ = task.Exception;
            return new AnalysisRunOutcome<T>(
                AnalysisRunState.Cancelled, default, null, windowShown);
        }

        if (task.IsFaulted)
        {
            // A single inner exception is unwrapped. Several are kept together as the
            // AggregateException, which is never OperationCanceledException and so is reported as
            // Failed.
            var ex = task.Exception!.InnerExceptions.Count == 1
                ? task.Exception.InnerException!
                : task.Exception;
            // A cooperative OperationCanceledException reports what happened;
            // it is not a failure to present, and must not throw at the caller.
            return ex is OperationCanceledException
                ? new AnalysisRunOutcome<T>(AnalysisRunState.Cancelled, default, null, windowShown)
                : new AnalysisRunOutcome<T>(AnalysisRunState.Failed, default, ex, windowShown);
        }

        return new AnalysisRunOutcome<T>(
            AnalysisRunState.Completed, task.Result, null, windowShown);
    }

    public void Dispose()
    {
        // The registration is released first, so a late outer cancellation cannot reach Cancel
        // while the source is being disposed.
        _outerRegistration.Dispose();
        _cts.Dispose();
    }
}
