using System.Text.RegularExpressions;
using VelvaZa.Core.Model;
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Analysis;

public enum FindingTone { Ok, Info, Warn, Error }

// PageFinding stands twice; the copy in PageFinding.cs is built (see README).
#if PAGE_FINDING_TITLE_COPY
public record PageFinding(
    FindingTone Tone,
    string Code,
    string Title,
    IReadOnlyList<PageGroup> Groups)
{
    public string? Detail { get; init; }
}
#endif

public static class PageFindings
{
    /// Codes owned by the boxes digest.
    public static readonly IReadOnlySet<string> BoxCodes = new HashSet<string>(StringComparer.Ordinal)
    { "NO_TRIMBOX", "TRIM_EQUALS_MEDIA", "MIXED_SIZES", "HAS_ROTATION" };

    static readonly Regex PagePrefix = new(Common.PageFindings_PagePrefix, RegexOptions.CultureInvariant);

    /// CODE → Russian title for the codes that are always per-page. Every other code (current or
    /// future) derives one from its message prefix.
    static readonly Dictionary<string, string> Titles = new(StringComparer.Ordinal)
    {
        ["COLOR_PAGE_ERROR"] = Common.PageFindings_Titles,
        ["FONTS_PAGE"]       = Common.PageFindings_Titles_2,
    };

    /// "No TrimBox — N of M pages": fully-covered → Ok; none → missingTone; partial → the missing
    /// pages as a group.
    public static PageFinding Coverage(string box, IReadOnlyList<int> withBox, int pageCount, FindingTone missingTone)
    {
        // Duplicates in withBox are ignored, so a page listed twice counts once. Count can still
        // reach total through page numbers outside 1..total, which makes the result Ok.
        var total = pageCount;
        var count = withBox.Distinct().Count();
        if (count >= total)
            return new PageFinding(FindingTone.Ok, box, total == 1
                ? Common.PageFindings_Coverage(box)
                : Common.PageFindings_Coverage_2(box, total), []);
        // With no page covered, the card has no page group because the title already says "none".
        if (count == 0)
            return new PageFinding(missingTone, box, total == 1
                ? Common.PageFindings_Coverage_3(box)
                : Common.PageFindings_Coverage_4(box, total), []);
        var has = withBox.ToHashSet();
        // Assumes pages are numbered 1..total. For example, total 5 and withBox {1, 2, 4} give
        // count 3 and missing [3, 5].
        var missing = Enumerable.Range(1, total).Where(p => !has.Contains(p)).ToList();
        return new PageFinding(missingTone, box, Common.PageFindings_Coverage_5(box, count, total),
            new[] { new PageGroup(Common.PageFindings_Coverage_6, missing) });
    }

    public static List<PageFinding> ForBoxes(BoxesAnalysisResult doc)
    {
        var findings = new List<PageFinding>();
        var pages = doc.Pages;
        var total = pages.Count;
        // An empty document yields no findings at all, not even an Ok coverage card.
        if (total == 0) return findings;

        findings.Add(Coverage("TrimBox", pages.Where(p => p.HasTrimBox).Select(p => p.PageNumber).ToList(),
            total, FindingTone.Warn));

        var trimEqualsMedia = pages.Where(p => p.TrimEqualsMedia).Select(p => p.PageNumber).ToList();
        // When every page has Trim equal to Media, the title carries it and the card gets no page
        // group.
        if (trimEqualsMedia.Count > 0)
            findings.Add(new PageFinding(FindingTone.Info, "TRIM_EQUALS_MEDIA",
                trimEqualsMedia.Count == total
                    ? (total == 1 ? Common.PageFindings_ForBoxes : Common.PageFindings_ForBoxes_2(total))
                    : Common.PageFindings_ForBoxes_3(trimEqualsMedia.Count, total),
                trimEqualsMedia.Count == total ? [] : [new PageGroup(Common.MainWindow_RenderDocSummary_4, trimEqualsMedia)]));

        findings.Add(Coverage("BleedBox", pages.Where(p => p.Boxes.BleedBox != null).Select(p => p.PageNumber).ToList(),
            total, FindingTone.Info));

        // Sizes in a portrait/landscape-free form: 210×297 and 297×210 are one size.
        var bySize = pages
            .GroupBy(p => OrientationFreeKey(p.Size))
            .OrderByDescending(g => g.Count()).ThenBy(g => g.Min(p => p.PageNumber))
            .ToList();
        // One group per distinct size with its page list.
        if (bySize.Count > 1)
            findings.Add(new PageFinding(FindingTone.Warn, "MIXED_SIZES", Common.PageFindings_ForBoxes_4, bySize
                .Select(g => new PageGroup(SizeLabel(g.First().Size) + Common.PageFindings_ForBoxes_5, g.Select(p => p.PageNumber).ToList()))
                .ToList()));

        // Rotated pages, grouped by their rotation.
        var byRotation = pages
            .Where(p => ((p.Boxes.Rotation % 360) + 360) % 360 != 0)
            .GroupBy(p => ((p.Boxes.Rotation % 360) + 360) % 360)
            .OrderBy(g => g.Key)
            .ToList();
        if (byRotation.Count > 0)
            findings.Add(new PageFinding(FindingTone.Info, "HAS_ROTATION", Common.PageFindings_ForBoxes_6, byRotation
                .Select(g => new PageGroup(Common.PageFindings_ForBoxes_7(g.Key), g.Select(p => p.PageNumber).ToList()))
                .ToList()));

        return findings;
    }

