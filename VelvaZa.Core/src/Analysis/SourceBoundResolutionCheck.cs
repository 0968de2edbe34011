/*
 * Classifies each image placement on one page by its effective pixels per inch, counts the
 * placements at each level and keeps a capped list of findings. The result record then combines
 * these counts with the facts from the page walk. Accept runs once per placement, and the first
 * placement fixes the document hash and page index that every later one must match. Finish runs
 * last with that walk's query result and checks that its observed image count equals the number of
 * Accept calls.
 */
using System.Collections.Generic;
using System.Linq;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Queries;
using VelvaZa.Core.Model;
namespace VelvaZa.Core.Analysis;

public sealed record ImageResolutionCounts(
    long Images,
    long Ok,
    long BelowTarget,
    long Low,
    long VeryLow,
    long Ignored,
    long Unknown)
{
    /// <summary>
    /// Unknown counts as a finding but Ignored does not; for example, 10 images with 7 Ok, 1
    /// Ignored and 2 Low give 2.
    /// </summary>
    public long Findings => BelowTarget + Low + VeryLow + Unknown;
}

public sealed record ImageResolutionPageResult(
    string Format,
    int Version,
    string DocumentSha256,
    int PageIndex,
    ImageResolutionCheckOptions Options,
    PdfQueryCoordinates Coordinates,
    ImageResolutionCounts Counts,
    IReadOnlyList<ImageResolutionFinding> Findings,
    bool DetailsTruncated,
    bool CheckComplete,
    bool SourceAnalysisComplete,
    PdfImageQueryCoverage Coverage,
    IReadOnlyList<AnalysisIssue> Issues,
    IReadOnlyList<PdfImageDiagnostic> Diagnostics)
{
    public IReadOnlyList<PdfContentDiagnostic> ContentDiagnostics { get; init; }
    public const string FormatName = "velvaza.image-resolution-check";
    public int? RequestedMaxOperators { get; init; }
    public int Attempts { get; init; } = 1;
    public string Scope => "Application resolution policy over Image XObject Do and structurally delimited inline BI sample grids in page content and invoked Forms; excludes annotations, patterns and mask children; unresolved inline boundaries are partial";
    public string Metric => Options.Profile is null
        ? "Minimum image-axis PPI before clipping; tiny carriers use a verified direct child mask grid; existing ResolutionPolicy, including 1-bit thresholds, <=2px utility exemption after mask evaluation and target tolerance"
        : "Minimum image-axis PPI before clipping; tiny carriers use a verified direct child mask grid; shared profile thresholds (ppi <= error / <= warning, 1-bit <= warning), compared without rounding or target tolerance, <=2px utility exemption after mask evaluation";
    /// <summary>
    /// Null rather than false when the check is incomplete, so an unfinished page neither passes
    /// nor fails.
    /// </summary>
    public bool? Passes => CheckComplete ? Counts.Findings == 0 : null;
}

public sealed class SourceBoundResolutionCheck
{
    private readonly ImageResolutionCheckOptions _options;
    private readonly ResolutionPolicy _policy;
    private readonly ImageResolutionThresholds? _profile;
    private readonly List<ImageResolutionFinding> _findings = new();
    /// <summary>
    /// Each Accept increments _images and exactly one level counter, so the level counters always
    /// sum to _images.
    /// </summary>
    private long _images, _ok, _below, _low, _veryLow, _ignored, _unknown;
    private string? _document;
    private int _page;
    public SourceBoundResolutionCheck(ImageResolutionCheckOptions? options = null)
    {
        _options = options ?? new(300d, 200d, 150d, 1200d, 200, 1, null, 1000000);
        // Validation runs before the policy is built from the options, so the policy never sees
        // options that failed validation.
        _options.Validate();
        _policy = _options.CreatePolicy();
        _profile = _options.Profile;
    }

