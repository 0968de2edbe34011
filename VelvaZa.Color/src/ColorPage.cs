/*
 * Renders separation pages and, optionally, on-screen soft proofs of them. A provider wraps a
 * separation document. When it is built with a colour context, it copies every referenced ICC
 * profile into a private temp directory and reuses that fixed context for each render; otherwise
 * callers pass a context on each call. A render asks the document for a raster, then, if proof
 * options are given, validates them and builds BGRA proof pixels plus a receipt of the hashes and
 * settings used. Disposing the provider marks it unusable and removes the profile copies.
 */
namespace VelvaZa.Color;

public sealed record ColorPage(SeparationRaster Raster, ColorProof? Proof);

public sealed class ColorPageProvider(SeparationDocument document) : IDisposable
{
    private SeparationDocument document = document;
    private readonly ColorProfileSnapshot? resources;
    private bool disposed;

    public ColorPageProvider(SeparationDocument document, ColorContext context) : this(document)
        => resources = new(context);
    public PdfCore.Documents.PdfSourceRevision Revision => document.Revision;
    public Task<ColorPage> RenderAsync(int pageNumber, ColorProofOptions? proof = null, CancellationToken ct = default)
    {
        ObjectDisposedException.ThrowIf(disposed, this);
        int requestedPage = pageNumber;
        var context = resources?.Context;
        // Only the constructor taking a ColorContext sets resources, so without it this overload
        // always throws and callers must pass a context themselves.
        if (context is null) throw new InvalidOperationException("No fixed colour context");
        return RenderAsync(requestedPage, context, proof, ct);
    }
    public void Dispose() { disposed = true; resources?.Dispose(); }
    public async Task<ColorPage> RenderAsync(int pageNumber, ColorContext context, ColorProofOptions? proof = null, CancellationToken ct = default)
    {
        ObjectDisposedException.ThrowIf(disposed, this);
        var sample = await document.RenderAsync(pageNumber, context, ct).ConfigureAwait(false);
        // Checked again after the await so a cancellation during document rendering stops before
        // any proof work starts.
        ct.ThrowIfCancellationRequested();
        return new(sample, proof is null ? null : RenderProof(sample, proof, ct));
    }

    /// <summary>
    /// Evaluated once, on first use, and null when the native library path is unknown.
    /// </summary>
    static readonly Lazy<string?> NativeBuild = new(() =>
        VelvaZa.Color.Native.PdfmNative.LoadedLibraryPath is string p ? SeparationPassport.BuildHash(p) : null);
    public static ColorProof RenderProof(SeparationRaster raster, ColorProofOptions options,
        CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(raster);
        ArgumentNullException.ThrowIfNull(options);
        if (!Enum.IsDefined(options.Intent)) throw new ArgumentException("Unknown proof rendering intent");
        if (options.Visible is not null && options.Visible.Count != raster.Plates.Count)
            throw new ArgumentException("Proof visibility must match plate count");
        // 536,870,911 is the largest pixel count whose four-byte-per-pixel result still fits an
        // int (536,870,911 × 4 = 2,147,483,644), so the checked cast below cannot overflow; every
        // plate must hold exactly one entry per pixel.
        if (raster.Width < 1 || raster.Height < 1 || raster.PixelCount > 536_870_911L ||
            raster.Plates.Any(p => p.Data.Length != raster.PixelCount)) throw new ArgumentException("Invalid proof raster dimensions/planes");
        // An ICC profile header alone is 128 bytes, so anything shorter cannot be a complete
        // profile; larger ones are capped at 32 MiB.
        if (options.MonitorIcc is { Length: < 128 }) throw new ArgumentException("Monitor ICC is empty/truncated");
        if (options.MonitorIcc?.Length > 32 * 1024 * 1024) throw new ArgumentException("Monitor ICC exceeds resource budget");
        ct.ThrowIfCancellationRequested();
        byte[]? monitor = options.MonitorIcc?.ToArray();
        byte[] exactOutput = SoftProof.OutputIcc(raster);
        if (exactOutput.Length > 32 * 1024 * 1024) throw new ArgumentException("Output ICC exceeds resource budget");
        byte[] output = exactOutput.ToArray();
        // With no visibility list every plate is shown.
        bool[] visible = options.Visible?.ToArray() ?? [.. Enumerable.Repeat(true, raster.Plates.Count)];
        var result = new byte[checked((int)(raster.PixelCount * 4))];
        SoftProof.RenderInto(raster, monitor, options.Intent, options.PaperWhite, visible,
            options.BlackPointCompensation, result, output, ct);
        ct.ThrowIfCancellationRequested();
        // The receipt records what produced the pixels: output ICC hash, monitor profile hash or
        // the built-in sRGB marker, native build hash and the exact options applied.
        return new(result, new(1, "lcms-separation-proof-v1", raster.Passport?.Fingerprint, Hash(output),
            monitor is null ? "builtin-srgb" : "sha256:" + Hash(monitor),
            NativeBuild.Value, options.Intent,
            options.PaperWhite, options.BlackPointCompensation, visible,
        ["Spot appearance uses CMYK equivalents; spectral ink/opacity is not modelled",
         "Screen simulation is not PDF conformance, printing-device or appearance certification",
         "External render resources are not attested"]));
    }

