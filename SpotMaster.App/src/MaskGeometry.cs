/*
 * Turns a page's mask description into Clipper2 integer polygons and into stroke edits on that
 * mask. BuildMask combines included objects, exclusions, photo layers, manual masks and shared
 * strokes into one coverage. Build grows or shrinks that coverage into feathered bands clipped to
 * the page, and can split them by white percentage. The photo-layer helpers build one layer's
 * current coverage, compare it with a desired shape and return a new PageMask through AddStroke.
 * Coordinates are canvas points scaled by UnitsPerPoint; CanvasRings converts results back.
 */
using Clipper2Lib;
using System.IO;

namespace SpotMaster.App;

internal static class MaskGeometry
{
    /// <summary>
    /// Integer units per canvas point, so 1.5 pt becomes 15000 units; every Clipper offset and area
    /// in this class is in these units.
    /// </summary>
    internal const double UnitsPerPoint = 10000.0;
    /// <summary>
    /// About 2.8346 points per millimetre, so 1 mm is about 28346 units once multiplied by
    /// UnitsPerPoint.
    /// </summary>
    private const double PointsPerMillimeter = 72.0 / 25.4;
    /// <summary>
    /// Cap used by BuildMask, both on the running total of input vertices and on the vertex count
    /// of each intermediate result.
    /// </summary>
    internal const int VertexLimit = 200_000;
    /// <summary>
    /// Cap on the vertices summed over all bands made by one Build call, in the feather loop and
    /// again in the white-tier loop.
    /// </summary>
    private const int FeatherVertexLimit = 600_000;
    /// <summary>
    /// Number of bands made when feathering is on; with zero feather Build makes a single band.
    /// </summary>
    private const int FeatherSteps = 32;
    internal const double MaxCleanupMm = 5.0;
    /// <summary>
    /// Returns bands of rings and tints, or an empty list when the mask covers nothing. Without
    /// custom white they come outermost and faintest first; with custom white they are sorted by
    /// tint. Errors are raised as InvalidDataException.
    /// </summary>
    internal static List<MaskBand> Build(
        PageData page,
        PageMask mask,
        bool strict,
        CancellationToken ct = default)
    {
        if (!mask.Edge.IsValid) throw new InvalidDataException("Проверьте значения края маски.");
        Paths64 foreground = BuildMask(page, mask, strict, ct);
        if (foreground.Count == 0) return new List<MaskBand>();

        // paper and clip are the same list, which holds the page rectangle used to trim every
        // band.
        Paths64 paper = []; Paths64 clip = paper;
        clip.Add([Point(0, 0), Point(page.WidthPt, 0), Point(page.WidthPt, page.HeightPt), Point(0, page.HeightPt)]);
        double offset = mask.Edge.OffsetMm * PointsPerMillimeter * UnitsPerPoint;
        double feather = mask.Edge.FeatherMm * PointsPerMillimeter * UnitsPerPoint;
        // An exact zero feather gives one step, so the loop below produces one band at the plain
        // offset with tint 1.
        int steps = feather == 0 ? 1 : FeatherSteps;
        var levels = new List<MaskBand>(steps);
        int vertices = 0;
        for (int i = 1; i <= steps; i++)
        {
            ct.ThrowIfCancellationRequested();
            // Spreads the steps evenly across the feather width, outermost first. With offset 0,
            // feather F and 32 steps, step 1 sits at +0.484375·F and step 32 at −0.484375·F.
            double distance = offset + feather * (0.5 - (i - 0.5) / steps);
            // Offsets under half a unit reuse the foreground as is, which avoids an InflatePaths
            // call that could not change the integer result.
            Paths64 boundary = Math.Abs(distance) < 0.5 ? foreground :
                Clipper.InflatePaths(foreground, distance, JoinType.Round, EndType.Polygon, 2, 4);
            Paths64 ring = Clipper.Intersect(boundary, clip, FillRule.NonZero);
            // Later steps only shrink further, so once a band is empty the rest would be empty
            // too.
            if (ring.Count == 0) break;

            vertices += ring.Sum(path => path.Count);
            if (vertices > FeatherVertexLimit)
                throw new InvalidDataException(
                    "Край слишком сложный. Уменьшите растушёвку или упростите маску.");
            // If this band matches the previous one vertex for vertex, the previous one is
            // dropped. The kept copy has the higher tint; its vertices were already counted.
            if (levels.Count > 0)
            {
                if (SameRings(levels[^1].Rings, ring)) levels.RemoveAt(levels.Count - 1);
            }
            levels.Add(new MaskBand(ring, (double)i / steps));
        }
        // When every item shares the default white, the feathered levels are the final result.
        if (!mask.HasCustomWhite || levels.Count == 0) return levels;

        // Ids covers included objects, photo layers and manual masks, plus a "shared-strokes" key
        // for the page-wide strokes. Excluded objects take no part.
        IEnumerable<string> Ids = mask.Included.Concat(mask.Photos.Select(photo => photo.Id))
            .Concat(mask.ManualMasks.Select(manual => manual.Id));
        if (mask.Strokes.Length > 0) Ids = Ids.Append("shared-strokes");
        // Distinct white percentages in ascending order; each becomes one tier.
        int[] percentages = Ids.Select(mask.WhitePercentFor).Distinct().Order().ToArray();
        var bands = new List<MaskBand>();
        vertices = 0;
        for (int tier = 0; tier < percentages.Length; tier++)
        {
            ct.ThrowIfCancellationRequested();
            int percentage = percentages[tier];
            Paths64? allowed = null;
            // Tier 0 keeps every level whole. Each higher tier limits the levels to coverage from
            // items at or above that tier's percentage.
            if (tier > 0)
            {
                allowed = BuildMask(page, mask, strict, ct, percentage);
                // Same distance as the outermost feather step (i = 1), so the widened area reaches
                // as far as the outermost band.
                double halfRingOffset = offset + feather * (0.5 - 0.5 / steps);
                // When the feather reaches outward, the part of the grown tier shape lying outside
                // the foreground is added. Without it the tier would lose the outer rim of the
                // feather.
                if (halfRingOffset > 0.5 && allowed.Count > 0)
                {
                    Paths64 outside = Clipper.Difference(
                        Clipper.InflatePaths(allowed, halfRingOffset, JoinType.Round, EndType.Polygon, 2, 4),
                        foreground, FillRule.NonZero);
                    allowed = Clipper.Union(new Paths64([.. allowed, .. outside]), FillRule.NonZero);
                }
            }
            foreach (MaskBand level in levels)
            {
                ct.ThrowIfCancellationRequested();
                Paths64 ring = allowed is null ? level.Rings :
                    Clipper.Intersect(allowed, level.Rings, FillRule.NonZero);
                if (ring.Count == 0) continue;
                vertices += ring.Sum(ring => ring.Count);
                if (vertices > FeatherVertexLimit)
                    throw new InvalidDataException(
                        "Пластина слишком сложная. Уменьшите растушёвку или число уровней белого.");
                // Scales the level's tint by the tier's percentage; a 0.5 level in a 40 % tier
                // becomes 0.2.
                bands.Add(new MaskBand(ring, level.Tint * percentage / 100.0));
            }
        }
        // Overlapping bands from different tiers come out in ascending tint order.
        return [.. bands.OrderBy(band => band.Tint)];
    }

