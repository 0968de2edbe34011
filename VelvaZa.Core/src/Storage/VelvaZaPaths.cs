using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VelvaZa.Core.Storage;

/// <summary>Единственный источник правды о владельце personal-state.
/// Settings, recents, current reference, diagnostics и catalog по
/// умолчанию лежат под <c>LocalApplicationData\VelvaZa\</c>. Непустая
/// <see cref="DataDirectoryVariable"/> переносит ВЕСЬ этот набор целиком; пустое
/// значение эквивалентно unset. UI, export и build/verify emitters не имеют
/// собственных профильных fallback-ов и обязаны читать эти свойства.</summary>
public static class VelvaZaPaths
{
    public const string DataDirectoryVariable = "VELVAZA_DATA_DIR";

    /// <summary>
    /// Resolved on first access. An invalid override or channel throws ArgumentException at that
    /// point, and the Lazy caches the exception for later reads.
    /// </summary>
    public static string DataDirectory => Resolved.Value;
    public static string CacheDirectory => Path.Combine(DataDirectory, "Cache");
    public static string UserProfilesDirectory => Path.Combine(DataDirectory, "Profiles");
    /// <summary>Параметры вырубки для главного окна: тот же набор, что и в
    /// автономной <c>DieCut</c>.</summary>
    public static string DieCutSettingsPath => Path.Combine(DataDirectory, "diecut.json");
    /// <summary>Где главное окно сохраняет создаваемый <c>DieCut</c>
    /// файл, которого пользователь сам не выбирал. Это не настройка.</summary>
    public static string TemporaryDocumentsDirectory => Path.Combine(DataDirectory, "diecut-out");
    /// <summary>Профиль стабильной сборки под <c>%LOCALAPPDATA%\VelvaZa</c>,
    /// независимо от переопределения каталога данных.</summary>
    public static string StableDirectory => Path.Combine(LocalData, "VelvaZa");
    /// <summary>Автономный <c>DieCut</c> хранит своё под
    /// <c>%LOCALAPPDATA%\VelvaZa.DieCut</c> (для беты — <c>VelvaZa.DieCut-Beta</c>),
    /// а при заданном каталоге данных — в его подкаталоге <c>DieCutStand</c>.</summary>
    public static string StandaloneDieCutDirectory => string.IsNullOrWhiteSpace(DataOverride)
        ? Path.Combine(LocalData, BuildChannel == "beta" ? "VelvaZa.DieCut-Beta" : "VelvaZa.DieCut")
        : Path.Combine(DataDirectory, "DieCutStand");

    /// <summary>Каталог данных для канала сборки: непустое абсолютное
    /// переопределение либо <c>LocalApplicationData\VelvaZa</c> (для беты —
    /// <c>VelvaZa-Beta</c>). Данные беты не могут лежать внутри стабильного профиля.</summary>
    public static string ResolveDataDirectory(string localApplicationData, string? dataOverride, string channel)
    {
        if (channel is not ("stable" or "beta")) throw new ArgumentException("Supported build channels: stable, beta", nameof(channel));
        if (!Path.IsPathFullyQualified(localApplicationData)) throw new ArgumentException("Local application data must be absolute", nameof(localApplicationData));

        string root;
        if (string.IsNullOrWhiteSpace(dataOverride))
        {
            root = Path.Combine(localApplicationData, channel == "beta" ? "VelvaZa-Beta" : "VelvaZa");
        }
        else
        {
            if (!Path.IsPathFullyQualified(dataOverride)) throw new ArgumentException(DataDirectoryVariable + " must be an absolute path", nameof(dataOverride));
            root = Path.GetFullPath(dataOverride);
        }
        // This checks against the stable folder under the given local data path. Neither the
        // default root nor an override can place beta data in or below the stable profile.
        if (channel == "beta" && IsWithin(root, Path.Combine(localApplicationData, "VelvaZa"))) throw new ArgumentException("Beta data must be outside the stable VelvaZa profile", nameof(dataOverride));
        return Path.GetFullPath(root);
    }

