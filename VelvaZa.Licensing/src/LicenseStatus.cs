/*
 * Holds a license result that callers query for start permission and a denial reason.
 */
namespace VelvaZa.Licensing;

/// <summary>Authoritative, product-owned license snapshot.</summary>
public sealed record LicenseStatus(
    LicenseAvailability Availability,
    long? FirstActivationDeadline = null,
    long? TrialEnd = null,
    long? OfflineUntil = null,
    string? ExchangeCode = null)
{
    /// <summary>
    /// Reboot grace lets the product start even when the availability is not Valid.
    /// </summary>
    public bool CanStart => Availability == LicenseAvailability.Valid || IsInRebootGrace;
    public bool IsInRebootGrace { get; internal init; }
    public long? PendingEnd { get; init; }
    /// <summary>Evidence-derived commercial term length; excludes trial duration.</summary>
    public long? TermSeconds { get; init; }
    public int SeatLimit { get; init; }
    public bool IsActivated { get; init; }
    public bool UpdateCheckDue { get; init; }
    /// <summary>
    /// A code is given only when starting is refused. A missing package and a needed activation
    /// share one code, and any value not listed maps to the generic code.
    /// </summary>
    public string? DenialCode => CanStart ? null : Availability switch
    {
        LicenseAvailability.NoPackage or LicenseAvailability.ActivationRequired => "license-missing",
        LicenseAvailability.TimeUncertain => "license-time-uncertain",
        LicenseAvailability.RenewalRequired => "license-renewal-required",
        LicenseAvailability.RecoveryRequired => "license-recovery-required",
        LicenseAvailability.TrialExpired => "license-trial-expired",
        LicenseAvailability.Revoked => "license-revoked",
        _ => "license-state-unavailable"
    };
}
