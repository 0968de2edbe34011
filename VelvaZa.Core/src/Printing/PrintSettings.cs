using System.Text.Json.Serialization;

namespace VelvaZa.Core.Printing;

/// <summary>
/// The dialog's settings. One instance, kept across sessions: the printer name, each
/// printer's last options, the measurement units, the range mode and collation.
/// </summary>
public sealed class PrintSettings
{
    [JsonPropertyName("lastPrinter")] public string? LastPrinter { get; set; }
    [JsonPropertyName("units")] public PrintUnits Units { get; set; }
    [JsonPropertyName("rangeMode")] public PrintRangeMode RangeMode { get; set; }
    /// <summary>
    /// Collation starts on until the user changes it.
    /// </summary>
    [JsonPropertyName("collate")] public bool Collate { get; set; } = true;

    /// <summary>
    /// Keyed by printer name; a new instance compares names ignoring case.
    /// </summary>
    [JsonPropertyName("printers")]
    public Dictionary<string, PrintPreferences> Printers { get; set; }
        = new(StringComparer.OrdinalIgnoreCase);
}
