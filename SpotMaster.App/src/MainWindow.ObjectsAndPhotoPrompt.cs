using Clipper2Lib;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Win32;
using VelvaZa.PdfCore.Documents;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Provider;
using Windows.System;
using Windows.UI.ViewManagement;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    // DataContextChanged fires for every buffered container, including the prepared item below the
    // viewport; request rendering only after a realized element reaches its visible scroll path.
    private void LayerThumbnailChanged(
        FrameworkElement sender,
        DataContextChangedEventArgs e)
    {
        if (sender.IsLoaded && e.NewValue is ObjectRow row)
            row.RequestThumbnail();
    }

    /// <summary>
    /// Fits the page into a 120 × 96 thumbnail and keeps its aspect ratio. For a 612 × 792 pt page
    /// the scale is min(0.196, 0.121) = 0.121, which gives 74 × 96. The clamps keep both sides at 1
    /// or more for extremely thin pages.
    /// </summary>
    private static async Task<WriteableBitmap> BuildLayerThumbnailAsync(
        PageData page,
        PageMask mask,
        string id)
    {
        double scale = Math.Min(120d / page.WidthPt, 96d / page.HeightPt);
        int width = Math.Clamp((int)Math.Round(page.WidthPt * scale), 1, 120);
        int height = Math.Clamp((int)Math.Round(page.HeightPt * scale), 1, 96);
        // The layer is shown in its current state, not its pre-edit state. Its edge and layer
        // options are reset so the thumbnail shows only the bare silhouette.
        PageMask silhouette = mask.PreviewObject(id, false) with
        {
            Edge = default,
            LayerOptions = PageMask.Empty.LayerOptions
        };
        // Rasterising runs off the UI thread. The WriteableBitmap is created after the await
        // because it has to be built on the UI thread.
        byte[] pixels = await Task.Run(
            () => MaskRaster.Render(page, width, height, silhouette, false));
        WriteableBitmap bitmap = new(width, height);
        // The pixels are copied into the buffer unchanged, so Render must return width × height
        // four-byte pixels in the bitmap's layout.
        using (Stream stream = bitmap.PixelBuffer.AsStream())
            stream.Write(pixels);
        // Without Invalidate the bitmap keeps showing its previous contents.
        bitmap.Invalidate();
        return bitmap;
    }

    private void NewManualMaskClick(object sender, RoutedEventArgs e)
    {
        if (_busy || History is not { } history
            || history.Value is not { } current
            || !current.CanAddManualMask)
            return;
        PageMask next = history.Value.AddManualMask(out var id);
        history.Apply(next, $"Новая маска · Маска {next.ManualMaskFor(id)!.Number}");
        SelectObject(id);
        if (_mode == PreviewMode.Mask && _tool is Tool.Objects or Tool.Brush or Tool.Eraser)
            SetView(PreviewMode.Overlay);
        Changed();
        RevealActiveMask();
        Status.Text = "Создан слой · " + OwnerTitle(id);
    }

    private void RevealActiveMask()
    {
        if (MaskObjectList.SelectedItem is not { } item) return;
        // Forces layout so that a row added in this pass has a container before ScrollIntoView
        // runs.
        MaskObjectList.UpdateLayout();
        MaskObjectList.ScrollIntoView(item);
    }
    private void StartObjectGesture(
        PointerRoutedEventArgs e,
        CanvasPoint point)
    {
        // Only one object gesture runs at a time. If capture fails, no gesture starts.
        if (_objectGesture is not null
            || !PageCanvas.CapturePointer(e.Pointer)) return;
        _objectGesture = (e.Pointer.PointerId, point, e.KeyModifiers, false);
        UpdateCandidate(point);
        RefreshSelectionCue();
    }
    private void MoveObjectGesture(
        PointerRoutedEventArgs e,
        CanvasPoint point)
    {
        if (_objectGesture is not { } gesture
            || gesture.Pointer != e.Pointer.PointerId)
            return;
        // Once the pointer moves beyond click distance, the gesture stays a drag even if it
        // returns to the start.
        bool dragged = gesture.Dragged || MovedBeyondClick(gesture.Start, point);
        _objectGesture = (gesture.Pointer, gesture.Start, gesture.Modifiers, dragged);
        PhotoBox box = DragBox(gesture.Start, ClampToPage(point));
        if (_objectTarget == ObjectTarget.Group && IsSelectionFrame(box))
            PlacePageBox(ObjectFrameOutline, box);
        else
            ObjectFrameOutline.Visibility = Visibility.Collapsed;
        // A drag drops the single-object hover so that a frame selection does not look like a
        // click on one object.
        if (dragged && HoveredObject is not null)
            ResetCandidate();
    }
    private void StopObjectGesture()
    {
        _objectGesture = null;
        ObjectFrameOutline.Visibility = Visibility.Collapsed;
    }
    private void EndObjectGesture(PointerRoutedEventArgs e)
    {
        if (_objectGesture is not { } gesture
            || gesture.Pointer != e.Pointer.PointerId) return;
        CanvasPoint point = ClampToPage(PointerLocation(e));
        // The gesture is cleared before capture is released, so anything reacting to the capture
        // loss finds no gesture in progress.
        StopObjectGesture();
        PageCanvas.ReleasePointerCapture(e.Pointer);
        e.Handled = true;
        // Capture is released and the event is handled even when the edit is refused, for example
        // while busy or after the tool changed.
        if (_busy || _tool != Tool.Objects
            || _page is not { Data: { } data }
            || History is not { } history) return;
        // The gesture is a click only if it never became a drag and also ends within click
        // distance of its start.
        if (!gesture.Dragged
            && !MovedBeyondClick(gesture.Start, point))
        {
            EditObjectAt(gesture.Start, gesture.Modifiers);
            return;
        }
        PhotoBox box = DragBox(gesture.Start, point);
        // Only the Group target accepts frame drags. For the other targets a drag that is not a
        // click does nothing.
        if (_objectTarget != ObjectTarget.Group || !IsSelectionFrame(box)) return;
        // Only objects lying wholly inside the frame are taken. Alt makes the frame remove them,
        // and Shift has no effect here.
        SpotObject[] selected = data.Objects.Where(shape => shape.IsInside(box)).ToArray();
        EditGroupedObjects(data, history, selected,
            gesture.Modifiers.HasFlag(VirtualKeyModifiers.Menu));
    }
    private void EditObjectAt(
        CanvasPoint point,
        VirtualKeyModifiers modifiers)
    {
        PagePreview? page = _page;
        MaskHistory? history = History;
        if (page is null || history is null)
            return;
        // Hover is recomputed at the click point because the stored candidate may be out of date.
        UpdateCandidate(point);
        SpotObject? shape = HoveredObject;
        if (shape is null)
        {
            // Stroke masks have no hidden vector exclusion. Match their rendered raster outline
            // so the same topmost-mask selection works above and below native editing.
            string? maskId = history.Value.FindDrawnMaskAt(point);
            if (maskId is null) return;
            SelectObject(maskId);
            RefreshObjectList(); RevealActiveMask(); RedrawMask(); return;
        }
        PageMask current = history.Value;
        ObjectTarget target = _objectTarget;
        // Alt always removes and Shift always adds. Otherwise Group toggles membership in the
        // active layer, Cutout toggles the exclusion, and ActiveLayer adds.
        bool remove = ObjectClickRemoves(
            current, shape.Id,
            modifiers.HasFlag(VirtualKeyModifiers.Shift),
            modifiers.HasFlag(VirtualKeyModifiers.Menu));
        if (target == ObjectTarget.Group)
        {
            EditGroupedObjects(page.Data, history, new[] { shape }, remove);
            return;
        }
        if (target == ObjectTarget.ActiveLayer)
        {
            // With no active layer, an ActiveLayer click changes nothing.
            if (_activeObjectId is { } objectLayerId)
                ApplyObjectToLayer(page.Data, history, objectLayerId, shape, remove);
            return;
        }
        PageMask next = current.SetVectorExclusion(shape.Id, remove);
        // An unchanged mask comes back as the same instance and is not recorded in history.
        if (ReferenceEquals(next, current)) return;
        history.Apply(next, "Выбор объекта PDF");
        // Cutouts apply across layers, so the whole mask is shown in Overlay.
        _showActiveOnly = _previewBeforeEdits = false;
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        Changed();
        Status.Text = remove
            ? "Вырез применён к отдельным слоям объектов и фото"
            : "Вырез снят";
    }
    private void ObjectMaskTargetChanged(object sender, RoutedEventArgs e)
    {
        _objectTarget = sender == ObjectActiveLayerTarget ? ObjectTarget.ActiveLayer
            : sender == ObjectCutoutTarget ? ObjectTarget.Cutout
            : ObjectTarget.Group;
        RefreshObjectSelection();
        RefreshSelectionCue();
    }
    private void RefreshObjectSelection()
    {
        if (_tool != Tool.Objects) return;
        PageMask? mask = History?.Value;
        bool canEditLayer = mask is not null && CanEditActiveObjectLayer(mask);
        ObjectActiveLayerTarget.IsEnabled = canEditLayer;
        // If the active layer can no longer be edited, the target falls back to Group so that a
        // disabled option is never left checked.
        if (!canEditLayer && _objectTarget == ObjectTarget.ActiveLayer)
            _objectTarget = ObjectTarget.Group;
        ObjectActionsButton.IsEnabled = !_busy;
        ObjectGroupTarget.IsChecked = _objectTarget == ObjectTarget.Group;
        ObjectActiveLayerTarget.IsChecked = _objectTarget == ObjectTarget.ActiveLayer;
        ObjectCutoutTarget.IsChecked = _objectTarget == ObjectTarget.Cutout;
        ObjectSelectionHelp.Text = _objectTarget switch
        {
            ObjectTarget.ActiveLayer =>
                "Щелчок добавляет контур. Alt + щелчок вычитает его.",
            ObjectTarget.Cutout =>
                "Щелчок создаёт или снимает вырез в отдельных слоях объектов и фото.",
            _ => canEditLayer
                ? "Щёлкните или обведите объекты целиком. Alt — убрать из маски."
                : mask is { IsBlank: true }
                    ? "Щёлкните или обведите объекты целиком. Будет создана маска."
                    : "Выберите маску в списке или нажмите «Новая маска».",
        };
        RefreshObjectCandidateFeedback();
    }
    /// <summary>
    /// Manual masks can always be edited. A photo layer can be edited only when it has a LayerId.
    /// </summary>
    private bool CanEditActiveObjectLayer(PageMask mask)
        => mask.ManualMaskFor(_activeObjectId) is not null
           || mask.PhotoFor(_activeObjectId)?.LayerId is not null;
    /// <summary>
    /// In Group mode a click applies only to an editable layer, or to a blank mask where a new mask
    /// will be created. Holding Alt blocks that creation, matching EditGroupedObjects.
    /// </summary>
    private bool CanApplyObjectAtPointer(PageMask mask)
        => _objectTarget != ObjectTarget.Group
           || CanEditActiveObjectLayer(mask)
           || (mask.IsBlank && !KeyIsDown(VirtualKey.Menu));
    private bool ObjectClickRemoves(
        PageMask mask,
        string id,
        bool shift,
        bool alt)
        => alt
           || (!shift
               && _objectTarget switch
               {
                   ObjectTarget.Group =>
                       mask.HasLayerVector(_activeObjectId, id),
                   ObjectTarget.Cutout =>
                       !mask.Excluded.Contains(id, StringComparer.Ordinal),
                   _ => false,
               });
    private void EditGroupedObjects(
        PageData page,
        MaskHistory history,
        IReadOnlyList<SpotObject> objects,
        bool remove)
    {
        if (objects.Count == 0)
        {
            Status.Text = "Обведите рамкой целые объекты PDF.";
            return;
        }
        PageMask current = history.Value;
        // When no layer can be edited, a new manual mask becomes the target, subject to the checks
        // below.
        bool createLayer = !CanEditActiveObjectLayer(current);
        string? targetId = createLayer ? null : _activeObjectId;
        if (createLayer)
        {
            // A new mask is only created here for an addition to a blank page mask;
            // Alt never creates an idle layer.
            if (remove || !current.IsBlank || !current.CanAddManualMask)
            {
                Status.Text = current.IsBlank && remove
                    ? "В маске пока нет объектов PDF."
                    : "Выберите маску в списке или нажмите «Новая маска».";
                return;
            }
        }
        try
        {
            PageMask edited = createLayer
                ? current.AddManualMask(out targetId!) : current;
            string id = targetId!;
            PageMask next = edited.SetLayerVectors(id, objects, !remove);
            // If none of the objects changes the layer, nothing is recorded and the status
            // explains why.
            if (ReferenceEquals(next, edited))
            {
                Status.Text = remove
                    ? "В этой маске нет выбранных объектов."
                    : "Выбранные объекты уже в маске.";
                return;
            }
            // A group can include hundreds of vector strokes; build its geometry before the
            // edit is recorded in history.
            MaskGeometry.Build(page, next.PreviewObject(id), false);
            // This is the change in the number of strokes, not in the number of objects. For
            // example, going from 12 strokes to 15, or from 15 back to 12, reports 3.
            int count = Math.Abs(next.StrokesFor(id).Length - edited.StrokesFor(id).Length);
            history.Apply(next, remove ? "Убрать контуры из маски" : "Добавить контуры в маску");
            SelectObject(id);
            _previewBeforeEdits = false;
            // The default preview is the print composition, which would hide a layer that is not
            // in print. Showing only the active layer keeps the edit visible.
            if (!next.IsInPrint(id)) _showActiveOnly = true;
            if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
            Changed();
            if (createLayer) RevealActiveMask();
            Status.Text = $"{OwnerTitle(id)} · {(remove ? "убрано" : "добавлено")} ({count})";
        }
        catch (InvalidDataException exception) { ShowOperationError("Не удалось изменить маску", exception.Message, InfoBarSeverity.Error); }
    }
    private void ApplyObjectToLayer(
        PageData page,
        MaskHistory history,
        string id,
        SpotObject vector,
        bool exclude)
    {
        try
        {
            // A null stroke means the object would not change the layer's coverage.
            MaskStroke? stroke = MaskGeometry.CreateObjectRegionEdit(page, history.Value, id, vector, exclude);
            if (stroke is null)
            {
                Status.Text = exclude ? "Объект не пересекается с маской слоя" : "Объект уже покрыт маской слоя";
                return;
            }
            PageMask next = history.Value.AddStroke(stroke, id);
            // The geometry is built before Apply, so an InvalidDataException leaves history
            // unchanged.
            MaskGeometry.Build(page, next.PreviewObject(id), false);
            history.Apply(next, "Правка контуром · " + OwnerTitle(id));
            _previewBeforeEdits = false;
            if (!next.IsInPrint(id)) _showActiveOnly = true;
            if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
            Changed();
            Status.Text = (exclude ? "Объект вычтен" : "Объект добавлен") + " · " + OwnerTitle(id);
        }
        catch (InvalidDataException exception) { ShowError(exception.Message); }
    }

    private void RemoveMaskClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _activeObjectId is not { } id
            || History is not { } history) return;
        PageMask next = history.Value.RemoveObject(id);
        // RemoveObject returns the same instance when the id is not part of the mask. Nothing is
        // recorded in that case.
        if (ReferenceEquals(next, history.Value)) return;
        history.Apply(next, "Удалить маску · " + OwnerTitle(id));
        Changed();
        // "shared-strokes" is the id of the common stroke set rather than a layer, so it gets its
        // own message.
        Status.Text = id == "shared-strokes" ? "Общие штрихи удалены" : "Слой удалён";
    }
    private string OwnerTitle(string id)
        => _objectRows.FirstOrDefault(row => row.Id == id)?.Title ?? "Вся маска";
    private string ObjectTitle(SpotObject shape)
        => History?.Value.OptionsFor(shape.Id).Name ?? DefaultObjectTitle(shape);
    private static string DefaultObjectTitle(SpotObject shape)
        => $"{(shape.Label == "Векторный объект" ? "Объект" : shape.Label)} {shape.Index + 1}";
    private PageMask PreviewMask(PageMask mask)
    {
        // An open photo repair preview replaces the committed mask in everything drawn below.
        PageMask pending = _photoRepair?.Preview ?? mask;
        // A single layer is isolated only while its row still exists. Otherwise the print
        // composition is shown.
        return (_showActiveOnly || _previewBeforeEdits)
            && _activeObjectId is { } id && pending.HasMaskRow(id)
            ? pending.PreviewObject(id, _previewBeforeEdits)
            : pending.ForPrint();
    }

    private void UpdateActiveObjectFrame()
    {
        // The frame is hidden first, so every early return leaves it hidden.
        ActiveObjectFrame.Visibility = Visibility.Collapsed;
        if (_mode == PreviewMode.Mask || PickingContour || _photoRepair is not null
            || _showActiveOnly || _previewBeforeEdits || _activeObjectId is not { } id
            || _page is not { } page || History is not { } history
            || !history.Value.HasObject(id))
            return;
        SpotObject? shape = page.Data.Objects.FirstOrDefault(shape => shape.Id == id);
        if (shape is not null)
        {
            // Bounds is read as left, top, right, bottom in page points.
            double[] area = shape.Bounds;
            PlaceFrame(area[0], area[1], area[2], area[3]);
            return;
        }
        PhotoMask? photo = history.Value.PhotoFor(id);
        if (photo is null) return;
        // A photo layer's frame spans all points of all its rings. A layer with no points gets no
        // frame.
        CanvasPoint[] mappedPoints = photo.Rings.SelectMany(static ring => ring).ToArray();
        if (mappedPoints.Length == 0) return;
        double left = mappedPoints.Min(static point => point.X);
        double top = mappedPoints.Min(static point => point.Y);
        double right = mappedPoints.Max(static point => point.X);
        double bottom = mappedPoints.Max(static point => point.Y);
        PlaceFrame(left, top, right, bottom);

        void PlaceFrame(double frameLeft, double frameTop, double frameRight, double frameBottom)
        {
            // Page points are multiplied by the zoom to get canvas coordinates.
            ActiveObjectFrame.Width = (frameRight - frameLeft) * _zoom;
            ActiveObjectFrame.Height = (frameBottom - frameTop) * _zoom;
            Canvas.SetLeft(ActiveObjectFrame, frameLeft * _zoom);
            Canvas.SetTop(ActiveObjectFrame, frameTop * _zoom);
            ActiveObjectFrame.Visibility = Visibility.Visible;
        }
    }

    private void PhotoClick(object sender, RoutedEventArgs e)
        => SetTool(Tool.Photo);

    private static SpotImage? PhotoTargetAt(
        PagePreview page,
        CanvasPoint point,
        PhotoMask? layer)
        => layer is null
            ? page.Data.TargetAt(point)
            : page.Data.TargetFor(layer.ImageId);

    private bool CanStartPhotoAt(
        PagePreview page,
        PageMask mask,
        CanvasPoint point)
    {
        if (!PhotoTool.IsEnabled || _framingPhoto) return false;
        PhotoMask? selected = mask.PhotoFor(_activeObjectId);
        // Clicks never replace a photo. After the first use that would be a surprising
        // destructive action; explicit "New photo" or "+Mask" selects empty-space placement.
        if (selected is null && (mask.Photos.Length >= 1000
            || (mask.Photos.Length > 0 && !_newPhotoRequested
                && mask.ManualMaskFor(_activeObjectId) is null)))
            return false;
        // A missing target counts as false.
        return PhotoTargetAt(page, point, selected)?.Contains(point) == true;
    }

    private void StartPhotoPrompt(PointerRoutedEventArgs e, bool remove)
    {
        if (_photoGesture is not null
            || _page is not { } page || History is not { } history) return;
        PhotoMask? selected = history.Value.PhotoFor(_activeObjectId);
        ManualMask? selectedManualMask =
            history.Value.ManualMaskFor(_activeObjectId);
        bool repairingPhoto = _photoRepair is not null;
        // During a photo repair the remove gesture is ignored, and a remove gesture while framing
        // cancels the frame. The checks below then set the mode priority: Shift edge pick, then
        // Ctrl or prompt editing for region edits.
        if (repairingPhoto && remove)
            return;
        bool bakingPreview = _framingPhoto;
        if (bakingPreview && remove)
        {
            CancelPhotoFrame();
            return;
        }
        bool edgePick = !bakingPreview && !remove
            && e.KeyModifiers.HasFlag(VirtualKeyModifiers.Shift);
        bool regionEdit = !bakingPreview && !edgePick
            && (_editingPhotoPrompts || e.KeyModifiers.HasFlag(VirtualKeyModifiers.Control));
        if (regionEdit && selected is null)
        {
            Status.Text = "Сначала выделите предмет обычным щелчком или рамкой.";
            return;
        }
        if (edgePick && selected is null)
        {
            Status.Text = "Выберите слой предмета для уточнения края.";
            return;
        }
        if (!bakingPreview && selected is null
            && (remove || (history.Value.Photos.Length > 0
                && !_newPhotoRequested && selectedManualMask is null)))
        {
            ShowError("Выберите слой предмета для правки или нажмите «Новый предмет».");
            return;
        }
        CanvasPoint start = PointerLocation(e);
        SpotImage? target = PhotoTargetAt(page, start, selected);
        if (target is null || !target.Contains(start))
        {
            ShowError(selected is null ? "Укажите предмет внутри изображения."
                : "Начните рамку внутри изображения выбранного предмета.");
            return;
        }
        // Capture must succeed before any view state changes, so a failed capture leaves the
        // preview untouched.
        if (!PageCanvas.CapturePointer(e.Pointer)) return;
        if (selected is not null && _previewBeforeEdits)
        {
            _previewBeforeEdits = false;
            RefreshObjectList();
            RedrawMask();
        }
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        PhotoDragOutline.Stroke = bakingPreview
                || repairingPhoto
                || (!remove && PhotoSubtractToggle.IsChecked != true)
            ? _addPhotoOutline : _removePhotoOutline;
        // Priority order is repair delete, then framing preview, then edge pick, then region, then
        // whole object.
        PhotoGestureAction action = repairingPhoto
            ? PhotoGestureAction.RepairFrame
            : bakingPreview ? PhotoGestureAction.Whole
            : edgePick ? PhotoGestureAction.RefineEdge
            : regionEdit ? PhotoGestureAction.ModelPoint
            : PhotoGestureAction.Object;
        // The hovered photo layer has to be read before ClearPhotoHover discards it. It is read
        // only for a fresh add with no layer selected.
        PhotoMask? dragTarget = action == PhotoGestureAction.Object
                && !remove && selected is null
            ? PhotoHoverAt(start, target)
            : null;
        ClearPhotoHover();
        _photoGesture = new PhotoGesture(
            start, target, selected, selectedManualMask, remove, action,
            dragTarget);
        RefreshSelectionCue();
    }
    private void MovePhotoPrompt(CanvasPoint start, CanvasPoint end)
        => PlacePageBox(PhotoDragOutline, DragBox(start, end));
    private void PlacePageBox(Rectangle outline, PhotoBox box)
    {
        outline.Width = (box.BottomRight.X - box.TopLeft.X) * _zoom;
        outline.Height = (box.BottomRight.Y - box.TopLeft.Y) * _zoom;
        Canvas.SetLeft(outline, box.TopLeft.X * _zoom);
        Canvas.SetTop(outline, box.TopLeft.Y * _zoom);
        outline.Visibility = Visibility.Visible;
    }
    private void CancelPhotoPrompt()
    {
        _photoGesture = null; PhotoDragOutline.Visibility = Visibility.Collapsed;
        RefreshSelectionCue();
    }
