/*
 * Builds the White plate for stock whose own colour should stay uncovered, working from a
 * flattened page raster. Calculate copies the ARGB pixels and picks a reference material colour,
 * either the caller's or a median from the edge band. It classifies each opaque pixel in Lab
 * against that colour. FindStock keeps the stock that connects to the border or to transparency.
 * ThinDark, Morph and component filtering then shape the remaining pixels into a choked White
 * mask, and WhiteUnderbase.Trace turns the masks into contours. Label and Distance are the shared
 * flood-fill and chamfer-distance helpers behind every mask step.
 */
using System.Buffers;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SpotMaster.App;

/// <summary>
/// Result of Calculate: Rgb is the sampled material colour. Material stays empty unless
/// includeMaterial is set, and Choked and Thin stay empty unless diagnostics is set.
/// </summary>
internal sealed record StockWhiteCoverage(
    int Rgb,
    CanvasPoint[][] White,
    CanvasPoint[][] Material,
    bool HasIslands,
    CanvasPoint[][] Choked,
    CanvasPoint[][] Thin);

/// <summary>Детерминированно определяет собственно белый исходник и расчеты White по его растру.</summary>
internal static class StockWhiteRaster
{
    internal const int ColorTolerance = 6;
    /// <summary>
    /// Stands for unreached pixels in distance maps and seeds per-component minimum searches.
    /// </summary>
    private const float Infinite = 1e9f;
    /// <summary>
    /// Per-pixel darkness codes in darkState: 0 means not more than 10 L units darker than the
    /// reference, Dark means more than 10 darker, StrongContrast more than 35 darker.
    /// </summary>
    private const byte Dark = 1;
    private const byte StrongContrast = 2;

    /// <summary>
    /// Runs in a fixed order: read pixels, choose the reference, classify, find continuous stock,
    /// measure thin dark parts on the unchoked residual, then filter, choke and trace. ThinDark
    /// must see the residual before small components are removed.
    /// </summary>
    internal static StockWhiteCoverage Calculate(
        PageData page, Bitmap raster, UnderbaseSettings settings, CancellationToken ct,
        int? sampledRgb = null, bool whiteUnderIslands = true, bool diagnostics = false,
        bool includeMaterial = false, IProgress<string>? progress = null)
    {
        progress?.Report("Определяем цвет материала…");
        var width = raster.Width;
        var height = raster.Height;
        var count = checked(width * height);
        var pixels = new int[count];
        // Forcing Format32bppArgb makes every pixel one int with alpha in the top byte, whatever
        // the source format.
        var data = raster.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        try
        {
            for (var row = 0; row < height; row++)
            {
                ct.ThrowIfCancellationRequested();
                // Rows are copied one at a time because Stride can be wider than width*4. This
                // packs them into a gap-free width*height array.
                Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * width, width);
            }
        }
        finally
        {
            raster.UnlockBits(data);
        }

        var cache = new Dictionary<int, (double L, double A, double B)>();
        // A pixel counts as opaque when its alpha is at least 128; everything else is ignored by
        // classification.
        bool Opaque(int i) => (uint)(pixels[i] >>> 24) >= 128;
        (double L, double A, double B) Lab(int value)
        {
            var rgb = value & 0xFFFFFF;
            if (cache.TryGetValue(rgb, out var color)) return color;
            color = WhiteUnderbase.Lab(rgb);
            // The cache stops growing at 262,144 colours, and later colours are converted on each
            // call, so memory stays bounded on photographic rasters.
            if (cache.Count < 262_144) cache.Add(rgb, color);
            return color;
        }

