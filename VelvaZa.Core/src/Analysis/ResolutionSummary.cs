using System.Globalization;
using VelvaZa.Core.Analysis;
using VelvaZa.Core.Model;
using Texts = VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// Per-page resolution breakdown: how many pages are below target / Low / Very Low.
/// </summary>
public sealed class ResolutionSummary
{
    public double WarnAtOrBelow { get; init; }
    public double ErrorAtOrBelow { get; init; }
    /// <summary>Threshold for 1-bit images.</summary>
    public double OneBitWarnAtOrBelow { get; init; }
    public int ImageCount { get; init; }
    public int JudgedCount { get; init; }       // images the policy classified
    public int NegligibleCount { get; init; }   // images the policy treats as negligible
    public int UnknownCount { get; init; }      // no effective ppi — "not judged", ≠ resolved
    public ImageInfo? Lowest { get; init; }
    public PpiLevel LowestLevel { get; init; }
    public List<int> PagesBelowTarget { get; init; } = [];
    public List<int> PagesLow { get; init; } = [];
    public List<int> PagesVeryLow { get; init; } = [];
    public List<PageResolution> Pages { get; init; } = [];

    public static ResolutionSummary Build(
        IEnumerable<ImageInfo> images, ImageResolutionThresholds? policy = null)
    {
        policy ??= ImageResolutionThresholds.Default;
        // Materialized once because the images are grouped, counted several times and searched for
        // the lowest.
        var list = images.ToList();
        var pages = list.GroupBy(i => i.PageNumber)
            .OrderBy(g => g.Key)
            .Select(g =>
            {
                // Images classified None or Ignored do not count toward the page's worst level.
                var judged = g.Where(i => policy.Classify(i) is not (PpiLevel.None or PpiLevel.Ignored)).ToList();
                // Max takes the highest PpiLevel value as the worst. A page with no judged images
                // gets Unknown, which none of the page lists below select.
                var worst = judged.Count == 0 ? PpiLevel.Unknown : judged.Max(policy.Classify);
                // MinPpi comes from the policy's lowest image on the page, and stays null if the
                // policy picks none.
                var low = policy.Lowest(g);
                return new PageResolution
                {
                    PageNumber = g.Key,
                    Images = g.Count(),
                    MinPpi = low?.MinEffectivePpi,
                    WorstLevel = worst,
                };
            })
            .ToList();
        var lowest = policy.Lowest(list);
        // The three page lists nest: every very-low page is also low, and every low page is also
        // below target.
        return new ResolutionSummary
        {
            WarnAtOrBelow = policy.WarnAtOrBelow,
            ErrorAtOrBelow = policy.ErrorAtOrBelow,
            OneBitWarnAtOrBelow = policy.OneBitWarnAtOrBelow,
            ImageCount = list.Count,
            JudgedCount = list.Count(i => policy.Classify(i) is not (PpiLevel.None or PpiLevel.Ignored)),
            NegligibleCount = list.Count(ResolutionPolicy.IsNegligible),
            UnknownCount = list.Count(i => !ResolutionPolicy.IsNegligible(i) && i.MinEffectivePpi is null),
            Lowest = lowest,
            LowestLevel = lowest is null ? PpiLevel.None : policy.Classify(lowest),
            PagesBelowTarget = pages.Where(p => p.WorstLevel is PpiLevel.BelowTarget or PpiLevel.Low or PpiLevel.VeryLow).Select(p => p.PageNumber).ToList(),
            PagesLow = pages.Where(p => p.WorstLevel is PpiLevel.Low or PpiLevel.VeryLow).Select(p => p.PageNumber).ToList(),
            PagesVeryLow = pages.Where(p => p.WorstLevel == PpiLevel.VeryLow).Select(p => p.PageNumber).ToList(),
            Pages = pages,
        };
    }

    /// <summary>Rounded ppi as a whole number. Rounding may cross a threshold (299.6 becomes 300);
    /// <see cref="ConsistentPpi"/> keeps the displayed number on the same side as the exact value.</summary>
    public static string PpiNumber(double ppi)
        => Math.Round(ppi, MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture);

