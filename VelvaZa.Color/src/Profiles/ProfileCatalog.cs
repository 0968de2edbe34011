using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;

namespace VelvaZa.Color.Profiles;

/// <summary>
/// Metadata for a single ICC profile, produced by our own parsing of the header.
/// </summary>
public sealed record IccProfileInfo
{
    /// <summary>Absolute path to the file.</summary>
    public required string Path { get; init; }

    /// <summary>Profile Description (desc/mluc tag). Falls back to the file name.</summary>
    public required string Description { get; init; }

    /// <summary>Data colour space from the header: RGB, CMYK, GRAY, Lab…</summary>
    public required string ColorSpace { get; init; }

    /// <summary>Profile/Device Class: scnr (input), mntr (display), prtr (output), spac (colourspace), link…</summary>
    public required string DeviceClass { get; init; }

    /// <summary>Profile major version.</summary>
    public int Version { get; init; }

    /// <summary>Where we found it (our catalogue distinguishes these).</summary>
    public ProfileSource Source { get; init; }

    public long Size { get; init; }
    public DateTime ModifiedUtc { get; init; }

    /// <summary>Components the profile maps from (CMYK=4, RGB=3, GRAY=1).</summary>
    public int Components => ColorSpace switch
    {
        "CMYK" => 4, "RGB" => 3, "GRAY" => 1, "Lab" => 3, _ => 0,
    };

    /// <summary>True when it is a CMYK profile of a device or colour-space class.</summary>
    public bool IsCmykOutput => ColorSpace == "CMYK" &&
        DeviceClass is "prtr" or "spac" or "scnr" or "mntr";

    public string FileName => System.IO.Path.GetFileName(Path);

    /// <summary>
    /// Content identity stand-in: description + size.
    /// </summary>
    public string ContentKey => $"{Description}|{Size}";

    public override string ToString() => $"{Description} [{Source}, {ColorSpace}]";
}

/// <summary>
/// The profile catalogue: bundled built-ins + user folder + system-wide folder,
/// with our own header parser and our own JSON metadata index.
/// </summary>
public sealed class ProfileCatalog
{
    private readonly string[] _userDirs;
    private readonly string? _indexPath;
    /// <summary>
    /// Keys compare case-insensitively. A null value records a file that failed to parse.
    /// </summary>
    private readonly ConcurrentDictionary<string, IccProfileInfo?> _index = new(StringComparer.OrdinalIgnoreCase);
    private readonly object _lock = new();
    private IReadOnlyList<IccProfileInfo>? _all;

