/*
 * Holds licensing state in a form shaped for System.Text.Json: a versioned record of package and
 * seed bytes, with optional lease, status, epoch, time, retry and entitlement members, plus a
 * small update-check record.
 */
using System.Text.Json.Serialization;

namespace VelvaZa.Licensing;

/// <summary>
/// Null values of the five attributed members are left out of written JSON, while the other
/// optional members are still written and default to null, zero or false.
/// </summary>
internal sealed record StoredLicensingState(
    int Version, byte[] Package, byte[] Seed, StoredLease? Lease = null,
    StoredStatus? Status = null, StoredStatus? BlockingStatus = null, long LicenseEpoch = 0,
    long SeatEpoch = 0, TimeCheckpoint? Time = null, StoredPending? Pending = null,
    StoredLease? SeatEvidence = null, bool NeedsOnline = false,
    bool TrialExpired = false, RenewalRetry? Retry = null, CompletionRevocations? CompletionRevocations = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] RebootGrace? Grace = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string[]? EntitlementChain = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] UpdateCheck? UpdateCheck = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string? ExpiredEntitlement = null,
    [property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] string[]? SupersededEntitlements = null);

/// <summary>
/// All three values are required positional parameters, with no defaults.
/// </summary>
internal sealed record UpdateCheck(Guid Boot, long LastTick, long NextUtc);
