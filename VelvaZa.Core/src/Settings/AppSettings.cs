using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using VelvaZa.Core.Printing;

namespace VelvaZa.Core.Settings;

/// <summary>
/// Application settings persisted as JSON.
/// </summary>
public sealed class AppSettings
{
    public static string SettingsDirectory => Storage.VelvaZaPaths.DataDirectory;

    public static string SettingsPath => Path.Combine(SettingsDirectory, "settings.json");

    /// <summary>
    /// Save stamps this value on every write; raising it needs a matching block in Migrate whenever
    /// data moves.
    /// </summary>
    public const int CurrentSchemaVersion = 4;

    public const int TacMin = 100, TacMax = 400;
    public const int DpiMin = 36, DpiMax = 600;

    public static readonly string[] Themes = { "system", "light", "dark" };
    public static readonly string[] StartModes = { "separations", "view" };
    public static readonly string[] ColorModes = { "keep", "convert", "convert-all" };
    public static readonly string[] Intents = { "relative", "perceptual", "saturation", "absolute" };
    public static readonly int[] DensitometerSampleSizes = { 1, 3, 5, 11, 31, 51, 101 };
    public static readonly string[] InspectorModes = { "info", "color", "separations" };

    public const double DefaultInspectorWidth = 380;
    public const double InspectorMinWidth = 340;
    public const double InspectorMaxWidth = 520;

    private static readonly JsonSerializerOptions WriteOptions = new() { WriteIndented = true };

    /// <summary>Persistence schema version. Saved as soon as it advances.</summary>
    [JsonPropertyName("schemaVersion")]
    [JsonPropertyOrder(-1)]
    public int SchemaVersion { get; set; }

