/*
 * Opens a PDF through VelvaZa.PdfCore's qpdf document, analyzes one page and returns a JSON string
 * that describes its vector paths and placed images in display coordinates. Each path is converted
 * to ring polygons with bounds, alpha, color and label. Each image with a matrix becomes a quad.
 * Paths past the object cap, or without complete geometry, are tallied by reason in a skip
 * dictionary instead of failing the call. Cancellation is checked between steps, and VerifySource
 * must pass before anything is serialized.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Geometry;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;
using VelvaZa.PdfCore.Qpdf;
namespace SpotMaster.Bridge;

internal static class PageAnalysis
{
    internal static string Serialize(string pathToPdf, int page, CancellationToken ct = default)
    {
        // The elapsed time is read while the result object is built, so kernelMs excludes JSON
        // serialization itself.
        var watch = System.Diagnostics.Stopwatch.StartNew();
        using var document = QpdfVectorDocument.Open(pathToPdf);
        ct.ThrowIfCancellationRequested();

        var facts = document.QueryPageFacts(page);
        // Without crop coordinates the whole page fails, because every point below is mapped
        // through DefaultToDisplayPt.
        var coords = facts.CropCoordinates ?? throw new InvalidDataException("Unsupported page coordinates");
        var analysis = document.AnalyzePage(page);

        var skipped = new Dictionary<string, int>();
        // GetValueOrDefault yields 0 for an absent key, so the first Skip("x") stores 1 and the
        // second stores 2.
        void Skip(string key) => skipped[key] = skipped.GetValueOrDefault(key) + 1;

        var layers = new List<object>();
        int objectIndex = 0;
        foreach (var path in analysis.Paths)
        {
            ct.ThrowIfCancellationRequested();
            // The counter advances for skipped paths too, so index equals the position in
            // analysis.Paths, and positions 6000 onward land under page-object-limit.
            int current = objectIndex++;
            if (current >= 6000) { Skip("page-object-limit"); continue; }
            if (path.HasSoftMask || !path.ClipComplete) { Skip("appearance-or-clip-unavailable"); continue; }
            try
            {
                var geometry = PdfAreaGeometry.Compute(path, analysis.UserUnit, new PdfGeometryOptions(0.01, default, 20000, 1000000));
                // One incomplete path may add to several keys, one per coverage reason.
                if (!geometry.GeometryComplete || geometry.Combined.Rings is null)
                {
                    foreach (var reason in geometry.Combined.Coverage.Reasons) Skip(reason);
                    continue;
                }
                // Zero rings drop the path with no skip entry. Rings that all lack points make Min
                // throw InvalidOperationException, which is counted as geometry-unavailable.
                if (geometry.Combined.Rings.Count == 0) continue;
                var polygons = geometry.Combined.Rings.Select(r => r.Points.Select(to).ToArray()).ToArray();
                var points = polygons.SelectMany(r => r).ToArray();
                // When FillRule is the default value, fill alpha counts as 0 and StrokePaint is
                // used. For example, fill alpha 0.5 with stroke alpha 0.8 and Stroke set gives
                // 0.8.
                layers.Add(new
                {
                    id = PdfPathIdentity.FromSource(path.Source).InstanceId,
                    index = current,
                    kind = "vector",
                    rings = polygons,
                    appearanceComplete = path.AppearanceComplete,
                    bounds = new[]
                    {
                        points.Min(p => p[0]), points.Min(p => p[1]), points.Max(p => p[0]), points.Max(p => p[1])
                    },
                    alpha = Math.Max(path.FillRule == default(FillRule) ? 0 : path.FillAlpha,
                        path.Stroke ? path.StrokeAlpha : 0),
                    color = path.FillRule == default(FillRule) ? path.StrokePaint : path.FillPaint,
                    label = path.Stroke && path.FillRule == default(FillRule) ? "Обводка" : "Векторный объект",
                });
            }
            catch (Exception e) when (e is ArgumentException or InvalidOperationException or OverflowException)
            {
                // Only these three exception types are absorbed; any other exception aborts the
                // call.
                Skip("geometry-unavailable");
            }
        }

        var imageQuery = document.QueryImages(page, new PdfImageQuery(0, 1000, 1, 1000000));
        // Images without a matrix are dropped without a skip entry.
        var images = imageQuery.Instances.Where(i => i.Matrix is not null).Select(i =>
        {
            var matrix = i.Matrix!.Value;
            // The corners of the unit square, in order (0,0), (1,0), (1,1), (0,1), go through the
            // image matrix and then the display transform.
            var polygon = new[] { new PdfPoint(0, 0), new PdfPoint(1, 0), new PdfPoint(1, 1), new PdfPoint(0, 1) }
                .Select(p => { var pt = coords.DefaultToDisplayPt.Apply(matrix.Apply(p)); return new[] { pt.X, pt.Y }; })
                .ToArray();
            return new
            {
                id = i.Identity.InstanceId,
                kind = "image",
                quad = polygon,
                width = i.PixelWidth,
                height = i.PixelHeight,
                clips = i.ClipConstraintCount,
                hasMask = i.HasSoftMask || i.HasExplicitMask || i.IsImageMask,
                placementVerified = i.Placement.State == default(PdfCoverageState) && i.ClipConstraints.State == default(PdfCoverageState),
                bounds = new[] { polygon.Min(p => p[0]), polygon.Min(p => p[1]), polygon.Max(p => p[0]), polygon.Max(p => p[1]) },
            };
        }).ToArray();

        // The check runs after all reads, so a false result throws rather than returning JSON.
        if (!document.VerifySource()) throw new InvalidDataException("Source revision changed");
        return JsonSerializer.Serialize(new
        {
            pageCount = document.PageCount,
            pageIndex = page,
            sha256 = document.DocumentSha256,
            widthPt = coords.WidthPt,
            heightPt = coords.HeightPt,
            widthMm = coords.WidthMm,
            heightMm = coords.HeightMm,
            transform = coords.DefaultToDisplayPt,
            objects = layers,
            images,
            imageQueryComplete = imageQuery.QueryComplete && !imageQuery.HasMore,
            totalPaths = analysis.Paths.Count,
            skipped,
            issues = analysis.Issues.Select(i => i.Code).Distinct(),
            kernelMs = watch.Elapsed.TotalMilliseconds,
            toleranceMm = 0.01,
        }, new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true) } });

        // Used for ring points; it returns [X, Y] in display space.
        double[] to(PdfPoint p) { var r = coords.DefaultToDisplayPt.Apply(p); return [r.X, r.Y]; }
    }
}
