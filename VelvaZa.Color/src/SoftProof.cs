using VelvaZa.Color.Native;
using VelvaZa.Core;

namespace VelvaZa.Color;

/// <summary>
/// Soft proofing: the separation planes rendered through the CMYK output profile and the
/// monitor profile as a simulated print on screen.
/// </summary>
public static class SoftProof
{
    private static bool? _available;
    public static bool IsAvailable => _available ??= PdfmNative.IsAvailable();

    /// <summary>The page's own output intent when it carries one, else the bundled CMYK fallback.</summary>
    public static byte[] OutputIcc(SeparationRaster r) =>
        r.OutputProfileIcc is { Length: > 128 } own
            ? own
            : IccProfileBytes.Read(MutoolLocator.FindDefaultCmykProfile(MutoolLocator.Find())
                ?? throw new InvalidOperationException("no output profile in the raster and no built-in CMYK profile file"),
                33554432).Bytes;

    public static byte[] Render(SeparationRaster r, byte[] monitorIcc,
        RenderingIntent intent = RenderingIntent.RelativeColorimetric,
        bool paperWhite = false, IReadOnlyList<bool>? visible = null, bool bpc = true)
    {
        var dst = new byte[r.PixelCount * 4];
        RenderInto(r, monitorIcc, intent, paperWhite, visible, bpc, dst);
        return dst;
    }

    /// <summary>
    /// Renders straight into a caller-owned BGRA buffer <paramref name="dst"/> (at least
    /// <see cref="SeparationRaster.PixelCount"/> * 4 bytes), in row stripes processed in parallel.
    /// <paramref name="visible"/> (index-parallel to <see cref="SeparationRaster.Plates"/>, null = all
    /// visible) marks which inks take part.
    /// </summary>
    public static void RenderInto(SeparationRaster r, byte[] monitorIcc, RenderingIntent intent,
        bool paperWhite, IReadOnlyList<bool>? visible, bool bpc, byte[] dst,
        byte[]? outputIcc = null, CancellationToken ct = default)
    {
        // Order: the four process plates first, then the spots.
        var order = new List<int>();
        foreach (string n in SeparationRaster.ProcessNames)
        {
            int i = IndexOf(r, n);
            // The native proof expects the planes in Cyan, Magenta, Yellow, Black order ahead of
            // any spot, so a missing process plate stops the render.
            if (i < 0) throw new InvalidOperationException("raster has no " + n + " plate");
            order.Add(i);
        }
        for (int i = 0; i < r.Plates.Count; i++)
            if (r.Plates[i].Kind == PlateKind.Spot) order.Add(i);

        var planes = order.Select(i => r.Plates[i].Data).ToArray();
        // Per-ink CMYK coordinates; an ink without a known equivalent proofs as 50% black.
        var eq = new float[planes.Length * 4];
        var vis = new bool[planes.Length];
        for (int k = 0; k < order.Count; k++)
        {
            CmykEquivalent ce = r.Plates[order[k]].Equivalent ?? new CmykEquivalent(0, 0, 0, 0.5);
            eq[k * 4] = (float)ce.C; eq[k * 4 + 1] = (float)ce.M; eq[k * 4 + 2] = (float)ce.Y; eq[k * 4 + 3] = (float)ce.K;
            // visible is indexed by the plate's position in Plates, not in the proof order; plates
            // past its end are hidden.
            vis[k] = visible is null || (order[k] < visible.Count && visible[order[k]]);
        }

        byte[] output = outputIcc ?? OutputIcc(r);
        int intentInt = (int)intent;
        int workers = Math.Clamp(Environment.ProcessorCount, 1, 16);
        int rows = r.Height;
        // Ceiling division: 10 rows over 16 workers gives a step of 1, so stripes 10 to 15 start
        // past the last row and do nothing.
        int step = (rows + workers - 1) / workers;
        Parallel.For(0, workers, new ParallelOptions { CancellationToken = ct }, stripe =>
        {
            int y0 = stripe * step;
            int n = Math.Min(step, rows - y0);
            if (n > 0)
                PdfmNative.ProofPlanes(planes, eq, vis, r.Width, rows, output, monitorIcc, intentInt, bpc, paperWhite, dst, y0, n);
        });
    }

    private static int IndexOf(SeparationRaster r, string name)
    {
        for (int i = 0; i < r.Plates.Count; i++)
            if (r.Plates[i].Kind == PlateKind.Process && r.Plates[i].Name == name) return i;
        return -1;
    }
}
