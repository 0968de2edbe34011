/*
 * Carries the fields shared by every analysis result: timing, optional diagnostics, kernel
 * provenance, analyzer id, a UTC timestamp and warnings. It also defines the warning record. JSON
 * output omits the optional fields while they are null.
 */
using System.Text.Json.Serialization;
using VelvaZa.Core.Kernel;
using VelvaZa.PdfCore;

namespace VelvaZa.Core.Analysis;

public abstract class AnalysisResult
{
    public TimeSpan Duration { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public Dictionary<string, double>? PhaseTimingsMs { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public IReadOnlyList<PdfContentDiagnostic>? ContentDiagnostics { get; init; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public KernelProvenance? Kernel { get; set; }

    public string AnalyzerId { get; init; } = "";
    /// <summary>
    /// Stamped in UTC when the object is built, unless an initializer overrides it.
    /// </summary>
    public DateTime AnalyzedAt { get; init; } = DateTime.UtcNow;
    public List<AnalysisWarning> Warnings { get; init; } = new();
}

public sealed class AnalysisWarning
{
    public WarningLevel Level { get; init; }
    /// <summary>
    /// Null for a warning that belongs to no single page.
    /// </summary>
    public int? PageNumber { get; init; }
    public string Code { get; init; } = "";
    public string Message { get; init; } = "";
    public string MessageRu { get; init; } = "";
}
