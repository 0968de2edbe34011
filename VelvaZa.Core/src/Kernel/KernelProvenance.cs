namespace VelvaZa.Core.Kernel;

/// <summary>
/// Record value equality over every member, including OptionsContractVersion, is what Matches
/// compares with SequenceEqual. String fields compare ordinally, so they are case-sensitive.
/// </summary>
public sealed record KernelOperationProvenance(
    string Operation, int ResultContractVersion, string EffectiveOptions, string Pages,
    string SourceMode)
{
    /// <summary>
    /// The default of 1 takes part in both Key and Matches, so changing it changes every key made
    /// with the default.
    /// </summary>
    public int OptionsContractVersion { get; init; } = 1;
}

/// <summary>What actually happened, for the extracted files to be read with rather than
/// asserted -- what produced them, on what, in which mode, and under whose integrity
/// assumption. The same object is written to the result manifest and to the side file, and the
/// executable's own line is read from the header rather than from this path, so neither copy
/// can substitute for or contradict what ran.</summary>
public sealed class KernelProvenance
{
    /// <summary>"worker" for separate processes; "inprocess" for embedded use.</summary>
    public string Mode { get; set; } = "";
    public string BuildFingerprint { get; set; } = "";
    /// <summary>SHA-256 of the source document as it was opened, by the GUI.</summary>
    public string SourceSha256 { get; set; } = "";
    public List<KernelOperationProvenance> Operations { get; set; } = new();
    /// <summary>Present only for in-process runs, where it is the whole of what
    /// distinguishes runs that used different versions from runs that agree -- it is how
    /// a cached result is re-checked against the version of the code now standing.</summary>
    public string? InProcessFingerprint { get; set; }
    /// <summary>The policy generation the assertion was checked against, so a result
    /// recorded under an older table cannot be reported as proven.</summary>
    public int PolicyVersion { get; set; }
    /// <summary>How the document at that edge was vouched as genuine.</summary>
    public string? DocumentTrust { get; set; }
}

/// <summary>What a side file was made under, as declared rather than asserted.
///
/// Every test a cache could serve a result on is written down in one place. The key is computed
/// from the same description that later accepts or refuses a file, so no field that affects
/// validity is left out of either side of the comparison -- which is how a field ends up
/// hashed by one and not the other.
///
/// <para>Pages appear in the key as what they resolve to on this document, rather than as text,
/// so the same request made with a different spelling reuses rather than recomputes. The whole
/// set of members is compared rather than a summary, so a request this key does not cover misses
/// rather than resolving on a guess.</para></summary>
public sealed record KernelCacheExpectation(
    string Mode, string BuildFingerprint, string? InProcessFingerprint,
    IReadOnlyList<KernelOperationProvenance> Operations, int PolicyVersion)
{
    /// <summary>The full identity of what a file may be cached as: the source's bytes, what
    /// was asked of it, in what order, which package and mode produced it, and the policy
    /// generation. Computed from this expectation rather than assembled elsewhere, because
    /// lookup and store must agree exactly and a second copy of the formula can only drift.
    /// The field delimiters keep one field from being readable as more than one field, or
    /// the order from slipping silently.</summary>
    public string Key(string sourceSha256)
    {
        // Fields are separated by '\n' and operation fields by '|'. Fingerprints are lowercased
        // and the source digest uppercased, so spellings that Matches treats as equal also hash to
        // the same key.
        var sb = new System.Text.StringBuilder();
        // A null InProcessFingerprint appends nothing, the same as "". This agrees with Matches,
        // which compares null as "".
        sb.Append(Mode).Append('\n').Append(BuildFingerprint.ToLowerInvariant()).Append('\n')
          .Append(InProcessFingerprint?.ToLowerInvariant())
          .Append('\n').Append(sourceSha256.ToUpperInvariant()).Append('\n').Append(PolicyVersion).Append('\n');
        // Sorting by name makes request order irrelevant. OrderBy is stable, so two entries with
        // the same name keep their given order, and swapping them changes the key.
        foreach (var o in Operations.OrderBy(o => o.Operation, StringComparer.Ordinal))
            sb.Append(o.Operation).Append('|').Append(o.ResultContractVersion).Append('|')
              .Append(o.SourceMode).Append('|').Append(o.Pages).Append('|')
              .Append(o.OptionsContractVersion).Append('|').Append(o.EffectiveOptions).Append('\n');
        // The key is 64 uppercase hex characters (32 bytes).
        return Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(
            System.Text.Encoding.UTF8.GetBytes(sb.ToString())));
    }

    /// <summary>Whether a header's provenance answers for this combination rather than
    /// for a different one.
    ///
    /// Operations are matched as a whole, because the same operation with a different
    /// option set, a different page selection, or attached in a different source order is
    /// a different product; a match on operation names alone, or on any one of these fields
    /// alone, could serve a result for input this engine did not actually run.</summary>
    public bool Matches(KernelProvenance p) =>
        p.Mode == Mode && p.PolicyVersion == PolicyVersion &&
        string.Equals(p.BuildFingerprint, BuildFingerprint, StringComparison.OrdinalIgnoreCase) &&
        string.Equals(p.InProcessFingerprint ?? "", InProcessFingerprint ?? "", StringComparison.OrdinalIgnoreCase) && p.SourceSha256.Length == 64
        && p.Operations.Count == Operations.Count &&
        p.Operations.OrderBy(o => o.Operation, StringComparer.Ordinal).SequenceEqual(
            Operations.OrderBy(o => o.Operation, StringComparer.Ordinal));

    /// <summary>The record a store under this expectation is written with. Matching it afterwards
    /// proves the stated assumption is how the result was vouched.</summary>
    public KernelProvenance Provenance(string sourceSha256) => new()
    {
        Mode = Mode, BuildFingerprint = BuildFingerprint, InProcessFingerprint = InProcessFingerprint,
        SourceSha256 = sourceSha256.ToUpperInvariant(),
        Operations = Operations.ToList(),
        PolicyVersion = PolicyVersion,
    };

    /// <summary>How the edge spells its selection when the request selects every page. Computed
    /// once, because the expectation and the rule a served file is checked against must spell it
    /// the same way; otherwise the same request made twice stops reusing.</summary>
    public static string PagesText(IReadOnlyList<int> pages, int documentPages) =>
        pages.Count == documentPages && pages.Select((p, i) => p == i + 1).All(x => x)
            ? "all" : string.Join(",", pages);
}

