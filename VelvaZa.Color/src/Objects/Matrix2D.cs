namespace VelvaZa.Color.Objects;

/// <summary>
/// An affine 2D matrix in PDF form — the standard [a b c d e f] array.
/// Applying a point (x, y): x' = a·x + c·y + e, y' = b·x + d·y + f.
/// </summary>
public readonly record struct Matrix2D(double A, double B, double C, double D, double E, double F)
{
    /// <summary>Identity matrix.</summary>
    public static readonly Matrix2D Identity = new(1, 0, 0, 1, 0, 0);

    /// <summary>Apply to a point.</summary>
    public (double X, double Y) Apply(double x, double y)
        => (A * x + C * y + E, B * x + D * y + F);

    /// <summary>Mean scale factor — square root of the absolute determinant.</summary>
    public double Expansion => Math.Sqrt(Math.Abs(A * D - B * C));

    /// <summary>Transform the four corners of a rectangle → axis-aligned bounding box of the result.</summary>
    public RectD TransformRect(RectD r)
    {
        // All four corners are needed, because rotation or shear can move any corner to an
        // extreme. Example: a 90° rotation [0 1 -1 0 0 0] maps [0 0 10 20] to (0,0), (0,10),
        // (-20,0) and (-20,10).
        var (x0, y0) = Apply(r.X0, r.Y0);
        var (x1, y1) = Apply(r.X1, r.Y0);
        var (x2, y2) = Apply(r.X0, r.Y1);
        var (x3, y3) = Apply(r.X1, r.Y1);
        // Min/max puts the box back in order even when the matrix mirrors or rotates. The example
        // above gives [-20 0 0 10].
        return new RectD(Math.Min(Math.Min(x0, x1), Math.Min(x2, x3)),
                         Math.Min(Math.Min(y0, y1), Math.Min(y2, y3)),
                         Math.Max(Math.Max(x0, x1), Math.Max(x2, x3)),
                         Math.Max(Math.Max(y0, y1), Math.Max(y2, y3)));
    }
}