    /// <summary>
    /// Compares ring by ring and vertex by vertex in order, so the same shape with a different
    /// start vertex counts as different.
    /// </summary>
    private static bool SameRings(Paths64 first, Paths64 second)
        => first.Count == second.Count && first.Zip(second).All(pair => pair.First.SequenceEqual(pair.Second));

    /// <summary>
    /// Scales canvas points into integer units, e.g. (1.5, 2) becomes (15000, 20000).
    /// </summary>
    internal static Clipper2Lib.Point64 Point(double x, double y)
        => new(x * UnitsPerPoint, y * UnitsPerPoint);

    /// <summary>
    /// Uses even-odd parity over all rings: each ring that contains the point flips the result. A
    /// point lying on any ring's edge counts as covered at once. Empty rings give false.
    /// </summary>
    internal static bool Covers(Paths64 rings, CanvasPoint point)
    {
        Clipper2Lib.Point64 p = Point(point.X, point.Y);
        bool inside = false;
        foreach (Path64 ring in rings)
        {
            PointInPolygonResult state = Clipper.PointInPolygon(p, ring);
            if (state == PointInPolygonResult.IsOn) return true;
            if (state == PointInPolygonResult.IsInside) inside = !inside;
        }
        return inside;
    }

    /// <summary>
    /// Even-odd union, so an area inside two overlapping input rings ends up as a hole; the output
    /// is in normalized form for the other operations.
    /// </summary>
    internal static Paths64 Coverage(CanvasPoint[][] rings)
        => Clipper.Union(new Paths64(rings.Select(
            ring => new Path64(ring.Select(p => Point(p.X, p.Y))))), FillRule.EvenOdd);

