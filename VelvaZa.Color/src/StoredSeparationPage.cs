namespace VelvaZa.Color;

/// <summary>
/// Первая bounded stored/sample модель: только named 8-bit ink planes, без ригидной канальной схемы.
/// </summary>
public sealed record StoredSeparationPage(string DocumentSha256, int PageIndex, int Width, int Height, double Dpi, IReadOnlyList<StoredInkPlane> Planes, string? SeparationFingerprint = null, string? OutputIccSha256 = null) {
    /// <summary>
    /// Computed again on every read from the record's current values rather than stored, so copies
    /// made with `with` never carry a stale value.
    /// </summary>
    public string ChannelsFingerprint => StoredPlaneStatistics.ChannelsFingerprint(this);
}
