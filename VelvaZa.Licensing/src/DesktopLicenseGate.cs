/*
 * Gates a Windows program on a per-user licensing policy and turns every refusal into a
 * LicenseDeniedException that carries a short code. Startup checks ask the policy for a startup
 * status, and CheckCommandAsync turns a refusal into exit code 78 with the code written to an
 * error writer. Licensed work begins through BeginOperationAsync, whose LicensedOperation ties the
 * work to a digest and enforces a completion deadline counted on a tick clock from admission. A
 * revocation tick can pull that deadline earlier, and a wall-clock deadline can bound it. On other
 * platforms every check passes without opening the policy.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace VelvaZa.Licensing;
public static class DesktopLicenseGate {
    public const int DeniedExitCode = 78;
    public static async Task RequireAsync(CancellationToken cancellationToken = default) {
        if (!OperatingSystem.IsWindows()) return;
        LicensingDiagnostics.UseStandardError();
        LicenseStatus status = await OpenPolicy()
            .GetCommandStartupStatusAsync(cancellationToken)
            .ConfigureAwait(false);
        if (!status.CanStart) {
            throw new LicenseDeniedException(
                status.DenialCode ?? "license-state-unavailable");
        }
    }
    public static async Task<LicensedOperation?> BeginOperationAsync(
        ReadOnlyMemory<byte> workDigest,
        CancellationToken cancellationToken = default) {
        // Callers must expect null here, because non-Windows systems get no operation object.
        if (!OperatingSystem.IsWindows()) return null;
        return await OpenPolicy()
            .BeginOperationAsync(workDigest, cancellationToken)
            .ConfigureAwait(false);
    }
    /// <summary>
    /// A protocol failure maps to recovery-required, and I/O, access or cryptographic failures map
    /// to state-unavailable; any other exception propagates unchanged.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static LicensingPolicy OpenPolicy() {
        try { return LicensingPolicy.ForCurrentUser(); }
        catch (LicensingProtocolException) {
            throw new LicenseDeniedException("license-recovery-required");
        }
        catch (Exception exception) when (exception is IOException or
            UnauthorizedAccessException or CryptographicException) {
            throw new LicenseDeniedException("license-state-unavailable");
        }
    }
    public static async Task<int?> CheckCommandAsync(
        bool informationalOnly, TextWriter error) {
        // Null means the command may run, whether it was skipped as informational or allowed.
        if (informationalOnly) return null;
        try {
            await RequireAsync().ConfigureAwait(false);
            return null;
        }
        catch (LicenseDeniedException exception) {
            // Only the denial code is written, and exceptions of any other type propagate to the
            // caller.
            await error.WriteLineAsync(exception.Code).ConfigureAwait(false);
            return DeniedExitCode;
        }
    }
}
public sealed class LicenseDeniedException : Exception {
    internal LicenseDeniedException(string code) : base(code) => Code = code;
    public string Code { get; }

    /// <summary>
    /// Only the listed codes become exceptions, so an unknown code yields null and the caller can
    /// tell the two apart.
    /// </summary>
    public static LicenseDeniedException? FromWorkerCode(string code) => code switch {
        "license-missing" or "license-invalid" or "license-revoked"
            or "license-binding-mismatch" or "license-renewal-required"
            or "license-completion-limit" or "license-scope-invalid"
            or "license-trial-expired" or "license-time-uncertain"
            or "license-recovery-required" or "license-state-unavailable" =>
            new LicenseDeniedException(code),
        _ => null };
}
public sealed class LicensedOperation {
    private const long CompletionGraceSeconds = 7200;
    private readonly Func<ClockSample> clock;
    private readonly ClockSample admitted;
    private long completionTick;
    private readonly byte[] descriptorDigest;
    private readonly Func<long?> readRevocationTick;
    private readonly long? untrustedWallDeadline;
    public long CompletionDeadlineUtc { get; }
    internal LicensedOperation(Func<ClockSample> clock, ClockSample admitted,
        long effectiveUtc, long admissionDeadline,
        byte[] descriptorDigest, Func<long?> readRevocationTick,
        long? untrustedWallDeadline = null) {
        this.clock = clock;
        this.admitted = admitted;
        this.descriptorDigest = descriptorDigest;
        this.readRevocationTick = readRevocationTick;
        this.untrustedWallDeadline = untrustedWallDeadline;
        // With admissionDeadline 1000 and no wall deadline, the deadline becomes 8200; with
        // effectiveUtc 400 and an admitted tick of 50, completionTick becomes 50 + 7800 = 7850.
        CompletionDeadlineUtc = admissionDeadline + (
            untrustedWallDeadline.HasValue ? 0 : CompletionGraceSeconds);
        completionTick = admitted.Tick + (CompletionDeadlineUtc - effectiveUtc);
    }
    public TimeSpan RequireCompletion(ReadOnlySpan<byte> workDigest) {
        CheckLocalCompletion(workDigest);
        // The compare-exchange loop only ever lowers completionTick. With target 500 and observed
        // 7850 it stores 500, and it retries if another thread changed the value in the meantime.
        if (readRevocationTick() is { } revocationTick) {
            long target = revocationTick + (
                untrustedWallDeadline.HasValue
                    ? 0 : CompletionGraceSeconds);
            long observed;
            do {
                observed = Volatile.Read(ref completionTick);
            } while (target < observed && Interlocked.CompareExchange(
                ref completionTick, target, observed) != observed);
        }
        // The check runs again so a lowered limit takes effect in this call.
        return CheckLocalCompletion(workDigest);
    }
    private TimeSpan CheckLocalCompletion(ReadOnlySpan<byte> workDigest) {
        if (!CryptographicOperations.FixedTimeEquals(descriptorDigest, workDigest)) {
            throw new LicenseDeniedException("license-binding-mismatch");
        }
        ClockSample current = clock();
        // A reboot, or a tick reading earlier than admission, means elapsed time cannot be
        // measured.
        if (current.Boot != admitted.Boot || current.Tick < admitted.Tick) {
            throw new LicenseDeniedException("license-time-uncertain");
        }
        // When a wall deadline was given, an invalid wall clock is treated the same as a passed
        // deadline.
        if (untrustedWallDeadline is { } deadline &&
            (!current.Valid || current.WallUtc >= deadline)) {
            throw new LicenseDeniedException("license-time-uncertain");
        }
        long remaining = Volatile.Read(ref completionTick) - current.Tick;
        if (remaining <= 0) {
            throw new LicenseDeniedException("license-completion-limit");
        }
        // The tick difference is read as seconds.
        return TimeSpan.FromSeconds(remaining);
    }
    public async Task MonitorCompletionAsync(ReadOnlyMemory<byte> workDigest,
        CancellationToken cancellationToken) {
        TimeSpan unavailablePoll = TimeSpan.FromSeconds(5);
        while (true) {
            cancellationToken.ThrowIfCancellationRequested();
            TimeSpan remaining;
            try { remaining = RequireCompletion(workDigest.Span); }
            catch (LicenseDeniedException exception)
                when (exception.Code == "license-state-unavailable") {
                remaining = CheckLocalCompletion(workDigest.Span);
            }
            // The loop waits for the smaller of the remaining time and five seconds, and it ends
            // only through cancellation or a denial.
            await Task.Delay(remaining < unavailablePoll
                ? remaining : unavailablePoll, cancellationToken).ConfigureAwait(false);
        }
    }
}
/// <summary>
/// EntitlementSeq is 1 when it is not given.
/// </summary>
internal sealed record VerifiedLease(string LeaseId, string SeatId,
    long LicenseEpoch, long SeatEpoch, long Sequence, long TrialStart, long TrialEnd,
    long ServerTime, long NotBefore, long NotAfter, string LeaseJws,
    string DelegationJws, long EntitlementSeq = 1);
internal sealed record EntitlementVersion(string Jws, string Hash,
    string LicenseId, string Alias, string PolicyId, long Seq, long TermSeconds,
    long ActivationNotAfter, long IssuedAt, string? Supersedes);
