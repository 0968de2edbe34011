namespace VelvaZa.Color;

/// <summary>One ink of a <see cref="SeparationRaster"/>: a process colour or a named spot,
/// carried as a single-plane 8-bit buffer where 255 means full ink and 0 means none;
/// <c>÷ 2.55</c> gives percent.</summary>
public sealed class SeparationPlate
{
    /// <summary>Ink name: one of <see cref="SeparationRaster.ProcessNames"/>, or the spot's own name.</summary>
    public required string Name { get; init; }
    /// <summary>
    /// Kind decides whether the plate counts toward TacAt and whether SoftProof picks it as a
    /// process plane or appends it as a spot.
    /// </summary>
    public required PlateKind Kind { get; init; }
    /// <summary>Single plane, <c>index = y*Width + x</c>, 255 = full ink.</summary>
    public required byte[] Data { get; init; }
    /// <summary>How this ink reads in CMYK fractions; null = unknown.</summary>
    public CmykEquivalent? Equivalent { get; init; }
    public override string ToString() => $"{Name} ({Kind})";
}