        (int Rgb, (double L, double A, double B) Stock) Mode()
        {
            // Цвет материала берём с полосы по краю растра; если там всё прозрачно —
            // с полосы по краю содержимого.
            var border = Math.Max(4, Math.Min(width, height) / 100);
            // The band is a tenth of a percent of the shorter side, but at least 4 px: a 2000×3000
            // raster samples a 20 px frame.
            var edge = new List<int>();
            // Only opaque pixels within border of the box's edges are collected, so the band forms
            // a frame, not the whole box.
            void Sample(Rectangle box)
            {
                for (var y = box.Top; y < box.Bottom; y++)
                    for (var x = box.Left; x < box.Right; x++)
                        if (y < box.Top + border || y >= box.Bottom - border || x < box.Left + border || x >= box.Right - border)
                        {
                            var i = y * width + x;
                            if (Opaque(i)) edge.Add(pixels[i]);
                        }
            }
            Sample(new Rectangle(0, 0, width, height));
            // If the raster's outer frame is fully transparent, the frame of the opaque bounding
            // box is sampled instead.
            if (edge.Count == 0)
            {
                // Пустая или светлая граница содержимого: материал считаем белым.
                int left = width, right = 0, top = height, bottom = 0;
                for (var y = 0; y < height; y++)
                    for (var x = 0; x < width; x++)
                        if (Opaque(y * width + x)) { left = Math.Min(x, left); right = Math.Max(x + 1, right); top = Math.Min(y, top); bottom = Math.Max(y + 1, bottom); }
                if (right > left && bottom > top) Sample(Rectangle.FromLTRB(left, top, right, bottom));
                // No opaque pixels, or a median lightness above 85, returns white with reference L
                // = 1000. No pixel can then match, and every opaque pixel becomes StrongContrast
                // dark.
                if (edge.Count == 0 || Median(edge.Select(p => Lab(p).L)) > 85)
                    return (16_777_215, (1000, 0, 0));
            }
            // The reference is the per-channel median of the sampled Lab values, which resists
            // scattered artwork pixels in the band.
            var stock = (Median(edge.Select(p => Lab(p).L)), Median(edge.Select(p => Lab(p).A)), Median(edge.Select(p => Lab(p).B)));
            // The reported RGB is the real band pixel nearest the median in squared Lab distance,
            // not a synthesised colour.
            return (edge.MinBy(p =>
            {
                var c = Lab(p);
                var dl = c.L - stock.Item1;
                var da = c.A - stock.Item2;
                var db = c.B - stock.Item3;
                return dl * dl + da * da + db * db;
            }) & 0xFFFFFF, stock);
        }

        void LimitSmallComponents(bool[] mask, bool value, bool diagonals, double limit)
        {
            // A limit of 1 or less cannot remove anything, so the labelling pass is skipped.
            if (limit <= 1) return;
            var (labels, sizes, edges) = Label(mask, value, width, height, diagonals, ct);
            for (var i = 0; i < count; i++)
            {
                var id = labels[i];
                // For value true this drops small foreground components. For value false it fills
                // small holes, but only at opaque pixels and only for holes that do not reach the
                // raster edge.
                if (id > 0 && sizes[id] < limit && (value || (Opaque(i) && !edges[id])))
                    mask[i] = !value;
            }
        }

        CanvasPoint[][] TraceMask(bool[] mask, int vertexLimit)
        {
            var field = new float[count];
            // Encodes the mask as a signed field, +1 inside and -1 outside, for the tracer.
            for (var i = 0; i < count; i++) field[i] = mask[i] ? 1 : -1;
            return WhiteUnderbase.Trace(page, field, width, height, 0, 0, width, height, ct, vertexLimit);
        }

        CanvasPoint[][] TraceSmallMask(bool[] mask)
        {
            const int cell = 4;
            // Cells are 4×4 pixels, rounded up: a 1001 px wide raster gives 251 cells, and a cell
            // is set if any of its pixels is set.
            var cellsX = (width + cell - 1) / cell;
            var cellsY = (height + cell - 1) / cell;
            var field = new float[cellsX * cellsY];
            Array.Fill(field, -1f);
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                    if (mask[y * width + x]) field[y / cell * cellsX + x / cell] = 1f;
            return WhiteUnderbase.Trace(page, field, cellsX, cellsY, 0, 0, cellsX, cellsY, ct, 100_000);
        }

