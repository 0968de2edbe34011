/*
 * Splits a cubic Bézier in two at parameter t by repeated linear interpolation.
 */
namespace VelvaZa.PdfCore.Geometry;
public readonly record struct PdfCubic(PdfPoint P0, PdfPoint C1, PdfPoint C2, PdfPoint P3);
public static class CubicSubdivision
{
    public static (PdfCubic Left, PdfCubic Right) Split(PdfCubic c, double t)
    {
        PdfPoint L(PdfPoint p, PdfPoint s, double u) => new(p.X + (s.X - p.X) * u, p.Y + (s.Y - p.Y) * u);
        var a = L(c.P0, c.C1, t);
        var b = L(c.C1, c.C2, t);
        var ee = L(c.C2, c.P3, t);
        var i = L(a, b, t);
        var m = L(b, ee, t);
        // n is the curve point at t, shared as the end of Left and the start of Right.
        var n = L(i, m, t);
        return (new(c.P0, a, i, n), new(n, m, ee, c.P3));
    }
}
