/*
 * Turns the font adapter's progress report into the status-bar view it shares with the colour
 * check. The cases are checked in order: queued, completing, no report, a stage other than font or
 * an unknown total, and finally a counted page. An optional StageProgressCounter, fed on each
 * call, supplies the done value that is shown.
 */
using System;
using VelvaZa.Core.Model;
using static VelvaZa.Localization.Texts;
using VelvaZa.PdfCore;

namespace VelvaZa.Core.Analysis;

/// <summary>Font-check progress and terminal strings, shaped like
/// <see cref="ColourCheckProgressText"/>: constants cover the font window's
/// view; <see cref="Describe"/> takes the adapter's structured progress.</summary>
public static class FontCheckProgressText
{
    public static string Stage => Fonts.FontCheckProgressText_Stage;

    public static string Cancelled => Fonts.FontCheckProgressText_Cancelled;
    public static string SourceChanged => Fonts.FontCheckProgressText_SourceChanged;
    public static string Incomplete => Fonts.FontCheckProgressText_Incomplete;

    /// <summary>Short verdict-row form; the banner keeps <see cref="Incomplete"/>.</summary>
    public static string IncompleteShort => Fonts.FontCheckProgressText_IncompleteShort;

    /// <summary>Queued behind another request, no kernel progress yet.</summary>
    public static string Pending => Fonts.FontCheckProgressText_Pending;

    public static string Verifying => Fonts.FontCheckProgressText_Verifying;
    public static string FailedPrefix => Fonts.FontCheckProgressText_FailedPrefix;

    /// <summary>What the status bar draws; shared shape with
    /// <see cref="ColourCheckProgressText.View"/>.</summary>
    public static ColourCheckProgressText.View Describe(PdfAnalysisProgress? kernel,
        StageProgressCounter? counter = null)
    {
        if (kernel is not null && kernel.Stage == PdfAnalysisStage.Queued)
            return new ColourCheckProgressText.View(ColourCheckProgressText.Queued,
                Value: 0, Maximum: null);

        // && binds tighter than ||, so either the Completing stage or the detail
        // "font-document-complete" shows a full bar. The ?. keeps the second test safe when kernel
        // is null.
        if (kernel is not null && kernel.Stage == PdfAnalysisStage.Completing
                               || kernel?.Detail == "font-document-complete")
            return new ColourCheckProgressText.View(Verifying, Value: 1, Maximum: 1);

        if (kernel == null)
            return new ColourCheckProgressText.View(Fonts.FontCheckProgressText_Describe,
                Value: 0, Maximum: null);

        // A stage other than "font", or no positive total, gives an indeterminate bar. The counter
        // is still told that stage with zero done and no total.
        string stage = StageProgressCounter.StageOf(kernel);
        // TotalItems is used when it is positive; otherwise TotalPages is used, which may itself
        // be null or zero.
        long? total = kernel.TotalItems is > 0
            ? kernel.TotalItems
            : kernel.TotalPages;
        if (stage != "font" || total is not > 0)
        {
            counter?.Observe(stage, 0, null);
            return new ColourCheckProgressText.View(Fonts.FontCheckProgressText_Describe,
                Value: 0, Maximum: null);
        }

        int totalCount = (int)total.Value;
        // Takes the done count from the same source as the total (items or pages) and clamps it to
        // 0..totalCount.
        long ratchetedDone = kernel.TotalItems is > 0 ? kernel.ItemsDone : kernel.PagesDone;
        long done = System.Math.Clamp(ratchetedDone, 0, totalCount);
        if (counter is not null)
        {
            // Once the counter has seen this call, its Done, capped at totalCount, replaces the
            // clamped kernel value.
            counter.Observe(stage, done, totalCount);
            done = System.Math.Min(counter.Done, totalCount);
        }
        // A zero-based PageIndex is shown as a clamped 1-based number. Without one, the number is
        // done + 1: with a total of 10 and 3 done, page 4 is shown, with value 3 and maximum 10.
        int page = kernel.PageIndex is { } zeroBasedPage
            ? System.Math.Clamp(zeroBasedPage + 1, 1, totalCount)
            : (int)System.Math.Clamp(done + 1, 1, totalCount);

        return new ColourCheckProgressText.View(
            Fonts.FontCheckProgressText_Describe_2(page, totalCount),
            Value: done,
            Maximum: totalCount);
    }
}
