/*
 * Holds persisted licensing records and a per-boot history of completion ticks. Record adds a
 * clock sample's tick, restarting on a new boot and keeping at most 32 sorted ticks. Ticks it
 * drops are summarized by DiscardedThrough. FirstAtOrAfter then answers from that history.
 */
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VelvaZa.Licensing;

internal sealed record StoredLease(string Jws, string? Delegation);

internal sealed record StoredStatus(string Jws, string? Delegation, string Code);

internal sealed record StoredChallenge(string Jws, string? Delegation, long? FirstCommitSend);

internal sealed record StoredPending(
    string Operation,
    string RequestId,
    string Nonce,
    string SeatId,
    long SeatEpoch,
    byte[] Command,
    StoredChallenge[] Challenges,
    string? Proof);

internal sealed record RenewalRetry(Guid Boot, long NextTick, int FailureCount);

internal sealed record RebootGrace(Guid Boot, long StartTick, bool Exhausted = false);

internal sealed record CompletionRevocations(Guid Boot, long[] Ticks, long DiscardedThrough = -1)
{
   private const int Capacity = 32;

   internal static CompletionRevocations Record(CompletionRevocations? history, ClockSample sample)
   {
      // A null history or a different boot starts fresh with just this tick, resetting
      // DiscardedThrough to -1.
      if (history?.Boot != sample.Boot)
      {
         return new(sample.Boot, [sample.Tick]);
      }

      if (history.Ticks.Contains(sample.Tick))
      {
         return history;
      }

      long[] stored = [.. history.Ticks, sample.Tick];
      // Keeping Ticks ascending makes stored[0] the oldest to drop and lets FirstAtOrAfter return
      // the earliest match.
      Array.Sort(stored);
      return stored.Length > Capacity
         ? new(sample.Boot, stored[1..], Math.Max(history.DiscardedThrough, stored[0]))
         : history with { Ticks = stored };
   }

   internal long? FirstAtOrAfter(ClockSample admission)
   {
      if (Boot != admission.Boot)
      {
         return null;
      }

      // Completions up to DiscardedThrough may have been dropped, so the admission tick counts as
      // matched, e.g. DiscardedThrough 100 and admission 90 returns 90.
      if (admission.Tick <= DiscardedThrough)
      {
         return admission.Tick;
      }

      foreach (var completion in Ticks)
      {
         if (completion >= admission.Tick)
         {
            return completion;
         }
      }

      return null;
   }
}
