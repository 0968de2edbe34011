/*
 * Turns the loose string options of the command line or REST layer into one ColorContext. It
 * starts from the default context with the page DPI and box, then maps the output choice and any
 * explicit priority to a ProfilePriority. Next it parses the mode, intent and black-point aliases
 * and resolves each named source profile and the default CMYK profile through the catalog. An
 * unknown alias or an unresolvable explicit profile name ends in an ArgumentException. Only the
 * default CMYK profile may be missing without one, unless strictDefault is set.
 */
using VelvaZa.Color.Profiles;

namespace VelvaZa.Color;

/// <summary>CLI/REST string forms → <see cref="ColorContext"/>. One place, not two copies.</summary>
public static class ColorContextParser
{
    public static ColorContext Build(ProfileCatalog catalog, int dpi, PageBox box,
        string output, string mode, string intent, string bpc, bool force,
        string? srcCmyk, string? srcRgb, string? srcGray,
        string? priority, bool spotsToProcess,
        string? defaultCmyk = null, bool strictDefault = false)
    {
        // Null, empty or blank names mean no profile and give null. A non-empty name the catalog
        // cannot resolve in colour space cs throws, and the message lists the searched folders.
        string? Resolve(string? name, string cs, string what)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            return (catalog.Resolve(name, cs)
                    ?? throw new ArgumentException($"{what}: ICC profile '{name}' ({cs}) not found. Folders: {string.Join("; ", catalog.Folders)}")).Path;
        }


        var ctx = ColorContext.Default with { Dpi = dpi, Box = box };

        // --output aliases
        switch ((output ?? "").Trim().ToLowerInvariant())
        {
            // A null or blank --output keeps the output intent first. Any value outside these
            // alias sets is treated as a profile name or path, must resolve as CMYK, and selects
            // UserOverride.
            case "" or "outputintent" or "oi": ctx = ctx with { Priority = ProfilePriority.OutputIntentFirst }; break;
            case "builtin" or "engine" or "default": ctx = ctx with { Priority = ProfilePriority.EngineDefault }; break;
            default: ctx = ctx with { Priority = ProfilePriority.UserOverride, OutputProfilePath = Resolve(output, "CMYK", "--output-profile") }; break;
        }

        // --priority is the CLI spelling of Priority.
        if (priority is not null)
            ctx = ctx with
            {
                Priority = priority.Trim().ToLowerInvariant() switch
                {
                    "oi" or "outputintent"  => ProfilePriority.OutputIntentFirst,
                    "user"                  => ProfilePriority.UserOverride,
                    "engine" or "builtin"   => ProfilePriority.EngineDefault,
                    _ => throw new ArgumentException($"--priority: unknown value '{priority}' (oi | user | engine)"),
                },
            };

        // Mode, intent and bpc are trimmed and lower-cased before matching, so ' Convert ' and '2'
        // both give ConvertPreserveCmyk. The initializer runs in order, so a bad alias throws
        // before any source profile is resolved.
        ctx = ctx with
        {
            Mode = (mode.Trim().ToLowerInvariant()) switch
            {
                "keep" or "1" => CoverageMode.KeepNumbers,
                "convert" or "convert-preserve" or "preserve" or "2" => CoverageMode.ConvertPreserveCmyk,
                "convert-all" or "convert-cmyk" or "3" => CoverageMode.ConvertAllCmyk,
                _ => throw new ArgumentException($"--mode: unknown value '{mode}' (keep | convert | convert-all)"),
            },
            Intent = intent.Trim().ToLowerInvariant() switch
            {
                "perceptual" or "p" => RenderingIntent.Perceptual,
                "relative" or "relativecolorimetric" or "r" => RenderingIntent.RelativeColorimetric,
                "saturation" or "s" => RenderingIntent.Saturation,
                "absolute" or "absolutecolorimetric" or "a" => RenderingIntent.AbsoluteColorimetric,
                _ => throw new ArgumentException($"--intent: unknown value '{intent}'"),
            },
            BlackPointCompensation = bpc.Trim().ToLowerInvariant() switch
            {
                "on" or "1" or "true" => true, "off" or "0" or "false" => false,
                _ => throw new ArgumentException($"--bpc: on | off, not '{bpc}'"),
            },
            ForceIntent = force,
            SourceCmykProfilePath = Resolve(srcCmyk, "CMYK", "--source-cmyk"),
            SourceRgbProfilePath = Resolve(srcRgb, "RGB", "--source-rgb"),
            SourceGrayProfilePath = Resolve(srcGray, "GRAY", "--source-gray"),
            ConvertSpotsToProcess = spotsToProcess,
            DefaultCmykProfilePath = catalog.ResolveDefaultCmyk(defaultCmyk, out bool miss),
        };

        // Present and unresolvable → strict throws, default goes on silently.
        // Precedence vs. --output-profile is the caller's business; this is data.
        if (miss && strictDefault)
            throw new ArgumentException($"--default-cmyk: CMYK profile '{defaultCmyk}' not found. Folders: {string.Join("; ", catalog.Folders)}");

        // This check runs after --priority has overridden the choice made from --output. So
        // --output oi with --priority user reaches it with no path and throws, while a profile
        // given in --output with --priority oi keeps its path under OutputIntentFirst.
        if (ctx.Priority == ProfilePriority.UserOverride && ctx.OutputProfilePath is null)
            throw new ArgumentException("--priority user needs --output-profile <icc|name>");
        return ctx;
    }
}
