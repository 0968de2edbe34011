using System.Collections.Generic;

namespace VelvaZa.Color.Native;

/// <summary>
/// Opaque, worker-owned, immutable identity of an admitted source snapshot.
/// The path argument is never trusted until SHA-256 and exact length match.
/// </summary>
public sealed record NativeDocumentBinding(string SessionId, string Sha256, long Bytes, string CaptureMethod);

/// <summary>
/// Resolved settings applied by the trusted worker.
/// </summary>
public sealed record NativeAppliedSettings(
    float Dpi, int Box, int AaBits, int Spots, int Threads, int BandHeight,
    int OutputKind, int Mode, int SourcePriority, int Intent, int Bpc,
    bool ForceIntent, bool ColorManaged, string SpotsToProcess,
    int? EffectiveThreads = null, int? EffectiveBandHeight = null,
    string? ImageDecodeDomain = null, int ImageTileBudget = 0,
    bool PrintUsage = false);

/// <summary>Hash-bound worker evidence copied exactly through an out-of-process result.</summary>
public sealed record NativeRenderEvidence(
    int Version, int Abi, string MuPdf, string NativeBuildSha256,
    string HostBuildSha256, NativeAppliedSettings Settings,
    IReadOnlyList<NativeProfileEvidence> Profiles);

/// <summary>
/// JSON protocol expected from out-of-process workers.
/// Large rasters flow through <see cref="NativePlanesDescriptor"/>, never inline JSON.
/// </summary>
public sealed class WorkerRequest
{
    public long Id { get; set; }
    /// <summary>Canonical path only in <c>create-bound-source-session</c>.</summary>
    public string Pdf { get; set; }
    /// <summary>Exact opaque server-issued source identity for inspect/render.</summary>
    public NativeDocumentBinding? Source { get; set; }
    public int Page { get; set; }
    public string Out { get; set; }
    public string Transport { get; set; }
    public NativeRenderOptions? Render { get; set; }
    /// <summary>
    /// This defaults to empty so that a request built without an operation serialises as "" rather
    /// than null.
    /// </summary>
    public string Op { get; set; } = "";
    /// <summary>Binding setup deadline in milliseconds.</summary>
    public long Target { get; set; }
}

/// <summary>One device colorant, reported once per worker-owned document.</summary>
public sealed class NativeInk
{
    public string Name { get; set; } = "";
    /// <summary>
    /// When the field is absent this is an empty array, not null, so a missing CMYK value reads as
    /// zero components.
    /// </summary>
    public float[] Cmyk { get; set; } = [];
}

public sealed class WorkerResponse
{
    /// <summary>
    /// A fixed Code value for a licence refusal, so callers can match the number instead of parsing
    /// Error.
    /// </summary>
    public const int LicenseDenied = -103;

    public long Id { get; set; }
    public bool Ok { get; set; }
    public int Code { get; set; }
    public string? Error { get; set; }
    /// <summary>
    /// This has no initialiser, so it stays null when the worker omits the field. Check it before
    /// iterating, unlike Plates or Cmyk.
    /// </summary>
    public List<string> Warnings { get; set; }
    public NativeRenderEvidence? Evidence { get; set; }
    /// <summary>Planes ABI written by the worker.</summary>
    public int Abi { get; set; }
    /// <summary>MuPDF release baked into the worker.</summary>
    public string? MuPdf { get; set; }
    /// <summary>Worker process id, so a coordinator can name and reap the right child.</summary>
    public int Pid { get; set; }

    /// <summary>
    /// These version fields read as zero when an older worker omits them, because System.Text.Json
    /// leaves the default in place.
    /// </summary>
    public int PlaneTransportVersion { get; set; }
    public int RasterBudgetVersion { get; set; }
    public int SourceSessionsVersion { get; set; }
    /// <summary>Exact opaque source identity returned by the trusted worker.</summary>
    public NativeDocumentBinding? Source { get; set; }
    /// <summary>Aggregate committed source bytes after this session's create/reopen transition.</summary>
    public long TotalSourceBytesVerified { get; set; }

    public int PageCount { get; set; }
    public int OiComponents { get; set; }
    public string? OiName { get; set; }
    public List<NativeInk>? Inks { get; set; }

    /// <summary>Pixels actually rendered.</summary>
    public int Width { get; set; }
    /// <summary>Pixels actually rendered.</summary>
    public int Height { get; set; }
    /// <summary>Process channels.</summary>
    public int NProcess { get; set; }
    /// <summary>Spot plates.</summary>
    public int NSpots { get; set; }

    public double LoadMs { get; set; }
    public double RenderMs { get; set; }
    public double WriteMs { get; set; }
    public double TotalMs { get; set; }

    /// <summary>
    /// Whether the file's OutputIntent drove the process contract, and whether the default
    /// was used instead, as reported by the worker.
    /// </summary>
    public bool OutputFromOi { get; set; }
    public bool OutputFromDefault { get; set; }
    public int SourceOverrides { get; set; }
    public int IntentOverrides { get; set; }
    public string? OutputName { get; set; }

    /// <summary>Peak working set in MiB.</summary>
    public long WorkingSetMb { get; set; }

    /// <summary>Pixel rectangle actually rendered for a clipped request.</summary>
    public NativePixelRect? Clip { get; set; }

    /// <summary>Present on a successful render; absent on inspect / error.</summary>
    public NativePlanesDescriptor? Planes { get; set; }
}

/// <summary>
/// The descriptor handed to the client instead of a byte stream.  Geometry and the plate
/// table only.
/// </summary>
public sealed class NativePlanesDescriptor
{
    /// <summary>
    /// Plate offsets and the ICC offset and length all index into a buffer of this many bytes.
    /// </summary>
    public long Capacity { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public int Stride { get; set; }
    /// <summary>
    /// When the JSON has no plates field, the initialiser leaves an empty list rather than null. An
    /// explicit null in the JSON still yields null.
    /// </summary>
    public List<NativePlanePlate> Plates { get; set; } = new();
    /// <summary>Byte offset into the buffer, and length, of the embedded ICC profile.</summary>
    public int IccOffset { get; set; }
    public int IccLength { get; set; }
    public double XRes { get; set; }
    public double YRes { get; set; }
    /// <summary>Name of the shared mapping holding the planes.</summary>
    public string MapName { get; set; } = "";
}

/// <summary>One plate inside the transport.  Offset is within <see cref="NativePlanesDescriptor.Capacity"/>.</summary>
public sealed class NativePlanePlate
{
    public string Name { get; set; } = "";
    public string Kind { get; set; } = "";
    /// <summary>
    /// This is an int while Capacity is a long, so each plate must start below 2^31 bytes even when
    /// the mapping is larger.
    /// </summary>
    public int Offset { get; set; }
    /// <summary>16-bit plate samples.</summary>
    public ushort[]? Cmyk16 { get; set; }
}
