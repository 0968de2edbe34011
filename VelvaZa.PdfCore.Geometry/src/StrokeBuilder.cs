/*
 * Turns flattened subpaths and a stroke style into a list of filled polygons whose union covers
 * the stroked outline. Build checks the style, splits each subpath into dash pieces with Dash, and
 * hands each piece to the path-level Add. That Add emits one quad per segment, a wedge or fan per
 * join, and caps at open ends. Every polygon goes into one output list. The GeometryBudget is
 * charged through Step for loop work and Vertex for emitted points. Input that is invalid or not
 * supported throws GeometryUnavailable with a code string.
 */
using VelvaZa.PdfCore;

namespace VelvaZa.PdfCore.Geometry;

internal static class StrokeBuilder
{
    public static List<List<PdfPoint>> Build(List<FlatSubpath> paths, StrokeStyle style, double tolerance, GeometryBudget budget)
    {
        // Cap and join codes are accepted only in the range 0 to 2. A miter limit below 1 is
        // rejected because the miter ratio computed in Add is never below 1.
        if (!double.IsFinite(style.Width) || style.Width < 0 || style.Cap is < 0 or > 2 || style.Join is < 0 or > 2 || !double.IsFinite(style.MiterLimit) || style.MiterLimit < 1)
            throw new GeometryUnavailable("geometry-line-style", "Invalid line width, cap, join or miter limit");
        // A zero-width line has no device-independent area, so it is refused rather than emitting
        // empty polygons.
        if (style.Width == 0) throw new GeometryUnavailable("geometry-hairline", "Hairline area depends on device resolution and stroke adjustment");
        var polygons = new List<List<PdfPoint>>();
        // Every offset below is measured from the centre line, so half the width is used.
        double radius = style.Width / 2.0;
        foreach (var path in paths)
        foreach (var part in Dash(path, style, budget))
            Add(part, style, tolerance, radius, budget, polygons);
        return polygons;
    }

    static PdfPoint Add(PdfPoint a, PdfPoint b) => new(a.X + b.X, a.Y + b.Y);
    static PdfPoint Sub(PdfPoint a, PdfPoint b) => new(a.X - b.X, a.Y - b.Y);
    /// <summary>
    /// A zero-length edge yields (1,0) instead of dividing by zero, so callers always get a usable
    /// direction.
    /// </summary>
    static PdfPoint Unit(PdfPoint a, PdfPoint b)
    {
        double d = PathFlattener.Length(a, b);
        return d > 0 ? new((b.X - a.X) / d, (b.Y - a.Y) / d) : new(1, 0);
    }

