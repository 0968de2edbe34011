/*
 * Opens one PDF file for read-only vector analysis, fingerprints it with SHA-256 and keeps a
 * read-share file lease open until disposal. Image, spot path, geometry and page fact queries read
 * pages through ReadPage or PdfPageFactsReader, which share one Reader; its caches and the native
 * object handles are released at the end of every read. EnsureRevision runs before and after reads
 * and compares the file's length and UTC write time with the values seen at open; a mismatch, or a
 * failed VerifySource, invalidates the instance for good. Spot path results are kept in a small
 * most-recently-used cache bounded by entry count and estimated bytes.
 */
using VelvaZa.DieCut.Pdf;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;
using System.Security.Cryptography;

namespace VelvaZa.PdfCore.Qpdf;

public sealed class QpdfVectorDocument : IDisposable
{
    private const int CacheEntries = 8;
    /// <summary>
    /// 2L &lt;&lt; 20 is 2,097,152 estimated bytes across all cached spot path results.
    /// </summary>
    private const long CacheBytes = 2L << 20;
    /// <summary>
    /// Most recently used entry sits at the front, so eviction always removes from the back.
    /// </summary>
    private readonly LinkedList<(int Page, SpotPathQuery Query, SpotPathQueryResult Result, long Bytes)> _queries = new();
    /// <summary>
    /// Distinct backend warning texts reported by the native observer, capped at 64 entries plus
    /// one truncation marker.
    /// </summary>
    private readonly HashSet<string> _pageFactWarnings = new(StringComparer.Ordinal);
    private long _queryBytes, _cacheHits, _cacheMisses;
    private bool _invalidated, _disposed;
    /// <summary>
    /// Length and UTC write time captured at construction; EnsureRevision compares the file against
    /// them on every call.
    /// </summary>
    private long _sourceLength;
    private DateTime _sourceWriteTime;
    public PdfQueryCacheInfo QueryCache => new(_cacheHits, _cacheMisses,
        _queries.Count, _queryBytes, CacheEntries, CacheBytes);
    public PdfBackendCapabilities Capabilities =>
        PdfBackendCapabilities.VectorQueries;
    public PdfImageQueryResult QueryImages(int pageIndex,
        PdfImageQuery? query = null, CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null)
        => WalkImages(pageIndex, query ??
            new PdfImageQuery(MaxOperators: 1_000_000), null, ct, progress);

    public PdfImageQueryResult VisitImages(int pageIndex,
        Action<PdfImageInstance> visitor, CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null, int maxOperators = 1_000_000)
    {
        ArgumentNullException.ThrowIfNull(visitor);
        // The collector is capped at one result, but the lambda in WalkImages calls the visitor
        // for every image ReadPage delivers, so the visitor still sees all of them.
        return WalkImages(pageIndex, new(Limit: 1, MaxOperators: maxOperators),
            visitor, ct, progress);
    }

    private PdfImageQueryResult WalkImages(int pageIndex, PdfImageQuery query,
        Action<PdfImageInstance>? visitor, CancellationToken ct,
        IProgress<PdfAnalysisProgress>? progress)
    {
        query.Validate(); EnsureRevision(); ct.ThrowIfCancellationRequested();
        PdfImageQueries.Collector collector = new(query);
        // Each image goes to the collector first and then to the optional visitor; passing
        // MaxOperators makes ReadPage build explicit analyzer limits.
        VectorAnalysis analysis = ReadPage(pageIndex, ct, progress, null, image =>
        {
            collector.Accept(image);
            visitor?.Invoke(image);
        }, collector.ObserveIssue, query.MaxOperators);
        // Rechecked after the walk so a file changed during analysis throws rather than returning
        // stale data.
        EnsureRevision(); return collector.Finish(analysis);
    }

