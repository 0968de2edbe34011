/*
 * Takes a normalized, immutable snapshot of the document-related viewer and color settings from
 * AppSettings. FromSettings clamps numbers, swaps unknown values for defaults and turns blank
 * source strings into null. ApplyTo copies the snapshot back onto an AppSettings instance.
 * DifferencesFrom compares the snapshot field by field with a defaults instance and returns a
 * localized label for each setting that differs. IsDefault is true when that list is empty.
 */
using VelvaZa.Localization;

namespace VelvaZa.Core.Settings;

/// <summary>
/// A comparable snapshot of the viewer and color toolbox parameters. It can be compared to the defaults
/// to list only the settings that differ.
/// </summary>
public sealed record DocumentOptions
{
    /// <summary>
    /// FromSettings sets this to true unless StartMode is "view" in any letter case, and ApplyTo
    /// writes it back as "separations" or "view".
    /// </summary>
    public bool StartInSeparations { get; init; } = true;

    /// <summary>
    /// FromSettings rounds and clamps this to 100–400, so 412.6 becomes 400, and NaN or infinity
    /// becomes 300.
    /// </summary>
    public int TacLimit { get; init; } = 300;

    /// <summary>
    /// FromSettings clamps this to 36–600, so a stored 1200 becomes 600.
    /// </summary>
    public int SeparationDpi { get; init; } = 150;

    /// <summary>
    /// FromSettings keeps only values listed in AppSettings.DensitometerSampleSizes and uses 5 for
    /// anything else.
    /// </summary>
    public int DensitometerSampleSize { get; init; } = 5;

    public string OutputProfile { get; init; } = "outputintent";

    public string Mode { get; init; } = "keep";

    public string Intent { get; init; } = "relative";

    public bool Bpc { get; init; } = true;

    public bool ForceIntent { get; init; }

    public bool Overprint { get; init; } = true;

    /// <summary>
    /// Null means "use the default"; FromSettings maps blank text to null through Empty.
    /// </summary>
    public string? SourceCmyk { get; init; }

    public string? SourceRgb { get; init; }

    public string? SourceGray { get; init; }

    public string? Priority { get; init; }

    public bool SoftProof { get; init; } = true;

    public bool PaperWhite { get; init; }

    /// <summary>
    /// FromSettings keeps only "cli" (any case) and turns every other value, null included, into
    /// "native".
    /// </summary>
    public string SeparationEngine { get; init; } = "native";

    /// <summary>A compact snapshot of the current settings.</summary>
    public static DocumentOptions FromSettings(AppSettings s) => new()
    {
        StartInSeparations = !string.Equals(s.StartMode, "view", StringComparison.OrdinalIgnoreCase),
        TacLimit = (int)Math.Clamp(Math.Round(double.IsFinite(s.TacLimit) ? s.TacLimit : 300), 100, 400),
        SeparationDpi = Math.Clamp(s.SeparationPreviewDpi, 36, 600),
        DensitometerSampleSize = Array.IndexOf(AppSettings.DensitometerSampleSizes, s.DensitometerSampleSize) >= 0 ? s.DensitometerSampleSize : 5,
        OutputProfile = string.IsNullOrWhiteSpace(s.ColorOutputProfile) ? "outputintent" : s.ColorOutputProfile!,
        Mode = string.IsNullOrWhiteSpace(s.ColorMode) ? "keep" : s.ColorMode!,
        Intent = string.IsNullOrWhiteSpace(s.ColorIntent) ? "relative" : s.ColorIntent!,
        Bpc = s.ColorBpc,
        ForceIntent = s.ColorForceIntent,
        Overprint = s.ColorOverprint,
        SourceCmyk = Empty(s.ColorSourceCmyk),
        SourceRgb = Empty(s.ColorSourceRgb),
        SourceGray = Empty(s.ColorSourceGray),
        Priority = Empty(s.ColorPriority),
        SoftProof = s.SoftProof,
        PaperWhite = s.ProofPaperWhite,
        SeparationEngine = string.Equals(s.SeparationEngine, "cli", StringComparison.OrdinalIgnoreCase) ? "cli" : "native",
    };

