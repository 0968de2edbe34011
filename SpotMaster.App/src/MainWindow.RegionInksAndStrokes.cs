/*
 * Handles three canvas features: picking a contiguous colour region to add to, subtract from or
 * replace mask coverage; switching the ink (separation) edited on each page; and finding and
 * removing single strokes. A region gesture starts in StartRegionGesture, previews its drag box in
 * MoveRegionGesture and finishes in EndRegionGesture. That last step either stores a search limit
 * box or passes the click point to ApplyRegionAsync. Each page keeps one history per ink: the
 * active one lives in _pages, and the others are parked in _otherInks under their ink names.
 * Stroke finding cycles through overlapping hits on repeated clicks, and keeps _selectedStroke in
 * step with StrokeList.
 */
using System.Buffers.Binary;
using System.Formats.Asn1;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using Clipper2Lib;
using Microsoft.ML.OnnxRuntime;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.Web.WebView2.Core;
using VelvaZa.Color;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Geometry;
using Windows.ApplicationModel.DataTransfer;
using Windows.Graphics;
using Windows.Security.Credentials.UI;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    /// <summary>
    /// Builds a filled even-odd path from rings given in page coordinates and scaled by AtZoom, so
    /// inner rings show as holes. Each ring needs at least one point, because ring[0] becomes the
    /// start point and the remaining points become line segments.
    /// </summary>
    PathGeometry HoverGeometry(CanvasPoint[][] rings)
    {
        var geometry = new PathGeometry { FillRule = Microsoft.UI.Xaml.Media.FillRule.EvenOdd };
        foreach (var ring in rings)
        {
            var figure = new PathFigure { StartPoint = AtZoom(ring[0]), IsClosed = true, IsFilled = true };
            for (var i = 1; i < ring.Length; i++) figure.Segments.Add(new LineSegment { Point = AtZoom(ring[i]) });
            geometry.Figures.Add(figure);
        }
        return geometry;
    }

    /// <summary>
    /// Shows the stored search limit over the page, or hides the outline when the region canvas is
    /// hidden or no limit is set. It returns without doing anything while the outline element is
    /// null.
    /// </summary>
    void DrawRegionLimit()
    {
        if (RegionLimitOutline is null) return;
        if (!RegionCanvasVisible || _regionLimit is not { } limit)
        {
            RegionLimitOutline.Visibility = Visibility.Collapsed;
            return;
        }
        PlacePageBox(RegionLimitOutline, limit);
    }

    /// <summary>
    /// Starts a gesture only when none is in progress and the canvas actually captures the pointer.
    /// It records the pointer id, the start point clamped to the page, the erase flag and a
    /// "moving" flag set to false.
    /// </summary>
    void StartRegionGesture(PointerRoutedEventArgs e, bool erase)
    {
        if (_regionGesture is not null || !RegionCanvasVisible) return;
        if (!PageCanvas.CapturePointer(e.Pointer)) return;
        _regionGesture = (e.Pointer.PointerId, ClampToPage(PointerLocation(e)), erase, false);
    }

    void MoveRegionGesture(PointerRoutedEventArgs e, CanvasPoint point)
    {
        // Events from any pointer other than the one that started the gesture are ignored.
        if (_regionGesture is not var (id, start, erase, moving) || id != e.Pointer.PointerId) return;
        point = ClampToPage(point);
        // Movement within the click threshold keeps the gesture a click. Once moving is set it
        // stays set, so dragging back to the start does not turn the gesture into a click again.
        if (!moving && !MovedBeyondClick(start, point)) return;
        _regionGesture = (id, start, erase, true);
        ClearRegionHover();
        var box = DragBox(start, point);
        // The outline previews the drag box only while the box qualifies as a selection frame;
        // otherwise the previously stored limit is shown again.
        if (IsSelectionFrame(box)) PlacePageBox(RegionLimitOutline, box);
        else DrawRegionLimit();
    }

    void CancelRegionGesture()
    {
        if (_regionGesture is null) return;
        _regionGesture = null;
        DrawRegionLimit();
    }

    /// <summary>
    /// The gesture is cleared before pointer capture is released, so any pointer event raised by
    /// the release finds no gesture. Three outcomes follow: a frame-sized box becomes the new
    /// search limit, a drag too small for a frame only shows a hint, and a plain click applies the
    /// region at the start point.
    /// </summary>
    async void EndRegionGesture(PointerRoutedEventArgs e)
    {
        if (_regionGesture is not var (id, start, erase, moving) || id != e.Pointer.PointerId) return;
        var end = ClampToPage(PointerLocation(e));
        var box = DragBox(start, end);
        CancelRegionGesture();
        PageCanvas.ReleasePointerCapture(e.Pointer);
        e.Handled = true;
        if (IsSelectionFrame(box))
        {
            _regionLimit = box;
            ClearRegionHover();
            DrawRegionLimit();
            RefreshRegionControls();
            RefreshSelectionCue();
            Status.Text = "Поиск ограничен рамкой. Щёлкните по нужной области внутри.";
        }
        else if (moving || MovedBeyondClick(start, end)) Status.Text = "Растяните рамку по ширине и высоте или щёлкните по нужному цвету.";
        else await ApplyRegionAsync(start, erase);
    }

    /// <summary>
    /// Picks the region under the point on a background thread. It then turns the region into a
    /// mask edit on the active object, or on a new manual mask when adding without a target, and
    /// records the edit as one history step.
    /// </summary>
    async Task ApplyRegionAsync(CanvasPoint point, bool erase)
    {
        if (_busy || _closed || !RegionCanvasVisible || History is not { } history || _page is not { } page || _source is not { } source) return;
        var target = _activeObjectId;
        var before = history.Value;
        // Subtracting needs an existing target mask. Adding without a target is allowed, because a
        // new manual mask is created further down.
        if (!CanEditRegion(before, target) || erase && target is null)
        {
            ShowError("Выберите маску в списке или нажмите «Новая маска».");
            return;
        }
        var tolerance = (int)RegionTolerance.Value;
        var limit = _regionLimit;
        // Replace mode applies only when adding, with both a limit box and a target present, and
        // with the toggle checked.
        var replace = !erase && limit is not null && target is not null && ReplaceRegionToggle.IsChecked == true;
        // The hover result is captured before hover is cleared, so the region already computed
        // while hovering can be reused.
        var hovered = _regionHover;
        ClearRegionHover();
        _pageTask = WithCanvasBusyAsync(replace ? "Заменяем участок…" : erase ? "Вычитаем область…" : "Выделяем область…", point, async ct =>
        {
            // The page raster is read once and cached in _regionRaster for later picks.
            var picker = _regionRaster ??= await ReadRegionRasterAsync(page, source, ct);
            var pixel = picker.PixelAt(point);
            // The hovered match is reused only when the picker confirms it still fits this pixel
            // and point; otherwise a fresh pick runs with the current tolerance and limit.
            var cachedMatch = hovered is not null && picker.Matches(hovered, pixel, point);
            var match = cachedMatch ? hovered : await Task.Run(
                () => picker.Pick(pixel, tolerance, limit, ct), ct);
            // The window may have closed during the pick, so no UI is touched after that.
            if (_closed) return;
            if (match?.Outline.Area is not { } rings)
            {
                // A miss outside the limit box gets its own message, so the user knows the click
                // fell outside the search area.
                Status.Text = limit is not null && !limit.Contains(point)
                    ? "Щёлкните внутри рамки поиска."
                    : "Область не найдена. Щёлкните по нужному цвету или измените допуск.";
                return;
            }
            // A new manual mask is added only when there is no target; its new id comes back
            // through target.
            var draft = target is null ? before.AddManualMask(out target) : before;
            var id = target!;
            // Geometry work runs off the UI thread. When the edit yields no stroke, the draft
            // itself is returned unchanged.
            var maskTask = Task.Run(() =>
            {
                var next = replace
                    ? MaskGeometry.ReplaceInsidePhotoBox(page.Data, draft, id, limit, rings, ct)
                    : MaskGeometry.CreateRegionEdit(page.Data, draft, id, rings, erase, ct) is { } stroke
                        ? draft.AddStroke(stroke, id)
                        : draft;
                if (!ReferenceEquals(next, draft)) MaskGeometry.Build(page.Data, next.PreviewObject(id), false, ct);
                return next;
            }, ct);
            await maskTask;
            if (_closed) return;
            // Getting the same instance back means nothing changed, so no history step is
            // recorded.
            if (ReferenceEquals(maskTask.Result, draft))
            {
                Status.Text = replace ? "Покрытие в рамке уже совпадает с областью."
                    : erase ? "В этом месте нет покрытия активного слоя."
                    : "Область уже в активном слое.";
                return;
            }
            history.Apply(maskTask.Result, "Смежный цвет");
            // The replace toggle resets after each successful replacement.
            if (replace) ReplaceRegionToggle.IsChecked = false;
            SelectObject(id);
            _previewBeforeEdits = false;
            // When the edited mask is not in print, the view switches to the active mask alone so
            // the new coverage stays visible.
            if (!maskTask.Result.IsInPrint(id)) _showActiveOnly = true;
            if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
            Changed();
            RevealActiveMask();
            var action = replace ? "Участок заменён" : erase ? "Область вычтена" : "Область добавлена";
            Status.Text = $"{action} · {OwnerTitle(id)}";
            // Waits for _maskTask inside the busy scope before the canvas is released.
            await _maskTask;
        });
        await _pageTask;
        // Resume hovering from the current cursor position.
        if (_canvasPointer is { } now) UpdateRegionHover(now);
    }

    /// <summary>
    /// Falls back to "White" when there is no page or no ink has been recorded for it.
    /// </summary>
    string CurrentInk => _page is { } page && _inkNames.TryGetValue(page.Data.PageIndex, out var ink) ? ink : "White";
    /// <summary>
    /// Null when the PDF has no plate whose name exactly matches the current ink.
    /// </summary>
    SourceInkPlate? CurrentSource =>
        _page?.SourcePlates.FirstOrDefault(p => p.Name == CurrentInk);
    /// <summary>
    /// True only when the plates were read successfully, the current ink is not in the PDF, and the
    /// PDF has no white-ink plate and no plate marked FromSpotMaster.
    /// </summary>
    bool CanExportNewInk =>
        _page is { PlateCheckFailed: false } && CurrentSource is null &&
        !_page.SourcePlates.Any(p => WhitePdfExport.IsWhiteInk(p.Name) || p.FromSpotMaster);

    /// <summary>
    /// TryAdd keeps an existing mask and ink choice when a page is opened again. The default ink is
    /// a plate named exactly "White", then the first plate, then "White".
    /// </summary>
    void OpenInkPage(PagePreview page)
    {
        var index = page.Data.PageIndex;
        _pages.TryAdd(index, new(PageMask.Empty));
        _inkNames.TryAdd(index, page.SourcePlates.FirstOrDefault(p => p.Name == "White")?.Name
            ?? page.SourcePlates.FirstOrDefault()?.Name ?? "White");
    }

    void RefreshSourcePlateControls()
    {
        var ready = !_busy && _page is not null && _photoRepair is null;
        var source = CurrentSource is not null;
        InkButton.IsEnabled = ready;
        CurrentInkLabel.Text = CurrentInk;
        ToolTipService.SetToolTip(InkButton, CurrentInk);
        // A page counts as a white project when there is no page, or when the PDF has no plates
        // and the current ink is a white ink. The auto and select actions are shown only in that
        // case.
        var whiteProject = _page is null || (_page.SourcePlates.Length == 0 && WhitePdfExport.IsWhiteInk(CurrentInk));
        AutoAction.Visibility = SelectAction.Visibility = whiteProject ? Visibility.Visible : Visibility.Collapsed;
        if (!whiteProject) WhiteSelectionUnavailable.Visibility = Visibility.Collapsed;
        // The save-to-project button and its status line appear together, whenever a page is open
        // but a new ink cannot be exported.
        SaveMaskProjectButton.Visibility = _page is not null && !CanExportNewInk
            ? Visibility.Visible : Visibility.Collapsed;
        SaveMaskProjectButton.IsEnabled = ready;
        SourcePlateStatus.Visibility = SaveMaskProjectButton.Visibility;
        // The message is chosen in this order: failed plate check, current ink already in the PDF,
        // then some other plate in the PDF.
        SourcePlateStatus.Text = _page is { PlateCheckFailed: true }
            ? "Не удалось прочитать сепарации. Сохраните правки в проекте или откройте другую копию PDF."
            : source ? $"В PDF уже есть {CurrentInk}. Сохраните добавленные маски в проекте."
            : "В PDF уже есть готовая пластина. Сохраните новые маски в проекте.";
        UpdateProofSources();
    }

    void UpdateProofSources()
    {
        ProofSources.Visibility = _page is null ? Visibility.Collapsed : Visibility.Visible;
        SourcePlateView.Visibility = CurrentSource is null ? Visibility.Collapsed : Visibility.Visible;
        // The mask display toggles work only in Overlay or Mask mode while the window is not busy.
        var maskProof = !_busy && _mode is PreviewMode.Overlay or PreviewMode.Mask;
        ShowMasks.IsEnabled = SourcePlateView.IsEnabled = maskProof;
    }

    void ProofSourceClick(object sender, RoutedEventArgs e) => RedrawMask();

    void PickInkClick(object sender, RoutedEventArgs e)
    {
        if (_page is not { } page || _busy || _photoRepair is not null) return;
        var flyout = new MenuFlyout();
        var known = page.SourcePlates.Select(p => p.Name);
        var other = _otherInks.GetValueOrDefault(page.Data.PageIndex)?.Keys.AsEnumerable() ?? [];
        // Lists the PDF's plates, the inks with parked histories, the current ink, then White and
        // Special. Ordinal Distinct keeps the first occurrence of each name, so PDF plates come
        // first.
        foreach (var name in known.Concat(other).Append(CurrentInk)
                     .Concat(["White", "Special"]).Distinct(StringComparer.Ordinal))
        {
            var item = new RadioMenuFlyoutItem { Text = name, IsChecked = name == CurrentInk };
            item.Click += (_, _) => SwitchInk(name);
            flyout.Items.Add(item);
        }
        flyout.Items.Add(new MenuFlyoutSeparator());
        var custom = new MenuFlyoutItem { Text = "Своё имя…" };
        custom.Click += async (_, _) =>
        {
            var box = new TextBox { PlaceholderText = "Точное имя краски, например RGB.White" };
            var dialog = new ContentDialog { Title = "Другая сепарация", Content = box, PrimaryButtonText = "OK",
                CloseButtonText = "Отмена", DefaultButton = ContentDialogButton.Primary };
            // Custom names are trimmed, and blank input is ignored.
            if (await ShowDialogAsync(dialog) == ContentDialogResult.Primary && !string.IsNullOrWhiteSpace(box.Text))
                SwitchInk(box.Text.Trim());
        };
        flyout.Items.Add(custom);
        flyout.ShowAt(InkButton);
    }

    /// <summary>
    /// Parks the current history under the current ink name and takes the chosen ink's history out
    /// of _otherInks, or starts an empty mask. Each ink's history then lives in exactly one place.
    /// </summary>
    void SwitchInk(string name)
    {
        if (_busy || _photoRepair is not null || _page is not { } page || name == CurrentInk
            || History is not { } current) return;
        var index = page.Data.PageIndex;
        if (!_otherInks.TryGetValue(index, out var others))
            _otherInks[index] = others = new(StringComparer.Ordinal);
        // This must run before _inkNames is updated, because CurrentInk is read from it.
        others[CurrentInk] = current;
        _pages[index] = others.Remove(name, out var next) ? next : new(PageMask.Empty);
        _inkNames[index] = name;
        _dirty = true;
        _whiteSelection = null;
        _selectedStroke = null;
        _showActiveOnly = _previewBeforeEdits = false;
        _layerThumbnails.Clear();
        ClearWhiteLoss();
        // While the Probe tool is active, it stays active and only _priorTool becomes Hand; any
        // other tool switches to Hand at once.
        var wasProbe = _tool == Tool.Probe;
        if (wasProbe) _priorTool = Tool.Hand;
        else SetTool(Tool.Hand);
        SelectObject(null);
        Refresh();
        // The current view is kept only when Probe was active and the mode was not Stock;
        // otherwise the view switches to Overlay.
        SetView(wasProbe && _mode != PreviewMode.Stock ? _mode : PreviewMode.Overlay);
        Status.Text = $"Выбрана сепарация {name}";
    }

    void FindStrokeClick(object sender, RoutedEventArgs e)
    {
        if (_busy || History is null) return;
        SetTool(Tool.FindStroke);
        // Stock mode does not show edits, so the view moves to Overlay before the user starts
        // clicking.
        if (_mode == PreviewMode.Stock) SetView(PreviewMode.Overlay);
        Status.Text = "Щёлкните по правке на странице.";
    }

    void RefreshStrokeList()
    {
        if (_tool != Tool.FindStroke) return;
        // The flag stops StrokeSelectionChanged from acting on the ItemsSource and SelectedItem
        // changes made below.
        _updatingStrokeList = true;
        try
        {
            var strokes = _activeObjectId is { } active ? History?.Value.StrokesFor(active) ?? [] : [];
            // Rows are reversed so the newest stroke is listed first, while each row's Index keeps
            // the stroke's position in the mask.
            var rows = strokes.Select((stroke, index) => new StrokeRow(index, stroke)).Reverse().ToArray();
            // The selection is kept by stroke reference and is dropped when that stroke is no
            // longer in the list.
            var prior = _selectedStroke is { } selected ? rows.FirstOrDefault(row => ReferenceEquals(row.Stroke, selected.Stroke)) : null;
            _selectedStroke = prior;
            // ItemsSource is reassigned only when the rows differ by element equality.
            if (!_strokeRows.SequenceEqual(rows)) StrokeList.ItemsSource = _strokeRows = rows;
            StrokeList.SelectedItem = _selectedStroke is null ? null : _strokeRows.First(row => row.Index == _selectedStroke.Index);
            StrokeList.Visibility = strokes.Length == 0 ? Visibility.Collapsed : Visibility.Visible;
            StrokeList.IsEnabled = !_busy;
            StrokeOwner.Text = $"Правки · {OwnerTitle(_activeObjectId)}";
            UpdateStrokeActions();
        }
        finally { _updatingStrokeList = false; }
        UpdateStrokeHighlight();
    }

    /// <summary>
    /// Collects hits from every listed object, or from the active one only while _showActiveOnly is
    /// set, with the newest strokes first within each object. The hit tolerance is 3 screen pixels
    /// in page units; at zoom 2 that is 1.5.
    /// </summary>
    void FindStrokeAt(CanvasPoint point)
    {
        if (History is not { } history) return;
        var hits = new List<(string Object, StrokeRow Stroke)>();
        foreach (var row in _objectRows)
        {
            if (row.Id is null || (_showActiveOnly && row.Id != _activeObjectId)) continue;
            var strokes = history.Value.StrokesFor(row.Id!);
            for (var i = strokes.Length - 1; i >= 0; i--)
                if (strokes[i].Contains(point, 3 / _zoom)) hits.Add((row.Id!, new(i, strokes[i])));
        }
        if (hits.Count == 0)
        {
            _selectedStroke = null;
            RefreshStrokeList();
            Status.Text = _showActiveOnly ? "Здесь нет правки выбранной маски." : "Здесь нет правки.";
            return;
        }
        // Locates the currently selected stroke among the hits. When it is not found, current is
        // -1 and the first hit is picked.
        var current = hits.FindIndex(hit =>
            hit.Object == _activeObjectId && ReferenceEquals(hit.Stroke.Stroke, _selectedStroke?.Stroke));
        // Repeated clicks cycle through the hits. With 3 hits and current 2, the next index is 0
        // and the status shows "1 из 3".
        var next = hits[(current + 1) % hits.Count];
        SelectObject(next.Object);
        _selectedStroke = next.Stroke;
        RefreshObjectList();
        RevealActiveMask();
        if (StrokeList.SelectedItem is { } selectedRow) StrokeList.ScrollIntoView(selectedRow);
        RedrawMask();
        Status.Text = hits.Count == 1 ? $"{next.Stroke.Title} · {OwnerTitle(next.Object)}"
            : $"{next.Stroke.Title} · {OwnerTitle(next.Object)} · {(current + 1) % hits.Count + 1} из {hits.Count}";
    }

    void StrokeSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_updatingStrokeList || _busy) return;
        _selectedStroke = StrokeList.SelectedItem as StrokeRow;
        UpdateStrokeActions();
        UpdateStrokeHighlight();
    }

    void UpdateStrokeActions()
    {
        var selected = _selectedStroke is not null;
        RemoveStrokeButton.IsEnabled = selected && !_busy;
        RemoveStrokeButton.Visibility = selected ? Visibility.Visible : Visibility.Collapsed;
        StrokeHint.Visibility = selected ? Visibility.Collapsed : Visibility.Visible;
    }

    void RemoveStrokeClick(object sender, RoutedEventArgs e)
    {
        if (_busy || History is not { } history || _selectedStroke is not { } row) return;
        var strokes = history.Value.StrokesFor(_activeObjectId);
        // The row may be stale, so the stroke is removed only when its index still points to the
        // same stroke instance.
        if (row.Index >= strokes.Length || !ReferenceEquals(strokes[row.Index], row.Stroke)) return;
        var owner = OwnerTitle(_activeObjectId);
        history.Apply(history.Value.RemoveStroke(_activeObjectId, row.Index), "Удалить правку");
        _selectedStroke = null;
        Changed();
        Status.Text = $"Правка удалена · {owner}";
    }

    /// <summary>
    /// Area strokes are drawn as an even-odd filled shape. Other strokes are drawn as a polyline as
    /// wide as the stroke diameter at the current zoom, and at least 2 pixels wide.
    /// </summary>
    void UpdateStrokeHighlight()
    {
        StrokeHighlight.Visibility = Visibility.Collapsed;
        AreaHighlight.Data = null;
        if (_tool != Tool.FindStroke || _selectedStroke?.Stroke is not { } stroke) return;
        if (stroke.Area is { } area)
        {
            var geometry = new PathGeometry { FillRule = Microsoft.UI.Xaml.Media.FillRule.EvenOdd };
            foreach (var ring in area)
            {
                var figure = new PathFigure { StartPoint = AtZoom(ring[0]), IsClosed = true, IsFilled = true };
                foreach (var point in ring.Skip(1)) figure.Segments.Add(new LineSegment { Point = AtZoom(point) });
                geometry.Figures.Add(figure);
            }
            AreaHighlight.Data = geometry;
            return;
        }
        var line = new PointCollection();
        foreach (var point in stroke.Points) line.Add(AtZoom(point));
        // A single-point stroke gets a second point 0.001 to the right, so the polyline has a
        // segment to draw.
        if (line.Count == 1) line.Add(AtZoom(new(stroke.Points[0].X + 0.001, stroke.Points[0].Y)));
        StrokeHighlight.Points = line;
        StrokeHighlight.StrokeThickness = Math.Max(2, stroke.Diameter * _zoom);
        StrokeHighlight.Visibility = Visibility.Visible;
    }

    void RefreshWhiteSelectionControls()
    {
        var page = History?.Value;
        // CanApply without click tells whether a new stroke selection fits within the layer limit.
        // When only the click form is allowed, clicks still edit the current underbase.
        var canApply = page is not null && WhiteUnderbaseSelection.CanApply(page, false);
        // The reasons are checked in this order: failed plate check, an existing separation in the
        // PDF, an unfinished object repair, then the layer limit.
        string? reason = _page switch
        {
            { PlateCheckFailed: true } => "Не удалось проверить сепарации. Откройте PDF ещё раз или попробуйте другую копию.",
            { SourcePlates.Length: > 0 } => "В PDF уже есть готовая сепарация. Для новой подложки откройте исходный PDF.",
            not null when _photoRepair is not null => "Завершите правку предмета или нажмите Esc.",
            not null when !canApply && page is not null && !WhiteUnderbaseSelection.CanApply(page, click: true) =>
                "Достигнут лимит слоёв. Удалите ненужный слой, чтобы начать выбор.",
            _ => null
        };
        // The button is enabled only for a white ink, when the window is not busy, a page and its
        // history exist, and no reason blocks selection.
        SelectiveWhiteButton.IsEnabled = WhitePdfExport.IsWhiteInk(CurrentInk) && !_busy && _page is not null && page is not null &&
            reason is null;
        WhiteSelectionUnavailable.Text = reason ?? "";
        WhiteSelectionUnavailable.Visibility = reason is null ? Visibility.Collapsed : Visibility.Visible;
        WhiteSelectionHelp.Text = canApply
            ? "Щёлкните по фрагменту или обведите область. ЛКМ — добавить белый. ПКМ или Alt + ЛКМ — убрать."
            : "Достигнут лимит слоёв. Щелчки правят текущую подложку. Для обводки освободите слой.";
    }
}
