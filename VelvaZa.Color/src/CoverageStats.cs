namespace VelvaZa.Color;

/// <summary>Tek mürekkebin (process + spot) alan kaplaması.</summary>
public sealed record InkCoverage(string Name, PlateKind Kind, double Percent);

/// <summary>
/// İnceleme bölgesi (vaka yumuşak tavsiyesi: inner_motif_region) üzerinden
/// ölçülen mürekkep kaplaması + TAC/TIL özet istatistikleri.
/// Tüm yüzdeler 0–100 aralığında.
/// </summary>
public sealed class CoverageStats
{
    /// <summary>
    /// Required at initialisation. The indexer matches names case-insensitively and returns the
    /// first hit, so entries differing only in case shadow later ones, and an absent ink reads as 0
    /// coverage.
    /// </summary>
    public required IReadOnlyList<InkCoverage> Inks { get; init; }

    /// <summary>Bölgedeki en yüksek toplam mürekkep bolluğu (%).</summary>
    public double TacMax { get; init; }

    /// <summary>%99.9 persentili.</summary>
    public double TacP999 { get; init; }

    /// <summary>Bölge ortalaması.</summary>
    public double TacMean { get; init; }

    public double TotalInkMax { get; init; }
    /// <summary>
    /// Strict limit: pixels exactly at it are excluded from AreaOverLimitPercent.
    /// </summary>
    public double TacLimit { get; init; }

    /// <summary>TAC &gt; TacLimit olan piksel oranı (%).</summary>
    public double AreaOverLimitPercent { get; init; }

    /// <summary>Ölçülen piksel sayısı.</summary>
    public long PixelCount { get; init; }

    public PixelRect Region { get; init; }
    public double Dpi { get; init; }

    /// <summary>Adlandırılmış mürekkebi getirir; bulunamazsa 0.</summary>
    public double this[string ink] =>
        Inks.FirstOrDefault(i => string.Equals(i.Name, ink, StringComparison.OrdinalIgnoreCase))?.Percent ?? 0;
}

public sealed class SeparationRenderException : Exception
{
    public SeparationRenderException(string message, Exception? inner = null) : base(message, inner) { }
}
