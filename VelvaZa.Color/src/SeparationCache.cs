/*
 * Keeps rendered separation PSDs on disk under string keys, each with a JSON metadata file beside
 * it. A renderer writes to a path from NewTempPath and hands it to Commit. Commit either renames
 * the file to key.psd or, when the metadata carries a passport, stores it under a fresh
 * key-prefixed name recorded in the metadata. TryGet follows that record and refreshes both files'
 * timestamps. Each successful commit then trims by size and age through DiskCacheJanitor.
 */
using System.Text.Json;
using VelvaZa.Core.Cache;
using VelvaZa.PdfCore.Results;

namespace VelvaZa.Color;

public sealed class SeparationCache
{
    public const long DefaultMaxBytes = 2L * 1024 * 1024 * 1024;
    public static readonly TimeSpan DefaultMaxAge = TimeSpan.FromDays(30);

    public static string DefaultDirectory => System.IO.Path.Combine(DiskCacheJanitor.DefaultRoot, "sep");

    public string Directory { get; }
    public long MaxBytes { get; }
    public TimeSpan MaxAge { get; }
    public string TrimRoot { get; }
    public DiskCacheCleanupReport? LastTrim { get; private set; }

    public SeparationCache(string? directory = null, long maxBytes = DefaultMaxBytes, TimeSpan? maxAge = null,
        string? trimRoot = null)
    {
        Directory = directory ?? DefaultDirectory;
        // Limits below 16 MiB are raised to 16 MiB, so a maxBytes of 1 MB still allows 16 MiB.
        MaxBytes = Math.Max(16L * 1024 * 1024, maxBytes);
        MaxAge = maxAge ?? DefaultMaxAge;
        // A caller-supplied trimRoot makes Trim clean that whole tree with these limits, not just
        // Directory.
        TrimRoot = trimRoot ?? Directory; // default: trim only this cache's own directory
        System.IO.Directory.CreateDirectory(Directory);
    }

    public string PsdPath(string key) => System.IO.Path.Combine(Directory, key + ".psd");
    private string MetaPath(string key) => System.IO.Path.Combine(Directory, key + ".json");

    /// <summary>Where RenderSep writes first. Within the cache directory so the final move is atomic.</summary>
    public string NewTempPath()
    {
        // This recreates the directory if it has gone since construction. The random name keeps
        // concurrent renders apart.
        System.IO.Directory.CreateDirectory(Directory);
        return System.IO.Path.Combine(Directory, $"tmp-{Guid.NewGuid():N}.psd");
    }

    /// <summary>Metadata rides along (first hit on a repeated view reports real render_ms, not ~0).
    /// Touches BOTH files: LRU must keep a frequently-served PSD whose JSON is months old.</summary>
    public bool TryGet(string key, out string psdPath, out Meta? meta)
    {
        psdPath = PsdPath(key);
        meta = null;
        // I/O, permission and JSON errors report a miss instead of throwing, with psdPath still
        // set to key.psd. JSON that deserializes to null also falls back to key.psd.
        try
        {
            string mp = MetaPath(key);
            if (File.Exists(mp)) meta = JsonSerializer.Deserialize<Meta>(File.ReadAllText(mp));
            string? af = meta?.ArtifactFile;
            if (af is not null)
            {
                // A recorded artifact must be a bare file name that starts with the key and a dash
                // and ends in .psd. Metadata can then point only at this key's own generations
                // inside Directory, and anything else is a miss.
                if (Path.GetFileName(af) != af || !af.StartsWith(key + "-", StringComparison.Ordinal)
                    || !af.EndsWith(".psd", StringComparison.Ordinal)) return false;
                psdPath = Path.Combine(Directory, af);
            }
            if (!File.Exists(psdPath)) return false;
            DiskCacheJanitor.Touch(psdPath);
            if (File.Exists(mp)) DiskCacheJanitor.Touch(mp);
            return true;
        }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
        catch (JsonException) { return false; }
    }

    /// <summary>Atomic within the directory: the reader must never see half a file.</summary>
    public string? Commit(string key, string tempPsd, Meta meta)
    {
        if (meta.Passport is not null) return CommitGeneration(key, tempPsd, meta);
        string final = PsdPath(key);
        try { File.Move(tempPsd, final, overwrite: true); }
        catch (IOException) { return null; }
        catch (UnauthorizedAccessException) { return null; }
        // Metadata errors are ignored because the PSD is already in place. TryGet then serves it
        // with null or older metadata.
        try { File.WriteAllText(MetaPath(key), JsonSerializer.Serialize(meta)); } catch { }
        Trim();
        return final;
    }

    private string? CommitGeneration(string key, string tempPsd, Meta meta)
    {
        // A fresh name per commit means this method leaves earlier generations of the key on disk
        // for Trim.
        string artifact = key + "-" + Guid.NewGuid().ToString("N") + ".psd";
        string psd = Path.Combine(Directory, artifact);
        // The PSD is moved before the metadata names it. The metadata goes to a unique temp file
        // and then replaces key.json, so a reader sees either the old JSON or the new JSON whole.
        string metaPath = MetaPath(key), metaTemp = metaPath + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try
        {
            File.Move(tempPsd, psd);
            // This sets ArtifactFile on the caller's own Meta object.
            meta.ArtifactFile = artifact;
            File.WriteAllText(metaTemp, JsonSerializer.Serialize(meta));
            File.Move(metaTemp, metaPath, overwrite: true);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // Removes the files this attempt created; File.Delete does not throw for a path that
            // does not exist.
            try { File.Delete(metaTemp); File.Delete(psd); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            return null;
        }
        Trim();
        return psd;
    }

    public long SizeBytes() => DiskCacheJanitor.SizeBytes(Directory);

    /// <summary>Both limits destroy: the oldest files are not evidence of anything.</summary>
    public DiskCacheCleanupReport Trim() => LastTrim = DiskCacheJanitor.Clean(TrimRoot, MaxBytes, MaxAge);

    public void Clear() => DiskCacheJanitor.Clear(Directory);

    public sealed class Meta
    {
        public double RenderMs { get; set; }
        public int Page { get; set; }
        public string Engine { get; set; } = "";
        public string Context { get; set; } = "";
        public string File { get; set; } = "";
        public List<string> Warnings { get; set; } = [];
        public string? Origin { get; set; }
        public PdfResultPassport? Passport { get; set; } // generation identity
        public string? ArtifactFile { get; set; }        // committed immutable PSD generation
    }
}
