/*
 * Defines a pixel rectangle that can be clipped to bitmap bounds or built from point coordinates
 * scaled by DPI.
 */
namespace VelvaZa.Color;

/// <summary>Piksel koordinatlarında dikdörtgen — inner_motif_region LCH ölçümleri için.</summary>
public readonly record struct PixelRect(int X, int Y, int Width, int Height)
{
    /// <summary>Bitmap sınırlarına kırpar.</summary>
    public PixelRect Clip(int w, int h)
    {
        var x = Math.Clamp(X, 0, w);
        var y = Math.Clamp(Y, 0, h);
        // Widening to long stops X + Width from overflowing before the far edge is clamped.
        var ex = (int)Math.Clamp((long)X + Width, 0, w);
        var ey = (int)Math.Clamp((long)Y + Height, 0, h);
        return new PixelRect(x, y, Math.Max(0, ex - x), Math.Max(0, ey - y));
    }

    public static PixelRect FromPoints(double x, double y, double w, double h, double dpi)
    {
        // Points are 1/72 inch, so at 144 DPI a width of 10.5 becomes 21 pixels; the origin is
        // floored and the size is rounded up.
        var scale = dpi / 72.0;
        return new((int)Math.Floor(x * scale), (int)Math.Floor(y * scale),
                   (int)Math.Ceiling(w * scale), (int)Math.Ceiling(h * scale));
    }
}
