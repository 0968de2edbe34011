using System.Collections.Frozen;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;

namespace VelvaZa.Localization;

/// <summary>
/// Operator texts read from the .resw tables embedded in this assembly,
/// grouped per culture, with ru-RU as the fallback culture.
/// </summary>
public static class TextStore
{
    /// <summary>The default culture.</summary>
    public const string DefaultCulture = "ru-RU";

    // The invariant culture with Russian decimal and group separators,
    // used when the ru-RU culture is not available.
    public static CultureInfo RussianSeparators()
    {
        // InvariantCulture is read-only, so the separators are set on a writable clone.
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        // A no-break space keeps grouped digits together on one line.
        culture.NumberFormat.NumberGroupSeparator = "\u00A0";
        // Made read-only so code reading Culture cannot change these shared separators.
        return CultureInfo.ReadOnly(culture);
    }

    /// <summary>
    /// The ru-RU culture, or the invariant culture with Russian separators
    /// when ru-RU is not available.
    /// </summary>
    public static CultureInfo CreateDefault()
    {
        // Throws CultureNotFoundException when the runtime has no ru-RU data, for example in
        // invariant globalization mode.
        try { return CultureInfo.GetCultureInfo(DefaultCulture); }
        catch (CultureNotFoundException) { return RussianSeparators(); }
    }

    /// <summary>
    /// Lazy runs Load only once, even under concurrent first access. An exception from Load is
    /// cached and rethrown on every later access.
    /// </summary>
    private static readonly Lazy<FrozenDictionary<string, FrozenDictionary<string, string>>> Tables = new(Load);

    /// <summary>
    /// The active culture for translated texts; setting null restores the
    /// default.
    /// </summary>
    public static CultureInfo Culture
    {
        get => _culture;
        // The field is volatile, so a culture set on one thread is seen by readers on other
        // threads.
        set => _culture = value ?? CreateDefault();
    }
    private static volatile CultureInfo _culture = CreateDefault();

    /// <summary>The cultures the tables hold.</summary>
    public static IReadOnlyCollection<string> Cultures => Tables.Value.Keys;

    /// <summary>
    /// One culture's table as flat key->text pairs — empty for an unknown
    /// culture.
    /// </summary>
    public static IReadOnlyDictionary<string, string> Table(string culture)
        => Tables.Value.TryGetValue(culture, out var table)
            ? table
            : FrozenDictionary<string, string>.Empty;

    /// <summary>
    /// The operator text for a flat key: the current culture's entry, else
    /// ru-RU's, else a <see cref="KeyNotFoundException"/> naming the key.
    /// </summary>
    public static string Get(string key)
    {
        var tables = Tables.Value;
        // Tables are matched by culture Name, ignoring case. A neutral "ru" culture finds no table
        // and falls through to ru-RU.
        if (tables.TryGetValue(_culture.Name, out var table) && table.TryGetValue(key, out var value))
            return value;
        if (tables.TryGetValue(DefaultCulture, out var fallback) && fallback.TryGetValue(key, out value))
            return value;
        throw new KeyNotFoundException("Operator text key not found: " + key);
    }

    /// <summary>
    /// Like <see cref="Get"/>, but reports a missing key as false with an
    /// empty value instead of throwing.
    /// </summary>
    public static bool TryGet(string key, out string value)
    {
        try
        {
            value = Get(key);
            return true;
        }
        catch (KeyNotFoundException)
        {
            value = "";
            return false;
        }
    }

    /// <summary>
    /// A formatted operator text with placeholders {0}, {1}..., formatted
    /// with the active <see cref="Culture"/>.
    /// </summary>
    public static string Format(string key, params object?[] args)
        => string.Format(_culture, Get(key), args);

    // Reads every embedded Strings/<folder>/<name>.resw resource once and
    // freezes the resulting tables.
    private static FrozenDictionary<string, FrozenDictionary<string, string>> Load()
    {
        var assembly = typeof(TextStore).Assembly;
        var tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        foreach (var name in assembly.GetManifestResourceNames())
        {
            var parts = name.Replace('\\', '/').Split('/');
            if (parts.Length != 3 || parts[0] != "Strings" ||
                !parts[2].EndsWith(".resw", StringComparison.OrdinalIgnoreCase)) continue;
            var culture = Path.GetFileNameWithoutExtension(parts[2]);
            if (!tables.TryGetValue(parts[1], out var flat))
                tables[parts[1]] = flat = new Dictionary<string, string>(StringComparer.Ordinal);
            using var stream = assembly.GetManifestResourceStream(name)!;
            // PreserveWhitespace keeps the line structure of multi-line texts.
            foreach (var element in XDocument.Load(stream, LoadOptions.PreserveWhitespace)
                .Root!.Elements("data"))
            {
                // Example: Strings/ru-RU/License.resw with data name Denied.Missing gives key
                // License.Denied.Missing in table ru-RU. A repeated key keeps the last value read,
                // and a missing value element gives "".
                flat[culture + "." + (string)element.Attribute("name")!] =
                    (string)element.Element("value")! ?? "";
            }
        }
        return tables.ToFrozenDictionary(pair => pair.Key,
            pair => pair.Value.ToFrozenDictionary(StringComparer.Ordinal), StringComparer.OrdinalIgnoreCase);
    }
}
