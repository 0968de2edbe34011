namespace SpotMaster.App;

/// <summary>Quality controls: white choke and minimum white detail.</summary>
internal readonly record struct UnderbaseSettings(double ChokeMm, double MinimumDetailMm)
{
    internal static UnderbaseSettings Default { get; } = new(0.17, 0.5);

    /// <summary>
    /// Grows with area: 0.5 mm gives 40 pixels, and 1 mm gives 160.
    /// </summary>
    internal double MinimumPixels => 40 * Math.Pow(MinimumDetailMm / 0.5, 2);
}
