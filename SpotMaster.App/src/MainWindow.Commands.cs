using System.Buffers;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text.Json;
using Clipper2Lib;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Web.WebView2.Core;
using VelvaZa.Color;
using VelvaZa.PdfCore.Geometry;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.Foundation;
using Windows.System;
using Windows.UI.ViewManagement;
using WinRT.Interop;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    private void DisplayPage(PagePreview page, BitmapImage bitmap)
    {
        // Selection and photo repair are cleared while _page still refers to the previous page, so
        // nothing from it carries over to the new one.
        _productTourReviewed = false;
        _priorTool = Tool.Hand;
        _selectedStroke = null;
        _newPhotoRequested = false;
        SelectObject(null);
        ClearPhotoRepair();
        _objectTarget = ObjectTarget.Group;
        _page = page;
        _whiteSelection = null;
        ClearWhiteLoss();
        ResetRegionPage();
        OpenInkPage(page);
        // The Selective white and Material tools do not carry over to a new page.
        if (_tool is Tool.SelectiveWhite or Tool.Material) SetTool(Tool.Hand);
        ShowMasks.IsChecked = SourcePlateView.IsChecked = true;
        _canvasPointer = null;
        // On a page change, Stock view falls back to Overlay.
        if (_mode == PreviewMode.Stock) SetView(PreviewMode.Overlay);
        Title = System.IO.Path.GetFileName(_source!.OriginalPath) + " — SpotMaster";
        PageNumber.Text = $"{page.Data.PageIndex + 1} / {page.Data.PageCount}";
        PdfImage.Source = bitmap;
        MaskImage.Source = null;
        Welcome.Visibility = Visibility.Collapsed;
        PageBorder.Visibility = Visibility.Visible;
        // Forces a layout pass now that the page border is visible, so SetPageSize below works on
        // measured values.
        PageBorder.UpdateLayout();
        PageCanvas.Focus(FocusState.Programmatic);
        // A page with images but no vector objects drops the Objects tool, whose button Refresh
        // disables when there are no objects.
        if (_tool == Tool.Objects && page.Data.Objects.Length == 0 && page.Data.Images.Length != 0) SetTool(Tool.Hand);
        else ResetCandidate();
        SetPageSize();
        RedrawMask();
        Refresh();
    }

    private async Task WithBusyAsync(string status, Func<CancellationToken, Task> action,
        Action<string>? reportError = null)
    {
        // Calls made while busy or after close return without running the action or reporting
        // anything.
        if (_busy || _closed) return;
        _busy = true;
        OperationError.IsOpen = false;
        ClearPhotoHover();
        Status.Text = status;
        // While the photo badge shows its own progress, the global banner stays hidden.
        if (PhotoBusyBadge.Visibility != Visibility.Visible)
        {
            WorkProgress.IsActive = true;
            WorkBanner.Visibility = Visibility.Visible;
            Status.Visibility = Visibility.Collapsed;
        }
        Refresh();
        try
        {
            // Pending photo hover work finishes before the action starts.
            await _photoHoverTask;
            _lifetime.Token.ThrowIfCancellationRequested();
            await action(_lifetime.Token);
        }
        catch (OperationCanceledException) when (_closed)
        {
        }
        catch (Exception exception)
        {
            // Cancellation is silent only after close. Before close it is reported like any other
            // exception, and after close nothing is shown.
            if (!_closed) (reportError ?? ShowError)(exception.Message);
        }
        finally
        {
            // This is cleared even on failure, so later operations are not locked out. The UI is
            // left alone once the window is closed.
            _busy = false;
            if (!_closed)
            {
                WorkProgress.IsActive = false;
                WorkBanner.Visibility = Visibility.Collapsed;
                Status.Visibility = Visibility.Visible;
                Refresh();
            }
        }
    }

    private async Task<bool> ConfirmReplaceAsync()
    {
        if (!_dirty) return true;
        // The default button is Cancel, so Enter keeps the current mask.
        var result = await ShowDialogAsync(new()
        {
            Title = "Заменить текущую маску?",
            Content = "Несохранённые изменения будут потеряны.",
            PrimaryButtonText = "Заменить",
            CloseButtonText = "Отмена",
            DefaultButton = ContentDialogButton.Close
        });
        return result == ContentDialogResult.Primary;
    }

    private void ShowError(string message)
        => ShowOperationError("Операция не выполнена", message);

    private void ShowOperationError(string title, string message,
        InfoBarSeverity severity = InfoBarSeverity.Error)
    {
        Status.Text = title;
        Microsoft.UI.Xaml.Controls.ToolTipService.SetToolTip(Status, null);
        OperationError.Severity = severity;
        OperationError.Title = title;
        OperationError.Message = message;
        Microsoft.UI.Xaml.Controls.ToolTipService.SetToolTip(OperationError, null);
        OperationError.IsOpen = true;
    }

    private void ShowPdfOpenError(string detail)
    {
        _productTourOpenFailed = true;
        ShowOperationError("Не удалось открыть PDF",
            "Проверьте, открывается ли PDF в другой программе. Попробуйте открыть "
            + "другую копию файла.");
        // ShowOperationError clears this tooltip, so the technical detail must be set after that
        // call.
        Microsoft.UI.Xaml.Controls.ToolTipService.SetToolTip(OperationError, detail);
        RefreshProductTour();
    }

    private void Refresh()
    {
        // "ready" means idle with a page loaded, and most controls below key off it.
        var ready = !_busy && _page is not null;
        OpenButton.IsEnabled = PrintTestButton.IsEnabled = WelcomeOpen.IsEnabled = !_busy;
        ViewMenu.IsEnabled = PreviewModes.IsEnabled = ready;
        ProbeTool.IsEnabled = ProbeMenu.IsEnabled = ready && _photoRepair is null && !PickingContour;
        RefreshProbeReading();
        LoadButton.IsEnabled = SaveButton.IsEnabled = ready && _photoRepair is null;
        ObjectsTool.IsEnabled = VectorMethod.IsEnabled = ready && _page!.Data.Objects.Length > 0;
        PhotoTool.IsEnabled = ready && _page!.Data.Images.Length > 0 && _segmenter.IsInstalled;
        HandTool.IsEnabled = RegionTool.IsEnabled = ready;
        // Brush, eraser and selection methods follow the Hand tool's enablement exactly.
        BrushTool.IsEnabled = EraserTool.IsEnabled = SelectionMethods.IsEnabled = HandTool.IsEnabled;
        var history = History?.Value;
        var hasPhoto = history?.Photos.Length > 0;
        ClearPhotoButton.IsEnabled = ready && hasPhoto;
        ClearPhotoButton.Visibility = hasPhoto ? Visibility.Visible : Visibility.Collapsed;
        // The automatic underbase needs a passed plate check, no source plates on the page, and a
        // white current ink.
        var canAutomaticUnderbase = ready && _photoRepair is null
            && !_page!.PlateCheckFailed
            && _page.SourcePlates.Length == 0
            && WhitePdfExport.IsWhiteInk(CurrentInk);
        // This is also enabled when an automatic underbase already exists, even if no new manual
        // mask can be added.
        AutomaticWhiteButton.IsEnabled = canAutomaticUnderbase
            && (history?.CanAddManualMask == true || history?.AutomaticUnderbaseId is not null);
        RefreshWhiteSelectionControls();
        AutomaticWhiteMinimum.IsEnabled = AutomaticWhiteChoke.IsEnabled = canAutomaticUnderbase;
        ExportWhiteButton.IsEnabled = ready && _photoRepair is null && CanExportNewInk
            && history?.ForPrint().HasInk == true;
        WhiteSettingsButton.IsEnabled = ready && _photoRepair is null;
        MaterialToolButton.IsEnabled = canAutomaticUnderbase
            && (history?.CanAddManualMask == true || history?.Material is not null);
        RefreshMaterialControls();
        RefreshSourcePlateControls();
        RefreshHistory(ready);
        PreviousPage.IsEnabled = ready && _page!.Data.PageIndex > 0;
        NextPage.IsEnabled = ready && _page!.Data.PageIndex + 1 < _page.Data.PageCount;
        RefreshObjectList();
        RefreshEdgeControls();
        RefreshBrushTip();
        RefreshSelectionCue();
        RefreshProductTour();
        // The page-level status line needs a page, and the controls above have already handled the
        // null case.
        var page = _page; if (page is null) return;
        var skipped = page.Data.Skipped.Values.Sum();
        var unsupported = skipped == 0 ? "" : $" · {skipped} пропущено";
        GeometryStatus.Text = $"Вектор: {page.Data.Objects.Length} · Изображения: {page.Data.Images.Length}{unsupported}";
    }

    private async Task OpenPickerAsync()
    {
        var picker = new FileOpenPicker();
        picker.FileTypeFilter.Add(".pdf");
        InitializeWindow(picker, WindowNative.GetWindowHandle(this));
        var file = await picker.PickSingleFileAsync();
        if (file is null) return;
        _productTourStarted = true;
        // Confirmation comes after the picker, so cancelling the picker never prompts. The tour
        // counts as started even if the user then declines.
        if (!await ConfirmReplaceAsync()) return;
        await OpenAsync(file.Path, true);
    }

    private void PdfDragOver(object sender, DragEventArgs e)
    {
        if (!e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems)) return;
        e.Handled = true;
        var ready = CanOpenPdf;
        e.AcceptedOperation = ready
            ? Windows.ApplicationModel.DataTransfer.DataPackageOperation.Copy
            : Windows.ApplicationModel.DataTransfer.DataPackageOperation.None;
        if (e.DragUIOverride is { } caption)
            caption.Caption = ready ? "Открыть один PDF" : "Дождитесь окончания операции";
    }

    private async void PdfDrop(object sender, DragEventArgs e)
    {
        if (!e.DataView.Contains(Windows.ApplicationModel.DataTransfer.StandardDataFormats.StorageItems))
        { ShowError("Можно отпустить только PDF"); return; }
        var items = await e.DataView.GetStorageItemsAsync();
        // Only one existing file with a .pdf extension (any case) is accepted, so folders and
        // multiple items are refused.
        if (items.Count != 1 || items[0] is not StorageFile
            || !string.Equals(System.IO.Path.GetExtension(items[0].Path), ".pdf",
                StringComparison.OrdinalIgnoreCase) || !File.Exists(items[0].Path))
        {
            ShowError("Перетащите один PDF-файл");
            return;
        }
        // Readiness is checked again at drop time because an operation may have started after
        // DragOver. If the app is not ready, the drop is ignored silently.
        if (CanOpenPdf)
        {
            _productTourStarted = true;
            if (await ConfirmReplaceAsync()) await OpenAsync(items[0].Path, true);
        }
    }

