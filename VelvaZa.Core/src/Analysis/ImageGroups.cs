using VelvaZa.Core.Model;
using VelvaZa.Localization;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// 이미지 묶음(<c>ImageGroup</c>) 만들기와 PPI 정책 적용 — 분석·표·차트가
/// 같은 기준을 쓰도록 여기 둔다.
/// </summary>
/// <remarks>
/// 보이는 것을 셀 때는 보이지 않는 것을 빼고, 겹친 복제본은
/// 눈 아래 사본으로 합쳐 원본 본문의 결과를 바꾸지 않는다.
/// </remarks>
public static class ImageGroups
{
    /// <summary>대표 이미지 가운데 유효 PPI가 가장 낮은 것. 유한한 양수 PPI만 본다.</summary>
    public static ImageInfo? LowestDisplayedPpi(IEnumerable<ImageGroup> groups) =>
        groups.Select(g => g.First)
              .Where(i => i.MinEffectivePpi is { } p && double.IsFinite(p) && p > 0)
              .OrderBy(i => i.MinEffectivePpi)
              .FirstOrDefault();

    /// <summary>
    /// 색공간 표시 줄임. DeviceN은 "DeviceN"이라고만 하면 CMYK 하나도 RGB+2spot도
    /// 전부 "DeviceN"이 되어 서로 다른 것이 구분되지 않는다.
    /// </summary>
    public static string CompactColorSpace(ImageInfo i)
    {
        if (i.IsImageMask) return Texts.Images.ImageGroups_CompactColorSpace;
        if (i.ColorSpace is null) return "?";

        static string Compact(ColorSpaceInfo cs)
        {
            var basic = cs.IsCmyk ? "CMYK" : cs.IsRgb ? "RGB" : cs.IsGray ? "Gray" : Texts.Images.ImageGroups_Compact(cs.Components);
            switch (cs.Type)
            {
                case ColorSpaceType.ICCBased:
                    return "ICC " + basic;
                case ColorSpaceType.Indexed:
                    return "Indexed " + (cs.Base is not null ? Compact(cs.Base) : cs.BaseColorSpace?.ToString() ?? "");
                case ColorSpaceType.Separation:
                    return Texts.Images.ImageGroups_Compact_2 + Clip(cs.ColorantName ?? "?", 20);
                case ColorSpaceType.DeviceN:
                    var names = cs.ColorantNames ?? [];
                    var process = Process.Count(p => names.Contains(p, StringComparer.OrdinalIgnoreCase)); // Cyan·Magenta·Yellow·Black
                    var spots = names.Count(n =>
                        !Process.Contains(n, StringComparer.OrdinalIgnoreCase)
                        && n is not ("None" or "All")); // None·All은 스팟이 아니다
                    // With all four process names present, Cyan, Magenta, Yellow and Black plus
                    // one other colorant give "DeviceN · CMYK+1".
                    if (process == Process.Length) return spots > 0 ? $"DeviceN · CMYK+{spots}" : "DeviceN · CMYK";
                    // Without the full process set, up to two names are listed, clipped to 24
                    // characters.
                    return names.Count <= 2 ? "DeviceN · " + Clip(string.Join(", ", names), 24) : Texts.Images.ImageGroups_Compact_3(names.Count);
                default:
                    return basic;
            }
        }

        static string Clip(string s, int max) => s.Length <= max ? s : s[..(max - 1)] + "…";
        return Compact(i.ColorSpace);
    }

    public static string Key(ImageInfo i)
    {
        // 원본 식별자 + 배치 크기(0.5mm 단위) + 회전 + 기울기 + 유효 PPI.
        // 뒤의 것들은 같은 원본을 다르게 앉힌 경우를 가른다.
        var src = i.SourceKey
            ?? $"{CompactColorSpace(i)}|{i.PixelWidth}x{i.PixelHeight}|{(i.IsOneBit ? 1 : i.BitsPerComponent)}";
        // Sizes are rounded to the nearest 0.5 mm, so 12.3 becomes 12.5. A missing size keys as
        // -1.
        var w = Math.Round((i.PlacedWidthMm ?? -1) * 2) / 2;
        var h = Math.Round((i.PlacedHeightMm ?? -1) * 2) / 2;
        // This folds the angle into 0–180, so 180° matches 0°. Both -90 and 270 give 90.
        var rot = Math.Round(((i.RotationDeg ?? 0) % 180 + 180) % 180);
        // Rounding can still yield 180, as 179.7 does, so that is folded to 0 too.
        if (rot >= 179.5) rot = 0;
        return FormattableString.Invariant($"{src}|{w}|{h}|{rot}|{Math.Round(i.SkewDeg ?? 0)}|{Math.Round(Math.Min(i.EffectivePpiX ?? 0, i.EffectivePpiY ?? 0))}");
    }

    /// <summary>
    /// 한 단계 낮추기. <see cref="PpiLevel.Ok"/>와 그 밖의 레벨은 그대로 둔다.
    /// </summary>
    public static PpiLevel Lower(PpiLevel l) => l switch
    {
        PpiLevel.VeryLow => PpiLevel.Low,
        PpiLevel.Low => PpiLevel.BelowTarget,
        PpiLevel.BelowTarget => PpiLevel.Ok,
        _ => l
    };