    /// <summary>
    /// Splits one subpath into dash pieces. Even pattern indices are "on" and odd indices are
    /// "off". A zero-length on-entry becomes a one-point piece, which Add later draws as a dot.
    /// </summary>
    static IEnumerable<FlatSubpath> Dash(FlatSubpath path, StrokeStyle style, GeometryBudget budget)
    {
        if (style.Dash.Count == 0) { return [path]; }
        if (style.DashPhase < 0) { throw new GeometryUnavailable("geometry-negative-dash-phase", "Negative dash phase needs a declared PDF-version/render policy; current PDFium differs from PDF 2.0 normalisation"); }
        if (style.Dash.Any(n => !double.IsFinite(n) || n < 0) || !double.IsFinite(style.DashPhase)) throw new GeometryUnavailable("geometry-dash", "Invalid dash pattern or phase");
        // An odd-length pattern is repeated once, so [3] becomes [3,3] and on/off parity stays
        // fixed across cycles.
        double[] pattern = style.Dash.Count % 2 == 0 ? style.Dash.ToArray() : [.. style.Dash, .. style.Dash];
        double total = pattern.Sum();
        if (!double.IsFinite(total) || total <= 0) throw new GeometryUnavailable("geometry-dash", "All-zero or overflowing dash pattern");
        int index = 0;
        // The phase is reduced into the range [0,total). For example, pattern [3,2] with phase 12
        // gives 12 % 5 = 2.
        double phase = style.DashPhase % total;
        if (phase < 0) phase += total;
        bool zeroStart = false;
        // Skips entries fully consumed by the phase, plus any zero entries. For [3,2] with phase
        // 4, the loop subtracts 3 and stops at index 1 with phase 1. The loop ends because total
        // is positive and phase is below total.
        while (phase >= pattern[index] && pattern[index] > 0 || pattern[index] == 0)
        {
            budget.Step(1);
            // A zero on-entry reached at phase 0 means the path starts with a dot.
            if (pattern[index] == 0 && index % 2 == 0 && phase == 0) zeroStart = true;
            if (pattern[index] > 0) phase -= pattern[index];
            index = (index + 1) % pattern.Length;
        }
        // This is the length still left in the current entry at the path's first point.
        double remaining = pattern[index] - phase;
        var result = new List<FlatSubpath>();
        List<PdfPoint>? active = null;
        PdfPoint? direction = null;
        // Finds the first non-degenerate edge so that a leading dot has an orientation.
        for (int i = 1; i < path.Points.Count && direction == null; i++) if (path.Points[i] != path.Points[i - 1]) direction = Unit(path.Points[i - 1], path.Points[i]);
        // A single-point subpath only gets a dot when the phase lands in an on-entry.
        if (zeroStart || (path.Points.Count == 1 && index % 2 == 0)) { if (path.Points.Count > 0) { budget.Vertex(1); result.Add(new([path.Points[0]], false, true, direction)); } }
        for (int edge = 1; edge < path.Points.Count; edge++)
        {
            var from = path.Points[edge - 1];
            var to = path.Points[edge];
            direction = Unit(from, to);
            double edgeLength = PathFlattener.Length(from, to);
            double position = 0;
            // Zero-length edges neither consume pattern length nor emit anything.
            if (edgeLength == 0) continue;
            while (position < edgeLength)
            {
                budget.Step(1);
                // Each pass covers whichever ends first: the current dash entry or the rest of
                // this edge.
                double step = Math.Min(remaining, edgeLength - position);
                var start = new PdfPoint(from.X + (to.X - from.X) * position / edgeLength, from.Y + (to.Y - from.Y) * position / edgeLength);
                var end = new PdfPoint(from.X + (to.X - from.X) * (position + step) / edgeLength, from.Y + (to.Y - from.Y) * (position + step) / edgeLength);
                if (index % 2 == 0) { Add(start, budget, ref active); Add(end, budget, ref active); }
                else Flush(budget, ref active, result, direction);
                double nextPosition = position + step;
                // If adding a positive step leaves the position unchanged, the loop could never
                // advance, so it throws instead.
                if (step > 0 && nextPosition == position) throw new GeometryUnavailable("geometry-dash-precision", "Dash below numeric resolution");
                position = nextPosition;
                remaining -= step;
                // When the current entry is used up, an on-dash is closed and the index moves on.
                // Zero entries after it become dots, except at the very end of the path.
                if (remaining <= 0)
                {
                    if (index % 2 == 0) Flush(budget, ref active, result, direction);
                    index = (index + 1) % pattern.Length; remaining = pattern[index];
                    while (remaining == 0)
                    {
                        budget.Step(1);
                        if (index % 2 == 0 && (position < edgeLength || edge + 1 < path.Points.Count)) { budget.Vertex(1); result.Add(new([end], false, true, direction)); }
                        index = (index + 1) % pattern.Length; remaining = pattern[index];
                    }
                }
            }
        }
        // Emits a dash still open when the path ends.
        Flush(budget, ref active, result, direction);
        return result;
    }

