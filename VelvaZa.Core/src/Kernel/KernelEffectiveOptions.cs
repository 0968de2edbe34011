/*
 * Remembers the effective options and contract versions a kernel last reported, keyed by kernel
 * fingerprint, operation and canonical request. Entries live in an in-memory dictionary backed by
 * a JSON file. The first TryGet or Learn loads the file once. Each Learn that changes an entry
 * rewrites the whole file. When the data directory can't be resolved the store path is null, and
 * the memo then lives only in memory.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using VelvaZa.Core.Storage;

namespace VelvaZa.Core.Kernel;

public sealed record KernelEffectiveEntry(
    string Options,
    int OptionsContractVersion,
    int ResultContractVersion);

/// <summary>
/// Last effective options the kernel produced for a request, per kernel: repeat
/// runs carry the accepted options and reuse the cached work.
/// </summary>
public static class KernelEffectiveOptions
{
    public static string? StorePath { get; set; } = TryDefaultPath();

    private static string? TryDefaultPath()
    {
        // Resolving the data directory can throw. Load and Save both skip a null path.
        try { return Path.Combine(VelvaZaPaths.DataDirectory, "kernel-effective-options.json"); }
        catch { return null; }
    }

    private static readonly ConcurrentDictionary<string, KernelEffectiveEntry> Memo = new(StringComparer.Ordinal);
    private static readonly object FileGate = new();
    /// <summary>
    /// Set once loading has been attempted, even if it failed, so a missing or damaged file is not
    /// reread in the same process.
    /// </summary>
    private static bool _loaded;

    /// <summary>
    /// Only the fingerprint is case-folded: ("ABC12", "scan", "{}") keys as "abc12|scan|{}".
    /// Operation and request must match exactly under the ordinal comparer.
    /// </summary>
    private static string Key(string fingerprint, string operation, string request)
        => fingerprint.ToLowerInvariant() + "|" + operation + "|" + request;

    public static bool TryGet(string fingerprint, string operation, string requestCanonical,
        out KernelEffectiveEntry entry)
    {
        Load();
        return Memo.TryGetValue(Key(fingerprint, operation, requestCanonical), out entry!);
    }

    public static void Learn(string fingerprint, string operation, string requestCanonical,
        KernelResultBinding binding)
    {
        Load();
        var entry = new KernelEffectiveEntry(binding.EffectiveOptionsCanonical,
            binding.OptionsContractVersion, binding.ResultContractVersion);
        var key = Key(fingerprint, operation, requestCanonical);
        // Records compare by value, so relearning identical options and versions skips the file
        // write.
        if (Memo.TryGetValue(key, out var existing) && existing == entry) return;
        Memo[key] = entry;
        Save();
    }

    public static void Reset()
    {
        Memo.Clear();
        // Marking the memo loaded stops the next call from refilling the cleared memo from the
        // file.
        _loaded = true;
    }

    private static void Load()
    {
        if (_loaded) return;
        lock (FileGate)
        {
            if (_loaded) return;
            _loaded = true;
            try
            {
                var path = StorePath;
                if (path == null || !File.Exists(path)) return;
                var map = JsonSerializer.Deserialize<Dictionary<string, KernelEffectiveEntry>>(File.ReadAllText(path))
                          ?? new Dictionary<string, KernelEffectiveEntry>();
                // TryAdd leaves any key already in memory untouched, so file contents never
                // replace a value learned in this process.
                foreach (var kv in map) Memo.TryAdd(kv.Key, kv.Value);
            }
            catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
            {
                // A damaged store is rebuilt by the next Learn.
            }
        }
    }

    private static void Save()
    {
        var path = StorePath;
        if (path == null) return;
        lock (FileGate)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                // Writing a temporary file and then moving it over the store means an interrupted
                // write leaves the previous file in place.
                var tmp = path + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(Memo.ToDictionary(kv => kv.Key, kv => kv.Value)));
                File.Move(tmp, path, overwrite: true);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // The memory memo remains the source of truth for this session.
            }
        }
    }
}