        int sample;
        (double L, double A, double B) reference;
        // A caller-supplied colour skips edge sampling; its Lab value becomes the reference
        // directly.
        if (sampledRgb is { } rgb)
        {
            sample = rgb;
            reference = Lab(rgb);
        }
        else
        {
            (sample, reference) = Mode();
        }
        var match = new bool[count];
        var strongPixel = new bool[count];
        var darkState = new byte[count];
        // Neutral dark pixels are tracked only for stock darker than L 35.
        var neutralDark = reference.L < 35 ? new bool[count] : null;
        for (var i = 0; i < count; i++)
        {
            if ((i & 0xFFFF) == 0) ct.ThrowIfCancellationRequested();
            if (!Opaque(i)) continue;
            var c = Lab(pixels[i]);
            var l = c.L - reference.L;
            var a = c.A - reference.A;
            var b = c.B - reference.B;
            // A pixel matches the stock when its Lab distance to the reference is under 6, that
            // is, squared distance under 36.
            match[i] = l * l + a * a + b * b < 36;
            // Strong pixels are light and nearly neutral: L above 85 and chroma under 14.
            strongPixel[i] = c.L > 85 && c.A * c.A + c.B * c.B < 196;
            // Only pixels more than 10 L units darker than the reference get a darkness code. For
            // example, with reference L 60, a pixel at L 20 is 40 darker and gets StrongContrast.
            if (l < -10)
            {
                darkState[i] = l < -35 ? StrongContrast : Dark;
                // On dark stock, darker pixels with chroma under 6 are marked neutral dark and
                // later kept out of White.
                if (neutralDark != null) neutralDark[i] = darkState[i] != 0 && c.A * c.A + c.B * c.B < 36;
            }
        }
        // FindStock returns only matching pixels that belong to material connected to the border
        // or to transparency.
        var continuous = FindStock(match, pixels, width, height, ct);
        var hasIslands = false;
        var residual = new bool[count];
        for (var i = 0; i < count; i++)
        {
            // Islands are matching pixels that FindStock did not join to the continuous stock.
            hasIslands |= match[i] && !continuous[i];
            // With whiteUnderIslands, matching islands stay in the residual and so receive White.
            // Without it, any matching pixel is treated as stock.
            residual[i] = Opaque(i) && !(whiteUnderIslands ? continuous[i] : match[i])
                && (neutralDark == null || !neutralDark[i]);
        }

        progress?.Report("Обжим и проверка тонких деталей…");
        var scaleX = width / page.WidthPt;
        var scaleY = height / page.HeightPt;
        // Raster pixels per millimetre come from the geometric mean of the two pixel-per-point
        // scales.
        var pixelsPerMm = 72 / 25.4 * Math.Sqrt(scaleX * scaleY);
        var pixelsPerDot = pixelsPerMm * 25.4 / 300;
        // Settings are given in 1/300-inch dots, so areas scale by the dot size squared. At 600
        // dpi, pixelsPerDot is 2 and MinimumPixels 10 becomes 40 px².
        var minimumArea = settings.MinimumPixels * pixelsPerDot * pixelsPerDot;
        var choke = (int)Math.Round(settings.ChokeMm * pixelsPerMm);
        // The cluster radius is 6 dots in pixels; the minimum detail width is converted from
        // millimetres.
        var (thin, residualVeil) = ThinDark(residual, darkState, width, height,
            Math.Round(settings.MinimumDetailMm * pixelsPerMm), choke, minimumArea,
            (int)Math.Round(6 * pixelsPerDot), ct);

        // First removes 8-connected residual specks smaller than minimumArea, then fills enclosed
        // 4-connected gaps under 12 square dots.
        LimitSmallComponents(residual, true, true, minimumArea);
        LimitSmallComponents(residual, false, false, 12 * pixelsPerDot * pixelsPerDot);
        // Morph with expand false erodes the residual by the choke radius.
        var white = Morph(residual, width, height, choke, false, ct);
        for (var i = 0; i < count; i++)
        {
            // Light neutral residual pixels are restored after the choke, so they still receive
            // White.
            if (residual[i] && strongPixel[i]) white[i] = true;
            // Thin dark parts and neutral dark pixels are removed after the restore, so they win
            // over it.
            if (thin[i] || (neutralDark != null && neutralDark[i])) white[i] = false;
        }
        LimitSmallComponents(white, true, true, minimumArea);
        // Veil components are added after the final size filter and so bypass it.
        if (residualVeil != null) for (var i = 0; i < count; i++) if (residualVeil[i]) white[i] = true;

