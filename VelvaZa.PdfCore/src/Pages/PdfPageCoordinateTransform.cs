/*
 * Builds two matrices from a page box, a unit scale and a quarter-turn rotation. One carries
 * default user space to a display space whose origin is the box's top-left corner with y growing
 * downward; the other reverses it. It also records the rotated display width and height. Create
 * returns null on bad input or non-finite results. MapRectangle pushes boxes through either
 * matrix, and the millimetre members rescale the point values.
 */
namespace VelvaZa.PdfCore.Pages;

/// <summary>Maps default user space to a top-left-origin display space in points and millimetres, for quarter-turn page rotations.</summary>
public sealed record PdfPageCoordinateTransform(
    PdfPageRectangle Origin,
    double UserUnit,
    int Rotation,
    PdfMatrix DefaultToDisplayPt,
    PdfMatrix DisplayPtToDefault,
    double WidthPt,
    double HeightPt)
{
    /// <summary>
    /// Millimetres per point: 25.4 mm per inch over 72 points per inch.
    /// </summary>
    private const double PtToMm = 0.35277777777777775;

    public double WidthMm => WidthPt * PtToMm;
    public double HeightMm => HeightPt * PtToMm;
    public PdfMatrix DefaultToDisplayMm => DefaultToDisplayPt.Then(new(PtToMm, 0, 0, PtToMm, 0, 0));

    /// <summary>
    /// Only finite, integral, int-range multiples of 90 pass, folded into 0 to 359; -90 % 360 is
    /// -90, plus 360 gives 270, while 45 yields null.
    /// </summary>
    public static int? NormalizeRotation(double value) => double.IsFinite(value) && value is >= int.MinValue and <= int.MaxValue &&
        value == Math.Truncate(value) && value % 90 == 0 ? ((int)value % 360 + 360) % 360 : null;

    public static PdfPageCoordinateTransform? Create(PdfPageRectangle origin, double unit, double rotation)
    {
        if (!origin.IsUsable || !double.IsFinite(unit) || unit <= 0 || NormalizeRotation(rotation) is not { } value) return null;
        // Each case scales by unit and moves the rotated top-left corner to the origin; at
        // rotation 0, (x, y) lands at ((x - Left) * unit, (Top - y) * unit).
        var user = value switch
        {
            90 => new PdfMatrix(0, unit, unit, 0, -origin.Bottom * unit, -origin.Left * unit),
            180 => new PdfMatrix(-unit, 0, 0, unit, origin.Right * unit, -origin.Bottom * unit),
            270 => new PdfMatrix(0, -unit, -unit, 0, origin.Top * unit, origin.Right * unit),
            _ => new PdfMatrix(unit, 0, 0, -unit, -origin.Left * unit, origin.Top * unit)
        };
        var inverse = value switch
        {
            90 => new PdfMatrix(0, 1 / unit, 1 / unit, 0, origin.Left, origin.Bottom),
            180 => new PdfMatrix(-1 / unit, 0, 0, 1 / unit, origin.Right, origin.Bottom),
            270 => new PdfMatrix(0, -1 / unit, -1 / unit, 0, origin.Right, origin.Top),
            _ => new PdfMatrix(1 / unit, 0, 0, -1 / unit, origin.Left, origin.Top)
        };
        // Quarter turns swap the sides: a 612 by 792 box at rotation 90 with unit 1 is 792 wide
        // and 612 tall.
        var width = (value is 90 or 270 ? origin.Height : origin.Width) * unit;
        var height = (value is 90 or 270 ? origin.Width : origin.Height) * unit;
        // A huge unit can overflow values to infinity, and a tiny one can make 1 / unit infinite
        // or the sizes zero, so these also give null.
        return !Finite(user) || !Finite(inverse) || !double.IsFinite(width) || !double.IsFinite(height) || width <= 0 || height <= 0
            ? null : new(origin, unit, value, user, inverse, width, height);
    }

    /// <summary>
    /// All four corners are mapped and their bounds kept, because flips and turns change which
    /// corner is lowest or leftmost.
    /// </summary>
    public static PdfPageRectangle MapRectangle(PdfPageRectangle rectangle, PdfMatrix matrix)
    {
        var a = matrix.Apply(new(rectangle.Left, rectangle.Bottom));
        var b = matrix.Apply(new(rectangle.Right, rectangle.Bottom));
        var c = matrix.Apply(new(rectangle.Right, rectangle.Top));
        var d = matrix.Apply(new(rectangle.Left, rectangle.Top));
        return new(Math.Min(Math.Min(a.X, b.X), Math.Min(c.X, d.X)), Math.Min(Math.Min(a.Y, b.Y), Math.Min(c.Y, d.Y)),
            Math.Max(Math.Max(a.X, b.X), Math.Max(c.X, d.X)), Math.Max(Math.Max(a.Y, b.Y), Math.Max(c.Y, d.Y)));
    }
    private static bool Finite(PdfMatrix m) => double.IsFinite(m.A) && double.IsFinite(m.B) && double.IsFinite(m.C) && double.IsFinite(m.D) && double.IsFinite(m.E) && double.IsFinite(m.F);
}
