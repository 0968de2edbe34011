
namespace VelvaZa.PdfCore.Queries;

/// <summary>
/// Query-level coverage classes.
/// </summary>
public sealed record PdfImageQueryCoverage(
    PdfCoverage Enumeration,
    PdfCoverage PixelMetadata,
    PdfCoverage Placement,
    PdfCoverage ClipConstraints,
    PdfCoverage Visibility,
    PdfCoverage PixelData,
    PdfCoverage ColorEvaluation);
