using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using VelvaZa.Core.Storage;

namespace VelvaZa.Core.Cache;

/// <summary>
/// Maintenance pass over the derived disk cache: age cleanup, an LRU size
/// cap, and a manual full clear.
///
/// Files are grouped into entries by their directory plus file name without
/// its last extension; an entry is deleted as a whole.
///
/// Locking: <c>.janitor.lock</c> in the root. Cleanup takes it BEST EFFORT
/// — when another instance holds it, the pass is skipped entirely (bytes for the report are zero with
/// <see cref="DiskCacheCleanupReport.Skipped"/> set); manual Clear WAITS
/// briefly for it so the user's explicit intent wins over the startup pass.
///
/// The janitor never deletes the lock file, and temp files are only removed
/// once they are more than an hour old.
/// </summary>
public static class DiskCacheJanitor
{
    public const string LockFileName = ".janitor.lock";

    /// <summary>The renewable cache root (each host passes its own path).</summary>
    public static string DefaultRoot => VelvaZaPaths.CacheDirectory;

    public static long SizeBytes(string root)
    {
        try
        {
            if (!Directory.Exists(root)) return 0;
            // The lock file is excluded, so an empty cache reports 0. Any enumeration failure also
            // yields 0.
            return new DirectoryInfo(root).EnumerateFiles("*", SearchOption.AllDirectories)
                .Where(f => f.Name != LockFileName).Sum(SafeLength);
        }
        catch { return 0; }
    }

    public static int FileCount(string root)
    {
        try
        {
            return Directory.Exists(root)
                ? new DirectoryInfo(root).EnumerateFiles("*", SearchOption.AllDirectories)
                    .Count(f => f.Name != LockFileName)
                : 0;
        }
        catch { return 0; }
    }

    /// <summary>
    /// Bounded LRU: delete entries older than <paramref name="maxAge"/> (when set), then
    /// oldest-first until at most <paramref name="maxBytes"/> remain (0 disables size).
    /// Stray temp files are swept too. "Recency" is the write time of the entry's
    /// largest file; the janitor deliberately does NOT touch files itself, so
    /// sweeping does not promote everything.
    /// </summary>
    public static DiskCacheCleanupReport Clean(string root, long maxBytes, TimeSpan maxAge, DateTime? nowUtc = null)
    {
        var sw = Stopwatch.StartNew();
        // Every age comparison in this pass uses this single instant.
        var now = nowUtc ?? DateTime.UtcNow;
        if (!Directory.Exists(root))
        {
            return new DiskCacheCleanupReport(0, 0, 0, 0, 0, 0, 0, 0, false, sw.Elapsed);
        }

        // With waitMs 0 there is one attempt, and a held lock gives null at once. The using block
        // keeps the lock until the final re-measure has finished.
        using var guard = TryLock(root, waitMs: 0);
        if (guard is null)
        {
            return new DiskCacheCleanupReport(0, 0, 0, 0, 0, 0, 0, 0, Skipped: true, sw.Elapsed);
        }

        var deletedByAge = 0;
        var deletedBySize = 0;
        var deletedTemp = 0;
        var failed = 0;

        List<FileInfo> files;
        try
        {
            files = new DirectoryInfo(root).EnumerateFiles("*", SearchOption.AllDirectories)
                .Where(f => f.Name != LockFileName).ToList();
        }
        catch
        {
            return new DiskCacheCleanupReport(0, 0, 0, 0, 0, 0, 0, 0, false, sw.Elapsed);
        }

        var bytesBefore = files.Sum(SafeLength);
        var filesBefore = files.Count;

        // Stray temps: names start "tmp-" and are older than an hour.
        var normalFiles = new List<FileInfo>();
        foreach (var f in files)
        {
            // A temp written less than an hour before now is kept, because it may still be in use.
            if (f.Name.StartsWith("tmp-", StringComparison.OrdinalIgnoreCase)
                && f.LastWriteTimeUtc < now.AddHours(-1))
            {
                if (TryDelete(f.FullName))
                {
                    deletedTemp++;
                }
                else
                {
                    failed++;
                }
            }
            else
            {
                normalFiles.Add(f);
            }
        }

        // An entry is every file sharing a directory and a name without its last
        // extension; the whole group is evicted together.
        static string GroupKey(FileInfo f) =>
            Path.Combine(f.DirectoryName ?? "", Path.GetFileNameWithoutExtension(f.Name));

        // Temp files younger than an hour are left out of entries, so they are never evicted. They
        // stay in normalFiles, though, so their bytes still count toward remaining.
        var entries = normalFiles.Where(f => !f.Name.StartsWith("tmp-", StringComparison.OrdinalIgnoreCase))
            .GroupBy(GroupKey, StringComparer.OrdinalIgnoreCase)
            .Select(g => new CacheEntry(
                g.ToList(),
                g.OrderByDescending(SafeLength).First().LastWriteTimeUtc,
                g.Sum(SafeLength)))
            .ToList();

        var remaining = normalFiles.Sum(SafeLength);
        var keep = new List<CacheEntry>();
        foreach (var e in entries)
        {
            // A maxAge of zero or less turns age cleanup off.
            if (maxAge > TimeSpan.Zero && e.LastUsedUtc < now - maxAge)
            {
                var (ok, freed) = DeleteEntry(e);
                // Bytes from a partly deleted entry are still subtracted, so remaining tracks what
                // actually left the disk.
                remaining -= freed;
                if (ok)
                {
                    deletedByAge++;
                }
                else
                {
                    failed++;
                }
            }
            else
            {
                keep.Add(e);
            }
        }

        if (maxBytes > 0 && remaining > maxBytes)
        {
            // Trim to 90% so every cleanup hit is not a single new entry.
            var target = (long)(maxBytes * 0.9);
            // The least recently written entries go first.
            foreach (var e in keep.OrderBy(e => e.LastUsedUtc))
            {
                if (remaining <= target)
                {
                    break;
                }

                var (ok, freed) = DeleteEntry(e);
                remaining -= freed;
                if (ok)
                {
                    deletedBySize++;
                }
                else
                {
                    failed++;
                }
            }
        }

        // This is measured from disk again rather than taken from remaining.
        var bytesAfter = SizeBytes(root);
        return new DiskCacheCleanupReport(
            bytesBefore, bytesAfter, filesBefore, FileCount(root),
            deletedByAge, deletedBySize, deletedTemp, failed,
            Skipped: false, sw.Elapsed);
    }

