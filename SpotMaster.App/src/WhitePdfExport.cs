/*
 * Adds one named spot-colour separation (white by default) to a single page of a CMYK PDF, drawn
 * from a computed mask, and writes the result to a new PDF only after checking it. Save checks the
 * inputs and the PDF revision, builds vector content from the mask bands, and asks qpdf for a JSON
 * dump of the source. It then builds two JSON patches from that dump, a real one and a proof one,
 * and applies both through qpdf jobs into temporary files beside the destination. The output is
 * confirmed twice: by querying its spot paths and page boxes, and by comparing MuPDF raster plates
 * of the source, output and proof. Only then is it moved over the destination.
 */
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Clipper2Lib;
using VelvaZa.Color;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Qpdf;
using VelvaZa.PdfCore.Queries;

namespace SpotMaster.App;

/// <summary>
/// Stateless helpers. Every temporary artifact lives in Save's local paths and is deleted in its
/// finally block.
/// </summary>
internal static class WhitePdfExport
{
    /// <summary>
    /// Reserved ink name, together with Special. IsWhiteInk treats both as white, and MakePatch
    /// refuses any PDF that already uses either one as a name.
    /// </summary>
    internal const string White = "White";
    internal const string Special = "Special";

    /// <summary>
    /// Prefix of the form XObject resource name that Save adds to the page. IsExportedSpot detects
    /// earlier exports by this prefix, and MakePatch appends a counter to it when the name is
    /// already taken.
    /// </summary>
    private const string ExportForm = "SpotMasterWhite";
    /// <summary>
    /// Custom key written into the added form dictionary. Any stream dictionary carrying it marks
    /// the PDF as already exported, and MakePatch then refuses it.
    /// </summary>
    private const string ExportMarker = "/SpotMasterSeparation";
    /// <summary>
    /// Upper bound on ink name length, enforced by IsValidInkName.
    /// </summary>
    internal const int InkNameLimit = 63;

