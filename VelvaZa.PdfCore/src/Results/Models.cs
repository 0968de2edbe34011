namespace VelvaZa.PdfCore.Results;
/// <summary>Provenance of an externally supplied native backend.</summary>
public sealed record PdfResultBackend(string Id,string Version,int? Abi,string? NativeBuildSha256,string? HostBuildSha256,string Pipeline);
/// <summary>Structured no-default warning.</summary>
public sealed record PdfResultEvidence(string Area,string State,string Scope);
/// <summary>Which revision and page a result was made from.</summary>
public sealed record PdfResultSource(string DocumentSha256,int PageIndex,string? FingerprintMethod);
/// <summary>The identity of a generated result: operation, fingerprint, source, backend, evidence and details.</summary>
public sealed record PdfResultPassport(string Operation,string Fingerprint,PdfResultSource Source,PdfResultBackend Backend,IReadOnlyList<PdfResultEvidence> Evidence,System.Text.Json.JsonElement Details){public string Format{get;init;}="velvaza.result-passport";public int Version{get;init;}=1;}
