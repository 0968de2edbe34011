/*
 * Records for PDF jobs: a request naming an input file, optional pages and timeout, plus optional
 * queries or an edit, with errors, document summaries and per-page results as output. The first
 * non-null query or edit decides the request's Operation string.
 */
using VelvaZa.PdfCore.Editing;
using VelvaZa.PdfCore.Geometry;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.PdfCore.Jobs;

public record PdfJobRequest(
    string InputPath,
    int[]? Pages = null,
    int TimeoutSeconds = 3600,
    PdfStrokeWidthEdit? Edit = null,
    SpotPathQuery? SpotPaths = null,
    PdfPathGeometryQuery? Geometry = null,
    PdfEffectiveGeometryQuery? EffectiveGeometry = null,
    PdfImageQuery? Images = null,
    PdfPageFactsQuery? PageFacts = null)
{
    /// <summary>
    /// Checked in fixed order, so PageFacts wins over all others; a request with both Edit and
    /// Geometry yields "set-stroke-width-instance", and one with none yields "vectors".
    /// </summary>
    public virtual string Operation =>
        PageFacts != null ? "page-facts-v1" :
        Images != null ? "image-instances-v1" :
        EffectiveGeometry != null ? "effective-geometry-v1" :
        Edit != null ? "set-stroke-width-instance" :
        Geometry != null ? "path-geometry-v1" :
        SpotPaths != null ? "spot-paths-v1" :
        "vectors";
}

public sealed record PdfJobError(
    string Code,
    string Message);

/// <summary>
/// Operation defaults to "vectors", the same value a request with no query or edit reports.
/// </summary>
public sealed record PdfJobSummary(
    string DocumentSha256,
    int DocumentPages,
    int PagesDone,
    long Paths,
    long Issues,
    bool IsComplete,
    string Operation = "vectors",
    long Images = 0L,
    long Findings = 0L);

public sealed record PdfPageResult(
    int PageIndex,
    string File,
    bool IsComplete,
    int Paths,
    int Issues,
    string Format = "expanded",
    int FormatVersion = 1,
    int? PathIndex = null,
    PdfPathIdentity? Identity = null,
    int Images = 0,
    long Findings = 0L);
