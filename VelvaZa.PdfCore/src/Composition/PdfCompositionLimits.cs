/*
 * Holds one byte budget for raw resource streams, defaulting to 128 MiB, plus a range check.
 */
namespace VelvaZa.PdfCore.Composition;

public sealed record PdfCompositionLimits(
    int MaximumRawResourceStreamBytes = 128 * 1024 * 1024)
{
    /// <summary>
    /// Inclusive bounds: 1,048,576 and 536,870,912 pass, 1,048,575 throws, and the default
    /// 134,217,728 passes.
    /// </summary>
    public void Validate() => _ = MaximumRawResourceStreamBytes is < 1_048_576 or > 536_870_912
        ? throw new ArgumentOutOfRangeException(nameof(MaximumRawResourceStreamBytes), "Resource stream budget must be 1–512 MiB")
        : true;
}
