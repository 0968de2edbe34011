using VelvaZa.Core.Analysis;
using VelvaZa.Core.Kernel;
using VelvaZa.Core.Storage;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VelvaZa.Core.Cache;

/// <summary>
/// Two-level result cache: a small in-memory LRU over a disk cache that
/// survives process restarts. Entries are invalidated whenever the source
/// file's content changes (fingerprint check). The
/// memory tier is capped by an LRU budget.
/// </summary>
public sealed class ResultCache
{
    /// <summary>
    /// The version is part of every key and disk file name. Changing it makes older disk entries
    /// unreachable instead of misread.
    /// </summary>
    public const string FormatVersion = "23";

    /// <summary>
    /// Number of cache entries currently held in the in-memory tier.
    /// Disk entries are not counted.
    /// </summary>
    public int MemoryCount { get { lock (_lock) return _memoryCache.Count; } }

    /// <summary>
    /// Root directory this cache is reading from and writing to (its resolved
    /// default, or the instance's fixed location when injected).
    /// </summary>
    public string Directory => _cacheDirectory;

    private readonly string _cacheDirectory;
    private readonly Dictionary<string, CacheEntry> _memoryCache = new();
    private readonly LinkedList<string> _memoryLru = new();
    private readonly object _lock = new();

    public int MaxMemoryEntries { get; }
    private const int FingerprintChunk = 1024 * 1024;

    /// <param name="cacheDirectory">
    /// Where the disk tier lives. <c>null</c> uses
    /// <see cref="VelvaZaPaths.CacheDirectory"/>, resolved once at
    /// construction. A non-null value pins the cache to that directory
    /// permanently (used by tests).
    /// </param>
    /// <param name="maxMemoryEntries">LRU size of the in-memory tier; at least 1 (a zero/negative value is clamped up so the tier always holds the last result).</param>
    public ResultCache(string? cacheDirectory = null, int maxMemoryEntries = 32)
    {
        MaxMemoryEntries = Math.Max(1, maxMemoryEntries);
        _cacheDirectory = cacheDirectory ?? VelvaZaPaths.CacheDirectory;
        // The directory is created again before each disk write, in case it was removed after
        // construction.
        System.IO.Directory.CreateDirectory(_cacheDirectory);
    }

    /// <summary>
    /// Looks up a cached result for <paramref name="filePath"/> by analyzer ID,
    /// returning the default if no valid cache hit exists. The returned object
    /// is the same instance stored on a prior <see cref="Set"/> call (memory
    /// tier) or a fresh deserialization (disk tier) — callers must not mutate
    /// it. See <see cref="Get{T}(string,string,KernelCacheExpectation)"/> for
    /// the kernel-provenance-checked variant.
    /// </summary>
    public T? Get<T>(string filePath, string analyzerId) where T : AnalysisResult =>
        GetByKey<T>(filePath, GetCacheKey(filePath, analyzerId));

    /// <summary>
    /// Same as <see cref="Get{T}(string,string)"/> but additionally verifies
    /// the stored kernel provenance against <paramref name="expected"/> and the
    /// source content hash. Results written under a stale kernel or for
    /// different source bytes are treated as misses.
    /// </summary>
    public T? Get<T>(string filePath, string analyzerId, KernelCacheExpectation expected)
        where T : AnalysisResult
    {
        var contentHash = SourceSha256.Compute(filePath);
        if (contentHash == null) return null;
        // The key carries only the first 24 characters of the expectation key. The stored
        // provenance and the current content hash are therefore checked again before a hit is
        // returned.
        var result = GetByKey<T>(filePath, GetCacheKey(filePath, analyzerId) + "_" + expected.Key(contentHash)[..24]);
        var provenance = result?.Kernel;
        return provenance != null && expected.Matches(provenance) &&
               string.Equals(provenance.SourceSha256, contentHash, StringComparison.OrdinalIgnoreCase)
            ? result
            : null;
    }

    /// <summary>
    /// Stores <paramref name="result"/> under a kernel-specific sibling key so
    /// results produced under different kernels never collide. Returns
    /// <c>false</c> when the result has no provenance, it does not match
    /// <paramref name="expected"/>, or it was produced for different source
    /// bytes than the file currently holds.
    /// </summary>
    public bool Set<T>(string filePath, string analyzerId, T result, KernelCacheExpectation expected)
        where T : AnalysisResult
    {
        var provenance = result.Kernel;
        // Results without matching provenance, or made for different bytes, are never stored. A
        // later Get with the same expectation cannot return them.
        if (provenance == null || !expected.Matches(provenance)) return false;
        var contentHash = SourceSha256.Compute(filePath);
        if (contentHash == null || !string.Equals(provenance.SourceSha256, contentHash, StringComparison.OrdinalIgnoreCase))
            return false;
        SetByKey(filePath, GetCacheKey(filePath, analyzerId) + "_" + expected.Key(contentHash)[..24], result);
        return true;
    }