    /// <summary>Manual full clear: waits (bounded) for the lock so it
    /// reliably does the work an explicit "Clear Cache" must. Returns bytes
    /// freed (approximate; 0 when nothing removable).</summary>
    public static long Clear(string root)
    {
        if (!Directory.Exists(root))
        {
            return 0;
        }

        var before = SizeBytes(root);
        using var guard = TryLock(root, waitMs: 2000);
        try
        {
            foreach (var f in new DirectoryInfo(root).EnumerateFiles("*", SearchOption.AllDirectories)
                         .ToList())
            {
                // The lock file is never deleted, even by a full clear.
                if (f.Name == LockFileName)
                {
                    continue;
                }

                TryDelete(f.FullName);
            }
        }
        catch
        {
            // Best effort; partial clear still counts.
        }

        // Max keeps the result at zero or above if files were added while clearing.
        return Math.Max(0, before - SizeBytes(root));
    }

    /// <summary>LRU signal: a cache-hit path calls this to promote an entry.</summary>
    public static void Touch(string path)
    {
        try
        {
            // Clean reads the largest file's write time as the entry's recency, so that is the
            // file a hit should touch.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow);
        }
        catch
        {
            // Best effort.
        }
    }

    /// <summary>Exclusive advisory lock via the OS file lock itself; released
    /// on Dispose (or by the OS when the process dies), so a dead holder cannot
    /// wedge the cache. Null when the lock could not be taken within
    /// <paramref name="waitMs"/>.</summary>
    public static IDisposable? TryLock(string root, int waitMs = 0)
    {
        var path = Path.Combine(root, LockFileName);
        var deadline = Environment.TickCount64 + waitMs;
        while (true)
        {
            try
            {
                Directory.CreateDirectory(root);
                // FileShare.None makes the open itself the lock. OpenOrCreate leaves the file in
                // place, so it persists between passes.
                return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite,
                    FileShare.None, 1, FileOptions.None);
            }
            catch (IOException)
            {
                // Only IOException, such as a sharing violation, is retried, every 50 ms until the
                // deadline passes. Any other failure returns null immediately.
                if (Environment.TickCount64 >= deadline)
                {
                    return null;
                }

                Thread.Sleep(50);
            }
            catch
            {
                return null;
            }
        }
    }

    private static (bool Ok, long Freed) DeleteEntry(CacheEntry e)
    {
        var ok = true;
        long freed = 0;
        // The largest file is deleted first. The first failure stops the loop and leaves the rest
        // of the entry on disk.
        foreach (var f in e.Files.OrderByDescending(SafeLength))
        {
            var size = SafeLength(f);
            if (TryDelete(f.FullName))
            {
                freed += size;
            }
            else
            {
                ok = false;
                break; // partial entry: stop, count it as failed
            }
        }

        return (ok, freed);
    }

    private static long SafeLength(FileInfo f)
    {
        // A file removed after enumeration counts as 0 bytes instead of throwing.
        try { return f.Length; } catch { return 0; }
    }

    private static bool TryDelete(string path)
    {
        try
        {
            File.Delete(path);
            return true;
        }
        catch
        {
            return false;
        }
    }

    private sealed record CacheEntry(System.Collections.Generic.List<FileInfo> Files, DateTime LastUsedUtc, long Size);
}

public sealed record DiskCacheCleanupReport(
    long BytesBefore,
    long BytesAfter,
    int FilesBefore,
    int FilesAfter,
    int DeletedByAge,
    int DeletedBySize,
    int DeletedTemp,
    int Failed,
    bool Skipped,
    TimeSpan Duration)
{
    public override string ToString() => Skipped
        ? "skipped (another instance is cleaning)"
        : $"{BytesBefore / 1048576.0:0.0} MB/{FilesBefore} files -> {BytesAfter / 1048576.0:0.0} MB/{FilesAfter} files " +
          $"(age {DeletedByAge}, size {DeletedBySize}, temp {DeletedTemp}, locked {Failed}) in {Duration.TotalMilliseconds:0} ms";
}