    /// <summary>
    /// Retained only to deserialize a pre-v2 settings file so its history can be
    /// migrated. Written never — hence <c>WhenWritingNull</c>.
    /// </summary>
    [JsonPropertyName("recentFiles"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? LegacyRecentFiles { get; set; }

    [JsonPropertyName("print")]
    public PrintSettings Print { get; set; } = new();

    [JsonPropertyName("startMode")]
    public string StartMode { get; set; } = "separations";

    [JsonPropertyName("theme")]
    public string Theme { get; set; } = "system";

    [JsonPropertyName("language")]
    public string Language { get; set; } = "ru";

    [JsonPropertyName("maxRecentFiles")]
    public int MaxRecentFiles { get; set; } = RecentFilesStore.DefaultMax;

    [JsonPropertyName("defaultZoom")]
    public double DefaultZoom { get; set; } = 1.0;

    [JsonPropertyName("showThumbnails")]
    public bool ShowThumbnails { get; set; } = true;

    [JsonPropertyName("thumbnailSize")]
    public int ThumbnailSize { get; set; } = 120;

    /// <summary>Preview renderer.</summary>
    [JsonPropertyName("renderEngine")]
    public string RenderEngine { get; set; } = "Windows";

    /// <summary>Rasterisation DPI of the per-plate separation preview, 36–600.</summary>
    [JsonPropertyName("separationPreviewDpi")]
    public int SeparationPreviewDpi { get; set; } = 150;

    /// <summary>Color-separation engine; "native" by default.</summary>
    [JsonPropertyName("separationEngine")]
    public string SeparationEngine { get; set; } = "native";

    /// <summary>How to reach the native color kernel; "inprocess" by default.</summary>
    [JsonPropertyName("kernelMode")]
    public string KernelMode { get; set; } = "inprocess";

    /// <summary>Proof output profile; blank falls back to "outputintent".</summary>
    [JsonPropertyName("colorOutputProfile")]
    public string ColorOutputProfile { get; set; } = "outputintent";

    /// <summary>Default CMYK profile; blank falls back to "FOGRA39".</summary>
    [JsonPropertyName("defaultCmyk")]
    public string DefaultCmyk { get; set; } = "FOGRA39";

    /// <summary>Document color handling: "keep", "convert" or "convert-all".</summary>
    [JsonPropertyName("colorMode")]
    public string ColorMode { get; set; } = "keep";

    /// <summary>Rendering intent for the preview conversion:
    /// "relative", "perceptual", "saturation", "absolute".</summary>
    [JsonPropertyName("colorIntent")]
    public string ColorIntent { get; set; } = "relative";

    /// <summary>Black point compensation for the preview conversion.</summary>
    [JsonPropertyName("colorBpc")]
    public bool ColorBpc { get; set; } = true;

    [JsonPropertyName("colorOverprint")]
    public bool ColorOverprint { get; set; } = true;

    /// <summary>Pre-flight color conversion rendering intents; CMYK defaults to
    /// relative colorimetric and RGB to perceptual.</summary>
    [JsonPropertyName("preflightCmykIntent")]
    public string PreflightCmykIntent { get; set; } = "relative";

    [JsonPropertyName("preflightCmykBpc")]
    public bool PreflightCmykBpc { get; set; } = true;

    [JsonPropertyName("preflightRgbIntent")]
    public string PreflightRgbIntent { get; set; } = "perceptual";

    [JsonPropertyName("preflightRgbBpc")]
    public bool PreflightRgbBpc { get; set; } = true;

    /// <summary>Pre-flight pure-K conversion by content type.</summary>
    [JsonPropertyName("preflightNeutralTextPureK")]
    public bool PreflightNeutralTextPureK { get; set; } = true;

    /// <summary>Vector objects.</summary>
    [JsonPropertyName("preflightNeutralVectorPureK")]
    public bool PreflightNeutralVectorPureK { get; set; } = true;

    /// <summary>Shadings.</summary>
    [JsonPropertyName("preflightNeutralShadingsPureK")]
    public bool PreflightNeutralShadingsPureK { get; set; } = true;

    /// <summary>Images. Default off.</summary>
    [JsonPropertyName("preflightNeutralImagesPureK")]
    public bool PreflightNeutralImagesPureK { get; set; } = false;

    [JsonPropertyName("preflightPureKText")]
    public bool PreflightPureKText { get; set; } = true;

    [JsonPropertyName("preflightPureKLines")]
    public bool PreflightPureKLines { get; set; } = true;

    [JsonPropertyName("preflightPureKFills")]
    public bool PreflightPureKFills { get; set; }

    [JsonPropertyName("preflightPureKImages")]
    public bool PreflightPureKImages { get; set; } = false;

    /// <summary>
    /// Per-class pure-K params, one entry per content class
    /// (<c>text</c>/<c>lines</c>/<c>fills</c>/<c>images</c>).
    /// </summary>
    public IReadOnlyDictionary<string, object> PreflightPureKParams() => new Dictionary<string, object>
    {
        ["text"] = PreflightPureKText,
        ["lines"] = PreflightPureKLines,
        ["fills"] = PreflightPureKFills,
        ["images"] = PreflightPureKImages
    };

    [JsonPropertyName("preflightNeutralToleranceLight")]
    public double PreflightNeutralToleranceLight { get; set; } = 1;

    [JsonPropertyName("preflightNeutralToleranceMid")]
    public double PreflightNeutralToleranceMid { get; set; } = 2;

    [JsonPropertyName("preflightNeutralToleranceDark")]
    public double PreflightNeutralToleranceDark { get; set; } = 3;

    /// <summary>
    /// No JsonPropertyName is set, so the JSON key is the property name itself; renaming the
    /// property changes the key in the file.
    /// </summary>
    public string PreflightJpegRecompress { get; set; } = "jpeg";

    /// <summary>
    /// Stored under the property name itself, the same as the line above.
    /// </summary>
    public int PreflightJpegQuality { get; set; } = 95;

    [JsonPropertyName("preflightRuleOverrides")]
    public Dictionary<string, bool> PreflightRuleOverrides { get; set; } = new(StringComparer.Ordinal);

    [JsonPropertyName("preflightOutlinedTextMaxPt")]
    public double PreflightOutlinedTextMaxPt { get; set; } = 5;

    /// <summary>Composite-gray minimum size thresholds in mm. <c>null</c> keeps the
    /// engine's own defaults.</summary>
    [JsonPropertyName("preflightCompositeGrayMinLengthMm")]
    public double? PreflightCompositeGrayMinLengthMm { get; set; } = null;

    [JsonPropertyName("preflightCompositeGrayMinWidthMm")]
    public double? PreflightCompositeGrayMinWidthMm { get; set; } = null;

    /// <summary>
    /// Outlined-text params: the maximum size in points.
    /// </summary>
    public IReadOnlyDictionary<string, object> PreflightOutlinedTextParams() => new Dictionary<string, object>
    {
        ["maxSizePt"] = PreflightOutlinedTextMaxPt
    };

    [JsonPropertyName("proofPaperWhite")]
    public bool ProofPaperWhite { get; set; } = false;

    [JsonPropertyName("softProof")]
    public bool SoftProof { get; set; } = true;

    // Low-resolution image thresholds (PPI); null keeps the engine defaults.
    [JsonPropertyName("preflightImagePpiWarnAtOrBelow")]
    public double? PreflightImagePpiWarnAtOrBelow { get; set; }

    [JsonPropertyName("preflightImagePpiErrorAtOrBelow")]
    public double? PreflightImagePpiErrorAtOrBelow { get; set; }

    [JsonPropertyName("densitometerOnOpen")]
    public bool DensitometerOnOpen { get; set; } = false;

    public IReadOnlyDictionary<string, object> PreflightLightToneParams()
    {
        // Keys appear only for thresholds that are set, so an empty map leaves both engine
        // defaults in place.
        var parameters = new Dictionary<string, object>();
        if (PreflightCompositeGrayMinLengthMm.HasValue)
            parameters["compositeGrayMinLengthMm"] = PreflightCompositeGrayMinLengthMm.Value;
        if (PreflightCompositeGrayMinWidthMm.HasValue)
            parameters["compositeGrayMinWidthMm"] = PreflightCompositeGrayMinWidthMm.Value;
        return parameters;
    }

    public IReadOnlyDictionary<string, object> PreflightColorConvertParams()
    {
        // Maps stored intent names to the engine's names. "relative" and any unrecognised value
        // both give "relativeColorimetric".
        static string Engine(string v) => v switch
        {
            "perceptual" => "perceptual",
            "saturation" => "saturation",
            "absolute" => "absoluteColorimetric",
            _ => "relativeColorimetric"
        };

        // Each neutral-handling flag becomes the engine's mode name: true → "pureK", false →
        // "composite".
        static string K(bool pureK) => pureK ? "pureK" : "composite";

        // Recompression and quality are restricted again here, so values set since the last
        // Normalize still reach the engine in range. Anything but "flate" is sent as "jpeg".
        return new Dictionary<string, object>
        {
            ["cmykIntent"] = Engine(PreflightCmykIntent),
            ["cmykBpc"] = PreflightCmykBpc,
            ["rgbIntent"] = Engine(PreflightRgbIntent),
            ["rgbBpc"] = PreflightRgbBpc,
            ["neutralText"] = K(PreflightNeutralTextPureK),
            ["neutralVector"] = K(PreflightNeutralVectorPureK),
            ["neutralImages"] = K(PreflightNeutralImagesPureK),
            ["neutralShadings"] = K(PreflightNeutralShadingsPureK),
            ["neutralToleranceLight"] = PreflightNeutralToleranceLight,
            ["neutralToleranceMid"] = PreflightNeutralToleranceMid,
            ["neutralToleranceDark"] = PreflightNeutralToleranceDark,
            ["jpegRecompress"] = PreflightJpegRecompress == "flate" ? "flate" : "jpeg",
            ["jpegQuality"] = Math.Clamp(PreflightJpegQuality, 1, 100)
        };
    }

    [JsonPropertyName("colorForceIntent")]
    public bool ColorForceIntent { get; set; }

    [JsonPropertyName("colorSourceCmyk")]
    public string? ColorSourceCmyk { get; set; }

    [JsonPropertyName("colorSourceRgb")]
    public string? ColorSourceRgb { get; set; }

    [JsonPropertyName("colorSourceGray")]
    public string? ColorSourceGray { get; set; }

    [JsonPropertyName("colorPriority")]
    public string? ColorPriority { get; set; }

    /// <summary>Total area coverage ceiling of the separation preview / proof, 100–400.</summary>
    [JsonPropertyName("tacLimit")]
    public double TacLimit { get; set; } = 300;

    [JsonPropertyName("diskCacheMaxMb")]
    public int DiskCacheMaxMb { get; set; } = 2048;

    [JsonPropertyName("diskCacheMaxAgeDays")]
    public int DiskCacheMaxAgeDays { get; set; } = 30;

    /// <summary>RAM pixel-cache budget (MB), at least 64.</summary>
    [JsonPropertyName("memoryCacheMb")]
    public int MemoryCacheMb { get; set; } = 512;

    /// <summary>Info-inspector scope: "page" (default) or "document".</summary>
    [JsonPropertyName("infoScope")]
    public string InfoScope { get; set; } = "page";

    /// <summary>Densitometer sample window in preview pixels: 1 / 3 / 5 /
    /// 11 / 31 / 51 / 101.</summary>
    [JsonPropertyName("densitometerSampleSize")]
    public int DensitometerSampleSize { get; set; } = 5;

    /// <summary>Tool-sidebar width, clamped 340–520.</summary>
    [JsonPropertyName("inspectorWidth")]
    public double InspectorWidth { get; set; } = DefaultInspectorWidth;

    /// <summary>Last inspector mode: "info" / "color" / "separations".</summary>
    [JsonPropertyName("inspectorMode")]
    public string InspectorMode { get; set; } = "info";

    [JsonPropertyName("emptyRecentsExpanded")]
    public bool EmptyRecentsExpanded { get; set; } = true;

    /// <summary>Module ON/OFF flags.</summary>
    [JsonPropertyName("modules")]
    public Dictionary<string, bool> Modules { get; set; } = new(System.StringComparer.Ordinal);

    /// <summary>Imposition: bleed used when the job has none (mm, 0–20).</summary>
    [JsonPropertyName("defaultBleedMm")]
    public double DefaultBleedMm { get; set; } = 2;

    /// <summary>Default sheet preset by id ("sra3", "a3", …).</summary>
    [JsonPropertyName("defaultSheetId")]
    public string DefaultSheetId { get; set; } = "sra3";

    [JsonPropertyName("imposerSheetId"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? ImposerSheetId { get; set; }

    /// <summary>Gap scale: "trim" or "bleed".</summary>
    [JsonPropertyName("gapScale")]
    public string GapScale { get; set; } = "trim";

    /// <summary>The gap scale read as "bleed" or, for anything else, "trim".</summary>
    [JsonIgnore]
    public string EffectiveGapScale =>
        string.Equals(GapScale?.Trim(), "bleed", StringComparison.OrdinalIgnoreCase)
            ? "bleed"
            : "trim";

    /// <summary>Sets the gap scale with key=value strictness at the UI seam;
    /// returns false (unchanged) for unknown values.</summary>
    public bool TrySetGapScale(string? value)
    {
        // Exact, case-sensitive match here, while EffectiveGapScale trims and ignores case when
        // reading. "Bleed" is rejected here but still read as "bleed" there.
        if (value != "trim" && value != "bleed") return false;
        GapScale = value;
        return true;
    }

    [JsonPropertyName("backMarkEnabled")]
    public bool BackMarkEnabled { get; set; } = false;

    [JsonPropertyName("backMarkSizeMm")]
    public double BackMarkSizeMm { get; set; } = 4;

    [JsonPropertyName("backMarkOffsetMm")]
    public double BackMarkOffsetMm { get; set; } = 5;

    [JsonPropertyName("backMarkThicknessPt")]
    public double BackMarkThicknessPt { get; set; } = 0.25;

    [JsonPropertyName("imposerSlugEnabled")]
    public bool ImposerSlugEnabled { get; set; } = true;

    [JsonPropertyName("imposerSlugTemplate"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? ImposerSlugTemplate { get; set; }

    [JsonPropertyName("imposerSlugDocMm")]
    public double ImposerSlugDocMm { get; set; }

    [JsonPropertyName("imposerSlugPosition")]
    public string ImposerSlugPosition { get; set; } = "bottom_right";

    /// <summary>Distance of the slug from the sheet edge (mm).</summary>
    [JsonPropertyName("imposerSlugEdgeMm")]
    public double ImposerSlugEdgeMm { get; set; } = 2.5;

    [JsonPropertyName("imposerSlugFontSize")]
    public double ImposerSlugFontSize { get; set; } = 6;

    [JsonPropertyName("imposerSlugBlackOnly")]
    public bool ImposerSlugBlackOnly { get; set; } = true;

    /// <summary>Screen-overlay colors.</summary>
    [JsonPropertyName("boxOverlayColors")]
    public BoxOverlayColors BoxOverlayColors { get; set; } = new();

    [JsonPropertyName("updateChannel")]
    public string UpdateChannel { get; set; } = "stable";

    /// <summary>Automatic update source.</summary>
    [JsonPropertyName("updateSource")]
    public string? UpdateSource { get; set; }

    /// <summary>Check for updates at startup.</summary>
    [JsonPropertyName("checkUpdatesOnStart")]
    public bool CheckUpdatesOnStart { get; set; } = true;

    /// <summary>UTC timestamp of the last update check.</summary>
    [JsonPropertyName("lastUpdateCheck")]
    public DateTime? LastUpdateCheck { get; set; }

    /// <summary>Automatic update check interval in hours.</summary>
    [JsonPropertyName("updateCheckIntervalHours")]
    public int UpdateCheckIntervalHours { get; set; } = 24;

    /// <summary>Composed update mode — the writing side of <see cref="CheckUpdatesOnStart"/>.</summary>
    [JsonPropertyName("updateCheckMode"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? UpdateCheckMode { get; set; }

    /// <summary>The effective persisted mode.</summary>
    [JsonIgnore]
    public string EffectiveUpdateCheckMode => Updates.UpdatePolicy.ResolveMode(UpdateCheckMode, CheckUpdatesOnStart);

    /// <summary>Applies the Settings tab's composed update choice.</summary>
    public void ApplyUpdateCheck(string? mode, int intervalHours)
    {
        // CheckUpdatesOnStart still holds its previous value when passed to ResolveMode here. It
        // is rewritten last, from the resolved mode, so the flag and the mode agree.
        UpdateCheckMode = Updates.UpdatePolicy.ResolveMode(mode, CheckUpdatesOnStart);
        UpdateCheckIntervalHours = Updates.UpdatePolicy.ClampIntervalHours(intervalHours);
        CheckUpdatesOnStart = Updates.UpdatePolicy.MirrorCheckOnStart(UpdateCheckMode);
    }

    /// <summary>Factory settings.</summary>
    public static AppSettings Defaults() => new()
    {
        SchemaVersion = CurrentSchemaVersion,
        UpdateCheckMode = "startup",
    };

    public static AppSettings Load() => Load(SettingsPath, RecentFilesStore.DefaultPath);

    public static AppSettings Load(string settingsPath, string recentsPath)
    {
        AppSettings? settings = null;
        // Captured before reading so the fallback below can tell a first run from a damaged file.
        bool existed = File.Exists(settingsPath);

        if (existed)
        {
            // A file holding only the JSON literal null deserializes to null without throwing, so
            // it takes the defaults path and is overwritten, but gets no .bad copy.
            try { settings = JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(settingsPath)); }
            catch (Exception)
            {
                // Keep a copy of the unreadable file next to it.
                try { File.Copy(settingsPath, settingsPath + ".bad", overwrite: true); } catch { }
                // The copy overwrites, so only the latest unreadable file survives as .bad. A
                // failed copy is ignored and loading still falls back to defaults.
                settings = null;
            }
        }

        if (settings is null)
        {
            settings = Defaults();
            // With no file at all, defaults are returned but nothing is written until something
            // calls Save.
            if (existed)
            {
                // Settings started over → save the factory state so the next launch
                // reads current data instead of the unreadable file.
                settings.Save(settingsPath);
            }
            return settings;
        }

        // Migrate ends with Normalize, so out-of-range hand edits are clamped here and written
        // back once.
        if (settings.Migrate(recentsPath))
            settings.Save(settingsPath);
        return settings;
    }

    /// <summary>
    /// Startup upgrade from whatever the file declares up to
    /// <see cref="CurrentSchemaVersion"/>, followed by normalisation.
    /// Returns true when something changed.
    /// </summary>
    public bool Migrate(string recentsPath)
    {
        bool changed = false;

        if (SchemaVersion < 2)
        {
            // v1 → v2: the recent-files history leaves the settings document. Only
            // move it if the new file does not already exist — a partially
            // upgraded state must never overwrite newer history.
            if (LegacyRecentFiles is { Count: > 0 } legacy && !File.Exists(recentsPath))
            {
                // Uses the same 1–50 clamp as Normalize, which has not yet run on MaxRecentFiles
                // at this point.
                var store = new RecentFilesStore(recentsPath,
                    Math.Clamp(MaxRecentFiles, 1, 50));
                // Entries are added oldest first, each one second newer than the last, so index 0
                // ends up newest at exactly now. For three entries: index 2 at now−2s, index 1 at
                // now−1s, index 0 at now.
                var now = DateTime.UtcNow;

                // Add() is most-recent-first and the JSON is in that same order;
                // preserve it with descending synthetic timestamps rather than
                // inventing dates.
                for (int i = legacy.Count - 1; i >= 0; i--)
                {
                    // Blank or whitespace entries are dropped rather than carried into the new
                    // store.
                    if (!string.IsNullOrWhiteSpace(legacy[i]))
                        store.Add(legacy[i], now.AddSeconds(-i));
                }
                store.Save();
            }

            // Set even when nothing was moved. If the recents file already existed, the legacy
            // list is cleared further down without being merged.
            SchemaVersion = 2;
            changed = true;
        }

        if (SchemaVersion < 3)
        {
            // v2 → v3: the modules map begins empty.
            Modules ??= new Dictionary<string, bool>(StringComparer.Ordinal);
            SchemaVersion = 3;
            changed = true;
        }

        // No data moves from v3 to v4; this block only stamps the number. Steps for later versions
        // belong above it, because it jumps straight to the current version.
        if (SchemaVersion < CurrentSchemaVersion)
        {
            SchemaVersion = CurrentSchemaVersion;
            changed = true;
        }

        // Keep the modules map non-null.
        if (Modules is null)
        {
            // A file with "modules": null deserializes to null at any version, so this check runs
            // even when no upgrade happened.
            Modules = new Dictionary<string, bool>(StringComparer.Ordinal);
            changed = true;
        }

        // The legacy list is never written back.
        if (LegacyRecentFiles is not null)
        {
            LegacyRecentFiles = null;
            changed = true;
        }

        // Normalize is called first so it always runs; with changed on the left, the || would skip
        // it whenever an upgrade had already happened.
        return Normalize() || changed;
    }

    public bool Normalize()
    {
        // Each field normalised below has to appear in one of these before/after snapshots, or a
        // change to it alone will not make Load save the file.
        var before = (Theme, StartMode, ColorMode, ColorIntent, PreflightCmykIntent, PreflightRgbIntent, ColorOutputProfile, TacLimit, SeparationPreviewDpi,
            DensitometerSampleSize, DiskCacheMaxMb, DiskCacheMaxAgeDays, MemoryCacheMb, MaxRecentFiles, InfoScope);

        Theme = PickAllowed(Theme, Themes, "system");
        StartMode = PickAllowed(StartMode, StartModes, "separations");
        ColorMode = PickAllowed(ColorMode, ColorModes, "keep");
        ColorIntent = PickAllowed(ColorIntent, Intents, "relative");
        PreflightCmykIntent = PickAllowed(PreflightCmykIntent, Intents, "relative");
        PreflightRgbIntent = PickAllowed(PreflightRgbIntent, Intents, "perceptual");
        if (string.IsNullOrWhiteSpace(ColorOutputProfile)) ColorOutputProfile = "outputintent";

        // Rounded to a whole percent, then clamped: 312.6 becomes 313 and 450 becomes 400. NaN or
        // infinity resets to 300.
        TacLimit = double.IsFinite(TacLimit) ? Math.Clamp(Math.Round(TacLimit), TacMin, TacMax) : 300;
        SeparationPreviewDpi = Math.Clamp(SeparationPreviewDpi, DpiMin, DpiMax);
        // Only the listed sizes are kept; 4 or 7 reset to 5 rather than snapping to the nearest
        // size.
        if (Array.IndexOf(DensitometerSampleSizes, DensitometerSampleSize) < 0) DensitometerSampleSize = 5;
        // Cache budgets have a 64 MB floor and no ceiling; a maximum age of 0 days is allowed.
        DiskCacheMaxMb = Math.Max(64, DiskCacheMaxMb);
        DiskCacheMaxAgeDays = Math.Max(0, DiskCacheMaxAgeDays);
        MemoryCacheMb = Math.Max(64, MemoryCacheMb);
        MaxRecentFiles = Math.Clamp(MaxRecentFiles, 1, 50);
        if (InfoScope != "page" && InfoScope != "document") InfoScope = "page";

        // Two decimals, range 0–20: 1.234 becomes 1.23 and 25 becomes 20. Non-finite values take
        // the band's default (1, 2 or 3).
        static double Tol(double v, double def) => double.IsFinite(v) ? Math.Clamp(Math.Round(v, 2), 0, 20) : def;
        var nBefore = (PreflightNeutralToleranceLight, PreflightNeutralToleranceMid, PreflightNeutralToleranceDark);
        PreflightNeutralToleranceLight = Tol(PreflightNeutralToleranceLight, 1);
        PreflightNeutralToleranceMid = Tol(PreflightNeutralToleranceMid, 2);
        PreflightNeutralToleranceDark = Tol(PreflightNeutralToleranceDark, 3);
        var jpegBefore = (PreflightJpegRecompress, PreflightJpegQuality);
        if (PreflightJpegRecompress != "jpeg" && PreflightJpegRecompress != "flate")
            PreflightJpegRecompress = "jpeg";
        PreflightJpegQuality = Math.Clamp(PreflightJpegQuality, 1, 100);
        // -1 marks a null map, so a null that turns into an empty map still counts as a change.
        var ruleCountBefore = PreflightRuleOverrides?.Count ?? -1;
        // Rebuilt with an ordinal comparer and blank keys dropped. Only the count is compared
        // afterwards, which is enough because this step can only remove entries.
        PreflightRuleOverrides = new Dictionary<string, bool>(
            (PreflightRuleOverrides ?? new Dictionary<string, bool>()).Where(kv => !string.IsNullOrWhiteSpace(kv.Key)),
            StringComparer.Ordinal);
        // Back-mark geometry within bounds; non-finite values fall back to the default.
        static double Bm(double mm, double fallback, double lo, double hi) =>
            double.IsFinite(mm) ? Math.Clamp(Math.Round(mm, 3), lo, hi) : fallback;
        // Rounded to three decimals, then clamped: size 1–30 mm, offset 0–40 mm, thickness 0.05–2
        // pt.
        var back = (BackMarkSizeMm, BackMarkOffsetMm, BackMarkThicknessPt);
        BackMarkSizeMm = Bm(BackMarkSizeMm, 4, 1, 30);
        BackMarkOffsetMm = Bm(BackMarkOffsetMm, 5, 0, 40);
        BackMarkThicknessPt = Bm(BackMarkThicknessPt, 0.25, 0.05, 2.0);
        var outlinedBefore = PreflightOutlinedTextMaxPt;
        // Zero, negative or non-finite values reset to 5 pt, and larger ones are capped at 72 pt,
        // so 100 becomes 72.
        PreflightOutlinedTextMaxPt = double.IsFinite(PreflightOutlinedTextMaxPt) && PreflightOutlinedTextMaxPt > 0
            ? Math.Min(Math.Round(PreflightOutlinedTextMaxPt, 2), 72.0) : 5.0;
        // Zero, negative or non-finite thresholds become null, which keeps the engine's own
        // defaults.
        static double? Pos(double? v) => v is { } x && double.IsFinite(x) && x > 0 ? x : null;
        var gray = (PreflightCompositeGrayMinLengthMm, PreflightCompositeGrayMinWidthMm);
        PreflightCompositeGrayMinLengthMm = Pos(PreflightCompositeGrayMinLengthMm);
        PreflightCompositeGrayMinWidthMm = Pos(PreflightCompositeGrayMinWidthMm);
        // A minimum length below the minimum width contradicts itself, so both go back to engine
        // defaults. For example, length 2 and width 5 clear both.
        if (PreflightCompositeGrayMinLengthMm is { } gl && PreflightCompositeGrayMinWidthMm is { } gw && gl < gw)
            PreflightCompositeGrayMinLengthMm = PreflightCompositeGrayMinWidthMm = null;
        var inspectorBefore = (InspectorWidth, InspectorMode, DefaultCmyk, DefaultBleedMm);
        if (string.IsNullOrWhiteSpace(DefaultSheetId)) DefaultSheetId = "sra3";
        // Two decimals, 0–20 mm; 25 becomes 20, and a non-finite value resets to 2.
        DefaultBleedMm = double.IsFinite(DefaultBleedMm) ? Math.Clamp(Math.Round(DefaultBleedMm, 2), 0, 20) : 2;
        if (string.IsNullOrWhiteSpace(DefaultCmyk)) DefaultCmyk = "FOGRA39";
        // Rounded to whole pixels, then clamped: 300 becomes 340 and 601.4 becomes 520. Non-finite
        // values reset to 380.
        InspectorWidth = double.IsFinite(InspectorWidth) ? Math.Clamp(Math.Round(InspectorWidth), InspectorMinWidth, InspectorMaxWidth) : DefaultInspectorWidth;
        InspectorMode = PickAllowed(InspectorMode, InspectorModes, "info");

        // Report whether normalisation changed anything.
        return before != (Theme, StartMode, ColorMode, ColorIntent, PreflightCmykIntent, PreflightRgbIntent, ColorOutputProfile, TacLimit, SeparationPreviewDpi,
                DensitometerSampleSize, DiskCacheMaxMb, DiskCacheMaxAgeDays, MemoryCacheMb, MaxRecentFiles, InfoScope)
            || nBefore != (PreflightNeutralToleranceLight, PreflightNeutralToleranceMid, PreflightNeutralToleranceDark)
            || jpegBefore != (PreflightJpegRecompress, PreflightJpegQuality)
            || (PreflightRuleOverrides?.Count ?? -1) != ruleCountBefore
            || back != (BackMarkSizeMm, BackMarkOffsetMm, BackMarkThicknessPt)
            || outlinedBefore != PreflightOutlinedTextMaxPt
            || gray != (PreflightCompositeGrayMinLengthMm, PreflightCompositeGrayMinWidthMm)
            || inspectorBefore != (InspectorWidth, InspectorMode, DefaultCmyk, DefaultBleedMm);
    }

    /// <summary>
    /// Restores the factory defaults but keeps the update channel, update source,
    /// last update check time and the module ON/OFF flags.
    /// </summary>
    public AppSettings ResetToDefaults()
    {
        var justWritten = Defaults();
        justWritten.UpdateChannel = UpdateChannel;
        justWritten.UpdateSource = UpdateSource;
        justWritten.LastUpdateCheck = LastUpdateCheck;
        // Update mode, interval and start-up check return to startup / 24 h / on, even though the
        // channel, source and last check time are kept.
        justWritten.UpdateCheckMode = "startup"; justWritten.UpdateCheckIntervalHours = 24; justWritten.CheckUpdatesOnStart = true;
        // Copied so the reset settings and this instance never share one map; null becomes empty.
        justWritten.Modules = new Dictionary<string, bool>(Modules ?? new(), StringComparer.Ordinal);
        return justWritten;
    }

    /// <summary>
    /// The JSON round trip gives a deep copy. Only serialised members carry over; [JsonIgnore]
    /// properties are computed again from them.
    /// </summary>
    public AppSettings Clone() => JsonSerializer.Deserialize<AppSettings>(JsonSerializer.Serialize(this))!;

    public void Save() => Save(SettingsPath);

    /// <summary>
    /// Module flags read straight off a settings file.
    /// Never throws: a missing or damaged file yields an empty map, i.e. all defaults.
    /// </summary>
    public static Dictionary<string, bool> ReadModuleFlags(string settingsPath)
    {
        try
        {
            // Reads the file as it is, without migrating, normalising or saving, and returns a
            // copy keyed with the ordinal comparer.
            if (File.Exists(settingsPath)
                && JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(settingsPath)) is { Modules: { } modules })
                return new Dictionary<string, bool>(modules, StringComparer.Ordinal);
        }
        catch { }
        return new Dictionary<string, bool>(StringComparer.Ordinal);
    }

    public void Save(string path)
    {
        // I/O and serialisation failures are swallowed here, so callers get no signal that nothing
        // was written.
        try
        {
            // Stamped before serialising, so every written file declares the current schema,
            // including the factory state written after a damaged load.
            SchemaVersion = CurrentSchemaVersion;

            // A per-process temp name keeps concurrent saves from promoting each
            // other's bytes.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // The full document goes to a temp file first; the overwriting move then swaps it in,
            // so a reader finds the whole old file or the whole new one rather than a partial
            // write.
            var tmp = path + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(this, WriteOptions));
            File.Move(tmp, path, overwrite: true);
        }
        catch { }
    }

    internal static string PickAllowed(string? v, string[] allowed, string def)
    {
        // Trimmed and lowercased first, so " Dark " is stored as "dark". Null or unknown values
        // take the default.
        var x = (v ?? "").Trim().ToLowerInvariant();
        return Array.IndexOf(allowed, x) >= 0 ? x : def;
    }
}
