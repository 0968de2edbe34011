/*
 * Defines an immutable record that describes one exchange outcome, tagged by a Kind string.
 */
namespace VelvaZa.Licensing;

/// <summary>
/// Only Kind is required, and any omitted field stays null, false or zero.
/// </summary>
internal sealed record ExchangeResult(
    string Kind,
    string? Code = null,
    bool FreshCheck = false,
    long SignedServerTime = 0,
    long NotAfter = 0,
    long RetryAfterSeconds = 0,
    long AnchorElapsedSeconds = 0,
    StoredLease? SeatEvidence = null);
