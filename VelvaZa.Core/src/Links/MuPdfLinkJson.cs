using System;
using System.Collections.Generic;
using System.Text.Json;

namespace VelvaZa.Core.Links;

/// <summary>
/// A page's clickable regions in display space: origin top-left, unit points,
/// y-down. Width and height give the page size the regions are laid out in.
/// </summary>
public sealed record PageLinkFrame(double WidthPt, double HeightPt, IReadOnlyList<PageLink> Links);

/// <summary>
/// Page is -1 and Point null for anything other than GoTo.
/// </summary>
public sealed record PageLink(
    DisplayRect Rect,
    PageLinkKind Kind,
    int Page,              // GoTo only: 0-based target page
    DisplayPoint? Point,   // GoTo only: target position, nulls = unspecified
    string? Uri);          // Uri only: absolute URI

public readonly record struct DisplayRect(double X, double Y, double Width, double Height)
{
    public double Right => X + Width;
    public double Bottom => Y + Height;
    /// <summary>
    /// Sizes of 0.05 pt or less, or negative, count as empty. The negated comparison also treats
    /// NaN as empty.
    /// </summary>
    public bool IsEmpty => !(Width > 0.05) || !(Height > 0.05);
}

public readonly record struct DisplayPoint(double? X, double? Y)
{
    public bool Any => X is not null || Y is not null;
}

/// <summary>
/// Reads the link JSON written by the rendering tool: a <c>pages</c> array whose
/// entries carry a page size (<c>w</c>, <c>h</c>) and a <c>links</c> array of
/// rectangles with a kind (<c>goto</c> or <c>uri</c>) and its target.
/// </summary>
public static class MuPdfLinkJson
{
    /// <summary>One frame per <c>pages</c> entry; throws <see cref="FormatException"/> when there is no pages array.</summary>
    public static IReadOnlyList<PageLinkFrame> Parse(string json)
    {
        using var doc = JsonDocument.Parse(json);
        if (!doc.RootElement.TryGetProperty("pages", out var pages) || pages.ValueKind != JsonValueKind.Array)
            throw new FormatException("link json has no pages");

        var frames = new List<PageLinkFrame>();
        foreach (var page in pages.EnumerateArray())
        {
            var links = new List<PageLink>();
            if (page.TryGetProperty("links", out var arr) && arr.ValueKind == JsonValueKind.Array)
                foreach (var item in arr.EnumerateArray())
                {
                    var rect = new DisplayRect(Num(item, "x"), Num(item, "y"), Num(item, "w"), Num(item, "h"));
                    // Empty rectangles are dropped outright rather than kept as Unsupported.
                    if (!rect.IsEmpty) links.Add(ToLink(item, rect));
                }
            // A missing or non-positive page size falls back to 1.
            double w = Num(page, "w");
            double h = Num(page, "h");
            // For example, w 612 with h missing gives a 612 × 1 frame.
            frames.Add(new PageLinkFrame(w > 0 ? w : 1, h > 0 ? h : 1, links));
        }
        return frames;
    }

    /// <remarks>
    /// Kinds other than goto and uri, and malformed goto / uri entries, become
    /// <see cref="PageLinkKind.Unsupported"/>.
    /// </remarks>
    private static PageLink ToLink(JsonElement item, DisplayRect rect)
    {
        // A missing or non-string "k" becomes "", which falls through to Unsupported.
        string kind = item.TryGetProperty("k", out var k) && k.ValueKind == JsonValueKind.String ? k.GetString() ?? "" : "";
        switch (kind)
        {
            case "goto":
            {
                // A negative, fractional or out-of-range page number is treated as missing and
                // yields an Unsupported link.
                int page = item.TryGetProperty("page", out var p) && p.TryGetInt32(out var v) ? v : -1;
                if (page < 0) break; // a malformed entry is unsupported
                DisplayPoint? pt = null;
                bool hx = item.TryGetProperty("px", out var px) && px.ValueKind == JsonValueKind.Number;
                bool hy = item.TryGetProperty("py", out var py) && py.ValueKind == JsonValueKind.Number;
                // A point is built when either coordinate is present; the absent one stays null.
                if (hx || hy) pt = new DisplayPoint(hx ? px.GetDouble() : null, hy ? py.GetDouble() : null);
                return new PageLink(rect, PageLinkKind.GoTo, page, pt, null);
            }
            case "uri":
            {
                // Only a string that LinkSchemes accepts as an absolute URI counts.
                string? u = item.TryGetProperty("u", out var uu) && uu.ValueKind == JsonValueKind.String ? uu.GetString() : null;
                // The stored value is the parsed Uri's AbsoluteUri, not the raw string from the
                // JSON.
                if (LinkSchemes.TryOpen(u, out var uri) && uri is not null)
                    return new PageLink(rect, PageLinkKind.Uri, -1, null, uri.AbsoluteUri);
                break;
            }
        }
        return new PageLink(rect, PageLinkKind.Unsupported, -1, null, null);
    }

    private static double Num(JsonElement item, string name)
        => item.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : 0;
}
