/*
 * Lists the license states a caller can be reported, from no package through valid to revoked or
 * unavailable.
 */
using System.Security.Cryptography;

namespace VelvaZa.Licensing;

public enum LicenseAvailability {
    NoPackage,
    ActivationRequired,
    Valid,
    TimeUncertain,
    RenewalRequired,
    RecoveryRequired,
    TrialExpired,
    Revoked,
    StateUnavailable,
}
