/*
 * Unit tests that check, with no PDF file involved, how painted paths become areas in square
 * millimetres, which paths a spot query returns and in what order, how path identities come from a
 * source binding, how page boxes map to display coordinates under rotation, and the order in which
 * matrices compose. Every input is built in memory from the shared Source binding and the Square
 * and Path helpers, so each expected number follows from the arguments alone.
 */
using VelvaZa.PdfCore.Geometry;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.PdfCore.Tests;

public class GeometryAndContractTests
{
    /// <summary>
    /// Tests derive variants of this binding with `with`, changing one field at a time (page index,
    /// operator offset, hash casing, stream hash) to see which of them the identities and queries
    /// respond to.
    /// </summary>
    static readonly SourceBinding Source = new(new string('A', 64), 0, 0, 12, new PdfObjectId(5, 0), new string('B', 64), []);

    /// <summary>
    /// The corners run (0,0), (size,0), (size,size), (0,size), so every square winds the same way;
    /// that is why nonzero filling of two nested squares leaves no hole. Each segment carries its
    /// own matrix m, so the inner square is placed by a translation instead of by moved points.
    /// </summary>
    static VectorSegment[] Square(double size, PdfMatrix m) =>
    [
        new(PathVerb.Move, [new(0, 0)], m), new(PathVerb.Line, [new(size, 0)], m),
        new(PathVerb.Line, [new(size, size)], m), new(PathVerb.Line, [new(0, size)], m), new(PathVerb.Close, [], m)
    ];

    /// <summary>
    /// Only the segments, fill rule, stroke flag and width vary here; paints are null and the paint
    /// matrix is identity, so tests set paints and source through `with`.
    /// </summary>
    static PaintedPath Path(IReadOnlyList<VectorSegment> segments, FillRule fill, bool stroke, double width = 2) =>
        new(segments, PdfMatrix.Identity, fill, stroke, null, null, new StrokeStyle(width, 0, 0, 10, [], 0), 1, 1, false, false, 0, "Normal", false,
            [], true, true, Source);

    [Fact]
    public void EffectiveAreaOfFillsStrokesAndFillRules()
    {
        // A 72 pt square is one inch: 645.16 mm².
        var fill = PdfAreaGeometry.Compute(Path(Square(72, PdfMatrix.Identity), FillRule.NonZero, false), 1);
        Assert.True(fill.GeometryComplete);
        Assert.Equal(645.16, fill.Combined.AreaMm2!.Value, tolerance: 0.5);
        // A 2 pt stroke adds a 1 pt band outside the square (corners mitred): 74² pt².
        var both = PdfAreaGeometry.Compute(Path(Square(72, PdfMatrix.Identity), FillRule.NonZero, true), 1);
        // 0.35277777 mm per point is 25.4 / 72; 74² pt² is 5476 pt², about 681.5 mm².
        Assert.Equal(74 * 74 * 0.35277777 * 0.35277777, both.Combined.AreaMm2!.Value, tolerance: 0.5);
        // Two nested squares: even-odd leaves a hole, nonzero (same winding) does not.
        var nested = Square(72, PdfMatrix.Identity).Concat(Square(36, new PdfMatrix(1, 0, 0, 1, 18, 18))).ToArray();
        var evenOdd = PdfAreaGeometry.Compute(Path(nested, FillRule.EvenOdd, false), 1);
        var nonZero = PdfAreaGeometry.Compute(Path(nested, FillRule.NonZero, false), 1);
        // The inner square covers a quarter of the outer one, so even-odd removes 161.29 mm² and
        // leaves 483.87 mm².
        Assert.Equal(645.16 * 0.75, evenOdd.Combined.AreaMm2!.Value, tolerance: 0.5);
        Assert.Equal(645.16, nonZero.Combined.AreaMm2!.Value, tolerance: 0.5);
        // A stroke-only path has no fill area; the user unit scales the result.
        var strokeOnly = PdfAreaGeometry.Compute(Path(Square(72, PdfMatrix.Identity), FillRule.None, true), 2);
        Assert.False(strokeOnly.Fill.PaintEnabled);
        // The band is 74² − 70² = 576 pt². A user unit of 2 doubles every length and so multiplies
        // area by 4: 2304 pt², about 286.7 mm².
        Assert.Equal(4 * (74 * 74 - 70 * 70) * 0.35277777 * 0.35277777, strokeOnly.Combined.AreaMm2!.Value, tolerance: 0.5);
    }