    /// <summary>
    /// Intersection over union of the two coverages. Areas 100 and 100 with overlap 80 give 80 /
    /// 120 ≈ 0.67. Zero overlap is always false, even with a threshold of 0.
    /// </summary>
    internal static bool ContoursAgree(CanvasPoint[][] first, CanvasPoint[][] second, double threshold)
    {
        Paths64 a = Coverage(first), b = Coverage(second);
        double intersection = Clipper.Area(Clipper.Intersect(a, b, FillRule.NonZero));
        return intersection > 0 &&
            intersection >= threshold * (Clipper.Area(a) + Clipper.Area(b) - intersection);
    }

    /// <summary>
    /// Trims the predicted region to the photo box and, when an image is given, to its placed quad.
    /// It then removes areas protected by this layer's earlier opposite edits. With a correction
    /// point it keeps only the piece under that point, then delegates to CreateRegionEdit.
    /// </summary>
    internal static MaskStroke CreatePhotoRegionEdit(
        PageData page,
        PageMask mask,
        string id,
        PhotoBox box,
        CanvasPoint[][] predicted,
        bool erase,
        CancellationToken ct,
        SpotImage? image = null,
        CanvasPoint? correctionPoint = null)
    {
        Paths64 requested = IntersectPhotoBox(predicted, box);
        if (image is not null)
        {
            Path64 imageQuad = new(image.Quad.Select(p => Point(p[0], p[1])));
            requested = Clipper.Intersect(requested, [imageQuad], FillRule.NonZero);
        }
        // The correction point is passed so that opposite edits under it are not protected there,
        // letting this edit act at the clicked spot.
        Paths64 protectedElsewhere = ProtectPhotoEdits([.. mask.StrokesFor(id)], erase, ct,
            correctionPoint is { } point ? [point] : []);
        requested = Clipper.Difference(requested, protectedElsewhere, FillRule.NonZero);
        if (correctionPoint is { } corrected)
            requested = ComponentCovering(requested, corrected);
        return CreateRegionEdit(page, mask, id, requested, erase, ct);
    }

    /// <summary>
    /// Clips rings to the box and returns them as canvas rings. It throws when nothing remains or
    /// when the result has more than 100000 vertices.
    /// </summary>
    internal static CanvasPoint[][] LimitToPhotoBox(CanvasPoint[][] rings, PhotoBox box)
    {
        Paths64 result = IntersectPhotoBox(rings, box);
        if (result.Count == 0)
            throw new InvalidDataException(
                "Внутри рамки модель не нашла предмет. Попробуйте обвести его заново.");
        if (result.Sum(ring => ring.Count) > 100_000)
            throw new InvalidDataException("Слишком сложная граница предмета.");
        return CanvasRings(result);
    }

    /// <summary>
    /// Merges a proposed outline into the current layer within the frame. Erasing removes every
    /// part of the frame the proposal leaves out. Adding keeps only the new piece containing point;
    /// if the point is in none, the current outline comes back unchanged.
    /// </summary>
    internal static CanvasPoint[][] ApplyFramedDirection(
        PhotoMask current, PhotoMask proposed, PhotoBox frame, CanvasPoint point, bool erase)
    {
        Paths64 old = Coverage(current.Rings);
        Paths64 next = IntersectPhotoBox(proposed.Rings, frame);
        if (erase)
        {
            Paths64 outside = Clipper.Difference(PhotoBoxRings(frame), next, FillRule.NonZero);
            return CanvasRings(Clipper.Difference(old, outside, FillRule.NonZero));
        }
        Paths64 added = ComponentCovering(Clipper.Difference(next, old, FillRule.NonZero), point);
        return CanvasRings(Clipper.Union(new Paths64([.. old, .. added]), FillRule.NonZero));
    }

    private static Paths64 IntersectPhotoBox(CanvasPoint[][] rings, PhotoBox box)
        => Clipper.Intersect(Coverage(rings), PhotoBoxRings(box), FillRule.NonZero);
    /// <summary>
    /// Axis-aligned rectangle from the box corners, built from TopLeft and BottomRight only.
    /// </summary>
    private static Paths64 PhotoBoxRings(PhotoBox box)
        => new()
        {
            new Path64
            {
                Point(box.TopLeft.X, box.TopLeft.Y),
                Point(box.BottomRight.X, box.TopLeft.Y),
                Point(box.BottomRight.X, box.BottomRight.Y),
                Point(box.TopLeft.X, box.BottomRight.Y),
            },
        };

