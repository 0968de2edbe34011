/*
 * Immutable records that describe paint colour, clipping and stroke settings, plus a test for pure
 * device white.
 */
namespace VelvaZa.PdfCore;

public sealed record PdfPaint(
    string Space,
    IReadOnlyList<double> Components,
    IReadOnlyList<string> SpotNames,
    PdfObjectId? Resource,
    bool IsKnown)
{
    /// <summary>
    /// True only for known paint with gray 1, RGB all 1, or CMYK all 0. For example, CMYK [0,0,0,0]
    /// counts as white, but a wrong component count or any other space gives false.
    /// </summary>
    public bool IsDeviceWhite => IsKnown && Space switch
    {
        "DeviceGray" => Components.Count == 1 && Components[0] == 1.0,
        "DeviceRGB" => Components.Count == 3 && Components.All(v => v == 1.0),
        "DeviceCMYK" => Components.Count == 4 && Components.All(v => v == 0.0),
        _ => false
    };
}

public sealed record ClipConstraint(
    string Kind,
    IReadOnlyList<VectorSegment> Segments,
    FillRule Rule,
    SourceBinding? Source);

public sealed record StrokeStyle(
    double Width,
    int Cap,
    int Join,
    double MiterLimit,
    IReadOnlyList<double> Dash,
    double DashPhase);
