/*
 * Picks which part of a path's geometry applies: both, fill only, or stroke only.
 */
namespace VelvaZa.PdfCore.Geometry;

public enum PdfGeometryPart
{
    FillAndStroke,
    Fill,
    Stroke
}