    /// <summary>
    /// Makes the layer inside the frame match the given rings by adding one erase stroke and one
    /// add stroke on that layer. Coverage outside the frame stays as it is. Empty desired coverage
    /// leaves the mask unchanged.
    /// </summary>
    internal static PageMask ReplaceInsidePhotoBox(
        PageData page, PageMask mask, string id, PhotoBox box,
        CanvasPoint[][] rings, CancellationToken ct)
    {
        Paths64 frame = PhotoBoxRings(box);
        Paths64 desired = Clipper.Intersect(Coverage(rings), frame, FillRule.NonZero);
        if (desired.Count == 0) return mask;

        Paths64 current = Clipper.Intersect(
            BuildMask(page, mask.PreviewObject(id), false, ct), frame, FillRule.NonZero);
        // erase and add are the two sides of the difference and do not overlap, so neither stroke
        // undoes the other.
        Paths64 erase = Clipper.Difference(current, desired, FillRule.NonZero);
        Paths64 add = Clipper.Difference(desired, current, FillRule.NonZero);

        PageMask edited = mask;
        if (erase.Count > 0) edited = edited.AddStroke(CreateAreaEdit(erase, true), id);
        if (add.Count > 0) edited = edited.AddStroke(CreateAreaEdit(add, false), id);
        return edited;
    }

    /// <summary>
    /// Like ReplaceInsidePhotoBox, but only the differing pieces touched by a seed point are
    /// applied. Foreground points pick pieces to add and background points pick pieces to erase.
    /// </summary>
    internal static PageMask ApplyPhotoPatch(
        PageData page, PageMask mask, string id, PhotoBox box,
        CanvasPoint[][] proposed, CanvasPoint[] foreground, CanvasPoint[] background,
        CancellationToken ct)
    {
        var current = Clipper.Intersect(
            BuildMask(page, mask.PreviewObject(id), false, ct), PhotoBoxRings(box), FillRule.NonZero);
        var desired = IntersectPhotoBox(proposed, box);
        MaskStroke[] edits = [.. mask.StrokesFor(id)];
        // Removes areas protected by earlier edits from the differences, splits the rest into
        // components and keeps those containing a point. The HashSet counts a component once when
        // several points land in it.
        Paths64 Anchored(Paths64 differences, CanvasPoint[] points, bool erase)
        {
            if (points.Length == 0 || differences.Count == 0) return new Paths64();
            Paths64 protectedElsewhere = ProtectPhotoEdits(edits, erase, ct, points);
            var tree = ComponentTree(Clipper.Difference(
                differences, protectedElsewhere, FillRule.NonZero));
            HashSet<PolyPath64> selected = [];
            foreach (CanvasPoint point in points)
                if (ComponentAt(tree, point) is { } component) selected.Add(component);
            return new Paths64(selected.SelectMany(ComponentRings));
        }
        Paths64 add = Anchored(Clipper.Difference(desired, current, FillRule.NonZero), foreground, false);
        Paths64 erase = Anchored(Clipper.Difference(current, desired, FillRule.NonZero), background, true);
        PageMask edited = mask;
        if (erase.Count > 0) edited = edited.AddStroke(CreateAreaEdit(erase, true), id);
        if (add.Count > 0) edited = edited.AddStroke(CreateAreaEdit(add, false), id);
        return edited;
    }

