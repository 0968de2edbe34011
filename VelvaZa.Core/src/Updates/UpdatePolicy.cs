namespace VelvaZa.Core.Updates;
using System;
using System.IO;

public static class UpdatePolicy
{
    public const string ModeStartup = "startup";
    public const string ModeTimer = "timer";
    public const string ModeManual = "manual";
    public const int DefaultIntervalHours = 24;
    public const int MinIntervalHours = 1;
    public const int MaxIntervalHours = 168;

    /// Null when a check may run; otherwise the reason it must not, which the caller logs
    /// with its fields. A portable instance upgrades itself and nothing else.
    public static string? ShouldCheck(bool isInstalled, bool isPortable, bool isDiagRun, string mode, bool manual)
    {
        // Checked in this order and the first match is reported, so an uninstalled portable run
        // reports not-installed.
        if (!isInstalled) return "not-installed";
        if (isPortable) return "portable";
        if (isDiagRun) return "diag";
        // A manual check passes even in manual mode; only automatic triggers are refused there.
        if (!manual && mode == ModeManual) return "disabled";
        return null;
    }

    public static bool IsTimerDue(DateTime? lastCheckUtc, DateTime nowUtc, int intervalHours)
    {
        // Clamped before use: an interval of 0 behaves as 24 hours, 500 as 168.
        intervalHours = ClampIntervalHours(intervalHours);
        // No recorded check means a check is due at once.
        if (lastCheckUtc == null) return true;
        return nowUtc - lastCheckUtc.Value >= TimeSpan.FromHours(intervalHours);
    }

    /// The effective update-check mode. A recognized UpdateCheckMode always wins; otherwise
    /// the legacy flag decides between startup and manual. The stored legacy flag is not
    /// migrated here.
    public static string ResolveMode(string? updateCheckMode, bool checkUpdatesOnStart)
    {
        // Trimmed and lower-cased, so " Timer " resolves to timer; any other value falls back to
        // the legacy flag.
        var mode = (updateCheckMode ?? "").Trim().ToLowerInvariant();
        if (mode is ModeStartup or ModeTimer or ModeManual) return mode;
        return checkUpdatesOnStart ? ModeStartup : ModeManual;
    }

    /// <summary>
    /// Below the minimum resets to the default, not to the minimum: 0 gives 24, 200 gives 168, 6
    /// stays 6.
    /// </summary>
    public static int ClampIntervalHours(int hours)
        => hours < MinIntervalHours ? DefaultIntervalHours
         : hours > MaxIntervalHours ? MaxIntervalHours : hours;

    /// Both automatic modes run the check at startup (timer is a cadence floor, not the only
    /// detection path); only manual waits for the user.
    public static bool MirrorCheckOnStart(string mode) => mode is ModeStartup or ModeTimer;

    /// <summary>
    /// Only blank becomes stable; other names are trimmed but not validated here, since
    /// UpdateFeed.Resolve rejects unknown channels.
    /// </summary>
    public static string ChannelOrStable(string? locatorChannel)
        => string.IsNullOrWhiteSpace(locatorChannel) ? "stable" : locatorChannel.Trim();

    /// The installed exe's name. The apply-window tail fallback watches exactly this
    /// name; a process that is not ours must never keep the gate open.
    public const string ExeName = "VelvaZa.exe";
    public const string ApplyMutexName = "Local\\VelvaZa.App.update-apply";

    /// The never-downgrade rule as one pure decision: a metadata version that is not
    /// strictly newer than the running one, or that a pin marks as a downgrade, is
    /// refused. The apply path re-checks this against the verified announcement.
    public static bool AcceptUpdate(string current, string target, bool isDowngrade)
    {
        if (isDowngrade) return false;
        // Strictly newer only: an equal target, or one CompareSemVer cannot parse, is refused.
        return CompareSemVer(target, current) > 0;
    }

    /// The deferred-exit apply decision: the bootstrapper starts at most once, and only
    /// for a clean exit by this instance with a verified staged update in hand.
    public static bool ShouldApplyOnExit(bool applyStarted, bool isDiag, bool inflight, bool hasReady)
        => !applyStarted && !isDiag && !inflight && hasReady;

