using System;

namespace VelvaZa.Core.Model;

/// <summary>Decoded document metadata, free of any PDF-library types.</summary>
public sealed class DocumentInfo
{
    /// <summary>
    /// PageCount is required. The other metadata is optional and stays null when the file doesn't
    /// provide it.
    /// </summary>
    public required int PageCount { get; init; }
    public string? Title { get; init; }
    public string? Author { get; init; }
    public string? Creator { get; init; }
    public string? Producer { get; init; }
    public DateTime? CreationDate { get; init; }
    public DateTime? ModificationDate { get; init; }
    /// <summary>PDF version from the file header, e.g. "1.7".</summary>
    public string? PdfVersion { get; init; }
    public long FileSizeBytes { get; init; }
    /// <summary>
    /// Path and name default to empty strings, never null.
    /// </summary>
    public string FilePath { get; init; } = "";
    public string FileName { get; init; } = "";
}
