/*
 * Keeps one shared worker client for the whole process, guarded by a one-slot semaphore. Mode
 * resolves from the environment variable first, then the value given to Configure, then Worker.
 * Configure records the log and starts a background cleanup of abandoned job-store entries.
 * GetWorkerAsync returns the current client unless it is dead, in which case it disposes it and
 * starts a new one whose options are wired to a job store created once and reused. ShutdownAsync
 * disposes the client and closes the store under the same gate.
 */
using System.Diagnostics;

namespace VelvaZa.Core.Kernel;

/// <summary>Process-wide kernel selection for the GUI. The mode is the one deliberate switch
/// this iteration adds (U1: switchable, settable only here, default worker); the option flows
/// through as an ordinary operation option. `inprocess` is never an automatic fallback.</summary>
public static class KernelRuntime
{
    public const string ModeVariable = "VELVAZA_KERNEL_MODE";
    public static string StoreRoot { get; set; } = KernelJobStore.DefaultRoot;

    /// <summary>
    /// Serialises start, replacement and shutdown so two callers cannot start two hosts.
    /// </summary>
    private static readonly SemaphoreSlim Gate = new(1, 1);
    private static KernelWorkerClient? _client;
    private static KernelMode? _configured;
    private static Action<string>? _log;
    private static KernelJobStore? _store;

    /// <summary>
    /// Parallelism is half the processor count within 1..4: 2 processors give 1, 8 give 4, 16 give
    /// 8 clamped to 4.
    /// </summary>
    public static KernelWorkerClient.Options ClientOptions { get; set; } = new()
    {
        PreferredResultContractVersion = 2,
        Parallelism = Math.Clamp(Environment.ProcessorCount / 2, 1, 4),
    };

    /// <summary>
    /// An unrecognised environment value parses to null and falls through to the configured value.
    /// </summary>
    public static KernelMode Mode =>
        Parse(Environment.GetEnvironmentVariable(ModeVariable)) ?? _configured ?? KernelMode.Worker;

    /// <summary>Settings value, environment wins at resolution (matches VELVAZA_CACHE).</summary>
    public static KernelMode? Parse(string? value) => value?.Trim().ToLowerInvariant() switch
    {
        "worker" => KernelMode.Worker,
        "inprocess" or "in-process" => KernelMode.InProcess,
        _ => null,
    };

    public static void Configure(string? settingsValue, Action<string>? log)
    {
        _configured = Parse(settingsValue);
        _log = log;
        KernelTrustLedger.Shared.Log = log;
        // Fire-and-forget: a cleanup failure is only logged, never thrown to the caller.
        _ = Task.Run(() =>
        {
            try { KernelJobStore.CleanAbandoned(StoreRoot, log); }
            catch (Exception ex) { log?.Invoke($"Kernel job store cleanup: {ex.Message}"); }
        });
    }

    public static KernelJobStore? Store => _store;

    /// <summary>Located lazily so in-process runs never touch it.</summary>
    public static KernelPackage? TryPackage()
    {
        // Only KernelWorkerException is turned into null; any other exception propagates.
        try { return KernelPackage.Locate(); }
        catch (KernelWorkerException ex) { _log?.Invoke($"Kernel package: {ex.Message}"); return null; }
    }

    public static async Task<KernelWorkerClient> GetWorkerAsync(CancellationToken ct)
    {
        await Gate.WaitAsync(ct);
        try
        {
            if (_client is { IsDead: false } client) return client;
            if (_client != null)
            {
                _log?.Invoke($"Kernel host {_client.HostProcessId} is gone; starting a new one");
                var dead = _client;
                // Cleared before disposal, so if DisposeAsync throws the next call still starts a
                // fresh host.
                _client = null;
                await dead.DisposeAsync();
            }
            var package = KernelPackage.Locate();
            // The store outlives client replacement; only ShutdownAsync clears it.
            _store ??= KernelJobStore.Create(StoreRoot, _log);
            var store = _store;
            // The copy keeps any caller-set Log, BeforeSubmit and Ledger, filling only those left
            // null, while WorkRoot always becomes the store directory.
            var options = ClientOptions with
            {
                Log = ClientOptions.Log ?? _log,
                WorkRoot = store.Directory,
                BeforeSubmit = ClientOptions.BeforeSubmit ?? store.CheckSpace,
                Ledger = ClientOptions.Ledger ?? KernelTrustLedger.Shared,
            };
            _client = await KernelWorkerClient.StartAsync(
                package, options, ct);
            _log?.Invoke($"Kernel host started: pid {_client.HostProcessId}, release {package.ReleaseId}, " +
                         $"fingerprint {_client.Hello.BuildFingerprint}, " +
                         $"runtime {_client.Hello.RuntimeVersion}, {_client.StartupTime.TotalMilliseconds:F0} ms");
            return _client;
        }
        finally { Gate.Release(); }
    }

    public static async Task ShutdownAsync()
    {
        // Takes no cancellation token, so it waits for any start in progress before tearing down.
        await Gate.WaitAsync();
        try
        {
            if (_client != null) await _client.DisposeAsync();
            _client = null;
            _store?.Close();
            _store = null;
        }
        finally { Gate.Release(); }
    }
}
