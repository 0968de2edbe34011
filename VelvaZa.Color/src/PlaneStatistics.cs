/*
 * Holds three records for plane statistics: a size budget that checks its own limits, a snapshot
 * of bytes and pixels processed, and a stored result with moments, fingerprints and completeness
 * flags.
 */
namespace VelvaZa.Color;

using System.Text.Json.Serialization;

/// <summary>
/// Deserializing JSON with an unknown property throws instead of ignoring it.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public sealed record PlaneStatisticsBudget(long MaximumInputBytes = 1L << 30, int MaximumBufferBytes = 4 * 1024 * 1024) {
    /// <summary>
    /// Both bounds are inclusive, and the defaults of 1 GiB and 4 MiB pass. The constructor does
    /// not call this check.
    /// </summary>
    public void Validate() { if (MaximumInputBytes is < 1 or > 1L << 40 || MaximumBufferBytes is < 4 * 1024 or > 64 * 1024 * 1024) throw new ArgumentException("Statistics budgets: input 1 byte..1 TiB, sample buffers 4 KiB..64 MiB"); }
}

public sealed record PlaneStatisticsProgress(long BytesDone, long TotalBytes, long PixelsDone, long TotalPixels);

public sealed record StoredPlaneStatisticsResult(string Format, int Version, string? DocumentSha256, int PageIndex, string ChannelsFingerprint, string Fingerprint, PixelRect? RequestedRegion, CoverageMoments Moments, long BytesRead, int SampleBufferBytes, bool SamplesVerified, bool IsComplete, IReadOnlyList<string> Limitations);
