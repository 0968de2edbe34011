namespace VelvaZa.Core.Printing;

using System.Text.Json.Serialization;

/// <summary>
/// Declarative settings for a print job. Pure
/// value; the UI edits it and the engine consumes it. Defaults reproduce the
/// MVP behaviour: actual size, autorotate on, no duplex, no raster, no colour
/// management.
/// </summary>
public sealed record PrintPreferences(
    [property: JsonPropertyName("scale")] double Scale = 100,
    [property: JsonPropertyName("fit")] bool Fit = false,
    [property: JsonPropertyName("center")] bool Center = true,
    [property: JsonPropertyName("left")] double Left = 0,
    [property: JsonPropertyName("top")] double Top = 0,
    [property: JsonPropertyName("autoRotate")] bool AutoRotate = true,
    [property: JsonPropertyName("duplex")] PrintDuplex Duplex = PrintDuplex.Off,
    [property: JsonPropertyName("rasterDpi")] int RasterDpi = 0,
    [property: JsonPropertyName("color")] PrintColorSettings? Color = null);
