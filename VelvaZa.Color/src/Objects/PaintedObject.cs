namespace VelvaZa.Color.Objects;

// PaintKind stands twice; the seven-value enum in ColorObjectModels.cs is built (see README).
#if PAINT_KIND_FIVE_VALUE_COPY
/// <summary>What exactly is painted.</summary>
public enum PaintKind
{
    /// <summary>Fill by area — path edges.</summary>
    Fill,
    /// <summary>Stroke — contour of width lineWidth.</summary>
    Stroke,
    /// <summary>Text: filled glyphs.</summary>
    Text,
    /// <summary>Text: stroked glyph outlines.</summary>
    TextStroke,
    /// <summary>Image XObject/inline — a mask-stencil (ImageMask) or with an own color space.</summary>
    Image,
}
#endif

/// <summary>A painted region with its color space — the element of the page object list.</summary>
public sealed class PaintedObject
{
    /// <summary>Index in z-order across the whole page (0 — bottom layer).</summary>
    public int Index { get; init; }

    /// <summary>Object kind: fill / stroke / text / image.</summary>
    public PaintKind Kind { get; init; }

    /// <summary>Color space the object is painted in.</summary>
    public required ColorSpaceDescriptor ColorSpace { get; init; }

    /// <summary>Color components in the color space's native form, as text (e.g. "0.2" for gray).</summary>
    public string? Color { get; init; }

    /// <summary>Optional content layer name, if any.</summary>
    public string? Layer { get; init; }

    /// <summary>Number of the group that surrounds the object, or null.</summary>
    public int? LayoutGroup { get; init; }

    /// <summary>Default color space substituted for this object's color. <c>null</c> for ordinary objects whose color resolved explicitly.</summary>
    public string? DefaultSubstitute { get; init; }

    /// <summary>Overprint (op/OP set to true).</summary>
    public bool Overprint { get; init; }

    /// <summary>Overprint Mode: 1 — a component equal to 0 doesn't change the plate, 0 — default.</summary>
    public int OverprintMode { get; init; }

    /// <summary>Constant alpha of the painting (1 — opaque).</summary>
    public double Alpha { get; init; } = 1.0;

    /// <summary>Product of the alphas of the enclosing transparency groups.</summary>
    public double GroupAlpha { get; init; } = 1.0;

    /// <summary>Constant alpha combined with the group alpha.</summary>
    public double EffectiveAlpha => Alpha * GroupAlpha;

    /// <summary>Blend mode (BM) name.</summary>
    public string? BlendMode { get; init; }

    /// <summary>Painted under an active soft mask.</summary>
    public bool UnderSoftMask { get; init; }

    /// <summary>True if the constant alpha is below 1, or the object is inside a transparency group, or under a soft mask.</summary>
    public bool HasTransparency => Alpha < 1.0 || InTransparencyGroup || UnderSoftMask;

    /// <summary>Painted inside a transparency group.</summary>
    public bool InTransparencyGroup { get; init; }

    /// <summary>Painted inside a tiling pattern.</summary>
    public bool InPattern { get; init; }

    /// <summary>Bounding box on the page. Empty — the object isn't visible.</summary>
    public RectD BBox { get; init; }

    /// <summary>Unprocessed bounding box, for diagnostics.</summary>
    public RectD RawBBox { get; init; }

    /// <summary>Separate painted regions. <c>null</c> — one part equal to BBox.</summary>
    public IReadOnlyList<RectD>? Parts { get; init; }

    /// <summary>Regions to highlight: <see cref="Parts"/> if set, otherwise the whole <see cref="BBox"/> — none when it is empty.</summary>
    public IEnumerable<RectD> HighlightBoxes
        => Parts ?? (BBox.IsEmpty ? Array.Empty<RectD>() : new[] { BBox });

    /// <summary>Nesting depth of groups.</summary>
    public int GroupDepth { get; init; }

    /// <summary>Image width in pixels.</summary>
    public int ImageWidth { get; init; }

    /// <summary>Image height in pixels.</summary>
    public int ImageHeight { get; init; }

    /// <summary>Image placement matrix.</summary>
    public Matrix2D? ImageTransform { get; init; }

    /// <summary>Text content.</summary>
    public string? Text { get; init; }

    /// <summary>Visible — the bbox isn't empty.</summary>
    public bool IsVisible => !BBox.IsEmpty;

    /// <summary>Category for statistics: text, image or vector.</summary>
    public PaintCategory Category => Kind switch
    {
        PaintKind.Text or PaintKind.StrokeText => PaintCategory.Text,
        PaintKind.Image => PaintCategory.Image,
        _ => PaintCategory.Vector,
    };

    /// <summary>
    /// Diagnostic form: index, kind, color space key, then the box as formatted by RectD. Example
    /// for object 3, a Fill with BBox (10, 20, 30.5, 40): "#3 Fill &lt;key&gt; [10 20 30.5 40]". A
    /// box emptied by Intersect prints as [0 0 0 0].
    /// </summary>
    public override string ToString() => $"#{Index} {Kind} {ColorSpace.Key} {BBox}";
}
