/*
 * Computes ink coverage statistics for a rectangle of a separation raster. Calculate clips the
 * region and splits its rows across Parallel.For. Each worker fills its own CoverageAccumulator
 * with per-plate sums, a histogram of process-plate totals and the largest all-plate total, and
 * these merge under a lock. Finish packs the merged result into CoverageMoments. Evaluate then
 * turns byte levels into percent by dividing by 2.55. TacOverLimitMask separately marks each pixel
 * whose process sum exceeds the limit.
 */
using System.Threading;
using System.Threading.Tasks;

namespace VelvaZa.Color;

public sealed record InkSampleSum(string Name, PlateKind Kind, long Sum);

/// Aggregated per-plate sums, process-area histogram and pixel count from which coverage statistics are evaluated.
public sealed record CoverageMoments(
    IReadOnlyList<InkSampleSum> Plates,
    IReadOnlyList<long> ProcessHistogram,
    int TotalInkMaximum,
    long PixelCount,
    PixelRect Region,
    double Dpi)
{
    /// <summary>
    /// Lets moments that were already gathered be evaluated again with another TAC limit without
    /// rescanning the raster.
    /// </summary>
    public CoverageStats Evaluate(double tacLimit = 300) => CoverageCalculator.Evaluate(this, tacLimit);
}

internal sealed class CoverageAccumulator
{
    PlateKind[] kinds;
    readonly long[] sums; readonly long[] histogram; long pixels; int totalMax;
    /// <summary>
    /// The histogram is indexed by a pixel's process-plate sum in byte levels, with bins 0 through
    /// MaxTacLevel.
    /// </summary>
    public CoverageAccumulator(PlateKind[] kinds) { this.kinds = kinds; sums = new long[kinds.Length]; histogram = new long[CoverageCalculator.MaxTacLevel + 1]; }
    public void Add(byte[][] planes, int start, int count, CancellationToken ct = default)
    {
        // Pixels are addressed by flat index into every plane, so count pixels from start form one
        // contiguous run; Calculate passes a single row.
        for (int i = start, end = start + count; i < end; i++)
        {
            // Checks for cancellation only when the low 12 bits of the index are zero, i.e. once
            // per 4096 indices.
            if ((i & 4095) == 0) ct.ThrowIfCancellationRequested();
            int process = 0; int total = 0;
            for (int s = 0; s < kinds.Length; s++)
            {
                int v = planes[s][i]; sums[s] += v; total += v; if (kinds[s] == PlateKind.Process) process += v;
            }
            // Sums above MaxTacLevel go into the last bin: five process plates at 255 give 1275,
            // which is counted in bin 1020.
            histogram[Math.Min(process, CoverageCalculator.MaxTacLevel)]++;
            // Unlike the histogram, this maximum includes every plate, spot plates as well.
            totalMax = Math.Max(totalMax, total);
        }
        pixels += count;
    }
    public void Merge(CoverageAccumulator other)
    {
        // Both accumulators must have been built from the same kinds array so that their arrays
        // line up by index.
        for (int i = 0; i < sums.Length; i++) sums[i] += other.sums[i];
        for (int i = 0; i < histogram.Length; i++) histogram[i] += other.histogram[i];
        pixels += other.pixels; totalMax = Math.Max(totalMax, other.totalMax);
    }
    /// <summary>
    /// Names must be in the same order as kinds, because sums are paired with names by position.
    /// </summary>
    public CoverageMoments Finish(string[] names, PixelRect region, double dpi)
        => new(
            names.Select((name, i) => new InkSampleSum(name, kinds[i], sums[i])).ToArray(),
            histogram, totalMax, pixels, region, dpi);
}

/// <summary>Whole-pixel coverage statistics (TAC ceiling in percent, per separation and process area).</summary>
public sealed class CoverageCalculator : ICoverageCalculator
{
    public const int MaxTacLevel = 1020;

    public CoverageStats Calculate(SeparationRaster raster, PixelRect? region = null, double tacLimit = 300)
        => Calculate(raster, region, tacLimit, CancellationToken.None);

