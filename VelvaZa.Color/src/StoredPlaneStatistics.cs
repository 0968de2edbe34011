/*
 * Computes statistics over a rectangular region of saved 8-bit CMYK and spot separation planes,
 * and ties the result to each plane's recorded SHA-256. Calculate validates the page metadata,
 * opens every plane file and reads all planes in lockstep chunks. It hashes each whole plane but
 * passes only the bytes inside the clipped region to a coverage accumulator. After reading, every
 * plane's length and hash are checked against its receipt before a result is built. Fingerprints
 * are SHA-256 digests of JSON-serialized anonymous objects, so their property names and order
 * decide the value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;

namespace VelvaZa.Color;

public static class StoredPlaneStatistics
{
    public const string Pipeline = "ink-u8-statistics-v1";
    /// <summary>
    /// Accepts exactly 64 ASCII hex digits in either case; null or any other length fails.
    /// </summary>
    internal static bool Hash(string? s) => s is { Length: 64 } && s.All(char.IsAsciiHexDigit);

    static string Digest(object value) => Convert.ToHexString(SHA256.HashData(JsonSerializer.SerializeToUtf8Bytes(value))).ToLowerInvariant();
    public static string ChannelsFingerprint(StoredSeparationPage page)
    {
        Validate(page);
        // Hashes are lowercased so the fingerprint does not depend on how their hex was cased.
        return Digest(new { schema = "ink-u8-channels-v1",
            source = page.DocumentSha256.ToLowerInvariant(), page.PageIndex,
            page.Width, page.Height, page.Dpi,
            separation = page.SeparationFingerprint?.ToLowerInvariant(),
            icc = page.OutputIccSha256?.ToLowerInvariant(),
            planes = page.Planes.Select(p => new { p.Name, kind = (int)p.Kind, sha = p.Sha256.ToLowerInvariant() }).ToArray() });
    }
    public static string ResultFingerprint(string channelsFingerprint, PixelRect region) =>
        Digest(new { pipeline = Pipeline, channelsFingerprint, region });
    static void Validate(StoredSeparationPage page)
    {
        // The page needs 4 to 64 planes: the first four must be process plates named in
        // SeparationRaster.ProcessNames order, and every later plane must be a spot plate.
        if (!Hash(page.DocumentSha256) || page.PageIndex < 0 || page.Width < 1 || page.Height < 1 || !double.IsFinite(page.Dpi) || page.Dpi <= 0
            || page.Planes.Count is < 4 or > 64 || (page.OutputIccSha256 is not null && !Hash(page.OutputIccSha256))
            || (page.SeparationFingerprint is not null && !Hash(page.SeparationFingerprint))
            || page.Planes.Any(p => string.IsNullOrEmpty(p.Name) || p.Name.Length > 1024 || string.IsNullOrEmpty(p.File) || !Hash(p.Sha256))
            || !page.Planes.Take(4).Select(p => p.Name).SequenceEqual(SeparationRaster.ProcessNames) || page.Planes.Take(4).Any(p => p.Kind != PlateKind.Process)
            || page.Planes.Skip(4).Any(p => p.Kind != PlateKind.Spot))
            throw new ArgumentException("Invalid saved CMYK/spot plane metadata");
    }

    public static StoredPlaneStatisticsResult Calculate(StoredSeparationPage source, PixelRect? region = null,
        PlaneStatisticsBudget? budget = null, CancellationToken ct = default, IProgress<PlaneStatisticsProgress>? progress = null)
    {
        // The plane list is copied, so later changes to the caller's collection cannot affect
        // validation or reading.
        var page = source with { Planes = source.Planes.ToArray() };
        // The default budget is 1 GiB of input and 4 MiB of sample buffers.
        Validate(page); budget ??= new(1073741824L, 4194304); budget.Validate();
        if (region is { Width: < 0 } or { Height: < 0 }) throw new ArgumentException("ROI dimensions must be nonnegative");
        long planeBytes = (long)page.Width * page.Height, inputBytes = planeBytes * page.Planes.Count;
        // Dividing the budget instead of multiplying avoids overflow. With 4 planes the limit is
        // 256 MiB per plane, so a 16384×16384 page fits.
        if (planeBytes > budget.MaximumInputBytes / page.Planes.Count) throw new ArgumentException("Saved planes exceed statistics input budget");
        var r = (region ?? new(0, 0, page.Width, page.Height)).Clip(page.Width, page.Height);
        var files = new List<FileStream>(); var hashes = new List<IncrementalHash>();
        try
        {
            ct.ThrowIfCancellationRequested();
            foreach (var plane in page.Planes)
            {
                // A buffer size of 1 disables FileStream's own buffering. FileShare.Read blocks
                // writers while the file is open.
                var stream = new FileStream(plane.File, FileMode.Open, FileAccess.Read, FileShare.Read, 1, FileOptions.SequentialScan);
                files.Add(stream); if (stream.Length != planeBytes) throw new InvalidDataException("Saved plane length differs from its receipt");
                hashes.Add(IncrementalHash.CreateHash(HashAlgorithmName.SHA256));
            }
            // Each plane gets an equal share of the buffer budget, capped at the plane size. For
            // example, 4194304 / 5 planes gives 838860 bytes per chunk.
            var chunk = (int)Math.Min(planeBytes, budget.MaximumBufferBytes / page.Planes.Count);
            var buffers = page.Planes.Select(_ => new byte[chunk]).ToArray();
            var acc = new CoverageAccumulator(page.Planes.Select(p => p.Kind).ToArray());
            long offset = 0, counted = 0, total = (long)r.Width * r.Height;
            progress?.Report(new(0, inputBytes, 0, total));
            while (offset < planeBytes)
            {
                int read = (int)Math.Min(chunk, planeBytes - offset);
                // Every plane reads the same byte range, so each buffer index refers to the same
                // pixel in all planes.
                for (int plane = 0; plane < files.Count; plane++) { ct.ThrowIfCancellationRequested(); files[plane].ReadExactly(buffers[plane].AsSpan(0, read)); hashes[plane].AppendData(buffers[plane].AsSpan(0, read)); }
                long next = offset + read;
                // Rows touched by the chunk run from offset/Width to (next-1)/Width. Each row's
                // region span is intersected with [offset, next). With Width 100, chunk 0–250 and
                // region X=10, Y=1, Width 20, rows 1 and 2 add bytes 110–130 and 210–230.
                if (r.Width > 0)
                    for (long y = Math.Max(r.Y, offset / page.Width); y < Math.Min((long)r.Y + r.Height, (next - 1) / page.Width + 1); y++)
                    {
                        long a = Math.Max(offset, y * page.Width + r.X), z = Math.Min(next, y * page.Width + r.X + r.Width);
                        if (z > a) { acc.Add(buffers, (int)(a - offset), (int)(z - a), ct); counted += z - a; }
                    }
                // Progress counts bytes read across all planes.
                offset = next; progress?.Report(new(offset * files.Count, inputBytes, counted, total));
            }
            for (int plane = 0; plane < files.Count; plane++)
            {
                // ReadByte returning -1 and the length recheck show the file did not grow while it
                // was read. The hash comparison ignores case.
                ct.ThrowIfCancellationRequested(); if (files[plane].Length != planeBytes || files[plane].ReadByte() != -1
                    || !Convert.ToHexString(hashes[plane].GetHashAndReset()).Equals(page.Planes[plane].Sha256, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException("Saved plane SHA-256/length differs from its receipt");
            }
            var channelset = page.ChannelsFingerprint;
            // The result keeps the caller's unclipped region, but its fingerprint and statistics
            // use the clipped rectangle r.
            return new("velvaza.colour-statistics", 1, page.DocumentSha256, page.PageIndex, channelset, ResultFingerprint(channelset, r), region,
                acc.Finish(page.Planes.Select(p => p.Name).ToArray(), r, page.Dpi), inputBytes, chunk * files.Count, true, false,
                ["Exact statistics of the selected saved uint8 samples; full planes read for SHA binding",
                 "ROI is relative to the saved raster, top-left pixels; no PDF object attribution or PDF/RIP conformance",
                 "Sample-buffer admission is not a hard process RSS, global CPU or disk quota"]);
        }
        finally { foreach (var s in files) s.Dispose(); foreach (var h in hashes) h.Dispose(); }
    }
}
