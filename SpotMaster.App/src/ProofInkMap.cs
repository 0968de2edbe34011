/*
 * Per-pixel byte grids that MaskRaster fills with spot ink and process removal, and InkReading.At
 * samples.
 */
namespace SpotMaster.App;

internal sealed class ProofInkMap
{
    public ProofInkMap(int width, int height)
    {
        Width = width;
        Height = height;
        Ink = new byte[checked(width * height)];
    }

    internal int Width { get; }
    internal int Height { get; }
    internal byte[] Ink { get; }
    internal byte[] RemovedCmyk { get; set; }
}