#if SPOTMASTER_FOREIGN_CODE // SaveProjectAsync over project types that exist nowhere
    private async Task SaveProjectAsync()
    {
        // Saving is refused during photo repair, matching SaveButton's enablement in Refresh.
        var history = History; if (history is null || _page is null || _photoRepair is not null) return;
        var picker = new FileSavePicker
        {
            SuggestedFileName = Path.GetFileNameWithoutExtension(_source!.OriginalPath),
            DefaultFileExtension = ".spotmask"
        };
        picker.FileTypeChoices.Add("Маска SpotMaster", new[] { ".spotmask" });
        InitializeWindow(picker, WindowNative.GetWindowHandle(this));
        var file = await picker.PickSaveFileAsync();
        if (file is null) return;
        await WithBusyAsync("Сохраняю маску", async cancellation =>
        {
            var document = DocumentDigest.Create(_source!);
            // ConfigureAwait(false) leaves the rest of this lambda off the UI thread, which is why
            // the UI updates below go through DispatcherQueue.
            var color = await Task.Run(() => ActiveColorPlate(), cancellation).ConfigureAwait(false);
            cancellation.ThrowIfCancellationRequested();
            var definitions = new List<(PhotoPrompts Prompts, string OriginFile)>();
            for (var index = 0; index < history.Photos.Length; index++)
            {
                // Each photo mask needs its stored definition, and a missing one aborts the save
                // with an error.
                if (!_photoDefinitions.TryGetValue(history.Photos[index].Id, out var definition))
                    throw new InvalidOperationException("Не хватает исходного чертежа объекта изображения");
                var origin = Path.Combine("Origins", history.Photos[index].Id + ".png");
                _ = ProjectStore.AcceptDigest(definition.OriginDigest, definition.OriginPng);
                using (var stream = await file.OpenAsync(FileAccessMode.ReadWrite).AsTask(cancellation))
                    _ = ProjectPackage.Write(stream, history with { Plates = new ColorPlates(color.Image) }, document,
                        _source.OriginalPath, CurrentInks, definition.OriginPng, origin);
                _projectSessionStarted = true;
                definitions.Add((
                    definition.Prompts with { Geometry = history.Photos[index].Geometry },
                    origin));
            }
            SettingsStore.AddRecent(file.Path);
            await PersistRecentProjectAsync(history, color.Image, file.Path, definitions, cancellation);
            // If the queue rejects the work, the save is raised as cancellation.
            if (!Root.DispatcherQueue.TryEnqueue(() =>
            {
                if (_closed) return;
                _projectPath = file.Path;
                _dirty = false;
                UpdateRecentFiles();
                Status.Text = "Маска сохранена";
            }))
                throw new OperationCanceledException();
            // The save message reverts to "Готово" after 1.2 s, but only if nothing replaced it
            // meanwhile. The pause runs inside the busy scope, so other operations stay blocked
            // during it.
            await Task.Delay(1200, cancellation);
            _ = Root.DispatcherQueue.TryEnqueue(() =>
            {
                if (!_closed && Status.Text == "Маска сохранена") Status.Text = "Готово";
            });
        });
    }