    /// <summary>
    /// Removes islands and fills holes whose bounding box is at most sizeMm in both width and
    /// height. The largest top-level piece is always kept. With 1 mm, maxSize is about 28346 units,
    /// so a 0.8 × 0.5 mm speck goes.
    /// </summary>
    internal static PageMask CleanPhotoLayer(
        PageData page, PageMask mask, string id, double sizeMm, CancellationToken ct)
    {
        if (mask.PhotoFor(id) is null) return mask;
        // Accepts only finite sizes from 0.1 to MaxCleanupMm; NaN and infinities are rejected by
        // IsFinite.
        if (!double.IsFinite(sizeMm) || sizeMm is < 0.1 or > MaxCleanupMm)
            throw new InvalidDataException("Укажите размер дефекта от 0,1 до 5 мм.");
        Paths64 coverage = BuildMask(page, mask.PreviewObject(id), false, ct);
        PolyTree64 tree = ComponentTree(coverage);
        if (tree.Count == 0) return mask;
        double maxSize = sizeMm * PointsPerMillimeter * UnitsPerPoint;
        PolyPath64 biggest = Enumerable.Range(0, tree.Count)
            .Select(i => tree[i]).MaxBy(node => Math.Abs(Clipper.Area(node.Polygon)))!;
        Paths64 cleaned = [];
        // Walks outlines and holes alike. A node that is dropped takes its whole subtree with it,
        // so an island inside a filled hole disappears with the hole.
        void Keep(PolyPath64 parent)
        {
            for (int i = 0; i < parent.Count; i++)
            {
                ct.ThrowIfCancellationRequested();
                PolyPath64 node = parent[i];
                Path64 outer = node.Polygon!;
                Paths64 outerPath = [outer];
                Rect64 bounds = Clipper.GetBounds(outerPath);
                if (ReferenceEquals(node, biggest) ||
                    bounds.right - bounds.left > maxSize || bounds.bottom - bounds.top > maxSize)
                { cleaned.Add(outer); Keep(node); }
            }
        }
        Keep(tree);
        Paths64 remove = Clipper.Difference(coverage, cleaned, FillRule.NonZero);
        Paths64 add = Clipper.Difference(cleaned, coverage, FillRule.NonZero);
        PageMask edited = mask;
        if (remove.Count > 0) edited = edited.AddStroke(CreateAreaEdit(remove, true), id);
        if (add.Count > 0) edited = edited.AddStroke(CreateAreaEdit(add, false), id);
        // The rebuilt mask is discarded; the call only lets BuildMask's limits and checks throw
        // before the edited mask is returned.
        if (!ReferenceEquals(edited, mask))
            BuildMask(page, edited.PreviewObject(id), false, ct);
        return edited;
    }

    /// <summary>
    /// Erases everything in the layer except the component and its direct holes; islands inside
    /// those holes are erased too. The Build call serves only to raise any error from the edited
    /// mask.
    /// </summary>
    internal static PageMask KeepComponent(
        PageData page, PageMask mask, string id, PolyPath64 component, CancellationToken ct)
    {
        Paths64 remove = Clipper.Difference(
            BuildMask(page, mask.PreviewObject(id), false, ct),
            ComponentRings(component), FillRule.NonZero);
        if (remove.Count == 0) return mask;
        PageMask edited = mask.AddStroke(CreateAreaEdit(remove, true), id);
        Build(page, edited.PreviewObject(id), false, ct);
        return edited;
    }

    internal static MaskStroke CreateObjectRegionEdit(
        PageData page, PageMask mask, string id, SpotObject shape, bool erase)
        => CreateRegionEdit(
            page, mask, id, Coverage(shape.CanvasRings()), erase, CancellationToken.None);

    internal static MaskStroke? CreateRegionEdit(
        PageData page,
        PageMask mask,
        string id,
        CanvasPoint[][] rings,
        bool erase,
        CancellationToken ct)
        => CreateRegionEdit(page, mask, id, Coverage(rings), erase, ct);

    /// <summary>
    /// For erase, the change is the requested part that is covered now; for add, it is the part not
    /// covered yet. Returns null when nothing would change. storeDelta chooses whether the stroke
    /// stores only that change or the whole request.
    /// </summary>
    internal static MaskStroke? CreateRegionEdit(
        PageData page,
        PageMask mask,
        string id,
        Paths64 requested,
        bool erase,
        CancellationToken ct,
        bool storeDelta = false)
    {
        if (requested.Count == 0) return null;
        Paths64 current = BuildMask(
            page, mask.PreviewObject(id), strict: false, ct);
        Paths64 change = erase
            ? Clipper.Intersect(requested, current, FillRule.NonZero)
            : Clipper.Difference(requested, current, FillRule.NonZero);
        return change.Count == 0 ? null : CreateAreaEdit(storeDelta ? change : requested, erase);
    }

    internal static Paths64 ProtectPhotoEdits(MaskStroke[] edits, CanvasPoint point, bool erase,
        CancellationToken ct)
        => ProtectPhotoEdits(edits, erase, ct, [point]);

