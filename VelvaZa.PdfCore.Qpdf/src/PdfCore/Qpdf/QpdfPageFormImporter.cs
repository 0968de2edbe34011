/*
 * Turns a page's content into a new Form XObject stream in the same document. Prepare rejects
 * unusable boxes, non-finite matrices, a negative budget and unsafe content streams, optionally
 * checks resource sizes, builds the program bytes by one of three paths, then fills the new
 * stream's dictionary with type, resources, group, bounding box and matrix. The result carries the
 * handle, a SHA-256 of the program, its length, whether the source encoding was kept, and the
 * default colour spaces the resources declare.
 */
using System.Security.Cryptography;
using VelvaZa.PdfCore.Pages;
using VelvaZa.DieCut.Pdf;

namespace VelvaZa.PdfCore.Qpdf;

internal sealed record QpdfPreparedPageForm(
    uint Handle, string ProgramSha256, int ProgramBytes,
    bool EncodedContentPreserved, bool HasFilter,
    IReadOnlyList<string> DefaultColourSpaces);

internal static class QpdfPageFormImporter
{
    internal static QpdfPreparedPageForm Prepare(QpdfDoc d, uint page,
        PdfPageRectangle box, PdfMatrix? matrix,
        bool preserveSingleEncoded, bool compressDecoded,
        long remainingProgramBytes, CancellationToken ct,
        int? maximumRawResourceBytes = null,
        ISet<(int Number, int Generation)>? checkedObjects = null,
        bool omitAbsentResources = false)
    {
        ct.ThrowIfCancellationRequested();
        if (!box.IsUsable)
            throw new InvalidDataException("Imported Form requires a usable bounding box");
        if (matrix is { } m && new[] { m.A,m.B,m.C,m.D,m.E,m.F }
            .Any(v => !double.IsFinite(v)))
            throw new InvalidDataException("Imported Form requires a finite matrix");
        if (remainingProgramBytes < 0)
            throw new InvalidDataException("Imported page program budget exceeded");
        uint contents = d.Get(page, "/Contents");
        // Contents may be an array of at most 4096 streams, one stream, or absent, giving no
        // streams.
        uint[] streams = d.IsArray(contents)
            ? (d.Count(contents) <= 4096 ? d.Items(contents).ToArray()
                : throw new InvalidDataException(
                    "Page content stream count exceeds 4096"))
            : contents == 0 ? [] : [contents];
        foreach (uint item in streams)
        {
            ct.ThrowIfCancellationRequested();
            if (!d.IsStream(item))
                throw new InvalidDataException("Page Contents must contain streams");
            uint dictionary = d.StreamDict(item);
            uint length = d.Get(dictionary, "/Length");
            // Each stream must not be an external /F reference and needs an integer /Length from 0
            // to 33,554,432 (32 MiB).
            if (d.Get(dictionary, "/F") != 0 || !d.IsInteger(length) ||
                d.Int(length) < 0 || d.Int(length) > 33_554_432)
                throw new InvalidDataException(
                    "External or oversized page content stream");
        }
        uint resources = d.Inherited(page, "/Resources");
        uint group = d.Get(page, "/Group");
        if (resources != 0 && !d.IsDict(resources))
            throw new InvalidDataException("Page Resources must be a dictionary");
        if (group != 0 && !d.IsDict(group))
            throw new InvalidDataException("Page Group must be a dictionary");
        if (maximumRawResourceBytes is { } rawLimit)
        {
            d.CheckWriteStreamBudget(rawLimit, ct,
                resources, checkedObjects);
            if (group != 0)
                d.CheckWriteStreamBudget(rawLimit, ct, group, checkedObjects);
        }
        // The limit is the smaller of 32 MiB and the remaining budget: 10,000,000 remaining gives
        // 10,000,000, while 50,000,000 gives 33,554,432.
        int programLimit = (int)Math.Min(33_554_432, remainingProgramBytes);
        bool preserved = preserveSingleEncoded && streams.Length == 1;
        // With preserveSingleEncoded and exactly one stream, that stream's data is reused; without
        // the flag PageContent supplies the program; with it but zero or several streams, Join
        // concatenates them.
        byte[] program = preserved
            ? d.StreamData(streams[0], 0, false, programLimit)
            : !preserveSingleEncoded ? d.PageContent(page, programLimit)
            : Join(d, streams, programLimit, ct);
        ct.ThrowIfCancellationRequested();
        // Preserved bytes are never recompressed, because the source's /Filter and /DecodeParms
        // are copied below to describe them.
        uint form = preserved || !compressDecoded
            ? d.NewStream(program) : d.NewCompressedStream(program);
        uint dictionaryCopy = d.StreamDict(form);
        if (preserved)
        {
            uint source = d.StreamDict(streams[0]);
            foreach (string key in new[] { "/Filter", "/DecodeParms" })
            {
                uint value = d.Get(source, key);
                if (value != 0) d.Set(dictionaryCopy, key, value);
            }
        }
        d.Set(dictionaryCopy, "/Type", d.NewName("/XObject"));
        d.Set(dictionaryCopy, "/Subtype", d.NewName("/Form"));
        // Absent resources become an empty dictionary unless omitAbsentResources is set; present
        // ones are shallow-copied.
        if (resources != 0 || !omitAbsentResources)
            d.Set(dictionaryCopy, "/Resources", resources == 0
                ? d.NewDict() : d.ShallowCopyDict(resources));
        if (group != 0) d.Set(dictionaryCopy, "/Group", d.ShallowCopyDict(group));
        d.Set(dictionaryCopy, "/BBox", d.NumberArray(
            new[] { box.Left, box.Bottom, box.Right, box.Top }));
        if (matrix is { } mat)
            d.Set(dictionaryCopy, "/Matrix", d.NumberArray(
                new[] { mat.A, mat.B, mat.C, mat.D, mat.E, mat.F }));
        uint colourSpaces = resources == 0 ? 0
            : d.Get(resources, "/ColorSpace");
        string[] defaults = d.IsDict(colourSpaces)
            ? new[] { "/DefaultGray", "/DefaultRGB", "/DefaultCMYK" }
                .Where(key => d.Get(colourSpaces, key) != 0).ToArray()
            : [];
        return new(form, Convert.ToHexString(SHA256.HashData(program)),
            program.Length, preserved,
            preserved && d.Get(dictionaryCopy, "/Filter") != 0,
            Array.AsReadOnly(defaults));
    }

    private static byte[] Join(QpdfDoc d, uint[] streams, int maximum, CancellationToken ct)
    {
        using var joined = new MemoryStream();
        foreach (uint item in streams)
        {
            ct.ThrowIfCancellationRequested();
            byte[] data = d.StreamData(item, 2, true, maximum);
            // A newline follows each chunk so the last token of one stream cannot run into the
            // first of the next, and it counts against the budget: with maximum 100, a 60-byte
            // stream makes 61, and a further 39-byte one would need 101 and throws.
            if (joined.Length + data.Length + 1 > maximum)
                throw new InvalidDataException("Joined page content exceeds the program budget");
            joined.Write(data);
            joined.WriteByte((byte)'\n');
        }
        return joined.ToArray();
    }
}