    public CoverageStats Calculate(SeparationRaster raster, PixelRect? region, double tacLimit, CancellationToken cancellationToken)
    {
        // A null region means the whole raster. An empty clipped region skips the loop, so every
        // statistic comes out as zero.
        PixelRect r = (region ?? new PixelRect(0, 0, raster.Width, raster.Height)).Clip(raster.Width, raster.Height);
        string[] names = raster.Plates.Select(p => p.Name).ToArray();
        PlateKind[] kinds = raster.Plates.Select(p => p.Kind).ToArray();
        byte[][] data = raster.Plates.Select(p => p.Data).ToArray();
        // The localFinally delegates run on several threads, so the gate lock serializes their
        // merges into total.
        var total = new CoverageAccumulator(kinds); object gate = new(); if (r.Width > 0 && r.Height > 0)
        Parallel.For(r.Y, r.Y + r.Height,
            new ParallelOptions { CancellationToken = cancellationToken },
            () => new CoverageAccumulator(kinds),
            (y, _, local) => { local.Add(data, y * raster.Width + r.X, r.Width); return local; },
            local => { lock (gate) total.Merge(local); });
        return total.Finish(names, r, raster.Dpi).Evaluate(tacLimit);
    }

    internal static CoverageStats Evaluate(CoverageMoments moments, double tacLimit)
    {
        if (!double.IsFinite(tacLimit)) throw new ArgumentException("Finite statistics threshold required", nameof(tacLimit));
        var hist = moments.ProcessHistogram;
        long count = moments.PixelCount;
        double tol = 1e-9;
        // Converts percent to byte levels. The tolerance absorbs floating error so that a product
        // a hair under a whole level (300 → 765) does not floor one level too low.
        double limit = double.Floor(tacLimit * 2.55 + tol);
        int tacMax = 0; double tacSum = 0; long over = 0;
        for (int s = 0; s < hist.Count; s++)
            if (hist[s] != 0)
            {
                // Bins are scanned in ascending order, so tacMax ends as the highest non-empty
                // bin.
                tacMax = s; tacSum += s * (double)hist[s];
                if (s > limit) over += hist[s];
            }
        return new CoverageStats
        {
            Inks = moments.Plates.Select(p => new InkCoverage(p.Name, p.Kind, count == 0 ? 0 : p.Sum / (count * 2.55))).ToArray(),
            TacMax = tacMax / 2.55,
            TacP999 = Percentile(hist, count, 0.999) / 2.55,
            TacMean = count == 0 ? 0 : tacSum / count / 2.55,
            TotalInkMax = moments.TotalInkMaximum / 2.55,
            TacLimit = tacLimit,
            AreaOverLimitPercent = count == 0 ? 0 : 100.0 * over / count,
            PixelCount = count,
            Region = moments.Region,
            Dpi = moments.Dpi,
        };
    }

    /// <summary>Smallest level whose cumulative count reaches quantile q (ceiling percentile, 0..max).</summary>
    public static int Percentile(long[] hist, long count, double q) => Percentile((IReadOnlyList<long>)hist, count, q);
    static int Percentile(IReadOnlyList<long> hist, long count, double q)
    {
        if (count == 0) return 0;
        // With count 1000 and q 0.999, target is 999, and the first bin whose running total
        // reaches 999 is returned.
        long target = (long)Math.Ceiling(q * count);
        long cumulative = 0;
        for (int s = 0; s < hist.Count; s++)
        {
            cumulative += hist[s];
            if (cumulative >= target) return s;
        }
        // Reached only when the histogram holds fewer than target pixels in all.
        return hist.Count - 1;
    }

    /// <summary>Per pixel byte mask (1 = process TAC &gt; limit) for visualizing overprint hotspots.</summary>
    public static byte[] TacOverLimitMask(SeparationRaster raster, double tacLimit)
    {
        // Uses the same percent-to-level conversion as Evaluate, so the mask agrees with
        // AreaOverLimitPercent.
        int limitLevel = (int)double.Floor(tacLimit * 2.55 + 1e-9);
        byte[][] proc = raster.ProcessPlates.Select(p => p.Data).ToArray();
        // Each parallel iteration writes only its own row, so the writes never overlap.
        var mask = new byte[raster.Width * raster.Height];
        Parallel.For(0, raster.Height, y =>
        {
            int row = y * raster.Width;
            for (int x = 0; x < raster.Width; x++)
            {
                int i = row + x;
                int sum = 0;
                foreach (byte[] plane in proc) sum += plane[i];
                if (sum > limitLevel) mask[i] = 1;
            }
        });
        return mask;
    }
}
