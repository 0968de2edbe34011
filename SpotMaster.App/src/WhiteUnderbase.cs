using System.IO;
using System.Threading;
using Clipper2Lib;
using VelvaZa.PdfCore.Geometry;

namespace SpotMaster.App;
internal static class WhiteUnderbase
{
    internal const string LayerName = "Автоматическая подложка";
#if SPOTMASTER_FOREIGN_CODE // unreferenced; calls StockWhiteRaster.Calculate with arguments of another version
    internal static MaskStroke? Generate(PageData page, System.Drawing.Bitmap raster,
        UnderbaseSettings settings, CancellationToken ct)
    {
        var material = StockWhiteRaster.Calculate(page, raster, settings, ct, requireStock: true,
            selectWhite: false);
        // An empty white area yields null, so no stroke is added.
        return material.White.Length == 0 ? null : MaskStroke.FromArea(material.White);
    }
#endif

    internal static CanvasPoint[][] Trace(PageData page, float[] samples, int width, int height,
        int left, int top, int pageWidth, int pageHeight, CancellationToken ct, int vertexLimit = 100_000)
    {
        var rings = MaskContours.Trace(samples, width, height, ct);
        if (rings.Sum(ring => ring.Count) > vertexLimit)
            throw new InvalidDataException("Слишком сложный контур подложки. Увеличьте " +
                "«Минимальная деталь, мм» в параметрах расчёта. Мелкие элементы могут исчезнуть.");
        double scaleX = page.WidthPt / pageWidth, scaleY = page.HeightPt / pageHeight;
        // Traced points are in thousandths of a raster pixel, offset by the crop origin. For
        // example, X 2500 with left 10 lands at pixel 12.5 and is then scaled to points.
        return [.. rings.Select(ring => ring.Select(point =>
            new CanvasPoint((left + point.X / 1000.0) * scaleX, (top + point.Y / 1000.0) * scaleY)).ToArray())];
    }

    // 256 powers are enough for 8-bit sRGB.
    private static readonly double[] LinearRgb = Enumerable.Range(0, 256)
        .Select(i => { double v = i / 255.0;
            return v <= 0.04045 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4); }).ToArray();

    internal static (double L, double A, double B) Lab(int rgb)
    {
        // rgb must hold only 0xRRGGBB; any higher bit pushes the red index past 255.
        double r = LinearRgb[rgb >> 16], green = LinearRgb[(rgb >> 8) & 255], blue = LinearRgb[rgb & 255];
        // Dividing by the D65 white makes pure white come out near L 100, a 0, b 0.
        var x = LabCurve((0.4124564 * r + 0.3575761 * green + 0.1804375 * blue) / 0.95047);
        var y = LabCurve(0.2126729 * r + 0.7151522 * green + 0.0721750 * blue);
        var z = LabCurve((0.0193339 * r + 0.1191920 * green + 0.9503041 * blue) / 1.08883);
        return (116 * y - 16, 500 * (x - y), 200 * (y - z));
    }

    private static double LabCurve(double value) => value > 0.008856451679035631
        ? Math.Cbrt(value) : (903.2962962962963 * value + 16) / 116;
}
