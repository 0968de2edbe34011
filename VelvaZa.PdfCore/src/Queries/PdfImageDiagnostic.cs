namespace VelvaZa.PdfCore.Queries;

/// <summary>
/// Bounded diagnostic summary.
/// </summary>
public sealed record PdfImageDiagnostic(
    string Code,
    long ObservedCount,
    bool CountMayBeTruncated);
