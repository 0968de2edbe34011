/*
 * Holds the page boxes, rotation, user unit and coordinate transforms for one page of a hashed
 * document, plus any issues found. The facts record works out whether it is complete and how much
 * it covers from its issue list.
 */
namespace VelvaZa.PdfCore.Pages;
public sealed record PdfPageFactIssue(string Code, string Detail, string? Key = null, PdfPageAttributeSource? Source = null);
public sealed record PdfPageFactsQuery(int Version = 1) {
    public void Validate() {
        // Only version 1 is accepted; any other value, including 0, throws.
        if (Version != 1) {
            throw new ArgumentException("Unsupported page facts query version");
        }
    }
}
public sealed record PdfPageFacts(string Format, int Version, string DocumentSha256, int PageIndex, PdfObjectId PageObject, PdfPageBoxFact MediaBox, PdfPageBoxFact? CropBox, PdfPageBoxFact? BleedBox, PdfPageBoxFact? TrimBox, PdfPageBoxFact? ArtBox, PdfPageNumberFact Rotation, PdfPageNumberFact UserUnit, PdfPageCoordinateTransform MediaCoordinates, PdfPageCoordinateTransform CropCoordinates, IReadOnlyList<PdfPageFactIssue> Issues) {
    public const string FormatName = "velvaza.page-facts";
    /// <summary>
    /// True only for exactly 64 ASCII hex digits in either case; a null value or 63 digits gives
    /// false.
    /// </summary>
    public bool IsSourceBound => DocumentSha256 is { Length: 64 } hash && hash.All(char.IsAsciiHexDigit);
    public bool IsComplete => Issues.Count == 0;
    /// <summary>
    /// Any issue makes the coverage Partial. Issue codes are deduplicated case-sensitively, so two
    /// "A" issues list "A" once.
    /// </summary>
    public Queries.PdfCoverage Coverage => new(IsComplete ? Queries.PdfCoverageState.Verified : Queries.PdfCoverageState.Partial, "Declared/effective page boxes, allowed inheritance, Rotate/UserUnit and coordinate transforms; no content analysis or production policy", Array.AsReadOnly(Issues.Select(i => i.Code).Distinct(StringComparer.Ordinal).ToArray()));
    public string CoordinateSpace => "Box rectangles are PDF default page user space, y up; UserUnit and Rotate are applied only by explicit coordinate transforms";
}
