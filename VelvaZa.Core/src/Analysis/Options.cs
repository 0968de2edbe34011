using VelvaZa.Core.Model;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// Print-resolution thresholds and the per-page findings limit.
/// Defaults: Target 300, Warn 200, Error 150, 1 bit 1200. When <see cref="Profile"/> is set, its thresholds are used instead.
/// </summary>
/// <param name="Target">Target effective ppi.</param>
/// <param name="Warn">Warn (Low) threshold.</param>
/// <param name="Error">Error (Very Low) threshold.</param>
/// <param name="TargetOneBit">Target for 1-bit images.</param>
/// <param name="MaxFindings">How many findings to show. v1 caps at 1000 per page.</param>
public sealed record ImageResolutionCheckOptions(
    double Target = 300, double Warn = 200, double Error = 150,
    double TargetOneBit = 1200,
    int MaxFindings = 200,
    int Version = 1,
    ImageResolutionThresholds? Profile = null,
    int MaxOperators = 1000000)
{
    /// <summary>Policy name when the thresholds come from these options' own numbers.</summary>
    public const string LegacyPolicy = "legacy-v1";
    public const string ProfilePolicy = "profile";

    /// <summary>
    /// Follows Profile alone; the numbers passed to the constructor do not change the name.
    /// </summary>
    public string Policy => Profile is null ? LegacyPolicy : ProfilePolicy;

    public ResolutionPolicy CreatePolicy()
        => new(Target, Warn, Error, TargetOneBit);

    public void Validate()
    {
        // Any Version other than 1 is rejected under the same message as an out-of-range
        // MaxFindings.
        if (Version != 1
            || MaxFindings is < 0 or > 1000)
            throw new ArgumentException("Resolution check v1 requires MaxFindings 0..1000 per page");
        if (MaxOperators is < 1 or > 8000000)
            throw new ArgumentException("Resolution check requires MaxOperators 1..8000000 per page");
        if (Profile is { } p)
        {
            // The negated comparisons also reject NaN. Warn may equal Error, and the 1-bit
            // threshold is checked apart from them.
            if (!double.IsFinite(p.WarnAtOrBelow) || !double.IsFinite(p.ErrorAtOrBelow) || !double.IsFinite(p.OneBitWarnAtOrBelow)
                || !(p.ErrorAtOrBelow > 0) || !(p.ErrorAtOrBelow <= p.WarnAtOrBelow) || !(p.OneBitWarnAtOrBelow > 0))
                throw new ArgumentException("Profile thresholds must be finite: WarnAtOrBelow >= ErrorAtOrBelow > 0, OneBitWarnAtOrBelow > 0");
            // With a profile set, the options' own Target, Warn, Error and TargetOneBit go
            // unchecked.
            return;
        }
        // The ratio check rejects overflow that the other checks let through: TargetOneBit 1e308
        // over Target 1e-10 is infinite.
        if (!double.IsFinite(Target) || !double.IsFinite(Warn) || !double.IsFinite(Error) || !double.IsFinite(TargetOneBit)
            || !(Target >= Warn) || !(Warn >= Error) || !(Error > 0)
            || !(TargetOneBit > 0) || !double.IsFinite(TargetOneBit / Target))
            throw new ArgumentException("Resolution thresholds must be finite: Target >= Warn >= Error > 0, TargetOneBit > 0");
    }
}

/// <summary>
/// One image resolution finding: its code, level, the lower axis ppi, the thresholds used and the image in <see cref="Image"/>.
/// </summary>
public sealed record ImageResolutionFinding(
    string Code,
    PpiLevel Level,
    double? AxisMinimumPpi,
    double Target, double Warn, double Error,
    PdfImageInstance Image);
