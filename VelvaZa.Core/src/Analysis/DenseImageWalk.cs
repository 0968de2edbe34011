using System.Linq;
using System.Threading;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Analysis;

/// <summary>The single budget-retry policy for a whole-file image walk.
/// A walk that stopped on the operator cap while still enumerating retries
/// on the next larger budget; clean results stop immediately, and a retry
/// that is refused rather than bounded ends the policy because no budget
/// change resolves it.</summary>
public static class DenseImageWalk
{
    /// <summary>
    /// Budgets must be ascending. Any entry that is not above the current budget is skipped.
    /// </summary>
    public static readonly int[] RetryBudgets = [4_000_000, 8_000_000];

    public sealed record Outcome<T>(PdfImageQueryResult Facts, T Collector, int Budget, int Attempts);

    /// <summary>True when <paramref name="f"/> stopped on the operator cap
    /// while still enumerating.</summary>
    public static bool NeedsRetry(PdfImageQueryResult f) =>
        !f.QueryComplete
        && f.Issues.Any(i => i.Code == "operator-limit")
        && f.Coverage.Enumeration.State != PdfCoverageState.Failed;

    /// <summary>Runs one walk over a caller-scheduled collector factory.
    /// <paramref name="create"/> builds a <b>fresh</b> collector for a given
    /// operator budget, so a retry never reuses the first attempt's instance.
    /// <paramref name="walk"/> performs the single enumeration into it with
    /// that operator cap and returns the result.</summary>
    public static Outcome<T> Run<T>(
        System.Func<int, T> create,
        System.Func<T, int, PdfImageQueryResult> walk,
        int firstBudget = 1_000_000,
        CancellationToken ct = default)
    {
        var collector = create(firstBudget);
        var facts = walk(collector, firstBudget);
        int budget = firstBudget;
        int attempts = 1;
        foreach (var larger in RetryBudgets)
        {
            // Uses continue rather than break, so the loop can't exit early. Once a result is
            // clean, the remaining budgets are skipped. With the default 1,000,000 start, there
            // are at most 3 attempts.
            if (larger <= budget || !NeedsRetry(facts))
                continue;
            // Cancellation is checked only before a retry. The first walk is not guarded here.
            ct.ThrowIfCancellationRequested();
            var next = create(larger);
            var retried = walk(next, larger);
            attempts++;
            // A refused retry is discarded, but it still counts in attempts. The previous facts,
            // collector and budget are kept.
            if (retried.Coverage.Enumeration.State == PdfCoverageState.Failed)
                break; // refused, not bounded: a larger budget changes nothing
            // These three are updated together, so Outcome always pairs facts with the collector
            // and budget that produced them.
            facts = retried;
            collector = next;
            budget = larger;
        }
        return new Outcome<T>(facts, collector, budget, attempts);
    }

    /// <summary>One-shot form: a single enumeration under the given budget,
    /// never retried.</summary>
    public static Outcome<T> Once<T>(T collector, System.Func<T, PdfImageQueryResult> walk, int budget) =>
        new(walk(collector), collector, budget, 1);
}
