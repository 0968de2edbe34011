/*
 * Carries the outcome of a colour analysis as init-only lists, maps and flags that the builder
 * sets, plus a few read-only values derived from them. TransparentPages, TransparentPageCount,
 * RgbImageCount and CmykImageCount are not stored: they are recomputed from Transparencies and
 * Images on every read, so they follow those lists. The Has* flags are set on their own and are
 * not derived from the lists.
 */
using System.Collections.Generic;
using System.Linq;
using VelvaZa.Core.Model;

namespace VelvaZa.Core.Analysis;

public sealed class ColorAnalysisResult : AnalysisResult
{
    public List<OutputIntentInfo> OutputIntents { get; init; } = new();

    public OutputIntentsReadState OutputIntentsState { get; init; }

    public List<string> OutputIntentDiagnostics { get; init; } = new();

    public List<ColorSpaceInfo> AllColorSpaces { get; init; } = new();
    public List<string> SpotColorNames { get; init; } = new();

    public List<ImageInfo> Images { get; init; } = new();
    /// <summary>
    /// Starts as the literal "legacy" unless the builder sets another source label.
    /// </summary>
    public string ColorInventorySource { get; init; } = "legacy";
    /// <summary>
    /// Page numbers whose colour inventory was not finished; reasons are kept separately in the
    /// dictionary below, keyed by page number.
    /// </summary>
    public List<int> ColorInventoryIncompletePages { get; init; } = new();
    public Dictionary<int, string> ColorInventoryIncompleteReasons { get; init; } = new();
    public List<string> LegacySpotColorNames { get; init; } = new();
    public List<string> LegacyColorSpaces { get; init; } = new();

    // Layers (optional content groups).
    public List<LayerInfo> Layers { get; init; } = new();
    public List<SpotLayerInfo> SpotLayers { get; init; } = new();
    public string? LayersIncompleteReason { get; init; }
    public LayerSummary? LayerSummary { get; init; }

    public List<int> ImageCheckIncompletePages { get; init; } = new();
    public Dictionary<int, string> ImageCheckIncompleteReasons { get; init; } = new();
    public List<int> GraphicsStateIncompletePages { get; init; } = new();
    public Dictionary<int, string> GraphicsStateIncompleteReasons { get; init; } = new();
    public string? ColorInventoryError { get; init; }

    /// <summary>The colour inventory failed and must not be presented as a
    /// whole-file answer. Derived from ColorInventoryError.</summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public bool ColorInventoryFailed => ColorInventoryError is not null;

    /// <summary>Per-page colour facts.</summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public List<PageColorFacts> PageFacts { get; init; }

    public bool HasRgbContent { get; init; }
    public bool HasCmykContent { get; init; }
    public bool HasSpotColors { get; init; }
    /// <summary>
    /// Set by the builder, not computed from Transparencies, so it is not tied to
    /// TransparentPageCount by this class.
    /// </summary>
    public bool HasTransparency { get; init; }
    /// <summary>
    /// Builds a new list on each read: only transparent entries, one per page, sorted ascending.
    /// For example, transparent entries for pages 3, 1 and 3 give [1, 3].
    /// </summary>
    public IReadOnlyList<int> TransparentPages =>
        Transparencies.Where(t => t.IsTransparent).Select(t => t.PageNumber).Distinct().Order().ToList();
    /// <summary>
    /// Goes through TransparentPages, so each read filters, de-duplicates and sorts the list again.
    /// </summary>
    public int TransparentPageCount => TransparentPages.Count;
    public bool HasOverprint { get; init; }
    public bool HasOutputIntent { get; init; }

    public List<RenderingIntentInfo> RenderingIntents { get; init; } = new();

    public List<OverprintInfo> Overprints { get; init; } = new();
    public List<TransparencyInfo> Transparencies { get; init; } = new();

    /// <summary>
    /// Each count scans Images on every read, and the two counts are taken independently of each
    /// other.
    /// </summary>
    public int RgbImageCount => Images.Count(i => i.IsRgb);
    public int CmykImageCount => Images.Count(i => i.IsCmyk);
}
