namespace SpotMaster.App;

/// <summary>How far a layer's mask reaches past the ink its pixels cover,
/// and how soft its edge is.</summary>
/// <param name="OffsetMm">Millimetres of reach. Positive grows the mask,
/// negative shrinks it; valid within <see cref="MaxOffsetMm"/> either way.</param>
/// <param name="FeatherMm">The width of the transition between full mask
/// and none, in millimetres, valid from 0 to <see cref="MaxFeatherMm"/>.</param>
internal record struct MaskEdge(double OffsetMm, double FeatherMm)
{
    /// <summary>The largest offset, either way, a valid edge may have.</summary>
    internal const double MaxOffsetMm = 50;

    /// <summary>The widest feather a valid edge may have.</summary>
    internal const double MaxFeatherMm = 20;

    /// <summary>Whether the edge changes the mask at all.</summary>
    internal bool IsActive => OffsetMm != 0 || FeatherMm != 0;

    /// <summary>Whether both values are within their limits. A NaN value
    /// fails the comparisons and is not valid.</summary>
    internal bool IsValid
        => OffsetMm is >= -MaxOffsetMm and <= MaxOffsetMm
           && FeatherMm is >= 0 and <= MaxFeatherMm;
}
