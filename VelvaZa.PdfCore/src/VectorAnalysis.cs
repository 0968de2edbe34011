/*
 * Records describe the painted vector paths found on one PDF page, each with its paint, stroke,
 * transparency, overprint and clip state, along with the issues raised while collecting them.
 */
using System.Collections.Generic;

namespace VelvaZa.PdfCore;

public sealed record PaintedPath(
    IReadOnlyList<VectorSegment> Segments,
    PdfMatrix PaintMatrix,
    FillRule FillRule,
    bool Stroke,
    PdfPaint? FillPaint,
    PdfPaint? StrokePaint,
    StrokeStyle StrokeStyle,
    double FillAlpha,
    double StrokeAlpha,
    bool FillOverprint,
    bool StrokeOverprint,
    int OverprintMode,
    string BlendMode,
    bool HasSoftMask,
    IReadOnlyList<ClipConstraint> Clips,
    bool ClipComplete,
    bool AppearanceComplete,
    SourceBinding Source);

public sealed record AnalysisIssue(
    string Code,
    string Detail,
    SourceBinding? Source = null);

public sealed record VectorAnalysis(
    int PageIndex,
    string DocumentSha256,
    IReadOnlyList<PaintedPath> Paths,
    IReadOnlyList<AnalysisIssue> Issues,
    double UserUnit = 1,
    int Rotation = 0)
{
    public string CoordinateSpace =>
        "PDF default page user space; y up; CropBox, Rotate and UserUnit not baked into paths";

    public string Scope =>
        "Painted paths in page content and invoked Form XObjects; clipping retained as intersection constraints";

    /// <summary>
    /// The only test is an empty issue list, so any single issue, with or without a source binding,
    /// marks the page incomplete.
    /// </summary>
    public bool IsComplete => Issues.Count == 0;

    /// <summary>
    /// Fixed at false for every instance, whatever the paths and issues hold.
    /// </summary>
    public bool CanRewriteFromAnalysis => false;
}
