using System.Text.Json.Serialization;

namespace SpotMaster.App;

/// <summary>One page's masking layer: the included objects and excluded vectors, the shared
/// stroke list, raster photo masks (<see cref="PhotoMask"/>), artificial marks with their own
/// stroke lists, and per-layer print options. No PDF XObject/content-stream editing —
/// this is a layered document over the existing PDF</summary>
internal sealed record PageMask(string[] Included, string[] Excluded, MaskStroke[] Strokes)
{
    internal const string SharedStrokesId = "shared-strokes";
    /// <summary>The number of mask drawings stored on one page.</summary>
    internal const int ManualMaskLimit = 1000;

    public PhotoMask[] Photos { get; init; } = Array.Empty<PhotoMask>();
    public MaskEdge Edge { get; init; }
    public Dictionary<string, MaskStroke[]> ObjectStrokes { get; init; } = new(StringComparer.Ordinal);
    public ManualMask[] ManualMasks { get; init; } = Array.Empty<ManualMask>();
    public Dictionary<string, MaskLayerOptions> LayerOptions { get; init; } = new(StringComparer.Ordinal);
    /// <summary>The detected physical underlay and varnish overprint roles. Absent in masks
    /// written before role detection; removing a role layer also removes its stored role.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public MaterialPlan? Material { get; init; }

    internal static PageMask Empty { get; } = new(Array.Empty<string>(), Array.Empty<string>(), Array.Empty<MaskStroke>());

    internal const int PhotoMaskLimit = 1000;
    /// <summary>The page still admits a new artificial mark: fewer than
    /// <see cref="ManualMaskLimit"/> exist.</summary>
    internal bool CanAddManualMask => ManualMasks.Length < ManualMaskLimit;
    /// <summary>
    /// Erasures only remove ink, so a mask holding nothing but erasures has no ink, though IsBlank
    /// still counts it.
    /// </summary>
    internal bool HasInk =>
        // A mask layer can be selected before its first artificial stroke exists. Its
        // transparent cutout must not print as an empty page until the stroke arrives.
        Included.Length > 0 || Photos.Length > 0 || Strokes.Any(stroke => !stroke.Erase) ||
        ManualMasks.Any(mask => StrokesFor(mask.Id).Any(stroke => !stroke.Erase));
    /// <summary>True for a mask with no included object, no photo, no shared stroke and no
    /// artificial mark.</summary>
    internal bool IsBlank =>
        Included.Length == 0 && Photos.Length == 0 && Strokes.Length == 0 && ManualMasks.Length == 0;

    internal PageMask SetVectorExclusion(string id, bool exclude)
    {
        // Asking for the current state returns this same instance and never adds an id twice.
        if (exclude == Excluded.Contains(id, StringComparer.Ordinal))
            return this;
        PageMask changed = this with
        {
            Excluded = exclude ? [.. Excluded, id] : Excluded.Where(item => item != id).ToArray()
        };
        return changed;
    }

    internal bool HasObject(string id)
        => Included.Contains(id, StringComparer.Ordinal) ||
            Photos.Any(photo => photo.Id == id) ||
            ManualMaskFor(id) is not null;

    /// <summary>The retained drawing layer with this id; <see cref="StrokesFor"/> returns its
    /// strokes.</summary>
    internal ManualMask? ManualMaskFor(string id) => ManualMasks.FirstOrDefault(mask => mask.Id == id);

    /// <summary>A mask row of this page: the shared mark layer while it holds strokes, or an
    /// included object, photo or artificial mark.</summary>
    internal bool HasMaskRow(string id)
        => id == SharedStrokesId
            ? Strokes.Length != 0
            : HasObject(id);

    /// <summary>White percent, clip, exclude-from-print of one mark layer, art box, or mask box</summary>
    internal MaskLayerOptions OptionsFor(string id) => LayerOptions.GetValueOrDefault(id);
    /// <summary>
    /// A layer without an override prints full white.
    /// </summary>
    internal int WhitePercentFor(string id) => OptionsFor(id).WhitePercent ?? 100;
    /// <summary>True when some mark layer on the page prints less than full white.</summary>
    internal bool HasCustomWhite => LayerOptions.Values.Any(options =>
        options.WhitePercent is { } percent && percent < 100);
    /// <summary>
    /// A layer without options prints.
    /// </summary>
    internal bool IsInPrint(string id) => !OptionsFor(id).ExcludeFromPrint;
    /// <summary>The detected underlay or varnish, withheld when the layer it marks is set aside
    /// for printing.</summary>
    internal MaterialPlan? MaterialInPrint
        => Material is { } plan && IsInPrint(plan.LayerId) ? plan : null;

