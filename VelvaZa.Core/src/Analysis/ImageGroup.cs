using VelvaZa.Core.Model;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// 같은 원본을 같은 모양으로 앉힌 이미지들의 묶음.
/// </summary>
public sealed class ImageGroup
{
    /// <summary>묶음을 대표하는 한 장 — 가장 크게 보이는 것.</summary>
    public required ImageInfo First { get; init; }

    /// <summary>페이지에 보이는 모든 배치.</summary>
    public required List<ImageInfo> Items { get; init; }

    public PpiLevel Level { get; init; }

    public PpiLevel RawLevel { get; init; }

    /// <summary>
    /// This is set only when every judged placement is at or below the faint threshold, and it then
    /// holds the highest of their alphas.
    /// </summary>
    public double? FaintAlpha { get; init; }

    public int Layouts { get; init; }

    public int Count => Items.Count;

    public ImageInfo Primary => First;

    /// <summary>
    /// An Unknown level does not count as a problem.
    /// </summary>
    public bool IsProblem => Level is PpiLevel.BelowTarget or PpiLevel.Low or PpiLevel.VeryLow;

    /// <summary>
    /// Only Main is counted, and the default orientation is left out.
    /// </summary>
    public List<(ImageOrientation Orientation, int Count)> Orientations =>
        Main.GroupBy(i => i.Orientation)
            .Where(g => g.Key != default(ImageOrientation))
            .OrderBy(g => g.Key)
            .Select(g => (g.Key, g.Count()))
            .ToList();

    /// <summary>본문 — 복제본이 아닌 보이는 배치.</summary>
    public List<ImageInfo> Main { get; init; } = new();

    /// <summary>눈 아래 복제본.</summary>
    public List<ImageInfo> Copies { get; init; } = new();

    /// <summary>숨은 배치.</summary>
    public List<ImageInfo> Hidden { get; init; } = new();
}
