/*
 * Decides whether a tiny image only carries a larger mask, in which case its resolution is
 * rescaled to the mask's pixel grid. Both public overloads take the soft mask before the explicit
 * one and pass the sizes, coverage state and reasons to one shared private rule.
 */
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Analysis;

/// <summary>Shared mask-carrier decisions only; no PDF mutation here.</summary>
public static class MaskCarrier
{
    /// <summary>
    /// Inclusive limit on width times height: 4x4 = 16 still counts as a carrier, while 5x4 = 20
    /// does not.
    /// </summary>
    public const int MaxCarrierPixels = 16;
    public enum State { None = 0, Rebased = 1, MaskSizeUnknown = 2 }
    public readonly record struct Result(State State, double? PpiX, double? PpiY, int? MaskWidth, int? MaskHeight, string? Reason)
    {
        /// <summary>
        /// True only in the None state; a rebased image or an unknown mask size rules this out.
        /// </summary>
        public bool MayBeUtility => State == State.None;
    }
    public static Result Apply(PdfImageInstance i, double? ppiX, double? ppiY)
    {
        PdfImageMaskMetadata? m = i.SoftMask ?? i.ExplicitMask;
        return Apply(i.IsImageMask, i.PixelWidth, i.PixelHeight, m?.PixelWidth, m?.PixelHeight, m?.Dimensions.State, m?.Dimensions.Reasons ?? [], ppiX, ppiY);
    }
    public static Result Apply(PdfColourImageMetadata i, double? ppiX, double? ppiY)
    {
        PdfColourMaskGrid? m = i.SoftMask ?? i.ExplicitMask;
        return Apply(i.IsImageMask, i.PixelWidth, i.PixelHeight, m?.PixelWidth, m?.PixelHeight, m?.State, m?.Reasons ?? [], ppiX, ppiY);
    }
    private static Result Apply(bool imageMask, int? width, int? height, int? maskWidth, int? maskHeight, PdfCoverageState? state, IReadOnlyList<string> reasons, double? ppiX, double? ppiY)
    {
        if (imageMask || width is not > 0 || height is not > 0) { return new(State.None, ppiX, ppiY, null, null, null); }
        int w = width!.Value, h = height!.Value;
        if ((long)w * h > MaxCarrierPixels) { return new(State.None, ppiX, ppiY, null, null, null); }
        if (state is null) { return new(State.None, ppiX, ppiY, null, null, null); }
        // An unverified state or a missing mask size clears both PPI values and joins the reasons
        // into the text, for example "mask-size-unknown(a,b)".
        if (state is not PdfCoverageState.Verified || maskWidth is not > 0 || maskHeight is not > 0) { return new(State.MaskSizeUnknown, null, null, maskWidth, maskHeight, "mask-size-unknown" + (reasons.Count > 0 ? "(" + string.Join(",", reasons) + ")" : "")); }
        int mw = maskWidth!.Value, mh = maskHeight!.Value;
        // A mask no larger than the image keeps the original PPI but still reports the mask size.
        if ((long)mw * mh <= (long)w * h) { return new(State.None, ppiX, ppiY, mw, mh, null); }
        // Each axis is scaled by mask size over image size: a 2x2 image at 72 PPI with a 200x100
        // mask gives 7200 by 3600.
        return new(State.Rebased, ppiX is null ? null : ppiX.Value * mw / w, ppiY is null ? null : ppiY.Value * mh / h, mw, mh, null);
    }
}
