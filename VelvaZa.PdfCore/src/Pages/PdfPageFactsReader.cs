/*
 * Collects one page's box, rotation and unit facts from an object reader. It walks the page and
 * its /Parent chain for the inheritable /MediaBox, /CropBox and /Rotate, and reads the other boxes
 * and /UserUnit from the page alone. Each value becomes a fact recording where it came from, its
 * raw value and its effective value. Problems are added to the returned issue list instead of
 * being thrown. The local functions share the issue list, and Geometry reads the rotation and unit
 * facts, so those must be built before it runs.
 */
using System.Linq;

namespace VelvaZa.PdfCore.Pages;

/// <summary>Pure page fact extraction from an object reader.</summary>
public static class PdfPageFactsReader
{
    public static PdfPageFacts Read(IPdfObjectReader reader, uint page, int pageIndex,
        string? documentSha256 = null, CancellationToken ct = default, int maximumParentDepth = 64)
    {
        if (pageIndex < 0) throw new ArgumentOutOfRangeException(nameof(pageIndex));
        if (maximumParentDepth is < 1 or > 256) throw new ArgumentOutOfRangeException(nameof(maximumParentDepth));
        // Either letter case is accepted, since char.IsAsciiHexDigit matches both.
        if (documentSha256 is not null && (documentSha256.Length != 64 || !documentSha256.All(char.IsAsciiHexDigit)))
            throw new ArgumentException("Revision hash must be SHA-256 or null for provisional inspection");
        ct.ThrowIfCancellationRequested();

        var issues = new List<PdfPageFactIssue>();
        PdfObjectId pageId = reader.Identity(page);
        var inherited = new Dictionary<string, Entry>(StringComparer.Ordinal);
        // Only these three are inherited through parents; all other keys are read from the page
        // dictionary itself.
        string[] attributes = ["/MediaBox", "/CropBox", "/Rotate"];
        var seen = new HashSet<PdfObjectId>();
        var fallback = new HashSet<uint>();
        uint cursor = page;
        int depth = 0;
        bool failed = false;
        // The walk ends when the chain reaches handle 0 (no parent) or when all three keys have
        // been found.
        while (cursor != 0 && inherited.Count < attributes.Length)
        {
            ct.ThrowIfCancellationRequested();
            // With the default limit of 64, depths 0 through 64 are examined. A repeated object
            // identity, or a repeated raw handle when Identity yields null, marks a cycle.
            if (depth > maximumParentDepth || !reader.IsDictionary(cursor) || reader.IsStream(cursor) ||
                (reader.Identity(cursor) is { } identity ? !seen.Add(identity) : !fallback.Add(cursor)))
            {
                issues.Add(new PdfPageFactIssue("page-parent", "Unresolved, cyclic or excessively deep page parent chain", null, null));
                failed = true;
                break;
            }
            foreach (string key in attributes)
            {
                // The first hit is kept, so the nearest ancestor's value wins over one further up
                // the chain.
                if (!inherited.ContainsKey(key))
                {
                    uint value = reader.Get(cursor, key);
                    if (value != 0) inherited[key] = new Entry(value, cursor, depth);
                }
            }
            if (inherited.Count == attributes.Length) break;
            cursor = reader.Get(cursor, "/Parent");
            depth++;
        }

        // After a failed walk, an absent value is marked unresolved and reported as Unavailable.
        // After a normal walk it stays resolved and is reported as Missing or Default.
        PdfPageBoxFact media = Box("/MediaBox", inherited.GetValueOrDefault("/MediaBox") ?? new Entry(0, 0, 0, !failed));
        // A missing CropBox defaults to the MediaBox, and both CropBox and MediaBox are clipped to
        // the media rectangle.
        PdfPageBoxFact crop = Box("/CropBox", inherited.GetValueOrDefault("/CropBox") ?? new Entry(0, 0, 0, !failed), fallback: media, media: media.EffectiveRectangle);
        // Bleed, trim and art boxes default to the crop box but are still clipped to the media
        // rectangle.
        PdfPageBoxFact bleed = Box("/BleedBox", Direct("/BleedBox"), crop, media.EffectiveRectangle);
        PdfPageBoxFact trim = Box("/TrimBox", Direct("/TrimBox"), crop, media.EffectiveRectangle);
        PdfPageBoxFact art = Box("/ArtBox", Direct("/ArtBox"), crop, media.EffectiveRectangle);
        // Rotate defaults to 0. NormalizeRotation returning null marks the value invalid.
        var rotation = Number("/Rotate", inherited.GetValueOrDefault("/Rotate") ?? new Entry(0, 0, 0, !failed), 0,
            value => PdfPageCoordinateTransform.NormalizeRotation(value) is { } normalized ? normalized : null);
        var unit = Number("/UserUnit", Direct("/UserUnit"), 1,
            value => double.IsFinite(value) && value > 0 ? value : null);
        var logical = Geometry(media.EffectiveRectangle);
        // Reusing the logical transform when the crop equals the media avoids building it twice
        // and avoids logging a duplicate coordinate issue.
        var visible = crop.EffectiveRectangle == media.EffectiveRectangle ? logical : Geometry(crop.EffectiveRectangle);
        return new PdfPageFacts("velvaza.page-facts", 1, documentSha256, pageIndex, pageId,
            media, crop, bleed, trim, art, rotation, unit, logical, visible, Array.AsReadOnly(issues.ToArray()));

        PdfPageAttributeSource Source(Entry e, string key) => new(documentSha256, pageIndex, pageId,
            reader.Identity(e.Owner), key, e.Depth, reader.Identity(e.Value));
        // Depth 0 with the page as owner makes OriginOf report Direct.
        Entry Direct(string key) => new(reader.Get(page, key), page, 0);
        static PdfPageValueOrigin OriginOf(Entry e) => !e.Resolved ? PdfPageValueOrigin.Unavailable :
            e.Value == 0 ? PdfPageValueOrigin.Missing : e.Depth == 0 ? PdfPageValueOrigin.Direct : PdfPageValueOrigin.Inherited;
        PdfPageBoxFact Box(string key, Entry e, PdfPageBoxFact? fallback = null, PdfPageRectangle? media = null)
        {
            if (e.Value == 0)
            {
                if (key == "/MediaBox") issues.Add(new PdfPageFactIssue("page-media", "Required MediaBox is missing or unresolved", key, null));
                // MediaBox has no fallback, so it ends with origin Missing and no rectangle. Other
                // boxes copy their fallback's effective rectangle only when it exists.
                bool fallback_default = e.Resolved && fallback?.EffectiveRectangle is not null;
                return new PdfPageBoxFact(key[1..], !e.Resolved ? PdfPageValueOrigin.Unavailable : fallback is null ? PdfPageValueOrigin.Missing : PdfPageValueOrigin.Default,
                    false, fallback_default, null, null, null, null, fallback_default ? fallback!.EffectiveRectangle : null, fallback?.Name, false, false);
            }
            var source = Source(e, key);
            int? count = null; double?[]? six = null; PdfPageRectangle? raw = null;
            if (reader.IsArray(e.Value))
            {
                var fast = reader as IPdfArrayAccess;
                var items = fast is null ? reader.Items(e.Value) : null;
                // Only the first four items are read, but the full count is kept. A five-item
                // array therefore still fails the count == 4 check.
                count = fast?.ArrayCount(e.Value) ?? items!.Count;
                six = new double?[Math.Min(4, Math.Max(0, count.Value))];
                for (int i = 0; i < six.Length; i++)
                {
                    var n = reader.Number(fast is null ? items![i] : fast.ArrayItem(e.Value, i));
                    six[i] = n is { } value && double.IsFinite(value) ? value : null;
                }
                if (count == 4 && six.All(v => v.HasValue))
                {
                    // Corners are put in order, so [612 792 0 0] becomes (0, 0, 612, 792), and
                    // reordered is set below.
                    var candidate = new PdfPageRectangle(Math.Min(six[0]!.Value, six[2]!.Value), Math.Min(six[1]!.Value, six[3]!.Value),
                        Math.Max(six[0]!.Value, six[2]!.Value), Math.Max(six[1]!.Value, six[3]!.Value));
                    if (candidate.IsUsable) raw = candidate;
                }
            }
            if (raw is null) issues.Add(new PdfPageFactIssue("page-box", "Box requires exactly four finite coordinates and nonzero finite area", key, source));
            // MediaBox is used as written. Other boxes are intersected with the media rectangle,
            // so a missing media rectangle leaves them without an effective value.
            var effective = key == "/MediaBox" ? raw : raw is { } r && media is { } m ? r.Intersect(m) : null;
            if (raw is not null && effective is null) issues.Add(new PdfPageFactIssue("page-box-effective", "No usable MediaBox intersection for this box", key, source));
            // six is non-null whenever raw is, because raw can only be set inside the array
            // branch.
            bool reordered = raw is not null && (six![0] > six[2] || six[1] > six[3]);
            return new PdfPageBoxFact(key[1..], OriginOf(e), true, raw is not null, source, count, six is null ? null : Array.AsReadOnly(six), raw, effective,
                null, reordered, raw is not null && raw != effective);
        }
        PdfPageNumberFact Number(string key, Entry e, double fallback, Func<double, double?> normalize)
        {
            double? raw = e.Value == 0 ? null : reader.Number(e.Value);
            // An absent but resolved value takes the default, an absent unresolved value stays
            // null, and a present value must pass normalize.
            double? effective = e.Value == 0 ? e.Resolved ? fallback : null : raw is { } n ? normalize(n) : null;
            var source = e.Value == 0 ? null : Source(e, key);
            if (effective is null) issues.Add(new PdfPageFactIssue("page-number", $"Missing/unresolved or invalid {key}", key, source));
            // The raw value is kept only when finite, while origin is Default for an absent value
            // after a normal walk.
            return new PdfPageNumberFact(key[1..], e.Value == 0 && e.Resolved ? PdfPageValueOrigin.Default : OriginOf(e), e.Value != 0, effective is not null, source, raw is { } value && double.IsFinite(value) ? value : null, effective);
        }
        PdfPageCoordinateTransform? Geometry(PdfPageRectangle? box)
        {
            // A transform needs a box, a valid rotation and a valid unit. Any invalid input yields
            // null without adding a further issue here.
            if (box is null || rotation.EffectiveValue is null || unit.EffectiveValue is null) return null;
            var candidate = PdfPageCoordinateTransform.Create(box.Value, unit.EffectiveValue.Value, rotation.EffectiveValue.Value);
            if (candidate is null) issues.Add(new PdfPageFactIssue("page-coordinates", "Physical coordinates exceed finite invertible range", null, null));
            return candidate;
        }
    }
    /// <summary>
    /// Value 0 means the key was absent. Owner is the dictionary holding the value, Depth counts
    /// parent steps from the page, and Resolved is false only for defaults made after a failed
    /// parent walk.
    /// </summary>
    private sealed record Entry(uint Value, uint Owner, int Depth, bool Resolved = true);
}
