using System.Text.Json;
using System.Text.Json.Serialization;

namespace VelvaZa.Core.Settings;

/// <summary>One entry in the recent-files list.</summary>
public sealed class RecentFileEntry
{
    [JsonPropertyName("path")]
    public string Path { get; set; } = "";

    [JsonPropertyName("pinned")]
    public bool Pinned { get; set; }

    [JsonPropertyName("lastOpenedUtc")]
    public DateTime LastOpenedUtc { get; set; }
}

/// <summary>
/// The file recent-files list. Unlike the monolithic settings file, it is mutated from several
/// processes and threads, so it has its own store with its own lock; every read-modify-write happens
/// under one lock (<see cref="Mutate"/>), and the write goes through a tmp file.
/// </summary>
public sealed class RecentFilesStore
{
    /// <summary>The default list size.</summary>
    public const int DefaultMax = 20;

    /// <summary>The file format version.</summary>
    public const int SchemaVersion = 1;

    private static readonly JsonSerializerOptions WriteOptions = new() { WriteIndented = true };
    /// <summary>
    /// Paths match case-insensitively on every platform, so two paths differing only in case share
    /// one entry.
    /// </summary>
    private static readonly StringComparer PathComparer = StringComparer.OrdinalIgnoreCase;
    private readonly object _gate = new();
    /// <summary>
    /// Index 0 is the most recently opened entry; read or change it only while holding _gate.
    /// </summary>
    private List<RecentFileEntry> _mru = new();
    /// <summary>Set by the last load when the file existed but could not be read.</summary>
    private bool _readFailed;

    /// <param name="max">The size the list is trimmed to (1–50).</param>
    public RecentFilesStore(string filePath, int max = DefaultMax)
    {
        FilePath = filePath;
        Max = Math.Clamp(max, 1, 50);
    }

    /// <summary>The default file: beside settings.json.</summary>
    public static string DefaultPath => Path.Combine(AppSettings.SettingsDirectory, "recents.json");

    public string FilePath { get; }
    public int Max { get; }

    /// <summary>A snapshot of the list: pinned first, then the rest in MRU order.</summary>
    public IReadOnlyList<RecentFileEntry> Items
    {
        get
        {
            lock (_gate)
            {
                // A new list on each call, so callers can enumerate it outside the lock, but the
                // entries are the same objects.
                return _mru.Where(e => e.Pinned).Concat(_mru.Where(e => !e.Pinned)).ToList();
            }
        }
    }

    public int Count
    {
        get
        {
            lock (_gate)
            {
                return _mru.Count;
            }
        }
    }

    /// <summary>Reads the file under the lock; a missing or broken file is an empty list.</summary>
    public RecentFilesStore Load()
    {
        lock (_gate)
        {
            LoadCore();
        }

        return this;
    }

    /// <summary>The load body without the lock (also used directly by the read-modify-write).</summary>
    private void LoadCore()
    {
        _mru = new List<RecentFileEntry>();
        _readFailed = false;
        try
        {
            if (!File.Exists(FilePath))
            {
                return;
            }

            var model = JsonSerializer.Deserialize<FileModel>(File.ReadAllText(FilePath));
            if (model?.Items is { } items)
            {
                foreach (var e in items)
                {
                    // Blank paths are dropped and, for duplicates, the first occurrence wins;
                    // loaded paths are not normalized.
                    if (!string.IsNullOrWhiteSpace(e?.Path)
                        && !_mru.Any(x => PathComparer.Equals(x.Path, e.Path)))
                    {
                        _mru.Add(e);
                    }
                }
            }

            Trim(null);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // An unreadable file yields an empty list; Mutate does not save over it.
            _mru = new List<RecentFileEntry>();
            _readFailed = true;
        }
        catch
        {
            // Malformed JSON yields an empty list; inside Mutate that list plus the
            // change is then saved over the file.
            _mru = new List<RecentFileEntry>();
        }
    }

    /// <summary>Writes the file under the lock.</summary>
    public void Save()
    {
        lock (_gate)
        {
            SaveCore();
        }
    }

