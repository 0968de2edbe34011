using Clipper2Lib;

namespace SpotMaster.App;

/// <summary>
/// Traces the zero level of a raster field (above zero is inside) into closed rings with
/// sub-pixel interpolation. Pixel (x, y) is sampled at its centre (x + 0.5, y + 0.5); points are in
/// thousandths of a raster pixel. Outer rings keep the inside on their left in raster space (y
/// down), so holes run the other way and the rings combine under the nonzero rule.
/// </summary>
internal static class MaskContours
{
    internal static Paths64 Trace(ReadOnlySpan<float> field, int width, int height, CancellationToken ct)
    {
        if (width <= 0 || height <= 0 || field.Length < (long)width * height)
            throw new ArgumentException("Field is smaller than its raster");
        int columns = width + 2, rows = height + 2;
        // The field is padded with an outside border, so every contour closes.
        var values = new float[columns * rows];
        Array.Fill(values, -1f);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                float v = field[y * width + x];
                values[(y + 1) * columns + x + 1] = float.IsNaN(v) ? -1f : v;
            }
        float V(int i, int j) => values[j * columns + i];
        long HorizontalEdge(int i, int j) => ((long)j * columns + i) * 2;
        long VerticalEdge(int i, int j) => ((long)j * columns + i) * 2 + 1;
        // A crossing on the edge from sample (i0, j0) to (i1, j1), in thousandths of a pixel.
        Point64 Cross(int i0, int j0, int i1, int j1)
        {
            float a = V(i0, j0), b = V(i1, j1);
            double t = a == b ? 0.5 : Math.Clamp(a / (double)(a - b), 0, 1);
            double x = i0 + (i1 - i0) * t - 0.5, y = j0 + (j1 - j0) * t - 0.5;
            return new Point64((long)Math.Round(x * 1000), (long)Math.Round(y * 1000));
        }

        // Each crossing starts exactly one directed segment: its end edge and its point.
        var next = new Dictionary<long, (long End, Point64 Point)>();
        Span<(bool Enter, long Edge, int I0, int J0, int I1, int J1)> crossings = stackalloc (bool, long, int, int, int, int)[4];
        for (int j = 0; j < rows - 1; j++)
        {
            ct.ThrowIfCancellationRequested();
            for (int i = 0; i < columns - 1; i++)
            {
                bool a = V(i, j) > 0, b = V(i + 1, j) > 0, c = V(i + 1, j + 1) > 0, d = V(i, j + 1) > 0;
                if (a == b && b == c && c == d) continue;
                int n = 0;
                // Clockwise around the cell: top a→b, right b→c, bottom c→d, left d→a.
                if (a != b) crossings[n++] = (b, HorizontalEdge(i, j), i, j, i + 1, j);
                if (b != c) crossings[n++] = (c, VerticalEdge(i + 1, j), i + 1, j, i + 1, j + 1);
                if (c != d) crossings[n++] = (d, HorizontalEdge(i, j + 1), i + 1, j + 1, i, j + 1);
                if (d != a) crossings[n++] = (a, VerticalEdge(i, j), i, j + 1, i, j);
                // A saddle joins its inside corners when the cell centre is inside.
                bool joinInside = n == 4 && V(i, j) + V(i + 1, j) + V(i + 1, j + 1) + V(i, j + 1) > 0;
                for (int k = 0; k < n; k++)
                {
                    var here = crossings[k];
                    var after = crossings[(k + 1) % n];
                    // Segments run from an entering to a leaving crossing, inside on their left:
                    // around an inside run, or across an outside corner of a joined saddle.
                    if (n == 2 || !joinInside) { if (here.Enter) next[here.Edge] = (after.Edge, Cross(here.I0, here.J0, here.I1, here.J1)); }
                    else if (!here.Enter) next[after.Edge] = (here.Edge, Cross(after.I0, after.J0, after.I1, after.J1));
                }
            }
        }

        var rings = new Paths64();
        var visited = new HashSet<long>();
        foreach (var start in next.Keys)
        {
            if (!visited.Add(start)) continue;
            ct.ThrowIfCancellationRequested();
            var ring = new Path64();
            long edge = start;
            while (true)
            {
                var (end, point) = next[edge];
                ring.Add(point);
                if (end == start || !visited.Add(end) || !next.ContainsKey(end)) break;
                edge = end;
            }
            if (ring.Count >= 3) rings.Add(ring);
        }
        return rings;
    }
}
