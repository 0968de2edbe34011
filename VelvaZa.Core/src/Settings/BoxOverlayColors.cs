/*
 * Holds the five page-box overlay colors as #RRGGBB strings, which JSON serialization reads and
 * writes under camel-case property names.
 */
using System.Text.Json.Serialization;

namespace VelvaZa.Core.Settings;

/// <summary>
/// The editable box-overlay colors (#RRGGBB).
/// </summary>
public sealed class BoxOverlayColors
{
    /// <summary>
    /// Each color starts with a default value, so a JSON object that lacks a key keeps that
    /// default.
    /// </summary>
    [JsonPropertyName("mediaBox")]
    public string MediaBox { get; set; } = "#FF0000";

    [JsonPropertyName("cropBox")]
    public string CropBox { get; set; } = "#00FF00";

    [JsonPropertyName("bleedBox")]
    public string BleedBox { get; set; } = "#0000FF";

    [JsonPropertyName("trimBox")]
    public string TrimBox { get; set; } = "#FF00FF";

    [JsonPropertyName("artBox")]
    public string ArtBox { get; set; } = "#FFFF00";
}
