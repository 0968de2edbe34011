/*
 * ColorContext holds the immutable colour-conversion and rendering settings for a page render, and
 * it turns them into a cache key. Validate reports out-of-range values and missing profile files
 * as a list of messages rather than throwing. Canonical builds a versioned text form of the
 * settings, with each profile hashed by its content. CacheKey adds the file hash, page number and
 * engine id to that text and reduces it with SHA-256. Profiles() feeds both Validate and
 * Canonical, so both see the same profile set. ColorProofOptions carries proof settings of its
 * own, and none of them are in the key.
 */
namespace VelvaZa.Color;

using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public sealed record ColorContext
{
    public string? SourceRgbProfilePath { get; init; }
    public string? SourceCmykProfilePath { get; init; }
    public string? SourceGrayProfilePath { get; init; }
    public string? DefaultCmykProfilePath { get; init; }
    public string? OutputProfilePath { get; init; }
    /// <summary>Proof/monitor ICC profile.</summary>
    public string? ProofProfilePath { get; init; }
    public ProfilePriority Priority { get; init; }
    public CoverageMode Mode { get; init; }
    public RenderingIntent Intent { get; init; } = RenderingIntent.RelativeColorimetric;
    public bool BlackPointCompensation { get; init; } = true;
    /// <summary>True when the configured intent and black point compensation override the
    /// file's own /Intent and /BlackPointComp.</summary>
    public bool ForceIntent { get; init; }
    /// <summary>Convert spot colors (Separation/DeviceN/Indexed-base) to their process
    /// approximation before conversion instead of the exact tint-transform path.
    /// --exact-spots opts back into the exact tint transform.</summary>
    public bool ConvertSpotsToProcess { get; init; } = true;
    /// <summary>
    /// The override is reported as soon as any one setting leaves its default. Perceptual intent
    /// with compensation on gives true, and so does compensation off alone; the defaults with
    /// ForceIntent false give false.
    /// </summary>
    public bool HasIntentOverride => Intent != RenderingIntent.RelativeColorimetric || !BlackPointCompensation || ForceIntent;
    /// <summary>When false, ExtGState /OP and /OPM entries are ignored (--no-overprint).</summary>
    public bool OverprintSimulation { get; init; } = true;
    public PageBox Box { get; init; } = PageBox.CropBox;
    public int Dpi { get; init; } = 150;
    public bool ColorManaged { get; init; } = true;
    public int AntiAliasBits { get; init; } = 8;

    /// <summary>
    /// This returns a changed copy and leaves the original as it was. The new Dpi is not
    /// range-checked until Validate runs.
    /// </summary>
    public ColorContext WithDpi(int dpi) => this with { Dpi = dpi };

    /// <summary>
    /// An empty list means the context is valid. The ranges include both ends, so Dpi 9 and 2400
    /// pass while 8 fails.
    /// </summary>
    public IReadOnlyList<string> Validate()
    {
        var violations = new List<string>();
        if (Dpi is < 9 or > 2400)
            violations.Add($"Dpi {Dpi} out of range 9..2400");
        if (AntiAliasBits is < 0 or > 8)
            violations.Add($"AntiAliasBits {AntiAliasBits} out of range 0..8");
        if (Priority == ProfilePriority.UserOverride && string.IsNullOrEmpty(OutputProfilePath))
            violations.Add("Priority=UserOverride requires OutputProfilePath");
        foreach (var (name, path) in Profiles())
        {
            if (path is not null && !File.Exists(path))
                violations.Add($"{name} not found: {path}");
        }
        // DefaultCmykProfilePath is checked here on its own because Profiles() omits it. It is
        // checked even under EngineDefault priority, where it would otherwise be ignored.
        if (DefaultCmykProfilePath is not null && !File.Exists(DefaultCmykProfilePath))
            violations.Add($"DefaultCmykProfilePath not found: {DefaultCmykProfilePath}");
        return violations;
    }

    /// <summary>
    /// Canonical appends the profiles in this order, so reordering or adding an entry changes every
    /// cache key.
    /// </summary>
    private IEnumerable<(string name, string? path)> Profiles()
    {
        yield return (nameof(SourceRgbProfilePath), SourceRgbProfilePath);
        yield return (nameof(SourceCmykProfilePath), SourceCmykProfilePath);
        yield return (nameof(SourceGrayProfilePath), SourceGrayProfilePath);
        yield return (nameof(OutputProfilePath), OutputProfilePath);
        yield return (nameof(ProofProfilePath), ProofProfilePath);
    }

    /// <summary>Non-CMYK document fallback profile. Null when the priority is EngineDefault.</summary>
    public string? EffectiveDefaultCmyk =>
        Priority == ProfilePriority.EngineDefault ? null : DefaultCmykProfilePath;

    /// <summary>Origin of the CMYK output profile: a user-override or engine-default priority
    /// decides directly; otherwise the file's CMYK OutputIntent comes first,
    /// then the user output profile, then the default CMYK profile,
    /// then the engine built-in.</summary>
    public OutputProfileOrigin OutputOrigin(bool fileHasCmykOutputIntent)
        => Priority switch
        {
            ProfilePriority.UserOverride => OutputProfileOrigin.User,
            ProfilePriority.EngineDefault => OutputProfileOrigin.EngineBuiltin,
            _ when fileHasCmykOutputIntent => OutputProfileOrigin.OutputIntent,
            _ when !string.IsNullOrEmpty(OutputProfilePath) => OutputProfileOrigin.User,
            _ when !string.IsNullOrEmpty(DefaultCmykProfilePath) => OutputProfileOrigin.Default,
            _ => OutputProfileOrigin.EngineBuiltin,
        };

    /// <summary>Canonical derived string; keys the caches. Profiles
    /// are hashed by content, not path.</summary>
    public string Canonical() => Canonical(ProfileHash);

    /// <summary>
    /// A null path is written as "-". Mode, ForceIntent and the spot flag are written only when
    /// set, so a context with default Mode never carries a mode entry. Since ConvertSpotsToProcess
    /// defaults to true, the default context does include spots2cmyk=1.
    /// </summary>
    internal string Canonical(Func<string, string> profileHash)
    {
        var sb = new StringBuilder("ctx-v1");
        foreach (var (name, path) in Profiles())
            sb.Append('|').Append(name).Append('=').Append(path is null ? "-" : profileHash(path));
        sb.Append("|prio=").Append(Priority).Append("|ri=").Append(Intent)
          .Append("|bpc=").Append(BlackPointCompensation ? 1 : 0)
          .Append("|op=").Append(OverprintSimulation ? 1 : 0).Append("|box=").Append(Box)
          .Append("|dpi=").Append(Dpi).Append("|aa=").Append(AntiAliasBits)
          .Append("|cm=").Append(ColorManaged ? 1 : 0);
        if (Mode != default)
            sb.Append("|mode=").Append(Mode);
        if (ForceIntent)
            sb.Append("|force-ri=1");
        if (ConvertSpotsToProcess)
            sb.Append("|spots2cmyk=1");
        // The default CMYK profile joins the key only when it is effective. Under EngineDefault
        // priority, changing its path leaves the key unchanged.
        var defCmyk = EffectiveDefaultCmyk;
        if (defCmyk is not null)
            sb.Append("|defcmyk=").Append(profileHash(defCmyk));
        return sb.ToString();
    }

    public string CacheKey(string fileHash, int pageNumber, string engineId) =>
        Key(Canonical(), fileHash, pageNumber, engineId);

    /// <summary>
    /// For example, the canonical text, file hash "ab", page 3 and engine "x" give
    /// "...|file=ab|page=3|engine=x". The 32-byte SHA-256 digest of that text becomes 64 lowercase
    /// hex characters.
    /// </summary>
    internal static string Key(string canonical, string fileHash, int pageNumber, string engineId)
    {
        string payload = $"{canonical}|file={fileHash}|page={pageNumber}|engine={engineId}";
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(payload))).ToLowerInvariant();
    }

    /// <summary>
    /// Any exception falls back to "missing:" plus the path, so an unreadable profile still yields
    /// a stable key. That key changes once the file becomes readable.
    /// </summary>
    private static string ProfileHash(string path)
    {
        try
        {
            return VelvaZa.Color.Native.IccProfileBytes.Read(path, 32 << 20).Sha256;
        }
        catch
        {
            return "missing:" + path;
        }
    }

    /// <summary>
    /// This single shared instance uses the initializer defaults: relative colorimetric,
    /// compensation on, CropBox, 150 dpi and 8 anti-alias bits.
    /// </summary>
    public static ColorContext Default { get; } = new();
}

/// <summary>
/// The monitor profile here is given as raw bytes instead of a path.
/// </summary>
public sealed record ColorProofOptions(
    byte[]? MonitorIcc = null,
    RenderingIntent Intent = RenderingIntent.RelativeColorimetric,
    bool PaperWhite = false,
    IReadOnlyList<bool>? Visible = null,
    bool BlackPointCompensation = true);
