namespace VelvaZa.Color;

/// <summary>A plate-by-plate reading around a single point of the output.</summary>
/// <param name="Inks">Plates with ink coverage (percent), in the order of the separations.</param>
/// <param name="Tac">Total Area Coverage: the sum of the process plates only (percent).</param>
public sealed record DensitometerReading(
    int X0, int Y0, int X1, int Y1, int Size,
    IReadOnlyList<(string Plate, double Percent)> Inks,
    double Tac)
{
    /// <summary>Width of the sampled area in pixels.</summary>
    public int SampleWidth => X1 - X0 + 1;
    /// <summary>Height of the sampled area in pixels.</summary>
    public int SampleHeight => Y1 - Y0 + 1;
    /// <summary>Number of sampled pixels.</summary>
    public int PixelCount => SampleWidth * SampleHeight;
    /// <summary>True, if the area is clipped at the edge of the page.</summary>
    public bool IsClipped => SampleWidth != Size || SampleHeight != Size;
}

/// <summary>Densitometer over the internal separation planes, including the TAC readout and fixed-size sampling.</summary>
public static class Densitometer
{
    /// <summary>Seven selectable sample sizes (pixels, always an odd number).</summary>
    public static readonly int[] SampleSizes = [1, 3, 5, 11, 31, 51, 101];

    /// <summary>Sample size selected by default.</summary>
    public const int DefaultSampleSize = 5;

    /// <summary>The given sample size if it is available, otherwise the default.</summary>
    public static int NormalizeSize(int size) => Array.IndexOf(SampleSizes, size) < 0 ? DefaultSampleSize : size;

    /// <summary>The sample size in millimeters at the given resolution.</summary>
    public static double SizeMm(int size, double dpi) => !(dpi > 0) ? 0 : size * 25.4 / dpi;

    /// <summary>
    /// Averages the ink coverage in a size-by-size pixel area centered on the point
    /// (clipped at the page edges). The TAC only comes from the process plates.
    /// </summary>
    public static DensitometerReading? Read(SeparationRaster raster, int cx, int cy, int size)
    {
        int w = raster.Width, h = raster.Height;
        // The unsigned comparison rejects negative coordinates and ones past the edge in a single
        // test. A point off the page yields null.
        if ((uint)cx >= (uint)w || (uint)cy >= (uint)h) return null;
        // Size is not restricted to SampleSizes here. Anything below 1 becomes a single pixel.
        if (size < 1) size = 1;

        int half = size / 2;
        int x0 = Math.Max(0, cx - half), y0 = Math.Max(0, cy - half);
        // The window starts half a size before the point, so odd sizes are centered. At cx = 1
        // with size 5 it spans x 0..3, four pixels, and the reading reports clipped.
        int x1 = Math.Min(w - 1, cx - half + size - 1);
        int y1 = Math.Min(h - 1, cy - half + size - 1);
        // Always at least one pixel, because the point lies inside the raster.
        long n = (long)(x1 - x0 + 1) * (y1 - y0 + 1);

        var inks = new List<(string, double)>(raster.Plates.Count);
        double tac = 0;
        foreach (var plate in raster.Plates)
        {
            var d = plate.Data;
            long sum = 0;
            for (int y = y0; y <= y1; y++)
            {
                int row = y * w;
                for (int x = x0; x <= x1; x++) sum += d[row + x];
            }
            double p = sum / (double)n / 2.55;
            inks.Add((plate.Name, p));
            // Spot plates appear in Inks but add nothing to the TAC.
            if (plate.Kind == PlateKind.Process) tac += p;
        }
        return new DensitometerReading(x0, y0, x1, y1, size, inks, tac);
    }
}
