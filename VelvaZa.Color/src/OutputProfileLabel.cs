using System.Linq;
using System.Text.RegularExpressions;
using VelvaZa.Color.Profiles;
using VelvaZa.Localization;

namespace VelvaZa.Color;

/// <summary>
/// Подпись выходного профиля для человека: версия/источник + <b>короткое имя</b>
/// («SWOP CMYK», «Artifex CMYK SWOP #1»…) + полное описание, если оно длиннее имени.
/// Короткое имя — из каталога поставки, иначе выжимка описания;
/// дальше, как и раньше, дополняет само описание. Машинный текст (QA-passport,
/// AnalysisResult.OutputProfile) остаётся полным описанием — здесь только подача.
/// </summary>
public static class OutputProfileLabel
{
	/// <summary>
	/// «Короткое имя — полное описание», если полное длиннее: «SWOP CMYK — Artifex CMYK
	/// SWOP profile (for use as default CMYK profile)». Совпадает с коротким именем без
	/// добавка ничего; нет описания — «—» (тот же плейсхолдер, что и в «Размере страницы»).
	/// </summary>
	public static string Name(string? description)
	{
		// Null, empty or whitespace input yields the shared placeholder rather than an empty
		// label.
		if (string.IsNullOrWhiteSpace(description)) return Texts.Colour.OutputProfileLabel_Name;
		string? name = ProfileCatalog.ShortName(description);
		// The short name is prefixed only if the description does not already contain it
		// (case-insensitive). For example, a description containing "FOGRA39" with that catalog
		// name is returned unchanged.
		return name != null && !description.Contains(name, StringComparison.OrdinalIgnoreCase)
			? name + " — " + description
			: description;
	}

	/// <summary>
	/// Только короткое имя — для узких бейджей, где описание забито ссылками на
	/// ECI/ISO-стандарты: известное имя (FOGRA/GRACoL/SWOP) → каноничный каталожный
	/// вид, прочий профиль (имя встроено — «Coated FOGRA39 (ISO 12647-2:2004)» → «FOGRA39»)
	/// — описание без скобок и кодов (и корпус очищен от тех же кодов), либо укороченное
	/// описание целиком — длинный профиль не забивает узкий бейдж.
	/// </summary>
	public static string Short(string? description)
	{
		if (string.IsNullOrWhiteSpace(description)) return Texts.Colour.OutputProfileLabel_Name;
		// A process-standard name found anywhere in the text wins over the catalog and over the
		// cleanup below.
		Match m = KnownName.Match(description);
		// Whitespace runs collapse to one space and "FOGRA 39" becomes "FOGRA39", so both
		// spellings give one badge.
		if (m.Success)
			return Regex.Replace(m.Value, @"\s+", " ")
				.Replace("FOGRA ", "FOGRA", StringComparison.OrdinalIgnoreCase);
		string? named = ProfileCatalog.ShortName(description);
		if (named != null) return named;

		// Parenthesised parts go first, then ISO references like "ISO 12647-2:2004", then
		// surrounding spaces, hyphens, dashes and commas.
		string cleaned = Regex.Replace(description, @"\([^)]*\)", "");
		cleaned = Regex.Replace(cleaned, @"\bISO\s*\d[\d\-:]*", "").Trim(' ', '-', '—', ',');
		// If stripping removed everything, the trimmed original is used so the badge is never
		// empty.
		if (cleaned.Length == 0) cleaned = description.Trim();
		// Up to 32 characters fit as they are. Longer text keeps its first 31 characters plus "…",
		// so the badge is at most 32 characters.
		return cleaned.Length <= 32 ? cleaned : cleaned[..31].TrimEnd() + "…";
	}

	/// <summary>По-русски («стандарт процесса», «как во входном файле», «пользовательский»…).</summary>
	public static string Ru(OutputProfileOrigin? origin, string? description,
		bool builtinChosen = true) => origin switch
	{
		OutputProfileOrigin.Default => Texts.Colour.OutputProfileLabel_Ru(Name(description)),
		OutputProfileOrigin.OutputIntent => Texts.Colour.OutputProfileLabel_Ru_2(Name(description)),
		OutputProfileOrigin.User => Texts.Colour.OutputProfileLabel_Ru_3(Name(description)),
		OutputProfileOrigin.EngineBuiltin => builtinChosen
			? Texts.Colour.OutputProfileLabel_Ru_4
			: Texts.Colour.OutputProfileLabel_Ru_5,
		_ => Name(description),
	};

	/// <summary>По-английски (pilot QA-artifacts — аудитория на английском).</summary>
	public static string En(OutputProfileOrigin? origin, string? description,
		bool builtinChosen = true) => origin switch
	{
		OutputProfileOrigin.Default => Name(description) + " (default, no OutputIntent)",
		OutputProfileOrigin.OutputIntent => Name(description) + " (file OutputIntent)",
		OutputProfileOrigin.User => Name(description) + " (selected)",
		OutputProfileOrigin.EngineBuiltin => builtinChosen
			? "MuPDF built-in CMYK (Artifex SWOP, selected)"
			: "MuPDF built-in CMYK (default CMYK profile not found)",
		_ => Name(description),
	};

	/// <summary>
	/// Имя стандарта процесса, встретившееся даже внутри длинного описания
	/// (FOGRA/GRACoL/SWOP…): описания бывают с ведущим ID в скобках и со
	/// ссылкой «ISO 12647-2:2004(en)» в конце — специфичное имя побеждает любое описание.
	/// </summary>
	private static readonly Regex KnownName = new(
		@"\b(FOGRA\s?\d+[A-Z]?|GRACoL\s?\d{4}|SWOP\s?\d*|PSO\s+[A-Za-z]+(\s+v\d+)?|Japan Color \d{4}"
		+ @"|sRGB|Adobe RGB(\s?\(1998\))?|Dot Gain \d+%)",
		RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
}
