/*
 * Holds the fonts found in a document together with its page count and completeness, and builds a
 * one-line summary. The summary counts fonts by FontInfo.Issue and builds its wording from
 * localized texts and Russian plural forms.
 */
using System.Collections.Generic;
using System.Linq;
using Texts = VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Analysis;

public sealed class FontAnalysisResult : AnalysisResult
{
    public List<FontInfo> Fonts { get; init; } = new();
    public int PageCount { get; init; }
    public string? Source { get; init; }

    /// <summary>False when page font-resource enumeration hit a limit.</summary>
    public bool Complete { get; init; } = true;

    public List<string> IncompleteReasons { get; init; } = new();

    /// <summary>
    /// Uses BinarySearch, so each font's Pages must be sorted ascending, or present pages can be
    /// missed.
    /// </summary>
    public IEnumerable<FontInfo> OnPage(int page1) => Fonts.Where(f => f.Pages.BinarySearch(page1) >= 0);

    /// <summary>
    /// An empty set gives a fixed text. With no issues, the total plus a singular or plural tail is
    /// returned. Otherwise the issue parts are joined with " · ". For example, 5 fonts of which 2
    /// are not embedded and none are Type 3 give the total part, then the not-embedded part.
    /// </summary>
    public static string SummaryRu(IReadOnlyCollection<FontInfo> fonts)
    {
        if (fonts.Count == 0) return Texts.Fonts.FontAnalysisResult_SummaryRu;
        // Issue puts Type 3 first, so a Type 3 font that is not embedded is counted only under
        // type3.
        int notEmbedded = fonts.Count(f => f.Issue == FontIssue.NotEmbedded);
        int type3 = fonts.Count(f => f.Issue == FontIssue.Type3);

        string total = $"{fonts.Count} {Plural(fonts.Count, Texts.Fonts.FontAnalysisResult_SummaryRu_2, Texts.Fonts.FontAnalysisResult_SummaryRu_3, Texts.Fonts.FontAnalysisResult_SummaryRu_4)}";
        if (notEmbedded == 0 && type3 == 0)
            return total + (fonts.Count == 1 ? Texts.Fonts.FontAnalysisResult_SummaryRu_5 : Texts.Fonts.FontAnalysisResult_SummaryRu_6);

        var parts = new List<string> { total };
        if (notEmbedded > 0)
            parts.Add(Texts.Fonts.FontAnalysisResult_SummaryRu_9(notEmbedded,
                Plural(notEmbedded, Texts.Fonts.FontAnalysisResult_SummaryRu_7, Texts.Fonts.FontAnalysisResult_SummaryRu_8, Texts.Fonts.FontAnalysisResult_SummaryRu_8)));
        if (type3 > 0)
            parts.Add($"Type 3: {type3}");

        return string.Join(" · ", parts);
    }

    /// <summary>
    /// Picks one of the three Russian forms by n through the shared plural rule.
    /// </summary>
    public static string Plural(int n, string one, string few, string many) =>
        VelvaZa.Localization.Plurals.Ru(n, one, few, many);
}