    /// <summary>
    /// 작게 보이는 배치 가운데 복제본으로 셀 것들 — 원래 상자보다 많이 잘려 보이거나,
    /// 같은 묶음에 작지 않게 보이는 배치가 따로 있을 때.
    /// </summary>
    /// <returns>눈 아래에 있는 것(셈에서 빼고 분류는 그대로), 참조로 비교한다.</returns>
    public static HashSet<ImageInfo> CopiesOf(IReadOnlyList<ImageInfo> visible, ImageReviewSettings settings)
    {
        // 페이지 크기를 모르는 것은 작다고 보지 않는다 — 못 묶은 것은 잘못 묶지 않는다.
        bool IsSmall(ImageInfo i) => i.VisibleBox is { } box && i.PageWidthPt is { } pw && i.PageHeightPt is { } ph
            && settings.IsSmall(box, pw, ph);
        // AnySmall is true when some visible image has a box and is not small; then every small
        // image in the group becomes a copy.
        bool AnySmall = visible.Any(i => i.VisibleBox is not null && !IsSmall(i));

        var copies = new HashSet<ImageInfo>(ReferenceEqualityComparer.Instance);
        foreach (var i in visible)
        {
            if (!IsSmall(i)) continue;
            // Every small image is expected to carry a RawBox, and a null one throws here.
            var raw = i.RawBox!.Value;
            // A zero raw area skips the clipping test. With a ClippedShare of 0.5, for example, a
            // raw box of 100 shown at 40 is a copy.
            if ((raw.Area > 0 && i.VisibleBox!.Value.Area < settings.ClippedShare * raw.Area) || AnySmall) copies.Add(i);
        }
        return copies;
    }

    /// <summary>
    /// 정책이 잰 한 장의 레벨 — 복제본과 흐린 이미지는 한 단계씩 낮춘다.
    /// </summary>
    public static PpiLevel LevelOf(ImageInfo i, bool copy, ImageResolutionThresholds policy, ImageReviewSettings settings)
    {
        var level = policy.Classify(i);
        if (copy) level = Lower(level); // 눈 아래 복제본 — 본문 셈에서 빈다
        // This stacks with the copy step, so a faint copy rated VeryLow ends at BelowTarget.
        if (i.Alpha is { } a && a <= settings.FaintAlphaAtOrBelow) level = Lower(level);
        return level;
    }

    public static List<ImageGroup> Group(IEnumerable<ImageInfo> images, ImageResolutionThresholds policy, ImageReviewSettings? settings = null)
    {
        settings ??= ImageReviewSettings.Default;
        var layout = LayoutAnalysis.Detect(images as IReadOnlyList<ImageInfo> ?? images.ToList(), settings);
        var all = images as IReadOnlyList<ImageInfo> ?? [.. images];
        var layoutOf = new Dictionary<ImageInfo, string?>(ReferenceEqualityComparer.Instance);
        // The layout list is matched by position, and images past its end get no layout.
        for (var k = 0; k < all.Count; k++) layoutOf[all[k]] = k < layout.LayoutOf.Count ? layout.LayoutOf[k] : null;
        return all.GroupBy(i => Key(i))
            .Select(g =>
            {
                // 묶음 안은 페이지·순번 순으로 둔다.
                var sorted = g.OrderBy(i => i.PageNumber).ThenBy(i => i.PageImageIndex).ToList();
                // 숨은 이미지: 페이지에 올라가지 않았으므로 정책 판정에서 뺀다. 그러나 Hidden으로 남겨 둔다.
                var hidden = sorted.Where(i => i.IsHidden).ToList();
                var visible = sorted.Where(i => !i.IsHidden).ToList();
                // A group with only hidden placements yields no ImageGroup, and OfType drops the
                // null.
                if (visible.Count == 0) return null;
                var copies = CopiesOf(visible, settings);
                var main = visible.Where(i => !copies.Contains(i)).ToList();
                // If every visible placement is a copy, all of them are judged, each lowered one
                // step.
                var judged = main.Count > 0 ? main : visible;
                // Level and RawLevel take the highest Severity among judged placements, so one
                // weak placement decides the group.
                return new ImageGroup
                {
                    First = judged.OrderByDescending(i => i.VisibleBox?.Area ?? -1).ThenBy(i => i.PageImageIndex).First(),
                    Items = visible,
                    Main = main,
                    Copies = visible.Where(copies.Contains).ToList(),
                    Hidden = hidden,
                    Level = judged.Select(i => LevelOf(i, copies.Contains(i), policy, settings)).OrderByDescending(Severity).First(), // 본문의 부족을 감추지 않는다; 겹친 복제본은 본문 결과를 바꾸지 않는다
                    RawLevel = judged.Select(policy.Classify).OrderByDescending(Severity).First(),
                    FaintAlpha = judged.All(i => i.Alpha is { } v && v <= settings.FaintAlphaAtOrBelow) ? judged.Max(i => i.Alpha) : null,
                    Layouts = main.Select(i => layoutOf.GetValueOrDefault(i)).Where(l => l is not null).Distinct().Count(),
                };
            })
            .OfType<ImageGroup>()
            .OrderByDescending(g => Severity(g.Level)).ThenBy(g => g.First.PageNumber).ThenBy(g => g.First.PageImageIndex)
            .ToList();
    }

    /// <summary>
    /// 숨은 이미지(<see cref="ImageInfo.IsHidden"/>)의 수.
    /// </summary>
    public static int HiddenCount(IEnumerable<ImageInfo> images) => images.Count(i => i.IsHidden);

    private static readonly string[] Process = ["Cyan", "Magenta", "Yellow", "Black"];

    /// <summary>
    /// Unknown ranks above Ok but below any shortage, so groups with unknown PPI sort before sound
    /// ones.
    /// </summary>
    public static int Severity(PpiLevel l) => l switch
    {
        PpiLevel.VeryLow => 4, PpiLevel.Low => 3, PpiLevel.BelowTarget => 2, PpiLevel.Unknown => 1, _ => 0
    };
}
