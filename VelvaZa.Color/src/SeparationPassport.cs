/*
 * Builds and checks result passports for separation rasters made either by a native render worker
 * or by a command-line executable. Native and Cli each start from the shared CommonEvidence list
 * and add their own evidence entries. Each then serializes the requested context and raster facts
 * into a JSON details element and passes everything to Create, which fingerprints operation,
 * source, backend, evidence and details with SHA-256. CacheMatches rebuilds that fingerprint from
 * a stored passport and compares the recorded dimensions, channels and output-profile hash against
 * a raster. WithFallback records a backend substitution and recomputes the fingerprint in the same
 * shape.
 */
using System.Security.Cryptography;
using System.Text.Json;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Results;

namespace VelvaZa.Color;

/// <summary>Builder and validation of the generic passport for source-session separations.</summary>
internal static class SeparationPassport
{
    /// <summary>
    /// Appears in both backend identity strings and in every backend record, and CacheMatches
    /// requires an exact match, so changing it makes every previously cached passport fail to
    /// match.
    /// </summary>
    internal const string Pipeline = "separations-source-session-v1";

    /// <summary>
    /// Lowercase hex keeps hashes comparable as plain ordinal strings against stored values; a
    /// 32-byte digest becomes 64 characters.
    /// </summary>
    internal static string Hash(byte[] bytes) =>
        Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();

    /// <summary>
    /// Hashes the file as a stream instead of reading it into memory first.
    /// </summary>
    internal static string BuildHash(string path)
    {
        using var stream = File.OpenRead(path);
        return Convert.ToHexString(SHA256.HashData(stream)).ToLowerInvariant();
    }

    /// <summary>
    /// Computed at most once per process; yields null when the runtime reports no file location for
    /// this assembly, so nothing is hashed.
    /// </summary>
    private static readonly Lazy<string?> HostHash = new(() =>
    {
        var location = typeof(SeparationPassport).Assembly.Location;
        return string.IsNullOrEmpty(location) ? null : BuildHash(location);
    });

    /// <summary>
    /// The module version GUID in "D" form (hyphenated), identifying the compiled client module
    /// that built the passport.
    /// </summary>
    private static string ClientBuild => typeof(SeparationPassport).Module.ModuleVersionId.ToString("D");

    /// <summary>
    /// Pipe-joined identity; a null host hash interpolates as an empty segment, giving
    /// "separations-source-session-v1|abc||guid" when the assembly location is unavailable.
    /// </summary>
    internal static string CliBackend(string executableHash) =>
        $"{Pipeline}|{executableHash}|{HostHash.Value}|{ClientBuild}";

    /// <summary>
    /// Same four-part layout as CliBackend, but both build hashes come from the worker's own
    /// evidence rather than from this process.
    /// </summary>
    internal static string NativeBackend(VelvaZa.Color.Native.NativeRenderEvidence identity) =>
        $"{Pipeline}|{identity.NativeBuildSha256}|{identity.HostBuildSha256}|{ClientBuild}";

