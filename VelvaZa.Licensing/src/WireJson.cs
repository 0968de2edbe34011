/*
 * Strict reading and canonical writing rules for the licensing wire format. Readers check shape as
 * they go and throw LicensingProtocolException on the first mismatch: wire-invalid for shape,
 * json-invalid for syntax, base64url-invalid for bad encoding. Object and Emit work as a pair:
 * Object builds an ordinal-sorted map and Emit writes it without white space, so equal values give
 * equal bytes.
 */
using System.Buffers.Text;
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;

namespace VelvaZa.Licensing;

/// <summary>A refusal of the licensing wire protocol, named by a stable code.</summary>
internal sealed class LicensingProtocolException(string code) : Exception(code)
{
    /// <summary>
    /// The code is also the exception message.
    /// </summary>
    public string Code { get; } = code;
    /// <summary>The token was signed under another issuer's key id.</summary>
    public bool ForeignIssuer { get; init; }
}

/// <summary>Strict JSON, base64url and digest helpers of the licensing wire format.</summary>
internal static class WireJson
{
    internal static void Require(bool condition)
    {
        // All shape checks in this class report the same single code.
        if (!condition) throw new LicensingProtocolException("wire-invalid");
    }

    internal static JsonElement Parse(byte[] bytes)
    {
        try
        {
            // MaxDepth 16 caps nesting; deeper input fails as json-invalid.
            using var document = JsonDocument.Parse(bytes, new JsonDocumentOptions { MaxDepth = 16 });
            // The clone keeps the element usable after the document is disposed.
            return document.RootElement.Clone();
        }
        catch (JsonException) { throw new LicensingProtocolException("json-invalid"); }
    }

    /// <summary>The element is an object whose property names are exactly the space-separated set, once each.</summary>
    internal static void Fields(JsonElement element, string names)
    {
        Require(element.ValueKind == JsonValueKind.Object);
        // Repeated names in the list collapse, so "a a" expects only a.
        var expected = names.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToHashSet(StringComparer.Ordinal);
        var seen = new HashSet<string>(StringComparer.Ordinal);
        foreach (var property in element.EnumerateObject())
            Require(expected.Contains(property.Name) && seen.Add(property.Name));
        // After the loop, any expected name that never appeared makes the counts differ.
        Require(seen.Count == expected.Count);
    }

    static JsonElement Property(JsonElement element, string name)
    {
        // A non-object or a missing property fails as wire-invalid.
        Require(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out var value));
        return element.GetProperty(name);
    }

    internal static string String(JsonElement element, string name)
    {
        var value = Property(element, name);
        // No coercion: a number or a null where a string is required fails.
        Require(value.ValueKind == JsonValueKind.String);
        return value.GetString()!;
    }

    /// <summary>
    /// An explicit null gives null, a missing property still fails, and any other non-string fails.
    /// </summary>
    internal static string? NullableString(JsonElement element, string name) =>
        Property(element, name).ValueKind == JsonValueKind.Null ? null : String(element, name);

    /// <summary>A whole number within [min, max].</summary>
    internal static long Number(JsonElement element, string name, long min = 0, long max = long.MaxValue)
    {
        var value = Property(element, name);
        // A fraction, a value beyond Int64, or a value outside the range fails; for example, -1
        // fails under the default min of 0.
        Require(value.ValueKind == JsonValueKind.Number && value.TryGetInt64(out var number) && number >= min && number <= max);
        return value.GetInt64();
    }

    /// <summary>Unpadded base64url; with exactLength, the decoded size must match.</summary>
    internal static byte[] Decode(string text, int exactLength = -1)
    {
        byte[] bytes;
        try { bytes = Base64Url.DecodeFromChars(text); }
        catch (FormatException) { throw new LicensingProtocolException("base64url-invalid"); }
        // Only the canonical spelling is accepted, so one value has one encoding.
        Require(Encode(bytes) == text && (exactLength < 0 || bytes.Length == exactLength));
        return bytes;
    }

    internal static string Encode(byte[] bytes) => Base64Url.EncodeToString(bytes);

    /// <summary>Lower-case hex SHA-256; also the key id of a public key.</summary>
    internal static string Digest(byte[] bytes) => Convert.ToHexStringLower(SHA256.HashData(bytes));

    /// <summary>
    /// Exactly 64 characters of lower-case hex; upper case fails.
    /// </summary>
    internal static bool IsHash(string text) => text.Length == 64 && text.All(c => c is >= '0' and <= '9' or >= 'a' and <= 'f');

    internal static bool IsKeyId(string text) => IsHash(text);

    /// <summary>
    /// Format "D" means 36 characters with hyphens and no braces, and upper-case letters fail.
    /// </summary>
    internal static bool IsUuid(string text) =>
        Guid.TryParseExact(text, "D", out _) && text == text.ToLowerInvariant();

    internal static SortedDictionary<string, object?> Object(params (string Name, object? Value)[] fields)
    {
        // The ordinal comparer orders keys by UTF-16 code unit, and Add throws on a repeated name.
        var result = new SortedDictionary<string, object?>(StringComparer.Ordinal);
        foreach (var (name, value) in fields) result.Add(name, value);
        return result;
    }

    /// <summary>Canonical JSON: keys in ordinal order, no white space.</summary>
    internal static byte[] Emit(SortedDictionary<string, object?> value)
    {
        using var stream = new MemoryStream();
        // The inner using disposes and flushes the writer before the stream is read.
        using (var writer = new Utf8JsonWriter(stream)) Write(writer, value);
        return stream.ToArray();
    }

    static void Write(Utf8JsonWriter writer, object? value)
    {
        switch (value)
        {
            case null: writer.WriteNullValue(); break;
            // Strings are matched before IEnumerable, which they also implement, so a string is
            // never written as an array.
            case string s: writer.WriteStringValue(s); break;
            case bool b: writer.WriteBooleanValue(b); break;
            // Other numeric types, including byte, double and decimal, fall through to the default
            // case and throw.
            case int or long: writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); break;
            // A sorted map is also enumerable, so it must be matched before the IEnumerable case.
            case SortedDictionary<string, object?> map:
                writer.WriteStartObject();
                foreach (var (name, item) in map) { writer.WritePropertyName(name); Write(writer, item); }
                writer.WriteEndObject();
                break;
            // The items are written one by one, so a byte array fails, because byte is not an
            // accepted number type.
            case System.Collections.IEnumerable items:
                writer.WriteStartArray();
                foreach (var item in items) Write(writer, item);
                writer.WriteEndArray();
                break;
            default: throw new LicensingProtocolException("wire-value-unsupported");
        }
    }
}