    /// <summary>Stores one layer's options. Unknown or empty layers cannot appear, and full
    /// white is the empty record — a layer never carries an override that changes nothing.</summary>
    internal PageMask SetLayerOptions(string id, MaskLayerOptions options)
    {
        // Full white is stored as no value, so an override of 100 compares equal to the empty
        // record and is removed rather than stored.
        if (options.WhitePercent == 100)
            options.WhitePercent = null;
        // Unknown rows, invalid options and unchanged options return this same instance.
        if (!HasMaskRow(id) || !options.IsValid || options == OptionsFor(id))
            return this;
        // The dictionary is copied because a with-expression shares it with the previous state,
        // and changing it in place would alter that state too.
        var layers = new Dictionary<string, MaskLayerOptions>(LayerOptions, StringComparer.Ordinal);
        if (options == default)
            layers.Remove(id);
        else
            layers[id] = options;
        return this with { LayerOptions = layers };
    }

    /// <summary>This page as a print copy sees it: every layer marked exclude-from-print leaves
    /// its objects and painted strokes out, so a white mask becomes print-only again. A page with
    /// no such layer is returned unchanged.</summary>
    internal PageMask ForPrint()
    {
        // With nothing set aside, the print copy is this same instance.
        if (!LayerOptions.Values.Any(options => options.ExcludeFromPrint))
            return this;
        // Options of excluded layers are dropped along with their content, so calling ForPrint
        // again returns the copy unchanged. Vector exclusions are kept as they are.
        return this with
        {
            Included = Included.Where(IsInPrint).ToArray(),
            Photos = Photos.Where(photo => IsInPrint(photo.Id)).ToArray(),
            Strokes = IsInPrint(SharedStrokesId) ? Strokes : Array.Empty<MaskStroke>(),
            ManualMasks = ManualMasks.Where(mask => IsInPrint(mask.Id)).ToArray(),
            ObjectStrokes = ObjectStrokes.Where(edit => IsInPrint(edit.Key))
                .ToDictionary(edit => edit.Key, edit => edit.Value, StringComparer.Ordinal),
            Material = MaterialInPrint,
            LayerOptions = LayerOptions.Where(option => !option.Value.ExcludeFromPrint)
                .ToDictionary(option => option.Key, option => option.Value, StringComparer.Ordinal)
        };
    }

    /// <summary>Marks an artificial mask on the page and returns the state containing it.
    /// The shape arrives as successive <see cref="AddStroke"/> calls, so every point is
    /// retained until the whole shape is saved or cancelled.</summary>
    internal PageMask AddManualMask(out string id, bool selectiveUnderbase = false)
    {
        // The 32-digit GUID makes the id unique without checking the existing ids.
        id = $"manual:{Guid.NewGuid():N}";
        int number = 1;
        // The lowest number not taken by an artificial mark or a photo bound to a layer
        var used = ManualMasks.Select(mask => mask.Number)
            .Concat(Photos.Where(photo => photo.LayerId is not null).Select(photo => photo.LayerNumber))
            .ToHashSet();
        while (used.Contains(number))
            number++;
        return this with
        {
            ManualMasks =
            [
                .. ManualMasks,
                new(id, number) { IsSelectiveUnderbase = selectiveUnderbase }
            ]
        };
    }

    /// <summary>The page's underbase binding by role — never by the user-editable name, so a
    /// renamed layer cannot be mistaken for a new automatic underbase.</summary>
    internal string? AutomaticUnderbaseId =>
        ManualMasks.FirstOrDefault(mask =>
            StrokesFor(mask.Id).Any(stroke => stroke.IsAutomaticUnderbase))?.Id;
    /// <summary>The single layer carrying the <see cref="ManualMask.IsSelectiveUnderbase"/> role.</summary>
    internal string? SelectiveUnderbaseId =>
        ManualMasks.FirstOrDefault(mask => mask.IsSelectiveUnderbase)?.Id;

    /// <summary>Puts one underbase layer into print and, when given, sets the other one aside.</summary>
    internal PageMask UseUnderbaseLayer(string id, string? other)
    {
        // SetLayerOptions ignores an id that is no mask row, so an unknown layer changes nothing.
        MaskLayerOptions options = OptionsFor(id);
        options.ExcludeFromPrint = false;
        PageMask used = SetLayerOptions(id, options);
        if (other is not null)
        {
            options = OptionsFor(other);
            options.ExcludeFromPrint = true;
            return used.SetLayerOptions(other, options);
        }
        return used;
    }

