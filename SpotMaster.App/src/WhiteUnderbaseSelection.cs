/*
 * Lets a user select whole pieces of traced underbase coverage, either by a point or by a drawn
 * outline, and writes them into a mask layer. The constructor builds the component tree once and
 * caches each filled component with its bounds and area, and At and Inside only read that cache.
 * Their Paths64 results go to Apply, which picks or creates the target layer, adds or erases the
 * region, and returns the new mask with the layer id. CanApply uses the same layer choice as
 * Apply.
 */
using System.Threading;
using Clipper2Lib;
using VelvaZa.PdfCore.Geometry;
using ClipperMath = Clipper2Lib.Clipper;

namespace SpotMaster.App;
internal sealed class WhiteUnderbaseSelection
{
    internal const string LayerName = "Выборочная подложка";
    private readonly PolyTree64 _tree;
    private readonly List<Component> _components = [];

    internal WhiteUnderbaseSelection(CanvasPoint[][] rings)
    {
        _tree = MaskGeometry.ComponentTree(MaskGeometry.Coverage(rings));
        Collect(_tree);
    }

    internal Paths64 At(CanvasPoint point) =>
        MaskGeometry.ComponentAt(_tree, point) is { } component ? MaskGeometry.ComponentRings(component) : [];

    internal Paths64 Inside(IReadOnlyList<CanvasPoint> outline, CancellationToken ct)
    {
        var pickedPath = new Path64(outline.Select(point => MaskGeometry.Point(point.X, point.Y)));
        // The EvenOdd union turns a self-crossing outline into plain polygons; a degenerate
        // outline gives nothing, so no pieces are returned.
        var picked = ClipperMath.Union(new Paths64 { pickedPath }, FillRule.EvenOdd);
        var pieces = new Paths64();
        if (picked.Count == 0) return pieces;
        var bounds = ClipperMath.GetBounds(picked);
        foreach (var component in _components)
        {
            ct.ThrowIfCancellationRequested();
            var rect = component.Bounds;
            // Quick bounding-box reject; boxes that only touch along an edge are skipped too.
            if (rect.left >= bounds.right
                || rect.right <= bounds.left
                || rect.top >= bounds.bottom
                || rect.bottom <= bounds.top) continue;
            // A component counts as picked only when more than half its area lies inside. For area
            // 100, an overlap of 60 takes all its rings and an overlap of 50 takes none.
            var enclosed = Math.Abs(ClipperMath.Area(ClipperMath.Intersect(component.Rings, picked, FillRule.NonZero))) > component.Area / 2;
            if (enclosed) pieces.AddRange(component.Rings);
        }
        return pieces;
    }

    internal static (PageMask Mask, string? LayerId) Apply(PageData page, PageMask before, Paths64 pieces, bool erase, CancellationToken ct,
        Paths64? missedEdgeMaterial = null, bool click = false)
    {
        var editable = TargetLayer(before, click);
        bool targetsMaterial = editable != null && editable == before.MaterialInPrint?.LayerId;
        bool createsTarget = editable == null;
        // An empty selection changes nothing. Nor does a case that needs a new layer when the edit
        // erases or no manual layer may be added; the unchanged mask and the possibly null id are
        // returned.
        if (pieces.Count == 0 || (createsTarget && (erase || !before.CanAddManualMask)))
            return (before, editable);
        var mask = before;
        if (createsTarget)
        {
            mask = mask.AddManualMask(out editable, selectiveUnderbase: true);
            mask = mask.SetLayerOptions(editable, new MaskLayerOptions(LayerName));
        }

        // Automatic geometry may miss a clipped strip created for the selected format.
        if (before.MaterialInPrint is { } material && missedEdgeMaterial != null)
            mask = MaterialUnderbase.ClearAdjacentEdgeMaterial(page, mask, material,
                missedEdgeMaterial, pieces, ct);

        var regionEdit = MaskGeometry.CreateRegionEdit(page, mask, editable, pieces, erase, ct,
            true);
        // With no region edit, a material layer still counts as changed when edge clearing altered
        // the mask.
        if (regionEdit == null && (!targetsMaterial || mask == before))
            return (before, editable);
        if (regionEdit != null)
            mask = mask.AddStroke(regionEdit, editable);
        if (!targetsMaterial && editable != before.AutomaticUnderbaseId)
            mask = mask.UseUnderbaseLayer(editable, before.AutomaticUnderbaseId)
                       .UseUnderbaseLayer(editable, before.Material?.LayerId);

        MaskGeometry.Build(page, mask.ForPrint(), strict: false, ct);
        return (mask, editable);
    }

    internal static bool CanApply(PageMask mask, bool click) =>
        mask.CanAddManualMask || TargetLayer(mask, click) != null;

    private static string? TargetLayer(PageMask mask, bool click)
    {
        // Order of choice: the material layer in print, then on a click the printed automatic
        // underbase, then the selective layer, whose null means one must be created.
        if (mask.MaterialInPrint is { } picked && (click ||
            !picked.UsesStockWhite || picked.ClearCmyk.Length != 0)) return picked.LayerId;
        if (click && mask.AutomaticUnderbaseId is { } general && mask.IsInPrint(general)) return general;
        return mask.SelectiveUnderbaseId;
    }

    // Parent ownership is already baked into PolyTree64; topology is enough here.
    private void Collect(PolyPath64 parent)
    {
        for (int i = 0; i < parent.Count; i++)
        {
            var component = parent[i];
            // Holes are not stored, but the recursion still visits them, so islands inside holes
            // become components of their own.
            if (!component.IsHole)
            {
                var rings = MaskGeometry.ComponentRings(component);
                _components.Add(new(rings, ClipperMath.GetBounds(rings), Math.Abs(ClipperMath.Area(rings))));
            }
            Collect(component);
        }
    }

    private sealed record Component(Paths64 Rings, Rect64 Bounds, double Area);
}
