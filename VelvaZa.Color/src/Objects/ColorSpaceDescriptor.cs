using System.Collections.Concurrent;
using VelvaZa.Localization;
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Color.Objects;

/// <summary>
/// Strukturiertes Modell eines /ColorSpace-Namens bzw. /DefaultXXX-Eintrags:
/// DeviceGray, ICCBased (inkl. Anzeigename des Profils), Indexed, Separation,
/// DeviceN. Beantwortet „wer sieht sich dieses Ergebnis an" — der Zustaendige
/// (Gray / RGB / CMYK / Lab / Spot) — und haelt den Anzeigenamen getrennt vom
/// vollen, eindeutigen Identitaetsschluessel.
/// </summary>
public sealed class ColorSpaceDescriptor : IEquatable<ColorSpaceDescriptor> {

	/// <summary>
	/// The trimmed name as parsed; for Other it doubles as the Key and the display text.
	/// </summary>
	public required string Raw { get; init; }
	public required ColorSpaceKind Kind { get; init; }
	/// <summary>Beschreibung eines ICCBased-Profils, z. B. &quot;Gray Gamma 2.2&quot;.</summary>
	public string IccDescription { get; init; }
	/// <summary>Basisfarbraum bei Indexed/Separation/DeviceN.</summary>
	public ColorSpaceDescriptor Base { get; init; }
	/// <summary>Named colorants of a Separation or DeviceN color space.</summary>
	public IReadOnlyList<string> Colorants { get; init; } = Array.Empty<string>();

	/// <summary>Process colorants carry the ordinary CMYK ink family, just expressed through /Separation or /DeviceN.</summary>
	public static readonly string[] ProcessColorantNames = new[] { "Cyan", "Magenta", "Yellow", "Black" };

	/// <summary>Die Familie, die einen anzeigt, wer sich das Ergebnis dieses Farbraums ansieht.</summary>
	public ColorFamily Family => Kind switch {
		ColorSpaceKind.DeviceGray or ColorSpaceKind.IccGray => ColorFamily.Gray,
		ColorSpaceKind.DeviceRGB or ColorSpaceKind.IccRGB => ColorFamily.RGB,
		ColorSpaceKind.DeviceCMYK or ColorSpaceKind.IccCMYK => ColorFamily.CMYK,
		ColorSpaceKind.IccLab or ColorSpaceKind.Lab => ColorFamily.Lab,
		ColorSpaceKind.Separation or ColorSpaceKind.DeviceN => ColorFamily.Spot,
		// Indexed inherits the family of its base color space.
		ColorSpaceKind.Indexed => Base?.Family ?? ColorFamily.Other,
		_ => ColorFamily.Other,
	};

	/// <summary>Hat der Farbraum ein eingebettetes ICC-Profil?</summary>
	public bool IsIcc => Kind is ColorSpaceKind.IccGray or ColorSpaceKind.IccRGB
		or ColorSpaceKind.IccCMYK or ColorSpaceKind.IccLab;

	/// <summary>
	/// Registration is a Separation whose single colorant is exactly "All"; unlike the process
	/// names below, this match is case-sensitive.
	/// </summary>
	public bool IsRegistration => Kind == ColorSpaceKind.Separation && Colorants is { Count: 1 } list && list[0] == "All";
	public bool IsNone => Kind == ColorSpaceKind.Separation && Colorants is { Count: 1 } list && list[0] == "None";
	/// <summary>Named inks after removing process names and PDF's "All"/"None" names.</summary>
	public IEnumerable<string> SpotColorants => Colorants.Where(n => !IsProcessName(n) && n != "All" && n != "None");
	/// <summary>
	/// Process names match ignoring case, so "cyan" and "BLACK" count as process colorants.
	/// </summary>
	public static bool IsProcessName(string n) => ProcessColorantNames.Contains(n, StringComparer.OrdinalIgnoreCase);

	/// <summary>Volle eindeutige Identitaet — zwei Eintrage mit gleichem Schluessel sind derselbe Farbraum.
	/// Spot-Farbraeume hier separat benannt, weil sie kein Farbmodell-Familienmitglied sind.</summary>
	public string Key => Kind switch {
		ColorSpaceKind.DeviceGray => "DeviceGray",
		ColorSpaceKind.DeviceRGB => "DeviceRGB",
		ColorSpaceKind.DeviceCMYK => "DeviceCMYK",
		ColorSpaceKind.Lab => "Lab",
		ColorSpaceKind.IccGray or ColorSpaceKind.IccRGB or ColorSpaceKind.IccCMYK or ColorSpaceKind.IccLab
			=> $"ICC {FamilyName(Family)}: {IccDescription}",
		ColorSpaceKind.Indexed => $"Indexed({Base?.Key})",
		ColorSpaceKind.Separation => "Separation: " + Colorants.FirstOrDefault(),
		ColorSpaceKind.DeviceN => "DeviceN: " + string.Join(" + ", Colorants),
		_ => Raw,
	};

