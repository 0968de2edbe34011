/*
 * Gives each process a fresh session directory under a root for kernel worker jobs, and removes
 * session directories left by earlier runs. Create writes an owner record and keeps an exclusive
 * owner.lock open for the store's life. Touch stamps an activity file that cleanup reads as a
 * liveness time. Close marks the directory closed, releases the lock and deletes the tree, leaving
 * a pending-cleanup marker if deletion is incomplete. CleanAbandoned removes directories whose
 * owner process is gone and that are closed, pending, or idle past the abandonment window, without
 * following reparse points.
 */
using System.Globalization;
using System.Text.Json;

namespace VelvaZa.Core.Kernel;

/// <summary>
/// Per-session job-store directory for kernel workers. The host creates it;
/// it never traverses reparse points and removes only closed or abandoned
/// session directories at start.
/// </summary>
public sealed class KernelJobStore : IDisposable
{
    public string Root { get; }
    public string SessionId { get; }
    public string Directory { get; }
    private readonly FileStream _lock;
    private readonly Action<string>? _log;
    /// <summary>
    /// Stays 0 until the first Close. It is swapped to 1 with Interlocked, so a repeated Close or
    /// Dispose returns true without redoing work.
    /// </summary>
    private int _closed;

    public static string DefaultRoot =>
        Path.Combine(Storage.VelvaZaPaths.DataDirectory, "WorkerJobs");

    private KernelJobStore(string root, string sessionId, FileStream lockStream, Action<string>? log)
    {
        Root = root;
        SessionId = sessionId;
        Directory = Path.Combine(root, sessionId);
        _lock = lockStream;
        _log = log;
    }

    public static KernelJobStore Create(string? root = null, Action<string>? log = null)
    {
        root = Path.GetFullPath(root ?? DefaultRoot);
        System.IO.Directory.CreateDirectory(root);
        // The 'N' format gives 32 hex digits without dashes; CleanAbandoned only considers names
        // that parse in this form.
        var sessionId = Guid.NewGuid().ToString("N");
        var dir = Path.Combine(root, sessionId);
        System.IO.Directory.CreateDirectory(dir);
        // CreateNew fails if the file already exists. FileShare.None makes a cleaner's exclusive
        // open fail while this store holds the handle.
        var lockStream = new FileStream(Path.Combine(dir, "owner.lock"), FileMode.CreateNew,
            FileAccess.ReadWrite, FileShare.None);
        using var p = System.Diagnostics.Process.GetCurrentProcess();
        // Recording the process start time with the pid lets OwnerAlive tell this process from a
        // later one that reuses the pid.
        var owner = new Owner(sessionId, Environment.ProcessId, p.StartTime.ToUniversalTime().Ticks,
            Environment.UserName, DateTime.UtcNow);
        File.WriteAllText(Path.Combine(dir, "owner.json"), JsonSerializer.Serialize(owner));
        var store = new KernelJobStore(root, sessionId, lockStream, log);
        store.Touch();
        return store;
    }

