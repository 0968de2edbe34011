using Microsoft.UI;
using Microsoft.UI.Composition;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.Web.WebView2.Core;
using VelvaZa.PdfCore.Geometry;
using Windows.Foundation;

namespace SpotMaster.App
{
    public sealed partial class MainWindow
    {
        private async void AutomaticWhiteClick(object sender, RoutedEventArgs args)
            => await CalculateAutomaticWhiteAsync();

#if SPOTMASTER_FOREIGN_CODE // twin of CalculateAutomaticWhiteAsync in MainWindow.ProjectsAndAutoWhite.cs over types of another version
        private async Task CalculateAutomaticWhiteAsync(
            CanvasPoint? sample = null,
            bool? withoutWhite = null,
            bool? clearBackground = null)
        {
            // Page, source, material and settings are captured before the busy task starts, so the
            // background calculation uses the state at the moment of the click.
            PagePreview page = _page!;
            var source = _source;
            var material = History?.Value.Material;
            if (source is null || material is null) return;
            UnderbaseSettings settings = CurrentUnderbaseSettings();
            // A null argument keeps the material's own island setting, while an explicit value
            // overrides it for this run only.
            PageSettings pageSettings = material.WithWhite(withoutWhite ?? material.WithoutWhiteInIslands);
            bool mixedWhiteIslands = !pageSettings.WithoutWhiteInIslands;
            bool clearedBackground = clearBackground ?? pageSettings.ClearBackground;
            var solidObjects = History?.Value.Objects
                .Where(candidate => candidate.Kind == ObjectKind.Solid)
                .Select(candidate => candidate.AreaId).ToHashSet();
            _pageTask = WithBusyAsync("Считаем белую подложку…", async ct =>
            {
                using System.Drawing.Bitmap raster = await page.RenderForUnderbaseAsync(source, ct);
                // The raster analysis runs off the UI thread and observes the same cancellation
                // token.
                StockWhiteCoverage coverage = await Task.Run(
                    () => StockWhiteRaster.Calculate(page.Data, raster, settings, ct, material.SampledColor ? material.Rgb : null,
                        mixedWhiteIslands, true,
                        printWhiteBorder: pageSettings.PrintWhiteBorder,
                        forcedWhitePoints: material.ForcedWhitePoints,
                        removedWhitePoints: material.RemovedWhitePoints,
                        sample: sample, clearBackground: clearedBackground, allWhite: pageSettings.AllWhite,
                        solidObjects: solidObjects),
                    ct);
                // The window may have closed while the calculation was awaited, so the UI is not
                // touched after that.
                if (_closed) return;
                _chokedWhite = coverage.Choked;
                _thinWhite = coverage.Thin;
                // The view is switched before drawing, because DrawWhiteLoss shows outlines only
                // in Overlay mode.
                SetView(PreviewMode.Overlay);
                DrawWhiteLoss();
                Status.Text = clearedBackground
                    ? "Белой краской повторно закрашено только поле, видимое через прозрачные зоны макета. Внутренние промежутки остаются открытыми."
                    : "Белая подложка обновлена в рамках текущей материальной задачи и печатной области.";
            });
            await _pageTask;
        }
#endif

        private UnderbaseSettings CurrentUnderbaseSettings()
        {
            UnderbaseSettings defaults = UnderbaseSettings.Default;
            return new UnderbaseSettings(
                ValueOr(AutomaticWhiteChoke, defaults.ChokeMm),
                ValueOr(AutomaticWhiteMinimum, defaults.MinimumDetailMm));
        }

        /// <summary>
        /// A cleared NumberBox reports NaN, so non-finite input falls back to the default. Typed
        /// values are clamped to the box's own range.
        /// </summary>
        private static double ValueOr(Microsoft.UI.Xaml.Controls.NumberBox input, double fallback)
            => double.IsFinite(input.Value) ? Math.Clamp(input.Value, input.Minimum, input.Maximum) : fallback;

        /// <summary>
        /// The profile lives in the parent of the work directory, not inside it.
        /// </summary>
        private static string MachineProfilePath => Path.Combine(
            Path.GetDirectoryName(PagePreview.WorkDirectory)!, "white-machine-profile.json");