    public SpotPathQueryResult QuerySpotPaths(int pageIndex,
        SpotPathQuery? query = null, CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null)
    {
        query ??= new();
        query.Validate();
        ct.ThrowIfCancellationRequested();
        EnsureRevision();
        if (pageIndex < 0 || pageIndex >= PageCount)
            throw new ArgumentOutOfRangeException(nameof(pageIndex));
        // Linear scan is enough for at most 8 entries; a hit needs both the same page and an equal
        // query, and is moved to the front to mark it most recently used.
        for (var cached = _queries.First; cached is not null; cached = cached.Next)
            if (cached.Value.Page == pageIndex && cached.Value.Query == query)
            {
                _cacheHits++;
                SpotPathQueryResult hit = cached.Value.Result;
                _queries.Remove(cached);
                _queries.AddFirst(cached);
                return hit;
            }
        _cacheMisses++;
        SpotPathQueries.Collector collector = new(query);
        VectorAnalysis analysis = ReadPage(pageIndex, ct, progress, collector.Accept);
        SpotPathQueryResult result = collector.Finish(analysis);
        EnsureRevision();
        long bytes = Estimate(result);
        // Results carrying read, warning or source-changed issues are never cached, so the next
        // identical query reads the page again; anything above the 2 MiB budget is also skipped.
        if (!result.Issues.Any(i => i.Code is "backend-read" or "backend-warning" or "source-changed") &&
            bytes <= CacheBytes)
        {
            // Because bytes is at most CacheBytes, an empty list always satisfies both conditions,
            // so Last is never null here. Example: with 1.9 MiB cached and a 0.3 MiB result, the
            // oldest entries are dropped until the total plus 0.3 MiB fits.
            while (_queries.Count >= CacheEntries || _queryBytes + bytes > CacheBytes)
            { _queryBytes -= _queries.Last!.Value.Bytes; _queries.RemoveLast(); }
            _queries.AddFirst((pageIndex, query, result, bytes));
            _queryBytes += bytes;
        }
        return result;
    }
    public PdfPathGeometry GetPathGeometry(PdfPathGeometryQuery selector,
        CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null)
    {
        selector.Validate();
        EnsureRevision();
        ct.ThrowIfCancellationRequested();
        // Convert.ToHexString yields uppercase hex, so the comparison ignores case to accept
        // lowercase fingerprints from callers.
        if (!string.Equals(selector.Target.DocumentSha256, DocumentSha256,
            StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Geometry selector belongs to another source revision");
        // The invocation chain is copied into a fresh read-only array before the walk, so later
        // changes to the caller's list cannot affect matching.
        SourceBinding target = selector.Target with
        {
            Invocations = Array.AsReadOnly(selector.Target.Invocations.ToArray())
        };
        return ResolveGeometry(target.PageIndex,
            (path, _) => QpdfStrokeWidthEditor.SameSource(path.Source, target),
            ct, progress);
    }
    public PdfPathGeometry GetPathGeometry(int pageIndex, int pathIndex,
        CancellationToken ct = default, IProgress<PdfAnalysisProgress>? progress = null)
    {
        if (pathIndex < 0) throw new ArgumentOutOfRangeException(nameof(pathIndex));
        // Index-based selection counts every painted path on the page in visit order, starting at
        // zero.
        return ResolveGeometry(pageIndex, (_, index) => index == pathIndex,
            ct, progress);
    }

    /// <summary>
    /// Walks every path on the page, passing each with its running index to match; exactly one
    /// match is required, a second throws as ambiguous and none throws after the walk.
    /// </summary>
    private PdfPathGeometry ResolveGeometry(int pageIndex,
        Func<PaintedPath, int, bool> match, CancellationToken ct,
        IProgress<PdfAnalysisProgress>? progress)
    {
        PaintedPath? selected = null;
        var count = 0; var index = -1;
        VectorAnalysis analysis = ReadPage(pageIndex, ct, progress, path =>
        {
            if (match(path, count))
            {
                if (selected is not null)
                    throw new InvalidOperationException("Ambiguous geometry selector");
                selected = path; index = count;
            }
            count++;
        });
        EnsureRevision();
        if (selected is null)
            throw new InvalidOperationException(
                "Path instance was not resolved; inspect analysis coverage or reopen the source");
        // The returned analysis keeps page-level data but replaces the path list with only the
        // selected path.
        return new(1, index,
            PdfPathIdentity.FromSource(selected.Source),
            new(analysis.UserUnit, analysis.Rotation),
            analysis with { Paths = [selected] });
    }

    /// <summary>
    /// Disposal is checked first, then the sticky invalidation flag, then a fresh file-system
    /// probe; a missing file also counts as a change.
    /// </summary>
    private void EnsureRevision()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        if (_invalidated) throw new PdfRevisionChangedException();
        var info = new FileInfo(Path);
        if (!info.Exists || info.Length != _sourceLength ||
            info.LastWriteTimeUtc != _sourceWriteTime)
        { InvalidateQueries(); throw new PdfRevisionChangedException(); }
    }

    private void InvalidateQueries() { _invalidated = true; _queries.Clear(); _queryBytes = 0; }

    /// <summary>
    /// Rough size estimate: fixed overheads per result, issue, path, source binding and paint, plus
    /// two bytes per string character and eight per number. Example: one path with spot name "Cut",
    /// no dash, no invocations, no paints, no issues or observed names gives 2048 + 2048 + 70 + 512
    /// = 4678.
    /// </summary>
    private static long Estimate(SpotPathQueryResult result)
    {
        long bytes = 2048;
        foreach (var name in result.ObservedSpotNames) bytes += 64 + name.Length * 2L;
        foreach (var issue in result.Issues)
        {
            bytes += 256 + issue.Code.Length * 2L + issue.Detail.Length * 2L;
            if (issue.Source is not null) AddSource(issue.Source);
        }
        foreach (var path in result.Instances)
        {
            bytes += 2048 + path.SpotNames.Sum(n => 64 + n.Length * 2L) +
                (path.StrokeStyle?.Dash.Count ?? 0) * 8L;
            AddSource(path.Source); AddPaint(path.FillPaint); AddPaint(path.StrokePaint);
        }
        return bytes;
        void AddSource(SourceBinding source)
        {
            bytes += 512;
            foreach (var form in source.Invocations)
                bytes += 256 + form.ResourceName.Length * 2L;
        }
        void AddPaint(PdfPaint? paint)
        {
            if (paint is not null)
                bytes += 256 + paint.Components.Count * 8L +
                    paint.Space.Length * 2L + paint.SpotNames.Sum(n => 64 + n.Length * 2L);
        }
    }
    public PdfPageFacts QueryPageFacts(int pageIndex,
        PdfPageFactsQuery? query = null, CancellationToken cancellationToken = default)
    {
        (query ?? new()).Validate();
        EnsureRevision();
        cancellationToken.ThrowIfCancellationRequested();
        if (pageIndex < 0 || pageIndex >= PageCount)
            throw new ArgumentOutOfRangeException(nameof(pageIndex));
        try
        {
            // Uses the shared Reader directly rather than ReadPage, so no content streams are
            // decoded.
            PdfPageFacts facts = PdfPageFactsReader.Read(
                _reader, _doc.Page(pageIndex),
                pageIndex, DocumentSha256, cancellationToken);
            // Pending warnings are drained here; the texts appended below come from the observer
            // set filled in the constructor, not from this return value.
            _doc.TakeWarnings();
            var warnings = _pageFactWarnings;
            if (warnings.Count > 0)
                facts = facts with
                {
                    Issues = Array.AsReadOnly(facts.Issues.Concat(
                        warnings.Select(w => new PdfPageFactIssue(
                            "backend-warning", w))).ToArray())
                };
            EnsureRevision();
            return facts;
        }
        finally { _reader.Clear(); _doc.ReleaseObjectHandles(); }
    }
    internal QpdfDoc NativeDocument => _doc;
    public string Path { get; }
    public string DocumentSha256 { get; }
    public int PageCount { get; }
    private readonly FileStream _lease;
    private readonly QpdfDoc _doc;
    private readonly Reader _reader;
    private QpdfVectorDocument(string path, FileStream lease, string sha, QpdfDoc doc)
    {
        (Path, _lease, DocumentSha256, _doc) = (path, lease, sha, doc);
        _reader = new(doc);
        PageCount = doc.PageCount;
        doc.WarningObserver = warning =>
        {
            // Each warning is cut to 2048 characters; once 64 distinct texts exist, any new one
            // adds the single marker string, which the set stores only once.
            var safe = warning.Length <= 2048
                ? warning
                : warning[..2048] + " (detail truncated)";
            if (_pageFactWarnings.Contains(safe)) return;
            if (_pageFactWarnings.Count < 64) _pageFactWarnings.Add(safe);
            else _pageFactWarnings.Add(
                "Additional backend warning details truncated");
        };
        // File metadata is read after hashing and opening, so these become the baseline
        // EnsureRevision compares against.
        var info = new FileInfo(path);
        _sourceLength = info.Length;
        _sourceWriteTime = info.LastWriteTimeUtc;
    }

    public static QpdfVectorDocument Open(string path, CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null, bool strict = false)
    {
        // A full path keeps later FileInfo checks and VerifySource independent of the current
        // directory.
        path = System.IO.Path.GetFullPath(path);
        // FileShare.Read lets other readers open the file while the lease is held but refuses
        // opens that request write access.
        var lease = new FileStream(path, FileMode.Open, FileAccess.Read,
            FileShare.Read, 1 << 20, FileOptions.SequentialScan);
        QpdfDoc? doc = null;
        try
        {
            var sha = Fingerprint(lease,
                PdfAnalysisStage.Fingerprinting, ct, progress);
            progress?.Report(new(PdfAnalysisStage.Opening));
            ct.ThrowIfCancellationRequested();
            doc = QpdfDoc.Open(path, !strict);
            return new(path, lease, sha, doc);
        }
        catch { doc?.Dispose(); lease.Dispose(); throw; }
    }

    internal static PdfPageFacts ReadPageFacts(QpdfDoc doc, int pageIndex)
        => ReadPageFacts(doc, doc.Page(pageIndex), pageIndex);

    /// <summary>
    /// Creates its own Reader, so the cached state of any instance's Reader is not touched.
    /// </summary>
    internal static PdfPageFacts ReadPageFacts(QpdfDoc doc,
        uint page, int pageIndex, CancellationToken ct = default)
    {
        Reader reader = new(doc);
        try
        {
            PdfPageFacts result = PdfPageFactsReader.Read(
                reader, page, pageIndex, ct: ct);
            // Warnings are only detected, not taken, so they stay pending; one generic issue is
            // added instead of their texts.
            return doc.HasPendingWarnings
                ? result with
                {
                    Issues = [.. result.Issues, new(
                        "backend-warning",
                        "Pending backend warnings; page facts may reflect native repair")]
                }
                : result;
        }
        finally { reader.Clear(); }
    }
    public VectorAnalysis AnalyzePage(int pageIndex, CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null) =>
        ReadPage(pageIndex, ct, progress);

    /// <summary>
    /// Shared page walk: collects content streams, reads page facts, builds analyzer input and then
    /// runs one of three analyzer modes chosen by which visitors are given.
    /// </summary>
    private VectorAnalysis ReadPage(int pageIndex, CancellationToken ct,
        IProgress<PdfAnalysisProgress>? progress,
        Action<PaintedPath>? visitor = null,
        Action<PdfImageInstance>? imageVisitor = null,
        Action<string, string, SourceBinding>? imageIssueVisitor = null,
        int? imageMaxOperators = null)
    {
        EnsureRevision();
        if (pageIndex < 0 || pageIndex >= PageCount)
            throw new ArgumentOutOfRangeException(nameof(pageIndex));
        ct.ThrowIfCancellationRequested();
        // Each stream decode checks cancellation and reports decoding progress; the hook is
        // cleared in finally so a later call never runs with this call's token.
        _reader.BeforeDecode = () =>
        {
            ct.ThrowIfCancellationRequested();
            progress?.Report(new(PdfAnalysisStage.Decoding, pageIndex, PageCount));
        };
        VectorAnalysis result;
        try
        {
            uint page = _doc.Page(pageIndex);
            List<ContentPart> parts = [];
            uint content = _doc.Get(page, "/Contents");
            long decoded = 0;
            // Contents may be one stream or an array of streams; a handle of 0 means the key is
            // absent and gives no parts.
            IEnumerable<uint> ids = !_doc.IsArray(content)
                ? content == 0 ? Array.Empty<uint>() : [content]
                : _doc.Items(content);
            foreach (uint id in ids)
            {
                if (!_doc.IsStream(id)) throw new InvalidDataException("Page Contents contains a non-stream");
                byte[] bytes = _reader.Decode(id); decoded += bytes.Length;
                // 64L << 20 is 67,108,864 bytes, summed across all content streams of the page.
                if (decoded > 64L << 20) throw new InvalidDataException("Page decoded content exceeds 64 MiB");
                parts.Add(new(_reader.Identity(id), bytes));
            }
            PdfPageFacts facts = PdfPageFactsReader.Read(_reader, page, pageIndex,
                DocumentSha256, ct);
            // An empty array is passed when the crop box has no effective rectangle.
            double[] media = facts.CropBox.EffectiveRectangle is { } r
                ? [r.Left, r.Bottom, r.Right, r.Top] : [];
            uint resources = _doc.Inherited(page, "/Resources");
            // A missing effective user unit becomes 0.
            double unit = facts.UserUnit.EffectiveValue.GetValueOrDefault();
            // int.MinValue marks an invalid rotation, while a valid but undeclared rotation
            // becomes 0.
            int rotation = facts.Rotation.IsValid
                ? (int)(facts.Rotation.DeclaredValue ?? 0) : int.MinValue;
            uint annots = _doc.Get(page, "/Annots");
            VectorPageInput input = new(pageIndex, DocumentSha256, parts, resources, media, unit,
                rotation, _doc.IsArray(annots) && _doc.Count(annots) > 0);
            // Explicit limits are built only when an operator cap is given; otherwise null leaves
            // the analyzer's limits to VectorAnalyzer.
            VectorAnalyzer analyzer = new(_reader, imageMaxOperators is int maxOperators
                ? new VectorAnalysisLimits(32, 10_000, maxOperators, 64 << 20, 1024)
                : null);
            // The image visitor takes precedence over the path visitor; with neither, a full
            // analysis is returned.
            result = imageVisitor is null
                ? visitor is null ? analyzer.Analyze(input, ct, progress)
                    : analyzer.VisitPaths(input, visitor, ct, progress)
                : analyzer.VisitImages(input, imageVisitor, ct, progress, imageIssueVisitor);
        }
        catch (Exception e) when (e is DieCutPdfException or InvalidDataException)
        {
            // Malformed content or native read errors become an empty result with one backend-read
            // issue instead of an exception.
            result = new(pageIndex, DocumentSha256, [],
                [new("backend-read", e.Message)]);
        }
        finally { _reader.BeforeDecode = null; _reader.Clear(); _doc.ReleaseObjectHandles(); }
        IReadOnlyList<string> warnings = _doc.TakeWarnings();
        // Warnings are appended after cleanup, and the combined issue list is capped at 1000
        // entries.
        return warnings.Count == 0 ? result : result with
        {
            Issues = [.. result.Issues.Concat(warnings.Select(w => new AnalysisIssue(
                "backend-warning", w))).Take(1000)]
        };
    }

    /// <summary>
    /// Rehashes the whole file through a separate stream; on mismatch it returns false and
    /// invalidates, so later queries throw through EnsureRevision.
    /// </summary>
    public bool VerifySource(CancellationToken ct = default,
        IProgress<PdfAnalysisProgress>? progress = null)
    {
        using var input = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read,
            1 << 20, FileOptions.SequentialScan);
        bool unchanged = DocumentSha256 == Fingerprint(input,
            PdfAnalysisStage.Verifying, ct, progress);
        if (!unchanged) InvalidateQueries();
        return unchanged;
    }

