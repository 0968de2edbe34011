/*
 * Rasterises page mask geometry into premultiplied BGRA byte buffers of a requested size and
 * builds proof images from them. The core Render draws either graded grey bands, coloured
 * afterwards, or a hard union of shapes with erasures. It then copies the pixels out. The other
 * entry points reuse that render for the mask alpha and for the process-ink removal area.
 * RenderProof layers a sampled source plate over or into the mask, and RenderOnMaterial blends the
 * material colour over the page preview where process ink is removed. Both can fill a ProofInkMap,
 * whose one-byte-per-pixel grids must match the requested width and height.
 */
namespace SpotMaster.App;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Clipper2Lib;

/// <summary>Render the exact vector union. Object and brush edges stay antialiased.</summary>
internal static class MaskRaster
{
    /// <summary>
    /// Renders at the preview's own pixel size; tinted picks the purple colour instead of plain
    /// white.
    /// </summary>
    internal static byte[] Render(PagePreview page, PageMask mask, bool tinted)
        => Render(page.Data, page.Width, page.Height, mask, tinted);

    /// <summary>Overlay mode: masks over source plate. Mask mode: source plate masked by coverage.</summary>
    internal static byte[] RenderProof(
        PagePreview page, int width, int height, PageMask mask,
        SourceInkPlate source, bool showMasks, bool overlay, ProofInkMap probe = null)
    {
        // With masks hidden or empty, the buffer starts fully transparent, so only the source
        // plate can show; checked makes an overflowing width×height×4 throw instead of wrapping.
        byte[] pixels = showMasks && mask.HasInk
            ? Render(page.Data, width, height, mask, overlay)
            : new byte[checked(width * height * 4)];
        // Removal is recorded only in overlay mode with a non-empty ClearCmyk area. Otherwise
        // RemovedCmyk is left as it was, and InkReading.At skips the reduction when it is null.
        if (probe != null && showMasks && overlay
            && mask.Material?.ClearCmyk is { Length: > 0 } removedPolygons)
        {
            // This is a genuine per-pixel process-ink negative, not the display wash.
            byte[] removed = RenderProcessRemoval(page.Data, width, height, mask.Material);
            // Only the alpha byte of each BGRA pixel is kept, one byte per pixel, so the probe
            // must have been created with this same width and height.
            probe.RemovedCmyk = new byte[probe.Ink.Length];
            for (int index = 0; index < probe.Ink.Length; index++)
                probe.RemovedCmyk[index] = removed[4 * index + 3];
        }
        // Without a source plate, the probe's spot ink is just the vector mask alpha.
        if (source == null)
        {
            if (probe != null)
                for (int index = 0; index < probe.Ink.Length; index++)
                    probe.Ink[index] = pixels[4 * index + 3];
            return pixels;
        }
        for (int y = 0; y < height; y++)
        {
            // Nearest-neighbour sampling at pixel centres. For height 100 and a 50-row plate, rows
            // 0 and 1 map to plate row 0 (0.25, 0.75), and row 2 maps to plate row 1 (1.25).
            int plateRow = (int)(((y + 0.5) * source.Height) / height) * source.Width;
            int dataRow = y * width;
            for (int x = 0; x < width; x++)
            {
                byte coverage = source.Coverage[plateRow + (int)(((x + 0.5) * source.Width) / width)];
                int index = (dataRow + x) * 4;
                int vectorAlpha = pixels[index + 3];
                // The probe records the stronger of plate and mask, whether or not the plate ends
                // up drawn.
                byte combined = Math.Max(coverage, (byte)vectorAlpha);
                if (probe != null)
                    probe.Ink[index / 4] = combined;
                // Where the plate is empty, the vector pixel is kept unchanged in both modes.
                if (coverage == 0) continue;
                // Mask mode (the else branch) writes combined into all four bytes, giving a grey
                // premultiplied pixel whose brightness and alpha are the plate-or-mask maximum.
                if (overlay)
                {
                    // Do not add one blend per spot separation: detail would disappear
                    // beneath TAC. Shape antialiasing remains in the vector straight alpha.
                    int aux = (coverage * (255 - vectorAlpha) + 127) / 255;
                    // Premultiplied compositing puts the plate beneath the mask: aux is the plate
                    // coverage still visible through the mask. For example, coverage 255 under
                    // alpha 0 gives aux 255, and under alpha 255 it gives 0. Added bytes are at
                    // most aux and existing ones at most vectorAlpha, so no byte passes 255. Bytes
                    // are B, G, R, so the plate colour is RGB (121, 221, 216).
                    pixels[index + 0] += (byte)((216 * aux + 127) / 255);
                    pixels[index + 1] += (byte)((221 * aux + 127) / 255);
                    pixels[index + 2] += (byte)((121 * aux + 127) / 255);
                    pixels[index + 3] = (byte)(vectorAlpha + aux);
                }
                else
                    pixels[index] = pixels[index + 1] = pixels[index + 2] = pixels[index + 3] = combined;
            }
        }
        return pixels;
    }

