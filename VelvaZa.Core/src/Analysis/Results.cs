/*
 * Builds the display text for analysis result cards, plus two plain data holders for ink coverage
 * results. ImageReviewText turns an ImageGroup into card captions: English text is written inline,
 * while Russian text comes from Texts.Images, with Ru choosing the plural form. LayersSectionText
 * works out whether a layer is visible, printed or marked from the nullable flags on LayerInfo,
 * and formats the layer header, tooltips, row, view and auto-state lines. InkCoverageResult and
 * PageInkCoverage only carry init-only values. The only shared state is the invariant culture
 * field used for millimetre formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VelvaZa.Core.Model;
using VelvaZa.Localization;

namespace VelvaZa.Core.Analysis;

// ============================================================
//  РЕЗУЛЬТАТЫ АНАЛИЗА
// ============================================================

/// <summary>Производные подписи картинки, одни на все вкладки и форматы.</summary>
public static class ImageReviewText
{
    /// <summary>
    /// The English captions are constants here, while their Russian counterparts are properties
    /// read from Texts.Images.
    /// </summary>
    public const string HighlightAllEn = "Highlight every place of this image on the sheet";
    public const string HighlightWithCopiesEn = "Highlight together with the bleed copies";
    public const string CopyMarkEn = "copy for the bleed";

    /// <summary>
    /// Picks the Russian plural form from the last one and two digits of the absolute value. For
    /// example, 1 and 21 give one; 3 and 22 give few; 11, 12 to 14, 5 and 0 give many, because 11
    /// to 14 are excluded by m100. Negative counts behave like positive ones.
    /// </summary>
    public static string Ru(int n, string one, string few, string many)
    {
        int m10 = Math.Abs(n) % 10, m100 = Math.Abs(n) % 100;
        if (m10 == 1 && m100 != 11) return one;
        if (m10 >= 2 && m10 <= 4 && (m100 < 12 || m100 > 14)) return few;
        return many;
    }

    /// <summary>
    /// Only exactly 1 takes the singular, so 0 is plural ("0 images").
    /// </summary>
    static string En(int n, string one, string many) => n == 1 ? one : many;

    public static string HighlightAllRu => Texts.Images.ImageReviewText_HighlightAllRu;
    public static string HighlightWithCopiesRu => Texts.Images.ImageReviewText_HighlightWithCopiesRu;

    /// <summary>Ориентация короткой подписью. «mirrored and rotated» — зеркалирование и
    /// поворот вместе, это не то же самое, что отдельно «повёрнутое».</summary>
    public static string Orientation(ImageOrientation o, bool en = false)
    {
        // Any orientation value not listed yields null. Orientations drops such entries instead of
        // printing an empty name.
        return o switch
        {
            ImageOrientation.FlippedHorizontally => en ? "flipped horizontally" : Texts.Images.ImageReviewText_Orientation,
            ImageOrientation.FlippedVertically => en ? "flipped vertically" : Texts.Images.ImageReviewText_Orientation_2,
            ImageOrientation.Rotated180 => en ? "rotated 180°" : Texts.Images.ImageReviewText_Orientation_3,
            ImageOrientation.Rotated90 => en ? "rotated 90°" : Texts.Images.ImageReviewText_Orientation_4,
            ImageOrientation.Rotated270 => en ? "rotated 270°" : Texts.Images.ImageReviewText_Orientation_5,
            ImageOrientation.MirroredRotated => en ? "mirrored and rotated" : Texts.Images.ImageReviewText_Orientation_6,
            _ => null
        };
    }

    /// <summary>Заголовок карточки: цветовое пространство, пиксели, разрешение и размер.</summary>
    public static (string Layout, string Res, string Size) Title(ImageGroup g, ImageResolutionThresholds policy, bool en = false)
    {
        // Every part of the header is taken from the group's first entry only.
        var f = g.First;
        // The " · 1 bit" part is added only for one-bit images that are not image masks. The
        // layout part always ends with " · " so the resolution text can follow it directly.
        string layout = $"{ImageGroups.CompactColorSpace(f)} · {f.PixelWidth}×{f.PixelHeight} px" +
            (f.IsOneBit && !f.IsImageMask ? (en ? " · 1 bit" : Texts.Images.ImageReviewText_Title) : "") + " · ";
        string res = ResolutionSummary.PpiText(f, policy);
        string size = "";
        string unit = en ? "mm" : Texts.Images.ImageReviewText_Title_2;
        // The size part stays empty unless both placed dimensions are known. The visible size is
        // shown only when both visible dimensions exist and IsCut confirms a real crop.
        if (f.PlacedWidthMm is { } pw && f.PlacedHeightMm is { } ph)
        {
            // Разница печатных боксов меньше 1 мм — не обрезка, а округление;
            // показывать «видимый размер» в таком случае значит пугать им.
            if (f.VisibleWidthMm is { } vw && f.VisibleHeightMm is { } vh && IsCut(f))
                size = en
                    ? $" — visible {Mm(vw)} × {Mm(vh)} {unit} (image {Mm(pw)} × {Mm(ph)} {unit})"
                    : Texts.Images.ImageReviewText_Title_3(Mm(vw), Mm(vh), unit, Mm(pw), Mm(ph), unit);
            else
                size = $" — {Mm(pw)} × {Mm(ph)} {unit}";
        }
        return (layout, res, size);
    }

    /// <summary>Кадрировано ли размещение: печатный бокс заметно больше видимого. Разница до 1 мм
    /// не считается: это не обрезка, а округление.</summary>
    public static bool IsCut(ImageInfo i)
    {
        if (i.VisibleBox is not { } vbox || i.RawBox is not { } rbox) return false;
        // The boxes are in PDF points, and 72/25.4 ≈ 2.835 pt is 1 mm. Example: raw width 100 pt
        // against visible 98 pt differs by 2 pt, which is under 1 mm, so the placement is not cut.
        // A missing box on either side also means not cut.
        return rbox.Width - vbox.Width > 72.0 / 25.4
            || rbox.Height - vbox.Height > 72.0 / 25.4;
    }

    /// <summary>Число вхождений на листе и копий для выпуска; пусто, если вхождение одно.</summary>
    public static string? Occurrences(ImageGroup g, bool en = false)
    {
        // n counts the main placements, c the bleed copies, and L the layout positions used in the
        // wording.
        int n = g.Main.Count;
        int c = g.Copies.Count;
        int L = g.Layouts;
        // Zero or one entry in total gives null, so no line is shown.
        if (n + c <= 1) return null;
        string r;
        if (en)
        {
            // With n = 0 only copies exist. With L > 1 and n divisible by L the count is given per
            // position: n=8, L=4 gives "2 times in each of the 4 positions", and n=4, L=4 gives
            // "once". Otherwise n=6, L=4 gives "6 times on the sheet, in 4 positions".
            string main = n == 0
                ? "One image:"
                : L > 1 && n % L == 0
                    ? $"One image: {(n == L ? "once" : $"{n / L} times")} in each of the {L} positions on the sheet"
                    : L > 1
                        ? $"One image: {n} {En(n, "time", "times")} on the sheet, in {L} positions"
                        : $"One image: {n} {En(n, "time", "times")} on the sheet";
            r = main;
            // Copies are joined with " + " after a main count, or with a space after "One image:".
            // For example, n=2, c=2 gives "One image: 2 times on the sheet + 2 copies for the
            // bleed".
            if (c > 0)
                r += (n > 0 ? " + " : " ") +
                     $"{c} {En(c, "copy", "copies")} for the bleed";
            return r;
        }
        // The Russian branch follows the same three cases as the English one, with Ru choosing
        // each word form from n, n / L, L and c.
        r = n == 0
            ? Texts.Images.ImageReviewText_Occurrences
            : L > 1 && n % L == 0
                ? Texts.Images.ImageReviewText_Occurrences_9(
                    n == L
                        ? Texts.Images.ImageReviewText_Occurrences_2
                        : Texts.Images.ImageReviewText_Occurrences_6(n / L, Ru(n / L, Texts.Images.ImageReviewText_Occurrences_3, Texts.Images.ImageReviewText_Occurrences_4, Texts.Images.ImageReviewText_Occurrences_5)),
                    L, Ru(L, Texts.Images.ImageReviewText_Occurrences_7, Texts.Images.ImageReviewText_Occurrences_8, Texts.Images.ImageReviewText_Occurrences_8))
                : L > 1
                    ? Texts.Images.ImageReviewText_Occurrences_11(n, Ru(n, Texts.Images.ImageReviewText_Occurrences_5, Texts.Images.ImageReviewText_Occurrences_4, Texts.Images.ImageReviewText_Occurrences_5), L, Ru(L, Texts.Images.ImageReviewText_Occurrences_7, Texts.Images.ImageReviewText_Occurrences_10, Texts.Images.ImageReviewText_Occurrences_10))
                    : Texts.Images.ImageReviewText_Occurrences_12(n, Ru(n, Texts.Images.ImageReviewText_Occurrences_5, Texts.Images.ImageReviewText_Occurrences_4, Texts.Images.ImageReviewText_Occurrences_5));
        if (c > 0)
            r += (n > 0 ? " + " : " ") +
                 Texts.Images.ImageReviewText_Occurrences_16(c, Ru(c, Texts.Images.ImageReviewText_Occurrences_13, Texts.Images.ImageReviewText_Occurrences_14, Texts.Images.ImageReviewText_Occurrences_15));
        return r;
    }

    /// <summary>Все ориентации разом, с числом вхождений у каждой.</summary>
    public static string? Orientations(ImageGroup g, bool en = false)
    {
        // Each entry pairs an orientation with the number of placements that have it.
        var orients = g.Orientations;
        if (orients.Count == 0) return null;
        return string.Join(" · ", orients.Select(x =>
        {
            var name = Orientation(x.Orientation, en);
            if (name == null) return null;
            // The "×count" suffix appears only when more than one placement, but not every main
            // placement, shares the orientation. Example: 3 of 5 rotated gives "rotated 90° ×3";
            // all 5 or just 1 gives the bare name.
            return x.Count > 1 && x.Count < g.Main.Count ? $"{name} ×{x.Count}" : name;
        }).Where(t => t != null));
    }

    /// <summary>Фон полупрозрачный: низкое разрешение его делает менее заметным.</summary>
    public static string? FaintNote(ImageGroup g, bool en = false)
    {
        if (g.FaintAlpha is not { } a) return null;
        // Alpha is treated as a 0–1 fraction and rounded half away from zero: 0.125 becomes 12.5,
        // which rounds to 13 %. Without FaintAlpha there is no note.
        int pct = (int)Math.Round(a * 100, MidpointRounding.AwayFromZero);
        return en
            ? $"Background with {pct} % opacity — low resolution is less visible"
            : Texts.Images.ImageReviewText_FaintNote(pct);
    }

    /// <summary>Итог листа, одна строка поверх таблицы: сколько мест, сколько разных картинок,
    /// минимум по выборке.</summary>
    public static string Summary(int placements, int images, string? minPpi, bool en = false)
    {
        // The minimum resolution part is appended only when minPpi is not null.
        if (en)
            return $"{placements} {En(placements, "placement", "placements")} · " +
                   $"{images} {(images == 1 ? "image" : "different images")}" +
                   (minPpi != null ? $" · minimum {minPpi}" : "");
        // A single image gets its own word from Texts.Images.ImageReviewText_Summary, separate
        // from the three forms passed to Ru for other counts.
        var imgWord = images == 1 ? Texts.Images.ImageReviewText_Summary : Ru(images, Texts.Images.ImageReviewText_Summary_2, Texts.Images.ImageReviewText_Summary_3, Texts.Images.ImageReviewText_Summary_4);
        return $"{placements} {Ru(placements, Texts.Images.ImageReviewText_Summary_5, Texts.Images.ImageReviewText_Summary_6, Texts.Images.ImageReviewText_Summary_7)} · {images} {imgWord}" +
               (minPpi != null ? Texts.Images.ImageReviewText_Summary_8(minPpi) : "");
    }

    /// <summary>Строка для листа без замечаний: сколько картинок и сколько размещений.</summary>
    public static string NoIssues(int images, int placements, bool en = false)
    {
        if (en)
            return $"No issues: {images} {En(images, "image", "images")}, " +
                   $"{placements} {En(placements, "placement", "placements")}";
        // Russian reuses the Summary words: ImageReviewText_Summary serves as the singular for
        // images, and Summary_5..7 are the placement forms.
        return Texts.Images.ImageReviewText_NoIssues_3(images, Ru(images, Texts.Images.ImageReviewText_Summary, Texts.Images.ImageReviewText_NoIssues, Texts.Images.ImageReviewText_NoIssues_2), placements, Ru(placements, Texts.Images.ImageReviewText_Summary_5, Texts.Images.ImageReviewText_Summary_6, Texts.Images.ImageReviewText_Summary_7));
    }

    public static string CopyMarkRu => Texts.Images.ImageReviewText_CopyMarkRu;

    static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;
    /// <summary>
    /// Rounds half away from zero and prints no decimals with the invariant culture, so 12.5
    /// becomes "13" in every locale.
    /// </summary>
    static string Mm(double v) => Math.Round(v, MidpointRounding.AwayFromZero).ToString("0", Inv);

    /// <summary>Пояснение к копиям для выпуска: ширина полос в мм и зеркальны ли они.
    /// Пусто, когда копий нет.</summary>
    public static string? CopiesNote(ImageGroup g, bool en = false)
    {
        if (g.Copies.Count == 0) return null;
        // The strip width is the shorter side of each copy's visible box, converted from points to
        // mm and rounded. Copies without a visible box are skipped.
        var strips = g.Copies
            .Where(i => i.VisibleBox != null)
            .Select(i => Math.Round(Math.Min(i.VisibleBox!.Value.Width, i.VisibleBox.Value.Height) * 25.4 / 72, MidpointRounding.AwayFromZero))
            .ToList();
        // Equal widths print as one number and different widths as a range: widths 3, 3, 5 give
        // "3–5".
        string size = strips.Count == 0
            ? ""
            : strips.Min() == strips.Max()
                ? Mm(strips.Min()) ?? ""
                : Mm(strips.Min()) + "–" + Mm(strips.Max());
        // The strips count as mirrored when any copy's orientation differs from that of the
        // group's first entry.
        bool mirrored = g.Copies.Any(c => c.Orientation != g.First.Orientation);
        if (en)
            return $"Copies for the bleed ({(mirrored ? "mirrored strips" : "strips")} " +
                   $"{size} mm) — do not affect quality";
        return Texts.Images.ImageReviewText_CopiesNote_3(mirrored ? Texts.Images.ImageReviewText_CopiesNote : Texts.Images.ImageReviewText_CopiesNote_2, size);
    }
}

public sealed class InkCoverageResult : AnalysisResult
{
    /// <summary>
    /// TacLimit defaults to 300. Engine is declared non-null but starts as null, so it has to be
    /// set in an object initializer.
    /// </summary>
    public List<PageInkCoverage> Pages { get; init; } = new();
    public double? MaxTac { get; init; }
    public double? AverageTac { get; init; }
    public double TacLimit { get; init; } = 300;
    public int Dpi { get; init; }
    public string Engine { get; init; } = null!;
}

/// <summary>
/// Holds one page's ink figures. SpotPercents starts as an empty dictionary, while OutputProfile,
/// like Engine, has to be set in an initializer.
/// </summary>
public sealed class PageInkCoverage
{
    public int PageNumber { get; init; }
    public double CyanPercent { get; init; }
    public double MagentaPercent { get; init; }
    public double YellowPercent { get; init; }
    public double BlackPercent { get; init; }
    public double TotalAreaCoverage { get; init; }
    public double MaxTac { get; init; }
    public double TacP999 { get; init; }
    public double AreaOverTacLimitPercent { get; init; }
    public int WidthPx { get; init; }
    public int HeightPx { get; init; }
    public Dictionary<string, double> SpotPercents { get; init; } = new();
    public string OutputProfile { get; init; } = null!;
    public VelvaZa.PdfCore.Results.PdfResultPassport? Passport { get; init; }
}

public static class LayersSectionText
{
    /// <summary>Лист без слоёв по исчерпывающему разбору.</summary>
    public static string NoneHeader => Texts.Layers.LayersSectionText_NoneHeader;

    /// <summary>Шапка для листа со слоями: сколько найдено и сколько из них не видны.</summary>
    public static string CountHeader => Texts.Layers.LayersSectionText_CountHeader;

    public static string Shown => Texts.Layers.LayersSectionText_Shown;
    public static string Hidden => Texts.Layers.LayersSectionText_Hidden;
    public static string Prints => Texts.Layers.LayersSectionText_Prints;
    public static string NotPrints => Texts.Layers.LayersSectionText_NotPrints;

    public static string PrintHiddenMark => Texts.Layers.LayersSectionText_PrintHiddenMark;
    public static string VisibleNotPrintedMark => Texts.Layers.LayersSectionText_VisibleNotPrintedMark;

    /// <summary>
    /// The "none" header is used only when no layers were found and the parse was complete. An
    /// incomplete parse with a count of 0 still shows the count header.
    /// </summary>
    public static bool IsNone(int count, bool incomplete) => count == 0 && !incomplete;

    /// <summary>Шапка карточки слоёв. Когда разбор конфигурации не дошёл до конца, к счёту добавляется
    /// «разбор неполон» и обнаруженный список считается нижней границей, а не исчерпывающим перечнем.</summary>
    public static string Header(int count, int off, bool incomplete)
    {
        // Example: count 3, off 1, incomplete true gives CountHeader formatted with 3, then the
        // hidden-count part, then the incomplete note. CountHeader must hold a {0} placeholder.
        if (IsNone(count, incomplete)) return NoneHeader;
        var offPart = off > 0 ? Texts.Layers.LayersSectionText_Header(off) : "";
        var incompletePart = incomplete ? Texts.Layers.LayersSectionText_Header_2 : "";
        return string.Format(CountHeader, count) + offPart + incompletePart;
    }

    /// <summary>
    /// The viewer's state takes priority; without it the default state is used, and a layer with
    /// neither counts as visible.
    /// </summary>
    public static bool Visible(LayerInfo l) => l.ViewerShows ?? l.DefaultOn.GetValueOrDefault(true);
    /// <summary>
    /// When no print state is stated, or it is stated but Prints is null, printing falls back to
    /// visibility.
    /// </summary>
    public static bool Printed(LayerInfo l) =>
        !l.PrintStateStated ? Visible(l) : (l.Prints ?? Visible(l));

    /// <summary>Состояние печати не заявлено и подставлено равным видимости.</summary>
    public static bool PrintAssumed(LayerInfo l) => !l.PrintStateStated;

    public static string EyeTip(LayerInfo l) => Visible(l) ? Shown : Hidden;
    /// <summary>Подсказка печати с оговоркой, если значение подставлено.</summary>
    public static string PrintTip(LayerInfo l)
    {
        // The tooltip is built as base text, then the assumed-state caveat, then the subtype.
        // PrintSubtypeTip is used as a format string with {0}.
        string tip = Printed(l) ? Prints : NotPrints;
        string extra = PrintAssumed(l) ? PrintAssumedTip : "";
        string? printSubtype = l.PrintSubtype;
        string subtype = printSubtype != null
            ? string.Format(PrintSubtypeTip, printSubtype)
            : "";
        return tip + extra + subtype;
    }
    /// <summary>
    /// Unlocked layers get no tooltip (null).
    /// </summary>
    public static string? LockTip(LayerInfo l) => !l.Locked ? null : LockedTip;

    public static string RowText(LayerInfo l)
    {
        // The row uses only DefaultOn, unlike Visible, which prefers ViewerShows. A layer with an
        // unknown default is drawn as on.
        var on = l.DefaultOn.GetValueOrDefault(true);
        return $"{(on ? "●" : "○")} {l.Name} — {(on ? Texts.Layers.LayersSectionText_RowText : Texts.Layers.LayersSectionText_RowText_2)}" +
            (l.IsAlternative ? AlternativeSuffix : "");
    }

    public static string ViewLine(LayerViewInfo v)
    {
        var parts = new List<string>();
        // Produces "Name — turns-on part; turns-off part", or ViewSame when the view changes no
        // layers.
        if (v.TurnsOn.Count > 0) parts.Add(string.Format(ViewTurnsOn, string.Join(", ", v.TurnsOn)));
        if (v.TurnsOff.Count > 0) parts.Add(string.Format(ViewTurnsOff, string.Join(", ", v.TurnsOff)));
        return v.Name + " — " + (parts.Count == 0 ? ViewSame : string.Join("; ", parts));
    }


    /// <summary>Строка «Авто‑состояние», или null, когда ни один слой не затронут.</summary>
    public static string? AutoStateLine(LayerSummary s)
    {
        // The method accepts null. Groups with no layers are skipped, and if none remain the
        // result is null rather than an empty note.
        if (s == null || s.AutoStates.Count == 0) return null;
        var groups = s.AutoStates.Where(a => a.Layers.Count > 0).Select(a =>
            string.Join(", ", a.Layers) + " (" + EventRu(a.Event) + ")").ToList();
        return groups.Count == 0 ? null : string.Format(AutoStateNote, string.Join("; ", groups));
    }

    /// <summary>
    /// Unknown event names pass through unchanged, and null becomes "?".
    /// </summary>
    public static string EventRu(string? e) => e switch
    {
        "View" => EventView,
        "Print" => EventPrint,
        "Export" => EventExport,
        _ => e ?? "?"
    };

    /// <summary>Все слои, от которых зависит хоть одно условие видимости.</summary>
    public static List<string> ConditionLayers(LayerSummary? s) =>
        s == null ? new() : s.Conditions.SelectMany(c => c.DependsOn).Distinct().ToList();


    public static string UnnamedView => Texts.Layers.LayersSectionText_UnnamedView;
    public static string ExprAnd => Texts.Layers.LayersSectionText_ExprAnd;
    public static string ExprOr => Texts.Layers.LayersSectionText_ExprOr;
    public static string ExprNot => Texts.Layers.LayersSectionText_ExprNot;

    public static string PolicyAllOn => Texts.Layers.LayersSectionText_PolicyAllOn;
    public static string PolicyAnyOn => Texts.Layers.LayersSectionText_PolicyAnyOn;
    public static string PolicyAnyOff => Texts.Layers.LayersSectionText_PolicyAnyOff;
    public static string PolicyAllOff => Texts.Layers.LayersSectionText_PolicyAllOff;

    public static string AlternativeSuffix => Texts.Layers.LayersSectionText_AlternativeSuffix;

    public static string RadioCaption => Texts.Layers.LayersSectionText_RadioCaption;

    public static string LockedTip => Texts.Layers.LayersSectionText_LockedTip;
    public static string PrintAssumedTip => Texts.Layers.LayersSectionText_PrintAssumedTip;
    public static string PrintSubtypeTip => Texts.Layers.LayersSectionText_PrintSubtypeTip;
    public static string PrintAssumedNote => Texts.Layers.LayersSectionText_PrintAssumedNote;

    public static string ViewsCaption => Texts.Layers.LayersSectionText_ViewsCaption;
    public static string ViewTurnsOn => Texts.Layers.LayersSectionText_ViewTurnsOn;
    public static string ViewTurnsOff => Texts.Layers.LayersSectionText_ViewTurnsOff;
    public static string ViewSame => Texts.Layers.LayersSectionText_ViewSame;

    public static string ConditionsCaption => Texts.Layers.LayersSectionText_ConditionsCaption;
    public static string ConditionsDependOn => Texts.Layers.LayersSectionText_ConditionsDependOn;
    public static string ConditionRow => Texts.Layers.LayersSectionText_ConditionRow;
    public static string AutoStateNote => Texts.Layers.LayersSectionText_AutoStateNote;

    public static string EventView => Texts.Layers.LayersSectionText_EventView;
    public static string EventPrint => Texts.Layers.LayersSectionText_EventPrint;
    public static string EventExport => Texts.Layers.LayersSectionText_EventExport;

    public static string ConditionOutsidePages => Texts.Layers.LayersSectionText_ConditionOutsidePages;

    public enum Mark { None, PrintHidden, VisibleNotPrinted }

    /// <summary>Что подчеркнуть у имени слоя и почему.
    /// Печать без показа — печатается то, что в макете считают скрытым.
    /// Показ без печати — на экране видно то, что в тираж не попадёт.</summary>
    public static Mark MarkOf(LayerInfo l)
    {
        // Only an explicit Prints value can trigger a mark, so null Prints always gives None.
        // PrintHidden is checked first. Example: Prints true with ViewerShows false gives
        // PrintHidden.
        if (l.Prints == true && (l.ViewerShows == false || l.ViewerPrints == false))
            return Mark.PrintHidden;
        if (l.Prints == false && (l.ViewerShows == true || l.ViewerPrints == true))
            return Mark.VisibleNotPrinted;
        return Mark.None;
    }

    /// <summary>
    /// Unmarked layers get null, so the caller shows no mark text.
    /// </summary>
    public static string? MarkText(LayerInfo l) => MarkOf(l) switch
    {
        Mark.PrintHidden => PrintHiddenMark,
        Mark.VisibleNotPrinted => VisibleNotPrintedMark,
        _ => null
    };
}
