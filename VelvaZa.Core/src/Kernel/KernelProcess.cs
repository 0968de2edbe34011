/*
 * Wraps a started child process together with its job object, exposing UTF-8 standard streams, an
 * Exited task, and job-wide queries and termination. The constructor registers a one-shot
 * thread-pool wait on the process handle, and its callback reads the exit code into Exited.
 * Dispose runs once: it closes input and the job, unregisters the wait and blocks until any
 * running callback finishes, then cancels Exited if still pending and releases the handles. After
 * disposal the job queries return zero and KillTree does nothing.
 */
namespace VelvaZa.Core.Kernel;

public sealed class KernelProcess : IDisposable
{
    private readonly Microsoft.Win32.SafeHandles.SafeProcessHandle _process;
    private readonly Microsoft.Win32.SafeHandles.SafeFileHandle _job;
    private readonly RegisteredWaitHandle _wait;
    /// <summary>
    /// Continuations run asynchronously so awaiters of Exited never execute inline on the wait
    /// callback's thread.
    /// </summary>
    private readonly TaskCompletionSource<int> _exited = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly ProcessWaitHandle _waitHandle;
    /// <summary>
    /// 0 while live, 1 once Dispose has begun; the job queries and KillTree read it first.
    /// </summary>
    private int _disposed;

    internal KernelProcess(int pid, Microsoft.Win32.SafeHandles.SafeProcessHandle process,
        Microsoft.Win32.SafeHandles.SafeFileHandle job, Stream stdin, Stream stdout, Stream stderr)
    {
        Id = pid; _process = process; _job = job;
        // No byte-order mark is written, each write is flushed at once, and lines end with "\n"
        // only.
        StandardInput = new StreamWriter(stdin, new System.Text.UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        StandardOutput = new StreamReader(stdout, new System.Text.UTF8Encoding(false));
        StandardError = new StreamReader(stderr, new System.Text.UTF8Encoding(false));

        _waitHandle = new ProcessWaitHandle(process);
        // Timeout -1 waits indefinitely and executeOnlyOnce is true, so the callback fires at most
        // once.
        _wait = ThreadPool.RegisterWaitForSingleObject(_waitHandle,
            (_, _) =>
            {
                KernelProcessLauncher.GetExitCodeProcess(_process, out int code);
                _exited.TrySetResult(code);
            }, null, -1, true);
    }

    public int Id { get; }
    public StreamWriter StandardInput { get; }
    public StreamReader StandardOutput { get; }
    public StreamReader StandardError { get; }
    public Task<int> Exited => _exited.Task;
    public bool HasExited => _exited.Task.IsCompleted;
    public int ActiveProcesses => Volatile.Read(ref _disposed) == 0
        ? KernelProcessLauncher.ActiveProcesses(_job) : 0;

    public (long Commit, long Working) PeakMemory => Volatile.Read(ref _disposed) == 0
        ? KernelProcessLauncher.PeakMemory(_job) : (0, 0);

    public void KillTree()
    {
        if (Volatile.Read(ref _disposed) != 0) return;
        KernelProcessLauncher.TerminateJobObject(_job, 0xC000013Au);
    }

    public void Dispose()
    {
        if (Interlocked.Exchange(ref _disposed, 1) != 0) return;
        try { StandardInput.Dispose(); } catch { }
        _job.Dispose();
        using (var unregistered = new ManualResetEvent(false))
        {
            // Waiting on the event ensures a callback already running has finished before the
            // process handle it reads is disposed.
            if (_wait.Unregister(unregistered)) unregistered.WaitOne();
        }
        _exited.TrySetCanceled();
        _waitHandle.Dispose();
        _process.Dispose();
        try { StandardOutput.Dispose(); } catch { }
        try { StandardError.Dispose(); } catch { }
    }

    private sealed class ProcessWaitHandle : WaitHandle
    {
        public ProcessWaitHandle(Microsoft.Win32.SafeHandles.SafeProcessHandle process)
        {
            // ownsHandle is false, so disposing this wait handle leaves closing the process handle
            // to _process.
            SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(process.DangerousGetHandle(), false);
        }
    }
}
