namespace VelvaZa.PdfCore.Queries;
/// <summary>Availability of a backend capability for one exact contract version.</summary>
public sealed record PdfBackendCapability(string Name,PdfCapabilityAvailability Availability,string Scope);
/// <summary>Static slot-0 description of the raw vector query backend contract, not normalized geometry or rendering semantics.</summary>
public sealed record PdfBackendCapabilities(string Backend,int ContractVersion,IReadOnlyList<PdfBackendCapability> Features){
    /// <summary>
    /// Built once and returned as the same instance on every access; Array.AsReadOnly wraps the
    /// array, so callers cannot add, remove or replace features through Features. Unavailable and
    /// Limited entries are listed on purpose, so callers can tell an unsupported feature from an
    /// unknown one instead of reading absence as either. The capabilities are declared for this
    /// backend name and contract version 1 only, and the actual coverage for each document comes
    /// from the query. Record equality compares Features by reference, so a copy with equal entries
    /// but a different list is not equal.
    /// </summary>
    public static PdfBackendCapabilities VectorQueries{get;}=new("qpdf-source-bound-vectors",1,Array.AsReadOnly(new[]{
        new PdfBackendCapability("spot-paths-v1",PdfCapabilityAvailability.Available,"Page content/invoked Forms; actual per-document coverage is returned by the query"),
        new PdfBackendCapability("path-geometry-v1",PdfCapabilityAvailability.Available,"One source-bound instance; original segments and intersection constraints"),
        new PdfBackendCapability("stroke-width-instance",PdfCapabilityAvailability.Limited,"Candidate only; Apply validates source, document dependencies and native stream budget"),
        new PdfBackendCapability("effective-fill-stroke-clip",PdfCapabilityAvailability.Unavailable,"Provided by separate optional PdfCore.Geometry; not computed by the raw vector query backend"),
        new PdfBackendCapability("page-facts-v1",PdfCapabilityAvailability.Available,"Dictionary-only raw/effective boxes, attribute provenance and coordinate transforms; no content analysis"),
        new PdfBackendCapability("image-instances-v1",PdfCapabilityAvailability.Available,"Image XObject and inline placement metadata/DPI; structural inline filter framing, no expanded pixels or visibility proof; unresolved boundaries are partial"),
        new PdfBackendCapability("text-image-analysis",PdfCapabilityAvailability.Unavailable,"Full text/pixel/visibility analysis is outside this backend scope"),
        new PdfBackendCapability("physical-colour-and-visibility",PdfCapabilityAvailability.Unavailable,"No colour evaluation/render proof")}));
}
/// <summary>Immutable, bounded, versioned image metadata query. V1 has no text, bytes, injection or mutation.</summary>
public sealed record PdfImageQuery(int Offset=0,int Limit=1000,int Version=1,int MaxOperators=PdfImageQuery.DefaultMaxOperators){public const int DefaultMaxOperators=1_000_000;public const int MaximumMaxOperators=8_000_000;public void Validate(){if(Version!=1||Offset<0||Limit is < 1 or > 1000||MaxOperators is < 1 or > MaximumMaxOperators)throw new ArgumentException($"Image query v1 requires Offset >= 0, Limit 1..1000 and MaxOperators 1..{MaximumMaxOperators}");}}
/// <summary>Source-bound content/instance image UUID. The definition UUID is the Image XObject object/trust boundary for all reachable invocations; the instance UUID binds context and occurrence.</summary>
public sealed record PdfImageIdentity(string? DefinitionId,string InstanceId){public static PdfImageIdentity Create(PdfObjectId? image,SourceBinding source){var d=image is null?null:"id1:"+Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(System.FormattableString.Invariant($"velvaza.image-definition.v1|{source.DocumentSha256.ToUpperInvariant()}|{image.Number}|{image.Generation}"))));return new(d,"ii1:"+PdfPathIdentity.FromSource(source).InstanceId[4..]);}}