	public string Display => Kind switch {
		ColorSpaceKind.DeviceGray => "Gray (DeviceGray)",
		ColorSpaceKind.DeviceRGB => "RGB (DeviceRGB)",
		ColorSpaceKind.DeviceCMYK => "CMYK (DeviceCMYK)",
		ColorSpaceKind.Lab => "Lab",
		ColorSpaceKind.IccGray or ColorSpaceKind.IccRGB or ColorSpaceKind.IccCMYK or ColorSpaceKind.IccLab
			=> $"ICC {FamilyName(Family)} — {IccDescription}",
		ColorSpaceKind.Indexed => "Indexed → " + Base?.Display,
		ColorSpaceKind.Separation
			=> IsRegistration
				? Colour.ColorSpaceDescriptor_Display
				: IsNone
					? Colour.ColorSpaceDescriptor_Display_2
					: Colour.ColorSpaceDescriptor_Display_3(Colorants.FirstOrDefault()),
		ColorSpaceKind.DeviceN => "DeviceN: " + string.Join(" + ", Colorants),
		_ => Raw,
	};

	/// <summary>Short spec-row display: the profile's descriptive name for ICC spaces,
	/// the plain name otherwise (e.g. "ICC Gray · FOGRA39L subset").</summary>
	public string ShortDisplay => Kind switch {
		ColorSpaceKind.IccGray or ColorSpaceKind.IccRGB or ColorSpaceKind.IccCMYK or ColorSpaceKind.IccLab
			=> $"ICC {FamilyName(Family)} · {OutputProfileLabel.Short(IccDescription)}",
		ColorSpaceKind.Indexed => "Indexed → " + Base?.ShortDisplay,
		_ => Display,
	};

	/// <summary>Compact object-browser label; device and ICC families intentionally share names.</summary>
	public string ObjectLabel => Kind switch {
		ColorSpaceKind.DeviceGray or ColorSpaceKind.DeviceRGB or ColorSpaceKind.DeviceCMYK => FamilyName(Family),
		ColorSpaceKind.Separation when IsRegistration => TextStore.Get("Colour.ColorPanel.RegistrationLabel"),
		ColorSpaceKind.Indexed => "Indexed · " + Base?.ObjectLabel,
		_ => ShortDisplay,
	};

	/// <summary>
	/// Compact display for the top-bar Profile chip: just the profile's short name for ICC spaces.
	/// Other spaces use <see cref="ShortDisplay"/>.
	/// </summary>
	public string ShortProfile => Kind is ColorSpaceKind.IccGray or ColorSpaceKind.IccRGB
		or ColorSpaceKind.IccCMYK or ColorSpaceKind.IccLab
			? OutputProfileLabel.Short(IccDescription)
			: ShortDisplay;

	/// <summary>Anzeigename einer <see cref="ColorFamily"/> — die eine Stelle im Farbmanagement,
	/// die die Familie anzeigt (Panel-Chips, Ergebnis-Zeilen).</summary>
	public static string FamilyName(ColorFamily f) => f switch {
		ColorFamily.Gray => "Gray",
		ColorFamily.RGB => "RGB",
		ColorFamily.CMYK => "CMYK",
		ColorFamily.Lab => "Lab",
		ColorFamily.Spot => "Spot",
		_ => "Other",
	};

	public override string ToString() => Display;

	/// <summary>
	/// Equality and hashing use Key only, so "DeviceRGB" and "DeviceBGR" are equal, and ICC spaces
	/// with the same family and description are equal whatever their Raw text.
	/// </summary>
	public bool Equals(ColorSpaceDescriptor other) => other is not null && other.Key == Key;
	public override bool Equals(object obj) => Equals(obj as ColorSpaceDescriptor);
	public override int GetHashCode() => Key.GetHashCode();

	/// <summary>
	/// Never evicted: one entry per distinct trimmed name for the life of the process.
	/// </summary>
	static readonly ConcurrentDictionary<string, ColorSpaceDescriptor> s_cache = new();

	/// <summary>Parst einen PDF-Farbraumnamen. Ergebnisse werden pro Name gecacht.</summary>
	public static ColorSpaceDescriptor Parse(string name) {
		// Null, empty and blank names all share the "None" entry, which parses as Other because it
		// has no parentheses.
		name = (name ?? "").Trim();
		if (name.Length == 0)
			name = "None";
		// Under contention GetOrAdd may run ParseCore more than once for a name, but only one
		// result is stored. ParseCore's nested Parse calls use other keys.
		return s_cache.GetOrAdd(name, ParseCore);
	}