    private static string Fingerprint(Stream input, PdfAnalysisStage stage,
        CancellationToken ct, IProgress<PdfAnalysisProgress>? progress)
    {
        // The rented buffer may be larger than requested, so reads use buffer.Length; it is
        // returned in finally even on cancellation.
        byte[] buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(1 << 20);
        using IncrementalHash hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        var swatch = System.Diagnostics.Stopwatch.StartNew();
        long done = 0, length = input.Length;
        progress?.Report(new(stage, BytesDone: 0, TotalBytes: length));
        try
        {
            while (true)
            {
                ct.ThrowIfCancellationRequested(); int read = input.Read(buffer, 0, buffer.Length);
                if (read == 0) break;
                hash.AppendData(buffer, 0, read); done += read;
                // Progress is reported at most about every 100 ms, plus once at the start and once
                // at the end.
                if (swatch.ElapsedMilliseconds >= 100)
                {
                    progress?.Report(new(stage, BytesDone: done,
                        TotalBytes: length));
                    swatch.Restart();
                }
            }
            progress?.Report(new(stage, BytesDone: done, TotalBytes: length));
            return Convert.ToHexString(hash.GetHashAndReset());
        }
        finally { System.Buffers.ArrayPool<byte>.Shared.Return(buffer); }
    }
    public void Dispose() { _disposed = true; _queries.Clear(); _queryBytes = 0; _doc.Dispose(); _lease.Dispose(); }
    /// <summary>
    /// Wraps the native document as an object reader with per-handle caches, all emptied by Clear
    /// at the end of each page read.
    /// </summary>
    private sealed class Reader : IPdfObjectReader, IPdfArrayAccess
    {
        private QpdfDoc cc;
        private readonly Dictionary<uint, int> _types;
        private readonly Dictionary<uint, uint> _dicts;
        private readonly Dictionary<(uint, string), uint> _keys;
        private readonly Dictionary<uint, IReadOnlyList<uint>> _items;
        private readonly Dictionary<uint, byte[]> _decoded;
        private int _cachedBytes;
        public Reader(QpdfDoc doc)
        {
            cc = doc;
            _types = [];
            _dicts = [];
            _keys = [];
            _items = [];
            _decoded = [];
        }
        private int Type(uint v)
        {
            // Each handle's type code is fetched from the native document once and then served
            // from the cache.
            if (!_types.TryGetValue(v, out int type)) _types[v] = type = cc.TypeCode(v);
            return type;
        }
        public void Clear()
        {
            _types.Clear();
            _dicts.Clear();
            _keys.Clear();
            _items.Clear();
            _decoded.Clear();
            _cachedBytes = 0;
        }
        public Action? BeforeDecode { get; set; }
        /// <summary>
        /// Type code 10 counts as both a dictionary and a stream, so stream dictionaries answer key
        /// lookups too.
        /// </summary>
        public bool IsDictionary(uint v) => Type(v) is 9 or 10;
        public bool IsArray(uint v) => Type(v) == 8;
        public bool IsStream(uint v) => Type(v) == 10;
        public uint Get(uint d, string key)
        {
            if (_keys.TryGetValue((d, key), out uint value)) return value;
            // A stream's keys are read from its stream dictionary; any non-dictionary resolves to
            // 0, and the 0 result is cached for that key as well.
            if (!_dicts.TryGetValue(d, out uint dict))
                _dicts[d] = dict = IsStream(d) ? cc.StreamDict(d) : IsDictionary(d) ? d : 0;
            return _keys[(d, key)] = dict == 0 ? 0 : cc.Get(dict, key);
        }
        public IReadOnlyList<uint> Items(uint v)
            => !_items.TryGetValue(v, out IReadOnlyList<uint>? items)
                ? _items[v] = IsArray(v) ? [.. cc.Items(v)] : []
                : items;
        public int ArrayCount(uint v) => cc.Count(v);
        public uint ArrayItem(uint v, int index) => cc.Item(v, index);
        /// <summary>
        /// The first character of the native name text is dropped.
        /// </summary>
        public string? Name(uint v) => Type(v) == 7 ? cc.Name(v)[1..] : null;
        public double? Number(uint v) => Type(v) is 4 or 5 ? cc.Num(v) : null;
        public bool? Boolean(uint v) => Type(v) == 3 ? cc.Bool(v) : null;
        /// <summary>
        /// Returns null for handle 0 and for direct objects, which have no object number.
        /// </summary>
        public PdfObjectId? Identity(uint v) => v != 0 && cc.IsIndirect(v)
            ? cc.ObjGen(v) is var (number, generation)
                ? new(number, generation) : null : null;
        public byte[] Decode(uint v)
        {
            // The hook runs before the cache lookup, so cached streams still check cancellation
            // and report progress.
            BeforeDecode?.Invoke();
            if (_decoded.TryGetValue(v, out byte[]? bytes)) return bytes;
            bytes = cc.StreamData(v, 2, true, 64 << 20);
            // Decoded bytes are cached only while the total stays within 8 MiB; for example, with
            // 6 MiB cached a 3 MiB stream is returned but not stored.
            if (bytes.Length <= (8 << 20) - _cachedBytes)
            { _decoded[v] = bytes; _cachedBytes += bytes.Length; }
            return bytes;
        }
    }
}