        /// <summary>
        /// A missing, unreadable or malformed profile file yields the default settings instead of
        /// an error.
        /// </summary>
        private static UnderbaseSettings ReadMachineProfile()
        {
            try
            {
                return File.Exists(MachineProfilePath)
                    ? System.Text.Json.JsonSerializer.Deserialize<UnderbaseSettings>(File.ReadAllText(MachineProfilePath))
                    : UnderbaseSettings.Default;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
            {
                return UnderbaseSettings.Default;
            }
        }

        private void SaveMachineProfileClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The directory is created first. CreateDirectory does nothing if it already
                // exists.
                Directory.CreateDirectory(Path.GetDirectoryName(MachineProfilePath)!);
                File.WriteAllText(MachineProfilePath,
                    System.Text.Json.JsonSerializer.Serialize(CurrentUnderbaseSettings()));
                Status.Text = "Профиль машины сохранён.";
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                Status.Text = "Не удалось сохранить профиль машины.";
            }
        }

        private async void ShowWhiteLossClick(object sender, RoutedEventArgs e)
        {
            WhiteSettingsButton.Flyout.Hide();
            if (_busy || _closed || _page is not { } page || _source is not { } source ||
                History?.Value.Material is not { } material)
                return;
            // The button works as a toggle: when loss outlines are already shown, it clears them
            // and does nothing else.
            if (_chokedWhite.Length > 0 || _thinWhite.Length > 0)
            {
                ClearWhiteLoss();
                return;
            }
            UnderbaseSettings settings = CurrentUnderbaseSettings();
            _pageTask = WithBusyAsync("Проверяем тонкие детали…", async ct =>
            {
                using var raster = await page.RenderForUnderbaseAsync(source, ct);
                StockWhiteCoverage coverage = await Task.Run(() => StockWhiteRaster.Calculate(page.Data, raster, settings, ct,
                    material.SampledColor ? material.Rgb : null, !material.WithoutWhiteInIslands,
                    true, false, null), ct);
                if (_closed) return;
                _chokedWhite = coverage.Choked;
                _thinWhite = coverage.Thin;
                SetView(PreviewMode.Overlay);
                DrawWhiteLoss();
                Status.Text = "Красным показаны потери на обжиме и очистке, оранжевым — тонкие тёмные детали без White.";
            });
            await _pageTask;
        }

        private void ClearWhiteLoss()
        {
            _chokedWhite = Array.Empty<CanvasPoint[]>();
            _thinWhite = Array.Empty<CanvasPoint[]>();
            DrawWhiteLoss();
        }

        private void DrawWhiteLoss()
        {
            // Outlines are drawn only in Overlay mode and only when there are points to draw.
            // Otherwise the path is emptied.
            ChokedWhitePath.Data = _mode == PreviewMode.Overlay && _chokedWhite.Length > 0 ? HoverGeometry(_chokedWhite) : null;
            ThinWhitePath.Data = _mode == PreviewMode.Overlay && _thinWhite.Length > 0 ? HoverGeometry(_thinWhite) : null;
        }

        /// <summary>
        /// This relies on _candidate staying in range. Every replacement of _candidates resets it
        /// to 0.
        /// </summary>
        private SpotObject? HoveredObject => _candidates.Length == 0 ? null : _candidates[_candidate];

        private bool HoverRemovesObject
        {
            get
            {
                if (_tool != Tool.Objects || HoveredObject is not { } candidate || History is not { } history)
                    return false;
                return ObjectClickRemoves(
                    history.Value,
                    candidate.Id,
                    KeyIsDown(Windows.System.VirtualKey.Shift),
                    KeyIsDown(Windows.System.VirtualKey.Menu));
            }
        }

        private CanvasPoint PointerLocation(PointerRoutedEventArgs e)
        {
            Point point = e.GetCurrentPoint(PageCanvas).Position;
            // Pointer pixels are divided by zoom to give page points. AtZoom does the reverse.
            return new CanvasPoint(point.X / _zoom, point.Y / _zoom);
        }