    internal static bool IsWhiteInk(string name) =>
        name.Equals(White, StringComparison.OrdinalIgnoreCase) || name.Equals(Special, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Trims the name and gives the two reserved names their canonical casing, so " white " becomes
    /// "White". Any other name keeps its own casing after trimming, e.g. " Gold" becomes "Gold".
    /// </summary>
    internal static string NormalizeInkName(string name) => name.Trim() switch
    {
        var value when value.Equals(White, StringComparison.OrdinalIgnoreCase) => White,
        var value when value.Equals(Special, StringComparison.OrdinalIgnoreCase) => Special,
        var value => value,
    };

    // Имя пластины PostScript: только печатные ASCII и не служебные компоненты CMYK.
    internal static bool IsValidInkName(string name) =>
        name.Length is > 0 and <= InkNameLimit &&
        name.All(static c => c is >= ' ' and <= '~') &&
        name.Trim().Length == name.Length &&
        !new[] { "All", "None", "Cyan", "Magenta", "Yellow", "Black" }.Contains(name, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// True when some instance of this ink on the page is reached through a resource whose name,
    /// without its leading slash, starts with the export prefix, so both "/SpotMasterWhite" and
    /// "/SpotMasterWhite2" match.
    /// </summary>
    internal static bool IsExportedSpot(
        QpdfVectorDocument document, int pageIndex, string ink, CancellationToken ct) =>
        document.QuerySpotPaths(
                pageIndex,
                new SpotPathQuery(ink, false, false, 0, 1, 1),
                ct)
            .Instances.Any(static spot => spot.Source.Invocations.Any(
                static call => call.ResourceName.TrimStart('/').StartsWith(ExportForm, StringComparison.Ordinal)));

    internal static void Save(
        PdfSourceSession source,
        PageData page,
        PageMask mask,
        string path,
        CancellationToken ct,
        string ink = White,
        int? previewRgb = null,
        bool replaceExisting = false)
    {
        // Normalising comes before validation, so surrounding spaces do not fail the check that
        // the name equals its trimmed form.
        ink = NormalizeInkName(ink);
        if (!IsValidInkName(ink)) throw new InvalidDataException("Проверьте имя печатной сепарации.");
        // The preview colour must fit in 24 bits as 0xRRGGBB.
        if (previewRgb is < 0 or > 0xFFFFFF) throw new ArgumentOutOfRangeException(nameof(previewRgb));
        // A full path lets the comparisons below match the source paths even when the caller
        // passed a relative name.
        path = Path.GetFullPath(path);
        if (!Path.GetExtension(path).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Укажите имя нового файла с расширением .pdf.");
        if (path.Equals(source.OriginalPath, StringComparison.OrdinalIgnoreCase) || path.Equals(source.InputPath, StringComparison.OrdinalIgnoreCase))
            throw new IOException("Выберите другое имя для экспорта. Исходный PDF открыт в редакторе.");
        var destination = new FileInfo(path);
        if (destination.Exists && !replaceExisting) throw new IOException("Этот файл уже существует. Выберите новое имя.");
        // When an existing file is to be replaced, its hash is kept. It rejects a destination that
        // is the source by content, and it is checked again just before the move to catch changes
        // made during the export.
        byte[]? expectedHash = null;
        if (destination.Exists)
        {
            using var stream = File.OpenRead(path);
            expectedHash = System.Security.Cryptography.SHA256.HashData(stream);
            if (Convert.ToHexString(expectedHash).Equals(source.Revision.Sha256, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Выберите другое имя для экспорта. Выбранный файл совпадает с исходным PDF.");
        }

        using QpdfVectorDocument vectors = QpdfVectorDocument.Open(source.InputPath, ct, null, true);
        // The mask was computed for a specific revision, so the opened file must hash the same as
        // both the page data and the session revision.
        if (!vectors.DocumentSha256.Equals(page.Sha256, StringComparison.OrdinalIgnoreCase) ||
            !vectors.DocumentSha256.Equals(source.Revision.Sha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Маска относится к другой версии PDF.");
        // Crop coordinates are required because every mask point is mapped through them into
        // default user space, and they fix the form's bounding box.
        var facts = vectors.QueryPageFacts(page.PageIndex, cancellationToken: ct);
        if (!facts.IsComplete || facts.PageObject is not { } pageObject || facts.CropCoordinates is not { } coords)
            throw new InvalidDataException("Не удалось подтвердить геометрию страницы.");

        var print = mask.ForPrint();
        // When the print mask has a material, its ClearCmyk coverage becomes an area where CMYK is
        // removed. Otherwise the empty path set disables clearing everywhere downstream.
        var clear = print.Material is { } material
            ? MaskGeometry.Coverage(material.ClearCmyk)
            : new Paths64();
        var bands = MaskGeometry.Build(page, print, strict: true, ct);
        // A negative edge offset shrinks the mask, so an empty result gets a message pointing at
        // the shrink setting.
        if (bands.Count == 0) throw new InvalidDataException(mask.Edge.OffsetMm < 0 ? "После поджатия маска пуста. Проверьте сдвиг края." : "Маска текущей страницы пуста.");
        // Tints are kept in band order so the spot instances in the output can be matched to them
        // one by one.
        var (content, tints) = BuildContour(bands, clear, coords, ct);
        // Temporary files go in the destination's directory with a unique hidden name.
        // ChangeExtension swaps ".pdf", giving names like ".spot-<guid>.inspect.json".
        var work = Path.Combine(Path.GetDirectoryName(path)!, $".spot-{Guid.NewGuid():N}.pdf");
        var inspect = Path.ChangeExtension(work, ".inspect.json");
        var patchFile = Path.ChangeExtension(work, ".patch.json");
        var proofPdf = Path.ChangeExtension(work, ".proof.pdf");
        var proofPatchFile = Path.ChangeExtension(work, ".proof.json");
        try
        {
            // qpdf JSON version 2 dump with only the qpdf and encrypt keys and no stream data,
            // which keeps the dump small. It is read below to build the patches.
            RunJob(new { inputFile = source.InputPath, outputFile = inspect, jsonOutput = "2", jsonKey = new[] { "qpdf", "encrypt" }, jsonStreamData = "none", suppressRecovery = "" });
            ct.ThrowIfCancellationRequested();
            using (var json = new FileStream(inspect, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The 64 MiB size cap is checked before parsing.
                if (json.Length > 64L * 1024 * 1024) throw new InvalidDataException("Структура PDF превышает лимит пробного экспорта.");
                JsonNode qpdf = JsonNode.Parse(json) ?? throw new InvalidDataException("Не удалось прочитать структуру PDF.");
                // A missing encrypt block is rejected the same way as an encrypted file. Only an
                // explicit false passes.
                if (qpdf["encrypt"] is not { } encryption ||
                    encryption["encrypted"]?.GetValue<bool>() != false)
                    throw new InvalidDataException("Пробный экспорт недоступен для защищённого PDF.");
                CheckOutputIntent(qpdf);
                // Page issue codes outside this list mean the page geometry is not confirmed, so
                // export stops.
                if (page.Issues.Any(static code => code is
                    not ("text" or "non-path-xobject" or "shading" or "rendering-state" or "extgstate-partial" or "marked-content" or "form-group")))
                    throw new InvalidDataException("Анализ содержимого неполный. Для экспорта выберите страницу с подтверждённой геометрией.");
                // Indirect reference in qpdf JSON form, "number generation R". The object keys in
                // the dump are this string prefixed with "obj:".
                string pageRef = $"{pageObject.Number} {pageObject.Generation} R";
                File.WriteAllText(patchFile, MakePatch(qpdf, pageRef, coords, content, ink, previewRgb, clear.Count > 0));
                // The proof variant paints the clear area in process black and drops the original
                // page content. Its black plate therefore marks exactly the cleared pixels, and
                // its spot plate holds only the new separation.
                string proofContent = BuildContour(bands, clear, coords, ct, proof: true).Content;
                File.WriteAllText(proofPatchFile, MakePatch(qpdf, pageRef, coords, proofContent, ink, previewRgb, clear.Count > 0, proof: true));
            }
            // Both patches are applied to the untouched source, not one after the other.
            // Unreferenced resources are kept so the rest of the file stays as it was.
            RunJob(new { inputFile = source.InputPath, outputFile = proofPdf, updateFromJson = proofPatchFile, removeUnreferencedResources = "no", suppressRecovery = "" });
            ct.ThrowIfCancellationRequested();
            RunJob(new { inputFile = source.InputPath, outputFile = work, updateFromJson = patchFile, removeUnreferencedResources = "no", suppressRecovery = "" });
            using (var final = QpdfVectorDocument.Open(work, ct, null, true))
            {
                var spots = final.QuerySpotPaths(page.PageIndex, new(ink, false, false, 0, 1000, 1), ct);
                var finalFacts = final.QueryPageFacts(page.PageIndex, cancellationToken: ct);
                // The page count and every page box must survive the patch. Each spot instance, in
                // drawing order, must use fill overprint with mode 1 and a single component equal
                // to its band tint within 1e-8.
                if (final.PageCount != vectors.PageCount || finalFacts.CropCoordinates != coords ||
                    finalFacts.MediaBox.EffectiveRectangle != facts.MediaBox.EffectiveRectangle ||
                    finalFacts.TrimBox.EffectiveRectangle != facts.TrimBox.EffectiveRectangle ||
                    finalFacts.BleedBox.EffectiveRectangle != facts.BleedBox.EffectiveRectangle ||
                    finalFacts.ArtBox.EffectiveRectangle != facts.ArtBox.EffectiveRectangle ||
                    spots.Instances.Count != tints.Count ||
                    spots.Instances.Where((spot, index) => !(spot.FillOverprint && spot.OverprintMode == 1 &&
                        spot.FillPaint?.Components is { Count: 1 } c) || Math.Abs(c[0] - tints[index]) > 0.00000001).Any())
                    throw new InvalidDataException("Проверка пластин и геометрии выходного PDF не прошла.");
            }
            // The async raster check is awaited synchronously because Save itself is synchronous.
            VerifyPlatesAsync(source.InputPath, work, proofPdf, page, ink, clear.Count > 0, ct).GetAwaiter().GetResult();
            ct.ThrowIfCancellationRequested();
            if (expectedHash is not null)
            {
                using var current = File.OpenRead(path);
                if (!System.Security.Cryptography.SHA256.HashData(current).SequenceEqual(expectedHash))
                    throw new IOException("Выбранный файл изменился во время экспорта. Выберите его заново.");
            }
            // Overwrite is allowed only when an existing destination was hashed and confirmed
            // unchanged above.
            File.Move(work, path, expectedHash is not null);
        }
        finally
        {
            // File.Delete does not throw for a missing file, so cleanup works after a successful
            // move or after an early failure.
            File.Delete(work);
            File.Delete(inspect);
            File.Delete(patchFile);
            File.Delete(proofPdf);
            File.Delete(proofPatchFile);
        }
    }

    /// <summary>
    /// Emits a PDF content stream: an optional clear block first, then one overprinted fill per
    /// band with its tint. The clear block comes first so the spot bands are painted over the
    /// cleared area rather than under it.
    /// </summary>
    private static (string Content, List<double> Tints) BuildContour(
        List<MaskBand> bands, Paths64 clear, PdfPageCoordinateTransform coords, CancellationToken ct, bool proof = false)
    {
        var content = new StringBuilder();
        var tints = new List<double>(bands.Count);
        if (clear.Count > 0)
        {
            // The knockout state turns overprint off, so the real export paints zero CMYK and
            // clears the area. The proof paints full black so that area shows on the proof's black
            // plate.
            content.Append(proof ? "q\n/Knockout gs\n0 0 0 1 k\n" : "q\n/Knockout gs\n0 0 0 0 k\n");
            AppendArea(clear);
            content.Append("Q\n");
        }
        // "/Overprint" and "/Ink" name the ExtGState and Separation colour space that MakePatch
        // places in the form's resources.
        content.Append("q\n/Overprint gs\n/Ink cs\n");
        for (int i = 0; i < bands.Count; i++)
        {
            ct.ThrowIfCancellationRequested();
            var band = bands[i];
            tints.Add(band.Tint);
            // Invariant culture with up to ten decimals keeps a decimal point in the operands
            // whatever the current locale.
            content.Append(CultureInfo.InvariantCulture, $"{band.Tint:0.##########} scn\n");
            AppendArea(band.Rings);
        }
        content.Append("Q\n");
        return (content.ToString(), tints);
        // Writes each ring as a closed subpath and fills all rings of the area with one even-odd
        // fill, so nested rings become holes.
        void AppendArea(Paths64 rings)
        {
            foreach (var ring in rings)
            {
                ct.ThrowIfCancellationRequested();
                for (int i = 0; i < ring.Count; i++)
                {
                    // Ring points are integers scaled by 10000. Dividing gives display points,
                    // e.g. 1234567 becomes 123.4567, before DisplayPtToDefault maps them to PDF
                    // default space.
                    var point = coords.DisplayPtToDefault.Apply(new(ring[i].X / 10000.0, ring[i].Y / 10000.0));
                    content.Append(CultureInfo.InvariantCulture, $"{point.X:0.##########} {point.Y:0.##########} ");
                    content.Append(i == 0 ? "m\n" : "l\n");
                }
                content.Append("h\n");
            }
            content.Append("f*\n");
        }
    }

    /// <summary>
    /// Builds a qpdf JSON v2 update holding the modified page object and three new objects: the
    /// form XObject with the separation content, a stream that opens a save, and a stream that
    /// restores it and draws the form.
    /// </summary>
    private static string MakePatch(
        JsonNode document, string pageRef, PdfPageCoordinateTransform coords, string content, string ink, int? previewRgb, bool clearCmyk, bool proof = false)
    {
        var qpdf = document["qpdf"]![0]!.AsObject();
        var objects = document["qpdf"]![1]!.AsObject();
        // Reserved names anywhere in the object values block the export, whatever role they play
        // there.
        if (ContainsName(objects, "/" + White) || ContainsName(objects, "/" + Special))
            throw new InvalidDataException("PDF уже содержит White или Special. Пробный экспорт оставляет существующую пластину без изменений.");
        if (objects.Any(entry => entry.Value?["stream"]?["dict"]?[ExportMarker] is not null))
            throw new InvalidDataException("PDF уже содержит сепарацию SpotMaster. Для нового экспорта откройте исходный PDF.");
        // Follows one level of indirection: a string ending in " R" is looked up as "obj:<ref>"
        // and its value returned. Any other node is returned as is.
        JsonNode Resolve(JsonNode? node)
        {
            return (node as JsonValue)?.TryGetValue<string>(out string? reference) == true &&
                reference.EndsWith(" R", StringComparison.Ordinal)
                ? objects["obj:" + reference]?["value"]!
                : node!;
        }
        // Builds an indirect reference with generation 0, e.g. 121 gives "121 0 R".
        string Ref(int dy) => dy.ToString(CultureInfo.InvariantCulture) + " 0 R";
        JsonObject Stream(JsonObject dictionary, string text) => new()
        {
            ["stream"] = new JsonObject
            {
                ["dict"] = dictionary,
                ["data"] = Convert.ToBase64String(Encoding.ASCII.GetBytes(text)),
            },
        };
        // Looks only inside Separation and DeviceN colour space arrays, so a duplicate colorant is
        // caught even under another resource name.
        if (ContainsColorant(objects, "/" + ink))
            throw new InvalidDataException("Сепарация «" + ink + "» уже есть в PDF. Выберите другое имя.");
        // Knocking out CMYK is allowed only when the file has no other spot or DeviceN channels
        // anywhere.
        if (clearCmyk && (ContainsName(objects, "/Separation") || ContainsName(objects, "/DeviceN")))
            throw new InvalidDataException("Снятие CMYK доступно для PDF без плашечных каналов.");
        // Signed or timestamped files are refused.
        if (ContainsName(objects, "/Sig") || ContainsName(objects, "/DocTimeStamp"))
            throw new InvalidDataException("Пробный экспорт недоступен для подписанного PDF.");

        JsonObject page = (JsonObject)Resolve(JsonValue.Create(pageRef)).DeepClone();
        JsonNode? parent = page;
        JsonObject? resources = null;
        // Resources may be inherited from ancestor page-tree nodes. The walk stops at the first
        // node that has them, or after 64 levels, and a copy is placed on the page itself.
        for (int depth = 0; depth < 64 && parent is not null; depth++)
        {
            if (Resolve(parent["/Resources"]) is JsonObject resolvedResources)
            {
                resources = (JsonObject)resolvedResources.DeepClone();
                break;
            }
            parent = Resolve(parent["/Parent"]);
        }
        resources ??= new JsonObject();
        JsonObject xobjects = Resolve(resources["/XObject"])?.DeepClone().AsObject() ?? new JsonObject();
        string exportFormName = "/" + ExportForm;
        // Picks a free resource name: the bare prefix first, then the prefix followed by 1, 2 and
        // so on.
        int exportIndex = 1;
        while (xobjects.ContainsKey(exportFormName)) exportFormName = "/" + ExportForm + exportIndex++.ToString(CultureInfo.InvariantCulture);
        // New objects take the next free numbers. With maxobjectid 120, the form is 121, the
        // opening stream 122 and the closing stream 123.
        int maximum = qpdf["maxobjectid"]!.GetValue<int>();
        string form = Ref(maximum + 1), contentRef = Ref(maximum + 2), saveRef = Ref(maximum + 3);
        xobjects[exportFormName] = form;
        resources["/XObject"] = xobjects;
        page["/Resources"] = resources;
        JsonNode? contents = page["/Contents"];
        // The original content is placed between "q" and "Q", so any state it leaves is restored
        // before the form is drawn on top. The proof keeps only the wrapper and the form.
        JsonArray newContents = new(JsonValue.Create(contentRef));
        if (!proof)
        {
            // Contents may be a single stream reference or an array (possibly indirect). Each
            // array entry is copied in order.
            JsonArray? oldContents = Resolve(contents) as JsonArray;
            if (oldContents is not null)
                foreach (var old in oldContents) newContents.Add(old?.DeepClone());
            else if (contents is not null) newContents.Add(contents.DeepClone());
        }
        newContents.Add(JsonValue.Create(saveRef));
        page["/Contents"] = newContents;

        var origin = coords.Origin;
        // The bounding box is the crop origin rectangle that the mask points were mapped into.
        var form2 = new JsonObject
        {
            ["/Type"] = "/XObject",
            ["/Subtype"] = "/Form",
            [ExportMarker] = "/" + ink,
            ["/BBox"] = new JsonArray((JsonNode)origin.Left, origin.Bottom, origin.Right, origin.Top),
            ["/Resources"] = new JsonObject
            {
                ["/ColorSpace"] = new JsonObject
                {
                    ["/Ink"] = new JsonArray("/Separation", "/" + ink, "/DeviceCMYK",
                        new JsonObject
                        {
                            ["/FunctionType"] = 2,
                            ["/Domain"] = new JsonArray(0, 1),
                            ["/C0"] = new JsonArray(0, 0, 0, 0),
                            ["/C1"] = PreviewColor(previewRgb),
                            ["/N"] = 1,
                        }),
                },
                ["/ExtGState"] = new JsonObject
                {
                    // Nonstroking overprint with mode 1 keeps CMYK ink unchanged. No stroking operator, so OP follows op.
                    ["/Overprint"] = new JsonObject { ["/Type"] = "/ExtGState", ["/OP"] = true, ["/op"] = true, ["/OPM"] = 1 },
                },
            },
        };
        // Added only when clearing, because only the clear block refers to "/Knockout".
        if (clearCmyk)
            form2["/Resources"]!["/ExtGState"]!["/Knockout"] = new JsonObject { ["/Type"] = "/ExtGState", ["/OP"] = false, ["/op"] = false, ["/OPM"] = 0 };
        // Copies the dump's page-handling flags so qpdf reads the update in the same form it wrote
        // the dump.
        var header = new JsonObject
        {
            ["jsonversion"] = 2,
            ["calledgetallpages"] = qpdf["calledgetallpages"]?.DeepClone(),
            ["pushedinheritedpageresources"] = qpdf["pushedinheritedpageresources"]?.DeepClone(),
        };
        var patch = new JsonObject
        {
            ["qpdf"] = new JsonArray(
                header,
                new JsonObject
                {
                    ["obj:" + pageRef] = new JsonObject { ["value"] = page },
                    ["obj:" + form] = Stream(form2, content),
                    ["obj:" + contentRef] = Stream([], "q\n"),
                    ["obj:" + saveRef] = Stream([], "\nQ\nq\n" + exportFormName + " Do\nQ\n"),
                }),
        };
        return patch.ToJsonString();
    }

    /// <summary>
    /// Converts RGB to CMYK with K equal to 1 minus the largest channel. For 0xFF8000: red 1, green
    /// 0.502, blue 0, so C 0, M 0.498, Y 1, K 0. Pure black gives K 1, and null gives no process
    /// ink.
    /// </summary>
    private static JsonArray PreviewColor(int? rgb)
    {
        if (rgb is null) return new JsonArray(0, 0, 0, 0);
        double red = ((rgb.Value >> 16) & 255) / 255.0, green = ((rgb.Value >> 8) & 255) / 255.0, blue = (rgb.Value & 255) / 255.0;
        double high = Math.Max(red, Math.Max(green, blue));
        return high == 0 ? new JsonArray(0, 0, 0, 1) : new JsonArray(
            1 - red / high, 1 - green / high, 1 - blue / high, 1 - high);
    }

    /// <summary>
    /// Walks the whole tree and matches, case-insensitively, any Separation array naming the
    /// colorant or any DeviceN array listing it.
    /// </summary>
    private static bool ContainsColorant(JsonNode? node, string name) => node switch
    {
        JsonArray array => HasColorant(array, name) || array.Any(child => ContainsColorant(child, name)),
        JsonObject obj => obj.Any(child => ContainsColorant(child.Value, name)),
        _ => false,
    };
    private static bool HasColorant(JsonArray array, string name)
    {
        if (array.Count < 2) return false;
        return Named(array[0], "/Separation") && Named(array[1], name) ||
            Named(array[0], "/DeviceN") && array[1] is JsonArray names && names.Any(colorant => Named(colorant, name));
    }
    private static bool Named(JsonNode? node, string name) =>
        node is JsonValue v && v.TryGetValue<string>(out string? text) && name.Equals(text, StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Like the local resolver in MakePatch, but it returns null instead of throwing when the
    /// reference is absent.
    /// </summary>
    private static JsonNode? Resolve(JsonNode? node, JsonObject objects) =>
        node is JsonValue { } v && v.TryGetValue<string>(out string? ref0) && ref0!.EndsWith(" R", StringComparison.Ordinal)
            ? objects["obj:" + ref0]?["value"]
            : node;
    /// <summary>
    /// Passes when the catalog has no output intents or an empty intent array. Otherwise, intents
    /// without a DestOutputProfile are skipped, and the first one that has a profile decides: it
    /// must be an indirect reference to a stream with /N 4. Anything else ends in the exception
    /// below.
    /// </summary>
    private static void CheckOutputIntent(JsonNode document)
    {
        var objects = document["qpdf"]![1]!.AsObject();
        if (Resolve(objects["trailer"]?["value"]?["/Root"], objects) is not JsonObject catalog)
            throw new InvalidDataException("Не удалось подтвердить профиль вывода PDF.");
        if (catalog["/OutputIntents"] is not { } intentsNode) return;
        if (Resolve(intentsNode, objects) is JsonArray intents)
        {
            if (intents.Count == 0) return;
            foreach (var intentNode in intents)
            {
                if (Resolve(intentNode, objects)?["/DestOutputProfile"] is not { } profileNode) continue;
                if ((profileNode as JsonValue)?.TryGetValue<string>(out string? reference) != true ||
                    objects["obj:" + reference]?["stream"]?["dict"]?["/N"] is not JsonValue components ||
                    !components.TryGetValue<int>(out int n) || n != 4)
                    break;
                return;
            }
        }
        throw new InvalidDataException("Профиль вывода PDF не подтверждён как CMYK. Выполните preflight в STUDIO и откройте полученный CMYK PDF.");
    }
    /// <summary>
    /// The output's spot plate must match the proof's byte for byte and must not be entirely zero.
    /// Each process plate must match the source, except where the proof's black plate shows the
    /// cleared area; there it must be zero.
    /// </summary>
    private static async Task VerifyPlatesAsync(
        string source, string output, string proof, PageData page, string ink, bool clearsCmyk, CancellationToken ct)
    {
        var before = await PagePreview.RenderExportPlatesAsync(source, page, ct).ConfigureAwait(false);
        var after = await PagePreview.RenderExportPlatesAsync(output, page, ct).ConfigureAwait(false);
        var proofPlates = await PagePreview.RenderExportPlatesAsync(proof, page, ct).ConfigureAwait(false);
        var white = after.SpotPlates.SingleOrDefault(p => p.Name == ink)?.Data;
        var proofWhite = proofPlates.SpotPlates.SingleOrDefault(p => p.Name == ink)?.Data;
        if (before.Width != after.Width || proofPlates.Width != after.Width || before.Height != after.Height || proofPlates.Height != after.Height ||
            white is null || proofWhite is null || !white.SequenceEqual(proofWhite) || !white.Any(static value => value != 0))
            throw new InvalidDataException("Сепарация " + ink + " в MuPDF отличается от рассчитанной маски или пуста.");
        var clearMask = clearsCmyk ? proofPlates.ProcessPlates.Single(p => p.Name == "Black").Data : null;
        foreach (string channel in SeparationRaster.ProcessNames)
        {
            var old = before.ProcessPlates.Single(p => p.Name == channel).Data;
            var next = after.ProcessPlates.Single(p => p.Name == channel).Data;
            for (int i = 0; i < next.Length; i++)
            {
                // The cancellation check runs once every 65536 pixels, keeping the per-pixel loop
                // cheap.
                if ((i & 0xffff) == 0) ct.ThrowIfCancellationRequested();
                byte expected = clearMask is not null && clearMask[i] != 0 ? (byte)0 : old[i];
                if (next[i] != expected)
                    throw new InvalidDataException("Проверка MuPDF обнаружила изменение пластины " + channel + ". PDF не выпущен. Проверьте макет в preflight STUDIO.");
            }
        }
    }
    /// <summary>
    /// Matches a string value anywhere in the tree, case-insensitively. Dictionary keys are not
    /// compared, only values.
    /// </summary>
    private static bool ContainsName(JsonNode? node, string name) => node switch
    {
        JsonArray array => array.Any(x => ContainsName(x, name)),
        JsonObject obj => obj.Any(x => ContainsName(x.Value, name)),
        JsonValue v when v.TryGetValue<string>(out string? s) => name.Equals(s, StringComparison.OrdinalIgnoreCase),
        _ => false,
    };

    /// <summary>
    /// Serialises the anonymous specification into qpdf job JSON, whose property names become job
    /// options. It runs the job through the native qpdfjob_run_from_json entry point and treats any
    /// nonzero status as failure.
    /// </summary>
    private static void RunJob<T>(T specification)
    {
        // The library is the one VelvaZa.PdfCore.Qpdf resolves; it is loaded and freed on every job.
        VelvaZa.DieCut.Pdf.DieCutQpdfLibrary.TryGetVersion();
        string module = VelvaZa.DieCut.Pdf.DieCutQpdfLibrary.LoadedFrom ?? throw new DllNotFoundException("qpdf");
        // The module path comes from the die-cut qpdf wrapper. This extra load keeps the module
        // loaded for the duration of the call, and the finally block releases it.
        nint handle = NativeLibrary.Load(module);
        try
        {
            var run = Marshal.GetDelegateForFunctionPointer<QpdfJob>(NativeLibrary.GetExport(handle, "qpdfjob_run_from_json"));
            int status = run(JsonSerializer.Serialize(specification));
            if (status != 0) throw new InvalidDataException($"qpdf не подтвердил пробный экспорт PDF (код {status}).");
        }
        finally { NativeLibrary.Free(handle); }
    }
    /// <summary>
    /// Matches the native entry point: cdecl, taking the job JSON as a UTF-8 C string and returning
    /// an int status.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int QpdfJob([MarshalAs(UnmanagedType.LPUTF8Str)] string json);
}