    /// The other VelvaZa.App processes keeping the install gate closed. A process
    /// is counted when its main-module path is unreadable (unknown is assumed ours:
    /// fail closed) or names VelvaZa.exe running from the install directory.
    public static System.Collections.Generic.IReadOnlyList<int> OtherInstances(
        int selfPid, string installDir,
        System.Collections.Generic.IEnumerable<(int Pid, string? Path)> processes)
    {
        // Directory case is ignored on Windows and macOS and respected elsewhere; the exe name
        // match is always case-insensitive.
        var comparison = OperatingSystem.IsWindows() || OperatingSystem.IsMacOS()
            ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        // Trailing separators are trimmed on both sides so "C:\App\" and "C:\App" compare equal.
        var install = TrimPath(Path.GetFullPath(installDir));
        var others = new System.Collections.Generic.List<int>();
        foreach (var (pid, path) in processes)
        {
            if (pid == selfPid) continue;
            if (string.IsNullOrWhiteSpace(path)) { others.Add(pid); continue; }
            if (!string.Equals(Path.GetFileName(path), ExeName, StringComparison.OrdinalIgnoreCase)) continue;
            var dir = Path.GetDirectoryName(path);
            // A VelvaZa.exe running from any other directory is not counted.
            if (!string.IsNullOrEmpty(dir) && TrimPath(Path.GetFullPath(dir)).Equals(install, comparison))
                others.Add(pid);
        }
        return others;
    }

    static string TrimPath(string path) => path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

    /// Numeric semver comparison: core MAJOR.MINOR[.PATCH[.REVISION]] plus the standard
    /// dot-separated prerelease tail (numeric identifiers compare numeric, lower than any
    /// alphanumeric one; a core with more prerelease fields outranks when all shared equal;
    /// a missing prerelease outranks any prerelease). Standard build metadata (+...) is
    /// ignored. Unparseable input compares like null: versions we cannot read still order
    /// sensibly instead of masquerading as newer.
    public static int CompareSemVer(string? a, string? b)
    {
        static bool TryParse(string? value, out (Version core, string[] pre) parsed)
        {
            parsed = default;
            if (string.IsNullOrWhiteSpace(value)) return false;
            var s = value.Trim();
            var plus = s.IndexOf('+');
            // Build metadata is cut before looking for '-', so a hyphen inside it is never read as
            // a prerelease; "1.2.0+7" equals "1.2.0".
            if (plus >= 0) s = s[..plus];
            string core;
            var pre = "";
            var dash = s.IndexOf('-');
            if (dash >= 0) { core = s[..dash]; pre = s[(dash + 1)..]; } else core = s;
            var nums = core.Split('.');
            // Two to four numeric parts: "5", "1.2.3.4.5" and "v1.2" are all unparseable.
            if (nums.Length < 2 || nums.Length > 4) return false;
            var ints = new int[4];
            for (int i = 0; i < nums.Length; i++)
                if (!int.TryParse(nums[i], out ints[i]) || ints[i] < 0) return false;
            parsed = (new Version(ints[0], ints[1], ints[2], ints[3]),
                      pre.Length == 0 ? Array.Empty<string>() : pre.Split('.'));
            return true;
        }

        // An unparseable a sorts below any parseable b; two unparseable values compare equal.
        if (!TryParse(a, out var pa)) return TryParse(b, out _) ? -1 : 0;
        if (!TryParse(b, out var pb)) return 1;
        var core = pa.core.CompareTo(pb.core);
        if (core != 0) return core;
        bool aHas = pa.pre.Length > 0, bHas = pb.pre.Length > 0;
        // A release outranks its own prerelease: "1.2.0" > "1.2.0-rc.1".
        if (aHas != bHas) return aHas ? -1 : 1;
        var n = Math.Max(pa.pre.Length, pb.pre.Length);
        for (int i = 0; i < n; i++)
        {
            // When shared fields tie, the longer list wins: "1.0.0-beta.1" > "1.0.0-beta".
            if (i >= pa.pre.Length) return -1;
            if (i >= pb.pre.Length) return 1;
            var c = CompareIdent(pa.pre[i], pb.pre[i]);
            if (c != 0) return c;
        }
        return 0;
    }

    static int CompareIdent(string a, string b)
    {
        // Numeric identifiers compare as numbers, so "beta.2" < "beta.11", and sort below
        // alphanumeric ones, so "9" < "rc".
        bool an = ulong.TryParse(a, out var na), bn = ulong.TryParse(b, out var nb);
        if (an && bn) return na.CompareTo(nb);
        if (an != bn) return an ? -1 : 1;
        // Alphanumeric identifiers compare ordinally ignoring case, so "RC" and "rc" tie.
        return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
