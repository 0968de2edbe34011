/*
 * Decides which image on a page a canvas point or an id resolves to. An image is segmentable only
 * when its placement is verified, it has at most one clip and it has no mask. If the point lands
 * on an image that is not segmentable, or the page id is asked for, a synthetic target spanning
 * the full page size is returned instead.
 */
namespace SpotMaster.App;

internal sealed record SpotImage(
    string Id, double[][] Quad, double[] Bounds, int Clips, bool HasMask, bool PlacementVerified)
{
    internal bool SupportsSegmentation
        => PlacementVerified && Clips <= 1 && !HasMask;

    internal bool Contains(CanvasPoint point)
    {
        if (point.X < Bounds[0] || point.X > Bounds[2] ||
            point.Y < Bounds[1] || point.Y > Bounds[3])
        {
            return false;
        }
        int sign = 0;
        // The point is inside the convex quad when every edge's cross product has the same sign.
        // For the unit square and (0.5, 0.5), the first edge gives 1*0.5 - 0*0.5 = 0.5. Near-zero
        // crosses mean the point lies on that edge and are skipped.
        for (int i = 0; i < Quad.Length; i++)
        {
            var a = Quad[i];
            var b = Quad[(i + 1) % Quad.Length];
            var cross = (b[0] - a[0]) * (point.Y - a[1])
                - (b[1] - a[1]) * (point.X - a[0]);
            if (Math.Abs(cross) < 1e-8)
            {
                continue;
            }
            var current = Math.Sign(cross);
            if (sign != 0 && current != sign)
            {
                return false;
            }
            sign = current;
        }
        return sign != 0;
    }
}

internal sealed record PageData(
    int PageCount, int PageIndex, string Sha256,
    double WidthPt, double HeightPt,
    SpotObject[] Objects, SpotImage[] Images,
    Dictionary<string, int> Skipped, string[] Issues)
{
    internal const string PageAppearanceId = "page-appearance";

    internal SpotImage? TargetAt(CanvasPoint point)
    {
        // The last matching image in the array wins when images overlap.
        var image = Images.LastOrDefault(image => image.Contains(point));
        return image is null || image.SupportsSegmentation ? image : PageTarget();
    }

    internal SpotImage? TargetFor(string id)
    {
        if (id is not PageAppearanceId)
        {
            return Images.FirstOrDefault(image
                => image.Id == id && image.SupportsSegmentation);
        }
        // The page id resolves only while at least one image cannot be segmented.
        return Images.Any(image => !image.SupportsSegmentation)
            ? PageTarget()
            : null;
    }

    internal bool SupportsPhotoMask(string id)
        => TargetFor(id) is not null;

    private SpotImage PageTarget()
        => new(PageAppearanceId, [
            new double[2], [WidthPt, 0], [WidthPt, HeightPt], [0, HeightPt]
        ], [0, 0, WidthPt, HeightPt], 0, false, true);
}
