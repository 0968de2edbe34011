using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using VelvaZa.Core.Kernel;
using VelvaZa.Core.Metadata;
using VelvaZa.Core.Model;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Analysis;

public sealed class BoxesAnalysisResult : AnalysisResult
{
    public List<PageBoxesInfo> Pages { get; init; } = new();
    public bool HasMixedPageSizes { get; init; }
    public bool HasRotatedPages { get; init; }
    public List<string> Diagnostics { get; init; } = new();
    public List<string> MetadataIncompleteReasons { get; init; } = new();

    /// <summary>
    /// The profile that produced this result and the page-tree coverage it observed.
    /// Null on a result that does not carry them.
    /// </summary>
    public string? FactsBackend { get; init; }

    public PdfPageTreeCoverage? PageTree { get; init; }

    /// <summary>Pages the walk actually returned, separately from the Count the tree declares.</summary>
    public int ObservedPageCount { get; init; }

    public long? DeclaredPageCount { get; init; }

    /// <summary>
    /// True only when both enumeration and structure of the page tree are Complete.
    /// </summary>
    public bool PageTreeComplete =>
        PageTree is { } p
        && p.Enumeration.State == PdfCoverageState.Verified
        && p.Structure.State == PdfCoverageState.Verified;

    /// <summary>
    /// True when the document has pages, its page tree is complete, every page's
    /// facts are complete, and no warning reports a page whose geometry is unknown
    /// (PAGE_GEOMETRY_UNKNOWN) or which could not be read (PAGE_UNREADABLE).
    /// </summary>
    public bool GeometryComplete =>
        Pages.Count > 0 &&
        PageTreeComplete &&
        Pages.All(p => p.Facts?.IsComplete == true) &&
        !Warnings.Any(w => w.Code is "PAGE_GEOMETRY_UNKNOWN" or "PAGE_UNREADABLE");

    /// <summary>
    /// Document-level metadata. Null where the profile could not supply it.
    /// </summary>
    public DocumentMetadata? Document { get; init; }

    /// <summary>
    /// A one-page slice of this result. Mixed page sizes are reported as false and
    /// rotation is taken from the page itself; document metadata and page-tree
    /// coverage carry over, and only the warnings for that page are kept.
    /// </summary>
    public BoxesAnalysisResult? ForPage(int pageNumber)
    {
        // If several entries share a page number, the first one is used. The method returns null
        // when no entry has that number.
        PageBoxesInfo? page = Pages.FirstOrDefault(p => p.PageNumber == pageNumber);
        if (page is null)
            return null;

        return new BoxesAnalysisResult
        {
            AnalyzerId = AnalyzerId,
            Duration = Duration,
            Pages = [page],
            HasMixedPageSizes = false,
            HasRotatedPages = page.Boxes.Rotation % 360 != 0,
            Document = Document,
            FactsBackend = FactsBackend,
            PageTree = PageTree,
            ObservedPageCount = ObservedPageCount,
            DeclaredPageCount = DeclaredPageCount,
            Warnings = Warnings.Where(w => w.PageNumber == pageNumber).ToList()
        };
    }
}

public sealed class PageBoxesInfo
{
    public int PageNumber { get; init; }
    public PageBoxes Boxes { get; init; } = new();
    public PdfPageFacts? Facts { get; init; }
    public BleedPerSide? CalculatedBleed { get; init; }
    public bool HasTrimBox { get; init; }
    public bool TrimEqualsMedia { get; init; }

    /// <summary>
    /// Recomputed from Boxes on every read, so it always matches the current boxes.
    /// </summary>
    public PageSize Size => PageSize.From(Boxes);
    public StandardFormat MatchedTrimFormat { get; init; }
    public StandardFormat MatchedMediaFormat { get; init; }
}

/// <summary>A guessed trim format, with the title and source it was guessed from.</summary>
public sealed class SmartFormatGuess
{
    public string GuessedFormat { get; init; } = "";
    public double? GuessedTrimWidthMm { get; init; }
    public double? GuessedTrimHeightMm { get; init; }
    public double? GuessedBleedMm { get; init; }
    public GuessConfidence Confidence { get; init; }
    public string Source { get; init; } = "";
    public string Title { get; init; } = "";

    public PdfRectangle? CenteredTrim(PdfRectangle visible)
    {
        // Both guessed dimensions must be present and positive, otherwise no trim is placed.
        if (GuessedTrimWidthMm is not { } widthMm || GuessedTrimHeightMm is not { } heightMm ||
            widthMm <= 0 || heightMm <= 0 || visible.IsEmpty)
            return null;

        double longMm = Math.Max(widthMm, heightMm);
        double shortMm = Math.Min(widthMm, heightMm);
        // Points per millimetre, about 2.8346. A 210 x 297 mm guess becomes roughly 595.3 x 841.9
        // pt.
        const double mm = 72.0 / 25.4;
        double longPt = longMm * mm;
        double shortPt = shortMm * mm;

        // The orientation of the visible box decides which side takes the long edge;
        // a guess that does not fit inside it is rejected.
        bool visibleIsLandscape = visible.Width > visible.Height;
        // A square visible box is treated as portrait, so the long edge runs vertically.
        double width = visibleIsLandscape ? longPt : shortPt;
        double height = visibleIsLandscape ? shortPt : longPt;
        // The half-point tolerance lets a guess that matches the visible box, give or take
        // rounding, still fit.
        if (width > visible.Width + 0.5 || height > visible.Height + 0.5)
            return null;

        // Centring splits the spare margin evenly. A 595.3 pt wide trim in a 612 pt wide box
        // starting at 0 spans about 8.4 to 603.6.
        double cx = (visible.Left + visible.Right) / 2;
        double cy = (visible.Bottom + visible.Top) / 2;
        return new PdfRectangle(cx - width / 2, cy - height / 2, cx + width / 2, cy + height / 2);
    }
}
