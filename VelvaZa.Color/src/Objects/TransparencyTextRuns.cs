/*
 * Turns traced page objects into text highlight rectangles, each flagged as ghost when
 * transparency can affect its object. TraceAsync traces the requested pages in one call and maps
 * each page number to its runs, or returns null when the tracer is unavailable or no pages are
 * given.
 */
using VelvaZa.Core.Model;

namespace VelvaZa.Color.Objects;

public static class TransparencyTextRuns {
    public static List<TransparencyTextRun> From(PageObjects po) {
        var result = new List<TransparencyTextRun>();
        foreach (var obj in po.Visible) {
            if (obj.Category != PaintCategory.Text || obj.InPattern) continue;
            // Ghost if the object's own alpha is below 0.999, it sits under a soft mask, or it is
            // inside a transparency group whose alpha is below 0.999 or which has a blend mode;
            // every highlight box of the object becomes one run with that flag.
            var ghost = obj.Alpha < 0.999 || obj.UnderSoftMask
                || (obj.InTransparencyGroup && (obj.GroupAlpha < 0.999 || obj.BlendMode != null));
            foreach (var r in obj.HighlightBoxes)
                result.Add(new TransparencyTextRun(new RiskBox(r.X0, r.Y0, r.X1, r.Y1), ghost));
        }
        return result;
    }

    public static async Task<IReadOnlyDictionary<int, IReadOnlyList<TransparencyTextRun>>?> TraceAsync(
        MuPdfCliObjectTracer tracer, string pdfPath, IReadOnlyList<int> pages, CancellationToken ct) {
        if (!tracer.IsAvailable || pages.Count == 0) return null;
        var pageObjects = await tracer.TraceDocumentAsync(
            pdfPath, string.Join(",", pages.Distinct().Order()), "CropBox", ct);
        var dict = new Dictionary<int, IReadOnlyList<TransparencyTextRun>>();
        foreach (var po in pageObjects) dict[po.Page] = From(po);
        return dict;
    }
}