#endif

    private async void LoadProjectClick(object sender, RoutedEventArgs e)
    {
        // Unlike opening a PDF, confirmation here comes before the picker.
        if (_busy || !await ConfirmReplaceAsync()) return;
        var picker = new FileOpenPicker();
        picker.FileTypeFilter.Add(".spotmask");
        InitializeWindow(picker, WindowNative.GetWindowHandle(this));
        var file = await picker.PickSingleFileAsync();
        if (file is not null) await OpenProjectAsync(file.Path);
    }

    private async void OpenClick(object sender, RoutedEventArgs e) => await OpenPickerAsync();
    private async void SaveProjectClick(object sender, RoutedEventArgs e) => await SaveProjectAsync();

    private async void PreviousClick(object sender, RoutedEventArgs e)
    {
        // The page load is kept in _pageTask so other code can await it.
        if (!_busy) await (_pageTask = LoadPageAsync(-1));
    }

    private async void NextClick(object sender, RoutedEventArgs e)
    {
        if (!_busy) await (_pageTask = LoadPageAsync(1));
    }

    private void UndoClick(object sender, RoutedEventArgs e) => Undo();
    private void RedoClick(object sender, RoutedEventArgs e) => Redo();

    private void Undo()
    {
        // During a photo repair, Undo cancels the repair instead of stepping through history, and
        // Redo does nothing.
        if (_photoRepair is not null)
        {
            CancelPhotoRepair();
            return;
        }
        if (_busy || History is not { CanUndo: true } history) return;
        MoveHistory(history, history.Position - 1);
    }

    private void Redo()
    {
        if (_busy || _photoRepair is not null || History is not { CanRedo: true } history) return;
        MoveHistory(history, history.Position + 1);
    }

    /// <summary>
    /// Any edit drops an in-progress photo repair and edge pick, and marks the project dirty.
    /// </summary>
    private void Changed()
    {
        _productTourReviewed = false;
        ClearPhotoEdgePick();
        ClearPhotoRepair();
        _framingPhoto = false;
        _dirty = true;
        Status.Text = "Маска изменена";
        RedrawMask();
        Refresh();
    }

    private void ChooseObjectsClick(object sender, RoutedEventArgs e)
        => SetTool(Tool.Objects);

    private void ObjectsClick(object sender, RoutedEventArgs e)
        => SetTool(_tool == Tool.Objects ? Tool.Hand : Tool.Objects);

    private void BrushClick(object sender, RoutedEventArgs e) => SetTool(Tool.Brush);
    private void EraserClick(object sender, RoutedEventArgs e) => SetTool(Tool.Eraser);

    private void SetTool(Tool tool)
    {
        // Tool changes are refused while a busy operation runs during a photo repair.
        if (_busy && _photoRepair is not null) return;
        // Active gestures are stopped and pointer capture is released only on an actual tool
        // change.
        if (_tool != tool && _objectGesture is not null)
        {
            StopObjectGesture();
            PageCanvas.ReleasePointerCaptures();
        }
        if (_tool != tool && _regionGesture is not null)
        {
            CancelRegionGesture();
            PageCanvas.ReleasePointerCaptures();
        }
        if (_tool == Tool.SelectiveWhite && tool != Tool.SelectiveWhite)
        {
            if (_whiteSelectionGesture is not null)
            {
                StopWhiteSelectionGesture();
                PageCanvas.ReleasePointerCaptures();
            }
            ClearWhiteFragmentHover();
        }
        if (_tool is Tool.Material && tool != Tool.Material) ClearMaterialTool();
        if (_tool != tool)
        {
            ClearPhotoEdgePick();
            if (_photoRepair is not null)
            {
                ClearPhotoRepair();
                RedrawMask();
                Refresh();
            }
        }
        // This is computed before _tool is replaced. Moving into or out of Probe needs a redraw
        // because the probe ink map is only built while Probe is active.
        var probeChanged = (tool == Tool.Probe) != (_tool == Tool.Probe);
        // The tool to return to is saved only on entry to Probe, so reselecting Probe keeps the
        // earlier one.
        if (tool == Tool.Probe && _tool != tool) _priorTool = _tool;
        _tool = tool;
        ProbeTool.IsChecked = ProbeMenu.IsChecked = tool == Tool.Probe;
        if (tool != Tool.Region)
        {
            ClearRegionHover();
            ReplaceRegionToggle.IsChecked = false;
        }
        DrawRegionLimit();
        if (tool != Tool.Objects) _objectTarget = ObjectTarget.Group;
        if (tool != Tool.Photo)
        {
            _newPhotoRequested = false;
            _framingPhoto = false;
            _editingPhotoPrompts = false;
        }
        RefreshPhotoControls();
        ObjectsTool.IsChecked = tool == Tool.Objects;
        SelectiveWhiteButton.IsChecked = tool == Tool.SelectiveWhite;
        PhotoTool.IsChecked = tool == Tool.Photo;
        RegionTool.IsChecked = tool == Tool.Region;
        BrushTool.IsChecked = tool == Tool.Brush;
        EraserTool.IsChecked = tool == Tool.Eraser;
        HandTool.IsChecked = tool == Tool.Hand;
        FindStrokeTool.IsChecked = tool == Tool.FindStroke;
        StrokePanel.Visibility = tool == Tool.FindStroke ? Visibility.Visible : Visibility.Collapsed;
        RefreshStrokeList();
        PageCanvas.UseToolCursor(tool == Tool.Hand,
            tool is Tool.Brush or Tool.Eraser or Tool.Probe
            || (tool == Tool.Photo && (_framingPhoto || _photoRepair is not null)));
        RefreshBrushTip();
        SelectionPanel.Visibility = tool == Tool.Objects ? Visibility.Visible : Visibility.Collapsed;
        PhotoPanel.Visibility = tool == Tool.Photo ? Visibility.Visible : Visibility.Collapsed;
        RegionPanel.Visibility = tool == Tool.Region ? Visibility.Visible : Visibility.Collapsed;
        WhiteSelectionPanel.Visibility = tool == Tool.SelectiveWhite ? Visibility.Visible
            : Visibility.Collapsed;
        MaterialPanel.Visibility = tool == Tool.Material ? Visibility.Visible : Visibility.Collapsed;
        RefreshRegionControls();
        BrushPanel.Visibility = tool is Tool.Brush or Tool.Eraser
            ? Visibility.Visible : Visibility.Collapsed;
        RefreshToolInspector();
        RefreshLayerTarget();
        UpdatePhotoPoints();
        DrawPhotoRepairFrame();
        UpdateActiveObjectFrame();
        UpdateStrokeHighlight();
        ResetCandidate();
        RefreshSelectionCue();
        RefreshObjectSelection();
        // The Objects tool forces Overlay view.
        if (tool == Tool.Objects && _mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        RefreshMaterialControls();
        if (probeChanged) RedrawMask();
        RefreshProductTour();
    }

    private void PreviewModeChanged(SelectorBar sender, SelectorBarSelectionChangedEventArgs args)
    {
        // SetView assigns SelectedItem, which raises this handler again, and the equality check
        // stops that loop.
        if (_page is null || sender.SelectedItem is null) return;
        var mode = sender.SelectedItem == SourceView ? PreviewMode.Source
            : sender.SelectedItem == MaskView ? PreviewMode.Mask
            : sender.SelectedItem == StockView ? PreviewMode.Stock : PreviewMode.Overlay;
        if (mode == _mode) return;
        // Mask view always shows the full mask, dropping the active-only and before-edits filters.
        if (mode == PreviewMode.Mask)
        {
            _showActiveOnly = false;
            _previewBeforeEdits = false;
            RefreshObjectList();
            if (_productTourActive && ExportWhiteButton.IsEnabled) _productTourReviewed = true;
        }
        SetView(mode);
        RefreshProductTour();
    }

    private void SetView(PreviewMode mode)
    {
        _mode = mode;
        DrawWhiteLoss();
        DrawMaterialBox();
        ClearWhiteFragmentHover();
        if (!RegionCanvasVisible) ClearRegionHover();
        DrawRegionLimit();
        PreviewModes.SelectedItem = mode switch
        {
            PreviewMode.Source => SourceView,
            PreviewMode.Mask => MaskView,
            PreviewMode.Stock => StockView,
            _ => OverlayView
        };
        UpdateProofSources();
        DrawCandidate();
        RefreshSelectionCue();
        RedrawMask();
    }

    private void RedrawMask()
    {
        UpdatePhotoPoints();
        DrawPhotoRepairFrame();
        UpdateActiveObjectFrame();
        UpdateStrokeHighlight();
        // Mask and Stock views show the mask opaque on black, while Overlay draws it at 55% over
        // the page on white.
        var opaqueMode = _mode is PreviewMode.Mask or PreviewMode.Stock;
        PdfImage.Visibility = opaqueMode ? Visibility.Collapsed : Visibility.Visible;
        MaskImage.Visibility = _mode == PreviewMode.Source ? Visibility.Collapsed : Visibility.Visible;
        PageBorder.Background = new SolidColorBrush(opaqueMode ? Colors.Black : Colors.White);
        MaskImage.Opacity = opaqueMode ? 1 : 0.55;
        // Bumping the version invalidates any paint still queued or running. The probe reading
        // stays cleared until a new render supplies it.
        var version = ++_maskVersion;
        _proofInk = null;
        _probeRenderFailed = false;
        RefreshProbeReading();
        // Source view shows no mask, but the version bump above still discards pending paints.
        if (_mode == PreviewMode.Source) return;
        if (_page is not { } page || History is not { } history) return;
        _requestedMaskSize = MaskPreviewSize(page);
        // Stock view previews the print-ready mask, and the other views show the editing preview.
        _maskTask = PaintMaskAsync(page, _mode == PreviewMode.Stock
            ? history.Value.ForPrint()
            : PreviewMask(history.Value), _requestedMaskSize, _mode, version, _maskTask);
    }

    private (int Width, int Height) MaskPreviewSize(PagePreview page)
    {
        // The target is the page bitmap scaled to on-screen device pixels, capped at 4096 px on
        // the long side and about 8 million pixels. For a 1000×1400 bitmap with HeightPt 842 at
        // zoom 4 and scale 2, the device factor is 8×842/1400 ≈ 4.81 and the budget is min(2.93,
        // 2.39) = 2.39, which gives about 2391×3347.
        var fine = _zoom * (Root.XamlRoot?.RasterizationScale ?? 1);
        // The factor is never below 1, so zooming out does not shrink the preview below page.Width
        // × page.Height.
        var pdfDevicePixels = Math.Max(1.0, fine * page.Data.HeightPt / page.Height);
        var pixelBudget = Math.Min(4096.0 / Math.Max(page.Width, page.Height),
            Math.Sqrt(8_000_000.0 / ((double)page.Width * page.Height)));
        var scale = Math.Min(pdfDevicePixels, pixelBudget);
        return (Math.Max(1, (int)Math.Ceiling(page.Width * scale)),
            Math.Max(1, (int)Math.Ceiling(page.Height * scale)));
    }

    /// <summary>
    /// Renders are chained, and the version captured in RedrawMask lets a newer request discard
    /// this one before and after the off-thread render. Only the latest result reaches MaskImage.
    /// </summary>
    private async Task PaintMaskAsync(PagePreview page, PageMask state,
        (int Width, int Height) size, PreviewMode mode, int version, Task previous)
    {
        try
        {
            // Awaiting the prior paint keeps at most one render running at a time.
            await previous;
            if (_closed || version != _maskVersion) return;
            var source = SourcePlateView.IsChecked == true && !_showActiveOnly && !_previewBeforeEdits
                ? CurrentSource : null;
            var showMasks = ShowMasks.IsChecked == true;
            // The ink map is built only while the Probe tool is active.
            var probe = _tool == Tool.Probe ? new ProofInkMap(size.Width, size.Height) : null;
            var pixels = await Task.Run(() => mode == PreviewMode.Stock
                    ? MaskRaster.RenderOnMaterial(page, size.Width, size.Height, state, probe)
                    : MaskRaster.RenderProof(page, size.Width, size.Height, state,
                        source, showMasks, mode == PreviewMode.Overlay, probe));
            // This is re-checked because a newer RedrawMask may have run while the render was off
            // the UI thread.
            if (_closed || version != _maskVersion) return;
            var bitmap = new WriteableBitmap(size.Width, size.Height);
            using (var stream = bitmap.PixelBuffer.AsStream())
                stream.Write(pixels);
            bitmap.Invalidate();
            MaskImage.Source = bitmap;
            _proofInk = probe;
            RefreshProbeReading();
        }
        catch (Exception exception)
        {
            // A stale or post-close failure is dropped, so it cannot overwrite the state of a
            // newer render.
            if (_closed || version != _maskVersion) return;
            _probeRenderFailed = true;
            RefreshProbeReading();
            ShowError(exception.Message);
        }
    }

    private void ViewportSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Resizing refits only in fit mode, so a manual zoom is kept.
        if (_fit) SetPageSize();
    }

    private void FitClick(object sender, RoutedEventArgs e)
    {
        _fit = true;
        SetPageSize();
    }

    private void ZoomOutClick(object sender, RoutedEventArgs e) => ChangeZoom(0.8);
    private void ZoomInClick(object sender, RoutedEventArgs e) => ChangeZoom(ZoomStep);
}
