namespace VelvaZa.PdfCore.Queries;

/// <summary>Support status paired with every exposed query analysis field.</summary>
public sealed record PdfCoverage(PdfCoverageState State, string Scope, IReadOnlyList<string> Reasons);
