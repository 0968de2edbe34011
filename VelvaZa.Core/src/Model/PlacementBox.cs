/*
 * Represents an axis-aligned rectangle whose width and height clamp to zero, whose intersection
 * collapses to the shared Empty box, and whose union skips empty operands.
 */
using System;

namespace VelvaZa.Core.Model;

/// <summary>Axis-aligned rectangle of an image placement box, in PDF points (72 pt = 1 inch), y up throughout.</summary>
public readonly record struct PlacementBox(double X0, double Y0, double X1, double Y1)
{
    public double Width => Math.Max(0, X1 - X0);
    public double Height => Math.Max(0, Y1 - Y0);
    public double Area => Width * Height;
    public static readonly PlacementBox Empty = new(0, 0, 0, 0);
    /// <summary>
    /// The negated comparisons make NaN coordinates count as empty, as well as zero or inverted
    /// extents.
    /// </summary>
    public bool IsEmpty => !(X1 > X0) || !(Y1 > Y0);
    public double CenterX => (X0 + X1) / 2.0;
    public double CenterY => (Y0 + Y1) / 2.0;

    public PlacementBox Intersect(PlacementBox o)
    {
        var box = new PlacementBox(Math.Max(X0, o.X0), Math.Max(Y0, o.Y0), Math.Min(X1, o.X1), Math.Min(Y1, o.Y1));
        // Disjoint boxes such as x 0..10 and 20..30 give X0 = 20 and X1 = 10, so the result is
        // replaced by Empty.
        return box.IsEmpty ? Empty : box;
    }

    /// <summary>
    /// An empty operand is returned past rather than merged, so Empty's (0, 0) corner cannot
    /// stretch the union toward the origin.
    /// </summary>
    public PlacementBox Union(PlacementBox o) => IsEmpty ? o
                                : o.IsEmpty ? this
                                : new PlacementBox(Math.Min(X0, o.X0), Math.Min(Y0, o.Y0), Math.Max(X1, o.X1), Math.Max(Y1, o.Y1));
}