    private T? GetByKey<T>(string filePath, string key) where T : AnalysisResult
    {
        lock (_lock)
        {
            // An entry of another result type under this key counts as a miss. It is left in
            // memory, and lookup continues to the disk tier.
            if (_memoryCache.TryGetValue(key, out var entry) && entry.Result is T typedResult)
            {
                if (IsValid(entry, filePath))
                {
                    TouchLocked(key);
                    return typedResult;
                }
                // Stale memory entry — invalidate so a bad file is not re-probed
                // on every lookup, and fall through to the disk cache.
                RemoveLocked(key);
            }
        }

        var diskPath = GetDiskPath(key);
        if (File.Exists(diskPath))
        {
            try
            {
                var json = File.ReadAllText(diskPath);
                var diskEntry = JsonSerializer.Deserialize<DiskCacheEntry>(json);
                // An empty fingerprint is what ComputeFileHash returns when the file cannot be
                // read. A disk entry with an empty fingerprint is never a hit. A fingerprint
                // mismatch returns null without deleting the file; only an exception deletes it.
                if (diskEntry != null && diskEntry.FileHash.Length > 0 && diskEntry.FileHash == ComputeFileHash(filePath))
                {
                    // JsonOptions must match the options used in SetByKey, or enum values written
                    // as strings fail to read back.
                    var result = JsonSerializer.Deserialize<T>(diskEntry.ResultJson, JsonOptions);
                    if (result != null)
                    {
                        DiskCacheJanitor.Touch(diskPath);
                        // A disk hit is promoted into the memory tier, so the next lookup skips
                        // disk I/O.
                        lock (_lock) { PutLocked(key, new CacheEntry(result, diskEntry.FileHash)); }
                        return result;
                    }
                }
            }
            catch
            {
                // Unreadable or stale entry — delete it so the next run
                // recomputes instead of tripping over the same dead file.
                // Deletion is opportunistic; a simultaneous reader/writer may
                // fail it, which we also swallow.
                try { File.Delete(diskPath); } catch { }
            }
        }

        return null;
    }

    public void Set<T>(string filePath, string analyzerId, T result) where T : AnalysisResult =>
        SetByKey(filePath, GetCacheKey(filePath, analyzerId), result);

    private void SetByKey<T>(string filePath, string key, T result) where T : AnalysisResult
    {
        // The fingerprint is computed before taking the lock, so file reads never run under it.
        var fileHash = ComputeFileHash(filePath);
        lock (_lock) { PutLocked(key, new CacheEntry(result, fileHash)); }

        // Disk I/O happens outside _lock so a slow or blocked write never
        // stalls every other cache user. Serialize a snapshot first — the
        // caller may mutate `result` once Set returns.
        string? stagedPath = null;
        try
        {
            var diskEntry = new DiskCacheEntry
            {
                FileHash = fileHash,
                ResultJson = JsonSerializer.Serialize(result, JsonOptions)
            };
            // Written via temp + rename so a crash or a concurrent reader never
            // sees a half-written file; the randomized name keeps concurrent
            // writers (including other processes) from clobbering each other's
            // temp file, and File.Move over an existing file is atomic (overwrite:true).
            System.IO.Directory.CreateDirectory(_cacheDirectory);
            // The temporary file sits in the cache directory itself, so the move stays within one
            // volume.
            stagedPath = Path.Combine(_cacheDirectory, $"tmp-{Guid.NewGuid():N}.json");
            File.WriteAllText(stagedPath, JsonSerializer.Serialize(diskEntry));
            File.Move(stagedPath, GetDiskPath(key), overwrite: true);
            // Clearing the path marks success, so finally does not delete the file that was just
            // moved into place.
            stagedPath = null;
        }
        catch
        {
            // Best-effort only — a failed or skipped disk write never corrupts
            // the memory-tier entry already stored above.
        }
        finally
        {
            if (stagedPath != null)
            {
                try { File.Delete(stagedPath); } catch { }
            }
        }
    }

    /// <summary>
    /// Drops every memory-tier entry whose recorded source content
    /// fingerprint matches <paramref name="filePath"/>'s current fingerprint —
    /// i.e. every in-memory analysis result for this exact source content,
    /// across all analyzers and cache keys. Honored unconditionally (this is
    /// not a staleness check; <see cref="ComputeFileHash"/> just serves as the
    /// content identity here). The disk tier is left untouched.
    /// </summary>
    /// <param name="filePath">The source file whose cached results to drop.</param>
    public void Invalidate(string filePath)
    {
        var hash = ComputeFileHash(filePath);
        lock (_lock)
        {
            // Keys are copied to a list first, because the dictionary cannot be modified while it
            // is being enumerated.
            foreach (var key in _memoryCache.Where(kv => kv.Value.FileHash == hash).Select(kv => kv.Key).ToList())
            {
                RemoveLocked(key);
            }
        }
    }

