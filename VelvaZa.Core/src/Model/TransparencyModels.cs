/*
 * Models the transparency analysis, page geometry and paper-size lookup. TransparencyInfo
 * describes one transparency resource on a page. TransparencyRiskPlace records each suspicious
 * spot with its RiskBox; places are collected into a TransparencyRiskPage, and pages into a
 * TransparencyRiskReport. The report recomputes its overall verdict from its pages on every read.
 * PdfRectangle holds page boxes in points and converts them to millimetres, and StandardFormats
 * matches a size against a fixed table in either orientation.
 */
using System.Text.Json.Serialization;
using CommonTexts = VelvaZa.Localization.Texts.Common;

namespace VelvaZa.Core.Model;

/// <summary>Ресурс прозрачности со страницы — ExtGState, группа или изображение.</summary>
public sealed class TransparencyInfo
{
    /// <summary>Мягкая маска (SMask) задана.</summary>
    public bool HasSoftMask { get; init; }

    /// <summary>BM (Normal/Multiply/…). Null — BM в ресурсах не задан.</summary>
    public string? BlendMode { get; init; }

    /// <summary>ExtGState ca/CA. &lt;1 — вся графика страницы полупрозрачна.</summary>
    public double? ConstantAlpha { get; init; }

    /// <summary>CS группы (Group/CS) — цветовое пространство, в котором смешивается содержимое.</summary>
    public ColorSpaceType? GroupColorSpace { get; init; }

    /// <summary>Группа /I — изолирована от фона страницы.</summary>
    public bool? IsIsolated { get; init; }

    /// <summary>Группа /K — нокаут объектов внутри.</summary>
    public bool? IsKnockout { get; init; }

    public int PageNumber { get; init; }
    /// <summary>Где это задано — важно для графика по страницам.</summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public TransparencySource Source { get; init; }
    /// <summary>Имя ресурса (/GS1, /SMask14…) — для отладки и графика.</summary>
    public string? SourceName { get; init; }

    /// <summary>BM задан и отличается от Normal/Compatible.</summary>
    public bool HasNonNormalBlendMode =>
        BlendMode is not (null or "Normal" or "Compatible");

    /// <summary>
    /// Null alpha and exactly 1 both give false, so only an explicit value below 1, such as 0.5,
    /// counts as constant transparency.
    /// </summary>
    public bool HasConstantAlpha => ConstantAlpha is < 1;

    /// <summary>
    /// The group colour space, isolation and knockout flags do not make a resource transparent on
    /// their own; only a soft mask, a non-normal blend mode or alpha below 1 do.
    /// </summary>
    public bool IsTransparent => HasSoftMask || HasNonNormalBlendMode || HasConstantAlpha;

    public override string ToString()
    {
        // Parts appear in a fixed order: mask, blend mode, alpha, group space. For example, an
        // image soft mask with BM Multiply and alpha 0.333 prints "image SMask, BM=Multiply,
        // alpha=0.33".
        var parts = new List<string>();
        if (HasSoftMask) parts.Add(Source switch
        {
            TransparencySource.ImageSoftMask => "image SMask",
            TransparencySource.ImageSMaskInData => "image SMaskInData",
            _ => "SMask"
        });
        if (HasNonNormalBlendMode) parts.Add("BM=" + BlendMode);
        if (HasConstantAlpha) parts.Add($"alpha={ConstantAlpha:0.##}");
        // The group colour space is listed even when IsTransparent is false, so a non-transparent
        // group still prints "Group CS=…" rather than "None".
        if (GroupColorSpace != null) parts.Add($"Group CS={GroupColorSpace}");
        return parts.Count > 0 ? string.Join(", ", parts) : "None";
    }
}

