// Stand-in for the native render worker VelvaZa.RenderWorker, which is not in the tree and cannot
// be had. It speaks the client's protocol (one JSON request and one JSON response per line on
// stdin/stdout) and does the work by handing on to mutool (VELVAZA_MUTOOL, as MutoolLocator finds
// it): page count, output intent, inks, separations and RGB pages. Planes travel as the PSD files the
// client reads (the shared-memory transport is Windows-only). Every answer echoes the request's source
// binding, and a separation answer carries the evidence the client checks: the profiles it read,
// with their SHA-256 and size. Debian's mutool has no ICC support, so a selected output profile or the
// document's CMYK output intent is embedded in the PSD without colours being converted through it,
// and the answer's warnings say so.
using System.Buffers.Binary;
using System.Diagnostics;
using System.Globalization;
using System.Text.Json;
using VelvaZa.Color;
using VelvaZa.Color.Native;

namespace VelvaZa.Stubs;

public static class RenderWorker
{
    static readonly string Mutool = MutoolLocator.Find() ?? "mutool";
    // mutool show numbers array items from 1.
    const string OutputProfile = "trailer/Root/OutputIntents/1/DestOutputProfile";
    const string NoIcc = "mutool 1.21 has no ICC support: ";

    public static int Main()
    {
        var output = Console.OpenStandardOutput();
        string? line;
        while ((line = Console.In.ReadLine()) != null)
        {
            WorkerRequest? request;
            try { request = JsonSerializer.Deserialize(line, WorkerJson.Default.WorkerRequest); }
            catch (JsonException) { continue; }
            if (request is null) continue;
            if (request.Op == "exit") return 0;
            // Requests run one at a time, so an abort finds nothing in flight; release needs no reply.
            if (request.Op is "abort" or "release-planes") continue;
            var response = Answer(request);
            response.Id = request.Id;
            response.Source = request.Source;
            output.Write(JsonSerializer.SerializeToUtf8Bytes(response, WorkerJson.Default.WorkerResponse));
            output.WriteByte((byte)'\n');
            output.Flush();
        }
        return 0;
    }

