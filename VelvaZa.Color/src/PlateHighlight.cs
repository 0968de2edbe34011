namespace VelvaZa.Color;

/// <summary>
/// What the "highlight tiny ink" control shows for one plate: plain warning pixels plus the
/// figures behind its readouts.
/// </summary>
public sealed record PlateHighlight(
    // The highlighted plane, straight BGRA.
    byte[] Bgra,
    // How many pixels matched the highlight filters.
    long InkedPixels,
    // What the footer and expanded diagnostics show.
    double AreaPercent,
    double CoveragePercent,
    double FaintAreaPercent,
    double FaintMaxTonePercent,
    double BelowThresholdAreaPercent,
    double MaxTonePercent,
    // The request behind Bgra.
    double ThresholdPercent,
    double FaintTonePercent)
{
    // Faint ink covers at least a quarter of the page and at least half of the highlighted area.
    public bool MostlyFaint => FaintAreaPercent >= 25 && FaintAreaPercent >= AreaPercent * 0.5;
}
