using VelvaZa.Core.Analysis;
using VelvaZa.PdfCore;
using Texts = VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Model;

/// <summary>
/// Physical page format built from PDF page boxes.
///
/// Priority for the "trim" (page) size:
///   TrimBox  → CropBox  → MediaBox
///
/// Bleed extension per side:
///   (TrimBox − BleedBox), converted points → mm,
///   where BleedBox falls back to CropBox, then MediaBox.
///   If there is no TrimBox → null.
///
/// Returns BleedPerSide structure (Left/Right/Top/Bottom).
///
/// When <see cref="BleedNegative"/> is <c>true</c>, TrimBox extends outside
/// BleedBox — an explicit but non-standard configuration that must NEVER count
/// as a present bleed.
/// </summary>
public sealed class PageSize
{
    /// <summary>Tolerance used when matching catalogue formats (mm).</summary>
    public const double FormatToleranceMm = 0.5;

    public double TrimWidthMm { get; init; }
    public double TrimHeightMm { get; init; }
    public string TrimSource { get; init; } = "MediaBox";
    /// <summary>Standard format matching the trim size (≤<see cref="FormatToleranceMm"/>),
    /// or <c>null</c> for an atypical size.</summary>
    public string? Format { get; init; }

    public double MediaWidthMm { get; init; }
    public double MediaHeightMm { get; init; }
    public double? CropWidthMm { get; init; }
    public double? CropHeightMm { get; init; }
    public double? BleedBoxWidthMm { get; init; }
    public double? BleedBoxHeightMm { get; init; }

    public BleedPerSide? Bleed { get; init; }
    public string? BleedSource { get; init; }

    /// <summary>
    /// TrimBox extends outside BleedBox — an explicit but non-standard
    /// configuration. Such geometry must never be reported as a present bleed.
    /// </summary>
    public bool BleedNegative { get; init; }

    public int Rotation { get; init; }
    /// <summary>
    /// Width must exceed height by more than 0.05 mm, so square and nearly square pages count as
    /// portrait.
    /// </summary>
    public bool IsLandscape => TrimWidthMm > TrimHeightMm + 0.05;
    public double UserUnit { get; init; } = 1.0;