#if SPOTMASTER_FOREIGN_CODE // twin of EndPhotoGesture (MainWindow.Photos.cs) over PhotoGesture members that exist nowhere
    private async void FinishPhotoPrompt(PointerRoutedEventArgs e)
    {
        if (_photoGesture is not { } gesture || gesture.Pointer != e.Pointer.PointerId) return;
        // Clear only the released gesture and drag preview before awaiting the model. Another
        // complete gesture may safely start while this finalization is running.
        _photoGesture = null;
        PhotoDragOutline.Visibility = Visibility.Collapsed;
        // Capture is released only if it is still held, because it may already have been lost.
        if (PageCanvas.PointerCaptures?.Any(pointer
            => pointer.PointerId == e.Pointer.PointerId) == true)
            PageCanvas.ReleasePointerCapture(e.Pointer);
        e.Handled = true;
        try
        {
            if (_page is { } page && History is { } history)
            {
                if (gesture.Action == PhotoGestureAction.Region)
                {
                    bool remove = gesture.RemoveMode;
                    // When exactly one of left or right is still reported pressed at release, that
                    // button decides between add and remove, overriding the starting mode.
                    PointerPointProperties properties = e.GetCurrentPoint(PageCanvas).Properties;
                    if (properties is { IsLeftButtonPressed: true, IsRightButtonPressed: false })
                        remove = false;
                    else if (properties is { IsRightButtonPressed: true, IsLeftButtonPressed: false })
                        remove = true;
                    PhotoBox box = DragBox(gesture.Start, PointerLocation(e));
                    // The region edit goes to the layer that is active at release time.
                    PhotoMask? photo = history.Value.PhotoFor(_activeObjectId);
                    if (photo is not null)
                    {
                        await EditPhotoRegionAsync(page, history, photo,
                            page.Data.TargetFor(photo.ImageId)!, box, remove);
                    }
                }
                else if (gesture.Action == PhotoGestureAction.Object)
                {
                    bool remove = gesture.RemoveMode || gesture.DraggedObject is not null;
                    // Boxes that ObjectSpan rejects count as clicks and must end inside the image.
                    // The click point is the drag box centre when that box lies inside the image,
                    // otherwise the release point. Boxes that ObjectSpan accepts frame a whole
                    // subject.
                    PhotoBox box = DragBox(gesture.Start, PointerLocation(e));
                    if (remove && gesture.DraggedObject is not null)
                    {
                        // A successful drag is removal even if the pointer ended far outside.
                        // Ordinary outside clicks remain inert on this complete-object path.
                        if (history.Value.PhotoFor(gesture.DraggedObject.Id)
                            is { } draggedPhoto
                            && page.Data.TargetFor(draggedPhoto.ImageId) is { } draggedImage)
                            await RemovePhotoObjectAsync(page, history, draggedPhoto,
                                draggedImage, draggedPhoto.DetailArea());
                    }
                    else if (!remove && gesture.Target is not null
                        && !ObjectSpan(box, gesture.Target.Area,
                            ObjectCompletionMinimum(gesture.Target.Area))
                        && gesture.Target.Area.Contains(PointerLocation(e)))
                        await DetectPhotoObjectClickAsync(
                            page, history, gesture.Target,
                            gesture.Target.Area.Contains(DragBox(gesture.Start,
                                PointerLocation(e)))
                                ? DragBox(gesture.Start, PointerLocation(e)).Center
                                : PointerLocation(e));
                    else if (!remove && gesture.Target is not null
                        && ObjectSpan(box, gesture.Target.Area,
                            ObjectCompletionMinimum(gesture.Target.Area)))
                        await DetectPhotoObjectAsync(
                            page, history, gesture.Target, box,
                            remove);
                    else
                        ShowError("Укажите рамкой предмет или обычный щелчком покрытую точку.");
                }
                else if (gesture.Action == PhotoGestureAction.EdgePick)
                {
                    // Edge pick also uses the layer that is active at release time.
                    if (history.Value.PhotoFor(_activeObjectId)
                        is { } photo)
                        BeginLayerPhotoEdgePick(photo);
                    else
                        ShowError("Сначала выделите или рамкой обведите предмет целиком.");
                }
                else if (gesture.Action == PhotoGestureAction.Preview)
                    await BakePhotoPreviewAsync(page, history, PhotoBox.Create(
                        gesture.Start, PointerLocation(e)));
                else if (gesture.Action == PhotoGestureAction.Delete)
                {
                    // Cancel any unbaked selection preview before deleting: otherwise
                    // the stale refiner could later outlive the removal it was acting on.
                    await DeleteSelectedPhotoAsync(page, history);
                }
                else
                {
                    PointerPointProperties properties = e.GetCurrentPoint(PageCanvas).Properties;
                    bool remove = gesture.RemoveMode;
                    if (properties.IsLeftButtonPressed && !properties.IsRightButtonPressed) remove = false;
                    else if (properties.IsRightButtonPressed && !properties.IsLeftButtonPressed) remove = true;
                    await PredictPhotoPromptAsync(
                        PhotoBox.Create(gesture.Start, PointerLocation(e)),
                        remove);
                }
            }
        }
        catch (Exception exception) when (exception is not OutOfMemoryException) { ShowError(exception.Message); }
    }
