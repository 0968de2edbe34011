namespace SpotMaster.App;

using System.Text.Json.Serialization;

/// <summary>One mask brush gesture.</summary>
internal sealed record MaskStroke(
    CanvasPoint[] Points,
    double Diameter,
    bool Erase)
{
    /// <summary>The stroke's filled area on the canvas as closed rings, outer rings
    /// and holes alike; null for a stroke given by its brushed points.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public CanvasPoint[][]? Area { get; init; }

    /// <summary>A stroke given by its filled area rather than by brushed points.</summary>
    internal static MaskStroke FromArea(CanvasPoint[][] area, bool erase = false)
        => new([], 0d, erase) { Area = area };

    /// <summary>The anchor point recorded with the stroke, if any.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public CanvasPoint? PhotoAnchor { get; init; }

    /// <summary>Whether the stroke was generated as an automatic underbase rather than drawn.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool IsAutomaticUnderbase { get; init; }

    /// <summary>The stroke's object identity in the PDF, if it has one.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? PdfObjectId { get; init; }

    /// <summary>Whether the stroke covers a point, within its reach.</summary>
    internal bool Contains(CanvasPoint point, double tolerance = 0)
    {
        var area = Area;
        if (area is not null)
            return ContainsArea(area, point);

        if (Points.Length == 0)
            return false;
        var radius = Diameter / 2d + tolerance;
        // Squared distances are compared, so no square root is needed; a diameter of 10 with
        // tolerance 1 gives a radius of 6 and a reach of 36.
        var reach = radius * radius;
        // Starting at the first point makes the first segment zero-length, so a single-point
        // stroke still hits within the radius of that point.
        var from = Points[0];
        foreach (var to in Points)
        {
            // Distance to the segment, not to its endpoints, so a fast stroke
            // does not skip points between samples.
            var dx = to.X - from.X;
            var dy = to.Y - from.Y;
            var qx = point.X - from.X;
            var qy = point.Y - from.Y;
            var length = dx * dx + dy * dy;
            // Repeated points give a zero-length segment, which is measured to its start instead
            // of dividing by zero.
            var t = length == 0d
                ? 0d
                : System.Math.Clamp((qx * dx + qy * dy) / length, 0d, 1d);
            var ex = qx - t * dx;
            var ey = qy - t * dy;
            if (ex * ex + ey * ey <= reach)
                return true;
            from = to;
        }

        return false;
    }

    /// <summary>Whether a point is inside a set of rings, by the even-odd rule, so a
    /// ring inside another counts as a hole.</summary>
    internal static bool ContainsArea(CanvasPoint[][] rings, CanvasPoint point)
    {
        var inside = false;
        foreach (var ring in rings)
        {
            // Starting from the last point tests the closing edge, so rings need not repeat their
            // first point.
            var previous = ring[^1];
            foreach (var current in ring)
            {
                // The strict comparison on both ends only passes when the edge's Y values differ,
                // so the division never meets a zero height.
                if (previous.Y > point.Y != current.Y > point.Y
                    && point.X < (current.X - previous.X) * (point.Y - previous.Y)
                                / (current.Y - previous.Y) + previous.X)
                {
                    // The flag carries across rings rather than resetting, which is what makes
                    // nested rings holes.
                    inside = !inside;
                }
                previous = current;
            }
        }

        return inside;
    }
}
