/*
 * Opens a PDF through QpdfVectorDocument, runs one page query or analysis, then calls VerifySource
 * before returning so the result matches the file as it was read. QuerySpots throws
 * PdfRevisionChangedException when that check fails, and Analyze instead returns its analysis with
 * an added "source-changed" issue.
 */
namespace VelvaZa.PdfCore.Qpdf;

using VelvaZa.DieCut.Pdf;
using VelvaZa.PdfCore.Queries;

/// <summary>QPDF平台矢量检查入口。</summary>
public static class QpdfVectorScanner
{
    public static SpotPathQueryResult QuerySpots(string path, int pageIndex, SpotPathQuery? query = null,
        CancellationToken ct = default)
    {
        using var document = QpdfVectorDocument.Open(path, ct);
        var result = document.QuerySpotPaths(pageIndex, query, ct);
        return document.VerifySource(ct)
            ? result
            : throw new PdfRevisionChangedException();
    }

    public static VectorAnalysis Analyze(string path, int pageIndex, CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null)
    {
        using var document = QpdfVectorDocument.Open(path, ct, progress);
        var analysis = document.AnalyzePage(pageIndex, ct, progress);
        if (document.VerifySource(ct, progress)) return analysis;
        // The with expression copies the record and keeps the existing issues, placing the new one
        // last.
        return analysis with
        {
            Issues = analysis.Issues.Append(new AnalysisIssue("source-changed",
                "Source revision changed; all bindings invalid")).ToArray()
        };
    }
}
