using System.Globalization;
using System.Text;
using System.Text.Json.Serialization;
using VelvaZa.Core.Model;
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Analysis;

/// <summary>Ink character of one page for the pre-render pass of a printability preflight.</summary>
public sealed class PageColorFacts
{
    public int PageNumber { get; init; }
    /// <summary>
    /// The flags are independent, and one page may set several.
    /// </summary>
    public bool Rgb { get; set; }
    public bool Cmyk { get; set; }
    public bool Gray { get; set; }
    public bool Lab { get; set; }
    public bool Transparency { get; set; }
    public bool Overprint { get; set; }
    public int Images { get; set; }
    public int RgbImages { get; set; }
    public List<string> Spots { get; set; } = [];
    /// <summary>The page's render failed.</summary>
    public bool Error { get; set; }
}

/// <summary>
/// One page of the document: its physical size plus the fields the digest is built from.
/// </summary>
public sealed class PageSummary
{
    public int PageNumber { get; init; }
    /// <summary>Page size in mm.</summary>
    public double MediaWidthMm { get; init; }
    public double MediaHeightMm { get; init; }
    public double? TrimWidthMm { get; init; }
    public double? TrimHeightMm { get; init; }
    public bool HasTrimBox { get; init; }
    public bool HasBleedBox { get; init; }
    public BleedPerSide? Bleed { get; init; }
    public int Rotation { get; init; }
    /// <summary>Color facts of the page, if collected.</summary>
    public PageColorFacts? Color { get; init; }

    /// <summary>Size in mm at 0.5 mm granularity (TrimBox, falling back to MediaBox).</summary>
    [JsonIgnore]
    public string SizeKey =>
        $"{R(TrimWidthMm ?? MediaWidthMm)}×{R(TrimHeightMm ?? MediaHeightMm)}";

    /// <summary>Box layout in mm at 0.5 mm granularity.</summary>
    [JsonIgnore]
    public string BoxesKey
    {
        get
        {
            var sb = new StringBuilder($"MediaBox {R(MediaWidthMm)}×{R(MediaHeightMm)}");
            // The missing-BleedBox note is added only when a TrimBox exists. A missing TrimBox
            // note replaces it.
            if (!HasTrimBox) sb.Append(Common.PageSummary_BoxesKey);
            else if (!HasBleedBox) sb.Append(Common.PageSummary_BoxesKey_2);
            // A uniform bleed is written as one value, taken from Left. Otherwise all four sides
            // are written, in Left, Bottom, Right, Top order.
            if (Bleed is { } b)
                sb.Append(b.IsUniform
                    ? Common.PageSummary_BoxesKey_3(R(b.Left))
                    : Common.PageSummary_BoxesKey_4(R(b.Left), R(b.Bottom), R(b.Right), R(b.Top)));
            return sb.ToString();
        }
    }

    /// <summary>Millimetres rounded to 0.5 mm, invariant culture.</summary>
    internal static string R(double mm) => (Math.Round(mm * 2, MidpointRounding.AwayFromZero) / 2)
        .ToString("0.#", CultureInfo.InvariantCulture);
}

public enum PageDeviationKind
{
    /// <summary>No page has the box at all.</summary>
    NotPresent,
    /// <summary>Trim equals Media on every page that has a TrimBox.</summary>
    TrimEqualsMedia,
    /// <summary>Some pages lack the box.</summary>
    MissingOnSome,
    /// <summary>The document's majority page format.</summary>
    FormatMajority,
    /// <summary>A different page format than the document's majority.</summary>
    FormatOutlier,
    /// <summary>Page rotation differs across the document.</summary>
    Rotation,
    Size,
    Boxes,
    Rgb,
    Spots,
    Transparency,
    Overprint,
    AnalysisError,
}

/// <summary>
/// A group of pages whose box layout deviates from the document's majority — the digest for
/// long documents: "pages 3, 5, 18 lack BleedBox", instead of a card per page.
/// </summary>
public sealed class PageDeviation
{
    public PageDeviationKind Kind { get; init; }
    /// <summary>Severity of the deviation.</summary>
    public WarningLevel Level { get; init; }
    /// <summary>Russian-only UI title.</summary>
    public string TitleRu { get; init; } = "";
    /// <summary>Affected pages, ascending.</summary>
    public List<int> Pages { get; init; } = [];
}

/// <summary>
/// Profile of the whole document: page count, per-page sizes and box layout, the majority
/// layout and everything that deviates from it.
/// </summary>
public sealed class DocumentSummary : AnalysisResult
{
    public int PageCount { get; init; }
    public List<PageSummary> Pages { get; init; } = [];
    public List<PageDeviation> Deviations { get; init; } = [];
    public string? MajoritySize { get; init; }
    public string? MajorityBoxes { get; init; }
    public int MajorityRotation { get; init; }
}
