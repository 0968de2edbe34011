using Clipper2Lib;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Shapes;
using System.IO;
using Windows.System;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Geometry;
using SpotMaster.App;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    private async Task RefinePhotoComponentAsync(
        LayerContours edges,
        PolyPath64 component,
        CanvasPoint anchor)
    {
        // The clicked component belongs to the contour tree built for edges.Mask, so refining is
        // allowed only while that exact mask instance is still the current history value and its
        // layer is still active. Any edit in between makes the component stale and the call does
        // nothing.
        if (_busy || _page is not { } page || _source is not { } source ||
            History is not { } history ||
            !ReferenceEquals(history.Value, edges.Mask) ||
            _activeObjectId != edges.Id ||
            edges.Mask.PhotoFor(edges.Id) is not { } photo ||
            page.Data.TargetFor(photo.ImageId) is not { } image)
        {
            return;
        }
        var before = edges.Mask;
        var selected = MaskGeometry.ComponentRings(component);
        // The small-subject search runs only when the photo has exactly one model point and that
        // point lies inside the chosen component. In every other case the refiner gets no source
        // contour.
        var primary = photo.Points.Length == 1 &&
            ReferenceEquals(MaskGeometry.ComponentAt(edges.Tree, photo.Points[0]), component);
        _pageTask = WithCanvasBusyAsync("Сверяем выбранный край с оригиналом…", anchor,
            async ct =>
            {
                using var original = await page.RenderForEdgeAsync(source, ct);
                var refined = await Task.Run(() =>
                {
                    var small = primary
                        ? _segmenter.FindSmallSubject(page, image, photo, original, ct)
                        : null;
                    return PhotoEdgeRefiner.Refine(page, original, image, before, photo.Id, ct,
                        small?.SourceContour, selected);
                }, ct);
                if (_closed) return;
                // Refine hands back the same instance when it finds no edge to use, so reference
                // equality means "unchanged", and nothing is recorded in history.
                if (ReferenceEquals(refined, before))
                {
                    Status.Text = "Рядом с контуром нет края для уточнения.";
                    return;
                }
                history.Apply(refined, "Уточнить край");
                _previewBeforeEdits = false;
                Changed();
                Status.Text = "Край уточнён по оригиналу · " + OwnerTitle(photo.Id);
                // Waiting on _maskTask keeps this action, and so the busy state, open until the
                // mask task finishes as well.
                await _maskTask;
            });
        await _pageTask;
    }

#if SPOTMASTER_FOREIGN_CODE // twin of AddPhotoModelPointAsync in MainWindow.ProjectsAndAutoWhite.cs over PhotoMask members that exist nowhere
    private async Task AddPhotoModelPointAsync(
        PagePreview page,
        MaskHistory history,
        SpotImage image,
        PhotoMask current,
        CanvasPoint point,
        bool background)
    {
        // A right click (background) adds only to ExcludedPoints and a left click adds only to
        // Points. Either way the frame grows to take in the point, and both loose and
        // readable-background modes are switched off.
        var next = current with
        {
            Points = background ? current.Points : [.. current.Points, point],
            LooseBackgroundPoints = false,
            RequireTextReadableBackground = false,
            ExcludedPoints = background ? [.. current.ExcludedPoints, point] : current.ExcludedPoints,
            Frame = GrowFrame(current.Frame, image, point, DefaultPhotoGrow),
            Detail = current.Detail,
        };
        await UpdatePhotoMaskAsync(page, history, image, next, point, modelPoint: true);
    }