    private void SaveCore()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            // The process id keeps concurrent processes from sharing one tmp file, and the move
            // replaces the target with a complete file instead of writing it in place.
            var tmp = FilePath + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(new FileModel { Items = _mru }, WriteOptions));
            File.Move(tmp, FilePath, overwrite: true);
        }
        catch
        {
            // The next open will still work.
        }
    }

    /// <summary>
    /// One under-lock read-modify-write: load from disk, apply the change, save.
    /// </summary>
    public void Mutate(Action<RecentFilesStore> change)
    {
        lock (_gate)
        {
            // Reloading first picks up what other processes saved since the last load, so their
            // changes are not overwritten.
            var previous = _mru;
            LoadCore();
            if (_readFailed)
            {
                // The file could not be read; keep the previous list in memory and leave the file as it is.
                _mru = previous;
            }

            // The lock is reentrant, so the callback may call Add, SetPinned or Remove on this
            // store.
            change(this);
            if (!_readFailed)
            {
                SaveCore();
            }
        }
    }

    /// <summary>
    /// Full paths let relative and absolute spellings of one file match; an invalid path is kept as
    /// given.
    /// </summary>
    private static string Normalize(string path)
    {
        try
        {
            return Path.GetFullPath(path);
        }
        catch
        {
            return path;
        }
    }

    private RecentFileEntry? Find(string path)
    {
        var p = Normalize(path);
        return _mru.FirstOrDefault(e => PathComparer.Equals(e.Path, p));
    }

    public bool Contains(string path)
    {
        lock (_gate)
        {
            return Find(path) is not null;
        }
    }

    public bool IsPinned(string path)
    {
        lock (_gate)
        {
            return Find(path)?.Pinned == true;
        }
    }

    /// <summary>Adds a file at the head of the MRU list (a re-add moves it; the pinned state is kept).</summary>
    public void Add(string path, DateTime? openedUtc = null)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return;
        }

        lock (_gate)
        {
            AddCore(path, openedUtc);
        }
    }

    private void AddCore(string path, DateTime? openedUtc)
    {
        var p = Normalize(path);
        var existing = Find(p);
        RecentFileEntry entry;
        if (existing is not null)
        {
            _mru.Remove(existing);
            entry = existing;
        }
        else
        {
            entry = new RecentFileEntry { Path = p };
        }

        // A re-added entry keeps its Pinned flag but takes the latest path spelling and time.
        entry.Path = p;
        entry.LastOpenedUtc = openedUtc ?? DateTime.UtcNow;
        _mru.Insert(0, entry);
        // Passing the new entry protects it from trimming even when unpinned; when all other
        // entries are pinned the list stays above Max.
        Trim(entry);
    }

    /// <summary>Trims the list: <see cref="Max"/> entries — pinned ones are never trimmed.</summary>
    private void Trim(RecentFileEntry? keep)
    {
        while (_mru.Count > Max)
        {
            var oldest = _mru.LastOrDefault(x => !x.Pinned && x != keep);
            if (oldest is null)
            {
                break;
            }

            _mru.Remove(oldest);
        }
    }

    /// <summary>
    /// This and the other in-memory changes reach disk only through Save or Mutate.
    /// </summary>
    public bool SetPinned(string path, bool pinned)
    {
        lock (_gate)
        {
            var e = Find(path);
            if (e is null)
            {
                return false;
            }

            e.Pinned = pinned;
            return true;
        }
    }

    public bool Remove(string path)
    {
        lock (_gate)
        {
            var e = Find(path);
            return e is not null && _mru.Remove(e);
        }
    }

    /// <summary>Removes missing files (pinned ones too); <paramref name="exists"/> is replaceable for tests.</summary>
    public int RemoveMissing(Func<string, bool>? exists = null)
    {
        exists ??= File.Exists;
        lock (_gate)
        {
            return _mru.RemoveAll(e => !exists(e.Path));
        }
    }

    /// <summary>"Clear list" — pinned entries are kept.</summary>
    public int ClearUnpinned()
    {
        lock (_gate)
        {
            return _mru.RemoveAll(e => !e.Pinned);
        }
    }

    private sealed class FileModel
    {
        [JsonPropertyName("schemaVersion")]
        public int SchemaVersion { get; set; } = RecentFilesStore.SchemaVersion;

        [JsonPropertyName("items")]
        public List<RecentFileEntry> Items { get; set; } = new();
    }
}
