/*
 * Describes one font found in a document and derives its issue and status text from the subtype
 * and the embedded and subset flags.
 */
using System.Collections.Generic;
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Analysis;

public sealed class FontInfo
{
    public string Name { get; init; } = "";
    public string BaseFont { get; init; } = "";
    public string Subtype { get; init; } = "";
    public bool Embedded { get; init; }
    public bool Subset { get; init; }
    public bool Standard14 { get; init; }
    public string TypeLabel { get; init; } = "";
    public string? Encoding { get; init; }
    public List<int> Pages { get; init; } = new();

    /// <summary>
    /// A Subtype of "Type3" is checked before embedding, so such a font reports Type3 whether or
    /// not it is embedded.
    /// </summary>
    public FontIssue Issue
    {
        get
        {
            if (Subtype == "Type3") return FontIssue.Type3;
            if (!Embedded) return FontIssue.NotEmbedded;
            return FontIssue.None;
        }
    }

    /// <summary>
    /// For a font that is not embedded, the text depends on Standard14; for a font with no issue,
    /// it depends on Subset.
    /// </summary>
    public string StatusRu => Issue switch
    {
        FontIssue.Type3 => "Type 3",
        FontIssue.NotEmbedded => Standard14 ? Fonts.FontInfo_StatusRu : Fonts.FontInfo_StatusRu_2,
        _ => Subset ? Fonts.FontInfo_StatusRu_3 : Fonts.FontInfo_StatusRu_4
    };
}
