/*
 * Checks whether a license may still run by keeping trusted time, not the system clock. Time is
 * seeded from a fresh signed server exchange and then moved forward only by the seconds-since-boot
 * counter, as long as the wall clock agrees within a tolerance. Across a reboot, time moves
 * forward by a bounded wall-clock gap. Each step returns a new checkpoint or null, so callers keep
 * the last checkpoint and feed it each new sample in order.
 */
using System.Runtime.Versioning;

namespace VelvaZa.Licensing;

/// <summary>Platform-supplied boot epoch and elapsed seconds plus an untrusted wall clock.</summary>
internal readonly record struct ClockSample(
    Guid Boot,
    long Tick,
    long WallUtc)
{
    /// <summary>
    /// A sample counts only with a non-empty boot id, a non-negative tick and a wall time in (0,
    /// 4_102_444_800].
    /// </summary>
    internal bool Valid => Boot != Guid.Empty && Tick >= 0 && WallUtc is > 0 and <= 4_102_444_800;
}

/// <summary>Durable evidence that both trusted and wall clocks occupied the same place in a boot.</summary>
internal sealed record TimeCheckpoint(
    Guid Boot,
    long ReferenceTick,
    long ReferenceWall,
    long ReferenceUtc,
    long LastTick,
    long LastUtc,
    long LastWall)
{
    private const long ClockTolerance = 300;
    private const long MaxRebootGap = 864_300;

    internal static TimeCheckpoint? FromExchange(ClockSample sample, ExchangeResult result, long minimumUtc)
    {
        // A checkpoint may only start from a fresh exchange with a positive signed time and an
        // anchor delay of 0 to 30 seconds.
        if (!sample.Valid || !result.FreshCheck || result.SignedServerTime <= 0 ||
            result.AnchorElapsedSeconds is < 0 or > 30)
        {
            return null;
        }

        // The start is the signed time plus the anchor delay, and never less than minimumUtc. For
        // example, server time 1000, delay 5 and minimum 900 give 1005.
        var start = Math.Max(minimumUtc, result.SignedServerTime + result.AnchorElapsedSeconds);
        return start < result.NotAfter && start <= 4_102_444_800
            ? new(sample.Boot, sample.Tick, sample.WallUtc, start, sample.Tick, start, sample.WallUtc)
            : null;
    }

    internal TimeCheckpoint? Advance(ClockSample sample)
    {
        // Rejects corrupted state, including trusted time that did not advance exactly with the
        // tick.
        if (!sample.Valid || Boot == Guid.Empty || ReferenceTick < 0 || LastTick < ReferenceTick ||
            ReferenceWall is <= 0 or > 4_102_444_800 || ReferenceUtc is <= 0 or > 4_102_444_800 ||
            LastUtc < ReferenceUtc || LastUtc > 4_102_444_800 ||
            LastWall is <= 0 or > 4_102_444_800 ||
            LastTick - ReferenceTick != LastUtc - ReferenceUtc)
        {
            return null;
        }
        if (sample.Boot == Boot)
        {
            if (sample.Tick < LastTick) return null;
            var elapsed = sample.Tick - ReferenceTick;
            var wallElapsed = sample.WallUtc - ReferenceWall;
            // Wall and tick must agree within 300 seconds. For example, reference tick 100 and
            // wall 5000, with a sample at tick 400 and wall 5200, gives elapsed 300 and a drift of
            // 100. This is accepted, and LastUtc becomes ReferenceUtc + 300.
            if (elapsed > 4_102_444_800 - ReferenceUtc ||
                Math.Abs(wallElapsed - elapsed) > ClockTolerance) return null;
            return this with { LastTick = sample.Tick, LastUtc = ReferenceUtc + elapsed, LastWall = sample.WallUtc };
        }

        // After a reboot, trusted time advances by the wall gap. A backward gap of up to 300 is
        // accepted but adds nothing, and the checkpoint is rebased on the new boot.
        var gap = sample.WallUtc - LastWall;
        if (gap is < -ClockTolerance or > MaxRebootGap ||
            Math.Max(0, gap) > 4_102_444_800 - LastUtc) return null;
        var wall = LastUtc + Math.Max(0, gap);
        return new(sample.Boot, sample.Tick, sample.WallUtc, wall, sample.Tick, wall, sample.WallUtc);
    }
}

[SupportedOSPlatform("windows")]
internal static class WindowsLicensingClock
{
    private const int SystemBootEnvironmentInformation = 90;

    [System.Runtime.InteropServices.DllImport("ntdll.dll", ExactSpelling = true)]
    private static extern int NtQuerySystemInformation(
        int informationClass, [System.Runtime.InteropServices.Out] byte[] buffer, int length, out int returnLength);

    [System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true)]
    private static extern ulong GetTickCount64();

    /// <summary>
    /// Milliseconds since boot are truncated to whole seconds.
    /// </summary>
    internal static ClockSample Read() => new(ReadBoot(), (long)(GetTickCount64() / 1_000),
        DateTimeOffset.UtcNow.ToUnixTimeSeconds());

    private static Guid ReadBoot()
    {
        var buffer = new byte[32];
        try
        {
            // If the query fails or the entry point is missing, the boot id is Guid.Empty, which
            // makes the sample invalid.
            return NtQuerySystemInformation(SystemBootEnvironmentInformation, buffer, buffer.Length,
                out var returned) == 0 && returned >= 16
                ? new Guid(buffer.AsSpan(0, 16)) : Guid.Empty;
        }
        catch (EntryPointNotFoundException)
        {
            return Guid.Empty;
        }
    }
}
