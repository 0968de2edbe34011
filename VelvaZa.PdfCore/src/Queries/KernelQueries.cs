/*
 * Pairs each query record with a result record; every query here carries only a version that
 * defaults to 1. Results identify the document they describe by its SHA-256 rather than holding
 * its bytes. Some results add a page index or a page-tree coverage. The colour profile query is
 * the only one here that checks its own version, and it has both a document-level and a page-level
 * result.
 */
namespace VelvaZa.PdfCore.Queries;

// Queries and results of document operations that the external kernel worker host answers
// (VelvaZa.Core's KernelWorkerClient). Each result file carries its format, version and the source
// revision it was read from.

public sealed record PdfFontsQuery(int Version = 1);
public sealed record PdfFontsResult(string Format, int Version, string DocumentSha256);
public sealed record PdfOptionalContentQuery(int Version = 1);
public sealed record PdfOptionalContentResult(string Format, int Version, string DocumentSha256);
public sealed record PdfColourSpacesQuery(int Version = 1);
public sealed record PdfColourSpacesResult(string Format, int Version, string DocumentSha256, int PageIndex);
public sealed record PdfGraphicsStateQuery(int Version = 1);
public sealed record PdfGraphicsStateResult(string Format, int Version, string DocumentSha256, int PageIndex);
public sealed record PdfOutputIntentsQuery(int Version = 1);
public sealed record PdfOutputIntentsResult(string Format, int Version, string DocumentSha256);
public sealed record PdfPageTreeQuery(int Version = 1);
/// <summary>
/// Coverage holds enumeration and structural checking as two separate PdfCoverage values, so each
/// can be reported on its own.
/// </summary>
public sealed record PdfPageTreeResult(string Format, int Version, string DocumentSha256, PdfPageTreeCoverage Coverage);
public sealed record PdfDocumentMetadataQuery(int Version = 1);
public sealed record PdfDocumentMetadataResult(string Format, int Version, string DocumentSha256);

public sealed record PdfColourProfileQuery(int Version = 1)
{
    public void Validate()
    {
        // Any version other than 1, for example 2, throws ArgumentException.
        if (Version != 1) throw new ArgumentException("Unsupported colour profile query version");
    }
}
/// <summary>
/// The document and page forms of the colour profile result differ only in the page index that the
/// page form adds.
/// </summary>
public sealed record PdfColourProfileDocument(string Format, int Version, string DocumentSha256);
public sealed record PdfColourProfilePage(string Format, int Version, string DocumentSha256, int PageIndex);
