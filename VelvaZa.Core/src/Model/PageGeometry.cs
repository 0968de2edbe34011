/*
 * Converts a page's PDF boxes from points into millimetre rectangles in displayed orientation.
 * From maps each box through ToDisplayPt, which builds a coordinate transform from the effective
 * MediaBox and the normalized rotation. Map then scales the result to millimetres. A missing
 * optional box keeps a null rectangle, while Media and Crop always get one.
 */
using System.Runtime.CompilerServices;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.Core.Model;

public readonly record struct BleedPerSide(double Left, double Bottom, double Right, double Top)
{
    /// <summary>
    /// With a tolerance of 0.01 mm, these three comparisons together require all four sides to be
    /// equal within it.
    /// </summary>
    public bool IsUniform => Math.Abs(Left - Right) < 0.01
                          && Math.Abs(Top - Bottom) < 0.01
                          && Math.Abs(Left - Top) < 0.01;

    /// <summary>
    /// A non-uniform bleed also returns 0, so 0 alone does not mean no bleed; check IsUniform.
    /// </summary>
    public double Uniform => IsUniform ? Left : 0;

    public override string ToString() => IsUniform
        ? $"{Left:F1} mm"
        : $"L:{Left:F1} B:{Bottom:F1} R:{Right:F1} T:{Top:F1} mm";
}

public readonly record struct RectMm(double X, double Y, double Width, double Height)
{
    public double Right => X + Width;
    public double Bottom => Y + Height;
}

public readonly record struct BoxMm(RectMm? Rect, BoxProvenance Provenance)
{
    public bool HasValue => Rect.HasValue;
}

public sealed record PageGeometry
{
    public const double PtToMm = 25.4 / 72.0;

    public int PageIndex { get; init; }
    public int Rotate { get; init; }       // 0/90/180/270
    public double UserUnit { get; init; } = 1.0;

    public BoxMm Media { get; init; }
    public BoxMm Crop { get; init; }
    public BoxMm Trim { get; init; }
    public BoxMm Bleed { get; init; }
    public BoxMm Art { get; init; }

    /// <summary>
    /// Width and height are in displayed orientation because Map applies the rotation. From always
    /// sets Media.Rect; without it, the ! access throws.
    /// </summary>
    public double WidthMm => Media.Rect!.Value.Width;   // Media always has Rect
    public double HeightMm => Media.Rect!.Value.Height;

    /// <summary>
    /// A trim that has a rectangle counts as explicit only when its provenance says it came from
    /// the file.
    /// </summary>
    public bool HasExplicitTrim => Trim.HasValue && BoxProvenanceText.IsInFile(Trim.Provenance);

    public static PageGeometry From(PageBoxes b, int pageIndex = 0)
    {
        var media = b.EffectiveMediaBox;

        // Optional boxes get the user unit applied before mapping, and a null box yields a BoxMm
        // with no rectangle.
        BoxMm Box(PdfRectangle? raw, BoxProvenance p) =>
            new(raw is PdfRectangle r ? Map(b, r.ApplyUserUnit(b.UserUnit), media) : null, p);

        // Without a CropBox, Crop still gets the effective crop rectangle. Its provenance is kept
        // only if it marks an in-file box; otherwise it becomes Default.
        return new PageGeometry
        {
            PageIndex = pageIndex,
            Rotate = Normalize(b.Rotation),
            UserUnit = b.UserUnit,
            Media = new(Map(b, media, media), b.MediaProvenance),
            Crop = new(Map(b, b.EffectiveCropBox, media),
                       b.CropBox == null
                           ? (BoxProvenanceText.IsInFile(b.CropProvenance) ? b.CropProvenance : BoxProvenance.Default)
                           : b.CropProvenance),
            Trim = Box(b.TrimBox, b.TrimBox == null ? BoxProvenance.Missing : b.TrimProvenance),
            Bleed = Box(b.BleedBox, b.BleedBox == null ? BoxProvenance.Missing : b.BleedProvenance),
            Art = Box(b.ArtBox, b.ArtBox == null ? BoxProvenance.Missing : b.ArtProvenance),
        };
    }

    /// <summary>
    /// Wraps negative values into 0–359 and rounds down to a multiple of 90: -90 gives 270, and 100
    /// gives 90.
    /// </summary>
    public static int Normalize(int rotate) => ((rotate % 360) + 360) % 360 / 90 * 90;

    public static (double x, double y, double w, double h) ToDisplayPt(
        PdfRectangle box, PdfRectangle origin, int rotate)
    {
        // An empty origin returns a zero rectangle without building a transform. A null transform
        // throws ArgumentException.
        if (origin.IsEmpty) return (0, 0, 0, 0);

        var transform = PdfPageCoordinateTransform.Create(
            new PdfPageRectangle(origin.Left, origin.Bottom, origin.Right, origin.Top),
            1.0,
            Normalize(rotate))
                ?? throw new ArgumentException("Invalid display geometry");
        var mapped = PdfPageCoordinateTransform.MapRectangle(
            new PdfPageRectangle(box.Left, box.Bottom, box.Right, box.Top),
            transform.DefaultToDisplayPt);
        return (mapped.Left, mapped.Bottom, mapped.Width, mapped.Height);
    }

    static RectMm Map(PageBoxes b, PdfRectangle effective, PdfRectangle effectiveMedia)
    {
        var (x, y, w, h) = ToDisplayPt(effective, effectiveMedia, b.Rotation);
        // Scales by 25.4/72, so 72 pt becomes 25.4 mm.
        return new RectMm(x * PtToMm, y * PtToMm, w * PtToMm, h * PtToMm);
    }
}
