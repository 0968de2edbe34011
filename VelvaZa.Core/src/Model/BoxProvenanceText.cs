/*
 * Extension methods on BoxProvenance: one maps each value to a localized label, the other tells
 * whether the setting is written in the page.
 */
namespace VelvaZa.Core.Model;

/// <summary>
/// Any value other than Direct, Inherited or Default falls through to the fourth localized label.
/// </summary>
public static class BoxProvenanceText
{
    /// <summary>Локализованная подпись пометки происхождения.</summary>
    public static string Ru(this BoxProvenance p) => p switch
    {
        BoxProvenance.Direct => Localization.Texts.Common.BoxProvenanceText_Ru,
        BoxProvenance.Inherited => Localization.Texts.Common.BoxProvenanceText_Ru_2,
        BoxProvenance.Default => Localization.Texts.Common.BoxProvenanceText_Ru_3,
        _ => Localization.Texts.Common.BoxProvenanceText_Ru_4,
    };

    /// <summary>Прописан в страницу явно или унаследован.</summary>
    public static bool IsInFile(this BoxProvenance p)
        => p is BoxProvenance.Direct or BoxProvenance.Inherited;
}
