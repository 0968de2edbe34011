
namespace VelvaZa.PdfCore.Queries;

/// <summary>
/// Describes one traversal-time occurrence of one image.
/// </summary>
public sealed record PdfImageInstance(
    int ImageIndex,
    SourceBinding Source,
    PdfObjectId? ImageObject,
    string ResourceName,
    int? PixelWidth,
    int? PixelHeight,
    int? BitsPerComponent,
    bool IsImageMask,
    string DeclaredColorSpace,
    bool HasExplicitMask,
    bool HasSoftMask,
    bool Interpolate,
    PdfMatrix? Matrix,
    PdfImageSampling Sampling,
    int ClipConstraintCount,
    PdfCoverage PixelMetadata,
    PdfCoverage Placement,
    PdfCoverage ClipConstraints,
    bool IsInline = false)
{
    /// <summary>Identity derived from <see cref="ImageObject"/> and <see cref="Source"/>.</summary>
    public PdfImageIdentity Identity => PdfImageIdentity.Create(ImageObject, Source);
    public PdfImageMaskMetadata? SoftMask { get; init; }
    public PdfImageMaskMetadata? ExplicitMask { get; init; }
    public PdfBounds? ClipBounds { get; init; }
    /// <summary>The fill alpha (ca) in force where the image was painted.</summary>
    public double FillAlpha { get; init; } = 1;
}

/// <summary>The sample grid of an image's mask, where it is known.</summary>
public sealed record PdfImageMaskMetadata(int? PixelWidth, int? PixelHeight, PdfCoverage Dimensions);

/// <summary>A colour image's own grid and those of its masks.</summary>
public sealed record PdfColourImageMetadata(bool IsImageMask, int? PixelWidth, int? PixelHeight, PdfColourMaskGrid? SoftMask, PdfColourMaskGrid? ExplicitMask);

public sealed record PdfColourMaskGrid(int? PixelWidth, int? PixelHeight, PdfCoverageState State, IReadOnlyList<string> Reasons);
