/*
 * Holds one path's spot-colour painting state, counts and coverage, and turns it into a
 * stroke-width edit for a named spot.
 */
using VelvaZa.PdfCore.Editing;

namespace VelvaZa.PdfCore.Queries;

public sealed record SpotPathInstance(
    int PathIndex,
    PdfPathIdentity Identity,
    SourceBinding Source,
    IReadOnlyList<string> SpotNames,
    FillRule FillRule,
    bool Stroke,
    PdfPaint? FillPaint,
    PdfPaint? StrokePaint,
    StrokeStyle? StrokeStyle,
    PdfMatrix PaintMatrix,
    double FillAlpha,
    double StrokeAlpha,
    bool FillOverprint,
    bool StrokeOverprint,
    int OverprintMode,
    string BlendMode,
    bool HasSoftMask,
    int SegmentCount,
    int ClipConstraintCount,
    PdfCoverage NativeSpotOperands,
    PdfCoverage ClipConstraints,
    bool StrokeWidthCommandCandidate)
{
    public PdfStrokeWidthEdit CreateStrokeWidthEdit(string spotName, double newWidth)
    {
        // Every check must pass. The spot name is matched case-sensitively against the stroke
        // paint's own spot names, not against the record's SpotNames.
        if (!StrokeWidthCommandCandidate || StrokePaint is null || StrokeStyle is null
            || !StrokePaint.SpotNames.Contains(spotName, StringComparer.Ordinal))
            throw new InvalidOperationException("Target is not a known native spot stroke candidate");

        // The current stroke width is passed as the old value beside newWidth, which is not
        // range-checked here.
        return new PdfStrokeWidthEdit(Source, spotName, StrokeStyle.Width, newWidth);
    }
}
