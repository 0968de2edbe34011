namespace SpotMaster.App;

using System.Text.Json.Serialization;

/// <summary>The printed material for one layer: the layer's colour and the
/// areas it covers.</summary>
internal sealed record MaterialPlan(
    string LayerId,
    int Rgb,
    CanvasPoint[][] ClearCmyk)
{
    /// <summary>Whether the material also covers the area outside the artwork,
    /// out to the page edge.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool IncludesPageEdgeMaterial { get; init; }

    /// <summary>Whether a white material is printed as the stock white.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool UsesStockWhite { get; init; }

    /// <summary>Whether the layer's colour was sampled rather than named.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool SampledColor { get; init; }

    /// <summary>Whether the material encloses islands of bare area.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool HasIslands { get; init; }

    /// <summary>Whether white is kept out of the material's islands.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool WithoutWhiteInIslands { get; init; }

    /// <summary>The areas the material lays across the artwork's bare stretches,
    /// if any.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public CanvasPoint[][]? BackgroundCmyk { get; init; }
}