    /// <summary>Page preview, then the real per-pixel process negative, then the spot proof.
    /// Thus a chosen colour is visible exactly where cyan/magenta/yellow/black ink was
    /// or will be withheld instead of being washed across the whole selection.</summary>
    internal static byte[] RenderOnMaterial(
        PagePreview page, int width, int height, PageMask mask, ProofInkMap probe = null)
    {
        // Throws when the mask has no material; nothing is drawn without one.
        MaterialPlan material = mask.Material
            ?? throw new InvalidDataException("Сначала выберите цвет материала.");
        using MemoryStream stream = new(page.Png);
        using Image original = Image.FromStream(stream);
        using Bitmap surface = new(width, height, PixelFormat.Format32bppPArgb);

        // The page PNG is rescaled to the requested size so it lines up pixel for pixel with the
        // mask buffers.
        using (Graphics graphics = Graphics.FromImage(surface))
            graphics.DrawImage(original, 0, 0, width, height);
        byte[] pixels = ReadPixels(surface, width, height);

        // Only the alpha bytes of this render and the mark render are used below; their colour is
        // ignored.
        byte[] processAlpha = RenderProcessRemoval(page.Data, width, height, material);
        if (probe != null)
            probe.RemovedCmyk = new byte[probe.Ink.Length];
        byte[] markAlpha = Render(page.Data, width, height, mask, false);
        for (int index = 0; index < pixels.Length; index += 4)
        {
            // Alpha is the captured process reduction discovered by the rasteriser.
            // The RGB kernel is only its colour; it never defines the masked area.
            int actual = processAlpha[index + 3];
            int spotAlpha = markAlpha[index + 3];
            // Probe values are written for every pixel, including those skipped below.
            if (probe != null) { probe.RemovedCmyk[index / 4] = (byte)actual; probe.Ink[index / 4] = (byte)spotAlpha; }
            if (actual == 0)
                continue;
            for (int channel = 0; channel < 3; channel++)
            {
                // Channel 0 takes the low byte of Rgb and lands in the blue slot. The material
                // colour is pushed toward white by the spot alpha, then mixed over the preview by
                // the removal alpha. For example, channel 0 with spotAlpha 255 and actual 128 over
                // a preview byte of 0 gives (255*128+127)/255 = 128.
                int source = ((material.Rgb >> (8 * channel)) & 0xFF) * (255 - spotAlpha) + 255 * spotAlpha;
                source = (source + 127) / 255;
                pixels[index + channel] = (byte)(
                    (pixels[index + channel] * (255 - actual) + source * actual + 127) / 255);
            }
            // Removal pixels become fully opaque whatever the preview's own alpha was.
            pixels[index + 3] = 255;
        }
        return pixels;
    }

    private static byte[] RenderProcessRemoval(
        PageData page, int width, int height, MaterialPlan material)
    {
        // Wraps the ClearCmyk area as one manual-mask stroke on an empty mask, so it goes through
        // the same Render path as user marks.
        PageMask cyanMagentaYellowBlack = PageMask.Empty
            .AddManualMask(out string removalId)
            .AddStroke(MaskStroke.FromArea(material.ClearCmyk), removalId);
        return Render(page, width, height, cyanMagentaYellowBlack, false);
    }

