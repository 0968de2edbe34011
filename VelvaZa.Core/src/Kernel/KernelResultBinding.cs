using System.Collections.Generic;
using System.Linq;

namespace VelvaZa.Core.Kernel;

/// <summary>
/// The single exact join between an artifact and the session that produced it.
///
/// This is the resolution of the missing-binding critique: there is exactly
/// one place in the codebase that asserts "this output is the result of this
/// kernel request", and both a current result and a pending future are
/// constructed from this one record. They cannot drift because neither
/// constructor takes a separate request.
///
/// Two deliberate properties:
///
///  1. It carries the *identity* of the options (OptionsContractVersion +
///     canonical effective options), never the options objects themselves and
///     never a default supplier. Identity is recoverable and comparable;
///     objects are not.
///  2. It is keyed on the source *content hash*, not a file path. The same
///     bytes opened twice (two tabs, a recent-files entry) are the same
///     source; cancelling to reopen the current source preserves the binding.
///     A path identity would show a false result-pending after either.
///
/// A result is "completed" (serialized in the stable contract) only when it
/// carries one of these. A bare, unbound result is a legacy pipeline output.
/// </summary>
public sealed record KernelResultBinding(
    string SourceSha256,
    string BuildFingerprint,
    string Operation,
    int ResultContractVersion,
    string SourceMode,
    string EffectiveOptionsCanonical,
    int[] Pages)
{
    /// <summary>
    /// Defaults to 1 when an initializer omits it, so bindings built without it compare as the
    /// first options contract.
    /// </summary>
    public int OptionsContractVersion { get; init; } = 1;

    /// <summary>
    /// Detailed document/local diagnostics for this result. Null only for legacy
    /// result construction paths that have no diagnostics adapter yet.
    /// </summary>
    public KernelDiagnostics? Diagnostics { get; init; }

    /// <summary>
    /// Defaults to true, so a binding counts as complete unless a construction path sets this to
    /// false.
    /// </summary>
    public bool SummaryComplete { get; init; } = true;
};

/// <summary>A document-level diagnostic from the lower PDF trust layer.</summary>
public sealed record KernelDocumentDiagnostic(
    string Id,
    string Code,
    string Category,
    string Message);

/// <summary>A page-local diagnostic. Its absence is not completeness.</summary>
public sealed record KernelLocalDiagnostic(
    string Id,
    string Code,
    string Message,
    string AffectedScope,
    int? PageIndex,
    string? Aspect);

/// <summary>Per-page/document-aspect proof; stronger than a bare local list.</summary>
public sealed record KernelLocalCoverage(
    int? PageIndex,
    bool IsComplete,
    IReadOnlyList<string> LocalDiagnosticIds);

/// <summary>
/// Read-only diagnostics projection. This is merely a view of the lower kernel
/// diagnostics, intentionally without text/search/index features.
/// </summary>
public sealed record KernelDiagnostics(
    string DocumentTrust,
    IReadOnlyList<KernelDocumentDiagnostic> DocumentDiagnostics,
    bool DetailsTruncated,
    IReadOnlyList<KernelLocalCoverage> LocalCoverage,
    IReadOnlyList<KernelLocalDiagnostic> LocalDiagnostics)
{
    /// <summary>
    /// These are the known DocumentTrust values, but the record does not check them, so any string
    /// can be stored.
    /// </summary>
    public const string Original = "original";
    public const string Recovered = "recovered";
    public const string Unknown = "unknown";

    /// <summary>
    /// Only an exact, case-sensitive match with Original counts as trusted; Recovered, Unknown and
    /// any other string all read as untrusted.
    /// </summary>
    public bool IsTrusted => DocumentTrust == Original;

    /// <summary>
    /// Diagnostics with a null PageIndex never match, so document-aspect entries are not returned
    /// for any page. The filter is lazy and runs again on each enumeration.
    /// </summary>
    public IEnumerable<KernelLocalDiagnostic> ForPage(int pageIndex) =>
        LocalDiagnostics.Where(d => d.PageIndex == pageIndex);
}