/// <summary>Прямоугольник риска: в px операций PDF. Y вниз; от нуля — может вылезать за бокс страницы.</summary>
public readonly record struct RiskBox(double X0, double Y0, double X1, double Y1)
{
    /// <summary>
    /// The derived members are kept out of JSON, so only the four coordinates are serialized.
    /// </summary>
    [JsonIgnore]
    public bool IsEmpty => !(X1 > X0) || !(Y1 > Y0);

    [JsonIgnore]
    public double Area => IsEmpty ? 0 : (X1 - X0) * (Y1 - Y0);

    /// <summary>
    /// The result is not normalized. Disjoint boxes such as (0,0,10,10) and (20,0,30,10) give
    /// (20,0,10,10), which IsEmpty reports as empty, with an area of 0.
    /// </summary>
    public RiskBox Intersect(RiskBox o) => new(
        Math.Max(X0, o.X0), Math.Max(Y0, o.Y0), Math.Min(X1, o.X1), Math.Min(Y1, o.Y1));

    /// <summary>Объединение; пустой рядом — возвращает не-пустую сторону.</summary>
    public RiskBox Union(RiskBox o) => IsEmpty ? o : o.IsEmpty ? this : new(
        Math.Min(X0, o.X0), Math.Min(Y0, o.Y0), Math.Max(X1, o.X1), Math.Max(Y1, o.Y1));

    /// <summary>
    /// The intersection area must be strictly greater than minArea. Boxes that only touch along an
    /// edge, or overlap by exactly a 0.5×0.5 square, do not count.
    /// </summary>
    public bool Overlaps(RiskBox o, double minArea = 0.25) => Intersect(o).Area > minArea;

    /// <summary>
    /// Each box is widened by gap on every side, and all comparisons are strict. With gap 2, boxes
    /// spanning x 0–10 and 11–20 are near, because 9 &lt; 10. With gap 0, boxes that only share an
    /// edge are not near. Emptiness is not checked.
    /// </summary>
    public bool Near(RiskBox o, double gap) =>
        X0 - gap < o.X1 && o.X0 - gap < X1 && Y0 - gap < o.Y1 && o.Y0 - gap < Y1;
}

/// <summary>Оператор показа текста ровно с тем же графическим состоянием, что и текст.</summary>
public sealed record TransparencyTextRun(RiskBox Box, bool Transparent);

/// <summary>Одно место, вызвавшее ручное или структурное сомнение в прозрачности.</summary>
public sealed class TransparencyRiskPlace
{
    public TransparencyRiskKind Kind { get; init; }
    public int PageNumber { get; init; }
    public RiskBox Box { get; init; }
    public string? Detail { get; init; }
    /// <summary>Факты группы для честной группировки; без них ключ — только Kind.</summary>
    public string? GroupSpace { get; init; }
    public string? OutputSpace { get; init; }
    /// <summary>
    /// Places that share this key are grouped together. When GroupSpace is null, OutputSpace is
    /// ignored. A null OutputSpace with GroupSpace "DeviceRGB" yields the kind name followed by
    /// ":DeviceRGB:".
    /// </summary>
    public string Group => GroupSpace is null ? Kind.ToString() : $"{Kind}:{GroupSpace}:{OutputSpace}";
}

/// <summary>
/// Verdict, TextChecked, TransparentObjects and Partial have setters, so they can be filled in
/// after the page and its places are created. TextChecked starts as true.
/// </summary>
public sealed class TransparencyRiskPage
{
    public int PageNumber { get; init; }
    public TransparencyVerdict Verdict { get; set; }
    /// <summary>Filter-aware текст был разобран; false — NotFullyChecked, а не Safe.</summary>
    public bool TextChecked { get; set; } = true;
    public double Width { get; init; }
    public double Height { get; init; }
    public List<TransparencyRiskPlace> Places { get; init; } = new();
    public int TransparentObjects { get; set; }
    public string? Partial { get; set; }
}

/// <summary>
/// The verdict is not stored. Pages are checked in priority order: Risky, then NotFullyChecked,
/// then Safe. For example, pages that are Safe and NotFullyChecked give NotFullyChecked. No pages,
/// or no page with any of these three verdicts, gives None.
/// </summary>
public sealed class TransparencyRiskReport
{
    /// <summary>Рискованно, если хоть одна страница рискованная.</summary>
    public TransparencyVerdict Verdict =>
        Pages.Any(p => p.Verdict == TransparencyVerdict.Risky) ? TransparencyVerdict.Risky
        : Pages.Any(p => p.Verdict == TransparencyVerdict.NotFullyChecked) ? TransparencyVerdict.NotFullyChecked
        : Pages.Any(p => p.Verdict == TransparencyVerdict.Safe) ? TransparencyVerdict.Safe
        : TransparencyVerdict.None;
    public List<TransparencyRiskPage> Pages { get; init; } = new();
    /// <summary>
    /// This flattened view is not serialized because each page already carries its places, while
    /// PlaceCount is serialized as a number.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<TransparencyRiskPlace> Places => Pages.SelectMany(p => p.Places);
    public int PlaceCount => Pages.Sum(p => p.Places.Count);
    public List<string> Diagnostics { get; init; } = new();
}

