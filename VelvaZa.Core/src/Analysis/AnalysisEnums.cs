namespace VelvaZa.Core.Analysis;

/// <summary>Ordered by severity: a level at or above Error blocks.</summary>
public enum WarningLevel { Info, Warning, Error }

public enum GuessConfidence { Low, Medium, High }

public enum FontIssue { None, NotEmbedded, Type3 }

/// <summary>Counts the ink of a document's pages.</summary>
public interface IInkCoverageProvider
{
    bool IsAvailable { get; }
    string ProviderName { get; }
    Task<InkCoverageResult> AnalyzeAsync(string filePath, CancellationToken ct = default);
}