#endif

    private async Task UpdatePhotoMaskAsync(
        PagePreview page,
        MaskHistory history,
        SpotImage image,
        PhotoMask draft,
        CanvasPoint anchor,
        bool modelPoint = false,
        bool subjectClick = false,
        PhotoMask? preview = null)
    {
        // Drafts above 24 points are rejected before any model call, and the history stays as it
        // was.
        if (draft.PointCount > 24)
        {
            ShowError("В слое уже 24 точек. Ctrl+Z отменяет последнюю правку.");
            return;
        }
        var framed = draft.Box is not null;
        var label = modelPoint ? "Пересчитываем предмет по точкам…" :
            framed ? "Ищем предмет в рамке…" :
            history.Value.PhotoFor(draft.Id) is null ? "Ищем предмет…" : "Уточняем маску…";
        _pageTask = WithCanvasBusyAsync(
            label, anchor,
            async ct =>
            {
                var detail = draft.Detailed ? draft.DetailArea() : null;
                var updated = await Task.Run(() =>
                {
                    // A framed draft is predicted from its box alone. Points, the preview and the
                    // detail area are not used on this path.
                    if (framed) return _segmenter.PredictFramedSubject(page, image, draft, ct);
                    // A supplied preview is taken as the mask as is, with no new prediction.
                    var mask = preview ?? (subjectClick
                        ? _segmenter.PredictSubject(page, image, draft.Points[0], ct)
                        : _segmenter.Predict(page, image, draft.Points, null, ct,
                            draft.ExcludedPoints, detail));
                    // For point edits, the result must cover every included point and leave out
                    // every excluded one. Otherwise the exception ends the task before history is
                    // touched.
                    if (modelPoint)
                    {
                        if (draft.Points.Any(p => !MaskStroke.ContainsArea(mask.Rings, p)) ||
                            draft.ExcludedPoints.Any(p => MaskStroke.ContainsArea(mask.Rings, p)))
                            throw new InvalidDataException(
                                "Модель не смогла совместить все точки. Попробуйте щёлкнуть ближе к центру нужной области.");
                    }
                    // The draft's layer number and id are copied onto the prediction so that it
                    // stays on the draft's layer.
                    return mask with { LayerNumber = draft.LayerNumber, LayerId = draft.LayerId };
                }, ct);
                // The window may have closed while the model ran. In that case neither history nor
                // UI is touched.
                if (_closed) return;
                history.Apply(history.Value.WithPhoto(updated), "Выделение предмета");
                ShowUpdatedPhotoMask(draft.Id);
                Status.Text = modelPoint ? $"Предмет пересчитан · точки {draft.PointCount} из 24" :
                    framed ? "Предмет выделен по рамке" : "Маска предмета обновлена";
                await _maskTask;
            });
        await _pageTask;
    }

    private async Task WithCanvasBusyAsync(
        string label,
        CanvasPoint anchor,
        Func<CancellationToken, Task> action)
    {
        // When busy or closed, this returns at once without running the action, so the caller's
        // _pageTask completes immediately.
        if (_busy || _closed) return;
        var origin = PageCanvas.TransformToVisual(Viewport).TransformPoint(AtZoom(anchor));
        PhotoBusyLabel.Text = label;
        PhotoBusyBadge.Visibility = Visibility.Visible;
        // The badge has only just become visible and has not been laid out, so it is measured
        // explicitly to get a usable DesiredSize before placing it.
        PhotoBusyBadge.Measure(new(double.PositiveInfinity, double.PositiveInfinity));
        var size = PhotoBusyBadge.DesiredSize;
        // The badge sits 16 px right of the anchor and flips to the left side if it would
        // overflow. With a viewport 800 wide, anchor at X 700 and a badge 150 wide, 700 + 16 + 150
        // = 866 > 800, so left = 700 − 150 − 16 = 534.
        var left = origin.X + 16 + size.Width <= Viewport.ActualWidth
            ? origin.X + 16
            : origin.X - size.Width - 16;
        var top = origin.Y + 16 + size.Height <= Viewport.ActualHeight
            ? origin.Y + 16
            : origin.Y - size.Height - 16;
        // Math.Clamp throws when min exceeds max, so Math.Max(0, …) keeps the upper bound valid
        // when the badge is wider or taller than the viewport.
        Canvas.SetLeft(PhotoBusyBadge, Math.Clamp(left, 0, Math.Max(0, Viewport.ActualWidth - size.Width)));
        Canvas.SetTop(PhotoBusyBadge, Math.Clamp(top, 0, Math.Max(0, Viewport.ActualHeight - size.Height)));
        PhotoBusyRing.IsActive = true;
        // The finally block hides the badge even when the action throws or is cancelled.
        try
        {
            await WithBusyAsync(label, action);
        }
        finally
        {
            PhotoBusyRing.IsActive = false;
            PhotoBusyBadge.Visibility = Visibility.Collapsed;
        }
    }
    private static CanvasPoint PhotoCenter(PhotoBox box) =>
        new((box.TopLeft.X + box.BottomRight.X) / 2,
            (box.TopLeft.Y + box.BottomRight.Y) / 2);

    private void ShowUpdatedPhotoMask(string id)
    {
        SelectObject(id);
        _previewBeforeEdits = false;
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        Changed();
        RevealActiveMask();
    }

    private void TogglePhotoPromptsClick(object sender, RoutedEventArgs e)
    {
        if (_busy || !PhotoTool.IsEnabled || History?.Value.PhotoFor(_activeObjectId) is null) return;
        if (_editingPhotoPrompts)
        {
            StopPhotoPromptEditing();
            return;
        }
        ClearPhotoEdgePick();
        _framingPhoto = false;
        _editingPhotoPrompts = true;
        SetTool(Tool.Photo);
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        Status.Text = "ЛКМ добавляет точку предмета, ПКМ — точку фона. Esc завершает работу с точками.";
    }

    private void StopPhotoPromptEditing()
    {
        _editingPhotoPrompts = false;
        RefreshPhotoControls();
        RefreshSelectionCue();
        Status.Text = "Добавление точек завершено.";
    }

    private void PhotoFrameClick(object sender, RoutedEventArgs e)
    {
        if (_busy) return;
        if (_framingPhoto)
        {
            CancelPhotoFrame();
            return;
        }
        ClearPhotoEdgePick();
        _editingPhotoPrompts = false;
        _framingPhoto = true;
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        RefreshPhotoControls();
        RefreshSelectionCue();
        Status.Text = "Обведите весь предмет рамкой.";
    }

    private void CancelPhotoFrame()
    {
        _framingPhoto = false;
        RefreshPhotoControls();
        RefreshSelectionCue();
        Status.Text = "Выделение рамкой отменено.";
    }

    private void NewPhotoMaskClick(object sender, RoutedEventArgs e)
    {
        if (_busy) return;
        _framingPhoto = false;
        // Deselecting makes the next click or frame create a new layer. The request flag also
        // hides the "new" button.
        SelectObject(null);
        _newPhotoRequested = true;
        RefreshObjectList();
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        else RedrawMask();
        RefreshSelectionCue();
        Status.Text = "Кликните по новому предмету или обведите его рамкой.";
    }

    private void RefreshPhotoControls()
    {
        var photo = History?.Value.PhotoFor(_activeObjectId);
        var manual = History?.Value.ManualMaskFor(_activeObjectId);
        var repairing = _photoRepair is not null;
        var ready = photo is not null &&
            _page?.Data.TargetFor(photo.ImageId) is not null &&
            _segmenter.IsInstalled;
        var hasPhotos = History?.Value.Photos.Length > 0;
        PhotoFrameToggle.IsChecked = _framingPhoto;
        PhotoFrameToggle.Content = ready ? "Обвести заново" : "Обвести рамкой";
        // The frame can redraw a ready photo, or start a new layer only while the page has fewer
        // than 1000 photos.
        PhotoFrameToggle.IsEnabled = !repairing && PhotoTool.IsEnabled &&
            (ready || (photo is null && History is { Value.Photos.Length: < 1000 }));
        if (_tool == Tool.Photo) PageCanvas.UseToolCursor(false, _framingPhoto || repairing);
        NewPhotoMaskButton.Visibility = hasPhotos && !_newPhotoRequested && manual is null
            ? Visibility.Visible : Visibility.Collapsed;
        NewPhotoMaskButton.IsEnabled = !_busy && !repairing && _page?.Data.Images.Length > 0 &&
            _segmenter.IsInstalled;
        ClearPhotoButton.IsEnabled = !_busy && !repairing && hasPhotos;
        ClearPhotoButton.Visibility = hasPhotos ? Visibility.Visible : Visibility.Collapsed;
        RefinePhotoButton.Visibility = ready ? Visibility.Visible : Visibility.Collapsed;
        PhotoSubtractToggle.Visibility = ready ? Visibility.Visible : Visibility.Collapsed;
        PhotoSubtractToggle.IsEnabled = ready && !_busy && !_framingPhoto && !repairing;
        // When no photo is ready, subtract mode is switched off so it does not carry over.
        if (!ready) PhotoSubtractToggle.IsChecked = false;
        RefinePhotoButton.IsEnabled = ready && !_busy && !repairing;
        RefreshPhotoRepairControls(ready);
        RefinePhotoButton.Content = PickingContour ? "Отменить выбор" : "Уточнить край";
        PhotoPromptsItem.Text = _editingPhotoPrompts ? "Завершить добавление точек" : "Добавлять точки модели";
        PhotoPromptsItem.IsEnabled = ready && !_busy;
        PhotoHelp.Text = repairing
            ? (_photoRepair?.Frame is null ? "Обведите участок. Поставьте точки только в рамке." :
                "ЛКМ добавляет недостающую деталь, ПКМ убирает фон. Примените правку после проверки.")
            : _contourPick == ContourPick.Refine ? "Наведите на предмет в активном слое и щёлкните по подсвеченному контуру."
            : _contourPick == ContourPick.Keep ? "Щёлкните по контуру, который нужно оставить. Остальные части слоя будут убраны."
            : _framingPhoto ? (ready ?
                "Обведите предмет со всех сторон. Рамка обновит основное выделение слоя." :
                "Зажмите левую кнопку и обведите предмет со всех сторон.") :
            _editingPhotoPrompts && ready ?
                $"Точки {photo!.PointCount} из 24. ЛКМ добавляет точку предмета, ПКМ — точку фона." :
            ready ? (photo!.UseFrameForCorrections ?
                "Щёлкните слева по пропуску, справа по лишней заливке. В рамке учитываются предыдущие точки." :
                "Щёлкните слева по пропуску, справа по лишней заливке. Для отдельного слоя нажмите «Новый предмет».") :
            manual is null && !_newPhotoRequested && hasPhotos
                ? "Выберите слой предмета внизу, чтобы его уточнить."
                : "Наведите на предмет и щёлкните по подсветке. Можно также обвести предмет рамкой.";
        PhotoTargetLabel.Text = ready ? "Правка · " + OwnerTitle(photo!.Id) :
            manual is not null ? "Выделение · " + OwnerTitle(manual.Id) :
            manual is null && !_newPhotoRequested && History?.Value.Photos.Length != 0 ? "Выделение предмета" :
            "Новый предмет";
    }

    private static CanvasPoint ClampToPhoto(CanvasPoint point, SpotImage image)
    {
        var bounds = image.Bounds;
        // Bounds are read as left, top, right, bottom. Math.Clamp throws if a minimum exceeds its
        // maximum.
        return new(Math.Clamp(point.X, bounds[0], bounds[2]),
            Math.Clamp(point.Y, bounds[1], bounds[3]));
    }

    /// <summary>
    /// Normalises a drag made in any direction to top-left and bottom-right corners.
    /// </summary>
    private static PhotoBox DragBox(CanvasPoint first, CanvasPoint second) => new(
        new CanvasPoint(Math.Min(first.X, second.X), Math.Min(first.Y, second.Y)),
        new CanvasPoint(Math.Max(first.X, second.X), Math.Max(first.Y, second.Y)));

    private void UpdatePhotoPoints()
    {
        // Dots are cleared first, so an early return leaves no stale points on screen.
        PhotoPoints.Children.Clear();
        if (_tool != Tool.Photo || PickingContour || _mode == PreviewMode.Mask ||
            History?.Value.PhotoFor(_activeObjectId) is not { } photo) return;
        var good = new SolidColorBrush(Microsoft.UI.Colors.LightGreen);
        var bad = new SolidColorBrush(Microsoft.UI.Colors.Salmon);
        var border = new SolidColorBrush(Microsoft.UI.Colors.Black);
        void AddDot(CanvasPoint point, Brush fill)
        {
            var dot = new Ellipse { Width = 8, Height = 8, Fill = fill, Stroke = border };
            // Each 8 px dot is shifted by half its size to centre it on the zoomed point.
            Canvas.SetLeft(dot, point.X * _zoom - 4);
            Canvas.SetTop(dot, point.Y * _zoom - 4);
            PhotoPoints.Children.Add(dot);
        }
        // During a repair, its own points are shown instead of the layer's.
        foreach (var point in _photoRepair?.Foreground ?? photo.Points) AddDot(point, good);
        foreach (var point in _photoRepair?.Background ?? photo.ExcludedPoints) AddDot(point, bad);
    }

    private void ClearPhotoClick(object sender, RoutedEventArgs e)
    {
        if (_busy || History is not { Value.Photos.Length: > 0 } history) return;
        history.Apply(history.Value.WithPhotos([]), "Сбросить маски предметов");
        Changed();
    }

