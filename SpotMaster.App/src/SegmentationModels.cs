namespace SpotMaster.App;

/// <summary>A point in canvas space, in pixels.</summary>
/// <param name="X">Horizontal canvas coordinate, pixels from the left edge.</param>
/// <param name="Y">Vertical canvas coordinate, pixels from the top edge.</param>
internal readonly record struct CanvasPoint(double X, double Y);

/// <summary>A photo's bounding rectangle in canvas-space pixels.</summary>
/// <param name="TopLeft">Corner of the box nearest the render's origin.</param>
/// <param name="BottomRight">Corner of the box furthest from the origin.</param>
internal sealed record PhotoBox(CanvasPoint TopLeft, CanvasPoint BottomRight)
{
    /// <summary>Tests whether a canvas point lies on or inside this box, edges included.</summary>
    /// <param name="point">The point in canvas pixels.</param>
    internal bool Contains(CanvasPoint point)
        => point.X >= TopLeft.X && point.X <= BottomRight.X
        && point.Y >= TopLeft.Y && point.Y <= BottomRight.Y;

    /// <summary>Returns the overlap with another box; an axis without overlap comes out inverted.</summary>
    /// <param name="other">The box to intersect with.</param>
    internal PhotoBox Intersect(PhotoBox other) => new(
        new CanvasPoint(Math.Max(TopLeft.X, other.TopLeft.X), Math.Max(TopLeft.Y, other.TopLeft.Y)),
        new CanvasPoint(Math.Min(BottomRight.X, other.BottomRight.X), Math.Min(BottomRight.Y, other.BottomRight.Y)));
}

/// <summary>
/// One separation layer's segmentation record: the points picked to segment
/// a layer, the bounding box drawn after, and the traced outline(s) of the mask.
/// </summary>
/// <param name="ImageId">The id of the layer's separation image, or "" for a layer that has none.</param>
/// <param name="Points">Foreground points picked to segment the layer, in canvas space.</param>
/// <param name="Box">The drawn bounding box, in canvas space; null when none was drawn.</param>
/// <param name="Rings">The mask's outline polygon(s), canvas space. Empty for a layer with no mask.</param>
internal sealed record PhotoMask(
    string ImageId,
    CanvasPoint[] Points,
    PhotoBox Box,
    CanvasPoint[][] Rings)
{
    /// <summary>
    /// The layer number that keys the point states of a layer with no mask;
    /// zero when the record carries none.
    /// </summary>
    public int LayerNumber { get; init; }

    /// <summary>The editor's stable layer id; null when the record carries none.</summary>
    [property: System.Text.Json.Serialization.JsonIgnore(
        Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public string? LayerId { get; init; }

    /// <summary>Background points picked for the layer, in canvas space.</summary>
    public CanvasPoint[] ExcludedPoints { get; init; } = [];

    /// <summary>Marks that corrections should use this layer's saved mask. Absent unless set.</summary>
    [property: System.Text.Json.Serialization.JsonIgnore(
        Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public bool UseFrameForCorrections { get; init; }

    /// <summary>The photo segmentation runs in detailed mode.</summary>
    public bool Detailed { get; init; }

    /// <summary>The layer's edge was refined by the user.</summary>
    public bool EdgeRefined { get; init; }

    /// <summary>
    /// The layer's identity: its stable id, falling back to the layer number
    /// with a "photo:" prefix and then to the image id.
    /// </summary>
    internal string Id
    {
        get
        {
            // The stable id wins even when a layer number is also set. Two records for the same
            // layer therefore match only while both carry the id or both lack it.
            if (LayerId != null)
                return LayerId;
            // Zero means no layer number, and negative numbers are treated the same way. Layer 3
            // yields "photo:3". This can coincide with no stable id only if such ids never take
            // that form.
            if (LayerNumber > 0)
                return $"photo:{LayerNumber}";
            // For records with neither an id nor a layer number, the image id becomes the
            // identity. Layers sharing one image would then share this value.
            return ImageId;
        }
    }

    /// <summary>
    /// True when the mask carries any of the newer picks: a layer number,
    /// the detail choice, the edge flag, the corrections frame, or
    /// background points.
    /// </summary>
    internal bool UsesNewPrompts => LayerNumber > 0 || Detailed || EdgeRefined
        || UseFrameForCorrections || ExcludedPoints.Length != 0;

    /// <summary>The number of picks recorded for the layer, either state.</summary>
    internal int PointCount => Points.Length + ExcludedPoints.Length;

    /// <summary>
    /// The layer's area on screen: the bounds of the saved box (or, without
    /// one, the mask's rings) together with every recorded point.
    /// </summary>
    internal PhotoBox DetailArea()
    {
        // A saved box stands in for the whole outline: only its two corners are taken and the
        // rings are skipped, even when the mask extends past the box. Without a box, every vertex
        // of every ring counts. Both kinds of picks then widen the bounds. For example, box
        // (10,10)-(50,40) with an excluded point at (60,5) gives (10,5)-(60,40).
        var points = (Box is { } box
            ? new[] { box.TopLeft, box.BottomRight }
            : Rings.SelectMany(ring => ring)).Concat(Points).Concat(ExcludedPoints).ToArray();
        // With no box, no ring vertices and no picks the array is empty, and Min throws
        // InvalidOperationException. So a caller needs at least one of these before asking for the
        // detail area. Min and Max run per axis, so the two corners can come from different
        // points.
        return new PhotoBox(
            new CanvasPoint(points.Min(point => point.X), points.Min(point => point.Y)),
            new CanvasPoint(points.Max(point => point.X), points.Max(point => point.Y)));
    }
}

/// <summary>
/// A user-drawn mask layer's print flags.
/// </summary>
/// <param name="Name">The layer's name in the output file.</param>
/// <param name="ExcludeFromPrint">Leave the layer out of the print.</param>
internal record struct MaskLayerOptions(string Name, bool ExcludeFromPrint = false)
{
    /// <summary>
    /// The longest name a mask layer may have.
    /// </summary>
    internal const int NameLimit = 80;

    /// <summary>
    /// The underbase white percent the layer contributes, 1–100, or null.
    /// </summary>
    [property: System.Text.Json.Serialization.JsonIgnore(
        Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public int? WhitePercent { get; set; }

    /// <summary>
    /// True when the options are safe to use: the white percent, if any, lies
    /// in range, and a name, if any, is short, not blank and free of control
    /// characters.
    /// </summary>
    internal bool IsValid => WhitePercent is null or >= 1 and <= 100
        && (Name is null
            || Name is { Length: <= NameLimit }
            && !string.IsNullOrWhiteSpace(Name)
            && !Name.Any(char.IsControl));
}

/// <summary>
/// A mask layer created by this app.
/// </summary>
/// <param name="Id">"manual:" plus a GUID without dashes.</param>
/// <param name="Number">The layer's number.</param>
internal sealed record ManualMask(string Id, int Number)
{
    /// <summary>
    /// The layer-id prefix that marks a mask layer created by this app
    /// rather than reconstructed from the source file.
    /// </summary>
    internal const string IdPrefix = "manual:";

    /// <summary>True when the layer was created by this app rather than reconstructed from the source file.</summary>
    /// <param name="id">The layer id.</param>
    internal static bool IsId(string id)
        => id.StartsWith(IdPrefix, StringComparison.Ordinal)
        && Guid.TryParseExact(id.AsSpan(IdPrefix.Length), "N", out _);

    /// <summary>
    /// True when the layer serves as a selective underbase. Absent unless set.
    /// </summary>
    [property: System.Text.Json.Serialization.JsonIgnore(
        Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public bool IsSelectiveUnderbase { get; init; }
}
