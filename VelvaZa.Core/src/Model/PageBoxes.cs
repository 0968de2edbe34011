/*
 * Turns PDF-core page facts into a fixed set of page rectangles, rotation, UserUnit and per-box
 * origin, and separately names the first reason the page geometry is unusable. FromFacts takes the
 * declared MediaBox (Empty when absent), the effective CropBox, the declared Trim, Bleed and Art
 * boxes only when present, and defaults rotation to 0 and UserUnit to 1.0. UnknownGeometryReason
 * runs its checks in a fixed order and returns a short reason code, or null when every check
 * passes. The Effective* properties apply UserUnit each time they are read.
 */
using System;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.Core.Model;

/// <summary>Прямоугольники страницы (MediaBox, CropBox, TrimBox, BleedBox, ArtBox), поворот и UserUnit с происхождением значений.</summary>
public sealed class PageBoxes
{
    /// <summary>Конвертация фактов PDF-core в PageBoxes.</summary>
    public static PageBoxes FromFacts(PdfPageFacts facts)
    {
        static PdfRectangle? Rect(PdfPageRectangle? r) => r is { } f ? new PdfRectangle(f.Left, f.Bottom, f.Right, f.Top) : null;
        // Any origin other than Direct or Inherited is reported as Missing.
        static BoxProvenance Provenance(PdfPageBoxFact b) => b.Origin switch
        {
            PdfPageValueOrigin.Direct => BoxProvenance.Direct,
            PdfPageValueOrigin.Inherited => BoxProvenance.Inherited,
            _ => BoxProvenance.Missing,
        };
        PdfRectangle media = Rect(facts.MediaBox.DeclaredRectangle) ?? PdfRectangle.Empty;
        // CropBox uses the effective rectangle, while Trim, Bleed and Art use only the declared
        // one.
        PdfRectangle? crop = Rect(facts.CropBox.EffectiveRectangle);
        // A CropBox within 0.01 of MediaBox on all four sides is dropped. For example, crop
        // 0,0,595.005,842 against media 0,0,595,842 gives CropBox null, so EffectiveCropBox falls
        // back to MediaBox, while CropProvenance still reports the crop's own origin.
        if (crop is { } cropRectangle && Math.Abs(cropRectangle.Left - media.Left) <= 0.01
            && Math.Abs(cropRectangle.Bottom - media.Bottom) <= 0.01
            && Math.Abs(cropRectangle.Right - media.Right) <= 0.01
            && Math.Abs(cropRectangle.Top - media.Top) <= 0.01)
        {
            crop = null;
        }
        // The int cast truncates a fractional rotation, so 90.7 becomes 90.
        return new PageBoxes
        {
            MediaBox = media,
            CropBox = crop,
            TrimBox = facts.TrimBox.IsPresent ? Rect(facts.TrimBox.DeclaredRectangle) : null,
            BleedBox = facts.BleedBox.IsPresent ? Rect(facts.BleedBox.DeclaredRectangle) : null,
            ArtBox = facts.ArtBox.IsPresent ? Rect(facts.ArtBox.DeclaredRectangle) : null,
            Rotation = (int)(facts.Rotation.EffectiveValue ?? 0),
            UserUnit = facts.UserUnit.EffectiveValue ?? 1.0,
            MediaProvenance = Provenance(facts.MediaBox),
            CropProvenance = Provenance(facts.CropBox),
            TrimProvenance = Provenance(facts.TrimBox),
            BleedProvenance = Provenance(facts.BleedBox),
            ArtProvenance = Provenance(facts.ArtBox),
        };
    }

    /// <summary>Причина непригодности геометрии страницы, если она есть. Недопустимый CropBox не трактуется как отсутствующий.</summary>
    public static string? UnknownGeometryReason(PdfPageFacts facts)
    {
        // The first failing check wins, so a missing MediaBox is reported as missing, not as
        // invalid.
        if (!facts.MediaBox.IsPresent)
        {
            return "mediabox-missing";
        }
        if (!facts.MediaBox.IsValid || facts.MediaBox.DeclaredRectangle is not { IsUsable: true })
        {
            return "mediabox-invalid";
        }
        // An absent CropBox passes this check; a present but unusable one is reported instead of
        // falling back to MediaBox.
        if (facts.CropBox.IsPresent && (!facts.CropBox.IsValid || facts.CropBox.EffectiveRectangle is not { IsUsable: true }))
        {
            return "cropbox-invalid";
        }
        // A missing rotation counts as invalid here, although FromFacts would default it to 0.
        if (facts.Rotation.EffectiveValue is not { } rotation || !double.IsFinite(rotation))
        {
            return "rotate-invalid";
        }
        // A UserUnit that is zero, negative, NaN or infinite is rejected.
        if (facts.UserUnit.EffectiveValue is not { } userUnit || !double.IsFinite(userUnit) || userUnit <= 0)
        {
            return "userunit-invalid";
        }
        return null;
    }

    /// <summary>MediaBox страницы.</summary>
    public PdfRectangle MediaBox { get; init; }
    public BoxProvenance MediaProvenance { get; init; }
    /// <summary>
    /// With the default of 1.0, UserUnit is still passed to ApplyUserUnit, so the Effective* boxes
    /// are computed for every page.
    /// </summary>
    public double UserUnit { get; init; } = 1.0;
    /// <summary>CropBox страницы; null — не задан или совпадает с MediaBox.</summary>
    public PdfRectangle? CropBox { get; init; }

    public BoxProvenance CropProvenance { get; init; } = BoxProvenance.Missing;
    public PdfRectangle? BleedBox { get; init; }

    public BoxProvenance BleedProvenance { get; init; } = BoxProvenance.Missing;

    public PdfRectangle? TrimBox { get; init; }
    public BoxProvenance TrimProvenance { get; init; } = BoxProvenance.Missing;
    public PdfRectangle? ArtBox { get; init; }
    public BoxProvenance ArtProvenance { get; init; } = BoxProvenance.Missing;

    public PdfRectangle EffectiveMediaBox => MediaBox.ApplyUserUnit(UserUnit);

    /// <summary>CropBox с учётом UserUnit; если не задан — MediaBox.</summary>
    public PdfRectangle EffectiveCropBox => (CropBox ?? MediaBox).ApplyUserUnit(UserUnit);
    /// <summary>
    /// Optional boxes that were not set stay null after UserUnit is applied.
    /// </summary>
    public PdfRectangle? EffectiveBleedBox => BleedBox?.ApplyUserUnit(UserUnit);

    public PdfRectangle? EffectiveTrimBox => TrimBox?.ApplyUserUnit(UserUnit);
    public PdfRectangle? EffectiveArtBox => ArtBox?.ApplyUserUnit(UserUnit);

    /// <summary>Поворот страницы, градусов.</summary>
    public int Rotation { get; init; }
}
