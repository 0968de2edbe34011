using SpotMaster.App;

namespace SpotMaster.App.Tests;

public class MaskTests
{
    // A 200 x 100 pt page with two vector objects: a square and a bar.
    static readonly SpotObject Square = new("obj-1", 0, [[[10, 10], [60, 10], [60, 60], [10, 60]]], [10, 10, 60, 60], true, "Квадрат");
    static readonly SpotObject Bar = new("obj-2", 1, [[[100, 20], [190, 20], [190, 30], [100, 30]]], [100, 20, 190, 30], true, "Полоса");
    static readonly PageData Page = new(1, 0, new string('A', 64), 200, 100, [Square, Bar], [], [], []);

    static double Area(List<MaskBand> bands) => bands.Sum(b => Math.Abs(Clipper2Lib.Clipper.Area(b.Rings)))
        / Math.Pow(1 / MaskGeometry.Point(1, 0).X, 0) / (MaskGeometry.Point(1, 0).X * MaskGeometry.Point(1, 0).X);

    [Fact]
    public void PickVectorObjectsIntoALayerAndOutAgain()
    {
        Assert.True(Square.Contains(new CanvasPoint(30, 30)));
        Assert.False(Square.Contains(new CanvasPoint(80, 30)));
        var mask = PageMask.Empty.AddManualMask(out var layer);
        // Into the active layer.
        var picked = mask.SetLayerVectors(layer, [Square, Bar], include: true);
        Assert.True(picked.HasLayerVector(layer, "obj-1") && picked.HasLayerVector(layer, "obj-2"));
        Assert.Equal(50 * 50 + 90 * 10, Area(MaskGeometry.Build(Page, picked, false)), 0);
        // Out again, and cut out of the page mask.
        var removed = picked.SetLayerVectors(layer, [Bar], include: false);
        Assert.False(removed.HasLayerVector(layer, "obj-2"));
        Assert.Equal(50 * 50, Area(MaskGeometry.Build(Page, removed, false)), 0);
        Assert.Same(removed, removed.SetLayerVectors(layer, [Bar], include: false));
        // Solo shows one layer only.
        var two = removed.AddManualMask(out var other).SetLayerVectors(other, [Bar], include: true);
        Assert.Equal(90 * 10, Area(MaskGeometry.Build(Page, two.PreviewObject(other), false)), 0);
        var cutout = removed.SetVectorExclusion("obj-1", true);
        Assert.Contains("obj-1", cutout.Excluded);
        Assert.Same(cutout, cutout.SetVectorExclusion("obj-1", true));
    }

    [Fact]
    public void PaintEraseFindAndRemoveStrokesWithLayerOptionsAndEdges()
    {
        var mask = PageMask.Empty.AddStroke(new MaskStroke([new(20, 50), new(180, 50)], 10, false), null);
        mask = mask.AddStroke(new MaskStroke([new(100, 40), new(100, 60)], 30, true), null);
        Assert.Equal(PageMask.SharedStrokesId, mask.FindDrawnMaskAt(new CanvasPoint(40, 50)));
        Assert.Null(mask.FindDrawnMaskAt(new CanvasPoint(100, 50)));
        var painted = Area(MaskGeometry.Build(Page, mask, false));
        // A round 10 pt brush 160 pt long (with its caps), less the 30 pt eraser across it.
        Assert.Equal(160 * 10 + Math.PI * 25 - 30 * 10, painted, 0);
        var withoutEraser = mask.RemoveStroke(null, 1);
        Assert.Single(withoutEraser.Strokes);
        // Layer options: out of print drops the layer from the printed mask; white percent tints it.
        var options = withoutEraser.OptionsFor(PageMask.SharedStrokesId);
        options.ExcludeFromPrint = true;
        var hidden = withoutEraser.SetLayerOptions(PageMask.SharedStrokesId, options);
        Assert.False(hidden.IsInPrint(PageMask.SharedStrokesId));
        Assert.Empty(MaskGeometry.Build(Page, hidden.ForPrint(), false));
        options.ExcludeFromPrint = false;
        options.WhitePercent = 40;
        var tinted = withoutEraser.SetLayerOptions(PageMask.SharedStrokesId, options);
        Assert.Equal(40, tinted.WhitePercentFor(PageMask.SharedStrokesId));
        Assert.Equal(0.4, MaskGeometry.Build(Page, tinted, false).Max(b => b.Tint), 3);
        // Edge offset grows the mask; feather makes soft levels.
        var grown = withoutEraser with { Edge = new MaskEdge(1, 0) };
        Assert.True(Area(MaskGeometry.Build(Page, grown, false)) > Area(MaskGeometry.Build(Page, withoutEraser, false)));
        var soft = MaskGeometry.Build(Page, withoutEraser with { Edge = new MaskEdge(0, 1) }, false);
        Assert.True(soft.Count > 1 && soft.Min(b => b.Tint) < 1);
        Assert.Throws<InvalidDataException>(() => MaskGeometry.Build(Page, withoutEraser with { Edge = new MaskEdge(100, 0) }, false));
    }