    /// <summary>
    /// Walks the edits in order and returns the area that opposite edits have already set. A later
    /// edit of the same kind releases its area from protection. At each given point an opposite
    /// edit loses the brush disc there, or for area edits the whole piece containing the point.
    /// </summary>
    internal static Paths64 ProtectPhotoEdits(MaskStroke[] edits, bool erase, CancellationToken ct,
        ReadOnlySpan<CanvasPoint> points = default)
    {
        Paths64 protection = [];
        foreach (MaskStroke edit in edits)
        {
            ct.ThrowIfCancellationRequested();
            Paths64 coverage = StrokeCoverage(edit);
            if (edit.Erase == erase) protection = Clipper.Difference(protection, coverage, FillRule.NonZero);
            else
            {
                foreach (CanvasPoint point in points)
                {
                    // Only points that edit.Contains reports as inside it reduce that edit's
                    // protection.
                    if (!edit.Contains(point, 0))
                        continue;
                    Paths64 footprint = edit.Area is null
                        ? BrushFootprint(point, edit.Diameter)
                        : ComponentCovering(coverage, point);
                    coverage = Clipper.Difference(coverage, footprint, FillRule.NonZero);
                }
                protection = Clipper.Union(new Paths64([.. protection, .. coverage]), FillRule.NonZero);
            }
        }
        return protection;
    }

    /// <summary>
    /// Rebuilds the layer with its edge reset to default and returns the component tree of the
    /// first band, or an empty tree when there is no band.
    /// </summary>
    internal static PolyTree64 LayerComponents(PageData page, PageMask mask, string id)
    {
        var bands = Build(page, mask.PreviewObject(id) with { Edge = default }, strict: false);
        return ComponentTree(bands.Count == 0 ? [] : bands[0].Rings);
    }

    internal static Paths64 ComponentCovering(CanvasPoint[][] coverage, CanvasPoint point)
        => ComponentCovering(Coverage(coverage), point);
    /// <summary>
    /// Rings of the component containing the point, or an empty list when the point lies in no
    /// component or inside a hole.
    /// </summary>
    internal static Paths64 ComponentCovering(Paths64 coverage, CanvasPoint point)
        => ComponentAt(ComponentTree(coverage), point) is { } component ? ComponentRings(component) : new();
    /// <summary>
    /// Union into a PolyTree so that outlines, holes and islands nest as parent and child. Empty
    /// input returns an empty tree without running Clipper.
    /// </summary>
    internal static PolyTree64 ComponentTree(Paths64 coverage)
    {
        PolyTree64 tree = new();
        if (coverage.Count == 0) return tree;
        Clipper64 clipper = new();
        clipper.AddSubject(coverage);
        if (!clipper.Execute(ClipType.Union, FillRule.NonZero, tree))
            throw new InvalidDataException("Не удалось собрать контуры маски.");
        return tree;
    }
    /// <summary>
    /// Finds the deepest node containing the point; if that node is a hole the point is not covered
    /// and null is returned.
    /// </summary>
    internal static PolyPath64? ComponentAt(PolyTree64 tree, CanvasPoint point)
    {
        Point64 seed = Point(point.X, point.Y);
        PolyPath64? component = Containing(tree, ref seed);
        return component is null || component.IsHole ? null : component;
    }
    /// <summary>
    /// Outline plus its direct children, which are its holes; islands nested inside those holes are
    /// not included.
    /// </summary>
    internal static Paths64 ComponentRings(PolyPath64 component)
    {
        Paths64 rings = [component.Polygon!];
        for (int i = 0; i < component.Count; i++) rings.Add(component[i].Polygon!);
        return rings;
    }

    /// <summary>
    /// Folds the source photo layers into the target as one add stroke and removes the source
    /// layers. The mask comes back unchanged unless every source exists, shares the target's image
    /// and print state, and the target is not itself a source.
    /// </summary>
    internal static PageMask MergePhotoLayers(
        PageData page,
        PageMask mask,
        string target,
        IReadOnlySet<string> sources,
        CancellationToken ct)
    {
        if (sources.Count == 0 || sources.Contains(target) || mask.PhotoFor(target) is not { } targetLayer) return mask;
        PhotoMask[] selected = [.. mask.Photos.Where(layer => sources.Contains(layer.Id))];
        if (selected.Length != sources.Count || selected.Any(layer => layer.ImageId != targetLayer.ImageId ||
            mask.IsInPrint(layer.Id) != mask.IsInPrint(target))) return mask;

        // A mask holding only the sources and their per-layer strokes, so the strict build below
        // yields exactly what they cover.
        PageMask isolated = new([], [], [])
        {
            Photos = selected,
            ObjectStrokes = mask.ObjectStrokes.Where(edit => sources.Contains(edit.Key))
                .ToDictionary(edit => edit.Key, edit => edit.Value, StringComparer.Ordinal),
        };
        Paths64 before = BuildMask(page, isolated, strict: true, ct);
        PageMask merged = mask.WithPhotos([.. mask.Photos.Where(layer => !sources.Contains(layer.Id))]);
        if (before.Count > 0) merged = merged.AddStroke(CreateAreaEdit(before, erase: false), target);
        // The result is discarded; this only lets BuildMask throw on the merged mask.
        BuildMask(page, merged, false, ct);
        return merged;
    }

