using VelvaZa.Core.Model;

namespace VelvaZa.Core.Analysis;

/// <summary>Groups the placed images of a page into layouts and finds the layouts that repeat one another.</summary>
public sealed class LayoutAnalysis
{
    /// <summary>The number of layouts on the page.</summary>
    public int Count { get; init; } = 1;
    /// <summary>The number of layouts in the largest set of identical ones.</summary>
    public int Identical { get; init; } = 1;
    /// <summary>The keys of that set, top to bottom and then left to right; empty when no layout repeats.</summary>
    public IReadOnlyList<string> IdenticalLayouts { get; init; } = Array.Empty<string>();
    /// <summary>Per image, in the original's order: the key of its layout, or <c>null</c> for an image that is not placed.</summary>
    public required IReadOnlyList<string> LayoutOf { get; init; }
    /// <summary>
    /// Identical starts at 1, so this is true only when some layout shape occurs at least twice.
    /// </summary>
    public bool HasIdentical => Identical > 1;

    /// <summary>Everything but the images of the identical layouts after the first — the first is kept, the later ones are dropped. Images without a layout stay.</summary>
    public List<ImageInfo> OneLayout(IReadOnlyList<ImageInfo> images)
    {
        if (!HasIdentical) return [.. images];
        _ = IdenticalLayouts[0];
        // The first key is the topmost, then leftmost, of the set, and it is the one kept.
        var drop = IdenticalLayouts.Skip(1).ToHashSet(StringComparer.Ordinal);
        // LayoutOf is read by position, so images must be the same list, in the same order, that
        // Detect saw.
        return images.Where((_, i) => LayoutOf[i] is not { } key || !drop.Contains(key)).ToList();
    }

    public static LayoutAnalysis Detect(IReadOnlyList<ImageInfo> images, ImageReviewSettings? settings = null)
    {
        settings ??= ImageReviewSettings.Default;
        int n = images.Count;
        var of = new string[n];
        // Images with no raw box or an empty visible box are left out and keep a null layout.
        var placed = Enumerable.Range(0, n).Where(i => images[i].RawBox is not null && images[i].VisibleBox is { IsEmpty: false }).ToList();

        // With two or more distinct object keys, each key is its own layout. Placed images without
        // a key share "page".
        if (placed.Select(i => images[i].LayoutKey).Where(k => k is not null).Distinct(StringComparer.Ordinal).Count() >= 2)
            foreach (var i in placed)
                of[i] = images[i].LayoutKey ?? "page";
        else
        {
            // the largest group of large images that share a key; every placed image goes to the nearest of them
            var j = placed.Where(i => images[i] is { PageWidthPt: { } pw, PageHeightPt: { } ph } && !settings.IsSmall(images[i].VisibleBox!.Value, pw, ph)).ToList()
                .GroupBy(i => ImageGroups.Key(images[i])).Where(g => g.Count() >= 2).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Sum(i => images[i].VisibleBox!.Value.Area))
                .FirstOrDefault()?.ToList();
            // With no group of two or more large images, there is one layout and every LayoutOf
            // entry stays null.
            if (j is null) return new LayoutAnalysis { LayoutOf = of };
            foreach (var i in placed)
            {
                var v = images[i].VisibleBox!.Value;
                // An anchor containing the centre wins over any nearer one. Ties go to the anchor
                // earlier in j.
                var bestj = j.OrderBy(a => Contains(images[a].VisibleBox!.Value, v.CenterX, v.CenterY) ? 0 : 1)
                             .ThenBy(a => Dist(images[a].VisibleBox!.Value, v.CenterX, v.CenterY)).First();
                of[i] = "a" + bestj;
            }
        }

        var runs = placed.GroupBy(i => of[i], StringComparer.Ordinal).ToList();
        // Count never drops below 1, even with no placed image.
        if (runs.Count < 2) return new LayoutAnalysis { LayoutOf = of, Count = Math.Max(1, runs.Count) };

        // ── layouts with the same images, turns and relative positions are identical; the largest such set wins
        string Shape(IEnumerable<int> members)
        {
            var list = members.ToList();
            // Offsets are taken from the layout's own corner, so the same arrangement elsewhere on
            // the page gives the same shape.
            var ox = list.Min(i => images[i].RawBox!.Value.X0);
            var oy = list.Min(i => images[i].RawBox!.Value.Y0);
            return string.Join(";", list.Select(i =>
            {
                var r = images[i].RawBox!.Value;
                // Offsets are rounded to whole points: 11.6 and 12.4 both give 12. Sorting makes
                // member order irrelevant.
                return $"{ImageGroups.Key(images[i])}|{images[i].Orientation}|{Math.Round(r.X0 - ox)}|{Math.Round(r.Y0 - oy)}";
            }).Order(StringComparer.Ordinal));
        }

        var chains = runs.GroupBy(l => Shape(l), StringComparer.Ordinal)
                     .Select(c => c.OrderBy(l => l.Min(i => images[i].RawBox!.Value.Y0))
                                    .ThenBy(l => l.Min(i => images[i].RawBox!.Value.X0)).Select(l => l.Key).ToList())
                     .OrderByDescending(c => c.Count).ToList()[0];
        // A set with a single layout leaves IdenticalLayouts empty.
        return new LayoutAnalysis { LayoutOf = of, Count = runs.Count, Identical = chains.Count, IdenticalLayouts = chains.Count > 1 ? chains : new List<string>() };
    }

    private static bool Contains(PlacementBox b, double x, double y) =>
        x >= b.X0 && x <= b.X1 && y >= b.Y0 && y <= b.Y1;

    /// <summary>
    /// Squared distance, 0 inside the box. For the box 0..10 and the point (13, 14): 3² + 4² = 25.
    /// </summary>
    private static double Dist(PlacementBox b, double x, double y)
    {
        var dx = Math.Max(0, Math.Max(b.X0 - x, x - b.X1));
        var dy = Math.Max(0, Math.Max(b.Y0 - y, y - b.Y1));
        return dx * dx + dy * dy;
    }
}
