/*
 * Holds the settings for one native render as a mutable property bag with defaults such as 150
 * DPI, Box 1, AaBits 8 and Spots 2, plus a record of the profile file the worker opened for each
 * role. Nothing here checks values; consumers read them as set.
 */
namespace VelvaZa.Color.Native;

public sealed class NativeRenderOptions
{
    public float Dpi { get; set; } = 150;
    public int Box { get; set; } = 1;
    public int AaBits { get; set; } = 8;
    public int BandHeight { get; set; }
    public NativeRasterBudget? Budget { get; set; }
    public int Threads { get; set; }
    public int Spots { get; set; } = 2;
    public int OutputKind { get; set; }
    public string? OutputIcc { get; set; }
    public int Mode { get; set; }
    /// <summary>
    /// Intent and Bpc start at -1, unlike the other integer options, which start at zero or above.
    /// </summary>
    public int Intent { get; set; } = -1;
    public int Bpc { get; set; } = -1;
    public int SourcePriority { get; set; }
    public string? SourceCmykIcc { get; set; }
    public string? SourceRgbIcc { get; set; }
    public string? SourceGrayIcc { get; set; }
    public bool ColorManaged { get; set; } = true;
    public bool ForceIntent { get; set; }
    public string? ProofIcc { get; set; }
    public string? SpotsToProcess { get; set; }
    public string? DefaultCmykIcc { get; set; }
    public bool PrintUsage { get; set; }
    /// <summary>Expected SHA-256 hashes per profile role.</summary>
    public Dictionary<string, string>? ExpectedProfileHashes { get; set; }
    /// <summary>
    /// A null Clip leaves the render unclipped by this option.
    /// </summary>
    public NativePixelRect? Clip { get; set; }
}

/// <summary>What the worker actually opened for one profile role: full-file hex hash + size.</summary>
public sealed record NativeProfileEvidence(string Role, string Sha256, long Bytes);