    /// <summary>
    /// Rejects contours with more than 100000 vertices, then stores them as canvas-point rings.
    /// </summary>
    internal static MaskStroke CreateAreaEdit(Paths64 contours, bool erase)
    {
        if (contours.Sum(ring => ring.Count) > 100_000)
            throw new InvalidDataException("Слишком сложная граница области.");
        return MaskStroke.FromArea(CanvasRings(contours), erase);
    }

    internal static CanvasPoint[][] CanvasRings(Paths64 contours)
        => contours.Select(ring => ring.Select(p =>
            new CanvasPoint(p.X / UnitsPerPoint, p.Y / UnitsPerPoint)).ToArray()).ToArray();

    /// <summary>
    /// Builds a mask's coverage in this order: included objects with their strokes, excluded
    /// objects, photo layers with their strokes, then union(include) minus union(exclude). Manual
    /// masks are added after that subtraction, so exclusions do not cut them, and shared strokes
    /// come last. Items whose white percentage is below minimumWhite are skipped. Shared add
    /// strokes are skipped then too, while shared erase strokes still apply.
    /// </summary>
    private static Paths64 BuildMask(
        PageData page,
        PageMask mask,
        bool strict,
        CancellationToken ct,
        int minimumWhite = 0)
    {
        Paths64 include = [];
        Paths64 exclude = [];
        // ToDictionary throws if two page objects share an id.
        var objects = page.Objects.ToDictionary(shape => shape.Id, StringComparer.Ordinal);
        int vertices = 0;

        // Applies strokes in sequence, so a later erase removes what an earlier add drew, and the
        // other way round.
        Paths64 ApplyStrokes(Paths64 current, IEnumerable<MaskStroke> strokes)
        {
            foreach (MaskStroke stroke in strokes)
            {
                ct.ThrowIfCancellationRequested();
                // In strict mode a stroke tied to a page object needs that object to exist and its
                // appearance to be complete.
                if (strict && stroke.PdfObjectId is { } objectId)
                {
                    if (!objects.TryGetValue(objectId, out SpotObject? source))
                        throw new InvalidDataException("В маске есть объект, которого нет на странице.");
                    if (!source.AppearanceComplete)
                        throw new InvalidDataException(
                            "Внешний вид объекта PDF определён частично. Уберите объект из маски или выделите область по цвету.");
                }
                // Counts input points (brush centre points or area ring points) against the
                // running limit, not the size of the inflated shape.
                vertices += stroke.Area is null ? stroke.Points.Length : stroke.Area.Sum(ring => ring.Length);
                if (vertices > VertexLimit)
                    throw new InvalidDataException("Маска содержит слишком много деталей.");
                Paths64 area = StrokeCoverage(stroke);
                current = stroke.Erase
                    ? Clipper.Difference(current, area, FillRule.NonZero)
                    : Clipper.Union(current, area, FillRule.NonZero);
                if (current.Sum(ring => ring.Count) > VertexLimit)
                    throw new InvalidDataException("Маска содержит слишком много деталей.");
            }
            if (current.Sum(ring => ring.Count) > VertexLimit)
                throw new InvalidDataException("Маска содержит слишком много деталей.");
            return current;
        }

        // Non-strict builds skip ids missing from the page. Rings with fewer than 3 points are
        // dropped before the even-odd union.
        void Merge(IEnumerable<string> ids, Paths64 result, bool applyEdits)
        {
            foreach (string id in ids)
            {
                ct.ThrowIfCancellationRequested();
                if (!objects.TryGetValue(id, out SpotObject? shape))
                {
                    if (strict) throw new InvalidDataException("В маске есть объект, которого нет на странице.");
                    continue;
                }
                if (strict && !shape.AppearanceComplete)
                    throw new InvalidDataException(
                        "В маске есть объект с неподтверждённым контуром.");
                vertices += shape.Rings.Sum(ring => ring.Length);
                if (vertices > VertexLimit)
                    throw new InvalidDataException("Маска содержит слишком много деталей.");
                Paths64 current = Clipper.Union(
                    new Paths64(shape.Rings.Where(r => r.Length >= 3).Select(r =>
                        new Path64(r.Select(p => Point(p[0], p[1]))))), FillRule.EvenOdd);
                result.AddRange(applyEdits ? ApplyStrokes(current, mask.StrokesFor(id)) : current);
            }
        }

        Merge(mask.Included.Where(id => mask.WhitePercentFor(id) >= minimumWhite), include, true);
        // Excluded objects are merged without their strokes.
        Merge(mask.Excluded, exclude, false);

        foreach (PhotoMask photo in mask.Photos)
        {
            if (mask.WhitePercentFor(photo.Id) < minimumWhite) continue;
            ct.ThrowIfCancellationRequested();
            if (strict && !page.SupportsPhotoMask(photo.ImageId))
                throw new InvalidDataException(
                    "Сохранённая маска относится к недоступному размещению фото.");
            vertices += photo.Rings.Sum(ring => ring.Length);
            if (vertices > VertexLimit)
                throw new InvalidDataException("Маска содержит слишком много деталей.");
            include.AddRange(ApplyStrokes(Coverage(photo.Rings),
                mask.StrokesFor(photo.Id)));
        }

        Paths64 coverage = Clipper.Difference(
            Clipper.Union(include, FillRule.NonZero),
            Clipper.Union(exclude, FillRule.NonZero), FillRule.NonZero);
        // The count before manual masks are added tells whether another union is needed to merge
        // their pieces.
        int manualBase = coverage.Count;
        foreach (ManualMask manual in mask.ManualMasks)
        {
            if (mask.WhitePercentFor(manual.Id) < minimumWhite) continue;
            coverage.AddRange(ApplyStrokes(new Paths64(), mask.StrokesFor(manual.Id)));
        }
        if (coverage.Count != manualBase) coverage = Clipper.Union(coverage, FillRule.NonZero);
        IEnumerable<MaskStroke> globalStrokes = mask.WhitePercentFor("shared-strokes") < minimumWhite
            ? mask.Strokes.Where(stroke => stroke.Erase) : mask.Strokes;
        return ApplyStrokes(coverage, globalStrokes);
    }

