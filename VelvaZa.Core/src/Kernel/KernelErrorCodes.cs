/*
 * Defines the fixed set of worker error codes and an exception that carries one of them with an
 * optional job id. It also maps each code to the localized sentence shown to the user. The
 * exception's own message stays separate from MessageRu, which Describe looks up from the code
 * alone.
 */
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Kernel;

/// <summary>The closed worker error vocabulary.</summary>
public static class KernelErrorCodes
{
    public const string Cancelled = "cancelled";
    public const string SourceChanged = "source-changed";
    public const string WorkerCrashed = "worker-crashed";
    public const string WorkerStalled = "worker-stalled";
    public const string Timeout = "timeout";
    public const string HostStopped = "host-stopped";
    public const string BackendUnavailable = "backend-unavailable";
    public const string ProtocolIncompatible = "protocol-incompatible";
    public const string InvalidRequest = "invalid-request";
    public const string ResultInvalid = "result-invalid";
    public const string KernelIntegrityFailed = "kernel-integrity-failed";
    public const string AnalysisFailed = "analysis-failed";
    public const string HostJobFailed = "host-job-failed";
    public const string ResultCleanupFailed = "result-cleanup-failed";
    public const string DiskSpaceLow = "disk-space-low";

    /// <summary>
    /// An ordinal set for testing whether a string belongs to the vocabulary; it holds all fifteen
    /// constants above.
    /// </summary>
    public static readonly IReadOnlySet<string> All = new HashSet<string>(StringComparer.Ordinal)
    {
        Cancelled, SourceChanged, WorkerCrashed, WorkerStalled, Timeout, HostStopped,
        BackendUnavailable, ProtocolIncompatible, InvalidRequest, ResultInvalid,
        KernelIntegrityFailed, AnalysisFailed, HostJobFailed, ResultCleanupFailed,
        DiskSpaceLow,
    };
}

/// <summary>
/// A unit of work that could not complete; the dialog shows the Russian message,
/// never a result path, token, sid, stderr, or stack.
/// </summary>
public sealed class KernelWorkerException : Exception
{
    /// <summary>
    /// The code is stored as given without a check against All; Describe maps any string, unknown
    /// ones included.
    /// </summary>
    public KernelWorkerException(string code, string message, string? jobId = null) : base(message)
    {
        Code = code;
        JobId = jobId;
    }

    public string Code { get; }
    public string? JobId { get; }

    /// <summary>
    /// Derived from Code and not from the constructor's message, so exceptions with the same code
    /// show the same text.
    /// </summary>
    public string MessageRu => KernelErrorText.Describe(Code);
}

/// <summary>Kernel-error texts.</summary>
public static class KernelErrorText
{
    /// <summary>
    /// Describe folds several codes into one sentence. A host stop reads as a crash. Every code
    /// without its own case falls to Failed, including cancelled, timeout, null and unknown
    /// strings.
    /// </summary>
    public static string Crashed => Common.KernelErrorText_Crashed;
    public static string Stalled => Common.KernelErrorText_Stalled;
    public static string Integrity => Common.KernelErrorText_Integrity;
    public static string Unavailable => Common.KernelErrorText_Unavailable;
    public static string Incompatible => Common.KernelErrorText_Incompatible;
    public static string Failed => Common.KernelErrorText_Failed;
    public static string DiskSpaceLow => Common.KernelErrorText_DiskSpaceLow;

    /// <summary>Stable code to the Russian sentence the dialog and banner show.</summary>
    public static string Describe(string? code) => code switch
    {
        KernelErrorCodes.WorkerCrashed or KernelErrorCodes.HostStopped => Crashed,
        KernelErrorCodes.WorkerStalled => Stalled,
        KernelErrorCodes.KernelIntegrityFailed => Integrity,
        KernelErrorCodes.BackendUnavailable => Unavailable,
        KernelErrorCodes.ProtocolIncompatible => Incompatible,
        KernelErrorCodes.DiskSpaceLow => DiskSpaceLow,
        _ => Failed,
    };
}