    /// <summary>Stores the automatic underbase stroke: on a new layer when no layer carries
    /// that role yet, otherwise in place of the role's stroke on the existing layer.</summary>
    internal PageMask WithAutomaticUnderbase(MaskStroke stroke, out string id)
    {
        // The flag, not the layer name, is what AutomaticUnderbaseId looks for.
        stroke = stroke with { IsAutomaticUnderbase = true };
        if (AutomaticUnderbaseId is not { } existing)
        {
            // A new underbase mark is created with its stroke already in place, so the role can be
            // found at once.
            return AddManualMask(out id)
                .AddStroke(stroke, id)
                .SetLayerOptions(id, new MaskLayerOptions("Автоматическая подложка", false));
        }
        id = existing;
        MaskStroke[] strokes = StrokesFor(id);
        // AutomaticUnderbaseId found this layer by a flagged stroke, so the index is never
        // negative here.
        int index = Array.FindIndex(strokes, edit => edit.IsAutomaticUnderbase);
        // An unchanged shape leaves the page as it is
        CanvasPoint[][] oldShape = strokes[index].Area;
        CanvasPoint[][] newShape = stroke.Area;
        // Only the area is compared, ring by ring. When it matches, the other fields of the new
        // stroke are not stored.
        if (oldShape.Length == newShape.Length &&
            oldShape.Zip(newShape).All(pair => pair.Item1.AsSpan().SequenceEqual(pair.Item2)))
            return this;
        // The array is copied because the previous state still refers to it.
        MaskStroke[] replaced = strokes.ToArray();
        replaced[index] = stroke;
        var edits = new Dictionary<string, MaskStroke[]>(ObjectStrokes, StringComparer.Ordinal)
        {
            [id] = replaced
        };
        return this with { ObjectStrokes = edits };
    }

    /// <summary>Finds the drawn mark on top at a point by checking the shared mark list first,
    /// then the artificial marks newest first. Returns null when no unerased stroke covers the
    /// point.</summary>
    internal string? FindDrawnMaskAt(CanvasPoint point)
    {
        // The shared list is checked first and decides outright: an erasure on top there returns
        // null without looking at the artificial marks beneath.
        if (TopStrokeAt(Strokes, point) is { } drawn)
            return drawn.Erase ? null : SharedStrokesId;
        // Later marks lie above earlier ones.
        for (int index = ManualMasks.Length - 1; index >= 0; index--)
        {
            string id = ManualMasks[index].Id;
            var drawnHere = TopStrokeAt(StrokesFor(id), point);
            if (drawnHere is not null && !drawnHere.Erase)
            {
                return id;
            }
        }
        return null;
    }

    internal PageMask AddStroke(MaskStroke stroke, string? objectId)
    {
        // A stroke with an area is accepted only on a photo or an artificial mark; any other
        // target leaves the page unchanged.
        if (stroke.Area is not null && PhotoFor(objectId!) is null && ManualMaskFor(objectId!) is null)
            return this;
        if (objectId is null or SharedStrokesId)
            return this with { Strokes = [.. Strokes, stroke] };
        // An unknown id is ignored, so ObjectStrokes never gains a key that pruning would drop
        // again.
        if (!HasObject(objectId))
            return this;
        var edits = new Dictionary<string, MaskStroke[]>(ObjectStrokes, StringComparer.Ordinal)
        {
            [objectId] = [.. StrokesFor(objectId), stroke]
        };
        return this with { ObjectStrokes = edits };
    }

    /// <summary>True when the layer already carries the detectable object with this id.
    /// The open's suggestion must never attach one of those a second time.</summary>
    internal bool HasLayerVector(string? layer, string id) =>
        layer is not null && StrokesFor(layer).Any(stroke => stroke.PdfObjectId == id);

