/*
 * Opens source PDFs, turns chosen pages into Form XObjects copied into one destination document,
 * and lets callers build new pages that place those forms. Save then writes to a temporary file,
 * reopens and checks it, re-checks every source, and only then publishes. Shared state links the
 * steps: `_sources` caches opened documents by full path, `_imports` caches form references per
 * path, page and mode, and `_forms` holds destination ids and import records at each reference's
 * DefinitionIndex. Imports and AddPage must come before Save; Save seals the composer, and so does
 * an import that fails after it has changed the destination. Catalog-level entries
 * (/OutputIntents, /OCProperties, /Extensions) may come from only one source path.
 */
using VelvaZa.DieCut.Pdf;
using VelvaZa.PdfCore.Composition;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;
using System.Security.Cryptography;
using System.Text;

namespace VelvaZa.PdfCore.Qpdf;

/// <summary>Build a PDF from native pages imported from any opened revision.</summary>
public sealed class QpdfComposer : IDisposable
{
    /// <summary>
    /// Caps each generated page program and every stream read back while checking the output.
    /// </summary>
    public const int MaximumStreamBytes = 32 * 1024 * 1024;
    private readonly QpdfDoc _destination;
    private readonly PdfCompositionLimits _limits;
    /// <summary>
    /// Stamped into every PdfFormReference so that Resolve can reject references made by another
    /// composer.
    /// </summary>
    private readonly Guid _id = Guid.NewGuid();
    /// <summary>
    /// Paths compare case-insensitively on Windows; the same comparer is reused when comparing the
    /// document-policy source path.
    /// </summary>
    private readonly Dictionary<string, QpdfVectorDocument> _sources = new(OperatingSystem.IsWindows() ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
    /// <summary>
    /// One set per opened source, passed to Prepare and to each CheckWriteStreamBudget call for
    /// that source, so it is shared across every import from that document.
    /// </summary>
    private readonly Dictionary<QpdfVectorDocument, HashSet<(int, int)>> _sourceBudgets = [];
    /// <summary>
    /// Indexed by PdfFormReference.DefinitionIndex; hasFilter decides how the form stream is read
    /// back when the output is checked.
    /// </summary>
    private readonly List<(PdfFormReference reference, uint destinationId, PdfCompositionImport record, bool hasFilter)> _forms = [];
    /// <summary>
    /// Repeating an import with the same path, page and mode returns the cached reference without
    /// copying anything again.
    /// </summary>
    private readonly Dictionary<(string Path, int Page, PdfPageImportMode Mode), PdfFormReference> _imports = [];
    private readonly List<QpdfCompositionPage> _pages = [];
    /// <summary>
    /// Only ever raised, by the MinimumVersion setter and by imports that need a newer version.
    /// </summary>
    private string _minimumVersion = "1.3";
    /// <summary>
    /// `_documentPolicySource` is the full path of the one source whose catalog-level entries were
    /// copied into the destination.
    /// </summary>
    private bool _sealed; private bool _disposed; private string? _documentPolicySource;
    private string? _adobeExtensionVersion; private int _adobeExtensionLevel;
    private string[]? _extensionKeys;
    /// <summary>
    /// Running totals checked against fixed 128 MiB budgets for imported programs and generated
    /// page text.
    /// </summary>
    private long _importedContentBytes, _generatedCharacters;
/// <summary>
/// Set once the current import has changed the destination; a failure after that point seals the
/// composer.
/// </summary>
private bool _importMutationStarted;
    /// <summary>
    /// Whether the limits are supplied or the default (built from 128 MiB), they are validated
    /// before the destination is created.
    /// </summary>
    public QpdfComposer(PdfCompositionLimits? limits = null)
    {
        (_limits = limits ?? new(128 * 1024 * 1024)).Validate();
        _destination = QpdfDoc.CreateEmpty("<new>", true, _limits.MaximumRawResourceStreamBytes);
    }
    internal QpdfDoc NativeDocument => _destination;
    /// <summary>
    /// The setter accepts only 1.3 to 2.0, refuses a value above a recorded Adobe extension base
    /// version, and never lowers the version: with 1.7 stored, setting "1.4" keeps 1.7.
    /// </summary>
    public string MinimumVersion { get => _minimumVersion;
        set { EnsureBuilding(); if (value is not ("1.3" or "1.4" or "1.5" or "1.6" or "1.7" or "2.0")) throw new ArgumentException("Supported minimum versions: 1.3–2.0");
            if (_adobeExtensionVersion is not null && Version.Parse(value) > Version.Parse(_adobeExtensionVersion))
                throw new InvalidDataException("Changing the base version of Adobe extensions requires an explicit remapping policy");
            _minimumVersion = Version.Parse(value) > Version.Parse(_minimumVersion) ? value : _minimumVersion; } }

    /// <summary>
    /// Every mutating entry point calls this first, so building stops after Dispose or Save.
    /// </summary>
    internal void EnsureBuilding() { ObjectDisposedException.ThrowIf(_disposed, this); if (_sealed) throw new InvalidOperationException("Composition already sealed"); }
    /// <summary>
    /// Uses the NormalizedCrop geometry basis.
    /// </summary>
    public PdfFormReference ImportPage(string inputPath, int pageIndex, string? expectedSha256 = null, CancellationToken ct = default, IProgress<PdfCompositionProgress>? progress = null)
        => ImportPage(inputPath, pageIndex, PdfPageImportMode.NormalizedCrop, expectedSha256, ct, progress);
    /// <summary>Import a page with an explicit crop or media geometry basis.</summary>
    public PdfFormReference ImportPage(string inputPath, int pageIndex, PdfPageImportMode mode,
        string? expectedSha256 = null, CancellationToken ct = default, IProgress<PdfCompositionProgress>? progress = null)
    {
        // An undefined mode is rejected before any state changes.
        if (!Enum.IsDefined(mode))
            throw new ArgumentOutOfRangeException(nameof(mode));
        // The flag is reset for each call, so a failure before any copy leaves the composer
        // usable, while a later failure seals it.
        _importMutationStarted = false;
        try { return ImportPageCore(inputPath, pageIndex, expectedSha256, ct, progress, mode); }
        catch { if (_importMutationStarted) _sealed = true; throw; }
    }
private PdfFormReference ImportPageCore(string inputPath, int pageIndex, string? expectedSha256,
        CancellationToken ct, IProgress<PdfCompositionProgress>? progress, PdfPageImportMode mode)
    {
        EnsureBuilding(); ct.ThrowIfCancellationRequested();
        progress?.Report(new(PdfCompositionStage.Importing));
        // Normalizing to a full path lets relative and absolute spellings share one cache entry.
        inputPath = Path.GetFullPath(inputPath);
        if (!_sources.TryGetValue(inputPath, out var document))
        {
            // At most 64 distinct source files are held open per composition.
            if (_sources.Count >= 64) throw new InvalidDataException("Open source budget exceeded (64)");
            document = QpdfVectorDocument.Open(inputPath, ct, new SourceProgress(progress, PdfCompositionStage.Fingerprinting));
            _sources.Add(inputPath, document);
        }
        // The caller's hash is compared, ignoring case, with the fingerprint taken when the source
        // was opened; this check also runs when the document comes from the cache.
        if (expectedSha256 is not null && !string.Equals(expectedSha256, document.DocumentSha256, StringComparison.OrdinalIgnoreCase))
            throw new PdfRevisionChangedException();
        // A cache hit returns before the form budget and before any mutation.
        if (_imports.TryGetValue((inputPath, pageIndex, mode), out var cached)) return cached;
        if (_forms.Count >= 10000) throw new InvalidDataException("Imported Form budget exceeded (10000)");
        var facts = document.QueryPageFacts(pageIndex, cancellationToken: ct);
        // NormalizedCrop uses crop coordinates; every other mode uses media coordinates.
        var boxes = mode == PdfPageImportMode.NormalizedCrop ? facts.CropCoordinates : facts.MediaCoordinates;
        if (!facts.IsComplete || boxes is null) throw new InvalidDataException("Import requires complete page geometry and an unrepaired source");
        var r = boxes.Origin;
        // RawMedia places no form matrix, and the record then stores Identity. Other modes append
        // a y-flip [1 0 0 -1 0 h], which maps y to h − y: with h = 792, y = 0 becomes 792.
        var matrix = mode == PdfPageImportMode.RawMedia
            ? (PdfMatrix?)null
            : boxes.DefaultToDisplayPt.Then(new(1, 0, 0, -1, 0, boxes.HeightPt));
        var native = document.NativeDocument;
        if (!_sourceBudgets.TryGetValue(document, out var budget)) _sourceBudgets.Add(document, budget = []);
        if (native.IsEncrypted)
            throw new InvalidDataException("Encrypted page import is outside this composition scope");
        // Direct Form XObjects do not inherit producer catalog versions. Use the copy's canonical
        // max(header, catalog Version).
        var targetVersion = native.PdfVersion; uint sv = native.Get(native.Root, "/Version");
        if (native.IsName(sv) && Version.TryParse(native.Name(sv).TrimStart('/'), out var sourceVersion) && sourceVersion > Version.Parse(targetVersion))
            targetVersion = sourceVersion.ToString();
        uint extensions = native.Get(native.Root, "/Extensions");
        int requiredExtensionLevel = 0; string? requiredExtensionVersion = null;
        // /Extensions must be a dictionary. An ADBE descriptor needs an integer level from 1 to
        // 100000 and a name base version, which must equal the target version while the composer's
        // minimum stays at or below it.
        if (extensions != 0)
        {
            if (!native.IsDict(extensions)) throw new InvalidDataException("Extensions must be a dictionary");
            uint adobe = native.Get(extensions, "/ADBE");
            if (adobe != 0)
            {
                uint level = native.Get(adobe, "/ExtensionLevel"), baseVersion = native.Get(adobe, "/BaseVersion");
                if (!native.IsDict(adobe) || !native.IsInteger(level) || native.Int(level) is <= 0 or > 100000 || !native.IsName(baseVersion))
                    throw new InvalidDataException("Invalid Adobe extension descriptor");
                // Drops the leading slash of the name.
                requiredExtensionVersion = native.Name(baseVersion)[1..];
                requiredExtensionLevel = (int)native.Int(level);
                if (requiredExtensionVersion != targetVersion || Version.Parse(_minimumVersion) > Version.Parse(targetVersion))
                    throw new InvalidDataException("Changing the base version of Adobe extensions requires an explicit remapping policy");
            }
        }
        var sourcePage = native.Page(pageIndex);
        // The byte allowance is 128 MiB minus what earlier imports used, so the total of all
        // imported programs stays within 128 MiB.
        var prepared = QpdfPageFormImporter.Prepare(native, sourcePage, r, matrix, true, true,
            128L * 1024 * 1024 - _importedContentBytes, ct, _limits.MaximumRawResourceStreamBytes, budget, false);
        var form = prepared.Handle;
        var warnings = new List<string>();
        // True when the source catalog carries any entry that would be copied at document level.
        bool documentCopied = new[] { "/OCProperties", "/OutputIntents", "/Extensions" }
            .Any(key => native.Get(native.Root, key) != 0);
        // Throws if another source already supplied document-level entries, or if this source has
        // them and an earlier import came from another path. For example, importing A without
        // these entries and then B with /OutputIntents fails.
        if ((_documentPolicySource is not null && !_sources.Comparer.Equals(_documentPolicySource, inputPath)) ||
            (documentCopied && _imports.Keys.Any(x => !_sources.Comparer.Equals(x.Path, inputPath))))
            throw new InvalidDataException("Combining sources with document colour/optional-content policy requires an explicit merge policy");
        // Each entry present is noted as a warning and checked against the stream budget. It is
        // copied only while no policy source is set, so later imports from the same file skip the
        // copy.
        foreach (var key in new[] { "/OutputIntents", "/OCProperties", "/Extensions" })
        {
            uint value = native.Get(native.Root, key);
            if (value == 0) continue;
            warnings.Add("document:" + key);
            native.CheckWriteStreamBudget(_limits.MaximumRawResourceStreamBytes, ct, value, budget);
            if (_documentPolicySource is null)
            {
                _importMutationStarted = true;
                // A direct value is made indirect before it is copied across documents.
                _destination.Set(_destination.Root, key, _destination.CopyForeign(native, native.IsIndirect(value) ? value : native.MakeIndirect(value)));
            }
        }
        if (documentCopied) _documentPolicySource = inputPath;
        native.CheckWriteStreamBudget(_limits.MaximumRawResourceStreamBytes, ct, form, budget);
        // The flag is set before the copy because the copy itself changes the destination.
        _importMutationStarted = true; uint imported = _destination.CopyForeign(native, form);
        var unpreserved = new List<string>();
        // Page and catalog entries that are present but not carried over are listed in the import
        // record.
        foreach (var key in new[] { "/Annots", "/StructParents", "/AA", "/Metadata" }) if (native.Get(sourcePage, key) != 0) unpreserved.Add("page:" + key);
        foreach (var key in new[] { "/AcroForm", "/Perms", "/StructTreeRoot", "/Metadata" }) if (native.Get(native.Root, key) != 0) unpreserved.Add("document:" + key);
        // Any backend warning fails the import; mutation has already started, so the catch in
        // ImportPage seals the composer.
        if (native.TakeWarnings().Count != 0) throw new InvalidDataException("Backend warnings during page import");
        if (requiredExtensionVersion is not null) { _adobeExtensionVersion = requiredExtensionVersion; _adobeExtensionLevel = requiredExtensionLevel; }
        // Keeps the sorted extension keys of the latest source that had /Extensions, for
        // comparison with the reopened output.
        if (extensions != 0) _extensionKeys = native.Keys(extensions).Order(StringComparer.Ordinal).ToArray();
        // Goes through the setter, so its version checks run again.
        MinimumVersion = Version.Parse(targetVersion) > Version.Parse(_minimumVersion) ? targetVersion : _minimumVersion;
        // DefinitionIndex is the slot the form will take in `_forms`. RawMedia sizes the form by
        // the origin box; other modes use the box's point size.
        var reference = new PdfFormReference(_id, _forms.Count, mode == PdfPageImportMode.RawMedia ? r.Width : boxes.WidthPt, mode == PdfPageImportMode.RawMedia ? r.Height : boxes.HeightPt, document.DocumentSha256, pageIndex)
        { Mode = mode, SourceBoundingBox = r, SourceUserUnit = facts.UserUnit.EffectiveValue.Value,
          SourceRotation = facts.Rotation.DeclaredValue ?? 0 };
        var record = new PdfCompositionImport(document.DocumentSha256, pageIndex, facts.PageObject, r, matrix ?? PdfMatrix.Identity, prepared.ProgramSha256, prepared.EncodedContentPreserved, warnings.AsReadOnly(), unpreserved.AsReadOnly())
        { PreservedDefaultColourSpaces = prepared.DefaultColourSpaces, Mode = mode,
          SourceUserUnit = facts.UserUnit.EffectiveValue.Value, SourceRotation = facts.Rotation.DeclaredValue ?? 0 };
        // Budgets and caches are updated only after every check above has passed.
        _importedContentBytes += prepared.ProgramBytes;
        _forms.Add((reference, imported, record, prepared.HasFilter)); _imports.Add((inputPath, pageIndex, mode), reference);
        native.ReleaseObjectHandles();
        return reference;
    }
    /// <summary>
    /// The uint cast turns a negative index into a large one, so a single comparison covers both
    /// ends of the range. The stored reference must also compare equal to the one passed in.
    /// </summary>
    internal uint Resolve(PdfFormReference form) {
        EnsureBuilding();
        if (form.CompositionId != _id || (uint)form.DefinitionIndex >= _forms.Count || _forms[form.DefinitionIndex].reference != form) throw new ArgumentException("Form belongs to another composition or was modified"); return _forms[form.DefinitionIndex].destinationId; }
    /// <summary>
    /// On failure nothing is added, so the running total keeps its earlier value.
    /// </summary>
    internal void ReserveGeneratedCharacters(int count) { if (_generatedCharacters + count > 128L * 1024 * 1024) throw new InvalidDataException("Generated page program budget exceeds 128 MiB"); _generatedCharacters += count; }
    /// <summary>
    /// Trim defaults to the media box; both rectangles must be usable, and at most 10000 pages are
    /// allowed.
    /// </summary>
    public QpdfCompositionPage AddPage(PdfPageRectangle media, PdfPageRectangle? trim = null) {
        EnsureBuilding(); if (!media.IsUsable || (trim?.IsUsable == false)) throw new ArgumentException("Usable page rectangles required");
        if (_pages.Count >= 10000) throw new InvalidDataException("Output page budget exceeded (10000)");
        var page = new QpdfCompositionPage(this, media, trim ?? media); _pages.Add(page); return page; }
    /// <summary>
    /// A null argument leaves that Info entry untouched.
    /// </summary>
    public void SetInfo(string? title = null, string? creator = null) { EnsureBuilding(); if (title?.Contains('\0') == true || creator?.Contains('\0') == true) throw new ArgumentException("Info cannot contain NUL"); if (title is not null) _destination.SetInfo("/Title", title); if (creator is not null) _destination.SetInfo("/Creator", creator); }
    public PdfCompositionReceipt Save(string outputPath, bool overwrite = false, CancellationToken ct = default, IProgress<PdfCompositionProgress>? progress = null)
    {
        EnsureBuilding(); if (_pages.Count == 0) throw new InvalidOperationException("Composition has no pages");
        // The output is written to a temporary path and reaches outputPath only through Publish at
        // the end.
        using var output = new QpdfOutputFile(outputPath, _sources.Keys, overwrite);
        // Sealing before any write means a failure anywhere in Save leaves the composer unusable.
        _sealed = true; string tmp = output.TemporaryPath;
        var expectedPageContentSha = new List<string>(); long contentBytes = 0;
        foreach (var page in _pages)
        {
            ct.ThrowIfCancellationRequested();
            // Each page is capped at 32 MiB and all pages together at 128 MiB.
            if (page.Content.Length > MaximumStreamBytes) throw new InvalidDataException("Generated content exceeds 32 MiB");
            contentBytes += page.Content.Length;
            if (contentBytes > 128L * 1024 * 1024) throw new InvalidDataException("Generated page program budget exceeds 128 MiB");
            // The hash of these exact ASCII bytes is compared later with the reopened page stream.
            var contentBytesArray = Encoding.ASCII.GetBytes(page.Content.ToString());
            expectedPageContentSha.Add(Hash(contentBytesArray));
            uint pageObject = _destination.NewDict();
            _destination.Set(pageObject, "/Type", _destination.NewName("/Page"));
            _destination.Set(pageObject, "/MediaBox", Rectangle(_destination, page.Media));
            // The CropBox is written from the media rectangle, not from the trim rectangle.
            _destination.Set(pageObject, "/CropBox", Rectangle(_destination, page.Media));
            _destination.Set(pageObject, "/TrimBox", Rectangle(_destination, page.Trim));
            _destination.Set(pageObject, "/Resources", page.Resources);
            _destination.Set(pageObject, "/Contents", _destination.NewStream(contentBytesArray));
            // Clearing the builder frees memory; the page's Content no longer holds its program
            // after Save.
            _destination.AddPage(_destination.MakeIndirect(pageObject)); page.Content.Clear(); page.Content.Capacity = 0;
        }
        _destination.CheckNewStreamBudget(_limits.MaximumRawResourceStreamBytes); _destination.ReleaseObjectHandles();
        if (_destination.TakeWarnings().Count != 0) throw new InvalidDataException("Backend warnings before composition write");
        progress?.Report(new(PdfCompositionStage.Writing, WritePercent: 0));
        _destination.WriteComposition(tmp, _minimumVersion,
            p => progress?.Report(new(PdfCompositionStage.Writing, WritePercent: p)), ct, _adobeExtensionLevel);
        if (_destination.TakeWarnings().Count != 0) throw new InvalidDataException("Backend warnings while writing composition");
        progress?.Report(new(PdfCompositionStage.CheckingOutput));
        // Reopens the written temporary file and compares it with what was built.
        using (var reopened = QpdfDoc.Open(tmp, false))
        {
            // The extension catalog keys must match the recorded set exactly, and any Adobe base
            // version and level must come back unchanged.
            if (_extensionKeys is not null)
            {
                uint ext = reopened.Get(reopened.Root, "/Extensions");
                if (!reopened.IsDict(ext) || !reopened.Keys(ext).Order(StringComparer.Ordinal).SequenceEqual(_extensionKeys))
                    throw new InvalidDataException("Output extension catalog verification failed");
                if (_adobeExtensionVersion is not null)
                {
                    uint v = reopened.Get(ext, "/ADBE");
                    if (reopened.Name(reopened.Get(v, "/BaseVersion")) != "/" + _adobeExtensionVersion || reopened.Int(reopened.Get(v, "/ExtensionLevel")) != _adobeExtensionLevel)
                        throw new InvalidDataException("Output Adobe extension level verification failed");
                }
            }
            if (reopened.PageCount != _pages.Count) throw new InvalidDataException("Output page count differs");
            // `imported` holds object and generation pairs, so a form XObject shared between
            // placements is checked only once.
            var imported = new HashSet<(int, int)>(); var expectedForms = _forms.ToDictionary(x => x.destinationId);
            for (int i = 0; i < expectedPageContentSha.Count; i++)
            {
                ct.ThrowIfCancellationRequested();
                uint page = reopened.Page(i); uint contents = reopened.Get(page, "/Contents");
                if (Hash(reopened.StreamData(contents, 2, true, MaximumStreamBytes)) != expectedPageContentSha[i] ||
                    !SameRectangle(reopened, reopened.Get(page, "/MediaBox"), _pages[i].Media) ||
                    !SameRectangle(reopened, reopened.Get(page, "/CropBox"), _pages[i].Media) ||
                    !SameRectangle(reopened, reopened.Get(page, "/TrimBox"), _pages[i].Trim))
                    throw new InvalidDataException("Generated page content or geometry verification failed");
                uint resources = reopened.Get(page, "/Resources");
                _pages[i].VerifyResources(reopened, resources);
                uint formCatalog = reopened.Get(resources, "/XObject");
                foreach (var entry in _pages[i].Forms)
                {
                    uint ids = reopened.Get(formCatalog, entry.Key);
                    if (!reopened.IsStream(ids)) throw new InvalidDataException("Output XObject missing");
                    // Placed entries whose id is not an imported form are skipped by this check.
                    if (expectedForms.TryGetValue(entry.Value, out var metadata) && imported.Add(reopened.ObjGen(ids)))
                    {
                        // Identical isolated Forms may share one XObject.
                        uint form = reopened.StreamDict(ids);
                        var record = metadata.record;
                        var transform = record.FormMatrix;
                        // A form passes only if its subtype is /Form, its BBox equals the recorded
                        // box, its /Matrix matches the six recorded numbers (or is absent when
                        // none was recorded), and its content hash matches.
                        if (reopened.Name(reopened.Get(form, "/Subtype")) != "/Form" ||
                            !SameRectangle(reopened, reopened.Get(form, "/BBox"), record.BoundingBox) ||
                            (record.HasFormMatrix
                                ? !reopened.Items(reopened.Get(form, "/Matrix")).Select(reopened.Num).SequenceEqual(new[] { transform.A, transform.B, transform.C, transform.D, transform.E, transform.F })
                                : reopened.Get(form, "/Matrix") != 0) ||
                            Hash(reopened.StreamData(ids, metadata.hasFilter ? 0 : 2, !metadata.hasFilter, MaximumStreamBytes)) != record.ContentSha256)
                            throw new InvalidDataException("Imported page Form content or geometry verification failed");
                    }
                }
                reopened.ReleaseObjectHandles();
            }
            if (reopened.TakeWarnings().Count != 0) throw new InvalidDataException("Backend warnings checking output");
        }
        // Fingerprints the written file and reports its byte progress under CheckingOutput.
        string fp = output.Fingerprint(ct, (done, total) => progress?.Report(new(PdfCompositionStage.CheckingOutput, BytesDone: done, TotalBytes: total)));
        ct.ThrowIfCancellationRequested();
        progress?.Report(new(PdfCompositionStage.CheckingSources));
        // Every source is checked again; a changed revision throws before anything is published.
        foreach (var source in _sources.Values) if (!source.VerifySource(ct, new SourceProgress(progress, PdfCompositionStage.CheckingSources))) throw new PdfRevisionChangedException();
        ct.ThrowIfCancellationRequested();
        // Publishing happens only after every output and source check has passed.
        output.Publish(ct);
        var receipt = new PdfCompositionReceipt("velvaza.composition", 1, fp, _pages.Count, Array.AsReadOnly(_forms.Select(x => x.record).ToArray()),
            "Reopened output: generated page program SHA-256, Media/Crop/Trim boxes, placed XObjects, imported Form program SHA-256/BBox/Matrix, generated spot/overprint resources; source revision SHA-256. Page content/resources/transparency group imported; annotations, document-level metadata/interactivity/tags are outside page-artwork scope. Resource graph equivalence, rendering, colour management and RIP behaviour are not proved.");
        // A failing progress callback here cannot fail a save that has already been published.
        try { progress?.Report(new(PdfCompositionStage.Completed, 100)); } catch { }
        return receipt;
    }
    /// <summary>
    /// Writes the rectangle in [Left Bottom Right Top] order.
    /// </summary>
    private static uint Rectangle(QpdfDoc d, PdfPageRectangle b) => d.NumberArray(b.Left, b.Bottom, b.Right, b.Top);
    /// <summary>
    /// Requires exactly four numbers that are exactly equal to the rectangle in the same order.
    /// </summary>
    private static bool SameRectangle(QpdfDoc d, uint value, PdfPageRectangle b) =>
        d.IsArray(value) && d.Count(value) == 4 && d.Items(value).Select(d.Num).SequenceEqual([b.Left, b.Bottom, b.Right, b.Top]);
    private static string Hash(byte[] bytes) => Convert.ToHexString(SHA256.HashData(bytes));
    /// <summary>
    /// A second Dispose call does nothing; the first disposes the destination and every opened
    /// source.
    /// </summary>
    public void Dispose() { if (_disposed) return; _disposed = true; _destination.Dispose(); foreach (var document in _sources.Values) document.Dispose(); }
    /// <summary>
    /// Forwards only analysis reports that carry BytesDone, relabelled with the stage given.
    /// </summary>
    private sealed class SourceProgress(IProgress<PdfCompositionProgress>? progress, PdfCompositionStage stage) : IProgress<PdfAnalysisProgress>
    { public void Report(PdfAnalysisProgress value) { if (value.BytesDone is not null) progress?.Report(new(stage, BytesDone: value.BytesDone, TotalBytes: value.TotalBytes)); } }
}