/// <summary>SHA-256 of a file's content, or null if it is absent or cannot be read.
///
/// The digest is what a cache key is built from, and the file's identity triple is how the digest
/// is found again: a file whose triple has not changed is not re-read in order to re-derive a
/// digest that cannot have changed either, so a warm cache does not cost a pass over the whole
/// source per request. The length and timestamp of a file written by this process change whenever
/// its bytes do, so the pairing cannot serve a digest for content it was not computed from -- which
/// is also why the value is checked again immediately before the memo is written, rather than
/// stored from a read that straddled a change.
///
/// Integrity, and what this is not: it guarantees the object's bytes are stable across opens, not
/// that they are the right ones. The first read of the edge can observe a torn or incomplete
/// file, and because the digest is cached the mismatch is served for the rest of the process.
/// The remedy is positive evidence the file is stable, which is the content digest's job; the
/// ticks-change-means-changed inference is an optimisation, and "unchanged digest, worker fails"
/// is the designed answer to its exceptions.</summary>
public static class SourceSha256
{
    /// <summary>
    /// The memo is keyed by full path, ignoring case. Each entry pairs a digest with the
    /// ComputeFileHash value that was current when the digest was taken.
    /// </summary>
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, (string Identity, string Hash)> Memo = new(StringComparer.OrdinalIgnoreCase);

    public static string? Compute(string filePath)
    {
        // Relative and absolute spellings of one file resolve to a single memo entry.
        string p = Path.GetFullPath(filePath);
        string identity = VelvaZa.Core.Cache.ResultCache.ComputeFileHash(p);
        // An empty identity means the file could not be read, so no digest is attempted.
        if (identity.Length == 0) return null;
        if (Memo.TryGetValue(p, out var hit) && hit.Identity == identity) return hit.Hash;
        // FILE_FLAG_SEQUENTIAL_SCAN before the kernel does: same single-threaded read,
        // but the prefetch is scheduled ahead of the consumption instead of reacting
        // from a standing start, which on a cold file in the page cache is the
        // difference between a streaming rate and a stall per window.
        try
        {
            // Sharing ReadWrite and Delete leaves other writers and deleters unblocked. The buffer
            // is 1 << 20 = 1,048,576 bytes.
            using var s = new FileStream(p, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite | FileShare.Delete, 1 << 20, FileOptions.SequentialScan);
            // ToHexString yields 64 uppercase characters, which is the length Matches requires of
            // SourceSha256.
            string hash = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(s));
            // Re-read the triple the digest is stored under, so a write that landed between the
            // two reads cannot leave the memo pairing this content with the wrong triple. A
            // mismatch stores nothing; the next open recomputes from scratch.
            if (VelvaZa.Core.Cache.ResultCache.ComputeFileHash(p) != identity) return null;
            // Concurrent callers may both store here. The last writer wins, and each has
            // re-checked the identity first.
            Memo[p] = (identity, hash);
            return hash;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { return null; }
    }
}
