namespace VelvaZa.Color.Objects;

/// <summary>
/// An axis-aligned rectangle in PDF coordinate space. Coordinates are kept as given;
/// a rectangle whose right/top is not greater than its left/bottom counts as empty.
/// </summary>
public readonly record struct RectD(double X0, double Y0, double X1, double Y1)
{
    /// <summary>Width (always non-negative).</summary>
    public double Width => Math.Max(0, X1 - X0);

    /// <summary>Height (always non-negative).</summary>
    public double Height => Math.Max(0, Y1 - Y0);

    /// <summary>True for a degenerate rectangle (zero or negative size along at least one axis).</summary>
    public bool IsEmpty => !(X1 > X0) || !(Y1 > Y0);

    /// <summary>True if an X coordinate is positive or negative infinity (unbounded clip).</summary>
    public bool IsInfinite => double.IsInfinity(X0) || double.IsInfinity(X1);

    /// <summary>Intersection with ordered boundaries. On no intersection, <see cref="Empty"/>.</summary>
    public RectD Intersect(RectD o)
    {
        // Takes the larger lower bounds and the smaller upper bounds. Example: [0 0 10 10] ∩ [5 5
        // 20 20] = [5 5 10 10]. Intersecting with Infinite returns the other rectangle unchanged.
        var r = new RectD(Math.Max(X0, o.X0), Math.Max(Y0, o.Y0), Math.Min(X1, o.X1), Math.Min(Y1, o.Y1));
        // Disjoint inputs give reversed bounds, e.g. [15 0 10 10]. Those are replaced by Empty so
        // callers never get them back. NaN coordinates also fail the > tests in IsEmpty, so they
        // count as empty too.
        return r.IsEmpty ? Empty : r;
    }

    /// <summary>Bounding union of two rectangles. Empty ∪ X = X.</summary>
    public RectD Union(RectD o)
        => IsEmpty ? o : o.IsEmpty ? this
            : new RectD(Math.Min(X0, o.X0), Math.Min(Y0, o.Y0), Math.Max(X1, o.X1), Math.Max(Y1, o.Y1));

    /// <summary>Inflate by d on all sides (negative — deflate).</summary>
    public RectD Inflate(double d) => IsEmpty ? this : new RectD(X0 - d, Y0 - d, X1 + d, Y1 + d);

    /// <summary>Approximate equality ±tol.</summary>
    public bool ApproximatelyEquals(RectD o, double tol = 0.5)
        => Math.Abs(X0 - o.X0) <= tol && Math.Abs(Y0 - o.Y0) <= tol
        && Math.Abs(X1 - o.X1) <= tol && Math.Abs(Y1 - o.Y1) <= tol;

    /// <summary>Diagnostic representation.</summary>
    public override string ToString()
        => FormattableString.Invariant($"[{X0:0.##} {Y0:0.##} {X1:0.##} {Y1:0.##}]");

    /// <summary>Empty rectangle.</summary>
    public static readonly RectD Empty = new(0, 0, 0, 0);

    /// <summary>Whole universe (for a clip that isn't set by any operator).</summary>
    public static readonly RectD Infinite = new(
        double.NegativeInfinity, double.NegativeInfinity,
        double.PositiveInfinity, double.PositiveInfinity);
}
