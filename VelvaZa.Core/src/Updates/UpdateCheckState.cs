namespace VelvaZa.Core.Updates;
using System;

public sealed class UpdateCheckState
{
    public UpdateCheckOutcome Outcome { get; private set; }
    public bool Postponed { get; private set; }
    public string? Version { get; private set; }
    public bool Inflight { get; private set; }

    /// Start of a check. A probe must not discard a Ready already in hand.
    public void BeginCheck()
    {
        // Inflight goes up even when a Ready outcome is kept, so a probe started while an offer is
        // in hand still shows as running.
        Inflight = true;
        if (Outcome != UpdateCheckOutcome.Ready) Outcome = UpdateCheckOutcome.Idle;
    }

    /// End of a check. `manual` only matters for clearing the banner's Postponed
    /// latch: the user's own check must be able to resurface what they just dismissed,
    /// and an automatic one sharing the outcome handling must not reset it underneath them.
    /// A failed check never destroys a Ready already in hand: the offer stays and can be applied.
    public void FinishCheck(UpdateCheckOutcome outcome, string? version = null,
                            bool manual = false)
    {
        // Inflight clears even when the result below is ignored, so an Error arriving after Ready
        // still ends the check.
        Inflight = false;
        if (Outcome == UpdateCheckOutcome.Ready && outcome == UpdateCheckOutcome.Error)
            return;
        Outcome = outcome;
        // A null version keeps the previous one, so an outcome reported without a version leaves
        // the shown version in place.
        if (version != null) Version = version;
        if (outcome == UpdateCheckOutcome.Ready && manual) Postponed = false;
    }

    /// A staged offer learned at startup; notes it without marking any check in flight.
    public void NoteReady(string version) { Outcome = UpdateCheckOutcome.Ready; if (version != null) Version = version; }
    public void Postpone() => Postponed = true;
    /// <summary>
    /// Resets every field, Inflight included, so the next check starts as if from a fresh state.
    /// </summary>
    public void MarkApplied() { Postponed = false; Outcome = UpdateCheckOutcome.Idle; Version = null; Inflight = false; }
}
