/*
 * Holds the print color options as an immutable record whose properties carry explicit JSON names,
 * so System.Text.Json reads and writes them under those camel-case keys.
 */
using System.Text.Json.Serialization;

namespace VelvaZa.Core.Printing;

/// <summary>
/// Every parameter has a default, so new PrintColorSettings() gives Printer mode, relative
/// colorimetric intent, and Bpc and ScreenProof on.
/// </summary>
public sealed record PrintColorSettings(
    PrintColorMode       Mode          = PrintColorMode.Printer,
    string?              RgbProfile    = null,
    string?              CmykCondition = null,
    Model.RenderingIntent Intent       = Model.RenderingIntent.RelativeColorimetric,
    bool                 Bpc           = true,
    bool                 ScreenProof   = true)
{
    /// <summary>
    /// Each explicit property replaces the generated one, so its initializer must copy the
    /// same-named parameter; without it the constructor argument would be lost.
    /// </summary>
    [JsonPropertyName("mode")]          public PrintColorMode Mode { get; init; } = Mode;
    [JsonPropertyName("rgbProfile")]    public string? RgbProfile { get; init; } = RgbProfile;
    [JsonPropertyName("cmykCondition")] public string? CmykCondition { get; init; } = CmykCondition;
    [JsonPropertyName("intent")]        public Model.RenderingIntent Intent { get; init; } = Intent;
    [JsonPropertyName("bpc")]           public bool Bpc { get; init; } = Bpc;
    [JsonPropertyName("screenProof")]   public bool ScreenProof { get; init; } = ScreenProof;
}
