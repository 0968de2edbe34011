using System.Globalization;

namespace VelvaZa.Core.Analysis;

public static class PageRanges
{
    /// <summary>
    /// Page list with ranges, '-' and '–' both accepted ("1–7" or "1-7"), e.g. "1-3, 5, 7".
    /// Pages out of [1, pageCount] or reversed ranges are invalid. The result is 1-based, sorted,
    /// without duplicates.
    /// </summary>
    public static bool TryParse(string? text, int pageCount, out int[] pages)
    {
        pages = [];
        // On failure, pages is always empty.
        if (pageCount <= 0 || string.IsNullOrWhiteSpace(text)) return false;
        var ranges = new List<PageRange>();
        // Empty pieces are kept, so "1,,3" or a trailing comma fails on the empty page text.
        foreach (var rangeText in text.Split(',', StringSplitOptions.None))
        {
            // Pieces are trimmed. "-5" leaves an empty first part and fails, and "1-2-3" fails on
            // the part count.
            var parts = rangeText.Split(['-', '–'], StringSplitOptions.TrimEntries);
            if (parts.Length > 2 ||
                !TryParsePage(parts[0], out var from, pageCount)) return false;
            var to = from;
            if (parts.Length == 2 &&
                (!TryParsePage(parts[1], out to, pageCount) ||
                 to < from)) return false;
            ranges.Add(new PageRange(from, to));
        }
        var result = new List<int>();
        long coveredThrough = 0;
        foreach (var r in ranges.OrderBy(r => r.From))
        {
            // Starting after the highest page already covered removes overlaps. For example, "3-8,
            // 1-5" gives 1..8 once. long keeps coveredThrough + 1 from overflowing when To is
            // int.MaxValue.
            for (long p = Math.Max(r.From, coveredThrough + 1); p <= r.To; p++) result.Add((int)p);
            coveredThrough = Math.Max(coveredThrough, r.To);
        }
        pages = result.ToArray();
        return true;
    }

    /// <summary>Compresses pages into runs; duplicates and non-positive pages are dropped.</summary>
    public static List<PageRange> Compress(IEnumerable<int> pages)
    {
        // For example, [3, 1, 2, 2, 7, -1] compresses to 1–3, 7.
        var sorted = pages.Where(p => p > 0).Distinct().OrderBy(x => x).ToList();
        var result = new List<PageRange>();
        var i = 0;
        while (i < sorted.Count)
        {
            var end = i;
            while (end + 1 < sorted.Count && sorted[end + 1] == sorted[end] + 1) end++;
            result.Add(new PageRange(sorted[i], sorted[end]));
            i = end + 1;
        }
        return result;
    }

    /// <summary>Pages as a range list: "1–7, 12".</summary>
    public static string Format(IEnumerable<int> pages) =>
        string.Join(", ", Compress(pages).Select(r => r.Text));

    /// <summary>
    /// Caps a run list for a human-readable list; the pages of the runs past the cap are
    /// summarized as one count — "and 412 more pages".
    /// </summary>
    public static (List<PageRange> Shown, int More) Truncate(IReadOnlyList<PageRange> ranges, int maxRanges) =>
        maxRanges <= 0 || ranges.Count <= maxRanges
            ? (ranges.ToList(), 0)
            : (ranges.Take(maxRanges).ToList(), ranges.Skip(maxRanges).Sum(r => r.Count));

    /// <summary>
    /// NumberStyles.None rejects signs, inner spaces and group separators, so only plain digits
    /// pass.
    /// </summary>
    static bool TryParsePage(string value, out int page, int pageCount) =>
        int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out page)
        && page is >= 1 && page <= pageCount;
}
