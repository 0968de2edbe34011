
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
}