    /// <summary>Переносит только три personal artifact и DieCut preferences, не
    /// затрагивая историю диагностики и кэш. Отсутствующие элементы не создаются;
    /// вложенные источник и назначение запрещены, т. к. копия стала бы снимком самой себя.</summary>
    public static IReadOnlyList<string> CopySettings(string sourceDirectory, string destinationDirectory)
    {
        if (!Path.IsPathFullyQualified(sourceDirectory) || !Path.IsPathFullyQualified(destinationDirectory))
            throw new ArgumentException("Profile import requires absolute directories");
        if (IsWithin(destinationDirectory, sourceDirectory) || IsWithin(sourceDirectory, destinationDirectory))
            throw new ArgumentException("Profile import requires separate, non-nested directories");
        var copied = new List<string>();
        foreach (var name in new[] { "settings.json", "recents.json", "catalog.user.json", "diecut.json" })
        {
            var source = Path.Combine(sourceDirectory, name);
            var target = Path.Combine(destinationDirectory, name);
            // A missing source file is skipped and an existing target is never overwritten, so an
            // import only fills gaps.
            if (!File.Exists(source) || File.Exists(target)) continue;
            // A symbolic link at either end aborts the whole import rather than copying through
            // it.
            if (new FileInfo(source).LinkTarget is not null || new FileInfo(target).LinkTarget is not null)
                throw new IOException("Profile import does not follow settings-file symbolic links");
            // The destination is created only when a file is actually copied, so a run that copies
            // nothing leaves no empty directory.
            Directory.CreateDirectory(destinationDirectory);
            // Copying to a unique temporary name in the same directory and then moving without
            // overwrite means the target appears only complete. A concurrent creator of the target
            // keeps its file.
            var temporary = target + ".import-" + Guid.NewGuid().ToString("N") + ".tmp";
            try
            {
                File.Copy(source, temporary, overwrite: false);
                try { File.Move(temporary, target, overwrite: false); copied.Add(name); }
                // Another process created the target between File.Exists and Move → no overwrite.
                catch (IOException) when (File.Exists(target)) { }
            }
            finally { if (File.Exists(temporary)) File.Delete(temporary); }
        }
        return copied.AsReadOnly();
    }

    private static bool IsWithin(string value, string directory)
    {
        // Trailing separators are trimmed so "C:\A\" equals "C:\A". The separator appended below
        // keeps "C:\AB" from counting as inside "C:\A".
        var candidate = Canonical(value).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        var root = Canonical(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        // The default file systems on Windows and macOS ignore case, so comparison ignores it
        // there too.
        var comparison = OperatingSystem.IsWindows() || OperatingSystem.IsMacOS() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        return candidate.Equals(root, comparison) || candidate.StartsWith(root + Path.DirectorySeparatorChar, comparison);
    }

    /// <summary><c>Path.GetFullPath</c> нормализует только синтаксис. Каждый
    /// компонент пути, являющийся ссылкой, заменяется её конечной целью, чтобы
    /// проверка вложенности сравнивала реальные каталоги.</summary>
    private static string Canonical(string path)
    {
        path = Path.GetFullPath(path);
        // At most 64 link replacements; a cycle of links ends in IOException instead of looping.
        for (var pass = 0; pass < 64; pass++)
        {
            var root = Path.GetPathRoot(path)!;
            var result = root;
            var linked = false;
            var parts = path[root.Length..].Split(Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < parts.Length; i++)
            {
                result = Path.Combine(result, parts[i]);
                // A component that does not exist yields a FileInfo with no link target, so a
                // missing tail is kept as written.
                FileSystemInfo entry = Directory.Exists(result) ? new DirectoryInfo(result) : new FileInfo(result);
                if (entry.LinkTarget is null) continue;
                var target = entry.ResolveLinkTarget(returnFinalTarget: true)?.FullName
                    ?? throw new IOException("Unresolvable data-directory link");
                // The remaining components are walked again from the root on the next pass,
                // because the link target may itself contain links.
                path = Path.Combine([target, .. parts[(i + 1)..]]);
                linked = true;
                break;
            }
            // On macOS names are brought to Unicode form C, so composed and decomposed spellings
            // of the same name compare equal.
            if (!linked) return OperatingSystem.IsMacOS() ? path.Normalize() : path;
        }
        throw new IOException("Too many data-directory symbolic links");
    }

    private static readonly string LocalData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    private static readonly string? DataOverride = Environment.GetEnvironmentVariable(DataDirectoryVariable);
    /// <summary>
    /// Without a "VelvaZaChannel" metadata attribute the channel is "stable". Two such attributes
    /// make SingleOrDefault throw.
    /// </summary>
    public static string BuildChannel { get; } = typeof(VelvaZaPaths).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().SingleOrDefault(a => a.Key == "VelvaZaChannel")?.Value ?? "stable";
    private static readonly Lazy<string> Resolved = new(() => ResolveDataDirectory(LocalData, DataOverride, BuildChannel));
}
