namespace VelvaZa.PdfCore.Composition;

/// <summary>Viewport geometry imported with a page.</summary>
public enum PdfPageImportMode
{
    /// <summary>Finite normalized CropBox; normal orientation starts at zero.</summary>
    NormalizedCrop,
    /// <summary>Finite normalized MediaBox; normal orientation starts at zero.</summary>
    NormalizedMedia,
    /// <summary>Original finite MediaBox; orientation is unchanged.</summary>
    RawMedia
}
