/*
 * Carries a composition stage with optional write percentage and byte counts; unset values stay
 * null.
 */
namespace VelvaZa.PdfCore.Composition;

public sealed record PdfCompositionProgress(
    PdfCompositionStage Stage,
    int? WritePercent = null,
    long? BytesDone = null,
    long? TotalBytes = null);