#endif

    /// <summary>
    /// The segmenter works from the mask as it was when the click happened, and the result replaces
    /// it as a whole.
    /// </summary>
    private async Task CorrectPhotoClickAsync(
        PagePreview page,
        MaskHistory history,
        PhotoMask target,
        SpotImage image,
        CanvasPoint point,
        bool erase)
    {
        PdfSourceSession? source = _source;
        if (source is null) return;
        PageMask before = history.Value;
        string title = OwnerTitle(target.Id);
        // The work is stored in _pageTask so that other code can await the running canvas
        // operation.
        _pageTask = WithCanvasBusyAsync(
            erase ? "Убираем покрытие…" : "Добавляем покрытие…", point,
            async cancellation =>
            {
                PageMask next = await Task.Run(() => _segmenter.CorrectClickAsync(
                    source, page, image, before, target, point, erase, cancellation),
                    cancellation);
                // After the model returns, the window may already be closed. In that case history
                // and the UI are left untouched.
                if (_closed) return;
                // The same instance means the point did not change coverage, so nothing is
                // recorded.
                if (ReferenceEquals(next, before))
                {
                    Status.Text = erase ? "В этой точке нет покрытия · " + title
                        : "Эта точка уже покрыта · " + title;
                    return;
                }
                history.Apply(next, "Уточнение предмета · " + title);
                ShowUpdatedPhotoMask(target.Id);
                // A new PhotoMask instance for the layer means the subject was rebuilt within its
                // frame, rather than only having coverage painted.
                Status.Text = !ReferenceEquals(next.PhotoFor(target.Id), target)
                    ? "Предмет уточнён в рамке · " + title
                    : (erase ? "Покрытие убрано" : "Покрытие добавлено") + " · " + title;
                // Awaiting the pending mask redraw keeps the canvas busy until the updated layer
                // is drawn.
                await _maskTask;
            });
        await _pageTask;
    }

    private async Task EditPhotoRegionAsync(
        PagePreview page,
        MaskHistory history,
        PhotoMask photo,
        SpotImage image,
        PhotoBox box,
        bool remove)
    {
        PageMask before = history.Value;
        string title = OwnerTitle(photo.Id);
        _pageTask = WithCanvasBusyAsync("Уточняем область…",
            PhotoCenter(box), async cancellation =>
            {
                MaskStroke? stroke = await Task.Run(() =>
                {
                    PhotoMask prediction = _segmenter.Predict(
                        page, image, [], box, cancellation, null, box);
                    return MaskGeometry.CreatePhotoRegionEdit(
                        page.Data, before, photo.Id, box, prediction.Rings, remove,
                        cancellation);
                }, cancellation);
                if (_closed) return;
                if (stroke is null)
                {
                    Status.Text = "Рамка не изменила покрытие · " + title;
                    return;
                }
                // The stroke is applied to the same snapshot it was computed from.
                history.Apply(before.AddStroke(stroke, photo.Id),
                    "Правка области · " + title);
                ShowUpdatedPhotoMask(photo.Id);
                Status.Text = (remove ? "Область убрана" : "Область добавлена")
                    + " · " + title;
                await _maskTask;
            });
        await _pageTask;
    }

    private IEnumerable<PhotoMask> MergeablePhotoLayers(PageMask mask, string id)
    {
        PhotoMask? target = mask.PhotoFor(id);
        return target is null
            ? []
            : mask.Photos.Where(photo => photo.Id != target.Id
                    && photo.ImageId == target.ImageId
                    && mask.IsInPrint(photo.Id) == mask.IsInPrint(target.Id));
    }

    private async void MergePhotoLayersClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _page is not { } page || History is not { } history
            || history.Value.PhotoFor(_activeObjectId) is not { } active
            || history.Value.ManualMaskFor(_activeObjectId) is not null
            || MergeablePhotoLayers(history.Value, _activeObjectId!) is not { } others
            || !others.Any()) return;
        PhotoMask[] sources = others.ToArray();
        if (Content.XamlRoot is not { } root) return;
        ContentDialog dialog = new()
        {
            XamlRoot = root,
            Title = "Объединить слои фото?",
            Content = $"В текущий слой будут включены ещё {sources.Length:N0}. "
                + "Исходные слои удалятся, но любой из них можно вернуть отменой.",
            PrimaryButtonText = "Объединить",
            CloseButtonText = "Отмена",
            DefaultButton = ContentDialogButton.Primary
        };
        dialog.Resources["ContentDialogMaxWidth"] = 460;
        if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;
        // The layers are folded into the active one together. A single history entry is
        // recorded, so one undo restores them all.
        PageMask next = MaskGeometry.MergePhotoLayers(page.Data, history.Value, active.Id,
            sources.Select(photo => photo.Id).ToHashSet(StringComparer.Ordinal), CancellationToken.None);
        history.Apply(next, "Объединить слои фото · " + OwnerTitle(active.Id));
        Changed();
        // The count includes the active layer. Merging 3 others reports 4.
        Status.Text = "Объединено слоёв · " + (1 + sources.Length);
    }

    private async void RefinePhotoClick(object sender, RoutedEventArgs e)
    {
        if (_busy) return;
        // Framing and prompt editing modes end before refining starts.
        _framingPhoto = false;
        _editingPhotoPrompts = false;
        RefreshPhotoControls();
        // A second click while a contour is being picked cancels the pick.
        if (PickingContour) { CancelPhotoEdgePick(); return; }
        if (GetLayerContours() is not { } layerContours
            || layerContours.Mask.PhotoFor(layerContours.Id) is not { } photo)
            return;
        if (layerContours.Tree.Count == 0)
        {
            Status.Text = "В выбранном слое нет контура для уточнения.";
            return;
        }
        // A lone contour is refined straight away. With several, the user has to pick one on the
        // canvas.
        PolyPath64? single = layerContours.Single;
        if (single is not null)
        {
            await RefinePhotoComponentAsync(layerContours, single, PhotoCenter(photo.DetailArea()));
            return;
        }
        StartContourPick(ContourPick.Refine, layerContours.Id);
    }
}
