using System;
using System.Text.Json.Serialization;
using VelvaZa.Core.Analysis;
using VelvaZa.PdfCore.Queries;
using VelvaZa.Localization;

namespace VelvaZa.Core.Model;

/// <summary>Everything we know about one embedded image.</summary>
public sealed class ImageInfo
{
    /// <summary>
    /// Backing fields let WithGeometry set these on a clone while the public properties stay
    /// init-only.
    /// </summary>
    private PlacementBox? _raw, _visible;
    private bool _clipResolved;
    private double? _pageW, _pageH, _alpha;
    private string? _sourceKey, _layoutKey;
    private ImageOrientation _orientation;
    /// <summary>Name of the image XObject (e.g. "Im3").</summary>
    public string Name { get; init; } = "";

    /// <summary>Source width in pixels.</summary>
    public int PixelWidth { get; init; }

    /// <summary>Source height in pixels.</summary>
    public int PixelHeight { get; init; }

    /// <summary>Bits per component (1, 2, 4, 8, 16). Image masks are 1.</summary>
    public int BitsPerComponent { get; init; }

    /// <summary>Decoded color space.</summary>
    public ColorSpaceInfo? ColorSpace { get; init; }

    /// <summary>True when the image is a stencil mask (/ImageMask true) — 1-bit, the fill color is painted wherever the mask is set.</summary>
    public bool IsImageMask { get; init; }

    /// <summary>Horizontal effective ppi, null when the image is never drawn.</summary>
    public double? EffectivePpiX { get; init; }

    /// <summary>Vertical effective ppi.</summary>
    public double? EffectivePpiY { get; init; }

    /// <summary>Whether this image carries any transparency, and how.</summary>
    public MaskCarrier.State MaskCarrier { get; init; }

    /// <summary>How (if at all) the image's transparency is defined — soft mask, stencil mask, colour-key mask or none.</summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public ImageMaskKind MaskKind { get; set; }
    /// <summary>Dimensions of the soft-mask SMask image (distinct from the image's own pixel size). Null when the image carries no /SMask.</summary>
    public int? MaskPixelWidth { get; init; }
    /// <summary>Pixel height of the soft-mask SMask image. Null when the image carries no /SMask.</summary>
    public int? MaskPixelHeight { get; init; }

    /// <summary>
    /// The image's effective rendered size in points — the area it covers on the page after the placement
    /// matrix and clipping; <c>null</c> when it isn't drawn or is fully clipped away.
    /// </summary>
    public double? RenderedWidthPt { get; init; }
    /// <summary>Effective rendered height in points — see <see cref="RenderedWidthPt"/>.</summary>
    public double? RenderedHeightPt { get; init; }

    /// <summary>
    /// Visible (clipped) width in mm — the size of the part of the image that is actually painted.
    /// Null when the image is never drawn or entirely clipped away.
    /// </summary>
    public double? PlacedWidthMm { get; init; }
    /// <summary>Visible (clipped) height in mm — see <see cref="PlacedWidthMm"/>.</summary>
    public double? PlacedHeightMm { get; init; }

    /// <summary>Effective rotation in degrees (vector part of the placement matrix).</summary>
    public double? RotationDeg { get; init; }

    /// <summary>Effective skew in degrees.</summary>
    public double? SkewDeg { get; init; }

    /// <summary>1-based page number the image appears on.</summary>
    public int PageNumber { get; init; }

    /// <summary>0-based index of the image in draw order.</summary>
    public int PageImageIndex { get; init; }

    /// <summary>Primary filter name or null.</summary>
    public string? Filter { get; init; }

    /// <summary>Raw (uncropped) placement box in PDF points; null when never drawn. Not serialised.</summary>
    [JsonIgnore] public PlacementBox? RawBox { get => _raw; init => _raw = value; }

    /// <summary>Whether the clip of the placement was resolved. Delivered by <c>WithGeometry</c>.</summary>
    [JsonIgnore] public bool ClipResolved { get => _clipResolved; init => _clipResolved = value; }

    /// <summary>Page size in points, for coverage denominators. Stored through <see cref="WithGeometry"/>.</summary>
    [JsonIgnore] public double? PageWidthPt { get => _pageW; init => _pageW = value; }
    /// <summary>Page height in points — see <see cref="PageWidthPt"/>.</summary>
    [JsonIgnore] public double? PageHeightPt { get => _pageH; init => _pageH = value; }

    /// <summary>Visible (clipped) box in PDF points.</summary>
    [JsonIgnore] public PlacementBox? VisibleBox { get => _visible; init => _visible = value; }

    /// <summary>
    /// Constant non-stroking alpha over the image's footprint. Delivered by <c>WithGeometry</c>.
    /// </summary>
    [JsonIgnore] public double? Alpha { get => _alpha; init => _alpha = value; }

    /// <summary>
    /// Content-equivalence key for the source pixels; null when not annotated.
    /// </summary>
    [JsonIgnore] public string? SourceKey { get => _sourceKey; init => _sourceKey = value; }
    /// <summary>Source-level geometry key.</summary>
    [JsonIgnore] public string? LayoutKey { get => _layoutKey; init => _layoutKey = value; }