    /// <summary>
    /// The app's ships with their historical names (FOGRA39, GRACoL2013…) even
    /// where the actual file is now the EU replacement with a different internal
    /// description. Settings saved by earlier builds used the old names, so we
    /// match on file name and on these aliases rather than demanding exact text.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string[]> Aliases =
        new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["FOGRA39"]    = ["ISO Coated v2 (ECI)", "ISOcoated_v2_eci", "Coated FOGRA39"],
            ["FOGRA39-300"] = ["ISO Coated v2 300% (ECI)", "ISOcoated_v2_300_eci"],
            ["FOGRA51"]    = ["PSO Coated v3", "PSOcoated_v3"],
            ["FOGRA52"]    = ["PSO Uncoated v3", "PSOuncoated_v3"],
            ["FOGRA47"]    = ["PSO Uncoated ISO12647 (ECI)", "PSO_Uncoated_ISO12647_eci"],
            ["GRACoL2013"] = ["GRACoL2013_CRPC6", "GRACoL2013"],
            ["CRPC6"]      = ["GRACoL2013_CRPC6"],
            ["SWOP"]       = ["Artifex CMYK SWOP", "artifex_cmyk_swop", "U.S. Web Coated (SWOP) v2"],
            ["AdobeRGB"]   = ["Adobe RGB (1998)", "AdobeRGB1998"],
            ["sRGB"]       = ["sRGB IEC61966-2.1", "sRGB"],
        };

    /// <summary>The CMYK conversion profile the app ships and defaults to.</summary>
    public const string DefaultCmykSetting = "FOGRA39";

    /// <summary>
    /// Turns an ICC profile's internal Description into the name the app has
    /// always shown. Returns <c>null</c> when no alias matches, or when the match
    /// is CRPC6, SWOP or sRGB.
    /// </summary>
    public static string? ShortName(string? description)
    {
        foreach (var (key, aliases) in Aliases)
        {
            // "GRACoL2013_CRPC6" appears under both GRACoL2013 and CRPC6. Because CRPC6 is
            // excluded, it always maps to GRACoL2013. A null description matches nothing and
            // returns null.
            if (aliases.Any(n => n.Equals(description, StringComparison.OrdinalIgnoreCase)) &&
                key != "CRPC6" && key != "SWOP" && key != "sRGB") // those stay under their own names
            {
                return key;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves the setting value to the profile to use, or null for "Built-in"
    /// (the Artifex SWOP CMYK the engine then substitutes).
    /// </summary>
    public string? ResolveDefaultCmyk(string? setting, out bool missing)
    {
        missing = false;
        // An empty or blank setting means the shipped default, FOGRA39.
        var name = string.IsNullOrWhiteSpace(setting) ? DefaultCmykSetting : setting.Trim();
        if (IsBuiltinSetting(name))
        {
            return null;
        }

        var hit = Resolve(name, "CMYK");
        // missing is set only for a non-built-in name that resolves to no CMYK profile; the
        // built-in path leaves it false.
        missing = hit is null;
        return hit?.Path;
    }

    /// <summary>Settings value spellings that mean "no catalogue profile".</summary>
    public static bool IsBuiltinSetting(string? s) =>
        s?.Trim().ToLowerInvariant() is "builtin" or "engine" or "swop" or "none";

    /// <summary>
    /// Where the app keeps its *own* profiles, installed next to the binaries.
    /// </summary>
    public static string BundledDir =>
        Path.Combine(AppContext.BaseDirectory, "profiles");

    /// <summary>
    /// Default operator folder for ICC drop-ins.
    /// </summary>
    public static string DefaultUserDir => VelvaZa.Core.Storage.VelvaZaPaths.UserProfilesDirectory;

    /// <summary>Per-machine system profiles (Windows spool\drivers\color).</summary>
    public static string SystemDir => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.System), "spool", "drivers", "color");

    public IReadOnlyList<string> Folders => [BundledDir, .._userDirs, SystemDir];

    public ProfileCatalog(IEnumerable<string>? userDirs = null, string? indexPath = null)
    {
        // Blank entries are dropped. An explicitly empty list means no user folder, not the
        // default one.
        _userDirs = (userDirs ?? [DefaultUserDir]).Where(d => !string.IsNullOrWhiteSpace(d)).ToArray();
        _indexPath = indexPath;
        // Loaded before any scan so that unchanged files reuse their cached headers.
        LoadIndex();
    }

    /// <summary>All profiles visible to the app, deduplicated by full path (first found wins).</summary>
    public IReadOnlyList<IccProfileInfo> All(bool refresh = false)
    {
        lock (_lock)
        {
            // A refresh rescans the folders, but unchanged files still come from the index.
            if (_all is not null && !refresh)
            {
                return _all;
            }

            var list = new List<IccProfileInfo>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            void Scan(string dir, ProfileSource src)
            {
                if (!Directory.Exists(dir))
                {
                    return;
                }

                IEnumerable<string> files;
                try
                {
                    // Materialised inside the try so that enumeration errors are caught here too.
                    // Sorting gives a stable order, and first-match lookups in Resolve depend on
                    // that order.
                    files = Directory.EnumerateFiles(dir, "*.ic?", SearchOption.TopDirectoryOnly).OrderBy(l => l, StringComparer.OrdinalIgnoreCase).ToList();
                }
                catch
                {
                    return;
                }

                foreach (var f in files)
                {
                    // "*.ic?" also matches other .ic* extensions, so only .icc and .icm are kept.
                    if (!f.EndsWith(".icc", StringComparison.OrdinalIgnoreCase) &&
                        !f.EndsWith(".icm", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    var info = Get(f, src);
                    // Only readable profiles claim their path. Because scanning goes bundled,
                    // engine, user, then system, the earliest folder wins a duplicate path.
                    if (info is not null && seen.Add(Path.GetFullPath(f)))
                    {
                        list.Add(info);
                    }
                }
            }

            // Zone order: bundled → optional operator ICC roots → system location.
            Scan(BundledDir, ProfileSource.Bundled);
            // Profiles the engine ships for its own purposes.
            Scan(Path.Combine(AppContext.BaseDirectory, "engines", "mupdf", "profiles"), ProfileSource.Bundled);
            foreach (var d in _userDirs)
            {
                Scan(d, ProfileSource.User);
            }
            Scan(SystemDir, ProfileSource.System);

            _all = list;
            SaveIndex();
            return list;
        }
    }

    public IEnumerable<IccProfileInfo> Cmyk(bool refresh = false) =>
        All(refresh).Where(p => p.ColorSpace == "CMYK" && p.DeviceClass != "link");

    public IEnumerable<IccProfileInfo> Rgb(bool refresh = false) =>
        All(refresh).Where(p => p.ColorSpace == "RGB" && p.DeviceClass != "link");

    public IEnumerable<IccProfileInfo> Gray(bool refresh = false) =>
        All(refresh).Where(p => p.ColorSpace == "GRAY" && p.DeviceClass != "link");

    /// <summary>Resolve a profile by alias (e.g. "FOGRA39") or by description / file name / path.</summary>
    public IccProfileInfo? Resolve(string nameOrPath, string? colorSpace = null)
    {
        if (string.IsNullOrWhiteSpace(nameOrPath))
        {
            return null;
        }

        // An existing file path skips the catalogue entirely and is always tagged User, whichever
        // folder it is in.
        if (File.Exists(nameOrPath))
        {
            var direct = Get(Path.GetFullPath(nameOrPath), ProfileSource.User);
            return direct is not null && (colorSpace is null || direct.ColorSpace == colorSpace) ? direct : null;
        }

        var all = All().Where(p => colorSpace is null || p.ColorSpace == colorSpace).ToList();
        // Alias spellings are tried before the literal name. The exact-match pass covers every
        // name before any contains-match is tried.
        var names = Aliases.TryGetValue(nameOrPath, out var alt) ? alt.Append(nameOrPath).ToArray() : [nameOrPath];
        foreach (var n in names)
        {
            var hit = all.FirstOrDefault(p =>
                p.Description.Equals(n, StringComparison.OrdinalIgnoreCase) ||
                p.FileName.Equals(n, StringComparison.OrdinalIgnoreCase) ||
                Path.GetFileNameWithoutExtension(p.Path).Equals(n, StringComparison.OrdinalIgnoreCase));
            if (hit is not null)
            {
                return hit;
            }
        }

        // Loose contains-match as a last resort.
        foreach (var n in names)
        {
            var hit = all.FirstOrDefault(p =>
                p.Description.Contains(n, StringComparison.OrdinalIgnoreCase) ||
                p.FileName.Contains(n, StringComparison.OrdinalIgnoreCase));
            if (hit is not null)
            {
                return hit;
            }
        }

        return null;
    }

    private sealed record IndexEntry(string Key, IccProfileInfo? Info);

    private IccProfileInfo? Get(string path, ProfileSource src)
    {
        FileInfo fi;
        try
        {
            fi = new FileInfo(path);
            if (!fi.Exists)
            {
                return null;
            }
        }
        catch
        {
            return null;
        }

        // The key includes length and write time, so editing or replacing a file makes a new entry
        // instead of reusing stale metadata. Files that could not be read are cached as null and
        // are not parsed again until they change.
        var key = $"{fi.FullName}|{fi.Length}|{fi.LastWriteTimeUtc.Ticks}";
        if (_index.TryGetValue(key, out var cached))
        {
            // The cached record keeps whatever source it was first read with, so the caller's
            // source is stamped on each time.
            return cached is null ? null : cached with { Source = src };
        }

        var info = ReadHeader(fi, src);
        _index[key] = info;
        return info;
    }

    /// <summary>Reads the ICC header + description tag directly: cheap, needs no colour-management library.</summary>
    public static IccProfileInfo? ReadHeader(FileInfo fi, ProfileSource src)
    {
        try
        {
            // 132 bytes is the smallest file with a full 128-byte header and the 4-byte tag count.
            // The 64 MiB cap keeps oversized files out of the catalogue.
            if (fi.Length < 132 || fi.Length > 64 * 1024 * 1024)
            {
                return null;
            }

            using var fs = fi.OpenRead();
            // The tag directory is read only from these first 900 bytes. That holds exactly 64
            // entries: 132 + 12 × 64 = 900, which matches the cap on tagCount.
            var buf = new byte[Math.Min(fi.Length, 900)];
            fs.ReadExactly(buf);

            // Signature "acsp" at offset 36.
            if (!buf.AsSpan(36, 4).SequenceEqual("acsp"u8))
            {
                return null;
            }

            // Device class is kept untrimmed; the class names compared against are all four
            // characters.
            var deviceClass = Encoding.ASCII.GetString(buf, 12, 4);
            // Trimmed because three-letter spaces are space-padded in the header ("RGB ", "Lab "),
            // while "CMYK" and "GRAY" fill all four bytes.
            var colorSpace = Encoding.ASCII.GetString(buf, 16, 4).Trim();
            var version = buf[8];

            // Tag directory: count at offset 128, entries every 12 bytes from 132.
            var tagCount = (int)Math.Min(BinaryPrimitives.ReadUInt32BigEndian(buf.AsSpan(128)), 64);
            string? description = null;
            // 144 + 12 * i is the end of entry i (132 + 12 * i + 12), so an entry is read only
            // when all 12 of its bytes are inside the buffer.
            for (var i = 0; i < tagCount && 144 + 12 * i <= buf.Length; i++)
            {
                var entry = buf.AsSpan(132 + 12 * i);
                if (!entry.Slice(0, 4).SequenceEqual("desc"u8))
                {
                    continue;
                }

                var offset = BinaryPrimitives.ReadUInt32BigEndian(entry[4..]);
                // The tag is capped at 4096 bytes. Under 12 bytes there is no room for the type
                // signature, reserved field and length/count that DecodeText reads.
                var size = (int)Math.Min(BinaryPrimitives.ReadUInt32BigEndian(entry[8..]), 4096);
                // offset is a uint and size an int, so the sum is computed as a long and a huge
                // offset cannot wrap past the file-length check.
                if (offset + size > fi.Length || size < 12)
                {
                    break;
                }

                var tag = new byte[size];
                // Reads from the same stream as the header. ReadExactly throws if the file is
                // shorter than offset + size, and the outer catch then drops the profile.
                fs.Position = offset;
                fs.ReadExactly(tag);
                description = DecodeText(tag);
                break;
            }

            return new IccProfileInfo
            {
                Path = fi.FullName,
                Description = string.IsNullOrWhiteSpace(description) ? Path.GetFileNameWithoutExtension(fi.Name) : description,
                ColorSpace = colorSpace == "Lab" ? "Lab" : colorSpace,
                DeviceClass = deviceClass,
                Version = version,
                Source = src,
                Size = fi.Length,
                ModifiedUtc = fi.LastWriteTimeUtc,
            };
        }
        catch
        {
            return null;
        }
    }

    /// <summary>Handles both the "desc" (v2) and "mluc" (v4) description tag layouts.</summary>
    private static string? DecodeText(byte[] tag)
    {
        if (tag.AsSpan(0, 4).SequenceEqual("desc"u8))
        {
            // desc layout: type at 0, reserved at 4, ASCII count at 8, text from 12. The count is
            // clamped to the bytes actually read, and trailing NULs are removed.
            var len = (int)BinaryPrimitives.ReadUInt32BigEndian(tag.AsSpan(8));
            return Encoding.Latin1.GetString(tag, 12, Math.Max(0, Math.Min(len, tag.Length - 12))).TrimEnd('\0').Trim();
        }

        if (tag.AsSpan(0, 4).SequenceEqual("mluc"u8) && tag.Length >= 28)
        {
            // mluc layout: record count at 8, record size at 12, first record at 16 with its
            // length at 20 and its offset from the tag start at 24. Only that first record is
            // decoded.
            var n = (int)BinaryPrimitives.ReadUInt32BigEndian(tag.AsSpan(20));
            var off = (int)BinaryPrimitives.ReadUInt32BigEndian(tag.AsSpan(24));
            if (off + n <= tag.Length)
            {
                return Encoding.BigEndianUnicode.GetString(tag, off, n).TrimEnd('\0').Trim();
            }
        }

        return null;
    }

    private void LoadIndex()
    {
        if (_indexPath is null || !File.Exists(_indexPath))
        {
            return;
        }

        try
        {
            var entries = JsonSerializer.Deserialize<List<IndexEntry>>(File.ReadAllText(_indexPath)) ?? [];
            foreach (var e in entries)
            {
                _index[e.Key] = e.Info;
            }
        }
        catch
        {
            // Corrupt index: it is only a cache.
        }
    }

    private void SaveIndex()
    {
        if (_indexPath is null)
        {
            return;
        }

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_indexPath)!);
            var tmp = _indexPath + ".tmp";
            // Written to a temporary file and then moved over the index, so an interrupted write
            // leaves the previous index in place.
            File.WriteAllText(tmp, JsonSerializer.Serialize(_index.Select(kv => new IndexEntry(kv.Key, kv.Value)).ToList()));
            File.Move(tmp, _indexPath, true);
        }
        catch
        {
            // Cache only.
        }
    }

    /// <summary>Content identity for dedup: md5 of the whole file.</summary>
    public static string ContentMd5(string path) =>
        Convert.ToHexString(System.Security.Cryptography.MD5.HashData(File.ReadAllBytes(path))).ToLowerInvariant();
}
