using System.Collections.Generic;

namespace VelvaZa.Core.Model;

/// <summary>Decoded description of an image's color space.</summary>
public sealed class ColorSpaceInfo
{
    /// <summary>/Device* or /ICCBased.</summary>
    public required ColorSpaceType Type { get; init; }

    /// <summary>Component count for DeviceRGB (3) / DeviceCMYK (4) / DeviceGray (1) and /ICCBased.</summary>
    public int? Components { get; init; }

    /// <summary>Embedded ICC profile description (e.g. "sRGB IEC61966-2.1"), null when not extractable.</summary>
    public string? IccProfileDescription { get; init; }

    /// <summary>ICC /N keyword ("RGB", "CMYK", "GRAY", "Lab", …).</summary>
    public string? IccColorSpace { get; init; }

    /// <summary>ICC profile version string (e.g. "2.1.0"), null when unknown.</summary>
    public string? IccVersion { get; init; }

    /// <summary>Separation ink name ("All", "None" = registration/no-op).</summary>
    public string? ColorantName { get; init; }

    /// <summary>DeviceN /Colorants names.</summary>
    public IReadOnlyList<string>? ColorantNames { get; init; }

    /// <summary>Indexed /Base device color space name.</summary>
    public ColorSpaceType? BaseColorSpace { get; init; }

    /// <summary>The colour space this one is derived from — an <see cref="ColorSpaceType.Indexed"/> space's base. Null for direct spaces.</summary>
    public ColorSpaceInfo? Base { get; init; }

    /// <summary>
    /// Defaults to empty, so Name is never null.
    /// </summary>
    public string Name { get; init; } = "";

    /// <summary>Device RGB or an ICC profile with an RGB interpretation, or an Indexed space over an RGB base.</summary>
    public bool IsRgb => Type is ColorSpaceType.DeviceRGB or ColorSpaceType.CalRGB
        || (Type == ColorSpaceType.ICCBased && (IccColorSpace is { } pr ? pr.Trim() == "RGB" : Components == 3))
        || (Type is ColorSpaceType.Indexed && (Base is { } b ? b.IsRgb
            : BaseColorSpace is ColorSpaceType.DeviceRGB or ColorSpaceType.CalRGB));

    /// <summary>Device CMYK or an ICC profile with a CMYK interpretation.</summary>
    public bool IsCmyk => Type == ColorSpaceType.DeviceCMYK
        || (Type == ColorSpaceType.ICCBased && (IccColorSpace is { } pr ? pr.Trim() == "CMYK" : Components == 4))
        || (Type == ColorSpaceType.Indexed && (Base?.IsCmyk ?? BaseColorSpace == ColorSpaceType.DeviceCMYK));

    /// <summary>Device Gray or an ICC profile with a GRAY interpretation.</summary>
    public bool IsGray => Type is ColorSpaceType.DeviceGray or ColorSpaceType.CalGray
        || (Type == ColorSpaceType.ICCBased && (IccColorSpace is { } pr ? pr.Trim() == "GRAY" : Components == 1));

    /// <summary>Separation/DeviceN — spot ink.</summary>
    public bool IsSpot => Type is ColorSpaceType.Separation or ColorSpaceType.DeviceN;

    /// <summary>
    /// ICCBased falls back from the description to the /N keyword, then to the component count.
    /// Indexed prefers the decoded Base over the BaseColorSpace name. When both are null, the
    /// parentheses are empty, as they are for a Separation without ColorantName.
    /// </summary>
    public override string ToString() => Type switch
    {
        ColorSpaceType.ICCBased => $"ICCBased ({IccProfileDescription ?? IccColorSpace ?? $"N={Components}"})",
        ColorSpaceType.Separation => $"Separation ({ColorantName})",
        ColorSpaceType.DeviceN => $"DeviceN ({string.Join(", ", ColorantNames ?? [])})",
        ColorSpaceType.Indexed => $"Indexed (base: {Base?.ToString() ?? BaseColorSpace?.ToString()})",
        _ => Type.ToString()
    };
}