    static string Hash(byte[] data) => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(data)).ToLowerInvariant();
}

/// <summary>
/// Holds private copies of ICC profiles so a render context keeps pointing at fixed bytes; disposal
/// closes the open handles and deletes the copies.
/// </summary>
sealed class ColorProfileSnapshot : IDisposable
{
    readonly string directory;
    internal const int MaximumTotalBytes = 64 * 1024 * 1024;
    internal ColorContext Context { get; }
    internal string Canonical { get; }
    internal IReadOnlyList<Native.NativeProfileEvidence> Profiles { get; }
    /// <summary>
    /// Each copy stays open for reading, so while the snapshot lives other handles can open it only
    /// to read.
    /// </summary>
    readonly List<FileStream> leases = [];
    /// <summary>
    /// Keyed by full source path, so a profile used by several roles is read and written once.
    /// </summary>
    readonly Dictionary<string, (string file, string sha)> files = new(StringComparer.Ordinal);
    internal ColorProfileSnapshot(ColorContext requested, string? builtInProfile = null)
    {
        directory = Path.Combine(Path.GetTempPath(), "velvaza-icc-" + Guid.NewGuid().ToString("N"));
        // On Unix the directory gets owner-only read, write and execute permissions.
        if (OperatingSystem.IsWindows()) Directory.CreateDirectory(directory);
        else Directory.CreateDirectory(directory, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var resources = new List<Native.NativeProfileEvidence>();
        var total = 0;
        try
        {
            Context = requested with
            {
                SourceRgbProfilePath = Copy("sourceRgb", requested.SourceRgbProfilePath),
                SourceCmykProfilePath = Copy("sourceCmyk", requested.SourceCmykProfilePath),
                SourceGrayProfilePath = Copy("sourceGray", requested.SourceGrayProfilePath),
                OutputProfilePath = Copy("output", requested.OutputProfilePath),
                ProofProfilePath = Copy("proof", requested.ProofProfilePath),
                DefaultCmykProfilePath = Copy("defaultCmyk", requested.EffectiveDefaultCmyk)
            };
            BuiltInProfile = Copy("cliBuiltinOverride", builtInProfile);
            Profiles = resources.AsReadOnly();
            // Context text with each profile path replaced by the content hash of its copy.
            Canonical = requested.Canonical(path => files[Path.GetFullPath(path)].sha);
        }
        catch { Dispose(); throw; }
        string? Copy(string role, string? original)
        {
            if (original is null) return null;
            string key = Path.GetFullPath(original);
            if (!files.TryGetValue(key, out var item))
            {
                // Each file may be at most 32 MiB and no more than what remains of the 64 MiB
                // total: after 40 MiB of profiles, the next may be at most 24 MiB.
                var (stable, sha) = VelvaZa.Color.Native.IccProfileBytes.Read(key, Math.Min(32 * 1024 * 1024, MaximumTotalBytes - total));
                total += stable.Length;
                // Copies are named by order of first use: 0.icc, 1.icc and so on.
                string file = Path.Combine(directory, files.Count + ".icc");
                File.WriteAllBytes(file, stable);
                leases.Add(new(file, FileMode.Open, FileAccess.Read, FileShare.Read));
                item = (file, sha); files.Add(key, item);
            }
            // Evidence is added for every role, even when its file was already copied for another
            // role.
            resources.Add(new(role, item.sha, new FileInfo(item.file).Length));
            return item.file;
        }
    }
    internal string? BuiltInProfile { get; }
    /// <summary>ICC attestation only; non-ICC resources and PDF conformance remain explicitly uncertified.</summary>
    internal Dictionary<string, string> ExpectedNativeHashes(VelvaZa.Color.Native.NativeRenderOptions options)
        => new[] { ("sourceRgb", options.SourceRgbIcc), ("sourceCmyk", options.SourceCmykIcc),
            ("sourceGray", options.SourceGrayIcc), ("output", options.OutputIcc),
            ("proof", options.ProofIcc), ("defaultCmyk", options.DefaultCmykIcc) }
        .Where(x => x.Item2 is not null)
        .ToDictionary(x => x.Item1,
            x => Profiles.Single(p => p.Role == x.Item1).Sha256, StringComparer.Ordinal);
    /// <summary>
    /// The key changes whenever any profile's content or role changes, not only when the context
    /// settings do.
    /// </summary>
    internal string CacheKey(string source, int page, string backend)
        => ColorContext.Key(Canonical + "|icc-snapshot-v1|" + string.Join("|",
            Profiles.Select(p => p.Role + "=" + p.Sha256)), source, page, backend);
    public void Dispose()
    {
        foreach (var stream in leases) stream.Dispose();
        // Delete failures from locked or protected files are swallowed so disposal does not throw.
        try { Directory.Delete(directory, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}