        private async void PagePressed(object sender, PointerRoutedEventArgs e)
        {
            if (_busy || _page is null || History is null) return;
            PageCanvas.Focus(FocusState.Pointer);
            if (_tool == Tool.Probe)
            {
                _canvasPointer = PointerLocation(e);
                RefreshProbeReading();
                e.Handled = true;
                return;
            }
            var properties = e.GetCurrentPoint(PageCanvas).Properties;
            if (PickingContour)
            {
                if (properties.IsLeftButtonPressed || properties.IsRightButtonPressed)
                {
                    e.Handled = true;
                    // A left click applies the contour at the pointer, and a right click cancels
                    // the pick.
                    if (properties.IsLeftButtonPressed) await ApplyContourAtAsync(PointerLocation(e));
                    else CancelPhotoEdgePick();
                }
                return;
            }
            if (_tool == Tool.SelectiveWhite)
            {
                if (properties.IsLeftButtonPressed || properties.IsRightButtonPressed)
                    StartWhiteSelectionGesture(e, properties.IsRightButtonPressed ||
                        e.KeyModifiers.HasFlag(Windows.System.VirtualKeyModifiers.Menu));
                return;
            }
            if (_tool == Tool.Material)
            {
                if (properties.IsLeftButtonPressed) await StartMaterialGestureAsync(e);
                return;
            }
            if (_tool == Tool.Region)
            {
                if (properties.IsLeftButtonPressed || properties.IsRightButtonPressed)
                {
                    e.Handled = true;
                    StartRegionGesture(e, properties.IsRightButtonPressed ||
                        e.KeyModifiers.HasFlag(Windows.System.VirtualKeyModifiers.Menu));
                }
                return;
            }
            if (_tool == Tool.Photo)
            {
                if (properties.IsLeftButtonPressed || properties.IsRightButtonPressed)
                {
                    e.Handled = true;
                    if (_photoRepair?.Frame is not null)
                        await AddRepairPointAsync(PointerLocation(e),
                            properties.IsRightButtonPressed);
                    else StartPhotoPrompt(e, properties.IsRightButtonPressed);
                }
                return;
            }
            if (_tool == Tool.Objects && properties.IsRightButtonPressed)
            {
                UpdateCandidate(PointerLocation(e));
                if (_candidates.Length > 1)
                {
                    // Right-click cycles through the objects under the pointer, wrapping from the
                    // last back to the first.
                    _candidate = (_candidate + 1) % _candidates.Length;
                    DrawCandidate();
                }
                RefreshSelectionCue();
                e.Handled = true;
                return;
            }
            // Every branch below this point handles only the left button.
            if (!properties.IsLeftButtonPressed) return;
            if (_tool == Tool.Hand)
            {
                StartHandDrag(e);
                return;
            }
            CanvasPoint point = PointerLocation(e);
            if (_tool == Tool.FindStroke)
            {
                FindStrokeAt(point);
                e.Handled = true;
                return;
            }
            if (_tool == Tool.Objects)
            {
                StartObjectGesture(e, point);
                e.Handled = true;
                return;
            }
            // If capture fails, no stroke starts, so a release outside the canvas cannot leave a
            // stroke half open.
            if (!PageCanvas.CapturePointer(e.Pointer)) return;
            if (ShowMasks.IsChecked != true)
            {
                ShowMasks.IsChecked = true;
                RedrawMask();
            }
            // With no active object, strokes belong to "shared-strokes". It is selected explicitly
            // when it is excluded from print.
            if (_activeObjectId is null && !History.Value.IsInPrint("shared-strokes")) SelectObject("shared-strokes");
            bool activeExcluded = _activeObjectId is { } activeObject && !History.Value.IsInPrint(activeObject);
            // When the stroke target is hidden by the before-edits preview or excluded from print,
            // the view switches to the active mask only, so the stroke stays visible.
            if (_previewBeforeEdits || (activeExcluded && !_showActiveOnly))
            {
                _previewBeforeEdits = false;
                _showActiveOnly = true;
                RefreshObjectList();
                SetView(PreviewMode.Overlay);
            }
            if (_mode is PreviewMode.Source or PreviewMode.Stock) SetView(PreviewMode.Overlay);
            _eraseStroke = _tool == Tool.Eraser;
            // Brush size is in millimetres and the page is in points, at 72 pt per 25.4 mm. For
            // example, a 5 mm brush is 5 × 72 / 25.4 ≈ 14.17 pt, drawn 28.35 px wide at zoom 2.
            _strokeDiameter = BrushSize.Value * 72 / 25.4;
            point = ClampToPage(point);
            // The owner is fixed when the stroke starts, so changing the selection during the drag
            // does not move the stroke to another object.
            _strokeObjectId = _activeObjectId;
            _stroke = new List<CanvasPoint> { point };
            _canvasPointer = point;
            RefreshBrushTip();
            // The second point sits 0.001 pt away so the polyline has a segment and a click
            // without movement still shows a mark.
            StrokePreview.Points = new PointCollection { AtZoom(point), AtZoom(new CanvasPoint(point.X + 0.001, point.Y)) };
            StrokePreview.StrokeThickness = _strokeDiameter * _zoom;
            StrokePreview.Stroke = new SolidColorBrush(_eraseStroke
                ? ColorHelper.FromArgb(150, 247, 129, 128) : ColorHelper.FromArgb(163, 187, 120, 229));
            StrokePreview.Visibility = Visibility.Visible;
            e.Handled = true;
        }

