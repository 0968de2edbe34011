using System;

namespace VelvaZa.Core.Links;

public static class LinkNavigation
{
    /// <summary>
    /// Horizontal/vertical offset (viewer pixels) that places the destination point at the
    /// content top-left; a non-positive zoom counts as 1. Unknown coordinates give 0.
    /// </summary>
    public static (double Horizontal, double Vertical) Offset(DisplayPoint? point, double pageW, double pageH, double viewW, double viewH, double zoom)
    {
        var z = zoom > 0 ? zoom : 1;
        // A null point, or one with no known coordinate, leaves the view at the top-left.
        if (point is not { Any: true } d)
        {
            return (0, 0);
        }

        // Each axis is handled on its own and clamped at 0. Example: x = 306 on a 612 pt page, 800
        // px view, zoom 2 gives 800.
        var h = d.X is { } x && pageW > 0 && viewW > 0 ? Math.Max(0, x / pageW * viewW * z) : 0;
        var v = d.Y is { } y && pageH > 0 && viewH > 0 ? Math.Max(0, y / pageH * viewH * z) : 0;
        return (h, v);
    }
}