    internal static PdfResultPassport Native(ColorProfileSnapshot snapshot, string sourceHash,
        int page, string engineId, SeparationRaster raw,
        VelvaZa.Color.Native.WorkerResponse response,
        PdfSourceRevision? source = null)
    {
        // A response without evidence has no loaded-profile or applied-settings data to attest, so
        // it is rejected instead of producing a weaker passport.
        var evidence = response.Evidence ?? throw new SeparationRenderException(
            "Render worker returned no execution evidence; rebuild the worker", null);
        var values = CommonEvidence(source);
        values.Add(new PdfResultEvidence("icc-resources", "verified",
            "SHA-256 of immutable ICC snapshots equals the bytes loaded by the worker; not proof of use on every PDF object"));
        values.Add(new PdfResultEvidence("native-parameters", "verified",
            "Parameters supplied to the native bridge, with source/intent override counters; not a per-object policy trace"));
        // Null warnings count as none; noise is dropped, then deduplicated and sorted ordinally so
        // the same warning set always serializes identically and yields the same fingerprint
        // whatever order the worker reported them in.
        var warnings = (response.Warnings ?? []).Where(w => !MuPdfCliSeparationRenderer.IsNoise(w))
            .Distinct(StringComparer.Ordinal).Order(StringComparer.Ordinal).ToArray();
        if (warnings.Length > 0)
            values.Add(new PdfResultEvidence("backend-diagnostics", "partial",
                "Backend returned warnings; successful rendering alone does not prove complete interpretation"));
        // The checks run in priority order: a response flagged both OutputFromOi and
        // OutputFromDefault is recorded as OutputIntent; OutputKind 1 means a user profile only
        // when neither flag is set.
        var origin = response.OutputFromOi ? OutputProfileOrigin.OutputIntent
            : response.OutputFromDefault ? OutputProfileOrigin.Default
            : evidence.Settings?.OutputKind == 1 ? OutputProfileOrigin.User
            : OutputProfileOrigin.EngineBuiltin;
        // Property names serialize exactly as written, and CacheMatches looks up "Width",
        // "Height", "channels" and "renderedOutputProfileSha256" by those exact names, so renaming
        // them stops cached passports from matching.
        var details = JsonSerializer.SerializeToElement(new
        {
            sourceCapture = source,
            requestedContext = snapshot.Canonical,
            clientModuleBuild = ClientBuild,
            requestedProfiles = snapshot.Profiles,
            loadedProfiles = evidence.Profiles,
            appliedNative = evidence.Settings,
            sourceOverrides = response.SourceOverrides,
            intentOverrides = response.IntentOverrides,
            actualOutputOrigin = origin.ToString(),
            renderedOutputProfileSha256 = raw.OutputProfileIcc is { } output ? Hash(output) : null,
            requestedPageBox = snapshot.Context.Box.ToString(), Width = raw.Width, Height = raw.Height, dpi = snapshot.Context.Dpi,
            sampleFormat = "uint8", sampleRange = "0=no-ink;255=100%",
            channels = raw.Plates.Select(p => new { p.Name, kind = p.Kind.ToString() }).ToArray(),
            warnings,
            limitations = new[] { "Intent/BPC=-1 follows PDF defaults; application can vary per object",
                "Per-page OutputIntent and OCG/visibility resolution are not attested",
                "No automatic ink limiting or physical print/ink-consumption proof" }
        });
        // Only this path fills the MuPDF and ABI version fields, taken from the worker evidence.
        return Create(engineId, sourceHash, page,
            new PdfResultBackend(engineId, evidence.MuPdf, evidence.Abi, evidence.NativeBuildSha256,
            evidence.HostBuildSha256, Pipeline), values, details, source);
    }

    /// <summary>
    /// The CLI path records weaker claims: its ICC and parameter entries are "partial" and its
    /// details hold only what was requested, not what the executable applied.
    /// </summary>
    internal static PdfResultPassport Cli(ColorProfileSnapshot snapshot, string sourceHash,
        int page, string engineId, SeparationRaster raw, string executableHash,
        MuPdfCliSeparationRenderer.OutputIntentInfo oi, IReadOnlyList<string> warnings,
        PdfSourceRevision? source = null)
    {
        var values = CommonEvidence(source);
        values.Add(new PdfResultEvidence("icc-resources", "partial",
            "Explicit CLI ICC inputs use immutable snapshots; the CLI cannot attest internal source/default ICC or per-object application"));
        values.Add(new PdfResultEvidence("cli-parameters", "partial",
            "Only CLI-supported switches applied; requested source profiles, intent/BPC and spot overrides may be unavailable"));
        // defaultCmykLabelOnly is true when a default CMYK profile is set but there is no
        // 4-component output intent; for example an RGB intent with Components 3 gives true.
        var details = JsonSerializer.SerializeToElement(new
        {
            sourceCapture = source,
            requestedContext = snapshot.Canonical,
            clientModuleBuild = ClientBuild,
            requestedProfiles = snapshot.Profiles,
            requestedPageBox = snapshot.Context.Box.ToString(), Width = raw.Width, Height = raw.Height,
            dpi = snapshot.Context.Dpi, sampleFormat = "uint8", sampleRange = "0=no-ink;255=100%",
            channels = raw.Plates.Select(p => new { p.Name, kind = p.Kind.ToString() }).ToArray(),
            renderedOutputProfileSha256 = raw.OutputProfileIcc is { } output ? Hash(output) : null,
            defaultCmykLabelOnly = snapshot.Context.EffectiveDefaultCmyk is not null
                && (!oi.Present || oi.Components != 4),
            requestedOutputOrigin = snapshot.Context.OutputOrigin(oi.Present && oi.Components == 4).ToString(),
            warnings = warnings.Distinct(StringComparer.Ordinal)
                .Order(StringComparer.Ordinal).ToArray(),
            limitations = new[] { "Configured CLI version is not an API attestation; binary SHA identifies the selected executable",
                "Requested context is not a claim that every setting was applied",
                "Legacy default-CMYK display label can differ from the rendered colour space",
                "No automatic ink limiting" }
        });
        // No library or ABI version is known for an external executable, so those fields stay null
        // and the executable hash stands in the native-build position.
        return Create(engineId, sourceHash, page,
            new PdfResultBackend(engineId, null, null, executableHash, HostHash.Value, Pipeline),
            values, details, source);
    }