        private void PageMoved(object sender, PointerRoutedEventArgs e)
        {
            if (_page is null) return;
            CanvasPoint point = PointerLocation(e);
            _canvasPointer = point;
            if (_busy) return;
            if (_tool == Tool.Probe)
            {
                RefreshProbeReading();
                return;
            }
            if (_tool == Tool.Material)
            {
                MoveMaterialGesture(e, point);
                return;
            }
            if (_tool == Tool.SelectiveWhite)
            {
                if (_whiteSelectionGesture is not null)
                    MoveWhiteSelectionGesture(e, point);
                else UpdateWhiteFragmentHover(point);
                return;
            }
            if (PickingContour)
            {
                RefreshSelectionCue();
                return;
            }
            if (_handDrag is { } hand)
            {
                MoveHandDrag(hand, e);
                return;
            }
            RefreshBrushTip();
            if (_objectGesture is not null)
                MoveObjectGesture(e, point);
            else if (_regionGesture is not null)
                MoveRegionGesture(e, point);
            else if (_tool == Tool.Region)
                UpdateRegionHover(point);
            else if (_photoGesture is { } photo)
            {
                // A model-point gesture places a point and does not drag a frame.
                if (photo.Action != PhotoGestureAction.ModelPoint)
                    MovePhotoPrompt(photo.Start, ClampToPhoto(ClampToPage(point), photo.Image));
            }
            else if (_stroke is not null)
            {
                point = ClampToPage(point);
                CanvasPoint last = _stroke[^1];
                double dx = point.X - last.X, dy = point.Y - last.Y;
                // A point is added only after the pointer moves at least one screen pixel;
                // comparing squared lengths avoids a square root. At zoom 2, a move of 0.5 pt is
                // exactly 1 px.
                if ((dx * dx + dy * dy) * _zoom * _zoom >= 1)
                {
                    _stroke.Add(point);
                    StrokePreview.Points.Add(AtZoom(point));
                }
            }
            else if (_tool == Tool.Objects) UpdateCandidate(point);
            else if (_tool == Tool.Photo) UpdatePhotoHover(point);
            RefreshSelectionCue();
        }

