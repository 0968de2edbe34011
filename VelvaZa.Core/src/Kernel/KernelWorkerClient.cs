/*
 * Runs one kernel job on the worker through a fixed request sequence: a submit request, status
 * requests repeated at the poll interval until the snapshot is terminal, then a result request.
 * Every answer passes through Ok and Snapshot before use. The progress observer sees each
 * snapshot, including the terminal one. KernelJobSnapshot and KernelJobError carry the state the
 * worker reports.
 */
namespace VelvaZa.Core.Kernel;

using System.Buffers;
using System.Security.Cryptography;
using System.Text.Json;
using VelvaZa.PdfCore;
using IOFile = System.IO.File;

/// <summary>
/// Point-in-time state of a kernel job, as reported by the worker.
/// </summary>
public sealed record KernelJobSnapshot(
    string JobId,
    string State,
    long Version,
    PdfAnalysisProgress Progress,
    KernelJobError? Error,
    int? WorkerPid,
    bool WorkerAlive,
    string? Operation,
    bool IsTerminal,
    double? ElapsedSeconds);

/// <summary>
/// A record, so two errors with the same code and message compare equal.
/// </summary>
public sealed record KernelJobError(string Code, string Message);

public sealed partial class KernelWorkerClient
{
    /// <summary>
    /// Submits one job, follows its status until it is terminal, and returns the result manifest.
    /// Cancellation stops the job on the host before it propagates.
    /// </summary>
    private async Task<(JsonElement Data, string JobId, TimeSpan JobElapsed, TimeSpan WorkerElapsed)> RunJobAsync(
        string operation, string field, string path, object query, IProgress<KernelJobSnapshot>? progress,
        CancellationToken ct, int[]? pages = null)
    {
        ThrowIfDead();
        _options.BeforeSubmit?.Invoke();
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The query is serialized under the caller-chosen field name, using the shared Json
        // options.
        var request = new System.Text.Json.Nodes.JsonObject
        {
            ["op"] = "submit", ["operation"] = operation, ["sourceMode"] = SourceMode, ["path"] = path,
            ["resultContractVersion"] = ResultContract, [field] = JsonSerializer.SerializeToNode(query, Json),
        };
        // Pages are sent only when given, each as a JSON number; an empty array is still sent as
        // an empty list.
        if (pages is not null) request["pages"] = new System.Text.Json.Nodes.JsonArray([.. pages.Select(p => (System.Text.Json.Nodes.JsonNode?)p)]);
        // The submit answer supplies the job id that every later request uses; Ok gets a null id
        // because none exists yet.
        KernelJobSnapshot snapshot = Snapshot(Ok(await RequestAsync(request, ct).ConfigureAwait(false), null));
        string jobId = snapshot.JobId;
        try
        {
            // A snapshot that is already terminal at submit skips polling entirely.
            while (!snapshot.IsTerminal)
            {
                progress?.Report(snapshot);
                // The delay observes ct, so a cancellation is noticed between polls as well as
                // during a status request.
                await Task.Delay(_options.PollInterval, ct).ConfigureAwait(false);
                snapshot = Snapshot(Ok(await RequestAsync(new System.Text.Json.Nodes.JsonObject { ["op"] = "status", ["jobId"] = jobId }, ct).ConfigureAwait(false), jobId));
            }
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // The job is stopped on the host before the cancellation is rethrown. The filter lets
            // any other OperationCanceledException pass without stopping the job.
            await StopJobAsync(jobId).ConfigureAwait(false);
            throw;
        }
        progress?.Report(snapshot);
        // A reported error takes precedence over the state check.
        if (snapshot.Error is { } error) throw MapError(error, jobId, ct);
        // A terminal state other than "completed" (case ignored) that carries no error still
        // fails, naming the state.
        if (!string.Equals(snapshot.State, "completed", StringComparison.OrdinalIgnoreCase))
            throw new KernelWorkerException("host-job-failed", $"Kernel job ended {snapshot.State}", jobId);
        JsonElement data = Ok(await RequestAsync(new System.Text.Json.Nodes.JsonObject { ["op"] = "result", ["jobId"] = jobId }, ct).ConfigureAwait(false), jobId);
        // JobElapsed is measured locally from before submit and includes polling and the result
        // fetch; WorkerElapsed is zero when the worker reports no time.
        return (data, jobId, clock.Elapsed, TimeSpan.FromSeconds(snapshot.ElapsedSeconds ?? 0));
    }
}