    /// <summary>Joins (include) or removes (exclude) object entries in one layer per the
    /// print-room suggestion, known by their detectable object ids. Entries without an
    /// id — views saved before the suggestion existed — are kept untouched. The include
    /// style pours each not-yet-present detectable object from its vectors; the exclude style
    /// removes detected object entries while keeping unrelated entries authored by hand.
    /// Either direction binds only to this page's detectable object vectors.</summary>
    internal PageMask SetLayerVectors(string layer, IReadOnlyList<SpotObject> objects, bool include)
    {
        // Only artificial marks and layer-bound photos take vector strokes.
        if (ManualMaskFor(layer) is null && PhotoFor(layer)?.LayerId is null)
            return this;
        MaskStroke[] original = StrokesFor(layer);
        var objectIds = objects.Select(shape => shape.Id)
            .ToHashSet(StringComparer.Ordinal);
        MaskStroke[] updated;
        if (include)
        {
            // Objects already on the layer are skipped. Duplicate ids in the input give one stroke
            // each.
            objectIds.ExceptWith(original.Select(stroke => stroke.PdfObjectId)
                .OfType<string>());
            if (objectIds.Count == 0)
                return this;
            IEnumerable<MaskStroke> added = objects
                .Where(shape => objectIds.Contains(shape.Id))
                .DistinctBy(shape => shape.Id)
                .Select(shape => MaskStroke.FromArea(shape.CanvasRings()) with
                {
                    PdfObjectId = shape.Id
                });
            var joined = new List<MaskStroke>();
            joined.AddRange(original);
            joined.AddRange(added);
            updated = joined.ToArray();
        }
        else
        {
            // Strokes without an object id were drawn by hand and always stay.
            updated = original.Where(stroke =>
                    stroke.PdfObjectId is not { } id || !objectIds.Contains(id))
                .ToArray();
            if (updated.Length == original.Length)
                return this;
        }
        var edits = new Dictionary<string, MaskStroke[]>(ObjectStrokes, StringComparer.Ordinal);
        // An empty list removes the key, so ObjectStrokes never holds an empty array.
        if (updated.Length == 0)
            edits.Remove(layer);
        else
            edits[layer] = updated;
        return this with { ObjectStrokes = edits };
    }

    /// <summary>
    /// Null and the shared id both mean the shared list. An unknown id gives an empty array, never
    /// null.
    /// </summary>
    internal MaskStroke[] StrokesFor(string? id) => id is null or SharedStrokesId ? Strokes : ObjectStrokes.GetValueOrDefault(id) ?? Array.Empty<MaskStroke>();

    internal PageMask RemoveStroke(string? id, int index)
    {
        var strokes = StrokesFor(id);
        // The unsigned cast rejects negative and too-large indexes in one compare; for example -1
        // becomes 4294967295.
        if ((uint)index >= strokes.Length)
            return this;
        var remaining = strokes.AsSpan(0, index).ToArray()
            .Concat(strokes.AsSpan(index + 1).ToArray()).ToArray();
        // Removing the last shared stroke ends the shared row, so pruning drops its layer options.
        // Object layers keep their row while the object exists.
        if (id is null or SharedStrokesId)
            return (this with { Strokes = remaining }).PruneLayerState();
        var edits = new Dictionary<string, MaskStroke[]>(ObjectStrokes, StringComparer.Ordinal);
        // An empty list removes the key rather than storing an empty array.
        if (remaining.Length == 0)
            edits.Remove(id);
        else
            edits[id] = remaining;
        return this with { ObjectStrokes = edits };
    }

    internal PageMask RemoveObject(string id)
    {
        if (id == SharedStrokesId)
            return Strokes.Length == 0 ? this : (this with { Strokes = Array.Empty<MaskStroke>() }).PruneLayerState();
        if (!HasObject(id))
            return this;
        // Pruning clears the strokes, options and material role of the removed object.
        return (this with
        {
            Included = Included.Where(item => item != id).ToArray(),
            Photos = Photos.Where(photo => photo.Id != id).ToArray(),
            ManualMasks = ManualMasks.Where(mask => mask.Id != id).ToArray()
        }).PruneLayerState();
    }

    internal PageMask PreviewObject(string id, bool beforeEdits = false)
    {
        // Only a white level below full is carried into the preview.
        var layerOptions = WhitePercentFor(id) == 100
            ? Empty.LayerOptions
            : new Dictionary<string, MaskLayerOptions>(StringComparer.Ordinal)
                { [id] = new(null, false) { WhitePercent = WhitePercentFor(id) } };
        if (id == SharedStrokesId)
            return Empty with { Strokes = Strokes, Edge = Edge, LayerOptions = layerOptions };
        // With beforeEdits the object's hand strokes are left out.
        return new PageMask(Included.Where(objectId => objectId == id).ToArray(), Array.Empty<string>(), Array.Empty<MaskStroke>())
        {
            Photos = Photos.Where(photo => photo.Id == id).ToArray(),
            ManualMasks = ManualMasks.Where(mask => mask.Id == id).ToArray(),
            Edge = Edge,
            ObjectStrokes = beforeEdits || !ObjectStrokes.TryGetValue(id, out var strokes)
                ? new Dictionary<string, MaskStroke[]>(StringComparer.Ordinal)
                : new Dictionary<string, MaskStroke[]>(StringComparer.Ordinal) { [id] = strokes },
            LayerOptions = layerOptions
        };
    }