    public void Touch()
    {
        try
        {
            // Written in round-trip "O" format, which LastActivity parses back. Write failures are
            // ignored.
            File.WriteAllText(Path.Combine(Directory, "activity"), DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
    }

    /// <summary>Test seam for the floor check: free bytes.</summary>
    public Func<long>? FreeSpaceForTests { get; set; }

    /// <summary>
    /// Throws DiskSpaceLow when the drive holding the job directory has less than MinFreeBytes
    /// free. For example, 1.5 GiB free against the 2 GiB floor logs "1536 MB free, 2048 MB needed".
    /// A passing check also refreshes the activity stamp.
    /// </summary>
    public void CheckSpace()
    {
        long free;
        try
        {
            free = FreeSpaceForTests?.Invoke()
                ?? new DriveInfo(Path.GetPathRoot(Directory)!).AvailableFreeSpace;
        }
        catch (Exception ex) when (ex is IOException or ArgumentException or UnauthorizedAccessException)
        {
            // An unreadable volume is not a user-actionable floor: the request proceeds.
            return;
        }
        if (free < MinFreeBytes)
        {
            _log?.Invoke($"Kernel job refused: {free / 1048576} MB free on the job store drive, {MinFreeBytes / 1048576} MB needed");
            throw new KernelWorkerException(KernelErrorCodes.DiskSpaceLow,
                $"Only {free / 1048576} MB free for kernel jobs");
        }
        Touch();
    }

    /// <summary>2 GiB; the test seam sets bytes directly.</summary>
    public static long MinFreeBytes { get; set; } = 2L << 30;

    /// <summary>Closes then removes own directory; false keeps it with a pending-cleanup marker.</summary>
    public bool Close()
    {
        if (Interlocked.Exchange(ref _closed, 1) != 0) return true;
        try
        {
            // The closed marker, or the pending-cleanup marker written on failure, lets a later
            // CleanAbandoned remove the directory without waiting out the idle window.
            File.WriteAllText(Path.Combine(Directory, "closed"),
                DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
        // The handle must be released first, because owner.lock sits inside the tree being
        // deleted.
        _lock.Dispose();
        if (DeleteTree(Directory, out var why))
        {
            _log?.Invoke($"Kernel job store {SessionId} removed");
            return true;
        }
        MarkPending(Directory, why);
        _log?.Invoke($"Kernel job store {SessionId} not fully removed ({why}); retry on next start");
        return false;
    }

    public void Dispose() => Close();

    /// <summary>
    /// A dead owner's unmarked directory is removed only once its latest activity stamp is at least
    /// this old.
    /// </summary>
    public static readonly TimeSpan AbandonedAfter = TimeSpan.FromHours(24);

    /// <summary>
    /// Removes abandoned session directories under root and reports what was
    /// removed. Skips non-GUID names, directories with a locked worker host,
    /// and anything whose reparse-point status cannot be read.
    /// </summary>
    public static List<string> CleanAbandoned(string? root = null, Action<string>? log = null,
        string? keepSessionId = null, DateTime? nowUtc = null)
    {
        var removed = new List<string>();
        root = Path.GetFullPath(root ?? DefaultRoot);
        if (!System.IO.Directory.Exists(root)) return removed;
        var now = nowUtc ?? DateTime.UtcNow;
        foreach (var dir in System.IO.Directory.EnumerateDirectories(root))
        {
            var name = Path.GetFileName(dir);
            // The current session and any name that isn't a 32-digit GUID are left alone.
            if (name == keepSessionId) continue;
            if (!Guid.TryParseExact(name, "N", out _)) continue;
            try
            {
                var info = new DirectoryInfo(dir);
                // A linked session directory is skipped rather than entered, so deletion never
                // follows it elsewhere.
                if (info.Attributes.HasFlag(FileAttributes.ReparsePoint))
                {
                    log?.Invoke("Kernel job store " + name + ": reparse point, skipped");
                    continue;
                }
                var closed = File.Exists(Path.Combine(dir, "closed"))
                     || File.Exists(Path.Combine(dir, "pending-cleanup"));
                var owner = ReadOwner(dir);
                // A live owner keeps its directory even when it is marked closed or pending.
                if (owner != null && OwnerAlive(owner)) continue;
                var last = LastActivity(dir, owner);
                // Example: an unmarked directory last active 30 hours ago passes this check, while
                // one active 10 hours ago is kept.
                if (!closed && now - last < AbandonedAfter) continue;
                var lockPath = Path.Combine(dir, "owner.lock");
                FileStream? lockStream = null;
                try
                {
                    // Opening owner.lock exclusively fails while the owner or another cleaner
                    // holds it; that directory waits for a later start. OpenOrCreate also covers a
                    // directory whose lock file is gone.
                    lockStream = new FileStream(lockPath, FileMode.OpenOrCreate,
                        FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    continue;
                }
                try
                {
                    // Checked while owner.lock is held, so no new claimant can open owner.lock
                    // meanwhile.
                    if (HostLocked(dir))
                    {
                        log?.Invoke("Kernel job store " + name + ": worker host still holds it, skipped");
                        continue;
                    }
                    // owner.lock is spared here because its handle is still open. It is deleted
                    // only after the finally block closes it.
                    if (!DeleteChildren(dir, keep: lockPath, out var why))
                    {
                        MarkPending(dir, why);
                        log?.Invoke($"Kernel job store {name}: not fully removed ({why}); retry on next start");
                        continue;
                    }
                }
                finally
                {
                    lockStream?.Dispose();
                }
                try
                {
                    File.Delete(lockPath);
                    // A non-recursive delete works because DeleteChildren emptied everything
                    // except the lock file just removed.
                    System.IO.Directory.Delete(dir, false);
                }
                catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
                {
                    MarkPending(dir, ex.Message);
                    continue;
                }
                removed.Add(name);
                log?.Invoke($"Kernel job store {name}: abandoned since {last:u}, removed");
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                log?.Invoke($"Kernel job store {name}: cleanup skipped ({ex.Message})");
            }
        }
        return removed;
    }

    /// <summary>
    /// A missing or unreadable owner.json yields null. The directory then skips the liveness check
    /// and is judged by its markers and activity stamps alone.
    /// </summary>
    private static Owner? ReadOwner(string dir)
    {
        try
        {
            var json = File.ReadAllText(Path.Combine(dir, "owner.json"));
            return JsonSerializer.Deserialize<Owner>(json);
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException) { return null; }
    }

    /// <summary>Alive = the pid still runs and its start time matches; pid reuse fails the second test.</summary>
    private static bool OwnerAlive(Owner o)
    {
        // A missing process throws ArgumentException, and an exited one throws
        // InvalidOperationException on StartTime; both count as dead. Any other failure, such as
        // being denied the start time, counts as alive, so the directory stays.
        try
        {
            using var p = System.Diagnostics.Process.GetProcessById(o.ProcessId);
            return p.StartTime.ToUniversalTime().Ticks == o.ProcessStartUtcTicks;
        }
        catch (ArgumentException) { return false; }
        catch (InvalidOperationException) { return false; }
        catch { return true; }
    }

    /// <summary>
    /// Takes the latest of three times: the owner's creation time, the activity file's write time,
    /// and the time parsed from its text. If none is available, the directory's own write time is
    /// used. Taking the maximum keeps one stale or unparsable source from making a directory look
    /// abandoned early.
    /// </summary>
    private static DateTime LastActivity(string dir, Owner? owner)
    {
        var stamps = new List<DateTime>();
        if (owner != null) stamps.Add(owner.CreatedUtc);
        try
        {
            var activity = Path.Combine(dir, "activity");
            if (File.Exists(activity))
            {
                stamps.Add(File.GetLastWriteTimeUtc(activity));
                if (DateTime.TryParse(File.ReadAllText(activity), CultureInfo.InvariantCulture,
                    DateTimeStyles.RoundtripKind, out var t))
                    stamps.Add(t.ToUniversalTime());
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
        if (stamps.Count == 0) stamps.Add(System.IO.Directory.GetLastWriteTimeUtc(dir));
        return stamps.Max();
    }

    private static bool HostLocked(string dir)
    {
        // Searches the whole tree. A lock file that vanishes mid-scan is ignored, while one held
        // by another process blocks cleanup.
        foreach (var lockFile in System.IO.Directory.EnumerateFiles(dir, ".host.lock", SearchOption.AllDirectories))
        {
            try
            {
                using (new FileStream(lockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
            catch (FileNotFoundException) { }
            catch (IOException) { return true; }
            catch (UnauthorizedAccessException) { return true; }  // unknown still blocks
        }
        return false;
    }

    private static void MarkPending(string dir, string? why)
    {
        // Only the marker's presence matters to CleanAbandoned; the reason text is kept for
        // inspection.
        try { File.WriteAllText(Path.Combine(dir, "pending-cleanup"), why ?? ""); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
    }

    private static bool DeleteTree(string dir, out string? why)
    {
        why = null;
        // The first failure reason from the children, or from removing dir itself, is returned in
        // why.
        if (!DeleteChildren(dir, null, out why)) return false;
        try { System.IO.Directory.Delete(dir, false); return true; }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            why = ex.Message;
            return false;
        }
    }

    /// <summary>Deletes everything under dir but never follows reparse points: removes the link itself.</summary>
    private static bool DeleteChildren(string dir, string? keep, out string? why)
    {
        why = null;
        var ok = true;
        foreach (var entry in new DirectoryInfo(dir).EnumerateFileSystemInfos())
        {
            // keep is compared with each entry's full path, ignoring case.
            if (keep != null && string.Equals(entry.FullName, keep, StringComparison.OrdinalIgnoreCase)) continue;
            try
            {
                if (entry is DirectoryInfo d)
                {
                    if (d.Attributes.HasFlag(FileAttributes.ReparsePoint))
                    {
                        d.Delete(false);
                        continue;
                    }
                    // A failure deeper down doesn't stop the loop, so the remaining siblings are
                    // still removed; why keeps only the first reason.
                    if (!DeleteChildren(d.FullName, null, out var deeper))
                    {
                        ok = false;
                        why ??= deeper;
                        continue;
                    }
                    d.Delete(false);
                }
                else
                {
                    // Read-only files are cleared first, because deleting them otherwise raises
                    // UnauthorizedAccessException.
                    if (entry.Attributes.HasFlag(FileAttributes.ReadOnly))
                        entry.Attributes &= ~FileAttributes.ReadOnly;
                    entry.Delete();
                }
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                ok = false;
                why ??= entry.Name + ": " + ex.Message;
            }
        }
        return ok;
    }

    /// <summary>
    /// Serialized to owner.json at Create and read back during cleanup.
    /// </summary>
    private sealed record Owner(string SessionId, int ProcessId, long ProcessStartUtcTicks,
        string User, DateTime CreatedUtc);
}
