namespace VelvaZa.Color.Objects;

/// <summary>
/// List of page objects plus a page description: default spaces, OutputIntent,
/// clipping statistics, warnings.
/// </summary>
public sealed class PageObjects
{
    public int Page { get; init; }

    /// <summary>Page box (coordinate space of the objects).</summary>
    public RectD PageBox { get; init; }

    /// <summary>Page objects in z-order, painting-interpreter order.</summary>
    public List<PaintedObject> Objects { get; } = new();

    /// <summary>OutputIntent name.</summary>
    public string? OutputIntent { get; set; }

    /// <summary>Notes, incomplete capabilities, recognition errors.</summary>
    public List<string> Warnings { get; } = new();

    /// <summary>How many content objects ended up in a clip path (mask) rather than being painted.</summary>
    public int MaskContentObjects { get; set; }

    /// <summary>Objects whose bbox is empty (clipped away entirely).</summary>
    public int ClippedOutObjects => Objects.Count(o => !o.IsVisible);

    /// <summary>Trace wall time.</summary>
    public TimeSpan TraceTime { get; set; }

    /// <summary>
    /// These clamp to zero through RectD, so a reversed page box reports a size of 0 rather than a
    /// negative one.
    /// </summary>
    public double Width => PageBox.Width;
    public double Height => PageBox.Height;

    // Page-level default color spaces (DefaultGray / DefaultRGB / DefaultCMYK).
    public string? DefaultGray { get; set; }
    public string? DefaultRgb { get; set; }
    public string? DefaultCmyk { get; set; }

    /// <summary>Visible objects only (objects with an empty bbox are discarded).</summary>
    public IEnumerable<PaintedObject> Visible => Objects.Where(o => o.IsVisible);

    /// <summary>Visible objects grouped by color space key, ordered by family, then by object count (descending).</summary>
    public List<ColorSpaceUsage> ByColorSpace()
        => Visible.GroupBy(o => o.ColorSpace.Key)
            .Select(g => new ColorSpaceUsage(g.First().ColorSpace, g.ToList()))
            .OrderBy(u => FamilyOrder(u.ColorSpace.Family))
            .ThenByDescending(u => u.Objects.Count)
            .ToList();

    /// <summary>Visible objects whose color space uses a given colorant (Cyan / Magenta / Yellow / Black / Orange / …). The All colorant is counted only if includeRegistration is set.</summary>
    public List<PaintedObject> UsingColorant(string name, bool includeRegistration = false)
        => Visible.Where(o =>
        {
            // Indexed spaces are reduced to their base, so an indexed image counts under the base
            // space's colorants.
            var c = Colorants(o.ColorSpace);
            // Names match ignoring case, but "All" must match exactly. && binds tighter than ||,
            // so registration counts only when the flag is set.
            return c.Contains(name, StringComparer.OrdinalIgnoreCase)
                   || includeRegistration && c.Contains("All", StringComparer.Ordinal);
        }).ToList();

    /// <summary>Distinct colorant names painted on the page.</summary>
    public List<string> PaintedColorants()
        => Visible.SelectMany(o => Colorants(o.ColorSpace))
            .Distinct(StringComparer.OrdinalIgnoreCase).ToList();

    /// <summary>Color names of a space, reducing Indexed to its base.</summary>
    public static IEnumerable<string> Colorants(ColorSpaceDescriptor cs)
        => cs.Kind == ColorSpaceKind.Indexed && cs.Base is { } b ? Colorants(b) : cs.Colorants;

    /// <summary>
    /// Ranks families for ByColorSpace, with unknown families last. GroupBy keeps first-occurrence
    /// order and OrderBy is stable, so groups with equal family and count stay in page z-order.
    /// Each group's descriptor is its first object's, even if later objects with the same Key
    /// differ.
    /// </summary>
    private static int FamilyOrder(ColorFamily f) => f switch
    {
        ColorFamily.RGB => 0,
        ColorFamily.CMYK => 1,
        ColorFamily.Gray => 2,
        ColorFamily.Spot => 3,
        ColorFamily.Lab => 4,
        _ => 5,
    };
}

/// <summary>A color space and the objects where it is used.</summary>
public sealed class ColorSpaceUsage
{
    /// <summary>
    /// The list is kept as given, not copied. Every counter below is recomputed from it on each
    /// read.
    /// </summary>
    public ColorSpaceUsage(ColorSpaceDescriptor colorSpace, List<PaintedObject> objects)
    { ColorSpace = colorSpace; Objects = objects; }

    public ColorSpaceDescriptor ColorSpace { get; }
    public List<PaintedObject> Objects { get; }
    /// <summary>
    /// Each counter walks the whole list, and CountsRu/CountsEn read three of them per call.
    /// </summary>
    public int Images => Objects.Count(o => o.Category == PaintCategory.Image);
    public int Vectors => Objects.Count(o => o.Category == PaintCategory.Vector);
    public int Texts => Objects.Count(o => o.Category == PaintCategory.Text);
    public int Overprinting => Objects.Count(o => o.Overprint);
    /// <summary>
    /// This follows PaintedObject.HasTransparency, which ignores GroupAlpha.
    /// </summary>
    public int Transparent => Objects.Count(o => o.HasTransparency);

    /// <summary>The first non-null <see cref="PaintedObject.DefaultSubstitute"/> in the group.</summary>
    public string? DefaultSubstitute => Objects.Select(o => o.DefaultSubstitute).FirstOrDefault(s => s != null);

    public string CountsRu => ObjectCounts.Ru(Images, Vectors, Texts);
    public string CountsEn => ObjectCounts.En(Images, Vectors, Texts);
}

/// <summary>Object count phrases for color-space breakdowns.</summary>
public static class ObjectCounts
{
    /// <summary>Russian composition: N images, N objects, N text blocks (only non-zero).</summary>
    public static string Ru(int images, int vectors, int texts)
    {
        // Only positive counts produce a phrase, so zero or negative counts are left out. If all
        // three are dropped, the fallback phrase is returned.
        var parts = new List<string>();
        if (images > 0) parts.Add($"{images} {Plural(images, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_2, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_3)}");
        if (vectors > 0) parts.Add($"{vectors} {Plural(vectors, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_4, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_5, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_5)}");
        if (texts > 0) parts.Add($"{texts} {Plural(texts, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_6, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_7, VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_8)}");
        return parts.Count > 0 ? string.Join(", ", parts) : VelvaZa.Localization.Texts.Colour.ObjectCounts_Ru_9;
    }

    /// <summary>English composition: N images, N objects, N text blocks.</summary>
    public static string En(int images, int vectors, int texts)
    {
        var parts = new List<string>();
        // Only "image" takes a plural "s"; "vector" and "text" stay unchanged. Example: (1, 3, 0)
        // gives "1 image, 3 vector".
        if (images > 0) parts.Add($"{images} image{(images == 1 ? "" : "s")}");
        if (vectors > 0) parts.Add($"{vectors} vector");
        if (texts > 0) parts.Add($"{texts} text");
        // (0, 0, 0) gives "no objects".
        return parts.Count > 0 ? string.Join(", ", parts) : "no objects";
    }

    /// <summary>Russian plural form by number (1 / 2-4 / others).</summary>
    public static string Plural(int n, string one, string few, string many) => VelvaZa.Localization.Plurals.Ru(n, one, few, many);
}
