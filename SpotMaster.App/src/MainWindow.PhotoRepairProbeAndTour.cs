using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;
using Microsoft.Web.WebView2.Core;
using Microsoft.UI;
using Microsoft.UI.Composition;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Hosting;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Geometry;
using VelvaZa.PdfCore.Qpdf;
namespace SpotMaster.App;
public sealed partial class MainWindow
{
    private async Task PreviewPhotoAsync(Task previous, PagePreview page, SpotImage image, CanvasPoint point, CancellationTokenSource cancel)
    {
        // This method owns the cancellation source and disposes it when done, so callers must not
        // reuse it.
        using (cancel)
        {
            try
            {
                // Waiting for the previous preview keeps segmenter calls one at a time, so a new
                // hover cannot start inference while an older one is still running.
                await previous;
                // The 180 ms delay means a pointer that keeps moving cancels this request before
                // any inference runs.
                await Task.Delay(180, cancel.Token);
                PhotoMask mask = await Task.Run(() => _segmenter.PredictSubject(page, image, point, cancel.Token), cancel.Token);
                // Inference can take long enough for the page, the pointer or the hovered image to
                // change, so the result is shown only if all three still match and the pointer
                // lies inside the mask.
                if (!cancel.IsCancellationRequested && ReferenceEquals(page, _page) && _canvasPointer is { } now
                    && PhotoHoverTarget(now)?.Id == image.Id && MaskStroke.ContainsArea(mask.Rings, now))
                {
                    _photoHover = mask;
                    PhotoHoverPath.Data = HoverGeometry(mask.Rings);
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                // A newer hover may already have stored its own source here, so the field is
                // cleared only while it still holds this one.
                if (ReferenceEquals(_photoHoverCancel, cancel))
                    _photoHoverCancel = null;
            }
        }
    }
    private PhotoMask PhotoHoverAt(CanvasPoint point, SpotImage image)
    {
        PhotoMask? mask = _photoHover;
        // The cached hover mask counts only for the same image and only while the point is inside
        // its rings; otherwise the caller gets nothing.
        return mask is not null && mask.ImageId == image.Id && MaskStroke.ContainsArea(mask.Rings, point) ? mask : null;
    }
    private void ClearPhotoHover()
    {
        _photoHoverCancel?.Cancel();
        _photoHoverCancel = null;
        _photoHoverPoint = null;
        _photoHover = null;
        if (PhotoHoverPath is not null)
            PhotoHoverPath.Data = null;
    }
    private void StartPhotoRepairClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _page is not { } page || History is not { } history
            || history.Value.PhotoFor(_activeObjectId) is not { } photo || page.Data.TargetFor(photo.ImageId) is not { } target)
            return;
        // Other photo editing modes are switched off first, so the repair is the only active photo
        // edit.
        ClearPhotoEdgePick();
        _framingPhoto = false;
        _editingPhotoPrompts = false;
        _previewBeforeEdits = false;
        _photoRepair = new PhotoRepair(page, history, photo, target);
        SetView(PreviewMode.Overlay);
        Refresh();
        Status.Text = "Обведите рамкой участок маски, который нужно поправить.";
    }
    private void SetPhotoRepairFrame(PhotoBox box)
    {
        if (_photoRepair is not { } repair)
            return;
        repair.Frame = box;
        DrawPhotoRepairFrame();
        RefreshPhotoControls();
        Status.Text = "ЛКМ добавляет недостающую деталь, ПКМ убирает фон.";
    }

#if SPOTMASTER_FOREIGN_CODE // twin of AddRepairPointAsync (MainWindow.ProjectsAndAutoWhite.cs) over PhotoRepair members that exist nowhere
    private async Task AddPhotoRepairPointAsync(CanvasPoint point, bool background)
    {
        if (_photoRepair is not { } repair)
            return;
        EditAssess check = repair.Editor.Add(point, background);
        if (!check.Accepted)
        {
            Status.Text = check.Raw;
            return;
        }
        // The preview is always rebuilt from the snapshot taken at the start, so each accepted
        // point replaces the previous preview instead of stacking onto it.
        PageMask mask = repair.Before.With(check.Rings.Select(ring => new MaskArea(ring)));
        repair.Preview = mask;
        RedrawMask();
        RefreshPhotoControls();
        Status.Text = check.Raw;
    }