    [Fact]
    public void UndoRedoAndGoToAHistoryStep()
    {
        var history = new MaskHistory(PageMask.Empty);
        var one = PageMask.Empty.AddStroke(new MaskStroke([new(1, 1)], 5, false), null);
        var two = one.AddStroke(new MaskStroke([new(9, 9)], 5, false), null);
        history.Apply(one, "Кисть");
        history.Apply(two, "Кисть");
        history.Undo();
        Assert.Same(one, history.Value);
        history.Redo();
        Assert.Same(two, history.Value);
        history.GoTo(0);
        Assert.Same(PageMask.Empty, history.Value);
        Assert.True(history.CanRedo);
        // A new edit after going back drops the redo states.
        var other = PageMask.Empty.AddStroke(new MaskStroke([new(5, 5)], 2, false), null);
        history.Apply(other, "Ластик");
        Assert.False(history.CanRedo);
        Assert.Equal(["Ластик"], history.Steps.Skip(1).Select(s => s.Label));
    }

    [Fact]
    public void ContoursOfAMaskFieldWithAHole()
    {
        // A 10 x 10 px square (pixels 5..14) with a 4 x 4 px hole (pixels 8..11), on a 20 x 20 field.
        var field = new float[20 * 20];
        for (int y = 0; y < 20; y++)
            for (int x = 0; x < 20; x++)
                field[y * 20 + x] = x is >= 5 and <= 14 && y is >= 5 and <= 14 && !(x is >= 8 and <= 11 && y is >= 8 and <= 11) ? 1 : -1;
        var rings = MaskContours.Trace(field, 20, 20, default);
        Assert.Equal(2, rings.Count);
        // Points are thousandths of a pixel; the outline runs midway between inside and outside
        // pixel centres, and the hole winds the other way.
        var areas = rings.Select(r => Clipper2Lib.Clipper.Area(r) / 1e6).OrderBy(Math.Abs).ToArray();
        Assert.Equal(16, Math.Abs(areas[0]), 0);
        Assert.Equal(100, Math.Abs(areas[1]), 0);
        Assert.True(Math.Sign(areas[0]) != Math.Sign(areas[1]));
        Assert.Equal(100 - 16, Clipper2Lib.Clipper.Area(Clipper2Lib.Clipper.Union(rings, Clipper2Lib.FillRule.NonZero)) / 1e6, 0);
        // Sub-pixel: from 1 at x 1.5 to -3 at x 2.5 the field crosses zero a quarter of the way, at 1.75.
        var ramp = new float[] { 1, 1, -3, -3 };
        var edge = Assert.Single(MaskContours.Trace(ramp, 4, 1, default));
        Assert.Equal(1750, edge.Max(p => p.X));
        Assert.Empty(MaskContours.Trace(new float[16], 4, 4, default));
    }
}
