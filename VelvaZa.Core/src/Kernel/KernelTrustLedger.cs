namespace VelvaZa.Core.Kernel;

using System.Globalization;
using VelvaZa.Core.Analysis;

public sealed class KernelTrustLedger
{
    /// <summary>The issue code every trust reporting path uses (UI label, analysis warning,
    /// results, CLI, and the aggregate batch report), keeping every surface filterable on
    /// the same value the worker reports.</summary>
    public const string DocumentTrustCode = "KERNEL_DOCUMENT_TRUST";

    /// <summary>
    /// Process-wide instance, so every job and surface reads the same record.
    /// </summary>
    public static KernelTrustLedger Shared { get; } = new();

    public event Action<Revision>? Changed;

    /// <summary>
    /// One line per revision *worsening*, not per job: a batch job is the same revision, so
    /// per-job logging would repeat the identical recovered-trust details line for every file.
    /// </summary>
    public Action<string>? Log { get; set; }

    /// <summary>
    /// Unknown and null strings rank 0, the same as "original".
    /// </summary>
    public static int Rank(string trust) => trust switch
    {
        "recovered" => 2,
        "unknown" => 1,
        _ => 0,
    };

    /// <summary>
    /// Records the trust consequences of a completed job, keyed by the source revision the
    /// binding fingerprints. Returns the revision so one job binds it as an issue subject.
    /// </summary>
    /// <param name="inputPath">
    /// The job's input path: "this file's current trust" survives re-export even when the
    /// file never matched a batch report or a job's tagged outputs.
    /// </param>
    public Revision Observe(KernelResultBinding binding, string jobId, string? inputPath = null)
    {
        var diagnostics = binding.Diagnostics;
        // Without diagnostics, nothing is recorded, logged or raised, and the caller receives
        // null.
        if (diagnostics is null)
        {
            return null!;
        }

        // Case is normalized so that hex digests differing only in letter case land on the same
        // revision. Get applies the same rule, so either case finds it.
        var key = (
            binding.SourceSha256.ToUpperInvariant(),
            binding.BuildFingerprint.ToLowerInvariant());
        var origin = new Origin(jobId, binding.Operation);
        Revision revision;
        var worsened = false;
        var log = new List<string>();
        lock (_gate)
        {
            if (!_revisions.TryGetValue(key, out revision!))
            {
                _revisions[key] = revision = new Revision
                {
                    SourceSha256 = key.Item1,
                    BuildFingerprint = key.Item2,
                };
                // A new revision counts as worsened so Changed fires on its first observation,
                // even when trust stays "original".
                worsened = true;
            }

            // Keyed by the input path, so the job's own rebinds (import, then results
            // exports, each tagged with its own output revision) keep resolving the file's
            // current revision.
            if (inputPath is not null)
            {
                // Paths are made absolute and compared case-insensitively. A later job on the same
                // file repoints the path to its newest key.
                _byPath[Path.GetFullPath(inputPath)] = key;
            }

            // Origin is a record: the same job and operation are listed once however often it
            // reports.
            if (!revision.Jobs.Contains(origin))
            {
                revision.Jobs.Add(origin);
            }

            string? trust = diagnostics.DocumentTrust;
            // Trust only ever rises: "recovered" outranks "unknown", and everything else ranks 0.
            // For example, unknown then recovered gives recovered, but recovered then unknown
            // stays recovered. Null or unrecognized values never replace the current trust.
            if (Rank(trust) > Rank(revision.Trust))
            {
                log.Add($"trust {revision.Trust} -> {trust}");
                revision.Trust = trust;
                worsened = true;
            }

            if (diagnostics.DetailsTruncated && !revision.DetailsTruncated)
            {
                revision.DetailsTruncated = true;
                worsened = true;
            }

            foreach (var document in diagnostics.DocumentDiagnostics)
            {
                // Deduplicated by Id alone, so the first report's code, category and message are
                // kept. A later job with the same Id only adds its origin and is not logged.
                var observation = revision.Observations.FirstOrDefault(o => o.Id == document.Id);
                if (observation is null)
                {
                    revision.Observations.Add(observation = new Observation
                    {
                        Id = document.Id,
                        Code = document.Code,
                        Category = document.Category,
                        Message = document.Message,
                    });
                    log.Add($"{document.Id} {document.Code} {document.Category}: {document.Message}");
                    worsened = true;
                }

                if (!observation.Origins.Contains(origin))
                {
                    observation.Origins.Add(origin);
                }
            }

            foreach (var coverage in diagnostics.LocalCoverage)
            {
                // Coverage without a page index is ignored. SortedSet.Add returns false for a page
                // already recorded, so repeats do not count as worsening.
                if (!coverage.IsComplete && coverage.PageIndex is { } coveredPage
                    && revision.IncompletePages.Add(coveredPage))
                {
                    worsened = true;
                }
            }

            foreach (var local in diagnostics.LocalDiagnostics)
            {
                var limit = new LocalLimit(
                    local.PageIndex, local.Aspect, local.Code, local.Message, local.AffectedScope);
                // LocalLimit is a record, so Contains compares all five fields by value. A limit
                // differing only in message is added again.
                if (!revision.LocalLimits.Contains(limit))
                {
                    revision.LocalLimits.Add(limit);
                    worsened = true;
                }
            }
        }

        // Only trust rises and new observations are logged. New truncation, pages or local limits
        // raise Changed without a log line. Both callbacks run after the lock is released.
        if (log.Count > 0)
        {
            // The digest is shortened to 12 characters. Math.Min lets a fingerprint shorter than
            // 12 characters pass without a range error.
            Log?.Invoke(
                $"Kernel diagnostics {key.Item1[..12]}… / {key.Item2[..Math.Min(12, key.Item2.Length)]}… job {jobId} ({binding.Operation}): " +
                string.Join("; ", log));
        }

        if (worsened)
        {
            Changed?.Invoke(revision);
        }

        return revision;
    }