        progress?.Report("Собираем контуры пластины White…");
        var contours = TraceMask(white, 200_000);
        // Stock contours are traced only on request and with half the vertex budget of White.
        var materialContours = includeMaterial ? TraceMask(continuous, 100_000) : Array.Empty<CanvasPoint[]>();
        var chokedPoints = Array.Empty<CanvasPoint[]>();
        var thinPoints = Array.Empty<CanvasPoint[]>();
        if (diagnostics)
        {
            // Residual is reused to hold what the choke removed: pixels neither in White nor
            // marked thin.
            for (var i = 0; i < count; i++) residual[i] &= !white[i] && !thin[i];
            chokedPoints = TraceSmallMask(residual);
            thinPoints = TraceSmallMask(thin);
        }
        return new StockWhiteCoverage(sample, contours, materialContours, hasIslands, chokedPoints, thinPoints);
    }

    private static double Median(IEnumerable<double> values)
    {
        var sorted = values.Order().ToArray();
        // For odd counts both indexes hit the middle element. For [1, 3, 5, 7] it returns (3 + 5)
        // / 2 = 4.
        return (sorted[(sorted.Length - 1) / 2] + sorted[sorted.Length / 2]) * 0.5;
    }

    /// <summary>
    /// Starts from 4-connected matching components that reach the raster edge or touch
    /// transparency. It then repeatedly adds closed components near open ones and returns the
    /// pixels of all open components.
    /// </summary>
    private static bool[] FindStock(bool[] match, int[] pixels, int width, int height, CancellationToken ct)
    {
        bool Transparent(int i) => (uint)(pixels[i] >>> 24) < 128;
        var (labels, _, open) = Label(match, true, width, height, false, ct);
        var edge = new bool[match.Length];
        // With no matching component at all there is nothing to open.
        if (open.Length == 1) return edge;

        for (var i = 0; i < labels.Length; i++)
        {
            var id = labels[i];
            if (id == 0 || open[id]) continue;
            var x = i % width;
            var y = i / width;
            // Transparency is checked only among the four side neighbours.
            if ((x > 0 && Transparent(i - 1)) || (x + 1 < width && Transparent(i + 1))
                || (y > 0 && Transparent(i - width)) || (y + 1 < height && Transparent(i + width)))
                open[id] = true; // граничит с прозрачной областью
        }

        var maximum = new float[open.Length];
        var interior = new float[match.Length];
        // interior gets each matching pixel's distance to the nearest non-matching pixel, and
        // maximum keeps the deepest value per component.
        Distance(match, false, width, height, interior, ct);
        for (var i = 0; i < labels.Length; i++) maximum[labels[i]] = Math.Max(maximum[labels[i]], interior[i]);

        var distance = new float[open.Length];
        // Up to 40 growth rounds are run; edge is rebuilt at the top of each round, so it reflects
        // the latest open flags.
        for (var step = 0; step <= 40; step++)
        {
            for (var i = 0; i < labels.Length; i++) edge[i] = open[labels[i]];
            // Stops when nothing is open, everything is open, or the round limit is reached.
            if (step == 40 || !open.Any(v => v) || open.Skip(1).All(v => v)) break;
            Distance(edge, true, width, height, interior, ct);
            Array.Fill(distance, Infinite);
            for (var i = 0; i < labels.Length; i++) distance[labels[i]] = Math.Min(distance[labels[i]], interior[i]);
            var changed = false;
            for (var id = 1; id < open.Length; id++)
            {
                // A closed component opens when open stock lies within six times its own maximum
                // depth. A component 2 px deep joins if open stock is within 12 px.
                if (open[id] || distance[id] > 6 * maximum[id]) continue;
                changed = open[id] = true;
            }
            if (!changed) break;
        }
        return edge;
    }

    /// <summary>
    /// Measures each residual component's width as twice its deepest distance. It groups nearby
    /// narrow components and splits qualifying groups into thin dark parts, which are removed from
    /// White, and veil parts, which are forced into it.
    /// </summary>
    private static (bool[] Thin, bool[]? VeilThin) ThinDark(bool[] mask, byte[] darkState, int width, int height,
        double minimumWidth, int choke, double minimumArea, int clusterRadius, CancellationToken ct)
    {
        // Widths are compared in the unchoked residual, so the choke is added on both sides.
        // MinimumWidth 5 and choke 2 give a limit of 9.
        var limit = minimumWidth + 2 * choke;
        var (labels, sizes, _) = Label(mask, true, width, height, true, ct);
        var distances = new float[mask.Length];
        // distances holds each mask pixel's distance to the nearest non-mask pixel.
        Distance(mask, false, width, height, distances, ct);
        var widths = new double[sizes.Length];
        var darkCount = new int[sizes.Length];
        var strongCount = new int[sizes.Length];
        for (var i = 0; i < mask.Length; i++)
        {
            var id = labels[i];
            widths[id] = Math.Max(widths[id], 2 * distances[i]);
            if (darkState[i] != 0) darkCount[id]++;
            if (darkState[i] == StrongContrast) strongCount[id]++;
        }
        // Candidates use a looser bound of twice the limit; label 0 stands for non-mask pixels and
        // is excluded.
        var candidates = widths.Select(w => w < 2 * limit).ToArray();
        candidates[0] = false;
        var candidateMask = new bool[mask.Length];
        if (!candidates.Any(v => v)) return (candidateMask, null);
        for (var i = 0; i < labels.Length; i++) candidateMask[i] = candidates[labels[i]];

        // Группируем близко расположенные тонкие кандидаты.
        var (grouped, _, _) = Label(Morph(candidateMask, width, height, clusterRadius, true, ct), true, width, height, true, ct);
        var groups = new int[sizes.Length];
        // Each candidate component is 8-connected and stays connected when dilated, so all its
        // pixels yield one group label.
        for (var i = 0; i < labels.Length; i++) if (candidateMask[i]) groups[labels[i]] = grouped[i];
        var keep = new bool[sizes.Length];
        var keepVeil = new bool[sizes.Length];
        foreach (var group in Enumerable.Range(1, sizes.Length - 1).Where(id => candidates[id]).GroupBy(id => groups[id]))
        {
            var measured = Median(group.Select(id => widths[id]));
            if (measured >= limit) continue;
            // A veil needs a choke, a median width at most 2·choke plus two thirds of
            // minimumWidth, and at least two large members that are a third or more strong
            // contrast. With limit 9 this gives at most 7.33.
            var inkQualifies = choke > 0 && measured <= 2 * choke + minimumWidth * (2.0 / 3)
                && group.Count(id => sizes[id] >= minimumArea && strongCount[id] >= (sizes[id] + 2) / 3) >= 2;
            foreach (var id in group)
            {
                // The ceilings (size+3)/4 and (size+2)/3 require at least a quarter dark and a
                // third strong contrast; for a 10 px component these are 3 and 4 pixels.
                var mixed = darkCount[id] >= (sizes[id] + 3) / 4;
                keepVeil[id] = inkQualifies && strongCount[id] >= (sizes[id] + 2) / 3;
                keep[id] = mixed && !keepVeil[id];
            }
        }

        var thin = new bool[mask.Length];
        for (var i = 0; i < labels.Length; i++) thin[i] = keep[labels[i]];
        if (!keepVeil.Any(v => v)) return (thin, null);
        var veil = new bool[mask.Length];
        for (var i = 0; i < labels.Length; i++) veil[i] = keepVeil[labels[i]];
        return (thin, veil);
    }

    /// <summary>
    /// Dilates (expand true) or erodes (expand false) with a disc of the given radius, built from
    /// one horizontal span per row offset.
    /// </summary>
    private static bool[] Morph(bool[] mask, int width, int height, int radius, bool expand, CancellationToken ct)
    {
        if (radius == 0) return (bool[])mask.Clone();
        // half holds the span's half-width per row offset; radius 2 gives [0, 2, 2, 2, 0].
        var half = Enumerable.Range(-radius, 2 * radius + 1).Select(dy => (int)Math.Round(Math.Sqrt(radius * radius - dy * dy))).ToArray();
        var result = new bool[mask.Length];
        // Erosion starts all true and clears any pixel whose disc contains a false pixel. Rows
        // outside the raster are skipped, so the image border does not erode.
        if (!expand) Array.Fill(result, true);

        for (var dy = -radius; dy <= radius; dy++)
        {
            var extent = half[dy + radius];
            // Only target rows whose source row y+dy lies inside the raster are visited.
            for (var y = Math.Max(0, -dy); y < Math.Min(height, height - dy); y++)
            {
                ct.ThrowIfCancellationRequested();
                var sourceRow = (y + dy) * width;
                var targetRow = y * width;
                var count = 0;
                // The window count starts on columns 0 to extent−1. Each step adds column x+extent
                // before the test and drops x−extent after it, so the test covers [x−extent,
                // x+extent].
                for (var i = 0; i < Math.Min(extent, width); i++) if (mask[sourceRow + i] == expand) count++;
                for (var x = 0; x < width; x++)
                {
                    if (x + extent < width && mask[sourceRow + x + extent] == expand) count++;
                    if (count > 0) result[targetRow + x] = expand;
                    if (x >= extent && mask[sourceRow + x - extent] == expand) count--;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Breadth-first labelling of pixels equal to value, 4- or 8-connected. Label 0 means other
    /// pixels; sizes and reach-edge flags are indexed by label, with entry 0 unused.
    /// </summary>
    private static (int[] Labels, int[] Sizes, bool[] ReachesEdge) Label(
        bool[] mask, bool value, int width, int height, bool diagonals, CancellationToken ct)
    {
        var labels = new int[mask.Length];
        var sizes = new List<int> { 0 };
        var edges = new List<bool> { false };
        // One pooled queue serves every component, because end is reset to 0 for each one.
        var queue = ArrayPool<int>.Shared.Rent(mask.Length);
        try
        {
            for (var start = 0; start < mask.Length; start++)
            {
                if ((start & 0xFFFF) == 0) ct.ThrowIfCancellationRequested();
                // Pixels already labelled or of the other value do not start a component.
                if (mask[start] != value || labels[start] != 0) continue;
                var id = sizes.Count;
                // Push labels a pixel on enqueue, so no pixel enters the queue twice.
                var end = 0;
                void Push(int i)
                {
                    if (labels[i] != 0 || mask[i] != value) return;
                    labels[i] = id;
                    queue[end++] = i;
                }

                var touches = false;
                Push(start);
                for (var cursor = 0; cursor < end; cursor++)
                {
                    if ((cursor & 0xFFFF) == 0) ct.ThrowIfCancellationRequested();
                    var index = queue[cursor];
                    var (x, y) = (index % width, index / width);
                    var left = x > 0;
                    var right = x + 1 < width;
                    var up = y > 0;
                    var down = y + 1 < height;
                    // A component reaches the edge if any of its pixels lies in the outermost row
                    // or column.
                    touches |= !left || !right || !up || !down;
                    if (left) Push(index - 1);
                    if (right) Push(index + 1);
                    if (up) Push(index - width);
                    if (down) Push(index + width);
                    if (diagonals)
                    {
                        if (up && left) Push(index - width - 1);
                        if (up && right) Push(index - width + 1);
                        if (down && left) Push(index + width - 1);
                        if (down && right) Push(index + width + 1);
                    }
                }
                // end is the number of pixels queued, which equals the component's size.
                sizes.Add(end);
                edges.Add(touches);
            }
        }
        finally
        {
            ArrayPool<int>.Shared.Return(queue);
        }
        return (labels, sizes.ToArray(), edges.ToArray());
    }

    /// <summary>
    /// Two-pass chamfer distance: values receives, for each pixel, the approximate distance to the
    /// nearest pixel equal to target. Side steps cost 1, diagonals 1.4 and knight moves 2.1969.
    /// </summary>
    private static void Distance(bool[] mask, bool target, int width, int height, float[] values, CancellationToken ct)
    {
        const float diagonalToKnightCorner = 2.1969f;
        // Target pixels start at 0 and all others at Infinite; without any target pixel every
        // value stays Infinite.
        for (var i = 0; i < mask.Length; i++) values[i] = mask[i] == target ? 0 : Infinite;
        void Pass(int step, int first, int end)
        {
            for (var y = first; y != end; y += step)
            {
                ct.ThrowIfCancellationRequested();
                for (var x = step > 0 ? 0 : width - 1; (uint)x < (uint)width; x += step)
                {
                    var i = y * width + x;
                    var value = values[i];
                    void Consider(int xx, int yy, float cost)
                    {
                        if ((uint)xx < (uint)width && (uint)yy < (uint)height)
                            value = Math.Min(value, values[yy * width + xx] + cost);
                    }
                    // Target pixels keep 0; only other pixels take the cheapest already-visited
                    // neighbour plus the move cost.
                    if (value != 0)
                    {
                        // Every neighbour here lies behind the scan direction, so it is already
                        // final for this pass.
                        Consider(x - step, y, 1);
                        Consider(x, y - step, 1);
                        Consider(x - 1, y - step, 1.4f);
                        Consider(x + 1, y - step, 1.4f);
                        Consider(x - 2, y - step, diagonalToKnightCorner);
                        Consider(x + 2, y - step, diagonalToKnightCorner);
                        Consider(x - 1, y - 2 * step, diagonalToKnightCorner);
                        Consider(x + 1, y - 2 * step, diagonalToKnightCorner);
                        values[i] = value;
                    }
                }
            }
        }
        // The top-down pass spreads distances from above and left, and the bottom-up pass from
        // below and right.
        Pass(1, 0, height);
        Pass(-1, height - 1, -1);
    }
}
