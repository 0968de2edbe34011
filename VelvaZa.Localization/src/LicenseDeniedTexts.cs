namespace VelvaZa.Localization;

/// <summary>
/// Maps the stable licence refusal codes to translatable user-facing
/// phrases, and decides when the raw code may be shown as a support detail.
/// </summary>
public static class LicenseDeniedTexts
{
    /// <summary>The seven known refusal codes.</summary>
    public static readonly string[] Codes =
    [
        "license-missing",
        "license-time-uncertain",
        "license-renewal-required",
        "license-recovery-required",
        "license-trial-expired",
        "license-revoked",
        "license-state-unavailable",
    ];

    /// <summary>
    /// The resource keys of the phrases, index-matched to <see cref="Codes"/>;
    /// the last entry is the catch-all for any unknown code.
    /// </summary>
    public static readonly string[] ResourceKeys =
    [
        "License.Denied.Missing",
        "License.Denied.TimeUncertain",
        "License.Denied.RenewalRequired",
        "License.Denied.RecoveryRequired",
        "License.Denied.TrialExpired",
        "License.Denied.Revoked",
        "License.Denied.StateUnavailable",
        "License.Denied.Unknown",
    ];

    /// <summary>
    /// The user-facing phrase for a refusal code; any code outside the known
    /// seven collapses to the `_Unknown` phrase.
    /// </summary>
    public static string Phrase(string code) => code switch
    {
        "license-missing" => Texts.License.Denied_Missing,
        "license-time-uncertain" => Texts.License.Denied_TimeUncertain,
        "license-renewal-required" => Texts.License.Denied_RenewalRequired,
        "license-recovery-required" => Texts.License.Denied_RecoveryRequired,
        "license-trial-expired" => Texts.License.Denied_TrialExpired,
        "license-revoked" => Texts.License.Denied_Revoked,
        "license-state-unavailable" => Texts.License.Denied_StateUnavailable,
        _ => Texts.License.Denied_Unknown,
    };

    /// <summary>
    /// The raw refusal code as a support detail: returned only when
    /// <paramref name="canStart"/> is false and the code is not blank;
    /// otherwise null.
    /// </summary>
    public static string? CodeLine(string code, bool canStart)
        => !canStart && !string.IsNullOrWhiteSpace(code) ? code : null;
}
