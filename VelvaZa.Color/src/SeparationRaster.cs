namespace VelvaZa.Color;

/// <summary>
/// One page exploded into ink plates: <c>Cyan, Magenta, Yellow, Black</c> plus every named
/// spot. Every plate has the same dimensions and the same byte length (<see cref="PixelCount"/>).
/// </summary>
public sealed class SeparationRaster
{
    public required int Width { get; init; }
    public required int Height { get; init; }
    /// <summary>The render's effective dpi (0 when the source did not report one).</summary>
    public double Dpi { get; init; }

    /// <summary>The ink plates, process and spot.</summary>
    public required IReadOnlyList<SeparationPlate> Plates { get; init; }
    /// <summary>Which engine produced the plates.</summary>
    public string EngineId { get; init; } = "";
    /// <summary>
    /// Non-fatal per-plate problems left behind by the render. Empty when every plate read cleanly.
    /// </summary>
    public List<string> Warnings { get; init; } = new();
    /// <summary>
    /// A description of the page's own ICC output intent, if it has one.
    /// </summary>
    public string? OutputProfileDescription { get; init; }
    /// <summary>The output intent profile bytes, for <see cref="SoftProof.Render"/>. When the intent is absent the proof falls back to the built-in profile.</summary>
    public byte[]? OutputProfileIcc { get; init; }
    /// <summary>
    /// Which carrier <see cref="OutputProfileIcc"/> came from. Null when there is none.
    /// </summary>
    public OutputProfileOrigin? OutputOrigin { get; init; }
    // Telemetry: how long the raster work took, and whether the result came from a cache.
    public TimeSpan RenderTime { get; set; }
    public bool FromCache { get; set; }
    public VelvaZa.PdfCore.Results.PdfResultPassport? Passport { get; init; }
    /// <summary>
    /// Widened to long before multiplying, so a 50000 x 50000 page gives 2,500,000,000 instead of
    /// overflowing int.
    /// </summary>
    public long PixelCount => (long)Width * Height;

    /// <summary>One plate by name, case-insensitive.</summary>
    public SeparationPlate? this[string name] =>
        Plates.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>The process plates (<see cref="PlateKind.Process"/>).</summary>
    public IEnumerable<SeparationPlate> ProcessPlates =>
        Plates.Where(p => p.Kind == PlateKind.Process);

    /// <summary>The spot plates (<see cref="PlateKind.Spot"/>).</summary>
    public IEnumerable<SeparationPlate> SpotPlates =>
        Plates.Where(p => p.Kind == PlateKind.Spot);

    /// <summary>The ink at one pixel: its ink quantity (0-100) per plate, in plate order.
    /// Empty off-page.</summary>
    public IReadOnlyList<(string Name, double Ink)> Sample(int x, int y)
    {
        // The uint casts turn negative coordinates into huge values, so one comparison per axis
        // rejects both sides of the page.
        if ((uint)x >= (uint)Width || (uint)y >= (uint)Height) return Array.Empty<(string, double)>();
        int i = y * Width + x;
        // A byte of 255 reads as 100 and 128 as about 50.2; the list follows Plates order, spots
        // included.
        return Plates.Select(p => (p.Name, p.Data[i] / 2.55)).ToList();
    }

    /// <summary>Total area coverage at one pixel, in percent: the process plates only (spots are
    /// excluded). Off-page reads as zero ink.</summary>
    public double TacAt(int x, int y)
    {
        // Unlike Sample, which returns an empty list, an off-page point reads as zero coverage.
        if ((uint)x >= (uint)Width || (uint)y >= (uint)Height) return 0;
        int index = y * Width + x;
        int total = 0;
        // Each plate adds up to 255, so four full process plates give 1020, which reads as 400;
        // cyan 255 plus black 128 reads as about 150.2.
        foreach (SeparationPlate p in ProcessPlates) total += p.Data[index];
        return total / 2.55;
    }

    /// <summary>The four process plates in canonical order.</summary>
    public static readonly string[] ProcessNames = { "Cyan", "Magenta", "Yellow", "Black" };
}