    static WorkerResponse Answer(WorkerRequest request)
    {
        try
        {
            // Closing a session names no file, so it is answered before the binding check.
            if (request.Op == "close-document") return new WorkerResponse { Ok = true };
            if (request.Source is { } source && (new FileInfo(request.Pdf).Length != source.Bytes
                || !string.Equals(FileHasher.HashFile(request.Pdf), source.Sha256, StringComparison.OrdinalIgnoreCase)))
                return new WorkerResponse { Ok = false, Code = PdfmNative.E_OPEN, Error = "source revision does not match the binding" };
            switch (request.Op)
            {
                case "pagecount":
                    return new WorkerResponse { Ok = true, PageCount = int.Parse(Run("show", request.Pdf, "trailer/Root/Pages/Count").Trim(), CultureInfo.InvariantCulture) };
                case "outputintent":
                    return new WorkerResponse { Ok = true, OiComponents = OutputIntentComponents(request.Pdf) };
                case "rgb":
                {
                    var options = request.Render ?? new NativeRenderOptions();
                    Render(request.Pdf, request.Page, request.Out, options, "png", "rgb");
                    var png = File.ReadAllBytes(request.Out);
                    return new WorkerResponse { Ok = true, Width = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)),
                        Height = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)) };
                }
                case "inks":
                {
                    var psd = Path.Combine(Path.GetTempPath(), $"velvaza-worker-{Guid.NewGuid():N}.psd");
                    try
                    {
                        Render(request.Pdf, request.Page, psd, new NativeRenderOptions { Dpi = 9, Spots = 2 });
                        var raster = PsdReader.Read(psd, new NativeRasterBudget());
                        return new WorkerResponse { Ok = true, Inks = [.. raster.Plates.Select(p => new NativeInk { Name = p.Name,
                            Cmyk = p.Equivalent is { } e ? [(float)e.C, (float)e.M, (float)e.Y, (float)e.K] : [] })] };
                    }
                    finally { File.Delete(psd); }
                }
                case "separations":
                {
                    var options = request.Render ?? new NativeRenderOptions();
                    var clock = Stopwatch.StartNew();
                    Render(request.Pdf, request.Page, request.Out, options);
                    var warnings = new List<string>();
                    var profiles = ReadProfiles(options, warnings);
                    // The output condition: a selected profile, or the document's CMYK output intent.
                    var fromOi = options.OutputKind == 0 && OutputIntentComponents(request.Pdf) == 4;
                    var output = fromOi ? RunBytes("show", "-b", request.Pdf, OutputProfile).Stdout
                        : options.OutputKind == 1 ? profiles.GetValueOrDefault("output") : null;
                    if (output is { Length: > 0 })
                    {
                        EmbedProfile(request.Out, output);
                        warnings.Add(NoIcc + (fromOi ? "the output intent's" : "the selected") + " output profile is embedded in the PSD, but colours were not converted through it");
                    }
                    var raster = PsdReader.Read(request.Out, options.Budget ?? new NativeRasterBudget());
                    var spots = raster.Plates.Count(p => p.Kind == PlateKind.Spot);
                    return new WorkerResponse
                    {
                        Ok = true, Width = raster.Width, Height = raster.Height, NProcess = raster.Plates.Count - spots, NSpots = spots,
                        RenderMs = clock.Elapsed.TotalMilliseconds, TotalMs = clock.Elapsed.TotalMilliseconds, OutputFromOi = fromOi && output is { Length: > 0 },
                        Evidence = new NativeRenderEvidence(1, PdfmNative.AbiVersion, Run("-v").Trim(), FileHasher.HashFile(Mutool),
                            FileHasher.HashFile(Environment.ProcessPath!),
                            new NativeAppliedSettings(options.Dpi, options.Box, options.AaBits, options.Spots, 0, 0, options.OutputKind, options.Mode,
                                options.SourcePriority, options.Intent, options.Bpc, options.ForceIntent, options.ColorManaged, options.SpotsToProcess ?? ""),
                            [.. profiles.Select(p => new NativeProfileEvidence(p.Key,
                                Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(p.Value)).ToLowerInvariant(), p.Value.Length))]),
                        Warnings = warnings,
                    };
                }
                default: return new WorkerResponse { Ok = false, Code = PdfmNative.E_ARG, Error = "unsupported operation " + request.Op };
            }
        }
        catch (Exception e) when (e is IOException or InvalidDataException or InvalidOperationException or FormatException)
        {
            return new WorkerResponse { Ok = false, Code = PdfmNative.E_RENDER, Error = e.Message };
        }
    }

    static readonly string[] Boxes = ["MediaBox", "CropBox", "BleedBox", "TrimBox", "ArtBox"];

    static void Render(string pdf, int page, string output, NativeRenderOptions options, string format = "psd", string colour = "cmyk")
    {
        var aa = Math.Clamp(options.AaBits, 0, 8);
        Run("draw", "-q", "-b", Boxes[Math.Clamp(options.Box, 0, 4)], "-r", options.Dpi.ToString(CultureInfo.InvariantCulture),
            "-A", aa.ToString(CultureInfo.InvariantCulture), "-M", options.Spots == 0 ? "0" : "2", "-F", format, "-c", colour,
            "-o", output, pdf, page.ToString(CultureInfo.InvariantCulture));
    }

    static int OutputIntentComponents(string pdf) =>
        int.TryParse(TryRun("show", pdf, OutputProfile + "/N")?.Trim(), out var n) ? n : 0;

    // Reads each profile the request names, by role; one that cannot be read is left out and named in a warning.
    static Dictionary<string, byte[]> ReadProfiles(NativeRenderOptions options, List<string> warnings)
    {
        var read = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        foreach (var (role, path) in new[] { ("sourceRgb", options.SourceRgbIcc), ("sourceCmyk", options.SourceCmykIcc),
            ("sourceGray", options.SourceGrayIcc), ("output", options.OutputIcc), ("proof", options.ProofIcc), ("defaultCmyk", options.DefaultCmykIcc) })
        {
            if (path is null) continue;
            try { read[role] = File.ReadAllBytes(path); }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException) { warnings.Add($"{role} profile not read: {e.Message}"); continue; }
            if (role != "output") warnings.Add(NoIcc + $"the {role} profile was read but not applied");
        }
        return read;
    }

    // Adds the profile as image resource 1039, after the resources mutool wrote.
    static void EmbedProfile(string psd, byte[] icc)
    {
        var b = File.ReadAllBytes(psd);
        int at = 30 + BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(26)), end = at + 4 + BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(at));
        // Signature, id, an empty name padded to two bytes, size, data padded to an even length.
        var block = new byte[12 + icc.Length + icc.Length % 2];
        "8BIM"u8.CopyTo(block);
        BinaryPrimitives.WriteUInt16BigEndian(block.AsSpan(4), 0x040F);
        BinaryPrimitives.WriteInt32BigEndian(block.AsSpan(8), icc.Length);
        icc.CopyTo(block, 12);
        BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(at), end - at - 4 + block.Length);
        using var file = File.Create(psd);
        file.Write(b, 0, end);
        file.Write(block);
        file.Write(b, end, b.Length - end);
    }

    static string? TryRun(params string[] args) { try { return Run(args); } catch (InvalidOperationException) { return null; } }

    static string Run(params string[] args)
    {
        var (stdout, stderr) = RunBytes(args);
        // mutool -v prints its version to stderr and exits 1.
        return args is ["-v"] ? stderr : System.Text.Encoding.UTF8.GetString(stdout);
    }

    static (byte[] Stdout, string Stderr) RunBytes(params string[] args)
    {
        var info = new ProcessStartInfo(Mutool) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) info.ArgumentList.Add(a);
        using var process = Process.Start(info)!;
        var stdout = new MemoryStream();
        var copy = process.StandardOutput.BaseStream.CopyToAsync(stdout);
        var stderr = process.StandardError.ReadToEnd();
        process.WaitForExit();
        copy.Wait();
        if (process.ExitCode != 0 && args is not ["-v"]) throw new InvalidOperationException("mutool: " + stderr.Trim());
        return (stdout.ToArray(), stderr);
    }
}
