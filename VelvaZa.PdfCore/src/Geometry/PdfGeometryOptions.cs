/*
 * Holds tolerance, part, vertex and work limits for geometry analysis; construction checks
 * nothing, so callers must run Validate to reject out-of-range values.
 */
namespace VelvaZa.PdfCore.Geometry;

/// <summary>Deterministically validated geometry-analysis policy.</summary>
public sealed record PdfGeometryOptions(double ToleranceMm = .01,
    PdfGeometryPart Part = PdfGeometryPart.FillAndStroke,
    int MaximumVertices = 20000,
    int MaximumWork = 1000000)
{
    public void Validate()
    {
        // IsFinite also rejects NaN and infinities; the defaults (0.01 mm, 20000 vertices, 1000000
        // work) all pass, while 25000 vertices throws.
        if (!double.IsFinite(ToleranceMm) || ToleranceMm is < .000001 or > 1 ||
            !Enum.IsDefined(Part) || MaximumVertices is < 16 or > 20000 ||
            MaximumWork is < 100 or > 2000000)
            throw new ArgumentException("Geometry requires tolerance 0.000001..1 mm, vertices 16..20000 and work 100..2000000");
    }
}
