/*
 * Turns path segments into polylines of mapped points: each point goes through its segment's
 * matrix and then a shared map, cubics are bisected until flat enough, and points collect into
 * subpaths emitted on move, close or end. A GeometryBudget shared across the run counts vertices
 * and work, throws GeometryUnavailable at either limit and polls cancellation.
 */
namespace VelvaZa.PdfCore.Geometry;
internal sealed class GeometryUnavailable : InvalidOperationException { public GeometryUnavailable(string code, string message) : base(message) => Code = code; public string Code { get; } }
internal sealed class GeometryBudget
{
    private PdfGeometryOptions o; private CancellationToken ct;
    public GeometryBudget(PdfGeometryOptions options, CancellationToken ct) { o = options; this.ct = ct; }
    public int Vertices { get; private set; } public long Work { get; private set; }
    public void Vertex(int count = 1) { if ((Vertices += count) > o.MaximumVertices) throw new GeometryUnavailable("geometry-vertex-limit", "Geometry vertex budget exceeded"); Step(count); }
    /// <summary>
    /// Cancellation is polled only when Work passes a multiple of 128; for example, a step of 4
    /// from 126 to 130 checks, since 130 &amp; 127 = 2 &lt; 4.
    /// </summary>
    public void Step(int count = 1) { Work += count; if (Work > o.MaximumWork) throw new GeometryUnavailable("geometry-work-limit", "Geometry work budget exceeded"); if ((Work & 127) < count) ct.ThrowIfCancellationRequested(); }
    public void Check() => ct.ThrowIfCancellationRequested();
}
internal sealed record FlatSubpath(List<PdfPoint> Points, bool Closed, bool HasDraw, PdfPoint? DotDirection = null);
internal static class PathFlattener
{
    public static List<FlatSubpath> Flatten(IReadOnlyList<VectorSegment> segments, PdfMatrix map, double flatness, double lengthError, GeometryBudget budget)
    {
        var output = new List<FlatSubpath>();
        List<PdfPoint>? points = null; PdfPoint? start = null, current = null; bool drew = false;
        // The length budget is shared evenly, so 2.0 over four cubics gives 0.5 each; zero turns
        // the length test off.
        var curves = segments.Count(s => s.Verb == PathVerb.Cubic); double perCurveLength = curves > 0 && lengthError > 0 ? lengthError / curves : 0;
        // A subpath holding only a move point is dropped.
        void Finish(bool closed) { if (points is { Count: > 0 } && drew) output.Add(new(points, closed, true)); points = null; drew = false; }
        PdfPoint Transform(VectorSegment s, int i) { var p = map.Apply(s.Matrix.Apply(s.LocalPoints[i])); if (!double.IsFinite(p.X) || !double.IsFinite(p.Y)) throw new GeometryUnavailable("geometry-coordinate", "Non-finite transformed point"); return p; }
        // Repeated consecutive points are skipped and do not count against the vertex budget.
        void AddPoint(PdfPoint p) { points ??= []; if (points.Count == 0 || points[^1] != p) { budget.Vertex(); points.Add(p); } }
        void Flatten(PdfCubic c, int depth, double error)
        {
            budget.Step();
            var error0 = Math.Max(DistanceToSegment(c.C1, c.P0, c.P3), DistanceToSegment(c.C2, c.P0, c.P3)); var controlLength = Length(c.P0, c.C1) + Length(c.C1, c.C2) + Length(c.C2, c.P3) - Length(c.P0, c.P3);
            // Accept the curve when both control points lie within flatness of the chord and, if a
            // length share is set, the control polygon exceeds the chord by no more than that
            // share; P0 is already in the list.
            if (error0 <= flatness && (error <= 0 || controlLength <= error)) { AddPoint(c.P3); return; }
            if (depth >= 24) throw new GeometryUnavailable("geometry-curve-depth", "Cubic did not meet the requested flatness/length budget");
            // Each half gets half the share, so the leaves together stay within the curve's share.
            var (l, r) = CubicSubdivision.Split(c, .5); Flatten(l, depth + 1, error / 2); Flatten(r, depth + 1, error / 2);
        }
        foreach (var s in segments)
        {
            budget.Step();
            switch (s.Verb)
            {
                case PathVerb.Move: Finish(false); current = start = Transform(s, 0); AddPoint(current.Value); break;
                case PathVerb.Line: if (current is null) throw new GeometryUnavailable("geometry-path", "Line without current point"); if (points is null) AddPoint(current.Value); current = Transform(s, 0); AddPoint(current.Value); drew = true; break;
                case PathVerb.Cubic: if (current is null) throw new GeometryUnavailable("geometry-path", "Cubic without current point"); if (points is null) AddPoint(current.Value); var c = new PdfCubic(current.Value, Transform(s, 0), Transform(s, 1), Transform(s, 2)); Flatten(c, 0, perCurveLength); current = c.P3; drew = true; break;
                // Closing appends the start point and moves the current point back to it, so a
                // following line reopens from there.
                case PathVerb.Close: if (points is { Count: > 0 } && start is not null && current is not null) { if (points is null) AddPoint(current.Value); AddPoint(start.Value); drew = true; Finish(true); current = start; } break;
            }
        }
        Finish(false); return output;
    }
    internal static double Length(PdfPoint a, PdfPoint b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
    private static double DistanceToSegment(PdfPoint p, PdfPoint a, PdfPoint b)
    { var dx = b.X - a.X; var dy = b.Y - a.Y; var len2 = dx * dx + dy * dy; var t = len2 == 0 ? 0 : Math.Clamp(((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2, 0, 1); return Length(p, new(a.X + t * dx, a.Y + t * dy)); }
}
