namespace VelvaZa.PdfCore.Queries;

/// <summary>
/// Geometric scale of one deterministically sampled, not-decoded PDF image XObject.
/// Axis and directional measurement use PDF default page user space; PPI uses the standard
/// 72-unit user-space inch when the physical axis size is known.
/// </summary>
public sealed record PdfImageSampling(
    double AxisPpiX,
    double AxisPpiY,
    double WidthMm,
    double HeightMm,
    double RotationDeg,
    double SkewDeg,
    bool Flipped,
    double? MinimumDirectionalPpi,
    double? MaximumDirectionalPpi)
{
    /// <summary>
    /// Calculates directional sampling metrics from the exact image matrix. Null means no valid finite painting
    /// matrix exists and no reliable directional metric can be reported.
    /// </summary>
    /// <remarks>
    /// <paramref name="width"/>, <paramref name="height"/> and <paramref name="matrix"/> form one trusted
    /// painting context. In particular, the matrix must map the image domain exactly to <paramref name="width"/>
    /// by <paramref name="height"/> sample cells in the PDF default page user space for <paramref name="userUnit"/>,
    /// with any inherited CropBox and Rotate transform independently applied. No scalar UserUnit can rectify an
    /// untrusted matrix; callers must not pass unrelated bytes in these values.
    /// </remarks>
    public static PdfImageSampling? Calculate(int width, int height, PdfMatrix matrix, double userUnit = 1d)
    {
        if (width <= 0 || height <= 0 || !double.IsFinite(userUnit) || userUnit <= 0 ||
            !double.IsFinite(matrix.A) || !double.IsFinite(matrix.B) ||
            !double.IsFinite(matrix.C) || !double.IsFinite(matrix.D)) return null;

        // The matrix supplied by the caller is already the full mapping from (0..1, 0..1) in the
        // PDF default page user geometry; UserUnit scales it to physical units.
        var a = matrix.A * userUnit;
        var b = matrix.B * userUnit;
        var c = matrix.C * userUnit;
        var d = matrix.D * userUnit;
        var x = Norm(a, b);
        var y = Norm(c, d);
        // Written as !(x > 0) so that NaN is rejected too.
        if (!(x > 0) || !(y > 0) || !double.IsFinite(x) || !double.IsFinite(y)) return null;

        // Cross and dot products of the unit image axes give the sine and cosine of the angle
        // between them. Skew is reported as 90 minus that angle, so perpendicular axes give 0, and
        // a negative cross product marks the image as flipped.
        var skew = a / x * (d / y) - b / x * (c / y);
        var parallel = a / x * (c / y) + b / x * (d / y);
        var rotation = Math.Atan2(b, a) * 180 / Math.PI;
        // Atan2 can return exactly -180. This keeps the range at (-180, 180].
        if (rotation <= -180) rotation += 360;

        // For example, 300 samples across x = 72 units give 300 PPI and a width of 25.4 mm.
        var axisX = width * 72 / x;
        var axisY = height * 72 / y;
        var widthMm = x * (25.4 / 72);
        var heightMm = y * (25.4 / 72);
        if (!double.IsFinite(axisX) || !double.IsFinite(axisY) || !double.IsFinite(widthMm) ||
            !double.IsFinite(heightMm) || axisX <= 0 || axisY <= 0) return null;

        // Directional PPI is derived from the singular values of the full linear 2x2
        // user-space map per image sample.
        var directionalA = a / width;
        var directionalB = b / width;
        var directionalC = c / height;
        var directionalD = d / height;
        // Dividing by the largest entry keeps the squares from overflowing or underflowing. It is
        // multiplied back in the PPI.
        var maximumMagnitude = Math.Max(
            Math.Max(Math.Abs(directionalA), Math.Abs(directionalB)),
            Math.Max(Math.Abs(directionalC), Math.Abs(directionalD)));
        double? minimum = null, maximum = null;
        if (maximumMagnitude > 0 && double.IsFinite(maximumMagnitude))
        {
            directionalA /= maximumMagnitude;
            directionalB /= maximumMagnitude;
            directionalC /= maximumMagnitude;
            directionalD /= maximumMagnitude;

            var determinant = directionalA * directionalD - directionalB * directionalC;
            var trace = directionalA * directionalA + directionalB * directionalB +
                directionalC * directionalC + directionalD * directionalD;
            // The sum of squares equals s1² + s2² and the determinant equals s1·s2. Max(0, …)
            // absorbs rounding that dips below zero.
            var s1 = Math.Sqrt((trace + Math.Sqrt(Math.Max(0, trace * trace - 4 * determinant * determinant))) / 2);
            // Taking |det| / s1 avoids cancellation in the smaller root.
            var s2 = s1 > 0 ? Math.Abs(determinant) / s1 : 0;
            // A zero s2 means the axes collapse onto a line, so directional PPI stays null.
            if (s2 > 0)
            {
                // The longest step per sample yields the lowest PPI, and the shortest step yields
                // the highest.
                var minimumPpi = 72 / (s1 * maximumMagnitude);
                var maximumPpi = 72 / (s2 * maximumMagnitude);
                if (double.IsFinite(minimumPpi) && minimumPpi > 0) minimum = minimumPpi;
                if (double.IsFinite(maximumPpi) && maximumPpi > 0) maximum = maximumPpi;
            }
        }

        return new PdfImageSampling(
            axisX,
            axisY,
            widthMm,
            heightMm,
            Math.Abs(rotation) < 1e-9 ? 0 : rotation,
            90 - Math.Atan2(Math.Abs(skew), parallel) * 180 / Math.PI,
            skew < 0,
            minimum,
            maximum);
    }

    private static double Norm(double x, double y)
    {
        var scale = Math.Max(Math.Abs(x), Math.Abs(y));
        // Scaling by the larger component keeps the squares finite for huge or tiny inputs.
        return scale == 0 ? 0 : scale * Math.Sqrt(x / scale * (x / scale) + y / scale * (y / scale));
    }
}