    internal PhotoMask? PhotoFor(string id) => Photos.FirstOrDefault(photo => photo.Id == id);

    /// <summary>The photo's own mark somewhere, added by hand or fixed up from its silhouette</summary>
    internal bool PhotoCovers(PhotoMask photo, CanvasPoint point)
    {
        var strokes = StrokesFor(photo.Id);
        // The newest stroke covering the point decides, and an erasure means uncovered.
        for (int index = strokes.Length - 1; index >= 0; index--)
        {
            if (strokes[index].Contains(point, 0))
                return !strokes[index].Erase;
        }
        // Without a stroke here the traced outline decides
        return MaskStroke.ContainsArea(photo.Rings, point);
    }

    /// <summary>Keeps the image — the accepted corrections lying on it and the removed places —
    /// inside the hand-drawn box. A correction outside it would grow the really printed mark past
    /// the box, so it is dropped; everything else of the mark is left exactly as edited.</summary>
    internal PhotoMask ReframePhoto(PhotoMask photo, PhotoBox frame)
    {
        // Both point filters test coverage against the photo as it was before this
        // with-expression. Points stay only inside the frame and only where they still agree with
        // the edited mark. The traced outline is cleared and its detail flags reset.
        return photo with
        {
            Box = frame,
            UseFrameForCorrections = true,
            Points = photo.Points.Where(point => frame.Contains(point) && PhotoCovers(photo, point)).ToArray(),
            ExcludedPoints = photo.ExcludedPoints.Where(point => frame.Contains(point) && !PhotoCovers(photo, point)).ToArray(),
            Rings = Array.Empty<CanvasPoint[]>(),
            Detailed = false,
            EdgeRefined = false
        };
    }

    internal PageMask WithPhoto(PhotoMask photo)
    {
        int index = Array.FindIndex(Photos, old => old.Id == photo.Id);
        if (index < 0)
        {
            // A new photo lands on top of the stack
            return (photo.LayerId is null ? this
                    : this with { ManualMasks = ManualMasks.Where(mask => mask.Id != photo.LayerId).ToArray() })
                .WithPhotos([.. Photos, photo]);
        }
        // An existing photo is replaced in place and keeps its position in the stack.
        var photos = Photos.ToArray();
        photos[index] = photo;
        return WithPhotos(photos);
    }

    /// <summary>The lowest display number, starting at 1, not yet taken by a photo that is
    /// not bound to a layer.</summary>
    internal int NextPhotoLayerNumber()
    {
        // Only free photos count here; layer-bound photos are numbered with the artificial marks.
        var used = Photos.Where(photo => photo.LayerId is null)
            .Select(photo => photo.LayerNumber).ToHashSet();
        int number = 1;
        while (used.Contains(number))
            number++;
        return number;
    }

    /// <summary>
    /// Every photo change prunes state left by removed photos.
    /// </summary>
    internal PageMask WithPhotos(PhotoMask[] photos) => (this with { Photos = photos }).PruneLayerState();

    /// <summary>
    /// The shared-list state is keyed by its own id and pruned by HasMaskRow. Object state is
    /// pruned by HasObject.
    /// </summary>
    private PageMask PruneLayerState()
    {
        PageMask pruned = this;
        if (!ObjectStrokes.Keys.All(HasObject))
        {
            pruned = pruned with
            {
                ObjectStrokes = ObjectStrokes.Where(edit => HasObject(edit.Key))
                    .ToDictionary(edit => edit.Key, edit => edit.Value, StringComparer.Ordinal)
            };
        }
        // A layer option is only meaningful while its mark exists
        if (!LayerOptions.Keys.All(HasMaskRow))
        {
            pruned = pruned with
            {
                LayerOptions = LayerOptions.Where(option => HasMaskRow(option.Key))
                    .ToDictionary(option => option.Key, option => option.Value, StringComparer.Ordinal)
            };
        }
        // A material role whose layer is gone is dropped with it.
        if (pruned.Material is { } material && !pruned.HasObject(material.LayerId))
        {
            pruned = pruned with { Material = null };
        }
        return pruned;
    }

    /// <summary>
    /// The last matching stroke is the one on top; null when none covers the point.
    /// </summary>
    internal static MaskStroke? TopStrokeAt(MaskStroke[] strokes, CanvasPoint location)
        => Array.FindLast(strokes, stroke => stroke.Contains(location, 0));
}