#if SPOTMASTER_FOREIGN_CODE // background clean-up over photo analysis members that exist nowhere; the menu item runs RemoveSmallDefects
    private async void CleanPhotoLayerClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _page is not { Data.Images: { Length: > 0 } images } ||
            _source is not { } source || History is not { } history)
        {
            return;
        }
        ClearPhotoEdgePick();
        // Any earlier clean-up run is cancelled before a new lifetime is created for this one.
        _photoLifetime?.Cancel();
        _photoLifetime?.Dispose();
        _photoLifetime = new();
        var lifetime = _photoLifetime;
        var cancellation = lifetime.Token;
        try
        {
            for (var index = 0; index < images.Length; index++)
            {
                // A prepared quick context is used once, for the first image it is reached at, and
                // is cleared so later images build their own.
                var context = _quickPhotoContext;
                _quickPhotoContext = null;
                context ??= await PhotoAnalysisContext.CreateAsync(_page, source,
                    index, cancellation);
                if (context is null) continue;
                var model = await _segmenter.QuickMaskAsync(context, source, cancellation);
                var refined = await PhotoEdgeRefiner.RefineAsync(_page, source, context.Image,
                    model.Photo, cancellation: cancellation);
                // Each pass adds or replaces this single refined layer in the photo list.
                history.Apply(history.Value.WithPhoto(refined), "Чистый фон");
            }
            _previewBeforeEdits = false;
            Changed();
            Status.Text = "Фон очищен";
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            lifetime.Dispose();
            if (ReferenceEquals(_photoLifetime, lifetime)) _photoLifetime = null;
            RefreshPhotoControls();
        }
    }
