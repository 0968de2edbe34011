using System;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Model;

/// <summary>
/// An image's effective rendered geometry — the placement semantics of a unit square mapped by the
/// image CTM. Pure geometry, no rendering; <see cref="ImageInfo"/> derives effective ppi / rotation / skew from here.
/// </summary>
/// <remarks>
/// Axis resolution along each edge of the unit square = pixels / edge length in PDF user units
/// (ISO 32000 8.9.6.3), computed through <see cref="PdfImageSampling"/>.
/// <see cref="Flipped"/> records whether the CTM is orientation-reversing.
/// </remarks>
public readonly record struct ImagePlacement(
    double PpiX,          // samples along the placed width / width in inches
    double PpiY,          // samples along the placed height / height in inches
    double WidthMm,
    double HeightMm,
    double RotationDeg,   // in degrees
    double SkewDeg,       // deviation of the axes from a right angle (0 means not skewed)
    bool Flipped)
{
    /// <summary>
    /// MinPpi is the figure to compare against resolution thresholds, because the coarser axis
    /// limits quality.
    /// </summary>
    public double MinPpi => Math.Min(PpiX, PpiY);
    public double MaxPpi => Math.Max(PpiX, PpiY);

    /// <summary>The two effective axes differ (downsampling along one edge only).</summary>
    public bool IsNonUniform => Math.Abs(PpiX - PpiY) > Math.Max(1.0, 0.01 * MaxPpi);

    /// <summary>The axes are no longer perpendicular, or a corner was sheared.</summary>
    public bool IsSkewed => Math.Abs(SkewDeg) > 0.5;

    /// <summary>Effective rotation is neither 0/90/180/270 — often an accidental rotate.</summary>
    public bool IsRotatedOffAxis
    {
        get
        {
            // Abs before % 90 maps negative angles onto the same range, so -90 gives 0 and 135
            // gives 45. The 0.5° margin on each side treats 89.7° as on-axis.
            var r = Math.Abs(RotationDeg) % 90;
            return r > 0.5 && r < 89.5;
        }
    }

    /// <summary>
    /// Compute from an image CTM given as the matrix <c>[a b c d e f]</c> together with the
    /// source pixel dimensions (ISO 32000 8.9.6.3): the first row applies to the horizontal axis,
    /// the second to the vertical one, translation <c>[e f]</c> carries no geometry.
    /// </summary>
    /// <returns><c>null</c> for a singular or effectively empty matrix, or for meaningless source dimensions.</returns>
    public static ImagePlacement? FromMatrix(int pixelWidth, int pixelHeight,
                                             double a, double b, double c, double d, double userUnit = 1.0)
    {
        // The negated comparison also catches NaN. Any non-positive, NaN or infinite value falls
        // back to 1.0.
        if (!(userUnit > 0.0) || double.IsInfinity(userUnit)) userUnit = 1.0;   // /UserUnit default
        // Translation is passed as zero because position has no effect on size, rotation or skew.
        var s = PdfImageSampling.Calculate(pixelWidth, pixelHeight, new PdfMatrix(a, b, c, d, 0, 0), userUnit);
        // Converts mm back to points. An edge under 1e-6 pt is treated as degenerate, so the
        // result is null instead of a huge ppi.
        if (s is null || s.WidthMm * 72.0 / 25.4 <= 1e-6 || s.HeightMm * 72.0 / 25.4 <= 1e-6)
            return null;
        return new ImagePlacement(s.AxisPpiX, s.AxisPpiY, s.WidthMm, s.HeightMm, s.RotationDeg, s.SkewDeg, s.Flipped);
    }

    /// <summary>
    /// Compute from three corners of the placed unit square: <paramref name="origin"/>, the end of the
    /// X-vector <paramref name="xEnd"/> and the end of the Y-vector <paramref name="yEnd"/>.
    /// </summary>
    public static ImagePlacement? FromCorners(int pixelWidth, int pixelHeight,
        (double X, double Y) origin, (double X, double Y) xEnd, (double X, double Y) yEnd, double userUnit = 1.0)
        => FromMatrix(pixelWidth, pixelHeight,
                      xEnd.X - origin.X, xEnd.Y - origin.Y, yEnd.X - origin.X, yEnd.Y - origin.Y, userUnit);
}
