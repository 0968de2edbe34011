/*
 * Converts link rectangles from display coordinates into viewer pixels and finds the link under a
 * pointer. Topmost walks the links from last to first, maps each with ToScreen and tests it with
 * Contains, returning the first hit.
 */
using System.Collections.Generic;

namespace VelvaZa.Core.Links;

/// <summary>Screen rectangle in viewer pixels (top-left origin).</summary>
public readonly record struct ScreenRect(double X, double Y, double Width, double Height);

/// <summary>Pure hit-testing.</summary>
public static class LinkHit
{
    public static ScreenRect ToScreen(DisplayRect display, double pageW, double pageH, double viewW, double viewH, double zoom)
    {
        // A non-positive size or zoom yields a zero-size rectangle, which Contains never matches.
        if (pageW <= 0 || pageH <= 0 || viewW <= 0 || viewH <= 0 || zoom <= 0)
        {
            return default;
        }

        // Example: a page 612 pt wide shown 1224 px wide at zoom 1.5 gives sx = 2 × 1.5 = 3, so a
        // link at X = 100 lands at 300 px.
        var sx = viewW / pageW * zoom;
        var sy = viewH / pageH * zoom;
        return new ScreenRect(display.X * sx, display.Y * sy, display.Width * sx, display.Height * sy);
    }

    /// <summary>
    /// The test is half-open: the right and bottom edges are excluded, so a point on an edge shared
    /// by two adjacent rectangles matches only one of them.
    /// </summary>
    public static bool Contains(ScreenRect rect, double x, double y)
        => rect.Width > 0 && rect.Height > 0
           && x >= rect.X && y >= rect.Y && x < rect.X + rect.Width && y < rect.Y + rect.Height;

    /// <summary>Topmost hit: links are stored in /Annots order, so the last containing link wins.</summary>
    public static PageLink? Topmost(IReadOnlyList<PageLink> links, double pageW, double pageH, double viewW, double viewH, double zoom, double x, double y)
    {
        for (var i = links.Count - 1; i >= 0; i--)
        {
            if (Contains(ToScreen(links[i].Rect, pageW, pageH, viewW, viewH, zoom), x, y))
            {
                return links[i];
            }
        }

        return null;
    }
}
