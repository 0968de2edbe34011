using System;
using System.IO;
using VelvaZa.Core.Model;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.Core.Links;

public static class LinkGeometry
{
    /// <summary>Default-user rect → display coordinates (pt units) + visible size.</summary>
    public static (DisplayRect Rect, double WidthPt, double HeightPt) Map(
        PdfRectangle user, PdfRectangle media, PdfRectangle? crop, int rotate, double userUnit)
    {
        var t = Transform(media, crop, rotate, userUnit);
        var r = PdfPageCoordinateTransform.MapRectangle(
            new PdfPageRectangle(user.Left, user.Bottom, user.Right, user.Top), t.DefaultToDisplayPt);
        return (new DisplayRect(r.Left, r.Bottom, r.Width, r.Height), t.WidthPt, t.HeightPt);
    }

    public static DisplayPoint MapPoint(double? x, double? y,
        PdfRectangle media, PdfRectangle? crop, int rotate, double userUnit)
    {
        // Returns without building a transform, so an unusable page box throws nothing for a fully
        // unknown point.
        if (x is null && y is null)
        {
            return new DisplayPoint(null, null);
        }

        var m = Transform(media, crop, rotate, userUnit).DefaultToDisplayPt;
        return new DisplayPoint(
            Axis(m.A, x, m.C, y, m.E),
            Axis(m.B, x, m.D, y, m.F));
    }

    /// <summary>
    /// Display-space extent of one axis at a point that may have unknown coordinates. A zero
    /// coefficient contributes 0 regardless of that coordinate: a FitH (top known, left null)
    /// destination must still locate vertically, and FitV (left known, top null) horizontally.
    /// Any other coefficient still requires its coordinate — true rotations have no stable value
    /// for an unknown one.
    /// </summary>
    private static double? Axis(double a, double? x, double c, double? y, double e)
    {
        // The 1e-9 tolerance treats a near-zero rotation coefficient as exactly zero.
        if (x is null && Math.Abs(a) > 1e-9) return null;
        if (y is null && Math.Abs(c) > 1e-9) return null;
        return a * (x ?? 0) + c * (y ?? 0) + e;
    }

    public static (double Width, double Height) PageSize(PdfRectangle media, PdfRectangle? crop, int rotate, double userUnit)
    {
        var t = Transform(media, crop, rotate, userUnit);
        return (t.WidthPt, t.HeightPt);
    }

    private static PdfPageCoordinateTransform Transform(PdfRectangle media, PdfRectangle? crop, int rotate, double userUnit)
    {
        var box = ClippedCrop(media, crop);
        // A zero, negative, NaN or infinite UserUnit falls back to 1.
        var u = userUnit > 0 && double.IsFinite(userUnit) ? userUnit : 1;
        return PdfPageCoordinateTransform.Create(
                   new PdfPageRectangle(box.Left, box.Bottom, box.Right, box.Top),
                   u, PageGeometry.Normalize(rotate))
               ?? throw new InvalidDataException("Page box is not usable");
    }

    /// <summary>CropBox clipped to MediaBox; empty/invalid crop → MediaBox;
    /// a crop outside MediaBox falls back to MediaBox (never a blank page).</summary>
    internal static PdfRectangle ClippedCrop(PdfRectangle media, PdfRectangle? crop)
    {
        // An empty MediaBox is replaced by a 612 × 792 box.
        var m = media.IsEmpty ? new PdfRectangle(0, 0, 612, 792) : Normalized(media);
        if (crop is not { IsEmpty: false } c)
        {
            return m;
        }

        c = Normalized(c);
        var left = Math.Max(m.Left, c.Left);
        var right = Math.Min(m.Right, c.Right);
        var bottom = Math.Max(m.Bottom, c.Bottom);
        var top = Math.Min(m.Top, c.Top);
        // An overlap narrower than 1 unit on either axis counts as none, and the MediaBox is used.
        if (right - left < 1 || top - bottom < 1)
        {
            return m;
        }

        return new PdfRectangle(left, bottom, right, top);
    }

    /// <summary>
    /// Reversed corners are swapped, e.g. (100, 200, 0, 0) becomes (0, 0, 100, 200).
    /// </summary>
    private static PdfRectangle Normalized(PdfRectangle r) =>
        new(Math.Min(r.Left, r.Right), Math.Min(r.Bottom, r.Top),
            Math.Max(r.Left, r.Right), Math.Max(r.Bottom, r.Top));
}