#endif

    private bool PickingContour => _contourPick != ContourPick.None;

    private static bool CanKeepContour(PageMask? mask, string id) =>
        mask?.PhotoFor(id) is not null || mask?.ManualMaskFor(id) is not null;

    private LayerContours? GetLayerContours()
    {
        var page = _page;
        if (page is null || History?.Value is not { } mask || _activeObjectId is not { } id ||
            !CanKeepContour(mask, id)) return null;
        // The cached contours are reused only while page, mask instance and layer id all match.
        // Any history change yields a new mask and forces a rebuild.
        if (_layerContours is { } cached && cached.Page == page &&
            ReferenceEquals(cached.Mask, mask) && cached.Id == id) return cached;
        try
        {
            return _layerContours = new(page, mask, id,
                MaskGeometry.LayerComponents(page.Data, mask, id));
        }
        catch (InvalidDataException error)
        {
            // If the layer's components cannot be built, the error is shown and contour picking
            // gets null.
            ShowError(error.Message);
            return null;
        }
    }

    private void KeepContourClick(object sender, RoutedEventArgs e)
    {
        if (_busy || GetLayerContours() is not { } edges) return;
        // An empty tree means the layer has no coverage yet, and Single being set means there is
        // nothing to choose between. Both cases stop before picking starts.
        if (edges.Tree.Count == 0)
        {
            Status.Text = "В выбранном слое пока нет покрытия.";
            return;
        }
        if (edges.Single is not null)
        {
            Status.Text = "В слое уже один связный контур.";
            return;
        }
        StartContourPick(ContourPick.Keep, edges.Id);
    }

    private void StartContourPick(ContourPick action, string id)
    {
        _contourPick = action;
        _framingPhoto = false;
        _editingPhotoPrompts = false;
        _previewBeforeEdits = false;
        ClearRegionHover();
        ResetCandidate();
        RefreshObjectList();
        // Only the source view is switched to overlay. Other views are redrawn in place.
        if (_mode == PreviewMode.Source) SetView(PreviewMode.Overlay);
        else RedrawMask();
        RefreshBrushTip();
        RefreshSelectionCue();
        Status.Text = action == ContourPick.Keep
            ? "Щёлкните по контуру, который нужно оставить · " + OwnerTitle(id)
            : "Выберите контур на странице · " + OwnerTitle(id);
    }

    private async Task ApplyContourAtAsync(CanvasPoint point)
    {
        if (GetLayerContours() is not { } edges) return;
        var component = MaskGeometry.ComponentAt(edges.Tree, point);
        if (component is null)
        {
            Status.Text = "Щёлкните внутри контура · " + OwnerTitle(edges.Id);
            return;
        }
        // The action is read before ClearPhotoEdgePick resets _contourPick to None.
        var action = _contourPick;
        ClearPhotoEdgePick();
        if (action == ContourPick.Keep) await KeepContourAsync(edges, component);
        else await RefinePhotoComponentAsync(edges, component, point);
    }

    private async Task KeepContourAsync(LayerContours edges, PolyPath64 component)
    {
        if (_busy || History is not { } history || !ReferenceEquals(history.Value, edges.Mask)) return;
        _pageTask = WithBusyAsync("Убираем отдельные фрагменты…", async ct =>
        {
            var kept = await Task.Run(() => MaskGeometry.KeepComponent(
                edges.Page.Data, edges.Mask, edges.Id, component, ct), ct);
            if (_closed) return;
            // KeepComponent returns the same instance when the layer had no other fragments.
            if (ReferenceEquals(kept, edges.Mask))
            {
                Status.Text = "Отдельных фрагментов в слое нет.";
                return;
            }
            history.Apply(kept, "Оставить связный контур");
            Changed();
            Status.Text = "Оставлен выбранный контур · " + OwnerTitle(edges.Id);
            await _maskTask;
        });
        await _pageTask;
    }

    private void ClearPhotoEdgePick()
    {
        // The pick state is captured before the reset, so the frame, the points and the status
        // change only when a pick was actually cancelled.
        var picking = PickingContour;
        _contourPick = ContourPick.None;
        _layerContours = null;
        DrawPhotoEdge(null);
        if (!picking) return;
        UpdateActiveObjectFrame();
        UpdatePhotoPoints();
        Status.Text = "Выбор контура отменён.";
    }

    private void CancelPhotoEdgePick()
    {
        ClearPhotoEdgePick();
        RefreshPhotoControls();
        RefreshSelectionCue();
    }

    private bool RefreshPhotoEdgeCue()
    {
        // Holding Shift with the photo tool shows the contour cue even outside pick mode, but
        // never while framing or repairing.
        var active = _tool == Tool.Photo && !_framingPhoto && _photoRepair is null &&
            (InputKeyboardSource.GetKeyStateForCurrentThread(VirtualKey.Shift) &
                Windows.UI.Core.CoreVirtualKeyStates.Down) != 0;
        var eligible = PickingContour || active;
        var candidate = eligible && !_closed && !_busy && _photoGesture is null &&
            _canvasPointer is { } point && GetLayerContours() is { } edges
                ? MaskGeometry.ComponentAt(edges.Tree, point)
                : null;
        DrawPhotoEdge(candidate);
        // The return value reports whether the cue is eligible, not whether a contour lies under
        // the pointer.
        return eligible;
    }

    private void DrawPhotoEdge(PolyPath64? component)
    {
        // Redrawing is skipped when the same component instance is already highlighted.
        if (PhotoEdgeHighlight is not { } path || ReferenceEquals(component, _highlightedPhotoEdge)) return;
        _highlightedPhotoEdge = component;
        if (component is null)
        {
            path.Data = null;
            return;
        }
        // EvenOdd makes inner rings of the component render as holes rather than filled areas.
        var geometry = new PathGeometry { FillRule = Microsoft.UI.Xaml.Media.FillRule.EvenOdd };
        // Contour coordinates are 10000 times canvas units, while canvas points are scaled by
        // _zoom alone. For example, X = 1,234,500 at zoom 2 draws at 246.9 px.
        var scale = _zoom / 10000d;
        foreach (var ring in MaskGeometry.ComponentRings(component))
        {
            // The first point of each ring starts the figure, and the rest form one closed
            // polyline.
            var figure = new PathFigure { StartPoint = new(ring[0].X * scale, ring[0].Y * scale), IsClosed = true };
            var points = new PointCollection();
            foreach (var point in ring.Skip(1)) points.Add(new(point.X * scale, point.Y * scale));
            figure.Segments.Add(new PolyLineSegment { Points = points });
            geometry.Figures.Add(figure);
        }
        path.Data = geometry;
    }

    private SpotImage? PhotoHoverTarget(CanvasPoint point)
    {
        // Hover previews are offered only for starting a new layer, so an active layer that
        // already has a photo disables them.
        if (_closed || _busy || _tool != Tool.Photo || _photoGesture is not null ||
            _framingPhoto || PickingContour || _editingPhotoPrompts || _photoRepair is not null ||
            _mode == PreviewMode.Mask ||
            _page is not { } page ||
            History is not { } history || history.Value.PhotoFor(_activeObjectId) is not null ||
            !CanStartPhotoAt(page, history.Value, point)) return null;
        return page.Data.TargetAt(point);
    }

    private void UpdatePhotoHover(CanvasPoint point)
    {
        if (PhotoHoverTarget(point) is not { } image || _page is not { } page)
        {
            ClearPhotoHover();
            return;
        }
        if (PhotoHoverAt(point, image) is not null) return;
        // A pending hover is not restarted for moves under 5 screen pixels on both axes. For
        // example, at zoom 2 a move of 2 canvas units is 4 px and is ignored.
        if (_photoHover is null && _photoHoverPoint is { } previous &&
            Math.Abs(point.X - previous.X) * _zoom < 5 &&
            Math.Abs(point.Y - previous.Y) * _zoom < 5) return;
        ClearPhotoHover();
        // Linking to the window lifetime lets closing the window cancel the preview.
        var cancellation = CancellationTokenSource.CreateLinkedTokenSource(_lifetime.Token);
        _photoHoverCancel = cancellation;
        _photoHoverPoint = point;
        _photoHoverTask = PreviewPhotoAsync(_photoHoverTask, page, image, point, cancellation);
    }
}