    /// <summary>
    /// page is 1-based while the stored PageIndex is 0-based, so page 3 matches a passport
    /// recording PageIndex 2.
    /// </summary>
    internal static bool CacheMatches(PdfResultPassport p, SeparationRaster raster,
        string source, int page, string engine, string? captureMethod = null)
    {
        // Cheap header and identity checks come first so the fingerprint is only recomputed for
        // plausible candidates.
        if (p.Format != "velvaza.result-passport" || p.Version != 1 || p.Operation != "separations-v1"
            || p.Source?.DocumentSha256 != source || p.Source.PageIndex != page - 1
            || p.Backend?.Id != engine || p.Backend.Pipeline != Pipeline
            || (captureMethod is not null && p.Source.FingerprintMethod != captureMethod)
            || p.Evidence is null || p.Details.ValueKind != JsonValueKind.Object) return false;
        // Reuses the stored capture method string so the recomputed fingerprint covers the same
        // source record; any edit to evidence or details changes the hash and rejects the entry.
        var expected = Create(engine, source, page, p.Backend, p.Evidence, p.Details, p.Source.FingerprintMethod);
        if (p.Fingerprint != expected.Fingerprint) return false;
        // Channels are matched by position: plate i must have the same name and kind as array
        // entry i. The output-profile check pairs a JSON null with a raster lacking an ICC
        // profile.
        return p.Details.TryGetProperty("Width", out var w) && w.TryGetInt32(out var wi) && wi == raster.Width
            && p.Details.TryGetProperty("Height", out var h) && h.TryGetInt32(out var hi) && hi == raster.Height
            && p.Details.TryGetProperty("channels", out var channels) && channels.ValueKind == JsonValueKind.Array
            && channels.GetArrayLength() == raster.Plates.Count
            && channels.EnumerateArray()
                .Select((c, i) => c.TryGetProperty("Name", out var n) && n.GetString() == raster.Plates[i].Name
                    && c.TryGetProperty("kind", out var k) && k.GetString() == raster.Plates[i].Kind.ToString())
                .All(v => v)
            && p.Details.TryGetProperty("renderedOutputProfileSha256", out var output)
            && output.GetString() == (raster.OutputProfileIcc is null ? null : Hash(raster.OutputProfileIcc));
    }

