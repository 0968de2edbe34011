using VelvaZa.Core.Model;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Analysis;

/// <summary>Thresholds for the handling of images. Lengths are in millimetres unless the name says points.</summary>
public sealed record ImageReviewSettings(
    double CopyMaxPageShare = 0.02, double CopyMaxShortSideMm = 10, double ClippedShare = 0.5,
    double FaintAlphaAtOrBelow = 0.5, double MergeGapMm = 2, double CopyMaxStripMm = 6)
{
    public static ImageReviewSettings Default { get; } = new();
    /// <summary>
    /// 72 points to the inch and 25.4 mm to the inch, so the default 2 mm gap is about 5.67 pt.
    /// </summary>
    public double MergeGapPt => MergeGapMm * 72.0 / 25.4;

    /// <summary>Small enough to be copied unchanged — by area or by thinness.</summary>
    public bool IsSmall(PlacementBox visible, double pageW, double pageH)
    {
        // The floor of 1 keeps a zero-sized page from giving a zero area limit.
        var pageArea = Math.Max(1, pageW * pageH);
        var shortMm = Math.Min(visible.Width, visible.Height) * 25.4 / 72.0;
        // Either test is enough, so a long thin strip counts as small however large its area.
        return visible.Area < CopyMaxPageShare * pageArea || shortMm < CopyMaxShortSideMm;
    }
}

/// <summary>Where a placement is, after it runs on the display CTM.</summary>
public static class PlacementGeometry
{
    /// <summary>
    /// Maps all four corners and keeps their bounds. A turned image (say by 45°) gets an upright
    /// box larger than the image itself.
    /// </summary>
    public static PlacementBox UnitSquare(PdfMatrix m)
    {
        var (mnx, mny, mxx, mxy) = (double.MaxValue, double.MaxValue, double.MinValue, double.MinValue);
        foreach (var (x, y) in new[] { (0.0, 0.0), (1, 0), (0, 1), (1, 1) })
        {
            // PDF row-vector convention: x' = a·x + c·y + e, y' = b·x + d·y + f.
            var px = m.A * x + m.C * y + m.E;
            var py = m.B * x + m.D * y + m.F;
            (mnx, mny, mxx, mxy) = (Math.Min(mnx, px), Math.Min(mny, py), Math.Max(mxx, px), Math.Max(mxy, py));
        }
        return new PlacementBox(mnx, mny, mxx, mxy);
    }
    /// <summary>The bounds, taken as the unit square scaled and moved onto them, mapped through <paramref name="m"/>.</summary>
    public static PlacementBox Map(PdfBounds b, PdfMatrix m) =>
        b.IsEmpty ? PlacementBox.Empty : UnitSquare(new PdfMatrix(b.X1 - b.X0, 0, 0, b.Y1 - b.Y0, b.X0, b.Y0).Then(m));

    /// <summary>Where the image is that is actually seen — cut by the page and, if there is one, by the clip. <paramref name="clip"/> is <c>null</c> when there is none; the flag says whether a clip was applied.</summary>
    public static (PlacementBox Visible, bool Clipped) Visible(PlacementBox raw, PlacementBox? clip, PlacementBox page)
    {
        // The image is cut to the page first, then to the clip.
        var on = raw.Intersect(page);
        // The flag is true whenever a clip box is given, even one equal to the page, so it does
        // not mean anything was cut away.
        return clip is { } c ? (on.Intersect(c), true) : (on, false);
    }
    /// <summary>The mirroring, then the turn — from the image matrix's linear part.</summary>
    public static ImageOrientation Orientation(double a, double b, double c, double d)
    {
        // A negative determinant means mirrored. Zero or non-finite means the image collapses to a
        // line or worse, which is reported as Other.
        var det = a * d - b * c;
        if (!double.IsFinite(det) || det == 0) return ImageOrientation.Other;
        var ch = Math.Sqrt(a * a + b * b);
        var cv = Math.Sqrt(c * c + d * d);
        // Off-axis parts may be up to 2% of their column's length. For example, b = 0.015 with ch
        // = 1 still counts as flat.
        var flatTop = Math.Abs(b) <= 0.02 * ch && Math.Abs(c) <= 0.02 * cv;
        var sideways = Math.Abs(a) <= 0.02 * ch && Math.Abs(d) <= 0.02 * cv;
        if (det > 0)
        {
            // With det > 0 and a < 0, d is negative too, which is a half turn.
            if (flatTop) return a > 0 ? ImageOrientation.Normal : ImageOrientation.Rotated180;
            if (sideways) return b > 0 ? ImageOrientation.Rotated90 : ImageOrientation.Rotated270;
            return ImageOrientation.Other;
        }
        // A mirrored image that is not flat (sideways included) always falls through to
        // MirroredRotated.
        if (flatTop) return a < 0 ? ImageOrientation.FlippedHorizontally : ImageOrientation.FlippedVertically;
        return ImageOrientation.MirroredRotated;
    }
    public static bool IsMirrored(ImageOrientation o) =>
        o is ImageOrientation.FlippedHorizontally or ImageOrientation.FlippedVertically or ImageOrientation.MirroredRotated;

    /// <summary>The two placement readings from the kernel — everything else stays as it is. <paramref name="toDisplay"/>/<paramref name="pageW"/>/<paramref name="pageH"/> lay the occurrence onto the display and give the page its size (a placement that cannot be placed gets no boxes).</summary>
    public static ImageInfo FromKernel(ImageInfo info, PdfImageInstance inst, PdfMatrix? toDisplay, double? pageW, double? pageH) =>
        inst.Matrix is not { } matrix || toDisplay is not { } def || pageW is not { } pw || pageH is not { } ph
            ? info.WithGeometry(null, null, false, pageW, pageH, inst.FillAlpha, LayoutKey: inst.ImageObject is { } id ? $"{id.Number} {id.Generation}" : null,
                SourceKey: inst.Source?.Invocations is { Count: > 0 } src ? $"f{src[0].Form?.Number ?? 0}@{src[0].CallerContentIndex}:{src[0].DoOffset}" : null,
                Orientation: inst.Matrix is { } mm ? Orientation(mm.A, mm.B, mm.C, mm.D) : ImageOrientation.Unknown)
            : ((Func<ImageInfo>)(() => {
                // Reached only when the matrix, the display CTM and both page sizes are all
                // present. The image matrix is applied first, then the display CTM.
                var unclipped = UnitSquare(matrix.Then(def));
                // clip bounds are mapped to the display; without bounds, constraints mean no usable clip, and no constraints mean the page itself
                var clip = inst.ClipBounds is { } cb ? Map(cb, def) : inst.ClipConstraintCount != 0 ? (PlacementBox?)null : new PlacementBox(0, 0, pw, ph);
                var (visible, clipped) = Visible(unclipped, clip, new PlacementBox(0, 0, pw, ph));
                // B and D are negated when orientation is read. This flips the determinant's sign
                // and so reads the product with its y axis turned over.
                var m = matrix.Then(def);
                return info.WithGeometry(unclipped, visible, clipped, pw, ph, inst.FillAlpha, LayoutKey: inst.ImageObject is { } oid ? $"{oid.Number} {oid.Generation}" : null,
                    SourceKey: inst.Source?.Invocations is { Count: > 0 } inv ? $"f{inv[0].Form?.Number ?? 0}@{inv[0].CallerContentIndex}:{inv[0].DoOffset}" : null,
                    // the mirroring plus the turn of the linear part, in page space
                    Orientation: Orientation(m.A, -m.B, m.C, -m.D));
            }))();
}
