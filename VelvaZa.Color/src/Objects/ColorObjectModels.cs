/*
 * Enumerations that classify PDF color spaces, wider color families, paint operations, and the
 * coarser image, vector or text category.
 */
using System.Collections.Immutable;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Geometry;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.Color.Objects;

public enum ColorSpaceKind
{
    /// <summary>
    /// Device spaces and ICC-based spaces are listed separately for each component model.
    /// </summary>
    DeviceGray, DeviceRGB, DeviceCMYK,
    IccGray, IccRGB, IccCMYK, IccLab,
    Lab, Indexed, Separation, DeviceN, Other
}

public enum ColorFamily { Gray, RGB, CMYK, Lab, Spot, Other }

public enum PaintKind { Fill, Stroke, Text, StrokeText, Image, ImageMask, Shading }

public enum PaintCategory { Image, Vector, Text }