    public static PageSize From(PageBoxes b)
    {
        double R(double v) => Math.Round(v, 2);

        // Unlike PageGeometry.Normalize, this does not round to a multiple of 90. A value such as
        // 100 leaves the sizes unswapped and uses the default case below. A value of -90 becomes
        // 270.
        int rot = ((b.Rotation % 360) + 360) % 360;
        bool swap = rot is 90 or 270;

        var mm = b.EffectiveMediaBox;
        // Null when there is no CropBox, so the crop sizes stay null instead of repeating the
        // media size.
        PdfRectangle? crop = b.CropBox.HasValue ? b.EffectiveCropBox : null;
        var cropEff = crop ?? mm;
        var trim = b.EffectiveTrimBox;
        var trimEff = trim ?? cropEff;

        string trimSrc = trim != null ? "TrimBox"
                       : b.CropBox != null ? "CropBox"
                                              : "MediaBox";

        (double w, double h) Project(PdfRectangle r)
            => swap ? (r.HeightMm, r.WidthMm) : (r.WidthMm, r.HeightMm);

        var (tw, th) = Project(trimEff);
        var (mw, mh) = Project(mm);

        (double w, double h)? crW = crop.HasValue
            ? Project(crop.Value) : null;

        (double w, double h)? biW = b.EffectiveBleedBox is { } bbRaw
            ? Project(bbRaw) : null;

        // Bleed — TrimBox vs BleedBox
        BleedPerSide? bleed = null;
        string? bleedSrc = null;
        bool bleedNegative = false;
        // Bleed is measured only against an explicit TrimBox. Without one, Bleed and BleedSource
        // stay null.
        if (trim is { } trEff)
        {
            var biBox = b.EffectiveBleedBox;
            var effectiveBi = (biBox ?? cropEff);
            // Follows the same fallback as effectiveBi: BleedBox, then CropBox, then MediaBox.
            bleedSrc = biBox != null ? "BleedBox" : b.CropBox != null ? "CropBox" : "MediaBox";

            // "Raw" left/bottom/right/top indents in mm
            double prL = (trEff.Left - effectiveBi.Left) * PageGeometry.PtToMm;
            // A positive value means the bleed box reaches past the trim. A trim left edge at 8.5
            // pt with a bleed left edge at 0 gives about 3.0 mm.
            double prB = (trEff.Bottom - effectiveBi.Bottom) * PageGeometry.PtToMm;
            double prR = (effectiveBi.Right - trEff.Right) * PageGeometry.PtToMm;
            double prT = (effectiveBi.Top - trEff.Top) * PageGeometry.PtToMm;

            // BleedBox normally contains TrimBox. A TrimBox extending outside
            // it is explicit but non-standard: it must not be reported as
            // a present bleed.
            const double trimWindowToleranceMm = 0.05;
            // The 0.05 mm tolerance keeps rounding noise from flagging a trim that lies on the
            // bleed edge.
            bleedNegative = prL < -trimWindowToleranceMm || prB < -trimWindowToleranceMm
                         || prR < -trimWindowToleranceMm || prT < -trimWindowToleranceMm;

            // Rotate to orientation of the displayed page
            double l, bo, r_, t;
            // At 90 the displayed left side shows the unrotated bottom edge. At 180 every side
            // swaps with its opposite.
            switch (rot)
            {
                case 90: (l, bo, r_, t) = (prB, prR, prT, prL); break;
                case 180: (l, bo, r_, t) = (prR, prT, prL, prB); break;
                case 270: (l, bo, r_, t) = (prT, prL, prB, prR); break;
                default: (l, bo, r_, t) = (prL, prB, prR, prT); break;
            }

            // Negative sides are kept as they are, so consumers must check BleedNegative before
            // treating this as bleed.
            bleed = new BleedPerSide(R(l), R(bo), R(r_), R(t));
        }

        // Matches on the unrounded display-oriented size, so orientation reaches the catalogue
        // lookup.
        var catalogFormat = StandardFormats.FindMatch(tw, th, FormatToleranceMm);

        return new PageSize
        {
            TrimWidthMm = R(tw),
            TrimHeightMm = R(th),
            TrimSource = trimSrc,
            Format = catalogFormat?.NameRu,
            MediaWidthMm = R(mw),
            MediaHeightMm = R(mh),
            CropWidthMm = crW is { } x1 ? R(x1.w) : null,
            CropHeightMm = crW is { } y1 ? R(y1.h) : null,
            BleedBoxWidthMm = biW is { } x2 ? R(x2.w) : null,
            BleedBoxHeightMm = biW is { } y2 ? R(y2.h) : null,
            Bleed = bleed,
            BleedSource = bleedSrc,
            BleedNegative = bleedNegative,
            Rotation = rot,
            UserUnit = b.UserUnit,
        };
    }

    public static string Mm(double w, double h) => Texts.Common.ResolutionSummary_DescribeRu_2(w, h);

    /// <summary>Trim size as localised text.</summary>
    public string TrimText => Mm(TrimWidthMm, TrimHeightMm);

    /// <summary>Key for checking size between pages (rounded to 0.5 mm).</summary>
    public string SizeKey
    {
        get
        {
            // Rounds to 0.5 mm, so 210.26 becomes 210.5. An exact .25 rounds to even, so 210.25
            // becomes 210.0.
            double w = Math.Round(TrimWidthMm * 2) / 2;
            double h = Math.Round(TrimHeightMm * 2) / 2;
            return $"{w:F1} × {h:F1}";
        }
    }

    /// <summary>Human-readable bleed string in Russian.</summary>
    public static string BleedTextRu(BleedPerSide b)
    {
        if (b.IsUniform)
            return Math.Abs(b.Left) < 0.05
                ? Texts.Common.PageSize_BleedTextRu
                : Texts.Common.PageSize_BleedTextRu_2(b.Left);
        // The arguments are passed as left, right, top, bottom, which differs from the struct's
        // field order.
        return Texts.Common.PageSize_BleedTextRu_3(b.Left, b.Right, b.Top, b.Bottom);
    }

    public static string BleedTextEn(BleedPerSide b)
    {
        if (b.IsUniform)
            return Math.Abs(b.Left) < 0.05 ? "none (0 mm)" : $"{b.Left:F1} mm each side";
        return $"left {b.Left:F1} · right {b.Right:F1} · top {b.Top:F1} · bottom {b.Bottom:F1} mm";
    }
}
