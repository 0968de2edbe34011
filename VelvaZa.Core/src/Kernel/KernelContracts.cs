/*
 * Immutable records carry paged or per-job kernel results with timings, and a handshake describing
 * a kernel build and its supported versions.
 */
namespace VelvaZa.Core.Kernel;

public sealed record KernelPageResult<T>(
    int PageIndex,
    T Value,
    bool IsComplete);

public sealed record KernelJobResult<T>(
    T Value,
    KernelResultBinding Binding,
    string JobId,
    TimeSpan Elapsed,
    TimeSpan WorkerElapsed);

public sealed record KernelHello(
    int ProtocolVersion,
    string BuildFingerprint,
    string GitRevision,
    string EngineVersion,
    string RuntimeVersion,
    string Rid,
    IReadOnlyDictionary<string, int> ResultVersions,
    IReadOnlyList<string> SourceModes,
    int StallTimeoutSeconds,
    int ProgressHeartbeatSeconds)
{
    /// <summary>
    /// Defaults to the single version 1 when an initializer doesn't set it.
    /// </summary>
    public IReadOnlyList<int> ResultContractVersions { get; init; } = [1];
    public int OptionsContractVersion { get; init; } = 1;
    /// <summary>
    /// Has no default, so it stays null unless an initializer sets it.
    /// </summary>
    public string DiagnosticScope { get; init; }
}
