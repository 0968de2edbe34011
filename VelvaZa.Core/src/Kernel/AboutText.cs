/*
 * Builds the short version strings for about text and dialog subtitles. The app version comes from
 * the assembly's informational version attribute. The kernel line names the package's release id
 * cut to eight characters, or shows a built-in text when there is no package.
 */
using System.Reflection;
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Kernel;

public static class AboutText
{
    public const string KernelEn = "Kernel: {0}";
    public static string KernelRu => Document.AboutText_KernelRu;
    public static string KernelBuiltInRu => Document.AboutText_KernelBuiltInRu;

    /// <summary>The informational version without build metadata.</summary>
    public static string AppVersion(Assembly? assembly = null)
    {
        var info = (assembly ?? typeof(AboutText).Assembly)
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()
            ?.InformationalVersion;
        // The part after '+' is dropped, so "1.4.0+a1b2c3" gives "1.4.0"; a missing attribute
        // gives "?".
        return info?.Split('+')[0] ?? "?";
    }

    /// <summary>
    /// Keeps the first eight characters in lower case, so "ABCDEF0123" gives "abcdef01"; null or
    /// empty gives "". ShortReleaseId cuts the same way but keeps the case.
    /// </summary>
    public static string ShortFingerprint(string fingerprint) =>
        string.IsNullOrEmpty(fingerprint) ? "" : fingerprint.Length <= 8 ? fingerprint.ToLowerInvariant() : fingerprint[..8].ToLowerInvariant();

    public static string ShortReleaseId(string releaseId) =>
        string.IsNullOrEmpty(releaseId) ? "" : releaseId.Length <= 8 ? releaseId : releaseId[..8];

    /// <summary>The Kernel line under dialog titles.</summary>
    public static string Kernel(KernelPackage? package, bool russian = true)
    {
        if (package == null) return russian ? KernelBuiltInRu : "Kernel: built-in";
        return string.Format(russian ? KernelRu : KernelEn, ShortReleaseId(package.ReleaseId));
    }
}
