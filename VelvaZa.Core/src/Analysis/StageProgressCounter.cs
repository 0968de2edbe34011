using VelvaZa.PdfCore;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// A per-analyzer monotonic done/total counter fed purely from observed
/// <see cref="PdfAnalysisProgress"/> reports. It enforces two
/// invariants that are easy to get wrong at every call site:
///
/// <list type="bullet">
/// <item>a stage is identified by its own name, not by <see cref="VelvaZa.PdfCore.PdfAnalysisStage"/>
/// alone — <c>resource-walk</c> (lazy, can run mid-analysis from
/// <c>LazyStreamSource</c> on any pull miss) and a page-scoped stage all arrive
/// as <see cref="VelvaZa.PdfCore.PdfAnalysisStage.ResourceWalk"/> with
/// different <see cref="PdfAnalysisProgress.Detail"/> values, and conflating
/// them would read one's count as the other's;</item>
/// <item>a total is never carried across a stage boundary (unknown-total),
/// and once set it is never replaced by an unknown
/// one — a stage that has reported a real total keeps it monotonic even if a
/// later report in the same stage degrades to an untotalled indeterminate
/// tick.</item>
/// </list>
///
/// Not thread-safe by design: each analyzer owns one of these and only feeds
/// it from the (single logical) thread its own extractor runs on, which for
/// the current <see cref="VelvaZa.PdfCore.PdfExtractionMode.Parallel"/>
/// default is documented by <c>AnalysisCancelProgressRacePropertyTests</c>-
/// adjacent reasoning — the same "observer fires on the extractor's calling
/// thread" fact the wider service's <c>_progressCumulative</c> mirror relies
/// on.
/// </summary>
public sealed class StageProgressCounter
{
    /// <summary>The stage this counter is currently attributing to; <c>null</c> until fed.</summary>
    public string? Stage { get; private set; }

    /// <summary>Items counted so far in <see cref="Stage"/>, monotonic within it.</summary>
    public long Done { get; private set; }

    /// <summary>Known total for <see cref="Stage"/>, monotonic within it; <c>null</c> when unknown (an unbounded walk).</summary>
    public long? Total { get; private set; }

    /// <summary>
    /// Feeds one observed report. A change in <paramref name="stage"/> resets
    /// both the count and the total window (so a stale previous-stage total
    /// can't leak across the boundary); within a stage, <see cref="Done"/>
    /// and <see cref="Total"/> each stay monotonic across reports, and an
    /// unknown <paramref name="total"/> on a later report never clears a
    /// total the same stage has already established.
    /// </summary>
    public void Observe(string stage, long done, long? total)
    {
        // The comparison is ordinal. The first report always resets, because Stage starts as null.
        if (!string.Equals(stage, Stage, StringComparison.Ordinal))
        {
            Stage = stage;
            Done = 0;
            Total = null;
        }

        // Null, zero and negative totals leave an established total in place. Only a positive
        // value replaces it.
        if (total is > 0) Total = total;
        // Negative counts clamp to 0 and a lower count never lowers Done. Reports of 5 then 3
        // leave Done at 5.
        Done = Math.Max(Done, Math.Max(0, done));
    }

    /// <summary>Clears back to the no-stage-observed initial state.</summary>
    public void Reset()
    {
        Stage = null;
        Done = 0;
        Total = null;
    }

    /// <summary>
    /// The stage identity this counter keys on for <paramref name="p"/>.
    /// A <see cref="VelvaZa.PdfCore.PdfAnalysisStage.ResourceWalk"/> report's
    /// name is what <c>PdfLazyStreamSource</c> chose to label its own source
    /// key — <c>resource-walk</c> for the whole-document walk,
    /// <c>resource-walk:page:N</c> for a page-scoped one
    /// (<see cref="VelvaZa.Pdf.Objects.PdfLazyStreamSource"/>) — so the two
    /// never collide here either; any other stage has no suffix, it's just its
    /// own <see cref="VelvaZa.PdfCore.PdfAnalysisStage"/> name (same as
    /// <c>PdfProgressPhaseBatcher.KeyOf</c>).
    /// </summary>
    public static string StageOf(PdfAnalysisProgress p)
    {
        var detail = p.Detail;
        // With no detail, the stage is keyed by its enum name alone.
        if (string.IsNullOrEmpty(detail)) return p.Stage.ToString();
        // `optional-content` (zero-OCG fast path) and
        // `page-tree` (streaming walk) deliberately mirror `catalog`'s
        // detail shape — `<name>-<count>` for a completed run and a bare
        // `<name>` once a sibling run moves this stream's watermark — so the
        // generic first-`-` split below would split every such run into its
        // own stage and silently bypass the stage-change cumulative reset
        // this counter exists to enforce.
        if (detail.StartsWith("optional-content", StringComparison.Ordinal))
            return "optional-content";
        // These prefix checks must run before the generic split. Otherwise every counted run would
        // become its own stage and reset the counter.
        if (detail.StartsWith("page-tree", StringComparison.Ordinal))
            return "page-tree";
        var dash = detail.IndexOf('-');
        // The detail is cut at the first dash, so "catalog-12" keys as "catalog". A detail with no
        // dash, or one that starts with a dash, is returned whole.
        return dash > 0 ? detail[..dash] : detail;
    }
}