    /// <summary>
    /// Leaves a raster without a passport untouched; otherwise it appends a backend-selection entry
    /// and nests the old details under "render" beside the fallback record.
    /// </summary>
    internal static SeparationRaster WithFallback(SeparationRaster raster,
        string requestedBackend, string reason)
    {
        var passport = raster.Passport;
        if (passport is null) return raster;
        var evidence = passport.Evidence.Append(new PdfResultEvidence("backend-selection", "partial",
            $"Requested {requestedBackend}; executed {raster.EngineId}; {reason}")).ToArray();
        var details = JsonSerializer.SerializeToElement(new
        {
            render = passport.Details,
            fallback = new { requestedBackend, actualBackend = raster.EngineId, reason }
        });
        // Hashes the same anonymous shape as Create, so fallback fingerprints are computed the
        // same way as direct ones.
        var fingerprint = Hash(JsonSerializer.SerializeToUtf8Bytes(new
        {
            operation = passport.Operation, source = passport.Source, backend = passport.Backend, evidence, details
        }));
        // Every raster field is copied unchanged; only the passport is replaced.
        return new SeparationRaster
        {
            Width = raster.Width, Height = raster.Height, Dpi = raster.Dpi, Plates = raster.Plates,
            OutputProfileIcc = raster.OutputProfileIcc, OutputProfileDescription = raster.OutputProfileDescription,
            OutputOrigin = raster.OutputOrigin, Warnings = raster.Warnings,
            EngineId = raster.EngineId, RenderTime = raster.RenderTime, FromCache = raster.FromCache,
            Passport = passport with { Evidence = evidence, Details = details, Fingerprint = fingerprint }
        };
    }

    /// <summary>
    /// Returns a new mutable list on each call so Native and Cli can append their own entries. Only
    /// the source-revision entry varies, becoming "verified" when a captured revision is supplied.
    /// </summary>
    private static List<PdfResultEvidence> CommonEvidence(PdfSourceRevision? source) => new([
        source is null
            ? new PdfResultEvidence("source-revision", "partial", "No captured input revision was supplied; not a source-bound editing precondition")
            : new PdfResultEvidence("source-revision", "verified", "SHA-256 of the captured PDF bytes; protected Windows read lease or trusted private copy. The backend uses this revision; original-path freshness and PDF conformance are not claimed"),
        new("raster-separations", "verified", "Existing PSD reader observed channel names, dimensions, uint8 samples and embedded output ICC; the passport does not hash pixel buffers"),
        new("effective-page-box", "partial", "Requested page box and raster dimensions are recorded; resolved box coordinates/fallback are not attested by this bridge"),
        new("raster-artifact-integrity", "unavailable", "No sample-byte checksum is computed; private cache sample contents are trusted, not cryptographically verified"),
        new("external-render-resources", "unavailable", "System/font fallback and external resource revisions are not attested by PDF/ICC capture"),
        new("pdf-conformance-and-appearance", "unavailable", "Not a PDF/X validator, visibility proof, GWG certification or proof of equality to a production RIP")
    ]);

    /// <summary>Constructs the one canonical passport shape from typed evidence.</summary>
    private static PdfResultPassport Create(string id, string sourceHash, int page,
        PdfResultBackend backend, IReadOnlyList<PdfResultEvidence> evidence, JsonElement details,
        PdfSourceRevision? revision = null) =>
        Create(id, sourceHash, page, backend, evidence, details, revision?.CaptureMethod ?? "unbound-source-sha256");

    /// <summary>
    /// The overload taking a revision passes "unbound-source-sha256" here when no revision exists,
    /// which CacheMatches can then compare through its capture-method argument.
    /// </summary>
    private static PdfResultPassport Create(string id, string sourceHash, int page,
        PdfResultBackend backend, IReadOnlyList<PdfResultEvidence> evidence, JsonElement details,
        string captureMethod)
    {
        // Converts the 1-based page to the 0-based index stored in the passport.
        var source = new PdfResultSource(sourceHash, page - 1, captureMethod);
        // Intentionally excludes run-specific cache path and wall-clock duration.
        var fingerprint = Hash(JsonSerializer.SerializeToUtf8Bytes(new
        {
            operation = "separations-v1", source, backend,
            evidence, details
        }));
        // The property order in the hashed anonymous object fixes the serialized bytes, so
        // reordering or adding fields changes every fingerprint and invalidates stored passports.
        return new PdfResultPassport("separations-v1", fingerprint, source, backend, evidence, details);
    }
}
