namespace VelvaZa.Core.Analysis;

/// <summary>
/// Typed target contract for a page-bearing finding. Localised source text lives in TextRu; page addressing
/// lives in the page groups.
/// </summary>
public sealed record PageFinding(FindingTone Tone, string Code, string TextRu, IReadOnlyList<PageGroup> Groups)
{
    public string PlainTextRu
    {
        get
        {
            var rest = string.Join("; ", Groups.Select(x => x.PrefixRu + PageRanges.Format(x.Pages)));
            // If the groups render to nothing, TextRu stands alone; an empty TextRu drops the " ·
            // " separator.
            if (rest.Length == 0) return TextRu;
            return TextRu.Length == 0 ? rest : TextRu + " · " + rest;
        }
    }
}

public sealed record PageGroup(string PrefixRu, IReadOnlyList<int> Pages);
