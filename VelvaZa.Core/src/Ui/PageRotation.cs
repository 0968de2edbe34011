namespace VelvaZa.Core.Ui;
using System;
using System.Collections.Generic;
using System.Linq;

/// What Rotate changes and shows: one orientation overlay against the loaded document.
public static class PageRotation
{
    /// The orientations after applying one turn to the given pages.
    public static int[] Apply(IReadOnlyList<int> current, IEnumerable<int> pages, PageTurn turn)
    {
        var next = current.ToArray();
        // Duplicate pages turn once and out-of-range indexes are skipped; the sum wraps at 360 and
        // the input list is left unchanged.
        foreach (var p in pages.Distinct()) if (p >= 0 && p < next.Length) next[p] = (next[p] + (int)turn) % 360;
        return next;
    }

    /// The 1-based list of pages a turn produced ("1, 3, 5–9").
    public static string PageList(IEnumerable<int> pagesZeroBased)
    {
        // Sorted and deduplicated first: {4, 0, 2, 5, 6, 7, 8} gives "1, 3, 5–9".
        var pages = pagesZeroBased.Distinct().OrderBy(x => x).ToList();
        var groups = new List<string>();
        int i = 0;
        while (i < pages.Count)
        {
            int j = i;
            while (j + 1 < pages.Count && pages[j + 1] == pages[j] + 1) j++;
            var from = (pages[i] + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            var to = (pages[j] + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            // A run of exactly two is listed as "5, 6", not as a range; longer runs use an en
            // dash.
            groups.Add(j == i ? from : (j == i + 1 ? from + ", " + to : from + "–" + to));
            i = j + 1;
        }
        return string.Join(", ", groups);
    }

    public static bool IsOriginal(IReadOnlyList<int> original, IReadOnlyList<int> current) => original.SequenceEqual(current);
}
