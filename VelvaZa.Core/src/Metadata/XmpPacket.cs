using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace VelvaZa.Core.Metadata
{
    /// <summary>
    /// Minimal XMP reader (XMP Part 1 §7.3): pulls the Dublin Core / XMP / PDF
    /// properties out of a document's metadata packet.
    /// </summary>
    /// <remarks>
    /// The packet is one <c>xpacket</c>-wrapped rdf:RDF document. It is parsed as
    /// XML with DTDs prohibited and <c>XmlResolver = null</c>, so no entity
    /// expansion or external resolution happens; a packet that will not parse as
    /// one document falls back to the <c>x:xmpmeta</c> or <c>rdf:RDF</c> boundaries.
    /// Property values are then read from every rdf:Description.
    /// </remarks>
    public sealed class XmpPacket
    {
        // ── well-known namespaces ──

        public const string NsPdf = "http://ns.adobe.com/pdf/1.3/";
        public const string NsXmp = "http://ns.adobe.com/xap/1.0/";
        public const string NsDc = "http://purl.org/dc/elements/1.1/";
        public const string NsPdfX = "http://ns.adobe.com/pdfx/1.3/";
        public const string NsPdfXId = "http://www.npes.org/pdfx/ns/id/";
        public const string NsPdfAId = "http://www.aiim.org/pdfa/ns/id/";
        public const string NsRdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        public string? Producer { get; init; }          // pdf:Producer
        public string? CreatorTool { get; init; }       // xmp:CreatorTool — the authoring app
        public string? Title { get; init; }             // dc:title (x-default alt entry / sequence)
        public string? CreateDate { get; init; }        // xmp:CreateDate
        public string? ModifyDate { get; init; }        // xmp:ModifyDate
        public string? Trapped { get; init; }           // pdf:Trapped
        /// <summary>pdfxid:GTS_PDFXVersion — the literal standard name, e.g. "PDF/X-4".</summary>
        public string? PdfXVersion { get; init; }
        public string? PdfXConformance { get; init; }   // pdfx:GTS_PDFXConformance (older pack)
        public string? PdfAPart { get; init; }          // pdfaid:part
        public string? PdfAConformance { get; init; }   // pdfaid:conformance
        /// <summary>
        /// <c>PDF/A-</c> + part + lower-cased conformance — e.g. "PDF/A-2b";
        /// null when no part is given.
        /// </summary>
        public string? PdfA => PdfAPart is { Length: > 0 } p
            ? "PDF/A-" + p + PdfAConformance?.ToLowerInvariant()
            : null;


        /// <summary>Parse raw metadata-stream bytes.</summary>
        public static XmpPacket Parse(ReadOnlySpan<byte> bytes) => Parse(DecodeText(bytes));

        public static XmpPacket Parse(string text)
        {
            // Descendants collects every rdf:Description in document order, nested ones included,
            // so FirstValue can take a value from any of them.
            var descriptions = Load(text).Descendants(XName.Get("Description", NsRdf)).ToList();
            // PdfXVersion prefers the pdfxid namespace and only falls back to the older pdfx
            // namespace when pdfxid yields nothing.
            return new XmpPacket
            {
                Producer = FirstValue(NsPdf, "Producer"),
                CreatorTool = FirstValue(NsXmp, "CreatorTool"),
                Title = FirstValue(NsDc, "title"),
                CreateDate = FirstValue(NsXmp, "CreateDate"),
                ModifyDate = FirstValue(NsXmp, "ModifyDate"),
                Trapped = FirstValue(NsPdf, "Trapped"),
                PdfXVersion = FirstValue(NsPdfXId, "GTS_PDFXVersion") ?? FirstValue(NsPdfX, "GTS_PDFXVersion"),
                PdfXConformance = FirstValue(NsPdfX, "GTS_PDFXConformance"),
                PdfAPart = FirstValue(NsPdfAId, "part"),
                PdfAConformance = FirstValue(NsPdfAId, "conformance"),
            };

            // The first non-empty value wins, scanning every rdf:Description and,
            // within each, preferring the attribute form over the element form.
            string? FirstValue(string ns, string local)
            {
                var name = XName.Get(local, ns);
                foreach (var d in descriptions)
                {
                    // A whitespace-only attribute is skipped, so the element form and later
                    // Descriptions still get a chance.
                    if (d.Attribute(name) is { Value: { } a } && a.Trim().Length > 0)
                        return a.Trim();
                    if (d.Element(name) is { } el && ValueOf(el) is { } v)
                        return v;
                }
                return null;
            }
        }

        /// <summary>
        /// An XMP property's value: the text inside its rdf:Alt / rdf:Seq / rdf:Bag,
        /// Alt items reduced to x-default (or the first item), Seq / Bag items joined
        /// with "; ". A plain text element yields its text; anything else yields null.
        /// </summary>
        private static string? ValueOf(XElement el)
        {
            // Only the first rdf:Alt, rdf:Seq or rdf:Bag child is read; any later container is
            // ignored.
            var container = el.Elements().FirstOrDefault(e =>
                e.Name.NamespaceName == NsRdf &&
                (e.Name.LocalName is "Alt" or "Seq" or "Bag"));
            if (container != null)
            {
                var items = container.Elements(XName.Get("li", NsRdf)).ToList();
                if (items.Count == 0)
                    return null;
                // Only one Alt item is read: the x-default item, or else the first li. If that
                // item is blank the result is null, even when other items have text.
                if (container.Name.LocalName == "Alt")
                    return NullIfEmpty((items.FirstOrDefault(i => (string?)i.Attribute(XNamespace.Xml + "lang") == "x-default")
                                        ?? items[0]).Value);
                // Seq and Bag items are trimmed and blank ones dropped, so "A", " ", "B " gives
                // "A; B". All blank gives null.
                return NullIfEmpty(string.Join("; ", items.Select(i => i.Value.Trim()).Where(v => v.Length > 0)));
            }
            // An element with any child elements but no rdf container yields null rather than its
            // nested text.
            return el.HasElements ? null : NullIfEmpty(el.Value);
        }

        /// <summary>
        /// Whitespace-only or null input gives null; anything else comes back trimmed.
        /// </summary>
        private static string? NullIfEmpty(string? s) => string.IsNullOrWhiteSpace(s) ? null : s.Trim();

        /// <summary>
        /// Parse the packet as one XML document. When that fails, the text is cut
        /// to the first <c>x:xmpmeta</c> … last <c>/x:xmpmeta</c> span, or else the
        /// <c>rdf:RDF</c> span (adding the rdf namespace declaration if missing),
        /// and the cut is parsed instead.
        /// </summary>
        private static XDocument Load(string text)
        {
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null, // no external entity / DTD resolution
                IgnoreComments = true,
                CheckCharacters = false, // tolerate the odd raw control byte
            };
            try
            {
                using var r = XmlReader.Create(new StringReader(text), settings);
                return XDocument.Load(r);
            }
            catch (XmlException)
            {
                // x:xmpmeta is tried before rdf:RDF. The first pair found is the only one parsed.
                // If that slice also fails to parse, its XmlException escapes and the rdf:RDF span
                // is not tried.
                foreach (var (open, close) in new[] { ("<x:xmpmeta", "</x:xmpmeta>"), ("<rdf:RDF", "</rdf:RDF>") })
                {
                    int a = text.IndexOf(open, System.StringComparison.Ordinal);
                    // First opening tag to last closing tag, so nested or repeated packets end up
                    // inside one span. A close tag before the open tag, or a missing one, skips
                    // this pair.
                    int b = text.LastIndexOf(close, System.StringComparison.Ordinal);
                    if (a < 0 || b < a) continue;
                    var slice = text[a..(b + close.Length)];
                    // A slice cut out of x:xmpmeta loses the rdf prefix declared there, and an
                    // unbound prefix fails to parse. Every "<rdf:RDF" in the slice gets the
                    // declaration.
                    if (open == "<rdf:RDF" && !slice.Contains("xmlns:rdf", System.StringComparison.Ordinal))
                        slice = slice.Replace("<rdf:RDF", "<rdf:RDF xmlns:rdf=\"" + NsRdf + "\"");
                    using var r = XmlReader.Create(new StringReader(slice), settings);
                    return XDocument.Load(r);
                }
                // Reached only when neither span is found; the original XmlException is rethrown.
                throw;
            }
        }

        /// <summary>BOM / UTF-16 NUL-pair detection first; else UTF-8 (XMP's mandated encoding).</summary>
        private static string DecodeText(ReadOnlySpan<byte> b)
        {
            // A byte-order mark is dropped, not decoded, so the text starts at the first real
            // character.
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
                return System.Text.Encoding.UTF8.GetString(b.Slice(3));
            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
                return System.Text.Encoding.BigEndianUnicode.GetString(b.Slice(2));
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
                return System.Text.Encoding.Unicode.GetString(b.Slice(2));
            // Without a BOM, UTF-16 is recognised only when the packet starts with '<': a NUL then
            // '<' means big-endian, '<' then NUL means little-endian.
            if (b.Length >= 2 && b[0] == 0x00 && b[1] == '<')
                return System.Text.Encoding.BigEndianUnicode.GetString(b);
            if (b.Length >= 2 && b[0] == '<' && b[1] == 0x00)
                return System.Text.Encoding.Unicode.GetString(b);
            return System.Text.Encoding.UTF8.GetString(b);
        }
    }
}
