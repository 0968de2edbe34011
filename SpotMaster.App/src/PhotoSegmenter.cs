/*
 * Segments a placed photo with SAM 2.1 encoder and decoder ONNX sessions and turns single
 * correction clicks into mask edits. A prediction maps canvas prompts into raster pixels of a
 * crop, encodes the crop into cached features, decodes candidate logit maps, picks the candidate
 * that agrees with the most prompts and traces it back into canvas rings clipped to the photo
 * quad. CorrectClickAsync layers colour-region, structural, directional and restoration strategies
 * over those predictions and keeps the first edit that passes its checks. Sessions load lazily
 * after a hash check; the selected model, GPU flags and a four-entry feature cache are shared
 * state that DisposeSessions resets together.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Clipper2Lib;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using VelvaZa.PdfCore.Documents;

namespace SpotMaster.App;

// Runtime for the pinned SAM 2.1 models. It fails rather than loading a model file that does not pass its hash check.
internal sealed class PhotoSegmenter : IDisposable
{
    /// <summary>
    /// Auto variants try the DirectML provider first and fall back to CPU; Cpu variants load CPU
    /// sessions only. Small variants read the sam21-small folder and are the only ones given a
    /// prior mask hint; the others read sam21-tiny. The first member is the field's default value.
    /// </summary>
    internal enum SelectionModel
    {
        Sam21Auto,
        Sam21Cpu,
        Sam21SmallAuto,
        Sam21SmallCpu
    }

    /// <summary>
    /// Upper bound on included plus excluded points per prediction; box corners are not counted.
    /// The correction paths keep at most 23 earlier prompts so the new click still fits.
    /// </summary>
    internal const int PointLimit = 24;
    /// <summary>
    /// Largest total vertex count accepted for traced rings, checked both when tracing and when a
    /// directional correction returns its rings.
    /// </summary>
    internal const int VertexLimit = 100_000;

    /// <summary>
    /// Side of the square encoder input; every crop is stretched to MaxSide by MaxSide pixels, and
    /// decoder point coordinates are expressed in this space.
    /// </summary>
    private const int MaxSide = 1024;
    /// <summary>
    /// Fixed-point factor for traced contours: one logit cell equals Subpixels integer units while
    /// clipping against the photo quad in BuildRings.
    /// </summary>
    private const int Subpixels = 1000;
    private readonly string _directory;
    private InferenceSession? _encoder;
    private InferenceSession? _decoder;
    /// <summary>
    /// Side of each square logit map the decoder returns and of the optional mask input it accepts.
    /// </summary>
    private const int LogitSide = 256;
    private SelectionModel _model;
    /// <summary>
    /// True only while the loaded sessions run on DirectML; Predict retries a run-time provider
    /// failure on CPU only when this is set.
    /// </summary>
    private bool _usingGpu;
    /// <summary>
    /// Set once DirectML has failed for the current model so later loads go straight to CPU;
    /// SelectModel clears it when the model changes.
    /// </summary>
    private bool _gpuUnavailable;

    /// <summary>
    /// Returns the page mask after one add (erase false) or erase click on a photo, or the
    /// unchanged mask if the click already lies where it should. Strategies run in a fixed order
    /// that depends on whether a user frame applies and whether the click is near the current edge;
    /// each returns null when its check fails, and if all fail an InvalidDataException asks for
    /// another click. Every accepted edit is a single stroke or photo update applied to before.
    /// </summary>
    internal async Task<PageMask> CorrectClickAsync(
        PdfSourceSession source,
        PagePreview page,
        SpotImage image,
        PageMask before,
        PhotoMask photo,
        CanvasPoint point,
        bool erase,
        CancellationToken ct)
    {
        if (!image.Contains(point))
            throw new InvalidDataException("Поставьте точку внутри изображения.");

        // Current coverage of this photo including its strokes, in the path space of 10_000 units
        // per canvas unit used by all Clipper calls here.
        var prior = Coverage(before);
        var desiredCoverage = !erase;
        // Adding on an already covered point or erasing an uncovered one needs no work, so before
        // is returned as is.
        if (MaskGeometry.Covers(prior, point) == desiredCoverage)
            return before;

        // Areas made by the user's own earlier strokes are subtracted from every change that goes
        // through ApplyChange.
        var edits = before.StrokesFor(photo.Id);
        var protectedArea = MaskGeometry.ProtectPhotoEdits(edits, point, erase, ct);

        // Accepted points remain part of the selection only while the combined mask agrees.
        var prompts = photo.Points.Select(p => (point: p, excluded: false))
            .Concat(photo.ExcludedPoints.Select(p => (point: p, excluded: true)))
            .Concat(edits.Where(e => e.PhotoAnchor is { } p && (e.Erase == erase || !e.Contains(point)))
                .Select(edit => (point: edit.PhotoAnchor!.Value, excluded: edit.Erase)))
            .Where(p => image.Contains(p.point)
                && MaskGeometry.Covers(prior, p.point) != p.excluded
                // Include the user's new click exactly once, even when it reinforces an old point.
                && (Math.Abs(p.point.X - point.X) >= .5 || Math.Abs(p.point.Y - point.Y) >= .5))
            .Distinct()
            .ToArray();

        // A user frame restricts the work only when the photo opts in and the click falls inside
        // it; otherwise scope stays null and the directional strategy is not tried.
        var scope = photo.UseFrameForCorrections && photo.Box is { } userBox && userBox.Contains(point)
            ? userBox
            : null;
        // Square around the click sized from the current coverage; ApplyChange rejects any change
        // whose bounds leave it unless a tighter limit is passed.
        var frame = ClickFrame(image, photo, prior, point, erase);
        var nearEdge = false;
        if (scope is not null)
        {
            // A click is a local user request, not permission to pull the whole drawing back
            // into the old frame. Limit only the work/undo area.
            frame = frame.Intersect(scope);
            // Grows the coverage for an add or shrinks it for an erase by a fixed offset; the
            // click counts as near the edge when it lies in the band between the old and the
            // offset outline, that is just outside the selection when adding or just inside it
            // when erasing.
            nearEdge = MaskGeometry.Covers(Clipper.InflatePaths(prior, (erase ? -1 : 1) * 2.834645669291339 * 10_000,
                JoinType.Round, EndType.Polygon, 2), point) != erase;
            if (nearEdge)
            {
                // Near the edge the working frame shrinks to a square of up to 44 units around the
                // click, clipped to the scoped frame.
                frame = DetailFrame(frame, point);
            }
            else
            {
                // Away from the edge a framed click first asks the model for a new outline inside
                // the user frame.
                var local = ApplyDirectional(scope);
                if (local is not null) return local;
            }
        }
        // Adds away from the edge try the structural model prediction before the page is rendered,
        // since that path needs no edge raster.
        if (!nearEdge && !erase)
        {
            var toggled = ApplyStructural();
            if (toggled is not null) return toggled;
        }

        // Rendered once and shared by the colour-region and restoration strategies below; disposed
        // when the method returns.
        using var original = await page.RenderForEdgeAsync(source, ct).ConfigureAwait(false);

        // Set by ApplyPrompts to the wider colour region even when that strategy declines it, and
        // later used to shape the detail frame for RepairOriginal.
        CanvasPoint[][]? colorHint = null;
        // The colour-region strategy runs for every click that gets this far, near the edge or
        // not.
        var result = ApplyPrompts(original);
        if (result is not null) return result;

        // Try the stable structural add/remove before a heavyweight local model. Detail-edge
        // corrections keep their established order: restoration, then structural fallback.
        if (!nearEdge && erase)
        {
            var toggled = ApplyStructural();
            if (toggled is not null) return toggled;
        }

        // Restoration runs in a detail frame shaped by the colour hint and clipped to the click
        // frame.
        result = RepairOriginal(original, DetailFrame(frame, point, colorHint));
        if (result is not null) return result;
        // A framed erase near the edge tries the directional model only after restoration has
        // failed.
        if (nearEdge && erase && scope is not null)
        {
            var local = ApplyDirectional(scope);
            if (local is not null) return local;
        }
        // Near-edge clicks fall back to the structural prediction last, for both adds and erases.
        if (nearEdge)
        {
            var toggled = ApplyStructural();
            if (toggled is not null) return toggled;
        }

        throw new InvalidDataException(
            "По этой точке устойчивый контур не найден. Щёлкните ближе к центру участка или ограничьте правку рамкой.");

        // Rebuilds the photo's effective rings from a mask state with its edge setting cleared,
        // returning empty paths when nothing is built; used for the prior, for candidate checks
        // and for final verification.
        Paths64 Coverage(PageMask state) =>
            MaskGeometry.Build(page.Data, state.PreviewObject(photo.Id, false) with { Edge = default }, false, ct)
                .FirstOrDefault().Rings ?? new Paths64();

        // Re-predicts the photo inside the user frame from prompts lying in it plus the click,
        // then lets MaskGeometry.ApplyFramedDirection fold the prediction into the photo's rings
        // for this direction. The candidate is accepted only if the click ends with the desired
        // coverage and no earlier prompt is contradicted.
        PageMask? ApplyDirectional(PhotoBox scope)
        {
            // At most 23 in-frame prompts, the latest ones, so that the click added below keeps
            // the total within PointLimit.
            var local = prompts.Where(p => scope.Contains(p.point)).TakeLast(23).ToArray();
            var foreground = local.Where(p => !p.excluded).Select(p => p.point).ToArray();
            var background = local.Where(p => p.excluded).Select(p => p.point).ToArray();
            // The click joins the side that matches its direction.
            if (erase) background = [.. background, point]; else foreground = [.. foreground, point];
            var copy = photo with { Points = foreground, ExcludedPoints = background,
                Detailed = false, EdgeRefined = false };
            var center = new CanvasPoint((scope.TopLeft.X + scope.BottomRight.X) / 2,
                (scope.TopLeft.Y + scope.BottomRight.Y) / 2);
            // An erase with no positive prompt gives the model nothing to select, so the frame
            // centre becomes the positive point when it is inside the image, currently covered,
            // not already an excluded point and there is room under PointLimit.
            if (foreground.Length == 0 && background.Length < PointLimit && image.Contains(center)
                && MaskGeometry.Covers(prior, center) && background.All(p => !(Math.Abs(p.X - center.X) < .5
                    && Math.Abs(p.Y - center.Y) < .5)))
                copy = copy with { Points = [center] };

            try
            {
                // PredictFramedSubject throws when a point disagrees with the framed result; the
                // catch below turns that into a decline.
                var predicted = PredictFramedSubject(page, image, copy, ct);
                var rings = MaskGeometry.ApplyFramedDirection(photo, predicted, scope, point, erase);
                // An empty result or one over VertexLimit is declined rather than stored.
                if (rings.Length == 0 || rings.Sum(ring => ring.Length) > PhotoSegmenter.VertexLimit)
                    return null;
                // Points are reset to the real foreground so a synthetic centre point is not kept
                // as an accepted prompt.
                var candidate = before.WithPhoto(copy with { Rings = rings, Points = foreground });
                var goal = Coverage(candidate);
                // Every earlier prompt must still agree with the resulting coverage.
                return MaskGeometry.Covers(goal, point) != desiredCoverage
                    || prompts.Any(p => MaskGeometry.Covers(goal, p.point) == p.excluded) ? null : candidate;
            }
            catch (InvalidDataException) { return null; }
        }

        // Predicts the object under the click from the recent prompts and the photo box when
        // usable, then either removes the prediction from the coverage (erase) or adds the
        // predicted piece under the click (add).
        PageMask? ApplyStructural()
        {
            // The latest 23 prompts plus the click stay within PointLimit.
            var local = prompts.TakeLast(23).ToArray();
            var foreground = local.Where(p => !p.excluded).Select(p => p.point).ToArray();
            var background = local.Where(p => p.excluded).Select(p => p.point).ToArray();
            if (erase)
                background = [.. background, point];
            else
                foreground = [.. foreground, point];
            // Without a user box, let the model suggest its normal object around this point.
            var originalFrame = photo.Box;
            // The photo box is passed only if it contains the click and every kept prompt;
            // otherwise the model picks the object from points alone.
            var box = originalFrame is not null && originalFrame.Contains(point)
                && local.All(p => originalFrame.Contains(p.point))
                ? originalFrame
                : null;
            // Without any positive point or box PredictCore would reject the prompts, so the
            // strategy is skipped.
            if (foreground.Length == 0 && box is null) return null;
            // A plain prediction is tried first; only the small model, which accepts a mask input,
            // retries with the current coverage as a hint.
            var result = TryStructural(null);
            if (result is null && IsSmall(_model) && prior.Count > 0)
                result = TryStructural(prior);
            return result;

            PageMask? TryStructural(Paths64? maskInput)
            {
                try
                {
                    // Goes through the public Predict, so no whole-object expansion takes place.
                    var predicted = MaskGeometry.Coverage(
                        Predict(page, image, foreground, box, ct, background, prior: maskInput).Rings);
                    // For an erase the whole predicted area is subtracted from the coverage;
                    // ApplyChange then keeps only the piece containing the click.
                    if (erase)
                        return ApplyChange(Clipper.Difference(prior, predicted, FillRule.NonZero));
                    // For an add only the predicted component under the click is considered.
                    var component = MaskGeometry.ComponentCovering(predicted, point);
                    // A component that shares nothing with an existing selection is declined; with
                    // an empty prior any component is allowed.
                    if (prior.Count > 0 && Clipper.Intersect(prior, component, FillRule.NonZero).Count == 0)
                        return null;
                    // Only the area the component adds beyond the current coverage is kept.
                    return ApplyChange(Clipper.Difference(component, prior, FillRule.NonZero));
                }
                catch (InvalidDataException) { return null; }
            }
        }

        // Selects the contiguous colour region under the click within the working frame and
        // applies it directly when it is stable: the regions found at two tolerances must agree to
        // at least 0.9.
        PageMask? ApplyPrompts(System.Drawing.Bitmap original)
        {
            try
            {
                var picker = new ColorRegionPicker(page.Data, original, ct);
                var pixel = picker.PixelAt(point);
                // Tolerance 28 gives the wider region and 16 below the tighter one; Pick returning
                // null ends the strategy.
                colorHint = picker.Pick(pixel, 28, frame, ct)?.Outline.Area;
                // With a local frame, a tolerance sensitivity test separates automatic shading
                // and other non-essential internal features from an intentionally detailed detail.
                var essential = picker.Pick(pixel, 16, frame, ct)?.Outline.Area;
                if (colorHint is null || essential is null || !MaskGeometry.ContoursAgree(essential, colorHint, .9))
                    return null;

                var hint = colorHint;
                // The photo quad as coverage, so the region cannot extend past the placed image.
                var cover = MaskGeometry.Coverage(new[] {
                    image.Quad.Select(p => new CanvasPoint(p[0], p[1])).ToArray() });
                var regionCoverage = Clipper.Intersect(MaskGeometry.Coverage(hint), cover, FillRule.NonZero);
                // Erase removes the part of the region currently covered; add gains the part not
                // yet covered.
                var delta = erase
                    ? Clipper.Intersect(prior, regionCoverage, FillRule.NonZero)
                    : Clipper.Difference(regionCoverage, prior, FillRule.NonZero);
                // Never restore the outer rectangle merely because a user frame touches its
                // artificial edge. Continue a real white region through that frame only where the
                // file itself continues; this preserves an adjacent photo's background.
                var bounds = image.Bounds;
                // Size of one rendered pixel in canvas units, used to pull frame edges inward by
                // one pixel.
                var widthPt = page.Data.WidthPt / original.Width;
                var heightPt = page.Data.HeightPt / original.Height;
                // Each frame edge lying strictly inside the image bounds moves inward by one
                // pixel, while edges on the image border stay. Because ApplyChange rejects changes
                // whose bounds exceed the limit, a region reaching an interior frame edge is
                // declined. Example: frame left 100, image left 90 and pixel width 0.5 give a
                // limit left of 100.5.
                var fieldLimit = new PhotoBox(
                    new CanvasPoint(
                        frame.TopLeft.X + (frame.TopLeft.X > bounds[0] ? widthPt : 0),
                        frame.TopLeft.Y + (frame.TopLeft.Y > bounds[1] ? heightPt : 0)),
                    new CanvasPoint(
                        frame.BottomRight.X - (frame.BottomRight.X < bounds[2] ? widthPt : 0),
                        frame.BottomRight.Y - (frame.BottomRight.Y < bounds[3] ? heightPt : 0)));
                return ApplyChange(delta, fieldLimit);
            }
            catch (InvalidDataException) { return null; }
        }

        // Runs RepairPatch with the click as its single point, requiring the stable colour-region
        // step, then keeps only the difference it made to this photo's coverage.
        PageMask? RepairOriginal(System.Drawing.Bitmap original, PhotoBox detail)
        {
            try
            {
                // Erase passes the click as the only background point, add as the only foreground
                // point.
                var repaired = RepairPatch(page, original, image, before, photo.Id, detail,
                    erase ? Array.Empty<CanvasPoint>() : new[] { point },
                    erase ? new[] { point } : Array.Empty<CanvasPoint>(), prior, ct, true);
                var coverage = Coverage(repaired);
                // Photo rings may overlap. Undo and verify only the click-anchored change that the
                // restoration model actually made; unrelated photos remain untouched by design.
                var delta = erase
                    ? Clipper.Difference(prior, coverage, FillRule.NonZero)
                    : Clipper.Difference(coverage, prior, FillRule.NonZero);
                // The change must stay inside the detail frame, not just the click frame.
                return ApplyChange(delta, detail);
            }
            catch (InvalidDataException) { return null; }
        }

        // Turns a raw coverage difference into one stroke: removes protected user edits, keeps the
        // component containing the click, checks prompts and bounds, and verifies the result.
        // Returns null at the first failed check.
        PageMask? ApplyChange(Paths64 delta, PhotoBox? limit = null)
        {
            var change = MaskGeometry.ComponentCovering(
                Clipper.Difference(delta, protectedArea, FillRule.NonZero), point);
            // Declines an empty change or one covering a prompt of the opposite kind: an excluded
            // point when adding, an included point when erasing.
            if (change.Count == 0 || prompts.Any(p => p.excluded != erase && MaskGeometry.Covers(change, p.point)))
                return null;
            var bounds = Clipper.GetBounds(change);
            var area = limit ?? frame;
            // Bounds are in path units, 10_000 per canvas unit, with one unit of tolerance on each
            // side.
            if (bounds.left < area.TopLeft.X * 10_000 - 1 || bounds.top < area.TopLeft.Y * 10_000 - 1
                || bounds.right > area.BottomRight.X * 10_000 + 1 || bounds.bottom > area.BottomRight.Y * 10_000 + 1)
                return null;
            // The click becomes the stroke's anchor, which later corrections read back as a
            // prompt.
            var stroke = MaskGeometry.CreateAreaEdit(change, erase) with { PhotoAnchor = point };
            var next = before.AddStroke(stroke, photo.Id);
            // The final mask must give the click the requested coverage, otherwise the stroke is
            // dropped.
            return MaskGeometry.Covers(Coverage(next), point) != desiredCoverage ? null : next;
        }
    }

    /// <summary>
    /// Builds a small work frame around a click, clipped to limit. Without a hint it is a square of
    /// half-size 22; with the colour hint it narrows across and stretches along an elongated
    /// region, or scales a square to a compact one.
    /// </summary>
    private static PhotoBox DetailFrame(PhotoBox limit, CanvasPoint point, CanvasPoint[][]? hint = null)
    {
        var left = point.X - 22;
        var right = point.X + 22;
        var top = point.Y - 22;
        var bottom = point.Y + 22;
        if (hint is not null)
        {
            var bounds = Clipper.GetBounds(MaskGeometry.Coverage(hint));
            // A region more than 1.65 times taller than wide gets a 24-unit-wide strip reaching
            // its top and bottom plus 6, at least 22 and at most 72 from the click. Example: click
            // y 100, region top 60 and bottom 150 give top max(28, min(78, 54)) = 54 and bottom
            // min(172, max(122, 156)) = 156.
            if (bounds.Height > 1.65 * bounds.Width)
            {
                left = point.X - 12;
                right = point.X + 12;
                top = Math.Max(point.Y - 72, Math.Min(top, bounds.top / 10_000d - 6));
                bottom = Math.Min(point.Y + 72, Math.Max(bottom, bounds.bottom / 10_000d + 6));
            }
            else if (bounds.Width > 1.65 * bounds.Height)
            {
                top = point.Y - 12;
                bottom = point.Y + 12;
                left = Math.Max(point.X - 72, Math.Min(left, bounds.left / 10_000d - 6));
                right = Math.Min(point.X + 72, Math.Max(right, bounds.right / 10_000d + 6));
            }
            else
            {
                // A compact region gives a square whose half-size is 1.35 times its larger side,
                // clamped to 22..44; a 20-unit region gives 27.
                var half = Math.Clamp(1.35 * Math.Max(bounds.Width, bounds.Height) / 10_000d, 22, 44);
                left = point.X - half;
                right = point.X + half;
                top = point.Y - half;
                bottom = point.Y + half;
            }
        }
        // Clipping to limit can leave a frame smaller than the computed one near its edges.
        return new PhotoBox(
            new CanvasPoint(Math.Max(limit.TopLeft.X, left), Math.Max(limit.TopLeft.Y, top)),
            new CanvasPoint(Math.Min(limit.BottomRight.X, right), Math.Min(limit.BottomRight.Y, bottom)));
    }

    /// <summary>
    /// Square work frame around a click, clipped to the image bounds. Its half-size is 65% of the
    /// larger side of the current coverage for adds and 35% for erases, at least 12; with no
    /// coverage the photo's own rings give the extent. Example: coverage 100 units wide gives 65
    /// when adding and 35 when erasing.
    /// </summary>
    private static PhotoBox ClickFrame(SpotImage image, PhotoMask photo, Paths64 prior, CanvasPoint point, bool erase)
    {
        var bounds = image.Bounds;
        var extent = Clipper.GetBounds(prior.Count == 0 ? MaskGeometry.Coverage(photo.Rings) : prior);
        var size = Math.Max(extent.Width, extent.Height) / 10_000d;
        // The extent is in path units, so it is divided back to canvas units above.
        var half = Math.Max(12, (erase ? .35 : .65) * size);
        return new PhotoBox(
            new CanvasPoint(Math.Max(bounds[0], point.X - half), Math.Max(bounds[1], point.Y - half)),
            new CanvasPoint(Math.Min(bounds[2], point.X + half), Math.Min(bounds[3], point.Y + half)));
    }

    /// <summary>
    /// Most-recently-used-first list of at most four encoder outputs; Prepare moves hits to the
    /// front and drops the last entry on overflow, and DisposeSessions empties it because the
    /// features belong to the loaded model.
    /// </summary>
    private readonly LinkedList<Embedding> _cache = new();

    /// <summary>
    /// Defaults to a models folder beside the executable. When the default model's files are
    /// missing but the small auto model is present, that model is selected instead.
    /// </summary>
    internal PhotoSegmenter(string? directory = null)
    {
        _directory = directory ?? Path.Combine(AppContext.BaseDirectory, "models");
        if (!IsInstalled && IsAvailable(SelectionModel.Sam21SmallAuto))
            _model = SelectionModel.Sam21SmallAuto;
    }

    /// <summary>
    /// Public prediction entry point; it never asks for the whole-object expansion that
    /// PredictSubject uses.
    /// </summary>
    internal PhotoMask Predict(PagePreview page, SpotImage image, CanvasPoint[] points, PhotoBox? box,
        CancellationToken ct, CanvasPoint[]? excludedPoints = null, PhotoBox? detailArea = null,
        System.Drawing.Bitmap? sourceRaster = null, Paths64? prior = null) =>
        Predict(page, image, points, box, ct, excludedPoints, detailArea, sourceRaster, prior, false);

    /// <summary>
    /// Single-click prediction that may grow to the whole object and must then still contain the
    /// click, otherwise it throws.
    /// </summary>
    internal PhotoMask PredictSubject(PagePreview page, SpotImage image, CanvasPoint point, CancellationToken ct)
    {
        var predicted = Predict(page, image, new[] { point }, null, ct, null, null, null, null, true);
        if (!MaskStroke.ContainsArea(predicted.Rings, point))
            throw new InvalidDataException(
                "Под указателем нет контура предмета. Щёлкните чуть глубже внутри или обведите предмет рамкой.");
        return predicted;
    }

    /// <summary>
    /// Predicts inside the draft's required box, clips the rings to the box and checks that every
    /// accepted point is inside and every excluded point outside. Detailed drafts are predicted on
    /// a crop around their detail area. Layer and correction-frame settings are carried over from
    /// the draft.
    /// </summary>
    internal PhotoMask PredictFramedSubject(PagePreview page, SpotImage image, PhotoMask draft, CancellationToken ct)
    {
        var box = draft.Box ?? throw new InvalidDataException("Сначала обведите предмет рамкой.");
        var predicted = Predict(page, image, draft.Points, box, ct, draft.ExcludedPoints,
            draft.Detailed ? draft.DetailArea() : null);
        // Clipping to the box happens before the point checks, so a point covered only outside the
        // box fails.
        var rings = MaskGeometry.LimitToPhotoBox(predicted.Rings, box);
        if (draft.Points.Any(point => !MaskStroke.ContainsArea(rings, point))
            || draft.ExcludedPoints.Any(point => MaskStroke.ContainsArea(rings, point)))
            throw new InvalidDataException(
                "Контур в рамке не учитывает принятые точки. Расширьте рамку вокруг предмета.");
        return predicted with
        {
            Rings = rings,
            LayerNumber = draft.LayerNumber,
            LayerId = draft.LayerId,
            UseFrameForCorrections = draft.UseFrameForCorrections
        };
    }

    /// <summary>
    /// Wraps PredictCore with a single CPU retry when the DirectML provider fails during a run.
    /// </summary>
    private PhotoMask Predict(PagePreview page, SpotImage image, CanvasPoint[] points, PhotoBox? box,
        CancellationToken ct, CanvasPoint[]? excludedPoints, PhotoBox? detailArea,
        System.Drawing.Bitmap? sourceRaster, Paths64? prior, bool preferWhole)
    {
        try
        {
            return PredictWithDetail();
        }
        catch (Exception ex) when (_usingGpu && IsProviderFailure(ex))
        {
            // The GPU provider failed at run time; retry once on the CPU.
            ct.ThrowIfCancellationRequested();
            // Dropping the sessions and marking the GPU unavailable makes EnsureLoaded reload them
            // on CPU; a second failure propagates.
            DisposeSessions();
            _gpuUnavailable = true;
            return PredictWithDetail();
        }

        PhotoMask PredictWithDetail()
        {
            var result = PredictCore(page, image, points, box, ct, excludedPoints, detailArea, sourceRaster,
                prior, preferWhole);
            // Detail-area predictions skip the small-subject refinement; FindSmallSubject itself
            // predicts with a detail area, so this also keeps the refinement from calling itself.
            return detailArea is not null ? result : ImproveSmallSelection(page, image, result, ct);
        }
    }

    /// <summary>
    /// Validates prompts, converts them into the embedding's pixel space, decodes candidate masks
    /// and returns the traced rings of the best one as a PhotoMask. Throws InvalidDataException
    /// when prompts are out of range, nothing is found, or excluded points cannot all be honoured.
    /// </summary>
    private PhotoMask PredictCore(PagePreview page, SpotImage image, CanvasPoint[] points, PhotoBox? box,
        CancellationToken ct, CanvasPoint[]? excludedPoints, PhotoBox? detailArea,
        System.Drawing.Bitmap? sourceRaster, Paths64? prior, bool preferWhole)
    {
        var excluded = excludedPoints ?? Array.Empty<CanvasPoint>();
        var promptCount = points.Length + excluded.Length;
        // Prompt slots: included, excluded, then two box corners when a box is given.
        var count = promptCount + (box is null ? 0 : 2);
        // Rejects images that do not support segmentation, more than PointLimit points, a request
        // with neither a positive point nor a box, and any point outside the image.
        if (!image.SupportsSegmentation || promptCount > PointLimit
            || points.Length == 0 && box is null
            || points.Concat(excluded).Any(point => !image.Contains(point)))
            throw new InvalidDataException("Проверьте размещение фото и точки выделения.");

        EnsureLoaded(ct);
        // Canvas-to-raster scale, from the source raster when given, otherwise from the rendered
        // page size.
        var scaleX = (sourceRaster?.Width ?? page.Width) / page.Data.WidthPt;
        var scaleY = (sourceRaster?.Height ?? page.Height) / page.Data.HeightPt;

        // The first attempt pads a detail-area crop by 20% of its larger side; without a detail
        // area the margin has no effect because Prepare crops the whole image.
        var best = Segment(.2);
        // With excluded points in a detail area, tighter and then wider crops are tried until
        // every prompt agrees.
        if (detailArea is not null && excluded.Length != 0)
        {
            foreach (var margin in new[] { .12, .32 })
            {
                // Stops once all prompts agree and rings exist.
                if (best.Matched == promptCount && best.Rings.Length != 0)
                    break;
                var candidate = Segment(margin);
                // Empty candidates never replace the best; otherwise more matched prompts are
                // needed.
                if (candidate.Rings.Length != 0 && (best.Rings.Length == 0 || candidate.Matched > best.Matched))
                    best = candidate;
            }
        }

        var rings = best.Rings;
        if (rings.Length == 0)
            throw new InvalidDataException("Модель не нашла предмет. Укажите другую точку.");
        // When there are excluded points every prompt must agree with the mask; with only included
        // points a partial match is accepted.
        if (excluded.Length != 0 && best.Matched < promptCount)
            throw new InvalidDataException(
                "Модель не смогла совместить все точки. Поставьте новую точку дальше от границы предмета.");
        return new PhotoMask(image.Id, points, box, rings)
        {
            ExcludedPoints = excluded,
            Detailed = detailArea is not null
        };

        (CanvasPoint[][] Rings, int Matched) Segment(double margin)
        {
            // Encoder output for this crop, reused from the cache when the same crop was encoded
            // recently.
            var embedding = Prepare(page, image, detailArea, margin, ct, sourceRaster);
            var crop = embedding.Crop;
            // One batch of count points as x,y pairs; DecodeSam21 reorders them for the decoder.
            var positions = new DenseTensor<float>(new[] { 1, 1, count, 2 });
            var labels = new DenseTensor<float>(new[] { 1, 1, count });
            var index = 0;
            foreach (var included in points)
                SetPoint(index++, included, 1);
            foreach (var outside in excluded)
                SetPoint(index++, outside, 0);
            if (box is not null)
            {
                // Labels 2 and 3 mark the box's top-left and bottom-right corners; 1 and 0 mark
                // included and excluded points.
                SetPoint(index++, box.TopLeft, 2);
                SetPoint(index, box.BottomRight, 3);
            }

            // Only the small model gets the prior coverage as a mask hint.
            var maskInput = IsSmall(_model) && prior is { Count: > 0 }
                ? CreateMaskInput(prior, crop, scaleX, scaleY)
                : null;
            var (logits, scores, width, height) = DecodeSam21(embedding, positions, labels, ct, maskInput);
            // The winning candidate and the number of prompts it satisfies.
            var (winner, matched) = BestCandidate(scores, logits, width, height, positions,
                points.Length, excluded.Length);
            var rings = Trace(winner);
            // For a single-click subject whose click matched, a larger candidate containing the
            // click may replace the part; a found one is confirmed with a framed prediction before
            // use.
            if (preferWhole && matched == 1)
            {
                var (whole, found) = FindWholeCandidate(rings, scores, winner, points[0], image, Trace, ct);
                rings = found ? ConfirmWholeCandidate(page, image, points[0], whole, ct) : whole;
            }
            return (rings, matched);

            // Traces one candidate's slice of the resampled logits; candidate maps are stored back
            // to back, each width times height.
            CanvasPoint[][] Trace(int candidate) =>
                BuildRings(logits.AsSpan(candidate * width * height, width * height), width, height, crop,
                    scaleX, scaleY, image.Quad, ct);

            void SetPoint(int i, CanvasPoint target, float label)
            {
                // Canvas to raster to crop-relative to embedding pixels. Example: x 100 at scale 2
                // gives pixel 200; crop left 150 leaves 50; a 2048-wide crop encoded 1024 wide
                // gives 25.
                positions[0, 0, i, 0] = (float)((target.X * scaleX - crop.X) * embedding.Width / crop.Width);
                positions[0, 0, i, 1] = (float)((target.Y * scaleY - crop.Y) * embedding.Height / crop.Height);
                labels[0, 0, i] = label;
            }
        }
    }

    // Looks for a larger candidate mask that still contains the clicked part, so a single click
    // on a detail may select the whole object.
    private static (CanvasPoint[][] Rings, bool Whole) FindWholeCandidate(CanvasPoint[][] part, float[] scores,
        int winner, CanvasPoint point, SpotImage image, Func<int, CanvasPoint[][]> trace, CancellationToken ct)
    {
        // Only the connected piece of the winning mask under the click is compared with other
        // candidates.
        var component = MaskGeometry.ComponentCovering(part, point);
        var area = Clipper.Area(component);
        if (area <= 0)
            return (part, false);

        var bounds = image.Bounds;
        var imageWidth = (bounds[2] - bounds[0]) * 10_000;
        var imageHeight = (bounds[3] - bounds[1]) * 10_000;
        var partBounds = Clipper.GetBounds(component);
        Paths64? best = null;
        // A replacement must be at least 1.65 times the part and below both 16 times the part and
        // half the photo area; the limit then drops to each accepted candidate's area, so the
        // smallest qualifying candidate wins. Example: part area 100 admits 165 up to below 1600.
        var limit = Math.Min(16 * area, .5 * imageWidth * imageHeight);
        for (var i = 0; i < scores.Length; i++)
        {
            ct.ThrowIfCancellationRequested();
            // Skips the winner itself, non-finite scores and scores under 0.1.
            if (i == winner || !float.IsFinite(scores[i]) || scores[i] < .1f)
                continue;
            try
            {
                var candidate = MaskGeometry.ComponentCovering(trace(i), point);
                var candidateArea = Clipper.Area(candidate);
                if (candidateArea < 1.65 * area || candidateArea >= limit)
                    continue;
                var candidateBounds = Clipper.GetBounds(candidate);
                // Rejects candidates wider or taller than the larger of 72% of the photo and 115%
                // of the part, and those keeping less than 88% of the part's area.
                if (candidateBounds.Width > Math.Max(.72 * imageWidth, 1.15 * partBounds.Width)
                    || candidateBounds.Height > Math.Max(.72 * imageHeight, 1.15 * partBounds.Height)
                    || Clipper.Area(Clipper.Intersect(component, candidate, FillRule.NonZero)) < .88 * area)
                    continue;
                // Later candidates must be smaller than this one to replace it.
                best = candidate;
                limit = candidateArea;
            }
            catch (InvalidDataException)
            {
                // A candidate that cannot be traced is skipped.
            }
        }
        // With no qualifying candidate the part is returned unchanged and flagged as not whole.
        return best is null ? (part, false) : (MaskGeometry.CanvasRings(best), true);
    }

    /// <summary>
    /// Re-predicts from a box-only prompt around the proposed whole object, padded and clipped to
    /// the image, and uses the framed result's piece under the click when it agrees with the
    /// proposal to at least 0.7.
    /// </summary>
    private CanvasPoint[][] ConfirmWholeCandidate(PagePreview page, SpotImage image, CanvasPoint point,
        CanvasPoint[][] subject, CancellationToken ct)
    {
        var bounds = Clipper.GetBounds(MaskGeometry.Coverage(subject));
        // Padding is 4% of the larger side; a subject 100 units wide gets 4.
        var pad = .04 * Math.Max(bounds.Width, bounds.Height) / 10_000d;
        var limits = image.Bounds;
        var frame = new PhotoBox(
            new CanvasPoint(Math.Max(limits[0], bounds.left / 10_000d - pad), Math.Max(limits[1], bounds.top / 10_000d - pad)),
            new CanvasPoint(Math.Min(limits[2], bounds.right / 10_000d + pad), Math.Min(limits[3], bounds.bottom / 10_000d + pad)));
        try
        {
            // Calls PredictCore directly, so no further whole-object search or small-subject
            // refinement happens here.
            var framed = PredictCore(page, image, Array.Empty<CanvasPoint>(), frame, ct, null, null, null, null, false);
            var whole = MaskGeometry.CanvasRings(MaskGeometry.ComponentCovering(
                MaskGeometry.LimitToPhotoBox(framed.Rings, frame), point));
            // A framed result that disagrees, or a framed prediction that throws, leaves the
            // subject as proposed.
            if (MaskGeometry.ContoursAgree(subject, whole, .7))
                return whole;
        }
        catch (InvalidDataException)
        {
            // Keep the unconfirmed subject.
        }
        return subject;
    }

    /// <summary>
    /// Loads both sessions for the selected model on first use. Each file's SHA-256 must match the
    /// digest for that model size before any session is created.
    /// </summary>
    private void EnsureLoaded(CancellationToken ct)
    {
        // LoadSessions assigns the encoder last, so a non-null encoder means both sessions are
        // ready.
        if (_encoder is not null)
            return;
        if (!IsInstalled)
            throw new InvalidDataException("Файлы выбранной модели отсутствуют в папке models.");

        var folder = ModelFolder(_model);
        var encoder = VerifiedModel(Path.Combine(folder, "encoder.onnx"), IsSmall(_model)
            ? "275013f35a03fcf9d9f32f0490bfb7acd8b8fb86f145ba173123eb3886c8d4b2"
            : "4fda6e68561e27808cedffa8689749a622bba5f11ba66f4ca4e3a8a9f6360db5");
        var decoder = VerifiedModel(Path.Combine(folder, "decoder.onnx"), IsSmall(_model)
            ? "d158eb26a43d39eed23ef677d6826d17eb9eda951921f9a252fa5d36d871b57d"
            : "0ae944e08e55814c19afa4d143ef07b1a3dbad2decd77c15ec3ab220b9f57247");
        ct.ThrowIfCancellationRequested();
        OrtEnv.Instance().DisableTelemetryEvents();
        LoadModelSessions(encoder, decoder, ct);
    }

    /// <summary>
    /// Hashes the whole file and compares the hex digest case-insensitively; a mismatch throws
    /// before the path is returned.
    /// </summary>
    private string VerifiedModel(string name, string expected)
    {
        var path = Path.Combine(_directory, name);
        using var stream = File.OpenRead(path);
        if (!Convert.ToHexString(SHA256.HashData(stream)).Equals(expected, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Файл модели " + name + " не прошёл проверку SHA-256.");
        return path;
    }

    /// <summary>
    /// Returns encoder features for the photo, or for a padded region around detailArea, cropped
    /// from the page or source raster. Results are cached by page hash, page index, image id, crop
    /// rectangle and whether a source raster was used.
    /// </summary>
    private Embedding Prepare(PagePreview page, SpotImage image, PhotoBox? detailArea, double margin,
        CancellationToken ct, System.Drawing.Bitmap? sourceRaster)
    {
        var width = sourceRaster?.Width ?? page.Width;
        var height = sourceRaster?.Height ?? page.Height;
        var scaleX = width / page.Data.WidthPt;
        var scaleY = height / page.Data.HeightPt;
        var bounds = image.Bounds;
        var left = bounds[0];
        var top = bounds[1];
        var right = bounds[2];
        var bottom = bounds[3];
        if (detailArea is not null)
        {
            // Padding is the larger of 12 canvas units and margin times the detail area's larger
            // side; a 40 by 20 area at margin 0.2 gets 12.
            var pad = Math.Max(12, margin * Math.Max(detailArea.BottomRight.X - detailArea.TopLeft.X,
                detailArea.BottomRight.Y - detailArea.TopLeft.Y));
            left = Math.Max(left, detailArea.TopLeft.X - pad);
            top = Math.Max(top, detailArea.TopLeft.Y - pad);
            right = Math.Min(right, detailArea.BottomRight.X + pad);
            bottom = Math.Min(bottom, detailArea.BottomRight.Y + pad);
        }

        // Canvas bounds become whole raster pixels, widened outward by floor and ceiling and
        // clamped to the raster.
        var crop = System.Drawing.Rectangle.FromLTRB(
            (int)Math.Clamp(Math.Floor(left * scaleX), 0d, width),
            (int)Math.Clamp(Math.Floor(top * scaleY), 0d, height),
            (int)Math.Clamp(Math.Ceiling(right * scaleX), 0d, width),
            (int)Math.Clamp(Math.Ceiling(bottom * scaleY), 0d, height));
        // Crops under two pixels in either direction are rejected.
        if (crop.Width < 2 || crop.Height < 2)
            throw new InvalidDataException("Фрагмент фото слишком мал.");

        // The model is not part of the key; switching models clears the cache instead.
        var key = (page.Data.Sha256, page.Data.PageIndex, image.Id, crop, sourceRaster is not null);
        // A hit moves to the front so the least recently used entry is the one evicted.
        for (var node = _cache.First; node is not null; node = node.Next)
        {
            if (node.Value.Key == key)
            {
                _cache.Remove(node);
                _cache.AddFirst(node);
                return node.Value;
            }
        }

        // Embedding size keeps the crop's aspect with its longer side at most MaxSide; a 2048 by
        // 1536 crop gives 1024 by 768. Point and logit coordinates use this size, while the pixels
        // themselves are stretched to the full square.
        var scale = Math.Min(1, (double)MaxSide / Math.Max(crop.Width, crop.Height));
        var targetWidth = Math.Max(1, (int)Math.Round(crop.Width * scale));
        var targetHeight = Math.Max(1, (int)Math.Round(crop.Height * scale));
        // Without a source raster the page's PNG is decoded for this call and disposed afterwards.
        using var png = sourceRaster is null ? new MemoryStream(page.Png, false) : null;
        using var decoded = png is not null ? new System.Drawing.Bitmap(png) : null;
        // The crop is drawn into the full MaxSide square, not into the scaled target size.
        var input = GetPixels(sourceRaster ?? decoded!, crop, MaxSide, MaxSide, ct);
        NormalizeSam21(input);
        // The two model sizes name their high-resolution feature outputs differently.
        var outputs = IsSmall(_model)
            ? new[] { "image_embed", "high_res_feats_0", "high_res_feats_1" }
            : new[] { "image_embed", "high_res_0", "high_res_1" };
        using var results = Run(_encoder!, new[] { NamedOnnxValue.CreateFromTensor("image", input) }, outputs, ct);
        // Copy the outputs so the cached features outlive the disposed run results.
        var features = results.Select(value =>
        {
            var tensor = value.AsTensor<float>();
            return NamedOnnxValue.CreateFromTensor(value.Name,
                new DenseTensor<float>(tensor.ToArray(), tensor.Dimensions));
        }).ToArray();
        var embedding = new Embedding(key, crop, targetWidth, targetHeight, features);
        _cache.AddFirst(embedding);
        // Keeps at most four embeddings.
        if (_cache.Count > 4)
            _cache.RemoveLast();
        return embedding;
    }

    /// <summary>
    /// Draws the crop stretched to width by height on a white canvas and returns it as a 1x3xHxW
    /// tensor of RGB values in 0..1.
    /// </summary>
    private static DenseTensor<float> GetPixels(System.Drawing.Bitmap page, System.Drawing.Rectangle crop,
        int width, int height, CancellationToken ct)
    {
        using var canvas = new System.Drawing.Bitmap(width, height, PixelFormat.Format32bppArgb);
        var area = new System.Drawing.Rectangle(0, 0, width, height);
        using (var graphics = System.Drawing.Graphics.FromImage(canvas))
        {
            graphics.Clear(System.Drawing.Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            using var attributes = new ImageAttributes();
            // Mirrored wrapping gives bicubic sampling image pixels beyond the crop edges instead
            // of the cleared background.
            attributes.SetWrapMode(WrapMode.TileFlipXY);
            graphics.DrawImage(page, area, crop.X, crop.Y, crop.Width, crop.Height,
                System.Drawing.GraphicsUnit.Pixel, attributes);
        }

        // Planar layout: red, then green, then blue, each width times height values.
        var plane = width * height;
        var tensor = new DenseTensor<float>(new[] { 1, 3, height, width });
        var pixels = tensor.Buffer.Span;
        var data = canvas.LockBits(area, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        try
        {
            var row = new byte[width * 4];
            for (var y = 0; y < height; y++)
            {
                ct.ThrowIfCancellationRequested();
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                for (var x = 0; x < width; x++)
                {
                    var index = y * width + x;
                    var offset = x * 4;
                    // Format32bppArgb stores bytes as blue, green, red, alpha, so offsets 2, 1 and
                    // 0 fill the red, green and blue planes.
                    pixels[index] = row[offset + 2] / 255f;
                    pixels[index + plane] = row[offset + 1] / 255f;
                    pixels[index + 2 * plane] = row[offset] / 255f;
                }
            }
        }
        finally
        {
            canvas.UnlockBits(data);
        }
        return tensor;
    }

    /// <summary>
    /// Traces one logit map into contours, clips them to the photo quad and maps the rings back to
    /// canvas units.
    /// </summary>
    private static CanvasPoint[][] BuildRings(ReadOnlySpan<float> logits, int width, int height,
        System.Drawing.Rectangle crop, double sx, double sy, double[][] quad, CancellationToken ct)
    {
        var contours = MaskContours.Trace(logits, width, height, ct);
        var xStep = (double)crop.Width / width;
        var yStep = (double)crop.Height / height;
        // The quad is converted into the same space as the traced contours: logit cells of the
        // crop scaled by Subpixels.
        var clip = new Path64(quad.Select(p => new Point64(
            (p[0] * sx - crop.X) / xStep * Subpixels,
            (p[1] * sy - crop.Y) / yStep * Subpixels)));
        // Intersection drops any traced area outside the placed photo.
        var rings = Clipper.Intersect(contours, new Paths64 { clip }, FillRule.NonZero);
        if (rings.Sum(ring => ring.Count) > VertexLimit)
            throw new InvalidDataException("Слишком сложная граница предмета.");
        // Reverses the mapping: units to cells, cells to raster pixels, pixels to canvas. Example:
        // 25000 units with a step of 2 and crop left 150 give pixel 200, and scale 2 gives canvas
        // 100.
        return rings.Select(ring => ring.Select(p => new CanvasPoint(
            (crop.X + p.X / (double)Subpixels * xStep) / sx,
            (crop.Y + p.Y / (double)Subpixels * yStep) / sy)).ToArray()).ToArray();
    }

    // Picks the candidate mask that agrees with the most prompt points; ties go to the higher score.
    private static (int Index, int Matched) BestCandidate(float[] scores, float[] logits, int width, int height,
        DenseTensor<float> positions, int positive, int negative)
    {
        var best = -1;
        var bestMatched = -1;
        for (var i = 0; i < scores.Length; i++)
        {
            if (!float.IsFinite(scores[i]))
                continue;
            var matched = 0;
            for (var j = 0; j < positive + negative; j++)
            {
                var x = Math.Clamp((int)positions[0, 0, j, 0], 0, width - 1);
                var y = Math.Clamp((int)positions[0, 0, j, 1], 0, height - 1);
                // A point agrees when its cell's logit is positive for an included point or not
                // positive for an excluded one; box corners, which follow these, are not counted.
                if ((logits[(i * height + y) * width + x] > 0) == (j < positive))
                    matched++;
            }
            // Fewer matches lose; equal matches keep the earlier candidate unless the new score is
            // strictly higher.
            if (matched < bestMatched || matched == bestMatched && best >= 0 && scores[i] <= scores[best])
                continue;
            best = i;
            bestMatched = matched;
        }
        // Only when every score is non-finite is there no candidate.
        if (best < 0)
            throw new InvalidDataException("Модель не вернула оценку маски.");
        return (best, bestMatched);
    }

    /// <summary>
    /// Runs a session with a cancellation hook: cancelling sets Terminate on the run options, and
    /// the resulting runtime error is reported as an OperationCanceledException.
    /// </summary>
    private static IDisposableReadOnlyCollection<DisposableNamedOnnxValue> Run(InferenceSession session,
        NamedOnnxValue[] values, string[] outputs, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        using var options = new RunOptions();
        // Declared after options, so the registration is disposed first and the callback cannot
        // touch disposed options.
        using var registration = ct.Register(() => options.Terminate = true);
        try
        {
            return session.Run(values, outputs, options);
        }
        catch (OnnxRuntimeException) when (ct.IsCancellationRequested)
        {
            throw new OperationCanceledException(ct);
        }
    }

    /// <summary>
    /// Releases both sessions and the cached features; the GPU-unavailable flag is kept so a reload
    /// after a provider failure uses CPU.
    /// </summary>
    private void DisposeSessions()
    {
        _cache.Clear();
        _encoder?.Dispose();
        _decoder?.Dispose();
        _encoder = _decoder = null;
        _usingGpu = false;
    }

    /// <summary>
    /// Applies the standard ImageNet mean and deviation per RGB plane; the planes are taken as
    /// MaxSide by MaxSide, which is the size Prepare passes.
    /// </summary>
    private static void NormalizeSam21(DenseTensor<float> input)
    {
        var pixels = input.Buffer.Span;
        ReadOnlySpan<float> mean = new[] { 0.485f, 0.456f, 0.406f };
        ReadOnlySpan<float> deviation = new[] { 0.229f, 0.224f, 0.225f };
        for (var channel = 0; channel < 3; channel++)
        {
            var plane = pixels.Slice(channel * MaxSide * MaxSide, MaxSide * MaxSide);
            for (var i = 0; i < plane.Length; i++)
                plane[i] = (plane[i] - mean[channel]) / deviation[channel];
        }
    }

    public void Dispose()
    {
        DisposeSessions();
    }

    /// <summary>
    /// Changes this photo's mask inside frame so foreground points become covered and background
    /// points uncovered. Strategies run in order: stable colour region, model guided by the prior
    /// coverage (small model only), unguided model, and unstable colour region; the first candidate
    /// passing Verify is returned. requireStableSource limits it to the stable colour region and
    /// the model steps.
    /// </summary>
    internal PageMask RepairPatch(PagePreview page, System.Drawing.Bitmap sourceRaster, SpotImage image,
        PageMask before, string id, PhotoBox frame, CanvasPoint[] foreground, CanvasPoint[] background,
        Paths64 prior, CancellationToken ct, bool requireStableSource = false)
    {
        // Points must lie inside the image and inside frame, whose right and bottom edges are
        // excluded.
        if (foreground.Concat(background).Any(p => !image.Contains(p)
                || p.X < frame.TopLeft.X || p.X >= frame.BottomRight.X
                || p.Y < frame.TopLeft.Y || p.Y >= frame.BottomRight.Y))
            throw new InvalidDataException("Поставьте точки внутри рамки правки.");

        // Built on first use and shared across points and attempts.
        ColorRegionPicker? picker = null;
        var points = foreground.Select(p => (point: p, erase: false))
            .Concat(background.Select(p => (point: p, erase: true)))
            .ToArray();
        var pixelWidth = page.Data.WidthPt / sourceRaster.Width;
        var pixelHeight = page.Data.HeightPt / sourceRaster.Height;

        // The stable colour-region attempt runs for any foreground, or for an erase-only request
        // when stability is required.
        if (foreground.Length != 0 || requireStableSource)
        {
            var stable = TryRegion(true);
            if (stable is not null) return stable;
        }
        // The prior guides the model only for the small model and a non-empty coverage.
        if (foreground.Length != 0 && IsSmall(_model) && prior.Count > 0)
        {
            var guided = TryAdvanced(prior);
            if (guided is not null) return guided;
        }
        if (foreground.Length != 0)
        {
            var predicted = TryAdvanced(null);
            if (predicted is not null) return predicted;
        }
        // The unstable colour region is the last resort when stability is not required.
        if (!requireStableSource)
        {
            var region = TryRegion(false);
            if (region is not null) return region;
        }

        throw new InvalidDataException("Поставьте точку ближе к центру детали или фона, либо сузьте рамку.");

        // Adds one colour-region edit per point in order onto a working copy of before. In stable
        // mode a point already covered as requested is skipped, and an unstable or frame-touching
        // region declines the whole attempt.
        PageMask? TryRegion(bool requireStable)
        {
            var next = before;
            // Errors are swallowed only in stable mode; in the last-resort pass they reach the
            // caller.
            try
            {
                foreach (var (p, erase) in points)
                {
                    ct.ThrowIfCancellationRequested();
                    // Skips points whose current coverage already matches their kind.
                    if (requireStable && MaskGeometry.Covers(prior, p) != erase) continue;
                    // Build the contiguous tone lazily: this is the visual tolerance rather than the old
                    // photo/detail mode (white details remain included by the separate low-tolerance test).
                    picker ??= new ColorRegionPicker(page.Data, sourceRaster, ct);
                    // Colour sample under the point, reused for both tolerances.
                    var pixel = picker.PixelAt(p);
                    // Wider tolerance; in stable mode the tighter 16 below must agree with it to
                    // at least 0.9.
                    var rings = picker.Pick(pixel, 28, frame, ct)?.Outline.Area;
                    if (rings is null) continue;
                    if (requireStable)
                    {
                        var essential = picker.Pick(pixel, 16, frame, ct)?.Outline.Area;
                        // For adds, or for any point when the caller requires stability, the
                        // region must stay at least one raster pixel inside every frame edge and
                        // within the image.
                        if (essential is null || !MaskGeometry.ContoursAgree(essential, rings, .9)
                            || (!erase || requireStableSource) && rings.SelectMany(ring => ring)
                                .Any(point => point.X < frame.TopLeft.X + pixelWidth
                                    || point.X > frame.BottomRight.X - pixelWidth
                                    || point.Y < frame.TopLeft.Y + pixelHeight
                                    || point.Y > frame.BottomRight.Y - pixelHeight
                                    || !image.Contains(point)))
                            return null;
                    }
                    // Null means no edit for this point, and the loop continues.
                    var edit = MaskGeometry.CreatePhotoRegionEdit(page.Data, next, id, frame, rings, erase,
                        ct, image, p);
                    if (edit is not null)
                        next = next.AddStroke(edit, id);
                }
                // Verification checks all points together, so one failed point voids every edit of
                // the attempt.
                return Verify(next) ? next : null;
            }
            catch (InvalidDataException) when (requireStable) { return null; }
        }

        // Predicts in a crop around frame on the source raster, optionally guided by the prior
        // coverage, and applies the rings as a patch for frame.
        PageMask? TryAdvanced(Paths64? maskInput)
        {
            try
            {
                var predicted = Predict(page, image, foreground, null, ct, background,
                    frame, sourceRaster, maskInput);
                var candidate = MaskGeometry.ApplyPhotoPatch(page.Data, before, id, frame,
                    predicted.Rings, foreground, background, ct);
                return Verify(candidate) ? candidate : null;
            }
            catch (InvalidDataException) { return null; }
        }

        // Checks only areas this pixel-patch operation is allowed to change. Rings of other
        // detected photos may overlap each other even in a valid document and are not such an edit.
        bool Verify(PageMask candidate)
        {
            // Same rebuild as the coverage in CorrectClickAsync, applied to the candidate state.
            var rings = MaskGeometry.Build(page.Data, candidate.PreviewObject(id, false) with { Edge = default }, false, ct)
                .FirstOrDefault().Rings ?? [];
            return foreground.All(p => MaskGeometry.Covers(rings, p))
                && background.All(p => !MaskGeometry.Covers(rings, p));
        }
    }

    private static bool IsSmall(SelectionModel model) =>
        model is SelectionModel.Sam21SmallAuto or SelectionModel.Sam21SmallCpu;

    private static string ModelFolder(SelectionModel model) => IsSmall(model) ? "sam21-small" : "sam21-tiny";

    internal SelectionModel Model => _model;

    internal bool IsInstalled => IsAvailable(_model);

    /// <summary>
    /// Empty until sessions are loaded; the fallback label marks a CPU load after DirectML failed.
    /// </summary>
    internal string Backend =>
        _encoder is null ? ""
        : _usingGpu ? "GPU (DirectML)"
        : _gpuUnavailable ? "CPU (резерв)"
        : "CPU";

    /// <summary>
    /// Checks only that both files exist; their hashes are verified later in EnsureLoaded.
    /// </summary>
    internal bool IsAvailable(SelectionModel model)
    {
        var folder = Path.Combine(_directory, ModelFolder(model));
        return File.Exists(Path.Combine(folder, "encoder.onnx")) && File.Exists(Path.Combine(folder, "decoder.onnx"));
    }

    /// <summary>
    /// Switching drops the sessions and cache and clears the GPU failure flag so an auto model
    /// tries DirectML again; sessions reload on the next prediction.
    /// </summary>
    internal void SelectModel(SelectionModel model)
    {
        if (_model == model)
            return;
        DisposeSessions();
        _model = model;
        _gpuUnavailable = false;
    }

    /// <summary>
    /// Uses up to four intra-op threads. Auto models try DirectML unless it already failed for this
    /// model; a provider failure marks the GPU unavailable and the same files load on CPU.
    /// </summary>
    private void LoadModelSessions(string encoder, string decoder, CancellationToken ct)
    {
        using var options = new SessionOptions
        {
            IntraOpNumThreads = Math.Min(4, Environment.ProcessorCount),
            InterOpNumThreads = 1
        };
        if (_model is SelectionModel.Sam21Auto or SelectionModel.Sam21SmallAuto && !_gpuUnavailable)
        {
            try
            {
                // The DirectML provider is used with memory patterns disabled and sequential
                // execution.
                options.EnableMemoryPattern = false;
                options.ExecutionMode = ExecutionMode.ORT_SEQUENTIAL;
                options.AppendExecutionProvider_DML(0);
                LoadSessions(encoder, decoder, options, ct);
                _usingGpu = true;
                return;
            }
            catch (Exception ex) when (IsProviderFailure(ex))
            {
                ct.ThrowIfCancellationRequested();
                // Cancellation during the GPU attempt is rethrown rather than hidden by the
                // fallback.
                _gpuUnavailable = true;
            }
        }

        // Fresh CPU options, so the DirectML provider appended above is not carried over.
        using var cpu = new SessionOptions
        {
            IntraOpNumThreads = options.IntraOpNumThreads,
            InterOpNumThreads = 1
        };
        LoadSessions(encoder, decoder, cpu, ct);
    }

    /// <summary>
    /// Creates the encoder, then the decoder; the encoder is stored only after the decoder succeeds
    /// and is disposed if anything fails in between.
    /// </summary>
    private void LoadSessions(string encoder, string decoder, SessionOptions options, CancellationToken ct)
    {
        var session = new InferenceSession(encoder, options);
        try
        {
            ct.ThrowIfCancellationRequested();
            _decoder = new InferenceSession(decoder, options);
            _encoder = session;
        }
        catch
        {
            session.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Exception types treated as a provider failure: runtime errors and a missing native library
    /// or entry point.
    /// </summary>
    private static bool IsProviderFailure(Exception ex) =>
        ex is OnnxRuntimeException or DllNotFoundException or EntryPointNotFoundException;

    /// <summary>
    /// Runs the decoder for one embedding and returns every candidate's logits resampled to the
    /// embedding size, with their scores. The point tensors are rebuilt in decoder order and scale,
    /// and the inputs differ between the small and tiny models.
    /// </summary>
    private (float[] Logits, float[] Scores, int Width, int Height) DecodeSam21(Embedding embedding,
        DenseTensor<float> positions, DenseTensor<float> labels, CancellationToken ct, DenseTensor<float>? maskInput)
    {
        // Number of prompt slots, including box corners.
        var count = labels.Dimensions[labels.Dimensions.Length - 1];
        var coords = new DenseTensor<float>(new[] { 1, count, 2 });
        var kinds = new DenseTensor<long>(new[] { 1, count });
        var destination = 0;
        // Box corners go first, followed by the included and excluded points.
        for (var kind = 2; kind <= 3; kind++)
        {
            // Corner labels 2 then 3 are copied first.
            for (var i = 0; i < count; i++)
            {
                if (labels[0, 0, i] == kind)
                    Add(i);
            }
        }
        // Then included and excluded points in their original order.
        for (var i = 0; i < count; i++)
        {
            if (labels[0, 0, i] < 2f)
                Add(i);
        }

        // The cached encoder features are reused as decoder inputs.
        var inputs = new List<NamedOnnxValue>(embedding.Features)
        {
            NamedOnnxValue.CreateFromTensor("point_coords", coords)
        };
        var small = IsSmall(_model);
        // The small model takes float labels plus a mask input and a flag saying whether it holds
        // a real hint; without a prior an all-zero mask with flag 0 is passed.
        if (small)
        {
            var pointLabels = new DenseTensor<float>(new[] { 1, count });
            for (var i = 0; i < count; i++)
                pointLabels[0, i] = kinds[0, i];
            inputs.Add(NamedOnnxValue.CreateFromTensor("point_labels", pointLabels));
            inputs.Add(NamedOnnxValue.CreateFromTensor("mask_input",
                maskInput ?? new DenseTensor<float>(new[] { 1, 1, LogitSide, LogitSide })));
            inputs.Add(NamedOnnxValue.CreateFromTensor("has_mask_input",
                new DenseTensor<float>(new[] { maskInput is null ? 0f : 1f }, new[] { 1 })));
        }
        else
        {
            // The tiny model takes the labels as 64-bit integers and no mask input.
            inputs.Add(NamedOnnxValue.CreateFromTensor("point_labels", kinds));
        }

        // Output names differ between model sizes; masks are read first and scores last.
        var outputs = small ? new[] { "masks", "iou_predictions" } : new[] { "mask_logits", "iou" };
        using var results = Run(_decoder!, inputs.ToArray(), outputs, ct);
        var masks = results.First().AsTensor<float>();
        var scores = results.Last().AsTensor<float>().ToArray();
        // Each score must have its own 256 by 256 map.
        if (scores.Length == 0 || masks.Length != scores.Length * LogitSide * LogitSide)
            throw new InvalidDataException("Неожиданный размер маски SAM 2.1.");
        var width = embedding.Width;
        var height = embedding.Height;
        // Logits come back resampled while the scores stay as the decoder produced them.
        return (ResampleLogits(masks.ToArray(), scores.Length, width, height, ct), scores, width, height);

        void Add(int source)
        {
            // Converts embedding pixels to the MaxSide input space; a 1024-wide embedding leaves x
            // unchanged, and with 768 rows a y of 384 becomes 512.
            coords[0, destination, 0] = positions[0, 0, source, 0] * MaxSide / embedding.Width;
            coords[0, destination, 1] = positions[0, 0, source, 1] * MaxSide / embedding.Height;
            kinds[0, destination++] = (long)labels[0, 0, source];
        }
    }

    /// <summary>
    /// Rasterizes the prior coverage onto a 256 by 256 grid aligned with the crop and turns alpha
    /// into logits: fully inside gives +4, outside -4, antialiased edges in between.
    /// </summary>
    private static DenseTensor<float> CreateMaskInput(Paths64 prior, System.Drawing.Rectangle crop, double sx, double sy)
    {
        using var mask = new System.Drawing.Bitmap(LogitSide, LogitSide, PixelFormat.Format32bppArgb);
        using (var graphics = System.Drawing.Graphics.FromImage(mask))
        using (var path = new GraphicsPath(FillMode.Alternate))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var ring in prior)
            {
                if (ring.Count < 3)
                    continue;
                // Path units to canvas, canvas to raster pixels, then crop-relative pixels scaled
                // to the grid.
                path.AddPolygon(ring.Select(p => new System.Drawing.PointF(
                    (float)((p.X / 10_000d * sx - crop.X) * LogitSide / crop.Width),
                    (float)((p.Y / 10_000d * sy - crop.Y) * LogitSide / crop.Height))).ToArray());
            }
            if (path.PointCount != 0)
                graphics.FillPath(System.Drawing.Brushes.White, path);
        }

        var tensor = new DenseTensor<float>(new[] { 1, 1, LogitSide, LogitSide });
        var data = mask.LockBits(new System.Drawing.Rectangle(0, 0, LogitSide, LogitSide),
            ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        try
        {
            var row = new byte[LogitSide * 4];
            for (var y = 0; y < LogitSide; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                // Alpha 255 gives (1 - 0.5) * 8 = 4; an untouched pixel with alpha 0 gives -4.
                for (var x = 0; x < LogitSide; x++)
                    tensor[0, 0, y, x] = (row[4 * x + 3] / 255f - .5f) * 8f;
            }
        }
        finally
        {
            mask.UnlockBits(data);
        }
        return tensor;
    }

    // Bilinearly resamples each 256x256 logit map to the embedding size.
    private static float[] ResampleLogits(float[] input, int count, int width, int height, CancellationToken ct)
    {
        // Source rows and columns are computed once and shared by every mask.
        var columns = Enumerable.Range(0, width).Select(i => Source(i, width)).ToArray();
        var rows = Enumerable.Range(0, height).Select(i => Source(i, height)).ToArray();
        var output = new float[count * width * height];
        for (var mask = 0; mask < count; mask++)
        {
            for (var y = 0; y < height; y++)
            {
                ct.ThrowIfCancellationRequested();
                var (top, bottom, fy) = rows[y];
                // Row offsets into this mask's 256 by 256 block.
                var upper = (mask * LogitSide + top) * LogitSide;
                var lower = (mask * LogitSide + bottom) * LogitSide;
                var target = (mask * height + y) * width;
                for (var x = 0; x < width; x++)
                {
                    var (left, right, fx) = columns[x];
                    var above = float.Lerp(input[upper + left], input[upper + right], fx);
                    var below = float.Lerp(input[lower + left], input[lower + right], fx);
                    output[target + x] = float.Lerp(above, below, fy);
                }
            }
        }
        return output;

        static (int Low, int High, float Weight) Source(int i, int length)
        {
            // Maps target pixel centres to source centres, clamped to the grid. Example: length
            // 512 and i 0 give -0.25, clamped to 0; i 1 gives 0.25, so cell 0 weighs 0.75 and cell
            // 1 0.25.
            var position = Math.Clamp((i + .5f) * LogitSide / length - .5f, 0f, LogitSide - 1);
            var low = (int)position;
            return (low, Math.Min(LogitSide - 1, low + 1), position - low);
        }
    }

    /// <summary>
    /// Returns the padded detail area for a single-click prediction without exclusions or a box
    /// when that area is at most 14% of the photo in width or height; otherwise null.
    /// </summary>
    private static PhotoBox? SmallSubjectArea(SpotImage image, PhotoMask photo)
    {
        if (photo.Points.Length != 1 || photo.ExcludedPoints.Length != 0 || photo.Box is not null)
            return null;
        var area = photo.DetailArea();
        // Pad widens the area by 8 units on every side for the refinement search.
        return RelativeSize(image, area) <= .14 ? Pad(area, 8) : null;
    }

    /// <summary>
    /// Larger of the box's width and height fractions of the image bounds. Example: a 20 by 10 box
    /// on a 200 by 50 image gives 0.2.
    /// </summary>
    private static double RelativeSize(SpotImage image, PhotoBox box)
    {
        var bounds = image.Bounds;
        return Math.Max((box.BottomRight.X - box.TopLeft.X) / (bounds[2] - bounds[0]),
            (box.BottomRight.Y - box.TopLeft.Y) / (bounds[3] - bounds[1]));
    }

    private static PhotoBox Pad(PhotoBox box, double pad) =>
        new(new CanvasPoint(box.TopLeft.X - pad, box.TopLeft.Y - pad),
            new CanvasPoint(box.BottomRight.X + pad, box.BottomRight.Y + pad));

    /// <summary>
    /// Refines a single-click prediction that looks small by matching it to a colour region and
    /// re-predicting locally; the original is returned when no refinement passes.
    /// </summary>
    private PhotoMask ImproveSmallSelection(PagePreview page, SpotImage image, PhotoMask photo, CancellationToken ct)
    {
        var area = SmallSubjectArea(image, photo);
        if (area is null)
            return photo;
        using var stream = new MemoryStream(page.Png, false);
        using var raster = new System.Drawing.Bitmap(stream);
        // A failed refinement returns the original prediction.
        return FindSmallSubject(page, image, photo, raster, area, ct)?.Local ?? photo;
    }

    /// <summary>
    /// Exposes the same refinement on the caller's raster, returning both the local mask and the
    /// colour contour, or null when the selection does not qualify.
    /// </summary>
    internal SmallSubject? FindSmallSubject(PagePreview page, SpotImage image, PhotoMask photo,
        System.Drawing.Bitmap raster, CancellationToken ct)
    {
        var area = SmallSubjectArea(image, photo);
        return area is null ? null : FindSmallSubject(page, image, photo, raster, area, ct);
    }

    /// <summary>
    /// Requires the colour region under the click to roughly agree with the prediction (0.35), stay
    /// clear of the search area's edges and the image border, and span no more than 8.5% of the
    /// photo; then re-predicts in a small crop and accepts the result only if it agrees with the
    /// region to at least 0.85.
    /// </summary>
    private SmallSubject? FindSmallSubject(PagePreview page, SpotImage image, PhotoMask photo,
        System.Drawing.Bitmap raster, PhotoBox area, CancellationToken ct)
    {
        var click = photo.Points[0];
        try
        {
            var picker = new ColorRegionPicker(page.Data, raster, ct);
            // Colour region at tolerance 28, limited to the padded area.
            var match = picker.Pick(picker.PixelAt(click), 28, area, ct);
            var contour = match?.Outline.Area;
            if (contour is null || !MaskGeometry.ContoursAgree(photo.Rings, contour, .35))
                return null;
            // A contour within 0.8 units of the search area's edge counts as cut off by it.
            if (contour.SelectMany(ring => ring).Any(p => p.X <= area.TopLeft.X + .8
                    || p.Y <= area.TopLeft.Y + .8
                    || p.X >= area.BottomRight.X - .8
                    || p.Y >= area.BottomRight.Y - .8
                    || !image.Contains(p)))
                return null;

            var detail = (photo with { Rings = contour }).DetailArea();
            // Extent of the matched contour, computed through DetailArea on a copy with the
            // contour as rings.
            if (RelativeSize(image, detail) > .085)
                return null;
            var center = new CanvasPoint((detail.TopLeft.X + detail.BottomRight.X) / 2,
                (detail.TopLeft.Y + detail.BottomRight.Y) / 2);
            // The region's box centre is the prompt when it lies inside the region, else the
            // original click.
            var anchor = match!.Outline.Contains(center, 0) ? center : click;
            // A detail-area prediction, so Predict does not call back into the small-subject
            // refinement.
            var local = Predict(page, image, new[] { anchor }, null, ct, null, Pad(detail, 8));
            // The local mask keeps the caller's original click as its points.
            return MaskGeometry.ContoursAgree(local.Rings, contour, .85)
                ? new SmallSubject(local with { Points = photo.Points }, contour)
                : null;
        }
        catch (InvalidDataException)
        {
            return null;
        }
    }

    /// <summary>
    /// Cached encoder output: the cache key, the crop in raster pixels, the scaled embedding size
    /// used for point and logit coordinates, and copied feature tensors.
    /// </summary>
    private sealed record Embedding(
        (string, int, string, System.Drawing.Rectangle, bool) Key,
        System.Drawing.Rectangle Crop,
        int Width,
        int Height,
        NamedOnnxValue[] Features);

    /// <summary>
    /// Result of small-subject refinement: the locally predicted mask and the colour contour it was
    /// matched against.
    /// </summary>
    internal sealed record SmallSubject(PhotoMask Local, CanvasPoint[][] SourceContour);
}
