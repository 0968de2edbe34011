namespace VelvaZa.PdfCore.Pages;

/// <summary>A page rectangle in default user space with normalized corners.</summary>
public readonly record struct PdfPageRectangle(double Left, double Bottom, double Right, double Top)
{
    public double Width => Right - Left;
    public double Height => Top - Bottom;

    /// <summary>Finite coordinates and a positive area.</summary>
    public bool IsUsable => double.IsFinite(Left) && double.IsFinite(Bottom) && double.IsFinite(Right) &&
        double.IsFinite(Top) && Width > 0 && Height > 0 && double.IsFinite(Width) && double.IsFinite(Height);

    /// <summary>The common part, or null when it has no usable area.</summary>
    public PdfPageRectangle? Intersect(PdfPageRectangle other)
    {
        var r = new PdfPageRectangle(Math.Max(Left, other.Left), Math.Max(Bottom, other.Bottom),
            Math.Min(Right, other.Right), Math.Min(Top, other.Top));
        return r.IsUsable ? r : null;
    }
}

/// <summary>Where an inherited page attribute was found: its owner dictionary and depth in the page tree.</summary>
public sealed record PdfPageAttributeSource(string? DocumentSha256, int PageIndex, PdfObjectId? Page, PdfObjectId? Owner,
    string Key, int Depth, PdfObjectId? Value);

public sealed record PdfPageBoxFact(
    string Name,
    PdfPageValueOrigin Origin,
    bool IsPresent,
    bool IsValid,
    PdfPageAttributeSource? Source,
    int? ArrayLength,
    IReadOnlyList<double?>? Coordinates,
    PdfPageRectangle? DeclaredRectangle,
    PdfPageRectangle? EffectiveRectangle,
    string? FallbackBox,
    bool Reordered,
    bool ClippedToMedia);

public sealed record PdfPageNumberFact(
    string Name,
    PdfPageValueOrigin Origin,
    bool IsPresent,
    bool IsValid,
    PdfPageAttributeSource? Source,
    double? DeclaredValue,
    double? EffectiveValue);
