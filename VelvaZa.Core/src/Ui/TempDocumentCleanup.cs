namespace VelvaZa.Core.Ui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelvaZa.Core.Storage;
using VelvaZa.Localization;

public static class TempDocuments
{
    /// Temp copies this old are work nobody came back for.
    public static readonly TimeSpan DefaultMaxAge = TimeSpan.FromHours(24);

    /// Per-user, always writable; new copies go here.
    public static string DefaultRoot => VelvaZaPaths.TemporaryDocumentsDirectory;

    /// A fresh temp path for one operation. Windows timestamps differ per second, but
    /// back-to-back operations can still share one, so a collision gets a numeric suffix.
    /// Bodies live in VelvaZa.Localization.Texts.Common.TempDocuments_* so the file
    /// name is authored in English and translated alongside the rest of the UI.
    public static string NewPath(string root, string sourcePath, DateTime now, bool numbered = false)
    {
        string name = Path.GetFileNameWithoutExtension(sourcePath);
        // Only the base name is capped at 80 characters; root and the formatted text add to the
        // full length.
        if (name.Length > 80) name = name[..80];
        string path = Path.Combine(root, numbered ? Texts.Common.TempDocuments_NewPathNumbered(name, now) : Texts.Common.TempDocuments_NewPath(name, now));
        // The first retry carries suffix 2; the loop only checks existence and does not create the
        // file.
        int n = 2;
        while (File.Exists(path))
        {
            path = Path.Combine(root, numbered ? Texts.Common.TempDocuments_NewPathNumbered_2(name, now, n) : Texts.Common.TempDocuments_NewPath_2(name, now, n));
            n++;
        }
        return path;
    }

    /// <summary>
    /// Same truncation and collision rule as NewPath, with the image text.
    /// </summary>
    public static string NewPathImage(string root, string sourcePath, DateTime now)
    {
        string name = Path.GetFileNameWithoutExtension(sourcePath);
        if (name.Length > 80) name = name[..80];
        string path = Path.Combine(root, Texts.Common.TempDocuments_NewPathImage(name, now));
        int n = 2;
        while (File.Exists(path))
        {
            path = Path.Combine(root, Texts.Common.TempDocuments_NewPathImage_2(name, now, n));
            n++;
        }
        return path;
    }

    /// Path only, like NewPath*: the caller composes bytes first and atomically writes them,
    /// so a half-written "temp" never enters the registry.
    public static string NewPathRotated(string root, string sourcePath, DateTime now)
    {
        string name = Path.GetFileNameWithoutExtension(sourcePath);
        if (name.Length > 80) name = name[..80];
        string path = Path.Combine(root, Texts.Common.TempDocuments_NewPathRotated(name, now));
        int n = 2;
        while (File.Exists(path))
        {
            path = Path.Combine(root, Texts.Common.TempDocuments_NewPathRotated_2(name, now, n));
            n++;
        }
        return path;
    }

    /// True only for paths literally under root (never sibling-prefix matches).
    public static bool IsUnder(string path, string root)
    {
        // Any path GetFullPath rejects counts as outside root.
        try
        {
            // The trailing separator keeps a sibling like "C:\Temp2\a.pdf" from matching root
            // "C:\Temp".
            string fullRoot = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                              + Path.DirectorySeparatorChar;
            // The prefix match ignores case on every platform.
            return Path.GetFullPath(path).StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception) { return false; }
    }

    /// Best-effort deletion of one temp file; never throws (locked/missing -> false).
    public static bool TryDelete(string path, string root)
    {
        // Only files under root are ever deleted here; anything else returns false untouched.
        if (!IsUnder(path, root)) return false;
        try { if (File.Exists(path)) { File.Delete(path); return true; } return false; }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    }

    /// Deletes temp files older than maxAge that no open document still references.
    /// Returns the paths it deleted; never throws.
    public static IReadOnlyList<string> CleanupStale(
        string root, TimeSpan maxAge, DateTime nowUtc,
        Func<string, bool> isOpen)
    {
        var deleted = new List<string>();
        // A missing or unreadable root returns an empty list.
        if (!Directory.Exists(root)) return deleted;
        string[] files;
        try { files = Directory.GetFiles(root); }
        catch (Exception) { return deleted; }
        foreach (var f in files)
        {
            try
            {
                // Open documents are skipped whatever their age, and this is checked before the
                // timestamp is read.
                if (isOpen(f)) continue;
                // Last-write time is read in UTC to match nowUtc; with the default 24 hours, a
                // copy written 23 hours ago stays.
                if (nowUtc - File.GetLastWriteTimeUtc(f) < maxAge) continue;
            }
            catch (Exception) { continue; }
            // Only successful deletions are reported; a locked file is simply left in place.
            if (TryDelete(f, root)) deleted.Add(f);
        }
        return deleted;
    }
}

/// Maps an opened temp document back to its source. Keyed by (source, kind): each kind
/// has its own temp file, so the same source can hold one temp per kind at once.
/// Ctrl+S consults this so saving a reopened temp still writes the source.
public sealed class TempDocumentRegistry
{
    /// <summary>
    /// Kind names become the key prefix and hold no newline, which the split in SourceOf and KindOf
    /// relies on.
    /// </summary>
    public const string Stickers = "stickers", Numbered = "numbered", Rotated = "rotated", Image = "image";
    /// <summary>
    /// Keys compare case-insensitively, so "C:\A.pdf" and "c:\a.pdf" share one mapping.
    /// </summary>
    readonly Dictionary<string, string> _byKey = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Example: ("rotated", "C:\a.pdf") becomes "rotated\nC:\a.pdf"; the source is everything after
    /// the first newline.
    /// </summary>
    static string Key(string source, string kind) => kind + "\n" + source;

    /// Returns the displaced temp path for this (source, kind) exactly when one was
    /// replaced by a different path — the caller deletes it. Same-path re-record: null.
    public string? Register(string source, string temp, string kind = Stickers)
    {
        _byKey.TryGetValue(Key(source, kind), out var p);
        _byKey[Key(source, kind)] = temp;
        // The same path in different case counts as the same temp and returns null.
        return p is null || string.Equals(p, temp, StringComparison.OrdinalIgnoreCase) ? null : p;
    }

    public string? TempOf(string source, string kind = Stickers) => _byKey.TryGetValue(Key(source, kind), out var p) ? p : null;

    /// <summary>
    /// Linear scan by temp path; null when no mapping holds it, because the default pair's key is
    /// null.
    /// </summary>
    string? KeyOf(string temp) => _byKey.FirstOrDefault(kv => string.Equals(kv.Value, temp, StringComparison.OrdinalIgnoreCase)).Key;

    public string? SourceOf(string temp) => KeyOf(temp) is { } k ? k[(k.IndexOf('\n') + 1)..] : null;

    public string? KindOf(string temp) => KeyOf(temp) is { } k ? k[..k.IndexOf('\n')] : null;

    public bool IsTemp(string path) => KeyOf(path) is not null;

    /// Removes the mapping (after the temp is deleted). False if unknown to the registry.
    public bool Forget(string temp) => KeyOf(temp) is { } k && _byKey.Remove(k);
}
