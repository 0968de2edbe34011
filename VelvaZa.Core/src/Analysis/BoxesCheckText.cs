using VelvaZa.PdfCore;
using VelvaZa.Localization;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// Localised text for the boxes/format check: its stage headline, coverage notes
/// and progress descriptions.
/// </summary>
public static class BoxesCheckText
{
    /// <summary>
    /// Window headline while this part is the active one.
    /// </summary>
    public static string Stage => Texts.Document.BoxesCheckText_Stage;

    /// <summary>Note shown when the check is cancelled.</summary>
    public static string Cancelled => Texts.Document.BoxesCheckText_Cancelled;

    public static string SourceChanged => Texts.Document.BoxesCheckText_SourceChanged;

    /// <summary>Work-window coverage note: the trailer root was unusable and the page tree was rebuilt.</summary>
    public static string TreeRepaired => Texts.Document.BoxesCheckText_TreeRepaired;

    /// <param name="found">Pages actually reached by the walk.</param>
    /// <param name="declared">The /Count the tree claimed; null when none is known.</param>
    public static string TreePartial(int found, long? declared)
    {
        // Invariant culture keeps the digits the same in every UI language.
        string shown = found.ToString(System.Globalization.CultureInfo.InvariantCulture);

        // Equal counts add nothing, so the declared figure is only shown when it differs.
        string of = declared is { } d && d != found
            ? Texts.Document.BoxesCheckText_TreePartial_2(d.ToString(System.Globalization.CultureInfo.InvariantCulture))
            : "";
        // Built from three pieces, with the middle one empty unless a differing count is known.
        // For example, found 12 and declared 20 shows both figures, while found 12 and declared 12
        // shows only 12.
        return $"{Texts.Document.BoxesCheckText_TreePartial(shown)}{of}{Texts.Document.BoxesCheckText_TreePartial_3}";
    }

    /// <summary>Work-window coverage note: a page could be counted but its geometry not read.</summary>
    public static string GeometryUnknown(int page) => Texts.Document.BoxesCheckText_GeometryUnknown(page);

    /// <summary>
    /// Phrase one kernel progress report for this part, or fall back to the part's own
    /// text when there is no report or its stage is one of the early stages.
    /// </summary>
    public static ColourCheckProgressText.View Describe(PdfAnalysisProgress? kernel)
    {
        // These stages, and a missing report, fall back to the generic text with zero progress and
        // a null second value.
        if (kernel is null || kernel.Stage is PdfAnalysisStage.Pages or PdfAnalysisStage.PageTree or PdfAnalysisStage.Finalize)
            return new ColourCheckProgressText.View(Texts.Document.BoxesCheckText_Describe, 0, null);

        // The verify stage is reported as finished.
        if (kernel.Stage == PdfAnalysisStage.Verify)
            return new ColourCheckProgressText.View(
                FontCheckProgressText.Verifying,
                1, 1);

        string? detail = kernel.Detail;

        // Page-tree detail gets its own note with the pages reached so far.
        if (detail is not null && detail.StartsWith("page-tree", StringComparison.Ordinal))
            return new ColourCheckProgressText.View(
                Texts.Document.BoxesCheckText_Describe_2(kernel.PagesDone),
                0, null);

        // Every other stage and detail falls back to the generic in-progress text.
        return new ColourCheckProgressText.View(Texts.Document.BoxesCheckText_Describe_3, 0, null);
    }
}
