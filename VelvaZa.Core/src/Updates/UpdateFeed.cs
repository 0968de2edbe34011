namespace VelvaZa.Core.Updates;
using System;
using System.Text.Json;

/// Where update metadata comes from. A test override wins over everything; the build
/// base is only the composed fallback. An override that is set but unusable is reported,
/// never silently replaced by the default a test was trying to avoid.
public static class UpdateFeed
{
    public const string EnvVar = "VELVAZA_UPDATE_URL";
    public static readonly string[] Channels = { "stable", "beta", "release_candidate" };

    /// `reason` distinguishes who owns a failure so the check can report it as such.
    public static string? Resolve(string channel, string? envOverride, string? settingsOverride,
                                  string? buildBaseUrl, out string source, out string reason)
    {
        source = ""; reason = "";
        // The channel must match exactly, with no trimming or case folding: " beta" or "Beta" is
        // unknown-channel.
        if (Array.IndexOf(Channels, channel) < 0) { reason = "unknown-channel"; return null; }
        if (TryHttp(envOverride, out var env)) { source = "env"; return env; }
        // A set but unusable env value stops here instead of falling through to the settings pin
        // or the build base.
        if (!string.IsNullOrWhiteSpace(envOverride)) { reason = "bad-url"; return null; }
        // The settings pin sits below the env var so a one-off run still wins without
        // touching the saved value.
        if (TryHttp(settingsOverride, out var pin)) { source = "settings"; return pin; }
        if (!string.IsNullOrWhiteSpace(settingsOverride)) { reason = "bad-url"; return null; }
        if (string.IsNullOrWhiteSpace(buildBaseUrl)) { reason = "empty-base"; return null; }
        if (!TryHttp(Join(buildBaseUrl, channel), out var built)) { reason = "bad-url"; return null; }
        source = "build"; return built;
    }

    static string Join(string baseUrl, string channel)
        => baseUrl.Trim().TrimEnd('/') + "/" + channel.Trim().Trim('/') + "/";

    static bool TryHttp(string? value, out string url)
    {
        url = "";
        if (string.IsNullOrWhiteSpace(value)) return false;
        if (!Uri.TryCreate(value.Trim(), UriKind.Absolute, out var u)) return false;
        // Only http and https pass; relative values, file or ftp URLs count as unusable.
        if (u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps) return false;
        // The result is Uri's canonical string, not the raw trimmed input.
        url = u.ToString();
        return true;
    }
}