	static ColorSpaceDescriptor ParseCore(string name) {
		switch (name) {
			case "DeviceGray":
				return new ColorSpaceDescriptor { Raw = name, Kind = ColorSpaceKind.DeviceGray };
			// DeviceBGR folds into DeviceRGB, so its Key and Display are those of RGB.
			case "DeviceRGB" or "DeviceBGR":
				return new ColorSpaceDescriptor { Raw = name, Kind = ColorSpaceKind.DeviceRGB };
			case "DeviceCMYK":
				return new ColorSpaceDescriptor { Raw = name, Kind = ColorSpaceKind.DeviceCMYK };
			case "Lab" or "DeviceLab":
				return new ColorSpaceDescriptor { Raw = name, Kind = ColorSpaceKind.Lab };
		}

		int paren = name.IndexOf('(');
		// A name with no '(', with '(' in first place (empty operator), or without a closing ')'
		// at the end stays Other.
		if (paren <= 0 || !name.EndsWith(')'))
			return new ColorSpaceDescriptor { Raw = name, Kind = ColorSpaceKind.Other };

		string op = name[..paren];
		// Strips the operator and the outer parentheses, then splits the rest only at commas
		// outside nested parentheses.
		List<string> args = SplitTopLevel(name[(paren + 1)..^1]);

		switch (op) {
			// An unknown component name still yields Kind Other with a description; its Key is
			// then Raw. The description is rejoined with commas, so "ICCBased(RGB,sRGB, v4)" keeps
			// "sRGB, v4".
			case "ICCBased" when args.Count >= 1:
				return new ColorSpaceDescriptor {
					Raw = name,
					Kind = args[0].Trim() switch {
						"Gray" => ColorSpaceKind.IccGray,
						"RGB" or "BGR" => ColorSpaceKind.IccRGB,
						"CMYK" => ColorSpaceKind.IccCMYK,
						"Lab" => ColorSpaceKind.IccLab,
						_ => ColorSpaceKind.Other,
					},
					IccDescription = args.Count >= 2 ? string.Join(",", args.Skip(1)) : "",
				};
			// args[0] is the base space; everything after it is one colorant name, with its commas
			// put back.
			case "Separation" when args.Count >= 2:
				string colorants = string.Join(",", args.Skip(1));
				return new ColorSpaceDescriptor {
					Raw = name, Kind = ColorSpaceKind.Separation, Colorants = new[] { colorants },
					Base = Parse(args[0]),
				};
			// Form is DeviceN(count,base,names...). The count must be a positive integer. Fewer
			// names than the count are kept as given.
			case "DeviceN" when args.Count >= 3 && int.TryParse(args[0], out int cc) && cc > 0:
				// More names than components means a colorant name itself contained commas;
				// the surplus is merged back into the first name with commas, untrimmed.
				List<string> names = args.Skip(2).ToList();
				if (names.Count > cc) {
					// Example: count 2 and names [A, B, C] give fold 1, so the result is ["A,B",
					// "C"].
					int fold = names.Count - cc;
					names = new List<string> { string.Join(",", names.Take(fold + 1)) }
						.Concat(names.Skip(fold + 1)).ToList();
				}
				return new ColorSpaceDescriptor {
					Raw = name,
					Kind = ColorSpaceKind.DeviceN,
					Colorants = names,
					Base = Parse(args[1]),
				};
			// The first argument is dropped. The rest, with commas restored, is parsed as the base
			// space.
			case "Indexed" when args.Count >= 2:
				return new ColorSpaceDescriptor {
					Raw = name, Kind = ColorSpaceKind.Indexed,
					Base = Parse(string.Join(",", args.Skip(1))),
				};
		}

		return new ColorSpaceDescriptor { Raw = name, Kind = ColorSpaceKind.Other };
	}

	// Argumente an Top-Level-Kommas trennen (Klammer-Verschachtelung beruecksichtigen, z. B. /Indexed [/ICCBased ...]).
	internal static List<string> SplitTopLevel(string s) {
		var parts = new List<string>();
		int depth = 0, start = 0;
		// A stray ')' clamps depth at 0, so later commas still split. Parts are not trimmed, and
		// empty input yields one empty part.
		for (int i = 0; i < s.Length; i++) {
			char c = s[i];
			if (c == '(') depth++;
			else if (c == ')') depth = Math.Max(0, depth - 1);
			else if (c == ',' && depth == 0) {
				parts.Add(s[start..i]);
				start = i + 1;
			}
		}
		parts.Add(s[start..]);
		return parts;
	}
}
