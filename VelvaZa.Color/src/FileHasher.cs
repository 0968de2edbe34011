using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace VelvaZa.Color;

/// <summary>SHA-256 of a file, streamed (sharing-friendly: no write lock, patient about concurrent appends).</summary>
/// <remarks>
/// Results are memoized per full path, keyed on length and last write time, so a same-second
/// size-preserving overwrite can be missed.
/// </remarks>
public static class FileHasher
{
    /// <summary>
    /// Paths that differ only in letter case share one cache entry.
    /// </summary>
    static readonly ConcurrentDictionary<string, (long Length, DateTime Modified, string Hash)> s_memo =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Computes the SHA-256 of the file (streamed; it never loads the entire file into memory).</summary>
    public static string HashFile(string path)
    {
        var info = new FileInfo(path);
        if (!info.Exists) throw new FileNotFoundException(path);
        string full = info.FullName;
        if (s_memo.TryGetValue(full, out var memo) &&
            memo.Length == info.Length && memo.Modified == info.LastWriteTimeUtc)
            return memo.Hash;

        // Other processes may keep writing to the file, or delete it, while it is read.
        using var stream = new FileStream(full, FileMode.Open, FileAccess.Read,
            FileShare.ReadWrite | FileShare.Delete, bufferSize: 1024 * 1024);
        // Lowercase hex, 64 characters.
        string hex = Convert.ToHexString(SHA256.HashData(stream)).ToLowerInvariant();
        // Concurrent calls for one file may both hash it, and the last store wins.
        s_memo[full] = (info.Length, info.LastWriteTimeUtc, hex);
        return hex;
    }

    /// <summary>Like <see cref="HashFile"/> but on the worker pool, so the GUI thread stays responsive.</summary>
    public static Task<string> HashFileAsync(string path, CancellationToken ct = default)
        => Task.Run(() => HashFile(path), ct);
}
