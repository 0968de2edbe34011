/*
 * Defines records for PDF path queries: a paged spot-path result tagged with a fixed format name,
 * a path geometry selector that validates itself, the geometry returned for a path, cache
 * statistics, and an exception for a changed source revision.
 */
using System.Text.Json;
using System.Security.Cryptography;
using System.Collections.Concurrent;
namespace VelvaZa.PdfCore.Queries; public sealed record SpotPathQueryResult(string Format,int Version,string DocumentSha256,int PageIndex,SpotPathQuery Query,PdfQueryCoordinates Coordinates,IReadOnlyList<SpotPathInstance> Instances,long PathsVisited,long MatchingPathsObserved,IReadOnlyList<string> ObservedSpotNames,bool HasMore,int? NextOffset,bool AnalysisComplete,PdfQueryCoverage Coverage,IReadOnlyList<AnalysisIssue> Issues){public const string FormatName="velvaza.spot-paths";}
/// <summary>
/// Validate throws one ArgumentException for every failure: a version other than 1, a null target,
/// negative page, content or operator indices, null or more than 32 invocations, a null invocation,
/// blank hashes, or an InstanceId that differs ordinally from the one recomputed by
/// PdfPathIdentity.FromSource. Short-circuit evaluation means FromSource only runs after all the
/// other checks pass.
/// </summary>
public sealed record PdfPathGeometryQuery(SourceBinding Target,string InstanceId,int Version=1){public void Validate(){if(Version!=1||Target is null||Target.PageIndex<0||Target.ContentIndex<0||Target.OperatorOffset<0||Target.Invocations is null||Target.Invocations.Count>32||Target.Invocations.Any(i=>i is null)||string.IsNullOrWhiteSpace(Target.DocumentSha256)||string.IsNullOrWhiteSpace(Target.StreamSha256)||!StringComparer.Ordinal.Equals(PdfPathIdentity.FromSource(Target).InstanceId,InstanceId))throw new ArgumentException("Invalid or unsupported path geometry selector/revision identity");}}
/// <summary>
/// PdfRevisionChangedException always carries a fixed message telling callers to reopen the
/// document and drop earlier results and IDs.
/// </summary>
public sealed record PdfPathGeometry(int Version,int PathIndex,PdfPathIdentity Identity,PdfQueryCoordinates Coordinates,VectorAnalysis Analysis);public sealed record PdfQueryCacheInfo(long Hits,long Misses,int Entries,long EstimatedBytes,int MaximumEntries,long MaximumEstimatedBytes);public sealed class PdfRevisionChangedException:InvalidOperationException{public PdfRevisionChangedException():base("Source revision changed; reopen the document and discard all old query results and IDs"){}}
