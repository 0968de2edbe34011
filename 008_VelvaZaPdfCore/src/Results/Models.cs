namespace VelvaZa.PdfCore.Results;
/// <summary>Provenance of an externally supplied native backend.</summary>
public sealed record PdfResultBackend(string Id,string Version,int? Abi,string? NativeBuildSha256,string? HostBuildSha256,string Pipeline);
/// <summary>Structured no-default warning.</summary>
public sealed record PdfResultEvidence(string Area,string State,string Scope);
