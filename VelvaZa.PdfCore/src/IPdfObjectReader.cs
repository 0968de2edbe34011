/*
 * Reads PDF objects addressed by uint handles: type tests, dictionary lookup by key, array items,
 * nullable scalar conversions and stream decoding.
 */
namespace VelvaZa.PdfCore;

public interface IPdfObjectReader
{
    bool IsDictionary(uint value);
    bool IsArray(uint value);
    bool IsStream(uint value);
    uint Get(uint dictionary, string key);
    IReadOnlyList<uint> Items(uint array);
    string? Name(uint value);
    double? Number(uint value);
    bool? Boolean(uint value);
    PdfObjectId? Identity(uint value);
    byte[] Decode(uint stream);
}
