using VelvaZa.PdfCore;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// Progress callback for analysis.
/// </summary>
/// <param name="PagesDone">Pages analyzed so far.</param>
/// <param name="TotalPages">Total pages that will be analyzed.</param>
/// <param name="Partial">
/// Present when a page's analysis completed and the analyzer supports
/// incremental partial results (currently <see cref="TextAnalysisResult"/>):
/// the result-so-far the UI may surface as a provisional preview. <c>null</c>
/// for progress ticks with no completed page behind them.
/// </param>
/// <param name="Stage">
/// When the report was supplied through
/// <see cref="VelvaZa.PdfCore.PdfAnalysisProgress"/> (rather than the
/// untyped raw Action adapter), the owned observer phase name, so a
/// consumer can tell the page-tree walk from the optional-content
/// enumeration and a resource walk — especially on a zero-page document,
/// where those are the only phases that can emit at all. <c>null</c> for
/// the untyped fallback path and eventually for the result-so-far partial
/// payloads. It is also used for the per-page phase pair
/// <c>content-streams</c> and <c>object-map</c> that fires once per page
/// before the extractor runs, so a consumer can tell a
/// multi-megabyte-content-stream + large-object-map page apart from a
/// genuinely empty analyzer.
/// </param>
public sealed record AnalysisProgress(int PagesDone, int TotalPages, AnalysisResult? Partial = null, string? Stage = null);
