/*
 * Turns the image placements reported by one page analysis into a paged query result and grades
 * how well each part of that result is backed. A Collector is built from a validated query. It
 * receives every image instance through Accept and per-code issue counts through ObserveIssue, and
 * Finish must come last. Finish combines that state with the page analysis to set coverage states,
 * paging fields and one diagnostic per issue code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaZa.PdfCore.Queries;

public sealed record PdfImageQueryResult(
    string Format,int Version,string DocumentSha256,int PageIndex,PdfImageQuery Query,
    PdfQueryCoordinates Coordinates,IReadOnlyList<PdfImageInstance> Instances,long ImagesObserved,
    bool HasMore,int? NextOffset,bool AnalysisComplete,PdfImageQueryCoverage Coverage,
    IReadOnlyList<AnalysisIssue> Issues,IReadOnlyList<PdfImageDiagnostic> Diagnostics)
{
 public const string FormatName="velvaza.image-instances";
 public string Scope=>"Image XObject Do and structurally delimited inline BI placements in page content and invoked Forms; excludes annotation appearances, patterns and mask child images; unresolved inline boundaries are partial";
 public string ResolutionScope=>"Original sample grid before clipping/resampling; axis PPI and directional singular-value extrema. No decoded-pixel, visibility or print-quality proof";
 public IReadOnlyList<PdfContentDiagnostic> ContentDiagnostics{get;init;}=[];
 /// <summary>
 /// True only when enumeration, pixel metadata and placement are all Verified; clip constraints and
 /// the three unchecked facts do not affect it.
 /// </summary>
 public bool QueryComplete=>Coverage.Enumeration.State==PdfCoverageState.Verified && Coverage.PixelMetadata.State==PdfCoverageState.Verified && Coverage.Placement.State==PdfCoverageState.Verified;
}
public static class PdfImageQueries
{
 /// <summary>
 /// A complete fact is Verified with no reasons; an incomplete one is Partial and carries the given
 /// reason codes.
 /// </summary>
 internal static PdfCoverage Fact(bool complete,string scope,params string[] reasons)=>new(complete?PdfCoverageState.Verified:PdfCoverageState.Partial,scope,complete?Array.Empty<string>():Array.AsReadOnly(reasons));
 static PdfCoverage Unchecked(string scope,string reason)=>new(PdfCoverageState.NotChecked,scope,[reason]);
 /// <summary>
 /// Index 0 holds the verified fact and index 1 the partial one, so ImageMetadata and its siblings
 /// return a shared instance rather than building a new one.
 /// </summary>
 static readonly PdfCoverage[] MetadataFacts=[Fact(true,"Declared dimensions and bit depth; no pixel decoding"),Fact(false,"Declared dimensions and bit depth; no pixel decoding","image-metadata-unresolved")];
 static readonly PdfCoverage[] PlacementFacts=[Fact(true,"Original sample grid mapped by CTM/UserUnit before clipping"),Fact(false,"Original sample grid mapped by CTM/UserUnit before clipping","image-placement-unresolved")];
 static readonly PdfCoverage[] ClipFacts=[Fact(true,"Original clip constraints; no effective image intersection"),Fact(false,"Original clip constraints; no effective image intersection","image-clip-unresolved")];
 internal static PdfCoverage ImageMetadata(bool complete)=>MetadataFacts[complete?0:1];
 internal static PdfCoverage ImagePlacement(bool complete)=>PlacementFacts[complete?0:1];
 internal static PdfCoverage ImageClips(bool complete)=>ClipFacts[complete?0:1];
 public sealed class Collector
 {
  private readonly PdfImageQuery _query;long _count;private readonly List<PdfImageInstance>_rows=[];
  private readonly Dictionary<string,long>_issueCounts=new(StringComparer.Ordinal);
  /// <summary>
  /// These flags start true and are only ever ANDed, so one unverified instance makes the matching
  /// fact partial for the whole result.
  /// </summary>
  bool _metadata=true,_placement=true,_clips=true;
  public Collector(PdfImageQuery query){query.Validate();_query=query;}
  public void ObserveIssue(string code,string detail,SourceBinding source)
  {
   // Only a count per code is kept, and detail and source are dropped; Finish prefers these counts
   // over counts taken from the analysis.
   _=detail;_=source;_issueCounts[code]=_issueCounts.GetValueOrDefault(code)+1;
  }
  /// <summary>
  /// Every instance advances _count, even outside the page window, so ImagesObserved and HasMore
  /// reflect the full total. With Offset 10 and Limit 5, the instances at positions 10 to 14 are
  /// kept, each with its zero-based position as ImageIndex.
  /// </summary>
  public void Accept(PdfImageInstance instance)
  {_metadata&=instance.PixelMetadata.State==PdfCoverageState.Verified;_placement&=instance.Placement.State==PdfCoverageState.Verified;_clips&=instance.ClipConstraints.State==PdfCoverageState.Verified;long x=_count++;if(x>=_query.Offset&&_rows.Count<_query.Limit)_rows.Add(instance with {ImageIndex=checked((int)x),Source=SpotPathQueries.Freeze(instance.Source)});}
  public PdfImageQueryResult Finish(VectorAnalysis analysis)
  {
   string[]covered=["text","shading","annotations","marked-content","optional-content","form-group","extgstate-partial","rendering-state","text-clip","form-bbox","page-box","color-space","color-operands","default-color-space","image-metadata","image-placement","page-coordinate-metadata","compatibility-operator"];
   // Any issue code missing from the covered list counts as unexpected.
   var unexpected=analysis.Issues.Select(i=>i.Code).Distinct(StringComparer.Ordinal).Except(covered,StringComparer.Ordinal).ToArray();
   // backend-read or source-changed fails enumeration, other unexpected codes make it Partial, and
   // none makes it Verified; the unexpected codes become its reasons.
   PdfCoverage enumeration=new(unexpected.Any(c=>c is "backend-read" or "source-changed")?PdfCoverageState.Failed:unexpected.Length==0?PdfCoverageState.Verified:PdfCoverageState.Partial,
    "Image XObject Do and inline BI in page content and invoked Forms only",Array.AsReadOnly(unexpected));
   // The later facts all require scanned, so an unverified enumeration also downgrades metadata,
   // placement and clips; placement also needs a known unit scale and rotation.
   PdfQueryCoordinates coordinates=new(analysis.UserUnit,analysis.Rotation);bool scanned=enumeration.State==PdfCoverageState.Verified;
   var coverage=new PdfImageQueryCoverage(enumeration,
    Fact(_metadata&&scanned,"Declared dimensions and bit depth; no pixel decode/validation","image-metadata-or-enumeration-incomplete"),
    Fact(_placement&&scanned&&coordinates.IsUnitScaleKnown&&coordinates.IsRotationKnown,"Declared matrices/UserUnit and 2-D sampling scale before clipping","image-placement-or-enumeration-incomplete"),
    Fact(_clips&&scanned,"Known clip constraints only; no visible image intersection","image-clip-or-enumeration-incomplete"),
    Unchecked("Visible/printed pixels including OC, alpha, masks, overlap and clipping","no-render-proof"),
    Unchecked("Encoded/decoded image data and actual sample validity","metadata-only-no-image-decode"),Unchecked("Image colour evaluation, profiles, Decode arrays and tint functions","declared-space-only"));
   // With Offset 10, 5 rows kept and 20 observed, end is 15, so HasMore is true and NextOffset is
   // 15. An offset past every observed image gives end of at least _count, so HasMore is false.
   long end=(long)_query.Offset+_rows.Count;bool more=end<_count;
   // Keeps only the first issue for each code, with its source frozen.
   AnalysisIssue[]diagnostics=[.. analysis.Issues.GroupBy(i=>i.Code,StringComparer.Ordinal).Select(g=>{var i=g.First();return i with{Source=i.Source is null?null:SpotPathQueries.Freeze(i.Source)};})];
   int issueCount=analysis.Issues.Count;
   // A code counted through ObserveIssue uses that count, and any other code is counted from the
   // analysis issues. The flag is set for codes not seen by ObserveIssue when the analysis holds
   // at least 1000 issues.
   PdfImageDiagnostic[]compact=[.. diagnostics.Select(i=>new PdfImageDiagnostic(i.Code,_issueCounts.GetValueOrDefault(i.Code,analysis.Issues.LongCount(x=>x.Code==i.Code)),!_issueCounts.ContainsKey(i.Code)&&issueCount>=1000))];
   // The version is fixed at 1, and AnalysisComplete copies the analysis flag regardless of the
   // coverage states.
   return new(PdfImageQueryResult.FormatName,1,analysis.DocumentSha256,analysis.PageIndex,_query,coordinates,
    Array.AsReadOnly(_rows.ToArray()),_count,more,more?checked((int)end):null,analysis.IsComplete,coverage,Array.AsReadOnly(diagnostics),Array.AsReadOnly(compact));
  }
 }
}
