namespace VelvaZa.DieCut.Pdf;

/// <summary>A failure reported by qpdf or found in the PDF data it returned.</summary>
public sealed class DieCutPdfException(string message) : Exception(message);
