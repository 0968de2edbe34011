/*
 * Stores the mask edits made to one PDF as a versioned JSON project, and checks such a project
 * before it is used. SaveAsync trims optional ink data and picks the lowest format version that
 * can hold the content. It then serializes the project and swaps it into place through a temporary
 * file. LoadAsync reverses this, rejecting a file on its size, format tag, version range, PDF
 * hash, page range or per-page rules. The validators nest from ValidPage through ValidStrokes and
 * ValidArea down to ValidPoint, and they use the stored version to refuse features newer than that
 * version.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SpotMaster.App;

/// <summary>
/// The record is both the serialized shape and the loader's result, so Format, Version, Sha256 and
/// Pages round-trip as constructor parameters.
/// </summary>
internal sealed record MaskProject(
    string Format,
    int Version,
    string Sha256,
    Dictionary<int, PageMask> Pages)
{
    /// <summary>
    /// Web defaults write camelCase property names and match property names case-insensitively on
    /// read.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
    private const string NativeFormat = "spot-master.winui-project";
    /// <summary>
    /// 64 MiB, that is 67,108,864 bytes, applied both to the serialized output and to the file
    /// length before parsing.
    /// </summary>
    private const int ProjectLimit = 64 * 1024 * 1024;

    /// <summary>
    /// A separation name needs at least one non-whitespace character and may contain no control
    /// characters.
    /// </summary>
    internal static bool InkName(string name) =>
        !string.IsNullOrWhiteSpace(name) && !name.Any(char.IsControl);
    /// <summary>
    /// Omitted from the JSON when null, which is why SaveAsync nulls ink data it considers default.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public Dictionary<int, string>? InkNames { get; init; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public Dictionary<int, Dictionary<string, PageMask>>? OtherInks { get; init; }

    internal static async Task SaveAsync(string path, string sha256, Dictionary<int, PageMask> pages,
        Dictionary<int, string>? inkNames = null, Dictionary<int, Dictionary<string, PageMask>>? otherInks = null)
    {
        // Empty other-ink data is dropped. Ink names are also dropped when there is no other-ink
        // data and every name is White. An empty name map passes All too, so it is dropped as
        // well. Either way the project can then save below version 14.
        if (otherInks?.Count == 0) otherInks = null;
        if (otherInks is null && inkNames?.Values.All(name => name == "White") == true) inkNames = null;
        // The tests run from the newest feature down, so the first match is the lowest version
        // that can hold everything. Example: pages with photos and an active edge but nothing
        // newer fail every test until Edge.IsActive and get version 3.
        int version = inkNames is { Count: > 0 } || otherInks is { Count: > 0 } ? 14
            : pages.Values.Any(page =>
                page.ObjectStrokes.Values.Any(strokes => strokes.Any(stroke => stroke.PdfObjectId is not null))) ? 13
            : pages.Values.Any(page =>
                page.LayerOptions.Values.Any(option => option.WhitePercent is not null)) ? 12
            : pages.Values.Any(page => page.Material is not null) ? 11
            : pages.Values.Any(page =>
                page.Photos.Any(photo => photo.LayerId is not null) || page.ManualMasks.Any(mask =>
                    page.StrokesFor(mask.Id).Any(edit => edit.Area is not null))) ? 10
            : pages.Values.Any(page =>
                page.ObjectStrokes.Values.Any(edits => edits.Any(edit => edit.Area is not null))) ? 9
            : pages.Values.Any(page => page.Photos.Any(photo => photo.UsesNewPrompts)) ? 8
            : pages.Values.Any(page => page.Photos.Any(photo => photo.ImageId == "page-appearance")) ? 7
            : pages.Values.Any(page => page.LayerOptions.Count > 0) ? 6
            : pages.Values.Any(page => page.ManualMasks.Length != 0) ? 5
            : pages.Values.Any(page => page.ObjectStrokes.Count > 0) ? 4
            : pages.Values.Any(page => page.Edge.IsActive) ? 3
            : pages.Values.Any(page => page.Photos.Length != 0) ? 2
            : 1;
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(
            new MaskProject(NativeFormat, version, sha256, pages) { InkNames = inkNames, OtherInks = otherInks }, Json);
        // The limit is checked after serializing, so an oversized project never reaches the disk.
        if (bytes.Length > ProjectLimit) throw new InvalidDataException("Проект превышает 64 МБ.");
        // Writing to a unique sibling file and then moving it over the target leaves the old
        // project intact if the write fails. The finally clause removes the temporary file after a
        // failure. After a successful move it finds nothing to delete, and File.Delete does not
        // throw for a missing file.
        string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try
        {
            await File.WriteAllBytesAsync(temp, bytes);
            File.Move(temp, path, overwrite: true);
        }
        finally { File.Delete(temp); }
    }

    /// <summary>
    /// Returns the project only if it belongs to the PDF identified by sha256 and every page key
    /// lies in 0 to pageCount - 1. Every rejection throws InvalidDataException.
    /// </summary>
    internal static async Task<MaskProject> LoadAsync(string path, string sha256, int pageCount)
    {
        using var input = File.OpenRead(path);
        // The length is checked before any parsing, so a huge file is refused without being read.
        if (input.Length > ProjectLimit) throw new InvalidDataException("Проект превышает 64 МБ.");
        // A JSON literal null gives a null project, which the null-conditional format check below
        // turns into a rejection.
        MaskProject? project = await JsonSerializer.DeserializeAsync<MaskProject>(input, Json);
        if (project?.Format != NativeFormat || project.Version is < 1 or > 14)
            throw new InvalidDataException("Выберите проект маски SpotMaster для Windows.");
        // The hash is compared ignoring case, so uppercase and lowercase hex match.
        if (!string.Equals(project.Sha256, sha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Проект маски относится к другой версии PDF.");
        if (project.Pages is null || project.Pages.Any(p =>
            p.Key < 0 || p.Key >= pageCount || !ValidPage(p.Value, project.Version)))
            throw new InvalidDataException("Проект содержит неподдерживаемые правки.");
        // Ink data first appears in version 14, matching the version SaveAsync chooses for it.
        if ((project.InkNames is not null || project.OtherInks is not null) && project.Version < 14)
            throw new InvalidDataException("Проект содержит некорректные сепарации.");
        if (project.InkNames?.Any(pair => !project.Pages.ContainsKey(pair.Key) || !InkName(pair.Value)) == true)
            throw new InvalidDataException("Проект содержит некорректные сепарации.");
        // Each page with other inks needs an ink name of its own. Its other-ink map may not repeat
        // that name, and each other ink is validated as a full page under the same version.
        if (project.OtherInks?.Any(page => project.InkNames is null ||
            !project.InkNames.TryGetValue(page.Key, out string? separation) || page.Value is null ||
            page.Value.ContainsKey(separation) || page.Value.Any(ink => !InkName(ink.Key) ||
                !ValidPage(ink.Value, project.Version))) == true)
            throw new InvalidDataException("Проект содержит некорректные сепарации.");
        return project;
    }

    /// <summary>
    /// Each version test here matches a threshold in SaveAsync, so a file declaring an older
    /// version cannot carry later features. The method also caps photos and manual masks at 1000
    /// each. It requires ids to be non-empty and unique across photos and masks, and mask numbers
    /// to be positive and distinct. Each photo needs a box or prompt points.
    /// </summary>
    internal static bool ValidPage(PageMask page, int version) =>
        page is not null && page.Included is not null && page.Excluded is not null && page.Strokes is not null &&
        page.Photos is { Length: <= 1000 } && page.ObjectStrokes is not null && page.ManualMasks is { Length: <= 1000 } &&
        page.LayerOptions is not null && page.Edge.IsValid &&
        (page.Material is null || (version >= 11 && page.Material.LayerId is not null &&
            page.Material.Rgb is >= 0 and <= 0xFFFFFF && page.Material.ClearCmyk is not null &&
            page.HasObject(page.Material.LayerId) &&
            (page.Material.ClearCmyk.Length == 0
                ? page.Material.UsesStockWhite
                : ValidArea(page.Material.ClearCmyk, 100_000)) &&
            (page.Material.BackgroundCmyk is null ||
             ValidArea(page.Material.BackgroundCmyk, 100_000)))) &&
        page.Included.All(id => !string.IsNullOrEmpty(id)) &&
        page.Excluded.All(id => !string.IsNullOrEmpty(id)) &&
        ValidStrokes(page.Strokes) &&
        page.Photos.All(photo => photo is not null && !string.IsNullOrEmpty(photo.ImageId) &&
            photo.Points is not null && photo.ExcludedPoints is not null && photo.Rings is { Length: > 0 } &&
            photo.LayerNumber >= 0 && (photo.LayerId is null || (version >= 10 && photo.LayerNumber > 0 &&
                ManualMask.IsId(photo.LayerId))) &&
            (version >= 8 || !photo.UsesNewPrompts) && (version >= 7 || photo.ImageId != "page-appearance") &&
            photo.Id != "shared-strokes" && !page.Included.Contains(photo.Id, StringComparer.Ordinal) &&
            (photo.Box is not null || photo.Points.Length != 0) &&
            (!photo.UseFrameForCorrections || photo.Box is not null) &&
            photo.PointCount <= 24 && photo.Points.All(ValidPoint) && photo.ExcludedPoints.All(ValidPoint) &&
            (photo.Box is null || ValidBox(photo.Box)) &&
            photo.Rings.All(ring => ring is { Length: >= 3 } && ring.All(ValidPoint)) &&
            photo.Rings.Sum(ring => (long)ring.Length) <= 100_000) &&
        page.Photos.Select(photo => photo.Id).Distinct(StringComparer.Ordinal).Count() == page.Photos.Length &&
        (version >= 5 || page.ManualMasks.Length == 0) &&
        page.ManualMasks.All(mask => mask is not null && mask.Id is not null && mask.Number > 0 &&
            ManualMask.IsId(mask.Id) &&
            !page.Included.Contains(mask.Id, StringComparer.Ordinal) &&
            !page.Excluded.Contains(mask.Id, StringComparer.Ordinal) &&
            !page.Photos.Any(photo => photo.Id == mask.Id)) &&
        page.ManualMasks.Select(mask => mask.Id).Distinct(StringComparer.Ordinal).Count() == page.ManualMasks.Length &&
        page.ManualMasks.Select(mask => mask.Number).Distinct().Count() == page.ManualMasks.Length &&
        page.ObjectStrokes.All(edit => edit.Key != "shared-strokes" && page.HasObject(edit.Key) &&
            ValidStrokes(edit.Value, allowArea: version >= 9 && page.PhotoFor(edit.Key) is not null ||
                version >= 10 && page.ManualMaskFor(edit.Key) is not null, allowPdfObjects: version >= 13)) &&
        (version >= 6 || page.LayerOptions.Count == 0) &&
        page.LayerOptions.All(option => page.HasMaskRow(option.Key) && option.Value.IsValid &&
            (version >= 12 || option.Value.WhitePercent is null));

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a stroke passes either as a brush stroke or, only
    /// when allowArea is set, as an area stroke. A brush stroke has points, a diameter from 0.1 to
    /// 1000, and no area, anchor, underbase flag or PDF object id. An area stroke has an area, no
    /// points and a diameter of 0. Underbase and PDF-object areas get a limit of 200,000 vertices
    /// instead of 100,000.
    /// </summary>
    internal static bool ValidStrokes(MaskStroke[]? strokes, bool allowArea = false, bool allowPdfObjects = false) =>
        strokes is not null && strokes.All(s =>
            s is not null && s.Area is null && s.Points is { Length: > 0 } && s.Diameter is >= 0.1 and <= 1000 &&
            s.PhotoAnchor is null && !s.IsAutomaticUnderbase && s.PdfObjectId is null &&
            s.Points.All(ValidPoint) || allowArea && s is not null && s.Area is { Length: > 0 } &&
            s.Points is { Length: 0 } && s.Diameter is 0 &&
            (!s.IsAutomaticUnderbase || !s.Erase && s.PhotoAnchor is null) &&
            (s.PdfObjectId is null || allowPdfObjects && s.PdfObjectId.Length > 0 && !s.Erase &&
                s.PhotoAnchor is null && !s.IsAutomaticUnderbase) &&
            (s.PhotoAnchor is not CanvasPoint anchor || ValidPoint(anchor)) &&
            ValidArea(s.Area, s.IsAutomaticUnderbase || s.PdfObjectId is not null ? 200_000 : 100_000));

    /// <summary>
    /// Each ring needs at least three valid points, and the total is summed as long so it cannot
    /// overflow. An empty area has no rings to fail, so it passes.
    /// </summary>
    internal static bool ValidArea(CanvasPoint[][] area, int vertexLimit = 100_000) =>
        area.All(ring => ring is { Length: >= 3 } && ring.All(ValidPoint)) && area.Sum(ring => (long)ring.Length) <= vertexLimit;

    /// <summary>
    /// The comparison is strict, so a box with zero width or zero height is rejected.
    /// </summary>
    internal static bool ValidBox(PhotoBox box) => ValidPoint(box.TopLeft) && ValidPoint(box.BottomRight) &&
        box.TopLeft.X < box.BottomRight.X && box.TopLeft.Y < box.BottomRight.Y;

    /// <summary>
    /// NaN and infinities fail IsFinite, and any coordinate beyond ±30,000 fails the range check.
    /// </summary>
    internal static bool ValidPoint(CanvasPoint p) =>
        double.IsFinite(p.X) && double.IsFinite(p.Y) && Math.Abs(p.X) <= 30_000 && Math.Abs(p.Y) <= 30_000;
}