    /// Portrait/landscape-free key: 210×297 and 297×210 are one size.
    public static string OrientationFreeKey(PageSize s)
    {
        // Numbers to 0.5 mm first — doubles nudged by the point→mm round-trip (±0.005 mm) would
        // otherwise split one size into several "orientation-free" keys (Min/Max flips them only).
        double w = Math.Round(s.TrimWidthMm * 2) / 2, h = Math.Round(s.TrimHeightMm * 2) / 2;
        // Invariant culture keeps the decimal point fixed, so keys such as "210x297" or
        // "148.5x210" compare across cultures.
        return string.Create(System.Globalization.CultureInfo.InvariantCulture, $"{Math.Min(w, h)}x{Math.Max(w, h)}");
    }

    static string SizeLabel(PageSize s) =>
        s.Format ?? Math.Min(s.TrimWidthMm, s.TrimHeightMm).ToString("0.#", System.Globalization.CultureInfo.GetCultureInfo("ru-RU"))
                    + "×"
                    + Math.Max(s.TrimWidthMm, s.TrimHeightMm).ToString("0.#", System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));

    /// Adapter for the preflights: per-page warnings of one code become one finding card — its
    /// group lists exactly the pages that warning names. Run-level warnings stay one card each
    /// per distinct message. The title comes from Titles, else from the message with the page
    /// prefix cut.
    public static List<PageFinding> FromWarnings(IEnumerable<AnalysisWarning> warnings,
        IReadOnlySet<string>? skip = null)
    {
        // Skipped codes are dropped before grouping, so they never reach a card.
        var kept = warnings.Where(w => skip == null || !skip.Contains(w.Code)).ToList();
        var findings = new List<PageFinding>();
        // One code can form two groups: its warnings with a page number and a per-page message,
        // and its run-level rest.
        foreach (var g in kept.GroupBy(w => (w.Code, perPage: w.PageNumber.HasValue && IsPerPage(w))))
        {
            var items = g.ToList();
            // A per-page card is Warn as soon as any of its warnings is Error or higher.
            var tone = items.Any(w => w.Level >= WarningLevel.Error) ? FindingTone.Warn : FindingTone.Info;
            if (!g.Key.perPage)
            {
                // Each distinct run-level message gets its own card and its own tone. Identical
                // messages collapse into one.
                foreach (var w in items.DistinctBy(w => w.MessageRu))
                    findings.Add(new PageFinding(
                        w.Level >= WarningLevel.Error ? FindingTone.Warn : FindingTone.Info,
                        w.Code, w.MessageRu, Array.Empty<PageGroup>()));
                continue;
            }
            // Sorted and deduplicated, so one page warned twice appears once.
            var pages = items.Select(w => w.PageNumber!.Value).Distinct().OrderBy(p => p).ToList();
            // Without a fixed title, the first warning's message stands for the whole group. Only
            // its page prefix is removed.
            var title = Titles.TryGetValue(g.Key.Code, out var t) ? t : Capitalize(PagePrefix.Replace(items[0].MessageRu, ""));
            findings.Add(new PageFinding(tone, g.Key.Code, title, new[] { new PageGroup(Common.MainWindow_RenderDocSummary_4, pages) }));
        }
        return findings;
    }

    /// A warning is per-page when its code has a title or its message carries the page prefix.
    static bool IsPerPage(AnalysisWarning w) =>
        Titles.ContainsKey(w.Code) || PagePrefix.IsMatch(w.MessageRu);

    /// <summary>
    /// An empty string is returned unchanged. ru-RU casing is used for Cyrillic messages.
    /// </summary>
    static string Capitalize(string s) => s.Length == 0
        ? s : char.ToUpper(s[0], System.Globalization.CultureInfo.GetCultureInfo("ru-RU")) + s[1..];
}
