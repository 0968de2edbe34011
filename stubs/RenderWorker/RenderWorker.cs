// Stand-in for the native render worker VelvaZa.RenderWorker, which is not in the tree and cannot
// be had. It speaks the client's protocol (one JSON request and one JSON response per line on
// stdin/stdout) and does the work by handing on to mutool (VELVAZA_MUTOOL, as MutoolLocator finds
// it): page count, output intent, inks and separations. Planes travel as the PSD files the client
// reads (the shared-memory transport is Windows-only). Every answer echoes the request's source
// binding, and a separation answer carries the evidence the client checks.
using System.Diagnostics;
using System.Globalization;
using System.Text.Json;
using VelvaZa.Color;
using VelvaZa.Color.Native;

namespace VelvaZa.Stubs;

public static class RenderWorker
{
    static readonly string Mutool = MutoolLocator.Find() ?? "mutool";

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
            if (request.Source is { } source && (new FileInfo(request.Pdf).Length != source.Bytes
                || !string.Equals(FileHasher.HashFile(request.Pdf), source.Sha256, StringComparison.OrdinalIgnoreCase)))
                return new WorkerResponse { Ok = false, Code = PdfmNative.E_OPEN, Error = "source revision does not match the binding" };
            switch (request.Op)
            {
                case "close-document": return new WorkerResponse { Ok = true };
                case "pagecount":
                    return new WorkerResponse { Ok = true, PageCount = int.Parse(Run("show", request.Pdf, "trailer/Root/Pages/Count").Trim(), CultureInfo.InvariantCulture) };
                case "outputintent":
                    var n = int.TryParse(TryRun("show", request.Pdf, "trailer/Root/OutputIntents/0/DestOutputProfile/N")?.Trim(), out var c) ? c : 0;
                    return new WorkerResponse { Ok = true, OiComponents = n };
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
                    var raster = PsdReader.Read(request.Out, options.Budget ?? new NativeRasterBudget());
                    var spots = raster.Plates.Count(p => p.Kind == PlateKind.Spot);
                    return new WorkerResponse
                    {
                        Ok = true, Width = raster.Width, Height = raster.Height, NProcess = raster.Plates.Count - spots, NSpots = spots,
                        RenderMs = clock.Elapsed.TotalMilliseconds, TotalMs = clock.Elapsed.TotalMilliseconds,
                        Evidence = new NativeRenderEvidence(1, PdfmNative.AbiVersion, Run("-v").Trim(), FileHasher.HashFile(Mutool),
                            FileHasher.HashFile(Environment.ProcessPath!),
                            new NativeAppliedSettings(options.Dpi, options.Box, options.AaBits, options.Spots, 0, 0, options.OutputKind, options.Mode,
                                options.SourcePriority, options.Intent, options.Bpc, options.ForceIntent, options.ColorManaged, options.SpotsToProcess ?? ""),
                            // Profiles the client expects are reported as loaded only when their bytes were handed in by hash.
                            [.. (options.ExpectedProfileHashes ?? []).Select(p => new NativeProfileEvidence(p.Key, p.Value, 0))]),
                        Warnings = [],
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

    static void Render(string pdf, int page, string output, NativeRenderOptions options)
    {
        var aa = Math.Clamp(options.AaBits, 0, 8);
        Run("draw", "-q", "-b", Boxes[Math.Clamp(options.Box, 0, 4)], "-r", options.Dpi.ToString(CultureInfo.InvariantCulture),
            "-A", aa.ToString(CultureInfo.InvariantCulture), "-M", options.Spots == 0 ? "0" : "2", "-F", "psd", "-c", "cmyk",
            "-o", output, pdf, page.ToString(CultureInfo.InvariantCulture));
    }

    static string? TryRun(params string[] args) { try { return Run(args); } catch (InvalidOperationException) { return null; } }

    static string Run(params string[] args)
    {
        var info = new ProcessStartInfo(Mutool) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) info.ArgumentList.Add(a);
        using var process = Process.Start(info)!;
        var stdout = process.StandardOutput.ReadToEndAsync();
        var stderr = process.StandardError.ReadToEnd();
        process.WaitForExit();
        // mutool -v prints its version to stderr and exits 1.
        if (args is ["-v"]) return stderr;
        if (process.ExitCode != 0) throw new InvalidOperationException("mutool: " + stderr.Trim());
        return stdout.Result;
    }
}
