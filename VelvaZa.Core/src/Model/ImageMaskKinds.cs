namespace VelvaZa.Core.Model;

/// <summary>
/// When several flags are set, the earlier kind wins. For example, a soft mask plus a stencil
/// stream gives SoftMask.
/// </summary>
public static class ImageMaskKinds
{
    /// <summary>
    /// The image's transparency definition — a soft mask wins over an explicit stencil mask stream,
    /// which in turn wins over a colour-key mask.
    /// </summary>
    public static ImageMaskKind From(bool softMaskChild, bool hasExplicitMask, bool explicitMaskStream)
        => softMaskChild ? ImageMaskKind.SoftMask
         : explicitMaskStream ? ImageMaskKind.StencilMask
         : hasExplicitMask ? ImageMaskKind.ColourKeyMask
         : ImageMaskKind.None;
}
