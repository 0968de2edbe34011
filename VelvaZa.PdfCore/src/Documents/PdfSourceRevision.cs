namespace VelvaZa.PdfCore.Documents;

/// <summary>Whole-file identity of captured source bytes.</summary>
public sealed record PdfSourceRevision(string Sha256, long Bytes, string CaptureMethod);

/// <summary>Progress for a source capture that may copy a large selected PDF before opening it.</summary>
public sealed record PdfSourceCaptureProgress(long BytesDone, long TotalBytes, bool CopiesInput);