#endif
    private void AcceptPhotoRepairClick(object sender, RoutedEventArgs e)
    {
        if (!_busy && _photoRepair is { Preview: { } mask } repair)
            ApplyPhotoRepair(repair, mask);
    }
    private void ApplyPhotoRepair(PhotoRepair repair, PageMask preview)
    {
        ClearPhotoRepair();
        // If history moved on after the repair started, applying the preview would overwrite those
        // later edits. If the preview is still the snapshot, there is nothing to apply. In both
        // cases only the display is restored.
        if (!ReferenceEquals(repair.History.Value, repair.Before) || ReferenceEquals(preview, repair.Before))
        {
            RedrawMask();
            Refresh();
            return;
        }
        repair.History.Apply(preview, "Уточнить участок");
        Changed();
        Status.Text = "Участок уточнён · " + OwnerTitle(repair.Photo.Id);
    }
    private void CancelPhotoRepairClick(object sender, RoutedEventArgs e)
    {
        CancelPhotoRepair();
    }
    private void CancelPhotoRepair()
    {
        if (_photoRepair is null || _busy)
            return;
        ClearPhotoRepair();
        RedrawMask();
        Refresh();
        Status.Text = "Правка участка отменена.";
    }
    private void ClearPhotoRepair()
    {
        PhotoRepair? repair = _photoRepair;
        // The field is cleared before disposal so the following redraw sees no repair and hides
        // the frame.
        _photoRepair = null;
        repair?.Dispose();
        if (repair is not null)
            DrawPhotoRepairFrame();
    }
    private void DrawPhotoRepairFrame()
    {
        PhotoBox? frame = _photoRepair?.Frame;
        if (frame is not null)
            PlacePageBox(PhotoRepairOutline, frame);
        else
            PhotoRepairOutline.Visibility = Visibility.Collapsed;
    }
    private void RefreshPhotoRepairControls(bool editable)
    {
        StartPhotoRepairButton.Visibility = editable && _photoRepair is null ? Visibility.Visible : Visibility.Collapsed;
        StartPhotoRepairButton.IsEnabled = editable && !_busy;
        PhotoRepairActions.Visibility = _photoRepair is null ? Visibility.Collapsed : Visibility.Visible;
        // Accept stays disabled until a point has produced a preview that differs from the
        // starting mask.
        AcceptPhotoRepairButton.IsEnabled = !_busy && _photoRepair?.Preview is { } preview && !ReferenceEquals(preview, _photoRepair.Before);
        CancelPhotoRepairButton.IsEnabled = !_busy;
    }
    private static string PrintSamplePath(string filename)
    {
        // Samples are found relative to the application folder, not the current working directory.
        return Path.Combine(AppContext.BaseDirectory, "samples", filename);
    }
    private async void OpenWhiteTestClick(object sender, RoutedEventArgs e)
    {
        await OpenAsync(PrintSamplePath("white-test-sheet.pdf"));
    }
    private async void OpenKoiPracticeClick(object sender, RoutedEventArgs e)
    {
        string general = PrintSamplePath("koi-practice.pdf");
        await OpenAsync(general);
        // The status is set only if this sample actually opened and the window is still alive.
        if (!_closed && _source?.OriginalPath == general)
            Status.Text = "Прилив · рыба 100% White · волны 50% · надпись без White";
    }
    private async void SavePrintTestClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _closed || sender is not MenuFlyoutItem { Tag: string filename })
            return;
        string sample = PrintSamplePath(filename);
        try
        {
            string? chosen = PdfSaveDialog.Pick(WinRT.Interop.WindowNative.GetWindowHandle(this), filename, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            if (chosen is null || _busy || _closed)
                return;
            string target = Path.GetFullPath(chosen);
            string? open = _source?.OriginalPath;
            // Saving into the samples folder or over the open document would replace a file the
            // app depends on, so both are refused.
            if (string.Equals(Path.GetDirectoryName(target), Path.GetDirectoryName(sample), StringComparison.OrdinalIgnoreCase)
                || string.Equals(target, open, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Выберите другое место, чтобы сохранить копию тестового PDF.");
            // This is decided once, before staging. If a file appears at the target later, the
            // move throws instead of overwriting it.
            bool replace = File.Exists(target);
            _pageTask = WithBusyAsync("Сохраняем тестовый PDF…", async ct =>
            {
                // The staging file sits in the target folder, so the final move is a rename on the
                // same volume.
                string staging = Path.Combine(Path.GetDirectoryName(target)!, $".spotmaster-{Guid.NewGuid():N}.tmp");
                try
                {
                    await Task.Run(() =>
                    {
                        // Keep the exact bundled copy local to the save directory so the final
                        // replacement succeeds complete or not at all.
                        File.Copy(sample, staging);
                        // Cancelling between copy and move leaves the target untouched.
                        ct.ThrowIfCancellationRequested();
                        File.Move(staging, target, replace);
                    }, ct);
                    if (!_closed)
                    {
                        Status.Text = "Тестовый PDF сохранён · " + Path.GetFileName(target);
                        ToolTipService.SetToolTip(Status, target);
                    }
                }
                finally
                {
                    // After a successful move the staging file is gone and this delete does
                    // nothing. After a failure it removes the partial copy.
                    File.Delete(staging);
                }
            });
            await _pageTask;
        }
        catch (Exception ex)
        {
            if (!_closed)
                ShowError(ex.Message);
        }
    }
    private void ProbeClick(object sender, RoutedEventArgs e)
    {
        ToggleProbe();
    }
    private void ProbeShortcutInvoked(KeyboardAccelerator sender, KeyboardAcceleratorInvokedEventArgs e)
    {
        // The shortcut is ignored while a text field has focus, and it is left unhandled so the
        // keystroke still reaches that field.
        if (!ProbeTool.IsEnabled || IsTextInput(FocusManager.GetFocusedElement(Root.XamlRoot) as DependencyObject))
            return;
        e.Handled = true;
        ToggleProbe();
    }
    private void ToggleProbe()
    {
        if (!CanNavigatePage || _photoRepair is not null || PickingContour || _materialGesture is not null || _whiteSelectionGesture is not null)
        {
            // The toggle button has already flipped itself, so it is reset to match the tool that
            // is really active.
            ProbeTool.IsChecked = ProbeMenu.IsChecked = _tool == Tool.Probe;
            return;
        }
        // Turning the probe off returns to the tool that was active before it.
        SetTool(_tool == Tool.Probe ? _priorTool : Tool.Probe);
    }
    private void RefreshProbeReading()
    {
        bool visible = _tool == Tool.Probe && !_busy && _page is not null;
        ProbeReading.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        // The status line and the probe reading share space, so the status is hidden while the
        // reading or the work banner is visible.
        Status.Visibility = visible || WorkBanner.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        if (!visible || _page is not { } page)
            return;
        string next;
        // The order matters: missing separations, then no pointer, then proof ink that failed or
        // is still pending. Markup mode reads without proof ink and skips those waits.
        if (page.Separations is null)
            next = "Сепарации недоступны. Откройте другую копию PDF.";
        else if (_canvasPointer is not { } pointer)
            next = "Пипетка · наведите на страницу";
        else if (_mode != PreviewMode.Source && _probeRenderFailed)
            next = "Не удалось измерить покрытие.";
        else if (_mode != PreviewMode.Source && _proofInk is null)
            next = "Рассчитываем покрытие…";
        else if (InkReading.At(page, CurrentInk, pointer, _mode == PreviewMode.Source ? null : _proofInk) is { } reading)
            next = _mode == PreviewMode.Mask ? $"{reading.Selected:0} % · {CurrentInk}" : $"Всего {reading.Total:0} %   ·   CMYK {reading.Process:0} %   ·   Спеццвета {reading.Spots:0} %";
        else
            next = "Пипетка · наведите на страницу";
        // Skipping an unchanged text avoids resetting the tooltip on every pointer move.
        if (ProbeReading.Text == next)
            return;
        ProbeReading.Text = next;
        ToolTipService.SetToolTip(ProbeReading, next);
    }
    private static string ProductTourPath => Path.Combine(Path.GetDirectoryName(PagePreview.WorkDirectory)!, "product-tour-v1.txt");
    private void StartProductTourClick(object sender, RoutedEventArgs e)
    {
        StartProductTour();
    }
    private void StartProductTour()
    {
        if (_productTourActive)
            return;
        _productTourActive = true;
        _productTourReviewed = false;
        ProductTourBar.Visibility = Visibility.Visible;
        RefreshProductTour();
    }
    private void SkipProductTourClick(object sender, RoutedEventArgs e)
    {
        FinishProductTour("skipped");
    }
    private void FinishProductTour(string outcome)
    {
        if (!_productTourActive)
            return;
        _productTourActive = false;
        ProductTourBar.Visibility = Visibility.Collapsed;
        RefreshProductTourHighlights(null);
        // The file only records that the choice has been made.
        try
        {
            string path = ProductTourPath;
            // Writing to a unique temp file and then moving it means the tour file is either the
            // old one or complete, never half written.
            string staging = $"{path}.{Guid.NewGuid():N}.tmp";
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            try
            {
                File.WriteAllText(staging, outcome);
                File.Move(staging, path, overwrite: true);
            }
            finally
            {
                File.Delete(staging);
            }
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            ShowError("Не удалось запомнить состояние знакомства. Оно может появиться при следующем запуске.");
        }
    }
    private void RefreshProductTour()
    {
        if (!_productTourActive)
            return;
        if (_busy)
        {
            RefreshProductTourHighlights(null);
            SetProductTourPrompt("Дождитесь окончания операции.");
            return;
        }
        ProductTourStep step = CurrentProductTourStep();
        string prompt = step switch
        {
            ProductTourStep.Open => "Откройте PDF. Для пробы выберите «Упражнение „Прилив“» в меню «Файл → Тест печати».",
            ProductTourStep.RetryOpen => "Не удалось открыть PDF. Выберите другой файл или «Упражнение „Прилив“» в меню «Файл → Тест печати».",
            ProductTourStep.OtherPdf => "На этой странице подложка недоступна. Откройте другой PDF или «Упражнение „Прилив“» в меню «Файл → Тест печати».",
            ProductTourStep.Prepare => !SelectiveWhiteButton.IsEnabled
                ? "«Создать подложку автоматически» рассчитает белый под всей графикой."
                : !AutomaticWhiteButton.IsEnabled
                    ? "Нажмите «Выбрать фрагменты подложки» и укажите нужные участки на странице."
                    : "Под всю графику — «Создать подложку автоматически». Для отдельных участков — «Выбрать фрагменты подложки».",
            ProductTourStep.Select => "Щёлкните по фрагменту или обведите нужный участок, чтобы добавить белый.",
            ProductTourStep.Review => "Нажмите «Покрытие» и проверьте покрытие. Белым показаны участки печати.",
            ProductTourStep.Export => "Откройте «Экспорт PDF…», чтобы сохранить PDF с выбранной сепарацией.",
            _ => throw new InvalidOperationException(),
        };
        RefreshProductTourHighlights(step);
        SetProductTourPrompt(prompt);
    }
    private void SetProductTourPrompt(string prompt)
    {
        if (ProductTourPrompt.Text == prompt)
            return;
        ProductTourPrompt.Text = prompt;
        // The live-region event fires only when the text really changes, so a screen reader
        // announces each step once.
        if (AutomationPeer.ListenerExists(AutomationEvents.LiveRegionChanged)
            && FrameworkElementAutomationPeer.CreatePeerForElement(ProductTourPrompt) is { } peer)
        {
            peer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
        }
    }
    private ProductTourStep CurrentProductTourStep()
    {
        // Steps are chosen from the most advanced state available. An enabled export means a mask
        // exists, and review comes first until it is marked done or the mask view is already on.
        if (_page is null)
            return _productTourOpenFailed ? ProductTourStep.RetryOpen : ProductTourStep.Open;
        if (ExportWhiteButton.IsEnabled)
            return !_productTourReviewed && _mode != PreviewMode.Mask ? ProductTourStep.Review : ProductTourStep.Export;
        if (_tool == Tool.SelectiveWhite && SelectiveWhiteButton.IsEnabled)
            return ProductTourStep.Select;
        return !AutomaticWhiteButton.IsEnabled && !SelectiveWhiteButton.IsEnabled
            ? ProductTourStep.OtherPdf
            : ProductTourStep.Prepare;
    }
    private void RefreshProductTourHighlights(ProductTourStep? step)
    {
        // Only enabled controls get a highlight. Passing null clears every highlight.
        void Highlight(Border border, bool visible)
        {
            border.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }
        bool fileStep = step is ProductTourStep.Open or ProductTourStep.RetryOpen or ProductTourStep.OtherPdf;
        FileMenu.FontWeight = fileStep && OpenButton.IsEnabled ? FontWeights.Bold : FontWeights.Normal;
        KoiPracticeItem.FontWeight = fileStep ? FontWeights.SemiBold : FontWeights.Normal;
        Highlight(TourAutomaticHighlight, step == ProductTourStep.Prepare && AutomaticWhiteButton.IsEnabled);
        Highlight(TourSelectiveHighlight, step == ProductTourStep.Prepare && SelectiveWhiteButton.IsEnabled);
        Highlight(TourMaskHighlight, step == ProductTourStep.Review && MaskView.IsEnabled);
        Highlight(TourExportHighlight, step == ProductTourStep.Export && ExportWhiteButton.IsEnabled);
    }
    private bool RegionCanvasVisible => _tool == Tool.Region && (_mode == PreviewMode.Overlay || _mode == PreviewMode.Source);
    private bool CanEditRegion(PageMask mask, string? layer)
    {
        // A null layer means a new mask, which needs permission to add one. Otherwise the layer
        // must be an existing manual or photo mask.
        return layer is null
            ? mask.CanAddManualMask
            : mask.ManualMaskFor(layer) is not null || mask.PhotoFor(layer) is not null;
    }
    private async void RegionClick(object sender, RoutedEventArgs e)
    {
        if (_tool == Tool.Region)
        {
            SetTool(Tool.Hand);
            return;
        }
        SetTool(Tool.Region);
        // The region canvas only shows in Overlay or Markup, so any other view is switched to
        // Overlay.
        if (!RegionCanvasVisible)
            SetView(PreviewMode.Overlay);
        await PrepareRegionRasterAsync();
    }
    private async Task PrepareRegionRasterAsync()
    {
        // The raster is built once per page and reused until the page is reset.
        if (_busy || _closed || _regionRaster is not null
            || _page is not { } page || _source is not { } source)
            return;
        _pageTask = WithBusyAsync("Готовим растр для выделения…", async ct =>
        {
            ColorRegionPicker picker = await ReadRegionRasterAsync(page, source, ct);
            _regionRaster = picker;
            if (!_closed)
                Status.Text = "Наведите на область и щёлкните, чтобы добавить её в маску.";
        });
        await _pageTask;
        // The raster appeared while the pointer may already be resting on the page, so the hover
        // is computed at once instead of waiting for the next move.
        if (_regionRaster is not null && _canvasPointer is { } pointer)
            UpdateRegionHover(pointer);
    }
    private static async Task<ColorRegionPicker> ReadRegionRasterAsync(PagePreview page, PdfSourceSession source, CancellationToken ct)
    {
        using Bitmap image = await page.RenderForEdgeAsync(source, ct).ConfigureAwait(false);
        return new ColorRegionPicker(page.Data, image, ct);
    }
    private void RefreshRegionControls()
    {
        if (RegionTarget is null)
            return;
        RegionTarget.Text = _activeObjectId is { } id ? "Смежный цвет · " + OwnerTitle(id) : "Смежный цвет · Новая маска";
        ToolTipService.SetToolTip(RegionTarget, RegionTarget.Text);
        bool editable = History is { } history && CanEditRegion(history.Value, _activeObjectId);
        // Replace mode needs an existing target mask and a limit frame.
        bool source = editable && _activeObjectId is not null && _regionLimit is not null;
        // The toggle is unchecked when unavailable so a hidden toggle cannot keep replace mode on.
        if (!source)
            ReplaceRegionToggle.IsChecked = false;
        ReplaceRegionToggle.Visibility = source ? Visibility.Visible : Visibility.Collapsed;
        ReplaceRegionToggle.IsEnabled = !_busy & source;
        RegionHelp.Text = !editable
            ? "Выберите маску в списке или нажмите «Новая маска»."
            : ReplaceRegionToggle.IsChecked.GetValueOrDefault()
            ? "Наведите на нужную область. Щелчок оставит внутри рамки только подсвеченную область."
            : "Щелчок добавляет связанную область похожего цвета. ПКМ вычитает. Рамка ограничивает поиск.";
        RegionTolerance.IsEnabled = !_busy & editable;
        ClearRegionLimitButton.Visibility = _regionLimit is null ? Visibility.Collapsed : Visibility.Visible;
        ClearRegionLimitButton.IsEnabled = !_busy;
    }
    private void RegionToleranceChanged(object sender, RangeBaseValueChangedEventArgs e)
    {
        // The cached hover was computed with the old tolerance, so it is dropped and recomputed at
        // the pointer.
        ClearRegionHover();
        if (_canvasPointer is { } pointer)
            UpdateRegionHover(pointer);
    }
    private void ReplaceRegionClick(object sender, RoutedEventArgs e)
    {
        RefreshRegionControls();
        if (ReplaceRegionToggle.IsChecked.GetValueOrDefault())
            Status.Text = "Щёлкните по детали на оригинале внутри рамки.";
    }
    private void ClearRegionLimitClick(object sender, RoutedEventArgs e)
    {
        _regionLimit = null;
        ClearRegionHover();
        DrawRegionLimit();
        RefreshRegionControls();
        Status.Text = "Поиск по всей странице.";
    }
    private void ResetRegionPage()
    {
        ClearRegionHover();
        _regionRaster = null;
        _regionLimit = null;
        DrawRegionLimit();
    }
    private void ClearRegionHover()
    {
        _regionHoverCancel?.Cancel();
        _regionHoverCancel = null;
        _regionHover = null;
        // A pixel of -1 means none, so the next hover always recomputes.
        _regionHoverPixel = -1;
        if (RegionHoverPath is not null)
            RegionHoverPath.Data = null;
    }
    private async void UpdateRegionHover(CanvasPoint point)
    {
        if (_busy || _closed || !RegionCanvasVisible || _regionGesture is not null
            || History is not { } history || !CanEditRegion(history.Value, _activeObjectId))
            return;
        if (_regionRaster is not { } picker)
        {
            await PrepareRegionRasterAsync();
            return;
        }
        int pixel = picker.PixelAt(point);
        // Nothing is recomputed while the pointer stays on the same pixel or inside the region
        // already shown.
        if (pixel >= 0 && (_regionHoverPixel == pixel || _regionHover is { } hover && picker.Matches(hover, pixel, point)))
            return;
        ClearRegionHover();
        RefreshSelectionCue();
        // A negative pixel means the point is off the raster, so the hover stays cleared.
        if (pixel < 0)
            return;
        _regionHoverPixel = pixel;
        // Tolerance and limit are read on the UI thread before the background search starts.
        int tolerance = (int)RegionTolerance.Value;
        PhotoBox? limit = _regionLimit;
        using CancellationTokenSource cancel = CancellationTokenSource.CreateLinkedTokenSource(_lifetime.Token);
        try
        {
            _regionHoverCancel = cancel;
            // The 70 ms delay lets quick pointer moves cancel a search before it starts.
            await Task.Delay(70, cancel.Token);
            RegionMatch match = await Task.Run(() => picker.At(point, tolerance, limit, cancel.Token), cancel.Token);
            // State may have changed during the search, so the result is dropped if the canvas is
            // hidden or work has started.
            if (cancel.IsCancellationRequested || _busy || _closed || !RegionCanvasVisible)
                return;
            _regionHover = match;
            DrawRegionHover();
            RefreshSelectionCue();
        }
        catch (OperationCanceledException) when (cancel.IsCancellationRequested)
        {
        }
        catch (InvalidDataException)
        {
        }
        finally
        {
            // Cleared only if no newer hover has replaced this source.
            if (ReferenceEquals(_regionHoverCancel, cancel))
                _regionHoverCancel = null;
        }
    }
    private void DrawRegionHover()
    {
        if (!RegionCanvasVisible || _regionHover?.Outline.Area is not { } contours)
            RegionHoverPath.Data = null;
        else
            RegionHoverPath.Data = HoverGeometry(contours);
    }
}