    /// <summary>
    /// Displayed ppi — rounded, but kept on the same side of every threshold as the exact value,
    /// so the printed number never contradicts the level the image was put into.
    /// </summary>
    public static double ConsistentPpi(double ppi, ImageResolutionThresholds? policy, bool oneBit)
    {
        // With no policy, this is plain rounding with halves away from zero.
        var v = Math.Round(ppi, MidpointRounding.AwayFromZero);
        if (policy is null) return v;
        // 1-bit images are held only against the 1-bit threshold; other images against Error and
        // then Warn.
        foreach (var b in oneBit
            ? new[] { policy.OneBitWarnAtOrBelow }
            : [policy.ErrorAtOrBelow, policy.WarnAtOrBelow])
        {
            // Only a threshold that the rounding crosses is handled, and a NaN threshold is
            // skipped. Example with 200: the exact value 200.3 rounds to 200, which would read as
            // at-or-below.
            if (double.IsNaN(b) || !(ppi > b && v <= b || ppi <= b && v > b)) continue;
            // Moves the shown value to the nearest whole number on the exact value's side. So
            // 200.3 shows 201, and 199.5 against a threshold of 199.5 rounds to 200 but shows 199.
            v = ppi > b ? Math.Floor(b) + 1 : Math.Floor(b);
        }
        return v;
    }

    public static string PpiNumber(double ppi, ImageResolutionThresholds? policy, bool oneBit)
        => ConsistentPpi(ppi, policy, oneBit).ToString("0", CultureInfo.InvariantCulture);

    /// <summary>"693 ppi" or "693 × 339 ppi" (rectangular units).</summary>
    public static string PpiText(ImageInfo i, ImageResolutionThresholds? policy = null)
    {
        // If either axis is missing, the result is "? ppi". Axes that agree are shown as the lower
        // one: 300 and 302 show "300 ppi", while 600 and 300 show both.
        if (i.EffectivePpiX is not { } x || i.EffectivePpiY is not { } y) return "? ppi";
        // Axes within 1 ppi or 1 % of each other are shown as a single number.
        if (!(Math.Abs(x - y) > Math.Max(1, 0.01 * Math.Max(x, y))))
            return $"{PpiNumber(Math.Min(x, y), policy, i.IsOneBit)} ppi";
        // Each axis is kept on its own side of the thresholds separately.
        return $"{PpiNumber(x, policy, i.IsOneBit)} × {PpiNumber(y, policy, i.IsOneBit)} ppi";
    }

    /// 1-bit <b>image</b> — its parameters carry no information, only geometry does. An <b>image mask</b>
    /// is also 1 bit, but there the bit depth is fixed by the standard: what matters is the mask design and its placement.
    public static string DescribeRu(ImageInfo i, ImageResolutionThresholds? policy = null)
    {
        var parts = new List<string> { i.ColorSpaceLabel, $"{i.PixelWidth}×{i.PixelHeight} px" };
        // Masks are left out because their bit depth is fixed, so this note applies only to 1-bit
        // images.
        if (i.IsOneBit && !i.IsImageMask) parts.Add(Texts.Common.ResolutionSummary_DescribeRu);
        parts.Add(PpiText(i, policy));
        if (i.PlacedWidthMm is { } w && i.PlacedHeightMm is { } h)
            parts.Add(Texts.Common.ResolutionSummary_DescribeRu_2(w, h));
        // Rotations up to 0.05° and skews up to 0.5° are not shown.
        if (i.RotationDeg is { } rot && Math.Abs(rot) > 0.05) parts.Add(Texts.Common.ResolutionSummary_DescribeRu_3(rot));
        if (i.SkewDeg is { } skew && Math.Abs(skew) > 0.5) parts.Add(Texts.Common.ResolutionSummary_DescribeRu_4(skew));
        return string.Join(" · ", parts);
    }

    public static string DescribeEn(ImageInfo i, ImageResolutionThresholds? policy = null)
    {
        // A mask replaces the color-space label with "Mask (1 bit)", so the 1-bit note below is
        // added only for images that are not masks.
        var color = i.IsImageMask ? "Mask (1 bit)" : i.ColorSpaceLabel.Replace(Texts.Common.ResolutionSummary_DescribeEn, "Spot");
        var parts = new List<string> { color, $"{i.PixelWidth}×{i.PixelHeight} px" };
        if (i.IsOneBit && !i.IsImageMask) parts.Add("1 bit");
        parts.Add(PpiText(i, policy));
        if (i.PlacedWidthMm is { } w && i.PlacedHeightMm is { } h) parts.Add($"{w:F1} × {h:F1} mm");
        if (i.RotationDeg is { } rot && Math.Abs(rot) > 0.05) parts.Add($"rotated {rot:0.#}°");
        if (i.SkewDeg is { } skew && Math.Abs(skew) > 0.5) parts.Add($"skew {skew:0.#}°");
        return string.Join(" · ", parts);
    }
}
