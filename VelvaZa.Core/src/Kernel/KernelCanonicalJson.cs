using System.Linq;

namespace VelvaZa.Core.Kernel;

/// <summary>
/// The shared request-options JSON contract. Object keys sort and empty
/// values remain explicit, so the same logical request always produces the
/// same text and can be used as a cache key.
/// </summary>
public static class KernelCanonicalJson
{
    /// <summary>
    /// Canonically re-serializes one strict-JSON element, recursively sorting object
    /// keys (ordinal, input order preserved on duplicates) with array order preserved
    /// and every value type kept distinct.
    /// </summary>
    public static string Canonical(System.Text.Json.JsonElement element)
    {
        // The writer must be disposed, which flushes it, before stream.ToArray() runs. Otherwise
        // the buffered output would be missing from the returned text.
        using var stream = new System.IO.MemoryStream();
        using (var writer = new System.Text.Json.Utf8JsonWriter(stream))
        {
            Write(writer, element);
        }
        return System.Text.Encoding.UTF8.GetString(stream.ToArray());
    }

    /// <summary>
    /// Canonical empty-serializing request-options JSON, using the kernel
    /// worker's serializer settings.
    /// </summary>
    public static string Options(object query)
    {
        // The cache key depends on these serializer options. Changing them changes the text, and
        // so the key, for every request.
        var element = System.Text.Json.JsonSerializer.SerializeToElement(
            query, query.GetType(), VelvaZa.Core.Kernel.KernelWorkerClient.Json);
        return Canonical(element);
    }

    private static void Write(System.Text.Json.Utf8JsonWriter w, System.Text.Json.JsonElement e)
    {
        switch (e.ValueKind)
        {
            case System.Text.Json.JsonValueKind.Object:
                w.WriteStartObject();
                // Ordinal ordering is culture-independent, so keys sort the same way on every
                // machine. OrderBy is stable, so duplicate names keep their input order.
                foreach (var property in e.EnumerateObject()
                             .OrderBy(static p => p.Name, System.StringComparer.Ordinal))
                {
                    w.WritePropertyName(property.Name);
                    Write(w, property.Value);
                }

                w.WriteEndObject();
                break;
            case System.Text.Json.JsonValueKind.Array:
                w.WriteStartArray();
                // Array order is kept as it is. Reordering would merge requests that differ only
                // in element order.
                foreach (var item in e.EnumerateArray())
                {
                    Write(w, item);
                }

                w.WriteEndArray();
                break;
            default:
                // Scalars round-trip unchanged: raw number text included, so a large
                // integer keeps every digit.
                e.WriteTo(w);
                break;
        }
    }
}
