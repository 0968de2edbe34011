using System;
using VelvaZa.Core.Model;
using static VelvaZa.Localization.Texts;
using VelvaZa.PdfCore;

namespace VelvaZa.Core.Analysis;

/// <summary>Colour-check progress and terminal strings: constants cover the
/// colour window's view, <see cref="Describe"/> takes the kernel's
/// structured progress where a caller carries it.</summary>
public static class ColourCheckProgressText
{
    public static string Title            => Colour.ColourCheckProgressText_Title;
    public static string Stage            => Colour.ColourCheckProgressText_Stage;
    public static string Cancel           => Colour.ColourCheckProgressText_Cancel;
    public static string Stopping         => Colour.ColourCheckProgressText_Stopping;
    public static string Cancelled        => Colour.ColourCheckProgressText_Cancelled;

    /// <summary>No kernel signal yet: the check is waiting to start.</summary>
    public static string Queued           => Colour.ColourCheckProgressText_Queued;

    /// <param name="totalPages">page count of the document being checked;
    /// 0 before it is known.</param>
    public static View Describe(PdfAnalysisProgress? kernel, int pagesDone, int totalPages)
    {
        // A queued kernel shows Queued, even when its Detail also names optional content.
        if (kernel is not null && kernel.Stage == PdfAnalysisStage.Queued)
            return new View(Queued, Value: 0, Maximum: null);

        // Optional-content enumeration reports its own done/total count,
        // shown as a layer counter.
        if (kernel?.Detail is { } layers
            && layers.StartsWith("optional-content", StringComparison.Ordinal))
        {
            // Shows a layer counter only when the total is known and positive. Otherwise the line
            // is shown without a count.
            if (kernel.TotalItems is { } layerTotal and > 0)
            {
                // Keeps the counter within 0..total. For example, 7 done of 5 shows 5/5.
                long layerDone = Math.Clamp(kernel.ItemsDone, 0, layerTotal);
                return new View(Colour.ColourCheckProgressText_Describe(layerDone, layerTotal),
                    layerDone, layerTotal);
            }
            return new View(Colour.ColourCheckProgressText_Describe_2, Value: 0, Maximum: null);
        }

        // These stages come before the per-page walk, so they have no page counter.
        if (kernel?.Stage is PdfAnalysisStage.Layers or PdfAnalysisStage.Geometry
                           or PdfAnalysisStage.Images)
            return new View(Colour.ColourCheckProgressText_Describe_3, Value: 0, Maximum: null);

        // Monitor labels its final clamp as post-document cleanup.
        if (kernel?.Stage is PdfAnalysisStage.ColorIncompleteClamp)
            return new View(Colour.ColourCheckProgressText_Describe_2, Value: 0, Maximum: null);

        // The per-page walk is done; the remaining work is shown as verification.
        if (kernel?.Stage is PdfAnalysisStage.Completing
                           or PdfAnalysisStage.ColorFinalizing)
            return new View(FontCheckProgressText.Verifying, 1.0, 1.0);

        // The caller's page count takes precedence over the kernel's. If neither is positive, no
        // counter is shown.
        int total = totalPages > 0 ? totalPages : kernel?.TotalPages ?? 0;
        if (total <= 0)
            return new View(Colour.ColourCheckProgressText_Describe_3, Value: 0, Maximum: null);

        // Shows the page being worked on, one past the pages done. For example, 3 done of 10 shows
        // page 4, and 10 done stays at 10.
        int number = Math.Clamp(pagesDone + 1, 1, total);

        // Until a page has finished, the kernel's zero-based PageIndex chooses the displayed page.
        if (kernel?.PageIndex is { } page && pagesDone == 0)
            number = Math.Clamp(page + 1, 1, total);

        return new View(Colour.ColourCheckProgressText_Describe_4(number, total),
            Math.Clamp(pagesDone, 0, total), total);
    }

    /// <summary>What the status bar draws.</summary>
    public sealed record View(string Detail, double Value, double? Maximum);
}