    public void Accept(PdfImageInstance image)
    {
        // The first image pins the document and page; a later image from another revision or page
        // throws instead of mixing tallies.
        if (_document is null) { _document = image.Source.DocumentSha256; _page = image.Source.PageIndex; }
        if (_document != image.Source.DocumentSha256 || _page != image.Source.PageIndex)
            throw new System.ArgumentException("A resolution consumer belongs to one page of one immutable revision");
        _images++;
        // Axis PPI reaches the mask step only when both pixel metadata and placement are verified;
        // otherwise it gets nulls.
        bool placement = image.PixelMetadata.State == PdfCoverageState.Verified &&
            image.Placement.State == PdfCoverageState.Verified;
        var maskOutcome = MaskCarrier.Apply(image, placement ? image.Sampling?.AxisPpiX : null,
            placement ? image.Sampling?.AxisPpiY : null);
        // An image whose smaller pixel side is at most 2, such as 1×300, is ignored when the mask
        // outcome allows a utility image, whatever its PPI.
        bool tinyUtility = maskOutcome.MayBeUtility && image.PixelWidth is > 0 and > 0 &&
            image.PixelHeight is > 0 && System.Math.Min(image.PixelWidth.Value, image.PixelHeight.Value) <= 2;
        // Takes the weaker axis, so 300 and 150 give 150; if either axis is missing the PPI is
        // null.
        double? ppi = maskOutcome.PpiX is { } maskX && maskOutcome.PpiY is { } maskY
            ? System.Math.Min(maskX, maskY) : null;
        bool oneBit = image.IsImageMask || image.BitsPerComponent == 1;
        // The profile, when present, replaces the legacy policy entirely for classification.
        var level = tinyUtility ? PpiLevel.Ignored : _profile is { } thresholds
            ? thresholds.Classify(ppi, oneBit) : _policy.Classify(ppi, oneBit);
        switch (level)
        {
            // Ok and Ignored return before the cap check, so they never produce findings.
            case PpiLevel.Ok: _ok++; return;
            case PpiLevel.Ignored: _ignored++; return;
            case PpiLevel.BelowTarget: _below++; break;
            case PpiLevel.Low: _low++; break;
            case PpiLevel.VeryLow: _veryLow++; break;
            default: _unknown++; break;
        }
        // Past the cap the counters still advance and only the details are dropped; Finish reports
        // this as truncation.
        if (_findings.Count >= _options.MaxFindings) return;
        // Copies the invocation chain into a new read-only array so the retained finding does not
        // share the caller's collection.
        var retained = image with { Source = image.Source with { Invocations = System.Array.AsReadOnly(image.Source.Invocations.ToArray()) } };
        if (_profile is not null)
        {
            // On the profile path the warning threshold fills both of the first two threshold
            // slots, and 1-bit images get an error threshold of 0.
            double below = oneBit ? _profile.OneBitWarnAtOrBelow : _profile.WarnAtOrBelow;
            double error = oneBit ? 0d : _profile.ErrorAtOrBelow;
            _findings.Add(new(level == PpiLevel.Unknown ? "IMAGE_RESOLUTION_UNKNOWN" : "IMAGE_RESOLUTION_LOW", level, ppi,
                below, below, error, retained));
            return;
        }
        var thresholds_legacy = _policy.ThresholdsFor(oneBit);
        _findings.Add(new(level == PpiLevel.Unknown ? "IMAGE_RESOLUTION_UNKNOWN" : "IMAGE_RESOLUTION_BELOW_TARGET", level, ppi,
            thresholds_legacy.Item1, thresholds_legacy.Item2, thresholds_legacy.Item3, retained));
    }

    public ImageResolutionPageResult Finish(PdfImageQueryResult facts)
    {
        // With no accepted images _document stays null, so only the count comparison applies.
        if (_images != facts.ImagesObserved || (_document is not null &&
            (_document != facts.DocumentSha256 || _page != facts.PageIndex)))
            throw new System.ArgumentException("Resolution evaluation requires every placement from the same page walk");
        var counts = new ImageResolutionCounts(_images, _ok, _below, _low, _veryLow, _ignored, _unknown);
        // CheckComplete also requires zero Unknown images, so any image with unknown resolution
        // leaves Passes null.
        return new("velvaza.image-resolution-check", 1, facts.DocumentSha256, facts.PageIndex, _options,
            facts.Coordinates, counts, System.Array.AsReadOnly(_findings.ToArray()), counts.Findings > _findings.Count,
            facts.QueryComplete && _unknown == 0, facts.AnalysisComplete, facts.Coverage, facts.Issues, facts.Diagnostics)
            { ContentDiagnostics = facts.ContentDiagnostics };
    }
}