    internal static byte[] Render(PageData page, int width, int height, PageMask mask, bool tinted)
    {
        // Any edge, object stroke or custom white switches to the graded band path; otherwise the
        // mask is a hard union of shapes and strokes.
        bool hasCoverage = mask.Edge.IsActive || mask.ObjectStrokes.Count > 0 || mask.HasCustomWhite;
        Color color = tinted
            ? Color.FromArgb(188, 117, 230)
            : Color.White;
        using Bitmap surface = new(width, height, PixelFormat.Format32bppPArgb);
        using (Graphics graphics = Graphics.FromImage(surface))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Overlap order is material order. Each blob or stroke replaces pixels it covers.
            graphics.CompositingMode = CompositingMode.SourceCopy;
            // Geometry is in page points; this maps it onto the requested pixel grid.
            graphics.ScaleTransform((float)(width / page.WidthPt), (float)(height / page.HeightPt));
            if (hasCoverage)
                DrawBands(graphics, page, mask);
            else
                DrawBinaryMask(graphics, page, mask, color);
        }
        byte[] pixels = ReadPixels(surface, width, height);
        // The band output is a grey coverage image and takes on the chosen colour only here.
        if (hasCoverage)
            ColorizeCoverage(pixels, color);
        return pixels;
    }

    private static byte[] ReadPixels(Bitmap bitmap, int width, int height)
    {
        // Rows are copied one at a time because the bitmap stride can be wider than width×4.
        int rowBytes = width * 4;
        byte[] pixels = new byte[rowBytes * height];
        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height),
            ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
        try
        {
            for (int y = 0; y < height; y++)
                System.Runtime.InteropServices.Marshal.Copy(
                    data.Scan0 + y * data.Stride, pixels, y * rowBytes, rowBytes);
        }
        finally { bitmap.UnlockBits(data); }
        return pixels;
    }

    private static void DrawBands(Graphics graphics, PageData page, PageMask mask)
    {
        // A black background means zero coverage; bands then blend over it with SourceOver,
        // replacing the SourceCopy set by the caller.
        graphics.Clear(Color.Black);
        graphics.CompositingMode = CompositingMode.SourceOver;
        foreach (MaskBand band in MaskGeometry.Build(page, mask, strict: false))
        {
            // A band tint of 0.5 becomes grey 128.
            int shade = (int)Math.Round(band.Tint * 255);
            using SolidBrush brush = new(Color.FromArgb(shade, shade, shade));
            // Band ring coordinates are divided by 10000 before the page-point scale transform
            // applies.
            Fill(graphics, band.Rings.Select(ring => ring.Select(
                p => new PointF((float)(p.X / 10000d),
                                  (float)(p.Y / 10000d))).ToArray()), brush);
        }
    }

    private static void ColorizeCoverage(byte[] pixels, Color color)
    {
        for (int index = 0; index < pixels.Length; index += 4)
        {
            // The first byte is blue; in the grey band image, all three colour bytes hold the same
            // coverage.
            byte coverage = pixels[index];
            // The result is premultiplied colour with alpha equal to coverage; for example,
            // coverage 128 with red 188 gives (188*128+127)/255 = 94.
            pixels[index + 0] = (byte)((color.B * coverage + 127) / 255);
            pixels[index + 1] = (byte)((color.G * coverage + 127) / 255);
            pixels[index + 2] = (byte)((color.R * coverage + 127) / 255);
            pixels[index + 3] = coverage;
        }
    }

    private static void DrawBinaryMask(Graphics graphics, PageData page, PageMask mask, Color color)
    {
        using SolidBrush brush = new(color);
        // Ordinal sets give exact id matches for the include and exclude filters.
        HashSet<string> included = mask.Included.ToHashSet(StringComparer.Ordinal);
        HashSet<string> excluded = mask.Excluded.ToHashSet(StringComparer.Ordinal);
        foreach (SpotObject shape in page.Objects.Where(o => included.Contains(o.Id)))
            Fill(graphics, VectorRings(shape), brush);
        foreach (PhotoMask photo in mask.Photos)
            Fill(graphics, photo.Rings.Select(r => r.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray()), brush);
        // Order matters: included objects and photos go first, then excluded objects and finally
        // strokes, each painting or clearing over what came before.
        foreach (SpotObject shape in page.Objects.Where(o => excluded.Contains(o.Id)))
            Fill(graphics, VectorRings(shape), Brushes.Transparent);
        foreach (MaskStroke stroke in mask.Strokes)
        {
            float diameter = (float)stroke.Diameter;
            Brush strokeBrush = stroke.Erase ? Brushes.Transparent : brush;
            PointF[] points = stroke.Points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
            // A single point draws a round dot of the stroke diameter; an empty stroke draws
            // nothing.
            if (points.Length < 2)
            {
                if (points.Length == 1)
                    graphics.FillEllipse(strokeBrush, points[0].X - diameter / 2, points[0].Y - diameter / 2, diameter, diameter);
                continue;
            }
            using Pen pen = new(strokeBrush, diameter)
            {
                StartCap = LineCap.Round,
                EndCap = LineCap.Round,
                LineJoin = LineJoin.Round
            };
            // Round caps and joins make the line match the dot shape at its ends and bends.
            graphics.DrawLines(pen, points);
        }
    }

    private static IEnumerable<PointF[]> VectorRings(SpotObject shape)
        => shape.Rings.Select(ring => ring.Select(p => new PointF((float)p[0], (float)p[1])).ToArray());

    /// <summary>
    /// Alternate (even-odd) fill makes nested rings cut holes; rings under three points are
    /// dropped, and an empty path is not filled.
    /// </summary>
    private static void Fill(Graphics graphics, IEnumerable<PointF[]> rings, Brush brush)
    {
        using GraphicsPath path = new(FillMode.Alternate);
        foreach (PointF[] ring in rings)
        {
            if (ring.Length >= 3)
                path.AddPolygon(ring);
        }
        if (path.PointCount > 0)
            graphics.FillPath(brush, path);
    }
}