        private void PageReleased(object sender, PointerRoutedEventArgs e)
        {
            if (_handDrag is { } hand)
            {
                EndHandDrag(hand, e);
                return;
            }
            if (_whiteSelectionGesture is not null)
            {
                EndWhiteSelectionGesture(e);
                return;
            }
            if (_materialGesture is not null)
            {
                EndMaterialGesture(e);
                return;
            }
            if (_objectGesture is not null)
            {
                EndObjectGesture(e);
                return;
            }
            if (_regionGesture is not null)
            {
                EndRegionGesture(e);
                return;
            }
            if (_photoGesture is not null)
            {
                EndPhotoGesture(e);
                return;
            }
            if (_stroke is not { } stroke) return;
            CanvasPoint end = ClampToPage(PointerLocation(e));
            // The release point closes the stroke unless it repeats the last sampled point.
            if (stroke[^1] != end) stroke.Add(end);
            string? targetObject = _strokeObjectId;
            StopStroke();
            PageCanvas.ReleasePointerCapture(e.Pointer);
            if (History is { } history)
            {
                PageMask next = history.Value;
                // Painting with no active object on a blank mask first creates a manual mask, so
                // the stroke has an owner. Erasing never does this.
                bool createsEmptyOverlay = !_eraseStroke && targetObject is null && next.IsBlank;
                if (createsEmptyOverlay)
                    next = next.AddManualMask(out targetObject);
                next = next.AddStroke(new MaskStroke(stroke.ToArray(), _strokeDiameter, _eraseStroke),
                    targetObject);
                // If the stroke leaves the mask equal to the current value, no history entry is
                // recorded and the status is left unchanged.
                if (next == history.Value) return;
                history.Apply(next, (_eraseStroke ? "Ластик" : "Мазок кистью") + " · " + OwnerTitle(targetObject ?? "shared-strokes"));
                // The selection and reveal run only after Apply, so they act on the state that
                // holds the mask created above.
                if (createsEmptyOverlay) SelectObject(targetObject);
                Changed();
                if (createsEmptyOverlay) RevealActiveMask();
                Status.Text = (_eraseStroke ? "Ластик" : "Кисть") + " · " + OwnerTitle(targetObject ?? "shared-strokes");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Losing capture drops the stroke and photo prompt outright. Other gestures are stopped
        /// only when they belong to the pointer that lost capture.
        /// </summary>
        private void PageCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            if (_handDrag?.PointerId == e.Pointer.PointerId) _handDrag = null;
            StopStroke();
            CancelPhotoPrompt();
            if (_objectGesture?.Pointer == e.Pointer.PointerId)
                StopObjectGesture();
            if (_regionGesture?.Pointer == e.Pointer.PointerId)
                CancelRegionGesture();
            if (_whiteSelectionGesture?.Pointer == e.Pointer.PointerId)
                StopWhiteSelectionGesture();
            if (_materialGesture?.Pointer == e.Pointer.PointerId)
            {
                _materialGesture = null;
                DrawMaterialBox();
            }
        }

        private void StopStroke()
        {
            _stroke = null;
            _strokeObjectId = null;
            StrokePreview.Visibility = Visibility.Collapsed;
            StrokePreview.Points.Clear();
        }

        private Point AtZoom(CanvasPoint point) => new(point.X * _zoom, point.Y * _zoom);

        /// <summary>
        /// _page must be set; coordinates are clamped to 0…WidthPt and 0…HeightPt.
        /// </summary>
        private CanvasPoint ClampToPage(CanvasPoint point) => new(Math.Clamp(point.X, 0, _page!.Data.WidthPt), Math.Clamp(point.Y, 0, _page.Data.HeightPt));

        /// <summary>
        /// A gesture counts as a drag after 8 screen pixels on either axis. At zoom 0.5 that is 16
        /// pt on the page.
        /// </summary>
        private bool MovedBeyondClick(CanvasPoint start, CanvasPoint end) =>
            Math.Abs(end.X - start.X) * _zoom >= 8 || Math.Abs(end.Y - start.Y) * _zoom >= 8;

        /// <summary>
        /// A photo frame needs at least 8 screen pixels in both width and height.
        /// </summary>
        private bool IsSelectionFrame(PhotoBox box)
            => (box.BottomRight.X - box.TopLeft.X) * _zoom >= 8
                && (box.BottomRight.Y - box.TopLeft.Y) * _zoom >= 8;

        private void PageEntered(object sender, PointerRoutedEventArgs e)
        {
            if (_page is null) return;
            _canvasPointer = PointerLocation(e);
            RefreshProbeReading();
            RefreshBrushTip();
            if (!PickingContour && !_busy && _tool == Tool.Objects) UpdateCandidate(_canvasPointer.Value);
            if (!PickingContour && _tool == Tool.Region) UpdateRegionHover(_canvasPointer.Value);
            if (!PickingContour && _tool == Tool.Photo) UpdatePhotoHover(_canvasPointer.Value);
            if (_tool == Tool.SelectiveWhite) UpdateWhiteFragmentHover(_canvasPointer.Value);
            RefreshSelectionCue();
        }

        private void PageExited(object? sender, PointerRoutedEventArgs? e)
        {
            _canvasPointer = null;
            RefreshProbeReading();
            ClearRegionHover();
            ClearPhotoHover();
            ClearWhiteFragmentHover();
            RefreshBrushTip();
            RefreshSelectionCue();
            // Candidates are kept while a stroke is in progress.
            if (_stroke is null) ResetCandidate();
        }

        private void RefreshSelectionCue()
        {
            if (SelectionCue is null) return;
            if (_photoHoverPoint is not null && (_canvasPointer is not { } reset ||
                PhotoHoverTarget(reset) is null)) ClearPhotoHover();
            bool photoEdgeVisible = RefreshPhotoEdgeCue();
            bool visible = !photoEdgeVisible && _photoRepair is null && !_busy && !_closed && _photoGesture is null
                && _mode != PreviewMode.Mask
                && _canvasPointer is { } point && _page is not null && History is not null
                && point.X >= 0 && point.Y >= 0
                && point.X <= _page.Data.WidthPt && point.Y <= _page.Data.HeightPt
                && (_tool == Tool.Objects && _objectGesture is not { Dragged: true } &&
                       _lastPointer == point && HoveredObject is not null && CanApplyObjectAtPointer(History.Value)
                    || (_tool == Tool.Photo && CanStartPhotoAt(_page, History.Value, point))
                    || (_tool == Tool.Region && _regionGesture is null && _regionHover is not null));
            SelectionCue.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            if (!visible) return;
            bool removes = HoverRemovesObject;
            var removalBrush = _eraseTip;
            SelectionCueSign.Stroke = SelectionCue.BorderBrush =
                removes ? removalBrush : _addObjectOutline;
            SelectionCueVertical.Visibility = removes
                ? Visibility.Collapsed : Visibility.Visible;
            Point at = AtZoom(_canvasPointer!.Value);
            // The cue sits just right of and below the pointer, inside the page border. Math.Max
            // keeps the upper bound at least 0, because Math.Clamp throws when min exceeds max,
            // which happens when the cue is wider than the border.
            Canvas.SetLeft(SelectionCue, Math.Clamp(at.X + 11, 0,
                Math.Max(0, PageBorder.Width - SelectionCue.Width)));
            Canvas.SetTop(SelectionCue, Math.Clamp(at.Y + 13, 0,
                Math.Max(0, PageBorder.Height - SelectionCue.Height)));
        }

        private void RefreshBrushTip()
        {
            if (BrushTip is null) return;
            if (_busy || PickingContour || _tool is not (Tool.Brush or Tool.Eraser) ||
                _canvasPointer is not { } point || _page is null ||
                point.X < 0 || point.Y < 0 ||
                point.X > _page.Data.WidthPt || point.Y > _page.Data.HeightPt)
            {
                BrushTip.Visibility = Visibility.Collapsed;
                return;
            }
            // While a stroke is in progress, the tip uses the diameter fixed at its start, so
            // moving the slider mid-stroke does not resize it.
            double diameter = (_stroke is not null ? _strokeDiameter : BrushSize.Value * 72 / 25.4) * _zoom;
            // The tip is kept at least 2 px wide so it stays visible at low zoom.
            BrushTip.Width = BrushTip.Height = Math.Max(2, diameter);
            Canvas.SetLeft(BrushTip, point.X * _zoom - BrushTip.Width / 2);
            Canvas.SetTop(BrushTip, point.Y * _zoom - BrushTip.Height / 2);
            BrushTipOutline.Stroke = _tool == Tool.Eraser ? _eraseTip : _paintTip;
            BrushTip.Visibility = Visibility.Visible;
        }

        private void ResetCandidate()
        {
            _lastPointer = null;
            _candidates = Array.Empty<SpotObject>();
            _candidate = 0;
            DrawCandidate();
        }

        private void UpdateCandidate(CanvasPoint point)
        {
            // Hover at the same point keeps the current candidate and cycle position.
            if (_page is null || point == _lastPointer) return;
            _lastPointer = point;
            // Candidates are ordered by descending Index, so the first one is the object with the
            // highest Index.
            SpotObject[] next = _page.Data.Objects.Where(o => o.Contains(point)).OrderByDescending(o => o.Index).ToArray();
            // An unchanged candidate set keeps the position reached by right-click cycling.
            if (next.SequenceEqual(_candidates)) return;
            _candidates = next;
            _candidate = 0;
            DrawCandidate();
        }

        private void DrawCandidate()
        {
            if (!PickingContour && _tool == Tool.Objects && HoveredObject is { } candidate && _mode != PreviewMode.Mask)
            {
                var geometry = new PathGeometry { FillRule = FillRule.EvenOdd };
                foreach (double[][] ring in candidate.Rings)
                {
                    // Rings with fewer than three points cannot enclose an area. EvenOdd filling
                    // leaves inner rings as holes.
                    if (ring.Length < 3) continue;
                    var figure = new PathFigure { StartPoint = new Point(ring[0][0] * _zoom, ring[0][1] * _zoom), IsClosed = true, IsFilled = true };
                    foreach (double[] point in ring.Skip(1)) figure.Segments.Add(new LineSegment { Point = new Point(point[0] * _zoom, point[1] * _zoom) });
                    geometry.Figures.Add(figure);
                }
                HoverPath.Data = geometry;
            }
            else HoverPath.Data = null;
            RefreshObjectCandidateFeedback();
        }
    }
}