    /// <summary>Writes this snapshot to a settings object.</summary>
    public void ApplyTo(AppSettings s)
    {
        // ApplyTo copies values exactly as they are, without the clamping in FromSettings, so a
        // record built with an initializer passes its values to AppSettings unchecked.
        s.StartMode = StartInSeparations ? "separations" : "view";
        s.TacLimit = TacLimit;
        s.SeparationPreviewDpi = SeparationDpi;
        s.DensitometerSampleSize = DensitometerSampleSize;
        s.ColorOutputProfile = OutputProfile;
        s.ColorMode = Mode;
        s.ColorIntent = Intent;
        s.ColorBpc = Bpc;
        s.ColorForceIntent = ForceIntent;
        s.ColorOverprint = Overprint;
        s.ColorSourceCmyk = SourceCmyk;
        s.ColorSourceRgb = SourceRgb;
        s.ColorSourceGray = SourceGray;
        s.ColorPriority = Priority;
        s.SoftProof = SoftProof;
        s.ProofPaperWhite = PaperWhite;
        s.SeparationEngine = SeparationEngine;
    }

    // An empty string and null are the same "use default" signal here.
    private static string? Empty(string? v) => string.IsNullOrWhiteSpace(v) ? null : v;

    /// <summary>The fields that differ from the defaults (the user-visible names of changed settings).</summary>
    public IReadOnlyList<string> DifferencesFrom(DocumentOptions defaults)
    {
        // The order of these checks sets the order of the labels in the returned list.
        var list = new List<string>();
        if (TacLimit != defaults.TacLimit)
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom(TacLimit, defaults.TacLimit));
        }

        if (SeparationDpi != defaults.SeparationDpi)
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_2(SeparationDpi, defaults.SeparationDpi));
        }

        if (DensitometerSampleSize != defaults.DensitometerSampleSize)
        {
            // Each size is passed twice, and the localized format decides how the arguments are
            // shown.
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_3(DensitometerSampleSize, DensitometerSampleSize, defaults.DensitometerSampleSize, defaults.DensitometerSampleSize));
        }

        // String fields are compared through Eq, so "Relative" against "relative", or "" against
        // null, does not count as a difference.
        if (!Eq(OutputProfile, defaults.OutputProfile))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_4);
        }

        if (!Eq(Mode, defaults.Mode))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_5);
        }

        if (!Eq(Intent, defaults.Intent))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_6);
        }

        if (Bpc != defaults.Bpc)
        {
            // This label is a fixed literal and is not looked up in Texts.
            list.Add("BPC");
        }

        if (ForceIntent != defaults.ForceIntent)
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_7);
        }

        if (Overprint != defaults.Overprint)
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_8);
        }

        if (!Eq(SourceCmyk, defaults.SourceCmyk))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_9);
        }

        if (!Eq(SourceRgb, defaults.SourceRgb))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_10);
        }

        if (!Eq(SourceGray, defaults.SourceGray))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_11);
        }

        if (!Eq(Priority, defaults.Priority))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_12);
        }

        if (SoftProof != defaults.SoftProof)
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_13);
        }

        if (PaperWhite != defaults.PaperWhite)
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_14);
        }

        if (!Eq(SeparationEngine, defaults.SeparationEngine))
        {
            list.Add(Texts.Common.DocumentOptions_DifferencesFrom_15);
        }

        // If every field matches, the list is empty, and IsDefault depends on that.
        return list;
    }

    /// <summary>True if everything matches the defaults.</summary>
    public bool IsDefault(DocumentOptions defaults) => DifferencesFrom(defaults).Count == 0;

    /// <summary>
    /// Eq maps blank text to null before a case-insensitive compare, so Eq(" ", null) and Eq("CLI",
    /// "cli") are both true.
    /// </summary>
    internal static bool Eq(string? a, string? b)
        => string.Equals(Empty(a), Empty(b), StringComparison.OrdinalIgnoreCase);
}
