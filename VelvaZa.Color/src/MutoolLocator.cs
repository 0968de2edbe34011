namespace VelvaZa.Color;

/// <summary>
/// Разыскивает <c>mutool.exe</c> рантайма:
/// переменная <c>VELVAZA_MUTOOL</c> (полный путь или имя файла на PATH) →
/// <c>&lt;папка приложения&gt;/engines/mupdf/mutool.exe</c> (поставка приложения)
/// → <c>tools/engines/mupdf-*</c> в папке приложения или до семи уровней выше
/// (dev-окружение).
/// </summary>
public static class MutoolLocator
{
	public const string RelativePath = @"engines\mupdf\mutool.exe";
	public const string DefaultProfileRelativePath = @"engines\mupdf\profiles\artifex_cmyk_swop.icc";

	/// <summary>exe на Windows, файл без расширения на Unix (WSL/CI).</summary>
	public static string ToolFileName => OperatingSystem.IsWindows() ? "mutool.exe" : "mutool";

	/// <summary>Ожидаемый путь внутри папки приложения.</summary>
	public static string BundledPath(string? baseDirectory = null) =>
		Path.Combine(baseDirectory ?? AppContext.BaseDirectory, "engines", "mupdf", ToolFileName);

	/// <summary>Файл найден, либо <see langword="null"/>.</summary>
	public static string? Find(string? baseDirectory = null)
	{
		// The variable overrides bundled and dev copies. If it is neither an existing file nor a
		// bare name found on PATH, lookup falls through to the other locations instead of failing.
		string? env = Environment.GetEnvironmentVariable("VELVAZA_MUTOOL");
		if (!string.IsNullOrEmpty(env))
		{
			if (File.Exists(env)) return Path.GetFullPath(env);
			// Only a bare file name with no directory part is searched on PATH.
			if (Path.GetFileName(env) == env && FindOnPath(env) is { } onPath) return onPath;
		}

		string start = baseDirectory ?? AppContext.BaseDirectory;
		string bundled = BundledPath(start);
		if (File.Exists(bundled)) return bundled;

		var dir = new DirectoryInfo(start);
		// Level 0 is the start folder itself, so at most eight folders are probed: the start and
		// seven ancestors.
		for (int level = 0; level < 8 && dir != null; level++, dir = dir.Parent)
		{
			string toolsEngines = Path.Combine(dir.FullName, "tools", "engines");
			if (!Directory.Exists(toolsEngines)) continue;
			// Folders are ranked by name as text, descending, and a folder without the tool is
			// skipped in favour of the next one.
			string? dev = Directory.EnumerateDirectories(toolsEngines, "mupdf-*")
				.OrderByDescending(d => d, StringComparer.OrdinalIgnoreCase)
				.Select(d => Path.Combine(d, ToolFileName))
				.FirstOrDefault(File.Exists);
			if (dev != null) return dev;
		}

		return null;
	}

	private static string? FindOnPath(string fileName)
	{
		string? path = Environment.GetEnvironmentVariable("PATH");
		if (string.IsNullOrEmpty(path)) return null;
		// Empty PATH entries, such as one left by a trailing separator, are skipped.
		foreach (string dir in path.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
		{
			string candidate = Path.Combine(dir, fileName);
			if (File.Exists(candidate)) return Path.GetFullPath(candidate);
		}
		return null;
	}

	/// <summary>
	/// Профиль CMYK-по-умолчанию MuPDF (Artifex SWOP): сначала из поставки
	/// приложения, затем рядом с бинарником mutool.
	/// </summary>
	public static string? FindDefaultCmykProfile(string? mutoolPath)
	{
		// The application's own bundle is preferred over the profile shipped next to mutool.
		var candidates = new List<string>
		{
			Path.Combine(AppContext.BaseDirectory, "engines", "mupdf", "profiles", "artifex_cmyk_swop.icc"),
		};
		if (mutoolPath != null)
			candidates.Add(Path.Combine(Path.GetDirectoryName(mutoolPath)!, "profiles", "artifex_cmyk_swop.icc"));
		return candidates.FirstOrDefault(File.Exists);
	}
}
