/*
 * Runs one session with a separately started kernel host process and turns its replies into typed,
 * checked PDF analysis results. StartAsync creates a private work directory, launches the host and
 * starts two background loops. One loop matches stdout JSON lines to pending requests by id; the
 * other copies stderr to the log. It then sends a hello and accepts the host only if protocol,
 * required operations, source mode and build fingerprint all match. Each service call checks its
 * operation against that hello and runs a job. It then validates the job's binding manifest, reads
 * its result files from the work directory and deletes them. MarkDead is the shared failure path:
 * it keeps the first reason and fails every waiting request, and DisposeAsync uses it too before
 * deleting the work directory.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using VelvaZa.Core.Storage;
using VelvaZa.Licensing;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Kernel;

/// <summary>
/// Schmaler Client für den Kernel-Worker-Host: startet den Prozess, spricht zeilenweises JSON über
/// stdin/stdout und liest die Ergebnisdateien aus dem Arbeitsverzeichnis.
/// </summary>
public sealed partial class KernelWorkerClient : IAsyncDisposable
{
    /// <summary>
    /// Session settings read by the client: per-request and cancel-confirm timeouts, the cancel
    /// poll rhythm, the work root, the optional log and ledger, and the requested result contract
    /// and parallelism.
    /// </summary>
    public sealed record Options
    {
        public TimeSpan StallInterval { get; init; } = TimeSpan.FromMinutes(10);
        /// <summary>Abfragerhythmus beim Warten auf die Abbruchbestätigung.</summary>
        public TimeSpan PollInterval { get; init; } = TimeSpan.FromMilliseconds(75);
        /// <summary>Kappe nach dem Abbruch bis zur Bestätigung; danach wird der Host-Baum beendet.</summary>
        public TimeSpan CancelConfirmTimeout { get; init; } = TimeSpan.FromSeconds(15);
        /// <summary>Kappe je Anfrage/Antwort.</summary>
        public TimeSpan RequestTimeout { get; init; } = TimeSpan.FromSeconds(60);
        /// <summary>Zusätzliche Umgebung für den Host (nur Tests).</summary>
        public IReadOnlyDictionary<string, string>? Environment { get; init; }
        /// <summary>Arbeitsverzeichnis-Wurzel (Tests: isoliert).</summary>
        public string? WorkRoot { get; init; }
        /// <summary>Testlog (Start/Ende/Ergebnisherkunft).</summary>
        public Action<string>? Log { get; init; }
        /// <summary>Gewünschter Ergebnis-Kontraktstand; gilt nur nach erfolgreicher Hello-Aushandlung (v2).</summary>
        public int PreferredResultContractVersion { get; init; } = 1;

        /// <summary>Parallele Bänder im Host (1..4).</summary>
        public int Parallelism { get; init; } = 1;
        public Action? BeforeSubmit { get; init; }
        /// <summary>Beobachtet jede geprüfte Ergebnisbindung.</summary>
        public KernelTrustLedger? Ledger { get; init; }
    }

    /// <summary>
    /// Operation names serve as keys in the hello's resultVersions map and must equal the operation
    /// field of every result binding; the first three are required by ParseHello.
    /// </summary>
    public const string ColourSpacesOperation = "colour-spaces-v1";
    public const string OptionalContentOperation = "optional-content-v1";
    public const string FontsOperation = "fonts-v1";
    // Phase 2: jede Operation wird erst beim Aufruf im Hello-Angebot geprüft.
    public const string GraphicsStateOperation = "graphics-state-v1";
    public const string ImagesOperation = "image-instances-v1";
    public const string PageFactsOperation = "page-facts-v1";
    public const string OutputIntentsOperation = "output-intents-v1";
    public const string PageTreeOperation = "page-tree-v1";
    public const string DocumentMetadataOperation = "document-metadata-v1";
    public const string ColourProfileOperation = "colour-profile-v1";
    // Phase-2-Operationen; das Hello verlangt sie nicht.
    public static readonly string[] PhaseTwoOperations =
    {
        GraphicsStateOperation, ImagesOperation, PageFactsOperation,
        OutputIntentsOperation, PageTreeOperation, DocumentMetadataOperation,
    };
    /// <summary>
    /// Only source mode accepted: the hello must list it and every result binding must carry it.
    /// </summary>
    public const string SourceMode = "guardedPath";

    /// <summary>Ergebnis-Kontraktstand dieser Sitzung (2 nach Hello-Einigung, sonst 1).</summary>
    public int ResultContract { get; private set; } = 1;
    public const int ResultContractVersion = 1;
    private readonly KernelPackage _package;
    private readonly Options _options;
    /// <summary>
    /// Request id to waiter; RequestAsync adds and removes entries, ReadLoop completes them,
    /// MarkDead fails every entry still present.
    /// </summary>
    private readonly ConcurrentDictionary<string, TaskCompletionSource<JsonElement>> _pending = new();
    /// <summary>
    /// One writer at a time on stdin, so concurrent requests never interleave inside one JSON line.
    /// </summary>
    private readonly SemaphoreSlim _writeGate = new(1, 1);
    /// <summary>
    /// Cancelled in DisposeAsync; it is linked into every request wait so outstanding waits end on
    /// shutdown.
    /// </summary>
    private readonly CancellationTokenSource _dispose = new();
    private readonly KernelProcess _process;
    private readonly string _workDirectory;
    private long _nextId;
    /// <summary>
    /// First reason the host was declared dead; once set, every new request fails at ThrowIfDead.
    /// </summary>
    private volatile string? _deadReason;
    /// <summary>
    /// 0 while open, 1 once DisposeAsync has started; Interlocked.Exchange ensures only the first
    /// caller runs the shutdown.
    /// </summary>
    private int _disposed;
    /// <summary>
    /// Result-file read counters, updated with Interlocked because several service calls may read
    /// files at the same time; ticks are Stopwatch timestamp units, not TimeSpan ticks.
    /// </summary>
    private long _resultBytesRead;
    private long _resultReadTicks;
    private long _resultFilesRead;
    /// <summary>
    /// Number of service calls currently inside Enter; DisposeAsync waits for it to drop to zero
    /// before deleting the work directory.
    /// </summary>
    private int _readers;

    /// <summary>RAII-Hülle je Serviceoperation: zählt aktive Service-Leser, ohne Allokation.</summary>
    private readonly struct Reader : IDisposable
    {
        private readonly KernelWorkerClient _owner;

        /// <summary>
        /// Created only by Enter, after the counter has already been incremented.
        /// </summary>
        public Reader(KernelWorkerClient owner) => _owner = owner;

        /// <summary>
        /// Pairs with the increment in Enter; the using declaration in each service method runs it
        /// even when the call throws.
        /// </summary>
        public void Dispose() => Interlocked.Decrement(ref _owner._readers);
    }
    /// <summary>
    /// Background stdout and stderr loops; they start as completed tasks so DisposeAsync can await
    /// them even if a start fails early.
    /// </summary>
    private Task _reader = Task.CompletedTask;
    private Task _errors = Task.CompletedTask;

    private KernelWorkerClient(KernelPackage package, Options options, KernelProcess process, string workDirectory)
    {
        _package = package;
        _options = options;
        _process = process;
        _workDirectory = workDirectory;
    }

    public KernelPackage Package => _package;
    /// <summary>Vom Client behauptete Parallelität (Host-Deckel 4); der Pool kappt zusätzlich selbst.</summary>
    public int Parallelism => Math.Clamp(_options.Parallelism, 1, 4);
    public KernelHello? Hello { get; private set; }
    public TimeSpan StartupTime { get; private set; }
    public int HostProcessId => _process.Id;
    public int ActiveProcesses => _process.ActiveProcesses;
    public string WorkDirectory => _workDirectory;
    public (long PrivateBytes, long WorkingSet) PeakMemory => _process.PeakMemory;
    /// <summary>Gesammelte Ergebnislese-Instrumentierung (Bytes, Dateien, Ticks) für die Lasttabelle.</summary>
    public (long Bytes, long Files, long Ticks) ResultReadStats =>
        (Interlocked.Read(ref _resultBytesRead), Interlocked.Read(ref _resultFilesRead), Interlocked.Read(ref _resultReadTicks));
    public int ActiveReaders => Volatile.Read(ref _readers);
    /// <summary>
    /// Also true when the process has exited but ReadLoop has not yet seen the end of output.
    /// </summary>
    public bool IsDead => _deadReason is not null || _process.HasExited;

    /// <summary>Startet den Host und handelt das Protokoll samt Fingerabdruck aus. Jeder Fehler räumt den Host weg.</summary>
    public static async Task<KernelWorkerClient> StartAsync(KernelPackage package, Options? options = null, CancellationToken ct = default)
    {
        options ??= new Options();
        var startup = Stopwatch.StartNew();
        // Without an explicit root, jobs live under the app data directory.
        string root = options.WorkRoot
                      ?? Path.Combine(VelvaZaPaths.DataDirectory, "kernel-jobs");
        // Process id plus a fresh GUID gives every session its own directory, so parallel clients
        // or earlier sessions never share result files.
        string workDirectory = Path.Combine(root, $"{Environment.ProcessId}-{Guid.NewGuid():N}");
        Directory.CreateDirectory(workDirectory);

        // These host variables are always passed, set to null unless the caller's Environment
        // overrides them; the case-insensitive comparer makes an override in another casing
        // replace the entry instead of adding a second one.
        Dictionary<string, string?> extra = new(StringComparer.OrdinalIgnoreCase)
        {
            ["VELVAZA_WORKER_TEST_MODE"] = null,
            ["VELVAZA_WORKER_TEST_CHILD"] = null,
            ["VELVAZA_WORKER_TEST_STALL_SECONDS"] = null,
            ["VELVAZA_WORKER_TEST_GATE"] = null,
            ["VELVAZA_QPDF"] = null,
        };
        if (options.Environment is not null)
            foreach ((string key, string? value) in options.Environment) extra[key] = value;

        KernelProcess process;
        try
        {
            // The host receives the work directory and the parallelism clamped to 1..4, for
            // example 0 becomes 1 and 8 becomes 4.
            process = KernelProcessLauncher.Start(package.Executable,
                ["--work-dir", workDirectory, "--parallelism", Math.Clamp(options.Parallelism, 1, 4).ToString(CultureInfo.InvariantCulture)],
                extra, package.Directory);
        }
        catch (Exception ex) when (ex is Win32Exception or IOException or UnauthorizedAccessException)
        {
            // Only launch errors are mapped here; the directory is removed first because no client
            // exists yet to own it.
            TryDelete(workDirectory);
            throw new KernelWorkerException("backend-unavailable", "Kernel host could not start: " + ex.Message);
        }

        var client = new KernelWorkerClient(package, options, process, workDirectory);
        // The stdout loop must run before the hello is sent, because RequestAsync only gets its
        // reply when ReadLoop completes the waiter.
        client._reader = Task.Run(client.ReadLoop);
        client._errors = Task.Run(client.ErrorLoop);
        try
        {
            await client.HelloAsync(ct).ConfigureAwait(false);
            client.StartupTime = startup.Elapsed;
            return client;
        }
        catch
        {
            // Any hello failure, including a fingerprint mismatch or caller cancellation, shuts
            // the half-started host down and deletes the work directory before rethrowing.
            await client.DisposeAsync().ConfigureAwait(false);
            throw;
        }
    }

    private async Task HelloAsync(CancellationToken ct)
    {
        // The hello offers only protocol 2; ParseHello rejects any other answer.
        JsonObject request = new()
        {
            ["op"] = "hello",
            // Protokoll 2 anbieten.
            ["acceptProtocolVersions"] = new JsonArray(2),
        };
        // ParseHello validates the reply; the contract choice comes next. For example, preferred 2
        // with host versions [1,2] gives 2, while preferred 1 or a host offering only [1] gives 1.
        JsonElement reply = await RequestAsync(request, ct).ConfigureAwait(false);
        Hello = ParseHello(reply);
        // Ergebnis 2 nur, wenn gewünscht und vom Host angeboten.
        ResultContract = _options.PreferredResultContractVersion >= 2
                         && Hello.ResultContractVersions.Contains(2) ? 2 : 1;
        // Compared case-insensitively; a mismatch throws, and StartAsync then disposes the client.
        if (!string.Equals(Hello.BuildFingerprint, _package.BuildFingerprint, StringComparison.OrdinalIgnoreCase))
            throw new KernelWorkerException("kernel-integrity-failed",
                $"Host fingerprint {Hello.BuildFingerprint} differs from the package manifest {_package.BuildFingerprint}");
    }

    /// <summary>Hello auswerten: Antwort parsen, Version/Operationen prüfen. Statisch und testbar.</summary>
    public static KernelHello ParseHello(JsonElement reply)
    {
        // A missing or non-numeric top-level protocolVersion counts as 1, which then fails the
        // version check below.
        int protocol = reply.TryGetProperty("protocolVersion", out JsonElement p) && p.ValueKind == JsonValueKind.Number ? p.GetInt32() : 1;
        // Error replies are mapped through ErrorOf before any data field is read; no job id exists
        // yet.
        if (!reply.GetProperty("ok").GetBoolean())
            throw ErrorOf(reply, null);
        JsonElement data = reply.GetProperty("data");
        // Both the envelope and the data object must state protocol 2.
        if (protocol != 2
            || !data.TryGetProperty("protocolVersion", out JsonElement q) || q.GetInt32() != 2)
            throw new KernelWorkerException("protocol-incompatible",
                $"Host answered protocol {protocol}; the App requires 2");
        if (!data.TryGetProperty("identity", out JsonElement identity) || identity.ValueKind != JsonValueKind.Object)
            throw new KernelWorkerException("protocol-incompatible", "Hello v2 without identity");

        // Ordinal map of operation name to result version; a later duplicate name overwrites an
        // earlier one.
        Dictionary<string, int> results = new(StringComparer.Ordinal);
        foreach (JsonProperty prop in identity.GetProperty("resultVersions").EnumerateObject())
            results[prop.Name] = prop.Value.GetInt32();
        // A null source-mode entry becomes an empty string, which can never match SourceMode.
        List<string> sourceModes = data.GetProperty("sourceModes").EnumerateArray()
            .Select(x => x.GetString() ?? "").ToList();

        KernelHello hello = new(
            ProtocolVersion: 2,
            BuildFingerprint: identity.GetProperty("buildFingerprint").GetString() ?? "",
            GitRevision: identity.GetProperty("gitRevision").GetString() ?? "",
            EngineVersion: identity.GetProperty("engineVersion").GetString() ?? "",
            RuntimeVersion: identity.GetProperty("runtimeVersion").GetString() ?? "",
            Rid: identity.GetProperty("rid").GetString() ?? "",
            ResultVersions: results,
            SourceModes: sourceModes,
            StallTimeoutSeconds: data.TryGetProperty("stallTimeoutSeconds", out JsonElement st) ? st.GetInt32() : 0,
            ProgressHeartbeatSeconds: data.TryGetProperty("progressHeartbeatSeconds", out JsonElement ph) ? ph.GetInt32() : 0)
        {
            // Fehlt das Array, bietet der Host nur Ergebnis 1 (kein Raten, keine Heuristik).
            ResultContractVersions = data.TryGetProperty("resultContractVersions", out JsonElement rc) && rc.ValueKind == JsonValueKind.Array
                ? [.. rc.EnumerateArray().Select(x => x.GetInt32())] : [1],
            OptionsContractVersion = data.TryGetProperty("optionsContractVersion", out JsonElement oc) && oc.ValueKind == JsonValueKind.Number ? oc.GetInt32() : 1,
            DiagnosticScope = data.TryGetProperty("diagnosticScope", out JsonElement ds) && ds.ValueKind == JsonValueKind.String ? ds.GetString() : null,
        };

        // Pflicht-Ergebnistypen der App-Version.
        foreach (string op in new[] { ColourSpacesOperation, OptionalContentOperation, FontsOperation })
            if (!results.TryGetValue(op, out int version) || version != 1)
                throw new KernelWorkerException("protocol-incompatible",
                    $"Host does not offer {op} result v1");
        // Only the three document-level operations and the source mode are required here; other
        // operations are checked per call in RequireOperation.
        if (!sourceModes.Contains(SourceMode))
            throw new KernelWorkerException("protocol-incompatible", "Host does not offer sourceMode guardedPath");
        return hello;
    }

    /// <summary>
    /// Document-level operations go through RunDocumentAsync; the second argument names the request
    /// field passed on to RunJobAsync.
    /// </summary>
    public Task<KernelJobResult<PdfFontsResult>> FontsAsync(string path, PdfFontsQuery query, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunDocumentAsync<PdfFontsResult>(FontsOperation, "fonts", path, query, progress, ct);

    public Task<KernelJobResult<PdfOptionalContentResult>> OptionalContentAsync(string path, PdfOptionalContentQuery query, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunDocumentAsync<PdfOptionalContentResult>(OptionalContentOperation, "optionalContent", path, query, progress, ct);

    public async Task<KernelJobResult<IReadOnlyList<PdfColourSpacesResult>>> ColourSpacesAsync(
        string path, PdfColourSpacesQuery query, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
    {
        // Passing null as the page selection leaves the page set to the worker; the binding still
        // has to match the returned pages.
        KernelJobResult<IReadOnlyList<KernelPageResult<PdfColourSpacesResult>>> pages =
            await RunPagesAsync<PdfColourSpacesResult>(ColourSpacesOperation, "colourSpaces", path, query, null, progress, ct).ConfigureAwait(false);
        // Page indexes and per-page completeness flags are dropped; only the values in page order
        // remain.
        IReadOnlyList<PdfColourSpacesResult> values = pages.Value.Select(p => p.Value).ToList();
        return new KernelJobResult<IReadOnlyList<PdfColourSpacesResult>>(
            values, pages.Binding, pages.JobId, pages.Elapsed, pages.WorkerElapsed);
    }

    /// <summary>Grafikzustand je Seite. <paramref name="project"/> reduziert jedes Seitenergebnis
    /// auf den Anzeige-Auszug.</summary>
    public Task<KernelJobResult<IReadOnlyList<KernelPageResult<PdfGraphicsStateResult>>>> GraphicsStateAsync(
        string path, PdfGraphicsStateQuery query, int[] pages, IProgress<KernelJobSnapshot>? progress, CancellationToken ct,
        Func<PdfGraphicsStateResult, PdfGraphicsStateResult>? project = null)
        => RunPagesAsync<PdfGraphicsStateResult>(GraphicsStateOperation, "graphicsState", path, query, pages, progress, ct, project);

    /// <summary>Bildinstanzen v1 je Seite.</summary>
    public Task<KernelJobResult<IReadOnlyList<KernelPageResult<PdfImageQueryResult>>>> ImagesAsync(
        string path, PdfImageQuery query, int[] pages, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunPagesAsync<PdfImageQueryResult>(ImagesOperation, "images", path, query, pages, progress, ct);

    /// <summary>Seitenfakten v1 je Seite.</summary>
    public Task<KernelJobResult<IReadOnlyList<KernelPageResult<PdfPageFacts>>>> PageFactsAsync(
        string path, PdfPageFactsQuery query, int[] pages, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunPagesAsync<PdfPageFacts>(PageFactsOperation, "pageFacts", path, query, pages, progress, ct);

    /// <summary>OutputIntents v1 des Dokuments.</summary>
    public Task<KernelJobResult<PdfOutputIntentsResult>> OutputIntentsAsync(string path, PdfOutputIntentsQuery query,
        IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunDocumentAsync<PdfOutputIntentsResult>(OutputIntentsOperation, "outputIntents", path, query, progress, ct);

    /// <summary>Seitenbaum v1 des Dokuments.</summary>
    public Task<KernelJobResult<PdfPageTreeResult>> PageTreeAsync(string path, PdfPageTreeQuery query,
        IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunDocumentAsync<PdfPageTreeResult>(PageTreeOperation, "pageTree", path, query, progress, ct);

    /// <summary>Dokumentmetadaten v1.</summary>
    public Task<KernelJobResult<PdfDocumentMetadataResult>> DocumentMetadataAsync(string path,
        PdfDocumentMetadataQuery query, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
        => RunDocumentAsync<PdfDocumentMetadataResult>(DocumentMetadataOperation, "documentMetadata", path, query, progress, ct);

    /// <summary>Farbprofile v1: Dokumentbefund plus je Seite das Seitenergebnis.</summary>
    public async Task<KernelJobResult<(PdfColourProfileDocument Document, IReadOnlyList<KernelPageResult<PdfColourProfilePage>> Pages)>> ColourProfileAsync(
        string path, PdfColourProfileQuery query, int[]? pages, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
    {
        // The query is validated before any host traffic, so an invalid query throws without
        // starting a job.
        query.Validate();
        RequireOperation(ColourProfileOperation);
        using Reader _ = Enter();
        var (data, jobId, jobElapsed, workerElapsed) =
            await RunJobAsync(ColourProfileOperation, "colourProfile", path, query, progress, ct, pages).ConfigureAwait(false);
        // Binding validation, ledger observation and options learning all happen before any result
        // file is read, so they see the binding even when a file later proves invalid.
        KernelResultBinding binding = ParseBinding(data, ColourProfileOperation, Hello!.BuildFingerprint, ResultContract);
        _options.Ledger?.Observe(binding, jobId, path);
        KernelEffectiveOptions.Learn(Hello.BuildFingerprint, ColourProfileOperation, KernelCanonicalJson.Options(query), binding);
        if (!data.TryGetProperty("document", out JsonElement document) || document.ValueKind != JsonValueKind.Object)
            throw Invalid(jobId, "colour profile without document result");
        // The document file is read first; ReadResultFile rejects names that leave the job's
        // result directory.
        PdfColourProfileDocument result = ReadResultFile<PdfColourProfileDocument>(jobId, document.GetProperty("file").GetString() ?? throw Invalid(jobId, "document without file"));
        // Beyond the binding, each colour-profile file carries its own format tag, version and
        // source hash, and all three must agree with the binding.
        if (result.Format != "velvaza.colour-profile-document" || result.Version != 1
            || !string.Equals(result.DocumentSha256, binding.SourceSha256, StringComparison.OrdinalIgnoreCase))
            throw Invalid(jobId, "colour profile document format / source does not match the binding");
        List<KernelPageResult<PdfColourProfilePage>> outcome = new();
        foreach (JsonElement item in data.GetProperty("pages").EnumerateArray())
        {
            string collected = item.GetProperty("file").GetString() ?? throw Invalid(jobId, "page without file");
            // A page is complete unless isComplete is the literal false; a missing flag or any
            // other value counts as complete.
            bool complete = !item.TryGetProperty("isComplete", out JsonElement isComplete) || isComplete.ValueKind != JsonValueKind.False;
            PdfColourProfilePage value = ReadResultFile<PdfColourProfilePage>(jobId, collected);
            int pageIndex = item.GetProperty("pageIndex").GetInt32();
            if (value.Format != "velvaza.colour-profile-page" || value.Version != 1
                || value.PageIndex != pageIndex || !string.Equals(value.DocumentSha256, binding.SourceSha256, StringComparison.OrdinalIgnoreCase))
                throw Invalid(jobId, $"colour profile page {collected} format / index / source does not match the binding");
            outcome.Add(new KernelPageResult<PdfColourProfilePage>(pageIndex, value, complete));
        }
        // Pages may arrive in any order; sorting by index lets them be compared one by one with
        // the binding's page list.
        outcome.Sort((a, b) => a.PageIndex.CompareTo(b.PageIndex));
        // Binding pages are 1-based, result indexes 0-based: indexes [0,2] become [1,3] and must
        // equal binding.Pages [1,3]. The count check runs first, so binding.Pages[i] is never
        // indexed out of range.
        if (outcome.Count != binding.Pages.Length || outcome.Select(p => p.PageIndex + 1).Where((p, i) => p != binding.Pages[i]).Any())
            throw Invalid(jobId, "page results do not match the kernel binding");
        // With an explicit request the binding must match the request exactly, same pages in the
        // same order.
        if (pages != null && !pages.SequenceEqual(binding.Pages))
            throw Invalid(jobId, "worker read other pages than requested");
        // The result directory is deleted only after every check passed; on failure it stays until
        // DisposeAsync removes the whole work directory.
        DeleteResult(jobId);
        return new KernelJobResult<(PdfColourProfileDocument, IReadOnlyList<KernelPageResult<PdfColourProfilePage>>)>(
            (result, outcome), binding, jobId, jobElapsed, workerElapsed);
    }

    /// <summary>
    /// Shared path for per-page operations: check the operation, run the job, validate the binding,
    /// read one file per page, then check pages against binding and request.
    /// </summary>
    private async Task<KernelJobResult<IReadOnlyList<KernelPageResult<T>>>> RunPagesAsync<T>(
        string operation, string field, string path, object query, int[]? selected,
        IProgress<KernelJobSnapshot>? progress, CancellationToken ct, Func<T, T>? project = null)
    {
        // RequireOperation runs before Enter, so an unsupported operation fails without touching
        // the reader count.
        RequireOperation(operation);
        using Reader _ = Enter();
        var (data, jobId, jobElapsed, workerElapsed) =
            await RunJobAsync(operation, field, path, query, progress, ct, selected).ConfigureAwait(false);
        // The binding is checked against the hello's fingerprint and the negotiated contract;
        // Hello is never null after StartAsync returns.
        KernelResultBinding binding = ParseBinding(data, operation, Hello!.BuildFingerprint, ResultContract);
        _options.Ledger?.Observe(binding, jobId, path);
        KernelEffectiveOptions.Learn(Hello.BuildFingerprint, operation, KernelCanonicalJson.Options(query), binding);
        List<(int Index, T Value, bool Complete)> outcome = new();
        foreach (JsonElement item in data.GetProperty("pages").EnumerateArray())
        {
            string collected = item.GetProperty("file").GetString() ?? throw Invalid(jobId, "page without file");
            bool complete = !item.TryGetProperty("isComplete", out JsonElement isComplete) || isComplete.ValueKind != JsonValueKind.False;
            T value = ReadResultFile<T>(jobId, collected);
            // The projection is applied right after each file is read, so only the reduced value
            // is kept.
            outcome.Add((item.GetProperty("pageIndex").GetInt32(), project is null ? value : project(value), complete));
        }
        // Same ordering and 1-based comparison as ColourProfileAsync: for example indexes [4,1]
        // sort to [1,4] and map to [2,5].
        outcome.Sort((a, b) => a.Index.CompareTo(b.Index));
        // Only per-page checks here; unlike ColourProfileAsync, page values carry no own hash or
        // format check.
        if (outcome.Count != binding.Pages.Length || outcome.Select(p => p.Index + 1).Where((p, i) => p != binding.Pages[i]).Any())
            throw Invalid(jobId, "page results do not match the kernel binding");
        // A null selection skips this check, leaving the page set to the worker.
        if (selected is not null && !selected.SequenceEqual(binding.Pages))
            throw Invalid(jobId, "worker read other pages than requested");
        // Deletion comes before building the returned list; the values are already held in memory.
        DeleteResult(jobId);
        IReadOnlyList<KernelPageResult<T>> copy = [.. outcome.Select(static p => new KernelPageResult<T>(p.Index, p.Value, p.Complete))];
        return new KernelJobResult<IReadOnlyList<KernelPageResult<T>>>(copy, binding, jobId, jobElapsed, workerElapsed);
    }

    /// <summary>Verlangt, dass der Host die Operation in Ergebnisversion 1 anbietet.</summary>
    private void RequireOperation(string operation)
    {
        // Operations not listed in the hello, or listed with a version other than 1, fail before
        // any job is started.
        if (!Hello!.ResultVersions.TryGetValue(operation, out int version) || version != 1)
            throw new KernelWorkerException("protocol-incompatible",
                $"Host does not offer {operation} result v1");
    }

    /// <summary>
    /// Document-level variant: one result file described by the manifest's document entry, read
    /// after the same binding checks as the page path.
    /// </summary>
    private async Task<KernelJobResult<T>> RunDocumentAsync<T>(
        string operation, string field, string path, object query, IProgress<KernelJobSnapshot>? progress, CancellationToken ct)
    {
        RequireOperation(operation);
        using Reader _ = Enter();
        var (data, jobId, jobElapsed, workerElapsed) =
            await RunJobAsync(operation, field, path, query, progress, ct).ConfigureAwait(false);
        KernelResultBinding binding = ParseBinding(data, operation, Hello!.BuildFingerprint, ResultContract);
        _options.Ledger?.Observe(binding, jobId, path);
        KernelEffectiveOptions.Learn(Hello.BuildFingerprint, operation, KernelCanonicalJson.Options(query), binding);
        // The document entry must be a JSON object with a file name; anything else is an invalid
        // result.
        if (!data.TryGetProperty("document", out JsonElement document) || document.ValueKind != JsonValueKind.Object)
            throw Invalid(jobId, "document result missing");
        T result = ReadResultFile<T>(jobId, document.GetProperty("file").GetString() ?? throw Invalid(jobId, "document without file"));
        // Result files are removed once parsed; DeleteResult ignores IO failures.
        DeleteResult(jobId);
        return new KernelJobResult<T>(result, binding, jobId, jobElapsed, workerElapsed);
    }

    /// <summary>Abbruch mit Bestätigungskappe: cancel senden und bis zur Kappe den Status abfragen. Bleibt
    /// die Bestätigung aus, wird der Host-Baum beendet — der App-Abbruch hängt nie von sauberer
    /// Prozessbeendigung ab.</summary>
    private async Task StopJobAsync(string jobId)
    {
        // Nothing to cancel when the host is already dead.
        if (IsDead) return;
        Stopwatch clock = Stopwatch.StartNew();
        try
        {
            using CancellationTokenSource limit = new(_options.CancelConfirmTimeout);
            // The cancel reply and every status reply share the confirm deadline; when it passes,
            // the caller token of RequestAsync is cancelled, so the OperationCanceledException
            // propagates instead of being turned into a stall.
            JsonElement reply = await RequestAsync(new JsonObject { ["op"] = "cancel", ["jobId"] = jobId }, limit.Token).ConfigureAwait(false);
            while (!limit.IsCancellationRequested)
            {
                // An error reply throws through Ok and ends in the catch below, which also leads
                // to the kill.
                KernelJobSnapshot snapshot = Snapshot(Ok(reply, jobId));
                // The stop counts as confirmed only when the job is terminal and its worker
                // process is gone.
                if (snapshot.IsTerminal && !snapshot.WorkerAlive)
                {
                    _options.Log?.Invoke($"Kernel job {jobId} stopped in {clock.ElapsedMilliseconds} ms ({snapshot.State})");
                    return;
                }
                // Between status polls the delay also honours the deadline, so the loop cannot
                // outlast CancelConfirmTimeout.
                await Task.Delay(_options.PollInterval, limit.Token).ConfigureAwait(false);
                // Bestätigung wiederholt abfragen.
                reply = await RequestAsync(new JsonObject { ["op"] = "status", ["jobId"] = jobId }, limit.Token).ConfigureAwait(false);
            }
        }
        catch (Exception ex) when (ex is OperationCanceledException or KernelWorkerException or IOException or InvalidOperationException)
        {
            // Timeouts, host errors and closed pipes are logged and then handled like a missing
            // confirmation.
            _options.Log?.Invoke($"Kernel job {jobId}: stop not confirmed ({ex.GetType().Name}: {ex.Message})");
        }
        // Reached on a failed request or when the deadline passes inside the loop.
        _options.Log?.Invoke($"Kernel job {jobId}: stop not confirmed in {_options.CancelConfirmTimeout.TotalSeconds:F0} s; killing the kernel host tree (pid {_process.Id})");
        // Marked dead before killing, so waiting and new requests fail with this reason and not
        // with a generic stop.
        MarkDead("killed after an unconfirmed cancel");
        _process.KillTree();
    }

    /// <summary>Bildet einen Jobfehler auf die passende App-Ausnahme ab.</summary>
    public static Exception MapError(KernelJobError error, string jobId, CancellationToken ct = default) => error.Code switch
    {
        "source-changed" => new PdfRevisionChangedException(),
        "cancelled" => new OperationCanceledException(error.Message, ct),
        // Lizenzcodes auf die Lizenzausnahme abbilden.
        _ when LicenseDeniedException.FromWorkerCode(error.Code) is { } denied => denied,
        _ => new KernelWorkerException(KernelErrorCodes.All.Contains(error.Code) ? error.Code : "host-job-failed", error.Code + ": " + error.Message, jobId),
    };

    /// <summary>
    /// Prüft die v2-Bindung eines Ergebnisses gegen die Erwartung: Operation, Kontrakt, Quellmodus,
    /// Fingerabdruck und Quell-Hash. Statisch und testbar.
    /// </summary>
    public static KernelResultBinding ParseBinding(JsonElement manifest, string operation,
                                                   string buildFingerprint, int resultContract = 1)
    {
        // A missing jobId gives an empty id in error messages; it does not reject the manifest.
        string jobId = manifest.TryGetProperty("jobId", out JsonElement j) ? j.GetString() ?? "" : "";
        if (!manifest.TryGetProperty("kernel", out JsonElement binding)
            || binding.ValueKind != JsonValueKind.Object)
            throw Invalid(jobId, "v2 result without kernel binding");
        KernelResultBinding result = new(
            SourceSha256: binding.GetProperty("sourceSha256").GetString() ?? "",
            BuildFingerprint: binding.GetProperty("identity").GetProperty("buildFingerprint").GetString() ?? "",
            Operation: binding.GetProperty("operation").GetString() ?? "",
            ResultContractVersion: binding.GetProperty("resultContractVersion").GetInt32(),
            SourceMode: binding.GetProperty("sourceMode").GetString() ?? "",
            EffectiveOptionsCanonical: KernelCanonicalJson.Canonical(binding.GetProperty("effectiveOptions")),
            Pages: binding.GetProperty("pages").EnumerateArray().Select(p => p.GetInt32()).ToArray())
        {
            // The options contract defaults to 1 when absent or not a number; the summary counts
            // as complete unless isComplete is the literal false.
            OptionsContractVersion = binding.TryGetProperty("optionsContractVersion", out JsonElement oc) && oc.ValueKind == JsonValueKind.Number ? oc.GetInt32() : 1,
            SummaryComplete = !(manifest.GetProperty("summary").TryGetProperty("isComplete", out JsonElement sc) && sc.ValueKind == JsonValueKind.False),
        };
        // The summary's document hash is the reference for both the binding's source hash and the
        // diagnostics' hash.
        string documentSha256 = manifest.GetProperty("summary").GetProperty("documentSha256").GetString() ?? "";
        // Ergebnis 2 bringt Diagnostik v2; Ergebnis 1 darf keine tragen.
        if (resultContract >= 2)
        {
            // Contract 2 requires diagnostics v2 whose document hash equals the summary hash;
            // untrusted diagnostics together with a complete summary are rejected.
            var (coreHashTrust, diagnostics) = ParseDiagnostics(manifest, jobId);
            if (!string.Equals(coreHashTrust.Item1, documentSha256, StringComparison.OrdinalIgnoreCase)
                || (!diagnostics.IsTrusted && result.SummaryComplete))
                throw Invalid(jobId, "result 2 diagnostics do not match the summary (source SHA / trust vs isComplete)");
            result = result with { Diagnostics = diagnostics };
        }
        else if (manifest.TryGetProperty("diagnostics", out JsonElement legacy)
                 && legacy.ValueKind == JsonValueKind.Object)
            throw Invalid(jobId, "result 2 diagnostics in a result-1 reply");
        // All five checks must pass. A source hash of any length other than 64 is rejected, so two
        // equal but empty hashes cannot pass the final comparison.
        if (result.Operation != operation || result.ResultContractVersion != resultContract
            || result.SourceMode != SourceMode
            || !string.Equals(result.BuildFingerprint, buildFingerprint, StringComparison.OrdinalIgnoreCase)
            || result.SourceSha256.Length != 64 // kein leerer Vergleich: jede Bindung trägt den echten Hash
            || !string.Equals(result.SourceSha256, documentSha256, StringComparison.OrdinalIgnoreCase))
            throw Invalid(jobId, $"kernel binding does not match the request ({result.Operation}, v{result.ResultContractVersion}, {result.SourceMode})");
        return result;
    }

    /// <summary>v2-Diagnostik aus dem Ergebnismanifest. Jede Id der lokalen Deckung muss eine bekannte
    /// lokale Diagnose sein.</summary>
    private static ((string Sha256, string Trust) Document, KernelDiagnostics Diagnostics) ParseDiagnostics(JsonElement manifest, string jobId)
    {
        // Diagnostics must be an object with version exactly 2; ParseBinding calls this only for
        // contract 2.
        if (!manifest.TryGetProperty("diagnostics", out JsonElement diag)
            || diag.ValueKind != JsonValueKind.Object
            || !diag.TryGetProperty("version", out JsonElement v) || v.GetInt32() != 2)
            throw Invalid(jobId, "result 2 without diagnostics v2");
        JsonElement document = diag.GetProperty("document");
        string trust = document.GetProperty("documentTrust").GetString() ?? "";
        // Only three trust values are accepted; any other string, including empty, makes the
        // result invalid.
        if (trust is not ("original" or "recovered" or "unknown"))
            throw Invalid(jobId, "unknown documentTrust " + trust);
        IReadOnlyList<KernelDocumentDiagnostic> docDiag = document.TryGetProperty("documentDiagnostics", out JsonElement dd) && dd.ValueKind == JsonValueKind.Array
            ? dd.EnumerateArray().Select(x => new KernelDocumentDiagnostic(
                    StringOrEmpty(x, "id"), StringOrEmpty(x, "code"), StringOrEmpty(x, "category"), StringOrEmpty(x, "message")))
                .ToList()
            : new List<KernelDocumentDiagnostic>();
        IReadOnlyList<KernelLocalDiagnostic> locals = diag.TryGetProperty("localDiagnostics", out JsonElement ld) && ld.ValueKind == JsonValueKind.Array
            ? ld.EnumerateArray().Select(x => new KernelLocalDiagnostic(
                    StringOrEmpty(x, "id"), StringOrEmpty(x, "code"), StringOrEmpty(x, "message"), StringOrEmpty(x, "affectedScope"), IntOrNull(x, "pageIndex"),
                    x.TryGetProperty("aspect", out JsonElement a) && a.ValueKind == JsonValueKind.String ? a.GetString() : null))
                .ToList()
            : new List<KernelLocalDiagnostic>();
        // Missing arrays become empty lists; a coverage entry is complete only when isComplete is
        // the literal true.
        IReadOnlyList<KernelLocalCoverage> coverage = diag.TryGetProperty("localCoverage", out JsonElement lc) && lc.ValueKind == JsonValueKind.Array
            ? lc.EnumerateArray().Select(x => new KernelLocalCoverage(
                    IntOrNull(x, "pageIndex"), x.TryGetProperty("isComplete", out JsonElement c) && c.ValueKind == JsonValueKind.True,
                    x.TryGetProperty("localDiagnosticIds", out JsonElement ids) && ids.ValueKind == JsonValueKind.Array
                        ? ids.EnumerateArray().Select(i => i.GetString() ?? "").ToList() : new List<string>()))
                .ToList()
            : new List<KernelLocalCoverage>();
        // Jede Deckungseintrags-Id muss unter den exakten lokalen Diagnosen stehen.
        HashSet<string> known = locals.Select(l => l.Id).ToHashSet(StringComparer.Ordinal);
        // Example: coverage ids ["L1","L2"] with only "L1" among the local diagnostics is
        // rejected; the comparison is ordinal, so case matters.
        if (coverage.SelectMany(c => c.LocalDiagnosticIds).Any(id => !known.Contains(id)))
            throw Invalid(jobId, "local coverage refers to an unknown local diagnostic");
        // The document hash and trust are returned separately so ParseBinding can compare them
        // with the summary.
        return ((StringOrEmpty(document, "documentSha256"), trust), new KernelDiagnostics(trust, docDiag,
            document.TryGetProperty("detailsTruncated", out JsonElement dt) && dt.ValueKind == JsonValueKind.True,
            coverage, locals));
    }

    /// <summary>Ergebnisdatei v1: aus dem Auftragsverzeichnis holen und parsen. Eine Datei außerhalb des
    /// Jobs, unlesbar oder ohne gültigen Inhalt ist ein ungültiges Ergebnis.</summary>
    private T ReadResultFile<T>(string jobId, string file)
    {
        // Any ".." substring or rooted name is rejected, including harmless names such as
        // "a..json", so a file name can only address the job's result directory.
        if (file.Contains("..") || Path.IsPathRooted(file))
            throw Invalid(jobId, "result file outside the job");
        // Result files are expected at work directory / job id / result / file name.
        string source = Path.Combine(_workDirectory, jobId, "result", file);
        try
        {
            long started = Stopwatch.GetTimestamp();
            using FileStream stream = File.OpenRead(source);
            // Bytes are counted as soon as the file opens, so a file that then fails to parse
            // still adds its size; ticks and file count only grow on success.
            Interlocked.Add(ref _resultBytesRead, stream.Length);
            // A JSON null document deserializes to null and is reported as an empty result; that
            // exception is not caught by the filter below.
            T value = JsonSerializer.Deserialize<T>(stream, Json) ?? throw Invalid(jobId, "empty result " + file);
            Interlocked.Add(ref _resultReadTicks, Stopwatch.GetTimestamp() - started);
            Interlocked.Increment(ref _resultFilesRead);
            return value;
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException or NotSupportedException)
        {
            throw Invalid(jobId, "result " + file + " unreadable: " + ex.Message);
        }
    }

    /// <summary>
    /// Best effort: a directory that cannot be removed now is left for DisposeAsync, which deletes
    /// the whole work directory.
    /// </summary>
    private void DeleteResult(string jobId)
    {
        try
        {
            Directory.Delete(Path.Combine(_workDirectory, jobId, "result"), recursive: true);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
    }

    /// <summary>Zeichenkettenfeld oder leer.</summary>
    internal static string StringOrEmpty(JsonElement e, string name)
        => e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() ?? "" : "";

    /// <summary>
    /// A non-numeric value gives null; a number outside the Int32 range makes GetInt32 throw.
    /// </summary>
    internal static int? IntOrNull(JsonElement e, string name)
        => e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : null;

    /// <summary>Statusantwort in einen Snapshot übersetzen (statisch, testbar); ohne jobId/state ist sie ungültig.</summary>
    public static KernelJobSnapshot Snapshot(JsonElement data)
    {
        // Uses the shared profile, so enum states may arrive as camelCase text or as numbers.
        KernelJobSnapshot? snapshot = JsonSerializer.Deserialize<KernelJobSnapshot>(data, Json);
        if (snapshot is null) throw new KernelWorkerException("result-invalid", "Empty status");
        // Only the presence of jobId and state is checked; other fields keep their deserialized
        // defaults.
        if (string.IsNullOrEmpty(snapshot.JobId) || string.IsNullOrEmpty(snapshot.State))
            throw new KernelWorkerException("result-invalid", "Status without jobId/state");
        return snapshot;
    }

    /// <summary>Antwortdaten nach Erfolg/Fehler trennen.</summary>
    private static JsonElement Ok(JsonElement reply, string jobId)
    {
        // Requires the ok field; a reply without it throws from GetProperty instead of being
        // mapped.
        if (reply.GetProperty("ok").GetBoolean()) return reply.GetProperty("data");
        throw ErrorOf(reply, jobId);
    }

    private static Exception ErrorOf(JsonElement reply, string? jobId)
    {
        // Defaults stay when the reply has no error object or the object lacks code or message.
        string code = "host-job-failed", message = "Request failed";
        if (reply.TryGetProperty("error", out JsonElement error) && error.ValueKind == JsonValueKind.Object)
        {
            code = error.TryGetProperty("code", out JsonElement cd) ? cd.GetString() ?? code : code;
            message = error.TryGetProperty("message", out JsonElement md) ? md.GetString() ?? message : message;
        }
        // License codes become the license exception first; other codes are kept only if listed in
        // KernelErrorCodes.All, otherwise they fall back to host-job-failed while the original
        // code stays in the message.
        return (Exception?)LicenseDeniedException.FromWorkerCode(code)
               ?? new KernelWorkerException(KernelErrorCodes.All.Contains(code) ? code : "host-job-failed", code + ": " + message, jobId);
    }

    /// <summary>
    /// Sends one JSON line and waits for the line with the same id. Caller cancellation propagates
    /// as OperationCanceledException; timeout or dispose becomes a KernelWorkerException.
    /// </summary>
    private async Task<JsonElement> RequestAsync(JsonObject request, CancellationToken ct)
    {
        ThrowIfDead();
        // Ids are "a1", "a2" and so on, unique for the session's lifetime.
        string requestId = "a" + Interlocked.Increment(ref _nextId);
        request["id"] = requestId;
        // Continuations run asynchronously, so ReadLoop's TrySetResult never runs the caller's
        // code on the reader task and blocks further replies.
        TaskCompletionSource<JsonElement> tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
        // The waiter is registered before writing, so a reply that arrives at once still finds it.
        _pending[requestId] = tcs;
        try
        {
            string line = request.ToJsonString();
            // The caller token only covers the wait for the gate; once the line is being written,
            // it is finished.
            await _writeGate.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                await _process.StandardInput.WriteLineAsync(line).ConfigureAwait(false);
            }
            catch (IOException ex)
            {
                // A failed write means the pipe is gone; every waiter, including this one, is
                // failed.
                MarkDead("stdin closed: " + ex.Message);
                throw new KernelWorkerException("host-stopped", "Kernel host is gone");
            }
            finally
            {
                _writeGate.Release();
            }
            using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(ct, _dispose.Token);
            // The timeout starts after the write, so time spent waiting for the write gate does
            // not count against RequestTimeout.
            timeout.CancelAfter(_options.RequestTimeout);
            try
            {
                // MarkDead can also end this wait early by failing the waiter with host-stopped.
                return await tcs.Task.WaitAsync(timeout.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
            {
                // Dispose or an earlier death ended the wait, so the stored reason is reported
                // instead of a stall.
                if (_deadReason != null)
                    throw new KernelWorkerException("host-stopped", "Kernel host stopped: " + _deadReason);
                // A missing reply within RequestTimeout counts as a stall: the host is marked dead
                // and its tree killed, so later requests fail fast.
                MarkDead("no reply in " + _options.RequestTimeout.TotalSeconds.ToString() + " s");
                _process.KillTree();
                throw new KernelWorkerException("worker-stalled",
                    $"Kernel host did not answer {request["op"]} in {_options.RequestTimeout.TotalSeconds:F0} s");
            }
        }
        finally
        {
            // Always removed, so a late reply to a timed-out request finds no waiter and is
            // dropped by ReadLoop.
            _pending.TryRemove(requestId, out _);
        }
    }

    /// <summary>
    /// Runs until stdout closes; each line must be a JSON object whose id string matches a pending
    /// request.
    /// </summary>
    private async Task ReadLoop()
    {
        try
        {
            while (await _process.StandardOutput.ReadLineAsync() is { } line)
            {
                JsonElement doc;
                try
                {
                    using JsonDocument parsed = JsonDocument.Parse(line);
                    // Clone keeps the element valid after the JsonDocument is disposed at the end
                    // of this block.
                    doc = parsed.RootElement.Clone();
                }
                catch (JsonException)
                {
                    _options.Log?.Invoke("Kernel host wrote a non-JSON line; ignored");
                    continue;
                }
                // Lines without id or with an unknown id are dropped. A non-string id makes
                // GetString throw, which ends the loop and marks the host dead.
                if (doc.TryGetProperty("id", out JsonElement id)
                    && id.GetString() is { } key && _pending.TryGetValue(key, out TaskCompletionSource<JsonElement>? waiter))
                    waiter.TrySetResult(doc);
            }
            // End of stdout means no further replies can arrive, so every pending request is
            // failed.
            MarkDead("host closed its output");
        }
        catch (Exception ex)
        {
            MarkDead("reader: " + ex.Message);
        }
    }

    private async Task ErrorLoop()
    {
        try
        {
            while (await _process.StandardError.ReadLineAsync() is { } line)
            {
                // Lange Zeilen werden für das Log auf 500 Zeichen gekürzt.
                if (line.Length > 0)
                    _options.Log?.Invoke("Kernel host stderr: " + (line.Length > 500 ? line[..500] + "…" : line));
            }
        }
        catch
        {
            // stderr ist nur Diagnostik; Ende ist kein Protokollfehler.
        }
    }

    /// <summary>
    /// Only the first reason is kept; every call still fails the waiters pending at that moment.
    /// </summary>
    private void MarkDead(string reason)
    {
        _deadReason ??= reason;
        // TrySetException leaves waiters that already got a reply unchanged.
        foreach ((_, TaskCompletionSource<JsonElement> waiter) in _pending)
            waiter.TrySetException(new KernelWorkerException("host-stopped", "Kernel host stopped: " + reason));
    }

    private void ThrowIfDead()
    {
        if (_deadReason != null)
            throw new KernelWorkerException("host-stopped", "Kernel host stopped: " + _deadReason);
        // Catches an exit that ReadLoop has not reported yet.
        if (_process.HasExited)
        {
            MarkDead("host exited");
            throw new KernelWorkerException("host-stopped", "Kernel host exited");
        }
    }

    /// <summary>Kein neuer Service nach Schließbeginn: ein später Aufruf bekommt den geteilten Fehler.</summary>
    private Reader Enter()
    {
        // Once disposal has started, new service calls are refused instead of reading from a
        // directory about to be deleted.
        if (Volatile.Read(ref _disposed) != 0)
            throw new KernelWorkerException("host-stopped", "Kernel host is shutting down");
        // Incremented after the disposed check; DisposeAsync sets the flag first and waits for
        // this counter afterwards.
        Interlocked.Increment(ref _readers);
        return new Reader(this);
    }

    /// <summary>Synchron, ohne Warten: markiert den Host als beendet und beendet den Prozessbaum.</summary>
    public void KillHostTree()
    {
        // Marked dead first, so waiting requests fail with this reason and not with a timeout.
        MarkDead("host tree killed by the App");
        _process.KillTree();
    }

    /// <summary>
    /// Shutdown order: polite shutdown if the host is alive, mark dead, cancel waits, dispose the
    /// process, await the loops, wait for readers, delete the work directory.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Only the first call does the work; later or concurrent calls return at once.
        if (Interlocked.Exchange(ref _disposed, 1) != 0) return;
        if (!IsDead)
        {
            try
            {
                using CancellationTokenSource cts = new(TimeSpan.FromSeconds(2));
                // The shutdown request gets 2 s for its reply and the exit then 3 s more; any
                // failure falls through to the forced path below.
                await RequestAsync(new JsonObject { ["op"] = "shutdown" }, cts.Token).ConfigureAwait(false);
                await _process.Exited.WaitAsync(TimeSpan.FromSeconds(3)).ConfigureAwait(false);
            }
            catch
            {
                // Der Baum wird unten ohnehin weggeschnitten.
            }
        }
        // Fails any request still waiting before the dispose token cancels the remaining waits.
        MarkDead("disposed");
        _dispose.Cancel();
        _process.Dispose();
        // The loops get up to 2 s to notice closed pipes; a timeout or fault is ignored.
        try { await Task.WhenAll(_reader, _errors).WaitAsync(TimeSpan.FromSeconds(2)).ConfigureAwait(false); }
        catch { /* geschlossene Pipes räumen sich später */ }
        // Auf Leser von Dateien im Arbeitsverzeichnis warten, bevor es gelöscht wird.
        for (int i = 0; i < 100 && Volatile.Read(ref _readers) > 0; i++)
            await Task.Delay(50).ConfigureAwait(false);
        // Readers get up to 100 × 50 ms = 5 s to finish before the work directory is removed.
        TryDelete(_workDirectory);
        _dispose.Dispose();
    }

    /// <summary>
    /// JSON-Profil für Status und Ergebnisdateien: Web-Voreinstellungen, Enums als camelCase-Text
    /// (Zahlen erlaubt), Tiefe bis 512.
    /// </summary>
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        MaxDepth = 512,
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, allowIntegerValues: true) },
    };

    private static void TryDelete(string directory)
    {
        // Ein Virenscanner kann eine Datei noch offen halten; kurz wiederholen, danach aufgeben.
        for (int attempt = 0; attempt < 5; attempt++)
        {
            try
            {
                // A directory that does not exist counts as success; at most 5 tries about 100 ms
                // apart, then the directory is left behind.
                if (Directory.Exists(directory)) Directory.Delete(directory, recursive: true);
                return;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// Every validation failure uses the result-invalid code and carries the job id.
    /// </summary>
    private static KernelWorkerException Invalid(string jobId, string message)
        => new("result-invalid", message, jobId);
}