    static void Poly(PdfPoint[] p, GeometryBudget budget, List<List<PdfPoint>> polygons) { budget.Vertex(p.Length); polygons.Add(p.ToList()); }
    /// <summary>
    /// Appends a pie-shaped fan: the centre, then n+1 points on the circle from angle to
    /// angle+sweep.
    /// </summary>
    static void Arc(PdfPoint p, double angle, double sweep, double tolerance, double radius, GeometryBudget budget, List<List<PdfPoint>> polygons)
    {
        // This is the largest step angle whose chord stays within the tolerance of the arc. For
        // radius 1 and tolerance 0.01, acos(0.99) is about 0.1415, giving a step of about 0.283. A
        // full circle then needs 23 steps.
        double maxAngle = 2 * Math.Acos(Math.Clamp(1 - tolerance / radius, -1, 1));
        // The step is clamped to at most π/2, so a full circle gets at least 4 steps. A tolerance
        // of zero or less gives a step of 0, which is clamped to 1e-8; that makes n far above
        // 20000 and throws.
        int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweep) / Math.Clamp(maxAngle, 1e-8, Math.PI / 2)));
        if (n > 20000) throw new GeometryUnavailable("geometry-round-limit", "Round cap/join exceeds vertex budget");
        budget.Vertex(n + 2);
        var poly = new List<PdfPoint>(n + 2) { p };
        for (int i = 0; i <= n; i++) { double a = angle + sweep * i / n; poly.Add(new(p.X + radius * Math.Cos(a), p.Y + radius * Math.Sin(a))); }
        polygons.Add(poly);
    }

    /// <summary>
    /// Builds stroke polygons for one subpath as the union of rectangles, join wedges and end caps.
    /// </summary>
    static void Add(FlatSubpath path, StrokeStyle style, double tolerance, double radius, GeometryBudget budget, List<List<PdfPoint>> polygons)
    {
        var pts = path.Points; int count = pts.Count;
        // A closed path whose last point repeats the first drops the duplicate, so no zero-length
        // closing segment is created.
        if (path.Closed && count > 1 && pts[0] == pts[^1]) count--;
        if (count == 0) return;
        // A single point is a dot. A round cap draws a full disk. A square cap draws a square of
        // side 2·radius aligned with DotDirection. A butt cap, or a missing direction, draws
        // nothing.
        if (count == 1) { if (style.Cap == 1) Arc(pts[0], 0, Math.PI * 2, tolerance, radius, budget, polygons); else if (style.Cap == 2 && path.DotDirection is { } d) { var du = new PdfPoint(d.X * radius, d.Y * radius); var nu = new PdfPoint(-d.Y * radius, d.X * radius); Poly([Add(Add(pts[0], du), nu), Sub(Add(pts[0], du), nu), Sub(Sub(pts[0], du), nu), Add(Sub(pts[0], du), nu)], budget, polygons); } return; }
        // Closed paths add the wrap-around segment from the last point back to the first.
        int segments = path.Closed ? count : count - 1;
        for (int i = 0; i < segments; i++)
        {
            var a = pts[i]; var b = pts[(i + 1) % count];
            var u2 = Unit(a, b); var n = new PdfPoint(-u2.Y * radius, u2.X * radius);
            Poly([Add(a, n), Add(b, n), Sub(b, n), Sub(a, n)], budget, polygons);
        }
        // Joins are made at interior vertices, and also at every vertex of a closed path.
        for (int i = path.Closed ? 0 : 1; i < (path.Closed ? count : count - 1); i++)
        {
            var p = pts[i];
            var u1 = Unit(pts[(i + count - 1) % count], pts[i]);
            var u2 = Unit(pts[i], pts[(i + 1) % count]);
            double cross = u1.X * u2.Y - u1.Y * u2.X;
            double dot = Math.Clamp(u1.X * u2.X + u1.Y * u2.Y, -1, 1);
            // Collinear segments need no wedge. The exception is a full reversal (dot < 0), where
            // a round join adds a half disk.
            if (Math.Abs(cross) < 1e-12)
            {
                if (dot < 0 && style.Join == 1) Arc(p, Math.Atan2(u1.Y, u1.X) - Math.PI / 2, Math.PI, tolerance, radius, budget, polygons);
                continue;
            }
            // These are the normals on the outer side of the turn. A positive cross product is a
            // left turn, so the right-hand normal is used.
            var na = cross > 0 ? new PdfPoint(u1.Y, -u1.X) : new PdfPoint(-u1.Y, u1.X);
            var nb = cross > 0 ? new PdfPoint(u2.Y, -u2.X) : new PdfPoint(-u2.Y, u2.X);
            var a1 = new PdfPoint(p.X + na.X * radius, p.Y + na.Y * radius); var b1 = new PdfPoint(p.X + nb.X * radius, p.Y + nb.Y * radius);
            // The arc sweep is the signed turn angle, so the fan rotates from the incoming normal
            // to the outgoing one.
            if (style.Join == 1) Arc(p, Math.Atan2(na.Y, na.X), Math.Atan2(cross, dot), tolerance, radius, budget, polygons);
            else if (style.Join == 0 && 1 + dot > 1e-15)
            {
                // This is the miter length over the line width, 1/sin of half the interior angle.
                // A 90° turn has dot 0, which gives √2.
                double miter = Math.Sqrt(2 / (1 + dot));
                // The miter tip lies along na+nb at distance radius·miter. Otherwise the join
                // falls back to a bevel triangle.
                if (miter <= style.MiterLimit) { var m = new PdfPoint(p.X + (na.X + nb.X) * radius / (1 + dot), p.Y + (na.Y + nb.Y) * radius / (1 + dot)); Poly([p, a1, m, b1], budget, polygons); }
                else Poly([p, a1, b1], budget, polygons);
            }
            else Poly([p, a1, b1], budget, polygons);
        }
        if (path.Closed) return;
        // Caps apply only to open paths with at least two points. If the first two points
        // coincide, the cap direction falls back to (1,0).
        AddCap(pts[0], Unit(pts[0], pts[1]), true, style, tolerance, radius, budget, polygons);
        AddCap(pts[^1], Unit(pts[^2], pts[^1]), false, style, tolerance, radius, budget, polygons);
    }
    /// <summary>
    /// A round cap is a half disk centred on the endpoint, swept through the outward direction. A
    /// square cap is a rectangle extending radius beyond the endpoint, backwards at the start and
    /// forwards at the end. A butt cap adds nothing.
    /// </summary>
    static void AddCap(PdfPoint p, PdfPoint u, bool start, StrokeStyle style, double tolerance, double radius, GeometryBudget budget, List<List<PdfPoint>> polygons)
    {
        if (style.Cap == 1) Arc(p, Math.Atan2(u.Y, u.X) + (start ? Math.PI / 2 : -Math.PI / 2), Math.PI, tolerance, radius, budget, polygons);
        else if (style.Cap == 2) { var n = new PdfPoint(-u.Y * radius, u.X * radius); var e = new PdfPoint(u.X * radius * (start ? -1 : 1), u.Y * radius * (start ? -1 : 1)); Poly([Add(p, n), Add(Add(p, n), e), Add(Sub(p, n), e), Sub(p, n)], budget, polygons); }
    }
    /// <summary>
    /// Emits the dash being built, if there is one, with the given direction, then clears it so the
    /// next on-span starts a new piece.
    /// </summary>
    static void Flush(GeometryBudget budget, ref List<PdfPoint>? active, List<FlatSubpath> output, PdfPoint? direction) { if (active != null) output.Add(new(active, false, true, direction)); active = null; }
    /// <summary>
    /// Consecutive equal points are skipped, so edge boundaries inside a dash add each point once.
    /// </summary>
    static void Add(PdfPoint p, GeometryBudget budget, ref List<PdfPoint>? active) { active ??= []; if (active.Count == 0 || active[^1] != p) { budget.Vertex(1); active.Add(p); } }
}