/// <summary>
/// Coordinates are in PDF points, 72 per inch. Width and Height go negative when the edges are
/// swapped, and IsEmpty then treats the rectangle as empty.
/// </summary>
public readonly record struct PdfRectangle(double Left, double Bottom, double Right, double Top)
{
    public double Width => Right - Left;
    public double Height => Top - Bottom;

    /// <summary>
    /// The conversion uses 25.4 mm per 72 points. For example, 595.28 pt gives 210.0 mm.
    /// </summary>
    public double WidthMm => Width * 25.4 / 72;
    public double HeightMm => Height * 25.4 / 72;

    public bool IsEmpty => Width <= 0 || Height <= 0;

    public static PdfRectangle Empty => new(0, 0, 0, 0);

    /// <summary>
    /// Every coordinate is multiplied by the factor. With a user unit of 2, a 612 pt edge becomes
    /// 1224 pt, so the size in millimetres doubles as well.
    /// </summary>
    public PdfRectangle ApplyUserUnit(double userUnit)
        => new(Left * userUnit, Bottom * userUnit, Right * userUnit, Top * userUnit);

    /// <summary>
    /// Formatting uses the current culture. A Letter box prints as "[0.00, 0.00, 612.00, 792.00]
    /// (215.9×279.4 mm)" with a dot as the decimal separator.
    /// </summary>
    public override string ToString()
        => $"[{Left:F2}, {Bottom:F2}, {Right:F2}, {Top:F2}] ({WidthMm:F1}×{HeightMm:F1} mm)";
}

/// <summary>
/// Намерение рендеринга страницы (PDF 2.0 /RI).
/// Unknown - значение задано, но не распознано.
/// </summary>
public sealed class RenderingIntentInfo
{
    /// <summary>
    /// Parse strips every leading and trailing '/' and matches names case-sensitively. Null, empty
    /// and values like "perceptual" all become Unknown.
    /// </summary>
    public RenderingIntent Intent { get; init; }
    public string Source { get; init; } = "";
    public int PageNumber { get; init; }

    /// <summary>
    /// Парсит строковое значение /RI.
    /// Поддерживает вариант с ведущим "/" и без него.
    /// </summary>
    public static RenderingIntent Parse(string? value) => value?.Trim('/') switch
    {
        "AbsoluteColorimetric" => RenderingIntent.AbsoluteColorimetric,
        "RelativeColorimetric" => RenderingIntent.RelativeColorimetric,
        "Saturation" => RenderingIntent.Saturation,
        "Perceptual" => RenderingIntent.Perceptual,
        _ => RenderingIntent.Unknown
    };
}

/// <summary>
/// Dimensions are stored in millimetres. NameRu falls back to Name when no override is given.
/// </summary>
public sealed class StandardFormat
{
    public string Name { get; init; } = "";
    public double WidthMm { get; init; }
    public double HeightMm { get; init; }
    public string Category { get; init; } = "";
    public string? NameRuOverride { get; init; }
    public string NameRu => NameRuOverride ?? Name;

    public bool MatchesSize(double widthMm, double heightMm, double toleranceMm = 0.5)
    {
        // The tolerance is inclusive on each axis, so 210.5 matches a 210 mm edge but 210.6 does
        // not. The second check accepts the rotated orientation, so 297×210 matches A4.
        var portrait = Math.Abs(widthMm - WidthMm) <= toleranceMm && Math.Abs(heightMm - HeightMm) <= toleranceMm;
        var landscape = Math.Abs(widthMm - HeightMm) <= toleranceMm && Math.Abs(heightMm - WidthMm) <= toleranceMm;
        return portrait || landscape;
    }

    public override string ToString() => $"{Name} ({WidthMm}×{HeightMm} mm)";
}