    public Revision? Get(string sourceSha256, string buildFingerprint)
    {
        lock (_gate)
        {
            return _revisions.TryGetValue((sourceSha256.ToUpperInvariant(), buildFingerprint.ToLowerInvariant()), out var r)
                ? r
                : null;
        }
    }
    /// <summary>
    /// Resolves through the path's stored key, so it yields null once Clear has emptied both maps.
    /// </summary>
    public Revision? ForPath(string path)
    {
        lock (_gate)
        {
            return _byPath.TryGetValue(Path.GetFullPath(path), out var key) &&
                _revisions.TryGetValue(key, out var r) ? r : null;
        }
    }

    public void Clear()
    {
        lock (_gate)
        {
            _revisions.Clear();
            _byPath.Clear();
        }
    }

    /// <summary>The local-trust warning, or null for a clean revision.</summary>
    public static AnalysisWarning? Warning(Revision? r) =>
        r is { IsTrusted: false } ? Warning(r.Trust) : null;

    /// <summary>The local-trust warning for a bound document, or null when it reports none.</summary>
    public static AnalysisWarning? Warning(string? trust) => trust switch
    {
        "recovered" => new AnalysisWarning
        {
            Level = WarningLevel.Warning,
            Code = DocumentTrustCode,
            Message = "Document trust recovered: the kernel read the file after repairing its structure",
            MessageRu = KernelTrustText.Recovered,
        },
        "unknown" => new AnalysisWarning
        {
            Level = WarningLevel.Warning,
            Code = DocumentTrustCode,
            Message = "Document trust unknown: the kernel read the file with backend warnings (limited confidence)",
            MessageRu = KernelTrustText.Unknown,
        },
        _ => null,
    };

    /// <summary>The trust disclosure tooltip text, from the ledger.</summary>
    public static string Details(Revision r)
    {
        var lines = new List<string>
        {
            "trust: " + r.Trust,
            "source SHA-256: " + r.SourceSha256,
            "buildFingerprint: " + r.BuildFingerprint,
            "jobs: " + string.Join(", ", r.Jobs.Select(j => $"{j.Operation} {j.JobId}")),
        };
        foreach (var observation in r.Observations)
        {
            lines.Add(
                $"{observation.Code} [{observation.Category}] {observation.Id}: {observation.Message} " +
                $"(jobs: {string.Join(", ", observation.Origins.Select(o => o.Operation))})");
        }

        if (r.DetailsTruncated)
        {
            lines.Add("detailsTruncated: true (the worker kept only part of the details)");
        }

        foreach (var limit in r.LocalLimits)
        {
            lines.Add(
                $"local: page {(limit.PageIndex + 1)?.ToString(CultureInfo.InvariantCulture) ?? "-"} " +
                $"{limit.Aspect} {limit.Code} {limit.AffectedScope}: {limit.Message}");
        }

        return string.Join("\n", lines);
    }
    public sealed record Origin(string JobId, string Operation);
    public sealed class Observation
    {
        public required string Id { get; init; }
        public required string Code { get; init; }
        public required string Category { get; init; }
        public required string Message { get; init; }
        public List<Origin> Origins { get; } = new();
    }
    public sealed record LocalLimit(
        int? PageIndex, string Aspect, string Code, string Message, string AffectedScope);
    public sealed class Revision
    {
        public required string SourceSha256 { get; init; }
        public required string BuildFingerprint { get; init; }
        /// <summary>
        /// A revision starts as "original" and is trusted only while Trust keeps that value.
        /// </summary>
        public string Trust { get; internal set; } = "original";
        public bool DetailsTruncated { get; internal set; }

        /// <summary>
        /// Kernel-wide observations, deduped by diagnostic id across jobs, with the
        /// origin of every job that reported each one.
        /// </summary>
        public List<Observation> Observations { get; } = new();
        public List<Origin> Jobs { get; } = new();

        /// <summary>
        /// Local coverage limits: diagnostics raised while working on specific pages
        /// (covered content hidden by layers, annotations the engine could not read).
        /// Unlike kernel-wide aspects these concern part of the document, so the trust
        /// marker shows the first affected page rather than a kernel aspect.
        /// </summary>
        public List<LocalLimit> LocalLimits { get; } = new();
        public SortedSet<int> IncompletePages { get; } = new();
        public bool IsTrusted => Trust == "original";
    }

    private readonly object _gate = new();
    private readonly Dictionary<(string, string), Revision> _revisions = new();
    private readonly Dictionary<string, (string, string)> _byPath =
        new(StringComparer.OrdinalIgnoreCase);
}

/// <summary>The kernel trust wording shown in the UI, one place for both surfaces.</summary>
public static class KernelTrustText
{
    public static string Recovered => VelvaZa.Localization.Texts.Common.KernelTrustText_Recovered;
    public static string Unknown => VelvaZa.Localization.Texts.Common.KernelTrustText_Unknown;
    public static string DetailsHeader => VelvaZa.Localization.Texts.Common.KernelTrustText_DetailsHeader;
    public static string LocalPages => VelvaZa.Localization.Texts.Common.KernelTrustText_LocalPages;
}
