/*
 * Talks to a separate render worker process over standard input and output, one JSON object per
 * line. RenderWorkerLocator picks the executable path, and RenderWorkerClient starts that process
 * lazily under a lock while capping restarts per minute. For each process, a background reader
 * thread matches response lines by Id to pending requests recorded together with the process that
 * received them. When the process exits, the reader fails every request still owned by that
 * process and clears the current process, so the next send starts a new one. SendAsync adds
 * timeout and cancellation handling: it sends an abort request and kills the worker after a grace
 * period. Stop and Dispose ask the worker to exit and kill it if it lingers.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Text.Json;

namespace VelvaZa.Color.Native;

/// <summary>Render worker process failed.</summary>
public sealed class RenderWorkerException : Exception
{
	/// <summary>
	/// These codes separate crashes and timeouts from the default code -100 used for start failures
	/// such as a missing executable.
	/// </summary>
	public const int Crashed = -101;
	public const int TimedOut = -102;
    public RenderWorkerException(string message, int code = -100, Exception? inner = null) : base(message, inner) => Code = code;
    public int Code { get; }
}

/// <summary>
/// Finds the worker executable, looking first next to the running program (deployment), then parent-folder
/// fallbacks for development so a tests execution finds the worker that was built from src/VelvaZa.RenderWorker.
/// </summary>
public static class RenderWorkerLocator
{
    public const string ExeName = "VelvaZa.RenderWorker.exe";
    public const string RelativeDir = "engines\\mupdf-native";

    public static string ExecutableFileName =>
        OperatingSystem.IsWindows() ? ExeName : "VelvaZa.RenderWorker";

    /// <summary>
    /// The worker must have the native library file beside it; a path with no directory part
    /// returns false.
    /// </summary>
    public static bool HasNativeLibrary(string workerPath)
    {
        var dir = System.IO.Path.GetDirectoryName(workerPath);
        return !string.IsNullOrEmpty(dir) &&
               System.IO.File.Exists(System.IO.Path.Combine(dir, PdfmNative.PlatformFileName));
    }

    public static string? Find()
    {
        // The override wins only if the file exists; otherwise the search silently falls through
        // to the deployed and build locations.
        var overridePath = Environment.GetEnvironmentVariable("VELVAZA_RENDER_WORKER");
        if (!string.IsNullOrEmpty(overridePath) && System.IO.File.Exists(overridePath))
            return overridePath;

        var next = System.IO.Path.Combine(AppContext.BaseDirectory, "engines", "mupdf-native", ExecutableFileName);
        if (System.IO.File.Exists(next))
            return next;

        // Walks up from the base directory. The first ancestor holding
        // src/VelvaZa.RenderWorker/bin ends the search, and null is returned if it has no usable
        // worker.
        for (var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory);
             dir != null;
             dir = dir.Parent)
        {
            var buildRoot = System.IO.Path.Combine(dir.FullName, "src", "VelvaZa.RenderWorker", "bin");
            if (System.IO.Directory.Exists(buildRoot))
            {
                // Publish output is skipped and only copies with the native library beside them
                // count; the newest by last write time wins, so a fresh build beats an older one
                // in another configuration folder.
                return System.IO.Directory.EnumerateFiles(buildRoot, ExecutableFileName, System.IO.SearchOption.AllDirectories)
                    .Where(f => !f.Contains(System.IO.Path.DirectorySeparatorChar + "publish" + System.IO.Path.DirectorySeparatorChar))
                    .Where(HasNativeLibrary)
                    .OrderByDescending(System.IO.File.GetLastWriteTimeUtc)
                    .FirstOrDefault();
            }
        }

        return null;
    }
}

/// <summary>Client of the native render worker process. One instance owns the process and thread to the component.</summary>
public sealed class RenderWorkerClient : IDisposable
{
    /// <summary>
    /// _lock guards _proc, _stdin, _starts, StartCount and every write to the worker's input, while
    /// _pending is concurrent because the reader thread and the timeout path touch it without the
    /// lock.
    /// </summary>
    private readonly object _lock = new();
    private readonly ConcurrentDictionary<long, Pending> _pending = new();
    /// <summary>Request assigned to the process that is handling it.</summary>
    private sealed record Pending(Process? Owner, TaskCompletionSource<WorkerResponse> Completion);

    /// <summary>
    /// Start timestamps inside the last minute, oldest first, used as a sliding window for the
    /// restart cap.
    /// </summary>
    private readonly Queue<DateTime> _starts = new();
    /// <summary>
    /// Last 4000 characters of worker stderr, guarded by its own lock because ErrorDataReceived
    /// runs on a pool thread.
    /// </summary>
    private readonly StringBuilder _stderrTail = new();
    private Process? _proc;
    private Stream? _stdin;
    /// <summary>
    /// Incremented before use, so the first request id is 1.
    /// </summary>
    private long _nextId;
    private bool _disposed;

    public string WorkerPath { get; }
    public bool AllowTestOps { get; init; }
    public TimeSpan Timeout { get; init; } = TimeSpan.FromMinutes(3);
    public TimeSpan AbortGrace { get; init; } = TimeSpan.FromSeconds(3);
    public int MaxRestartsPerMinute { get; init; } = 5;
    /// <summary>Total number of successful process startups (regardless of failures, only upon success).</summary>
    public int StartCount { get; private set; }
    public event Action<string>? Log;

    public int? ProcessId
    {
        // Null when no process exists or the current one has already exited.
        get { lock (_lock) return _proc is { HasExited: false } p ? p.Id : null; }
    }

    public RenderWorkerClient(string? workerPath = null)
    {
        // The fallback path may not exist; IsAvailable reports that, and EnsureStarted throws when
        // asked to start it.
        WorkerPath = workerPath ?? RenderWorkerLocator.Find()
            ?? Path.Combine(AppContext.BaseDirectory, "engines", "mupdf-native", RenderWorkerLocator.ExecutableFileName);
    }

    public bool IsAvailable => File.Exists(WorkerPath) && RenderWorkerLocator.HasNativeLibrary(WorkerPath);

    private void EnsureStarted()
    {
        // The lock is re-entrant, so callers that already hold _lock (SendNoReply, SendAsync) can
        // call this safely.
        lock (_lock)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            if (_proc is { HasExited: false })
                return;
            // Drops starts older than a minute. With the default cap of 5, five starts within the
            // last minute make the sixth attempt throw Crashed; the first start counts too.
            while (_starts.Count > 0 && DateTime.UtcNow - _starts.Peek() > TimeSpan.FromMinutes(1))
                _starts.Dequeue();
            if (_starts.Count >= MaxRestartsPerMinute)
                throw new RenderWorkerException($"render worker crashed {_starts.Count} times within a minute; not restarting", RenderWorkerException.Crashed);
            if (!File.Exists(WorkerPath))
                throw new RenderWorkerException("render worker not found: " + WorkerPath);

            var psi = new ProcessStartInfo(WorkerPath)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardErrorEncoding = Encoding.UTF8,
                WorkingDirectory = Path.GetDirectoryName(WorkerPath),
            };
            if (AllowTestOps)
                psi.ArgumentList.Add("--allow-test-ops");
            var p = new Process { StartInfo = psi, EnableRaisingEvents = true };
            // Appends each stderr line, then trims from the front: a buffer of 4100 characters
            // loses its first 100.
            p.ErrorDataReceived += (_, e) =>
            {
                if (e.Data == null)
                    return;
                lock (_stderrTail)
                {
                    _stderrTail.AppendLine(e.Data);
                    if (_stderrTail.Length > 4000)
                        _stderrTail.Remove(0, _stderrTail.Length - 4000);
                }
            };
            if (!p.Start())
                throw new RenderWorkerException("cannot start render worker");
            // Lowering the priority is best effort; failures such as denied access are ignored.
            try { p.PriorityClass = ProcessPriorityClass.BelowNormal; } catch { }
            p.BeginErrorReadLine();
            _proc = p;
            // Requests are written as raw UTF-8 bytes to the base stream rather than through the
            // StreamWriter.
            _stdin = p.StandardInput.BaseStream;
            _starts.Enqueue(DateTime.UtcNow);
            StartCount++;

            var stdout = p.StandardOutput.BaseStream;
            // Each process gets its own reader thread that captures that process, so ownership
            // checks and cleanup apply only to it; being a background thread, it does not keep the
            // program alive.
            var thread = new Thread(() => ReadLoop(p, stdout)) { IsBackground = true, Name = "render-worker-reader" };
            thread.Start();
            Log?.Invoke($"render worker started (pid {p.Id}, start #{StartCount})");
        }
    }

    private void ReadLoop(Process p, Stream stdout)
    {
        try
        {
            using var reader = new StreamReader(stdout, new UTF8Encoding(false));
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                WorkerResponse? resp;
                // Lines that are not valid JSON are skipped instead of ending the loop.
                try { resp = JsonSerializer.Deserialize(line, WorkerJson.Default.WorkerResponse); }
                catch (JsonException) { continue; }
                // Replies with unknown ids, such as those removed after a timeout, or replies
                // owned by a different process are dropped.
                if (resp == null || !_pending.TryGetValue(resp.Id, out var pend) || !ReferenceEquals(pend.Owner, p))
                    continue;
                // atomic delivery to one waiter; a response that arrives after a late abort is discarded
                if (_pending.TryRemove(resp.Id, out pend))
                    pend.Completion.TrySetResult(resp);
            }
        }
        catch { /* process gone */ }
        // Once stdout closes, the reader waits up to 2 s so the exit code can be read; if the
        // process has not exited, the code stays null and shows as "?".
        try { p.WaitForExit(2000); } catch { }
        int? code = null;
        try { if (p.HasExited) code = p.ExitCode; } catch { }
        var codeText = code is int c ? FormatExit(c) : "?";
        string tail;
        lock (_stderrTail) tail = _stderrTail.ToString().Trim();
        lock (_lock)
        {
            // Clears the fields only if no newer process has replaced this one, for example after
            // Stop followed by a fresh start.
            if (ReferenceEquals(_proc, p))
            {
                _proc = null;
                _stdin = null;
            }
        }
        // ToArray takes a snapshot so entries can be removed while iterating; only requests owned
        // by this process are failed.
        foreach (var kv in _pending.ToArray())
        {
            if (ReferenceEquals(kv.Value.Owner, p) && _pending.TryRemove(kv.Key, out var pend))
            {
                // A reached licence completion limit is an expected outcome, not a crash.
                pend.Completion.TrySetException(code is 78
                    ? Licensing.LicenseDeniedException.FromWorkerCode("license-completion-limit")
                    : new RenderWorkerException(
                        "render worker exited (code " + codeText + ")" + (tail.Length > 0 ? ": " + Tail(tail) : ""),
                        RenderWorkerException.Crashed));
            }
        }
        // After Dispose the exit is expected, so it is not logged.
        if (!_disposed)
            Log?.Invoke("render worker exited (code " + codeText + ")");
    }

    /// <summary>Sends the request without waiting for a response and without cancellation.</summary>
    public void SendNoReply(WorkerRequest req)
    {
        lock (_lock)
        {
            EnsureStarted();
            WriteLine(req);
        }
    }

    /// <summary>
    /// Sends the request and waits for its reply. On cancellation or timeout the worker is asked to abort the
    /// request; a worker that does not stop within the grace period is killed, and the next request restarts it.
    /// </summary>
    public async Task<WorkerResponse> SendAsync(WorkerRequest req, CancellationToken ct = default)
    {
        // Asynchronous continuations keep the reader thread from running the caller's code when it
        // completes the request, which would stall reading.
        var tcs = new TaskCompletionSource<WorkerResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
        Process? proc;
        lock (_lock)
        {
            EnsureStarted();
            // The request is tied to the process that receives it, so a later restart cannot
            // deliver or fail it by mistake.
            proc = _proc;
            req.Id = Interlocked.Increment(ref _nextId);
            // The request is registered before it is written, so a reply that arrives before this
            // method returns from the write is still matched.
            _pending[req.Id] = new Pending(proc, tcs);
            try { WriteLine(req); }
            catch (Exception ex)
            {
                _pending.TryRemove(req.Id, out _);
                throw new RenderWorkerException("render worker pipe broken: " + ex.Message, RenderWorkerException.Crashed, ex);
            }
        }
        // The timeout clock starts after the write, so the process start time is not counted.
        using var timeout = new CancellationTokenSource(Timeout);
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, timeout.Token);
        try
        {
            var resp = await tcs.Task.WaitAsync(linked.Token).ConfigureAwait(false);
            // Successful replies and failures with any code other than -103 are returned as they
            // are. Code -103 becomes a licence exception, or a RenderWorkerException if
            // FromWorkerCode yields null; the cast lets ?? combine with the throw.
            return resp.Ok || resp.Code != -103
                ? resp
                : throw (Exception?)Licensing.LicenseDeniedException.FromWorkerCode(resp.Error ?? "")
                    ?? new RenderWorkerException("license-state-unavailable", -103);
        }
        catch (OperationCanceledException) when (!tcs.Task.IsCompleted)
        {
            // the worker aborts the request on its own; if it ignores that within the grace period, it is killed
            try
            {
                // The abort request is sent only if the same process is still current; a restarted
                // worker would not know this id.
                lock (_lock)
                    if (ReferenceEquals(_proc, proc))
                        WriteLine(new WorkerRequest { Op = "abort", Target = req.Id });
            }
            catch { }
            if (await Task.WhenAny(tcs.Task, Task.Delay(AbortGrace)).ConfigureAwait(false) != tcs.Task)
            {
                Log?.Invoke($"render worker did not stop request {req.Id} within {AbortGrace.TotalSeconds:F0} s: killing it");
                // Killing the process closes its stdout, so ReadLoop fails the other requests
                // owned by it and clears _proc, and the next call restarts the worker.
                Kill(proc);
            }
            // Removing the entry makes any late reply for this id get dropped by ReadLoop.
            _pending.TryRemove(req.Id, out _);
            // Caller cancellation is reported as cancellation; otherwise the linked token fired
            // because of Timeout.
            if (ct.IsCancellationRequested)
                throw new OperationCanceledException(ct);
            throw new RenderWorkerException($"render worker timed out after {Timeout.TotalSeconds:F0} s", RenderWorkerException.TimedOut);
        }
    }

    /// <summary>
    /// Callers must hold _lock and have started the worker; each request goes out as one JSON line
    /// followed by a flush.
    /// </summary>
    private void WriteLine(WorkerRequest req)
    {
        var data = JsonSerializer.SerializeToUtf8Bytes(req, WorkerJson.Default.WorkerRequest);
        _stdin!.Write(data);
        _stdin.WriteByte((byte)'\n');
        _stdin.Flush();
    }

    private static void Kill(Process? p)
    {
        try { if (p is { HasExited: false }) p.Kill(); } catch { }
    }

    /// <summary>
    /// Detaches the process under the lock but leaves _stdin, and writes "exit" straight to the
    /// process stream. If the process is still running after 2 s it is killed; its reader thread
    /// then fails any pending requests it still owns.
    /// </summary>
    public void Stop()
    {
        Process? p;
        lock (_lock)
        {
            p = _proc;
            _proc = null;
        }
        if (p == null)
            return;
        try { WriteLineTo(p, new WorkerRequest { Op = "exit" }); } catch { }
        try
        {
            if (!p.WaitForExit(2000))
            {
                p.Kill();
                p.WaitForExit(2000);
            }
        }
        catch { }
    }

    private static void WriteLineTo(Process p, WorkerRequest req)
    {
        var data = JsonSerializer.SerializeToUtf8Bytes(req, WorkerJson.Default.WorkerRequest);
        p.StandardInput.BaseStream.Write(data);
        p.StandardInput.BaseStream.WriteByte((byte)'\n');
        p.StandardInput.BaseStream.Flush();
    }

    public void Dispose()
    {
        // _disposed is set before stopping, so EnsureStarted throws from now on and ReadLoop does
        // not log the exit.
        if (_disposed)
            return;
        _disposed = true;
        Stop();
    }

    /// <summary>
    /// Gives two Windows status codes readable text; for example, an exit code of -1073741819
    /// prints as "0xC0000005 access violation", and any other code prints as a decimal number.
    /// </summary>
    static internal string FormatExit(int code) => code switch
    {
        unchecked((int)0xC0000005) => "0xC0000005 access violation",
        unchecked((int)0xC0000409) => "0xC0000409 fail-fast",
        _ => code.ToString(),
    };

    /// <summary>
    /// Keeps the last 400 characters behind an ellipsis so exception messages stay short.
    /// </summary>
    private static string Tail(string s) => s.Length > 400 ? "…" + s[^400..] : s;
}