    /// <summary>Drops all in-memory entries only; the disk cache is preserved.</summary>
    public void ClearMemory()
    {
        lock (_lock) { _memoryCache.Clear(); _memoryLru.Clear(); }
    }

    private void PutLocked(string key, CacheEntry entry)
    {
        _memoryCache[key] = entry;
        TouchLocked(key);

        // The new key is already at the head and MaxMemoryEntries is at least 1, so trimming never
        // evicts the entry just stored. With a limit of 32, the 33rd entry pushes out the tail.
        while (_memoryCache.Count > MaxMemoryEntries && _memoryLru.Last != null)
        {
            _memoryCache.Remove(_memoryLru.Last.Value);
            _memoryLru.RemoveLast();
        }
    }

    private void TouchLocked(string key)
    {
        // LinkedList<string>.Remove does a linear search. This cost stays bounded because the tier
        // holds at most MaxMemoryEntries keys.
        _memoryLru.Remove(key);
        _memoryLru.AddFirst(key);
    }

    private void RemoveLocked(string key)
    {
        _memoryCache.Remove(key);
        _memoryLru.Remove(key);
    }

    private static string GetCacheKey(string filePath, string analyzerId)
    {
        // Using the full path lets relative and absolute forms of one file share a key. The prefix
        // keeps 16 hex characters, which is 64 bits of the SHA-256 value.
        var pathHash = Convert.ToHexString(
            SHA256.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(filePath))))[..16];
        return $"{pathHash}_{analyzerId}_v{FormatVersion}";
    }

    private string GetDiskPath(string key) => Path.Combine(_cacheDirectory, $"{key}.json");

    /// <summary>
    /// Fingerprints a file for cache-invalidation purposes: file length and
    /// last-write timestamp, plus the first and last 1 MiB of content.
    /// Full-file hashing is not practical because this runs on
    /// every analysis for file identification, and because the write
    /// timestamp alone is not trusted — it can be restored wholesale to
    /// arbitrary backdates, so it cannot, on its own, vouch for an in-place
    /// rewrite. Sampling the ends instead catches a prefix-preserving rewrite
    /// (a trailer edit far past the sampled window is a documented residual
    /// blind spot) while staying O(1) regardless of file size.
    /// </summary>
    public static string ComputeFileHash(string filePath)
    {
        try
        {
            var info = new FileInfo(filePath);
            using var s = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            // Length and timestamp are hashed with separators, so a change to either one changes
            // the fingerprint even when the sampled bytes are identical.
            hash.AppendData(Encoding.ASCII.GetBytes($"{info.Length}|{info.LastWriteTimeUtc.Ticks}|"));
            var buffer = new byte[FingerprintChunk];
            // Files shorter than 1 MiB are read whole. Not throwing at end of stream covers a file
            // that shrank after FileInfo was taken.
            var read = s.ReadAtLeast(buffer, (int)Math.Min(FingerprintChunk, info.Length), throwOnEndOfStream: false);
            hash.AppendData(buffer, 0, read);
            if (info.Length > FingerprintChunk)
            {
                // The two windows [0, 1 MiB) and [length - 1 MiB, length) are
                // always disjoint across this branch (length > 1 MiB), so no
                // byte is hashed twice even for a file barely larger than
                // 1 MiB. A short final read would only ever under-count into a
                // region the tail seek already abandoned; benign by
                // construction.
                s.Seek(Math.Max(FingerprintChunk, info.Length - FingerprintChunk), SeekOrigin.Begin);
                read = s.ReadAtLeast(buffer, buffer.Length, throwOnEndOfStream: false);
                hash.AppendData(buffer, 0, read);
            }
            // 32 hex characters keep 128 bits of the SHA-256 value.
            return Convert.ToHexString(hash.GetHashAndReset())[..32];
        }
        catch
        {
            // Any I/O failure yields an empty fingerprint instead of throwing to the caller.
            return "";
        }
    }

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Converters = { new JsonStringEnumConverter() }
    };

    private static bool IsValid(CacheEntry entry, string filePath) =>
        entry.FileHash == ComputeFileHash(filePath);

    private sealed record CacheEntry(AnalysisResult Result, string FileHash);

    private sealed class DiskCacheEntry
    {
        public string FileHash { get; init; } = "";
        public string ResultJson { get; init; } = "";
    }
}