    [Fact]
    public void SpotPathCollectionAndPathIdentity()
    {
        var spot = new PdfPaint("Separation", [1], ["Spot1"], null, true);
        var none = new PdfPaint("Separation", [1], ["None"], null, true);
        var cmyk = new PdfPaint("DeviceCMYK", [0, 0, 0, 1], [], null, true);
        var square = Square(10, PdfMatrix.Identity);
        var paths = new[]
        {
            Path(square, FillRule.NonZero, false) with { FillPaint = cmyk },
            Path(square, FillRule.None, true) with { StrokePaint = spot },
            Path(square, FillRule.NonZero, false) with { FillPaint = spot, Source = Source with { OperatorOffset = 40 } },
            Path(square, FillRule.None, true) with { StrokePaint = none },
        };
        var analysis = new VectorAnalysis(0, Source.DocumentSha256, paths, []);
        var all = SpotPathQueries.FromAnalysis(analysis, new SpotPathQuery());
        // Path 0 is left out because its paint is process CMYK. Path 3 is left out because its
        // only colorant is named None, which the default query treats as reserved.
        Assert.Equal([1, 2], all.Instances.Select(i => i.PathIndex));
        // Reserved colorants are not counted among the observed spot names either.
        Assert.Equal(["Spot1"], all.ObservedSpotNames);
        Assert.True(all.Instances[0].StrokeWidthCommandCandidate);
        var strokes = SpotPathQueries.FromAnalysis(analysis, new SpotPathQuery(StrokeOnly: true, IncludeReservedColorants: true));
        // Stroke-only drops the spot fill at index 2, and including reserved colorants brings back
        // index 3.
        Assert.Equal([1, 3], strokes.Instances.Select(i => i.PathIndex));
        var paged = SpotPathQueries.FromAnalysis(analysis, new SpotPathQuery(Offset: 0, Limit: 1));
        Assert.True(paged.HasMore);
        // With a limit of 1 over two matches, the next page starts at offset 1.
        Assert.Equal(1, paged.NextOffset);
        var unpaintedStroke = Path(square, FillRule.NonZero, true) with { FillPaint = spot };
        // Here the spot paint is on the fill and the stroke has no paint, so the stroke is not
        // offered as a width-edit candidate.
        Assert.False(SpotPathQueries.FromAnalysis(analysis with { Paths = [unpaintedStroke] }, new SpotPathQuery()).Instances.Single().StrokeWidthCommandCandidate);

        // The definition id ignores placement of a stream-bound path; the instance id does not.
        var a = PdfPathIdentity.FromSource(Source);
        var moved = PdfPathIdentity.FromSource(Source with { PageIndex = 3 });
        var other = PdfPathIdentity.FromSource(Source with { OperatorOffset = 13 });
        Assert.Equal(a.DefinitionId, moved.DefinitionId);
        // Placement, here the page index, changes only the instance id.
        Assert.NotEqual(a.InstanceId, moved.InstanceId);
        Assert.NotEqual(a.DefinitionId, other.DefinitionId);
        // Hash comparison ignores case: lowercasing the upper-case document hash yields an equal
        // identity.
        Assert.Equal(a, PdfPathIdentity.FromSource(Source with { DocumentSha256 = Source.DocumentSha256.ToLowerInvariant() }));
        Assert.Throws<ArgumentException>(() => PdfPathIdentity.FromSource(Source with { StreamSha256 = " " }));
    }

    [Fact]
    public void PageCoordinateTransformRoundTripsForEveryRotation()
    {
        var box = new PdfPageRectangle(10, 20, 210, 120);
        // A negative quarter turn is accepted alongside the four positive rotations.
        foreach (var rotation in new[] { 0, 90, 180, 270, -90 })
        {
            var t = PdfPageCoordinateTransform.Create(box, 2, rotation)!;
            var point = new PdfPoint(60, 45);
            // Mapping to display space and back must reproduce the point to nine decimal places.
            var back = t.DisplayPtToDefault.Apply(t.DefaultToDisplayPt.Apply(point));
            Assert.Equal(point.X, back.X, 9);
            Assert.Equal(point.Y, back.Y, 9);
            var display = PdfPageCoordinateTransform.MapRectangle(box, t.DefaultToDisplayPt);
            Assert.Equal(new PdfPageRectangle(0, 0, t.WidthPt, t.HeightPt), display);
        }
        var quarter = PdfPageCoordinateTransform.Create(box, 1, 90)!;
        // A quarter turn swaps the 200 × 100 box to 100 × 200.
        Assert.Equal((100, 200), (quarter.WidthPt, quarter.HeightPt));
        // Top-left of the unrotated page is the display origin.
        Assert.Equal(new PdfPoint(0, 0), PdfPageCoordinateTransform.Create(box, 1, 0)!.DefaultToDisplayPt.Apply(new(10, 120)));
        // Rotations that are not a multiple of 90 give no transform, and neither does a zero-width
        // box.
        Assert.Null(PdfPageCoordinateTransform.Create(box, 1, 45));
        Assert.Null(PdfPageCoordinateTransform.Create(new PdfPageRectangle(0, 0, 0, 10), 1, 0));
        // Boxes that only share the edge x = 10 have no intersection.
        Assert.Null(new PdfPageRectangle(0, 0, 10, 10).Intersect(new PdfPageRectangle(10, 0, 20, 10)));
        Assert.Equal(new PdfPageRectangle(5, 0, 10, 10), new PdfPageRectangle(0, 0, 10, 10).Intersect(new PdfPageRectangle(5, -5, 20, 20)));
    }

    [Fact]
    public void MatrixThenAppliesThisFirst()
    {
        var scale = new PdfMatrix(2, 0, 0, 2, 0, 0);
        var move = new PdfMatrix(1, 0, 0, 1, 10, 0);
        // Then applies scale before move: (1,1) becomes (2,2), then (12,2). Reversed, it becomes
        // (11,1), then (22,2).
        Assert.Equal(new PdfPoint(12, 2), scale.Then(move).Apply(new(1, 1)));
        Assert.Equal(new PdfPoint(22, 2), move.Then(scale).Apply(new(1, 1)));
    }
}