    /// <summary>
    /// Area strokes are used as their rings. Brush strokes are the centre line grown by half the
    /// diameter with round joins and ends; a single distinct point becomes a disc.
    /// </summary>
    private static Paths64 StrokeCoverage(MaskStroke stroke)
    {
        if (stroke.Area is not null) return Coverage(stroke.Area);
        Path64 centre = new(stroke.Points.Select(p => Point(p.X, p.Y)).DistinctConsecutive());
        if (centre.Count == 0) return [];
        if (centre.Count == 1) return BrushFootprint(stroke.Points[0], stroke.Diameter);
        Paths64 paths = new() { centre };
        return Clipper.InflatePaths(
            paths, stroke.Diameter * UnitsPerPoint / 2, JoinType.Round, EndType.Round, 2, 4);
    }
    /// <summary>
    /// Circle of the brush diameter, drawn with 48 steps.
    /// </summary>
    private static Paths64 BrushFootprint(CanvasPoint center, double diameter)
    {
        double radius = diameter * UnitsPerPoint / 2;
        return [Clipper.Ellipse(Point(center.X, center.Y), radius, radius, 48)];
    }

    /// <summary>
    /// Removes only adjacent repeats, so A, A, B, A gives A, B, A.
    /// </summary>
    private static IEnumerable<Point64> DistinctConsecutive(this IEnumerable<Point64> points)
    {
        Point64? last = null;
        foreach (Point64 point in points)
        {
            if (last == point) continue;
            last = point;
            yield return point;
        }
    }

    /// <summary>
    /// Takes the first child at each level whose polygon contains the point or has it on its edge,
    /// then goes down into it; returns the deepest match, or null if no child contains it.
    /// </summary>
    private static PolyPath64? Containing(PolyPath64 parent, ref Point64 seed)
    {
        for (int i = 0; i < parent.Count; i++)
        {
            PolyPath64 child = parent[i];
            if (child.Polygon is not null &&
                Clipper.PointInPolygon(seed, child.Polygon) != PointInPolygonResult.IsOutside)
            {
                return Containing(child, ref seed) ?? child;
            }
        }
        return null;
    }
}