/// <summary>
/// Entries are searched in order, and the first match wins. A6 precedes "Postcard A6", which has
/// the same size rotated, so a 105×148 or 148×105 size resolves to A6.
/// </summary>
public static class StandardFormats
{
    public static readonly StandardFormat[] All =
    {
        new() { Name = "A0", WidthMm = 841, HeightMm = 1189, Category = "ISO A" },
        new() { Name = "A1", WidthMm = 594, HeightMm = 841, Category = "ISO A" },
        new() { Name = "A2", WidthMm = 420, HeightMm = 594, Category = "ISO A" },
        new() { Name = "A3", WidthMm = 297, HeightMm = 420, Category = "ISO A" },
        new() { Name = "A4", WidthMm = 210, HeightMm = 297, Category = "ISO A" },
        new() { Name = "A5", WidthMm = 148, HeightMm = 210, Category = "ISO A" },
        new() { Name = "A6", WidthMm = 105, HeightMm = 148, Category = "ISO A" },
        new() { Name = "A7", WidthMm = 74, HeightMm = 105, Category = "ISO A" },
        new() { Name = "B0", WidthMm = 1000, HeightMm = 1414, Category = "ISO B" },
        new() { Name = "B1", WidthMm = 707, HeightMm = 1000, Category = "ISO B" },
        new() { Name = "B2", WidthMm = 500, HeightMm = 707, Category = "ISO B" },
        new() { Name = "B3", WidthMm = 353, HeightMm = 500, Category = "ISO B" },
        new() { Name = "B4", WidthMm = 250, HeightMm = 353, Category = "ISO B" },
        new() { Name = "B5", WidthMm = 176, HeightMm = 250, Category = "ISO B" },
        new() { Name = "B6", WidthMm = 125, HeightMm = 176, Category = "ISO B" },
        new() { Name = "SRA1", WidthMm = 640, HeightMm = 900, Category = "ISO SRA" },
        new() { Name = "SRA2", WidthMm = 450, HeightMm = 640, Category = "ISO SRA" },
        new() { Name = "SRA3", WidthMm = 320, HeightMm = 450, Category = "ISO SRA" },
        new() { Name = "SRA4", WidthMm = 225, HeightMm = 320, Category = "ISO SRA" },
        new() { Name = "Euro 99×210", WidthMm = 99, HeightMm = 210, Category = "Flyer", NameRuOverride = CommonTexts.StandardFormats_All },
        new() { Name = "Business Card EU", WidthMm = 85, HeightMm = 55, Category = "Business Card", NameRuOverride = CommonTexts.StandardFormats_All_2 },
        new() { Name = "Business Card 90×50", WidthMm = 90, HeightMm = 50, Category = "Business Card", NameRuOverride = CommonTexts.StandardFormats_All_3 },
        new() { Name = "Business Card US", WidthMm = 89, HeightMm = 51, Category = "Business Card", NameRuOverride = CommonTexts.StandardFormats_All_4 },
        new() { Name = "Postcard 100×70", WidthMm = 100, HeightMm = 70, Category = "Postcard", NameRuOverride = CommonTexts.StandardFormats_All_5 },
        new() { Name = "Postcard 150×100", WidthMm = 150, HeightMm = 100, Category = "Postcard", NameRuOverride = CommonTexts.StandardFormats_All_6 },
        new() { Name = "Postcard 200×150", WidthMm = 200, HeightMm = 150, Category = "Postcard", NameRuOverride = CommonTexts.StandardFormats_All_7 },
        new() { Name = "Postcard A6", WidthMm = 148, HeightMm = 105, Category = "Postcard" },
        new() { Name = "DL Envelope", WidthMm = 220, HeightMm = 110, Category = "Euro", NameRuOverride = CommonTexts.StandardFormats_All_8 },
        new() { Name = "C5 Envelope", WidthMm = 229, HeightMm = 162, Category = "Euro", NameRuOverride = CommonTexts.StandardFormats_All_9 },
        new() { Name = "C4 Envelope", WidthMm = 324, HeightMm = 229, Category = "Euro", NameRuOverride = CommonTexts.StandardFormats_All_10 },
        new() { Name = "Letter", WidthMm = 216, HeightMm = 279, Category = "US" },
        new() { Name = "Legal", WidthMm = 216, HeightMm = 356, Category = "US" },
        new() { Name = "Tabloid", WidthMm = 279, HeightMm = 432, Category = "US" }
    };

    /// <summary>
    /// Returns null when no entry is within the tolerance on both edges in either orientation. The
    /// tolerance is passed unchanged to MatchesSize.
    /// </summary>
    public static StandardFormat? FindMatch(double widthMm, double heightMm, double toleranceMm = 0.5)
        => All.FirstOrDefault(f => f.MatchesSize(widthMm, heightMm, toleranceMm));
}