    /// <summary>Delivered by <c>WithGeometry</c>, as for <see cref="Alpha"/>.</summary>
    [JsonIgnore] public ImageOrientation Orientation { get => _orientation; init => _orientation = value; }

    /// <summary>
    /// Returns a copy of this image with the geometry fields set.
    /// </summary>
    public ImageInfo WithGeometry(PlacementBox? raw, PlacementBox? visible, bool clipResolved,
        double? pageW, double? pageH, double? alpha, string? SourceKey, string? LayoutKey, ImageOrientation Orientation)
    {
        // MemberwiseClone makes a shallow copy, so reference members such as ColorSpace are shared
        // with the original. The original instance is never modified.
        var copy = (ImageInfo)MemberwiseClone();
        // Every geometry field is overwritten, including with null, so stale values from the
        // source instance never carry over.
        copy._raw = raw; copy._visible = visible; copy._clipResolved = clipResolved;
        copy._pageW = pageW; copy._pageH = pageH; copy._alpha = alpha;
        copy._sourceKey = SourceKey;
        copy._layoutKey = LayoutKey;
        copy._orientation = Orientation;
        return copy;
    }

    /// <summary>The box was clipped to nothing.</summary>
    [JsonIgnore]
    public bool IsHidden => VisibleBox is { } v && v.IsEmpty;

    /// <summary>Visible width in mm = VisibleBox width @ 72 pt/inch.</summary>
    [JsonIgnore]
    public double? VisibleWidthMm => VisibleBox is { } v ? v.Width * 25.4 / 72.0 : null;

    /// <summary>Visible height in mm.</summary>
    [JsonIgnore]
    public double? VisibleHeightMm => VisibleBox is { } v ? v.Height * 25.4 / 72.0 : null;

    /// <summary>True when the effective color space is RGB.</summary>
    [JsonIgnore]
    public bool IsRgb => ColorSpace?.IsRgb == true;

    /// <summary>True when the effective color space is CMYK.</summary>
    [JsonIgnore]
    public bool IsCmyk => ColorSpace?.IsCmyk == true;

    /// <summary>True for 1-bit images (masks or 1bpc raster).</summary>
    [JsonIgnore]
    public bool IsOneBit => IsImageMask || BitsPerComponent == 1;

    /// <summary>The lower of the two axis ppi values — the real "effective resolution" the rules use.</summary>
    [JsonIgnore]
    public double? MinEffectivePpi
    {
        // Both null gives null. One axis missing gives the other one. Example: 300 × 150 ppi gives
        // 150.
        get
        {
            // Both axes must be present before taking the minimum, otherwise the result falls back
            // to whichever axis exists.
            if (EffectivePpiX.HasValue && EffectivePpiY.HasValue)
                return Math.Min(EffectivePpiX.Value, EffectivePpiY.Value);
            return EffectivePpiX ?? EffectivePpiY;
        }
    }

    /// <summary>
    /// Image masks are checked first, so a mask always gets the localized label whatever ColorSpace
    /// holds. A missing colour space shows "?".
    /// </summary>
    public string ColorSpaceLabel => IsImageMask ? Texts.Images.ImageInfo_ColorSpaceLabel : ColorSpace is null ? "?" : ShortLabel(ColorSpace);

    /// <summary>Short human-readable color-space description for the thumbnail caption.</summary>
    public static string ShortLabel(ColorSpaceInfo cs)
    {
        // CMYK is tested before RGB and Gray, so the first match wins. An Indexed space over an
        // RGB base yields "RGB". Anything else shows its component count, which is empty when
        // Components is null.
        var basic = cs.IsCmyk ? "CMYK" : cs.IsRgb ? "RGB" : cs.IsGray ? "Gray" : $"N={cs.Components}";
        // The ICC label includes the trimmed, truncated profile description when there is one,
        // e.g. "ICC RGB (sRGB IEC61966-2.1)". Indexed recurses into the decoded Base first and
        // falls back to the base type name.
        return cs.Type switch
        {
            ColorSpaceType.ICCBased when !string.IsNullOrEmpty(cs.IccProfileDescription)
                => $"ICC {basic} ({Truncate(cs.IccProfileDescription!.Trim())})",
            ColorSpaceType.ICCBased => $"ICC {basic}",
            ColorSpaceType.Indexed => cs.Base is not null
                ? "Indexed → " + ShortLabel(cs.Base) : $"Indexed → {cs.BaseColorSpace}",
            ColorSpaceType.Separation => Texts.Images.ImageInfo_ShortLabel(cs.ColorantName),
            ColorSpaceType.DeviceN => $"DeviceN ({Truncate(string.Join(", ", cs.ColorantNames ?? []))})",
            _ => cs.Type.ToString()
        };
    }

    public override string ToString()
    {
        // The ppi suffix is left out when neither axis has a resolution.
        var ppi = MinEffectivePpi is { } p ? $" @ {ResolutionSummary.PpiNumber(p)} ppi" : "";
        return $"{Name}: {PixelWidth}×{PixelHeight} {BitsPerComponent}bpc {ColorSpace}{ppi}";
    }
    /// <summary>
    /// Caps text at 32 characters: a 40-character string becomes its first 31 characters plus "…".
    /// </summary>
    internal static string Truncate(string s) => s.Length <= 32 ? s : s[..31] + "…";
}
