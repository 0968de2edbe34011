/*
 * Holds a versioned query for the effective geometry of a bound source, whose validation reuses
 * path-query checks and option checks, plus records for painted areas as rings, coverage and
 * bounds.
 */
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.PdfCore.Geometry;

public sealed record PdfEffectiveGeometryQuery(
    SourceBinding Target,
    PdfGeometryOptions? Options = null,
    int Version = 1)
{
    /// <summary>
    /// Throws on the first failure and returns nothing; when Options is null, a default option set
    /// is validated in its place.
    /// </summary>
    public void Validate()
    {
        // A null Target is rejected here before it reaches PdfPathIdentity.FromSource.
        if (Version != 1 || Target is null) {
            throw new ArgumentException("Unsupported effective geometry query");
        }

        // Reuses path-query validation, so any target that PdfPathGeometryQuery rejects fails here
        // too.
        new PdfPathGeometryQuery(Target, PdfPathIdentity.FromSource(Target).InstanceId, 1).Validate();
        (Options ?? new(0.01, PdfGeometryPart.FillAndStroke, 20000, 1_000_000)).Validate();
    }
}

public sealed record PdfAreaRing(IReadOnlyList<PdfPoint> Points, bool IsHole);

public sealed record PdfAreaBounds(double X0, double Y0, double X1, double Y1);

public sealed record PdfPaintArea(
    bool Requested,
    bool PaintEnabled,
    PdfCoverage Coverage,
    IReadOnlyList<PdfAreaRing> Rings,
    double? AreaMm2,
    PdfBounds Bounds);
