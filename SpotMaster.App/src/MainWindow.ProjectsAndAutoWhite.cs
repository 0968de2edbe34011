/*
 * Restores a saved mask project, exports an ink, adds photo-model and repair points, computes the
 * automatic white underbase, removes small defects and asks before discarding edits. Long
 * operations run through WithBusyAsync or WithCanvasBusyAsync; the task is stored in _pageTask and
 * then awaited. After each await the code checks _closed before it touches the UI. The page
 * collections _pages, _otherInks and _inkNames, the History object and _dirty are shared with the
 * rest of the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using VelvaZa.PdfCore.Documents;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    // Opening a project: the mask, inks and view are restored for the PDF open now.
    private async Task OpenProjectAsync(string path)
    {
        // Without an open PDF source and page there is nothing to attach a project to, so the call
        // does nothing.
        if (_source is not { } source || _page is not { } page) return;
        _pageTask = WithBusyAsync("Открываем проект…", async ct =>
        {
            // The open PDF's SHA-256 revision and page count are passed to LoadAsync so the
            // project is read against this document.
            MaskProject project = await MaskProject.LoadAsync(path, source.Revision.Sha256, page.Data.PageCount);
            // The window may close while the file is loading, so no UI state is touched after
            // that.
            if (_closed)
            {
                return;
            }

            // All three page-indexed collections are emptied before refilling, so pages missing
            // from the project keep no stale mask, history or ink name.
            _pages.Clear();
            _otherInks.Clear();
            _inkNames.Clear();
            foreach (var (pageIndex, mask) in project.Pages)
            {
                _pages.Add(pageIndex, new MaskHistory(mask));
                // The ink name falls back to "White" when the project has no InkNames map at all
                // or no entry for this page.
                _inkNames[pageIndex] = project.InkNames?.GetValueOrDefault(pageIndex) ?? "White";
            }

            // OtherInks can be null, and then _otherInks stays empty after the clear above.
            if (project.OtherInks != null)
            {
                foreach (var (pageIndex, inks) in project.OtherInks)
                {
                    // Each extra ink of a page gets its own MaskHistory, keyed the same way as in
                    // the project.
                    _otherInks.Add(pageIndex, inks.ToDictionary(p => p.Key, p => new MaskHistory(p.Value)));
                }
            }

            // OpenInkPage runs only after the collections are refilled, so the current page binds
            // to the restored masks.
            OpenInkPage(page);
            // The selection, preview, tool, view and candidate state below are reset so nothing
            // from the previous mask carries over to the restored one.
            _whiteSelection = null;
            _showActiveOnly = _previewBeforeEdits = false;
            _layerThumbnails.Clear();
            SetTool(Tool.Hand);
            SetView(PreviewMode.Overlay);
            // A freshly restored project counts as unmodified, so ConfirmDiscardChangesAsync does
            // not prompt until the next edit.
            _dirty = false;
            _selectedStroke = null;
            _newPhotoRequested = false;
            SelectObject(null);
            _objectTarget = ObjectTarget.Group;
            ResetCandidate();
            RedrawMask();
            Status.Text = "Маска восстановлена";
        });
        await _pageTask;
    }

    /// <summary>
    /// Holds the values that the ink export dialog's handlers need, so each handler is an instance
    /// method reading these fields; the caller must fill them in before wiring the handlers.
    /// </summary>
    private sealed class InkExportState
    {
        public Microsoft.UI.Xaml.Controls.DropDownButton colorButton;
        public Microsoft.UI.Xaml.Controls.Border swatch;
        public MainWindow owner;
        public PdfSourceSession source;
        public PagePreview page;
        public PageMask state;
        public string output;
        public string inkName;
        public int? previewRgb;
        public bool replace;

        public void ShowColorButton(object sender, RoutedEventArgs e)
        {
            colorButton.Visibility = Visibility.Visible;
        }
        public void HideColorButton(object sender, RoutedEventArgs e)
        {
            colorButton.Visibility = Visibility.Collapsed;
        }
        public void UpdateSwatch(ColorPicker sender, ColorChangedEventArgs args)
        {
            swatch.Background = new SolidColorBrush(args.NewColor);
        }
        public void FinishTour(ContentDialog sender, ContentDialogOpenedEventArgs args)
        {
            owner.FinishProductTour("completed");
        }
        public async Task ExportAsync(CancellationToken ct)
        {
            // The PDF is written on a worker thread with the same token, so cancelling the busy
            // operation can stop it.
            await Task.Run(() => WhitePdfExport.Save(source, page.Data, state, output, ct, inkName, previewRgb, replace), ct);
            if (owner._closed)
            {
                return;
            }

            // Only the file name goes into the status text; the full output path is shown in its
            // tooltip.
            owner.Status.Text = inkName + " экспортирован · " + Path.GetFileName(output);
            Microsoft.UI.Xaml.Controls.ToolTipService.SetToolTip(owner.Status, output);
        }
    }

    /// <summary>
    /// Shared state for the history dialog's handlers: the dialog, its list and the MaskHistory
    /// being browsed.
    /// </summary>
    private sealed class HistoryDialogState
    {
        public Microsoft.UI.Xaml.Controls.ContentDialog dialog;
        public Microsoft.UI.Xaml.Controls.ListView list;
        public MaskHistory history;

        public void UpdatePrimaryButton(object sender, SelectionChangedEventArgs e)
        {
            // Jumping is allowed only to a different entry; for example, with Position 3,
            // selecting index 3 or clearing the selection (index -1) disables the button.
            dialog.IsPrimaryButtonEnabled = list.SelectedIndex >= 0 && list.SelectedIndex != history.Position;
        }
        public void ScrollToSelection(ContentDialog sender, ContentDialogOpenedEventArgs args)
        {
            list.ScrollIntoView(list.SelectedItem);
        }
    }

    private async Task AddPhotoModelPointAsync(PagePreview page, MaskHistory history, SpotImage image, PhotoMask current, CanvasPoint point, bool background)
    {
        PhotoBox box = current.Box;
        // A null Box means no bounds check. The box edges count as inside, so a point exactly on
        // BottomRight is accepted.
        if (box != null && (point.X < box.TopLeft.X || point.Y < box.TopLeft.Y || point.X > box.BottomRight.X || point.Y > box.BottomRight.Y))
        {
            Status.Text = "Точка вне рамки предмета. Обведите его шире или выберите точку внутри.";
            return;
        }

        // A point closer than 0.5 on both axes to any existing included or excluded point is a
        // duplicate; for example, (10.3, 9.8) next to (10, 10) is rejected.
        if (current.Points.Concat(current.ExcludedPoints).Any(existing => Math.Abs(existing.X - point.X) < 0.5 && Math.Abs(existing.Y - point.Y) < 0.5))
        {
            Status.Text = "Здесь уже есть точка модели.";
            return;
        }

        // A background click extends ExcludedPoints, any other click extends Points, and both
        // reset Detailed to false.
        PhotoMask updated = background
            ? current with { ExcludedPoints = [.. current.ExcludedPoints, point], Detailed = false }
            : current with { Points = [.. current.Points, point], Detailed = false };

        await UpdatePhotoMaskAsync(page, history, image, updated, point, true, false, null);
    }

    private async Task AddRepairPointAsync(CanvasPoint point, bool background)
    {
        if (_busy || _source is not { } source || _photoRepair is not { } repair || repair.Frame is not { } frame)
            return;
        // Unlike the photo box, the repair frame is half-open: the right and bottom edges are
        // outside. The point must also lie inside the repair image.
        if (point.X < frame.TopLeft.X || point.X >= frame.BottomRight.X || point.Y < frame.TopLeft.Y || point.Y >= frame.BottomRight.Y || !repair.Image.Contains(point))
        {
            Status.Text = "Поставьте точку внутри рамки правки.";
            return;
        }

        // The cap of 24 counts both kinds together; for example, 20 foreground plus 4 background
        // points blocks any further point.
        if (repair.Foreground.Length + repair.Background.Length >= 24)
        {
            Status.Text = $"В участке уже {24} точек.";
            return;
        }

        // The new point goes into exactly one array, and the other array is passed through
        // unchanged.
        CanvasPoint[] positive = background ? repair.Foreground : [.. repair.Foreground, point];
        CanvasPoint[] negative = background ? [.. repair.Background, point] : repair.Background;
        _pageTask = WithCanvasBusyAsync("Считаем участок по исходному растру…", point,
            ct => RunPhotoRepairAsync(repair, source, frame, positive, negative, ct));
        await _pageTask;
    }

    private async Task CalculateAutomaticWhiteAsync(CanvasPoint? sample = null, bool? withoutWhite = null, bool? clearBackground = null)
    {
        if (_busy || _closed || !AutomaticWhiteButton.IsEnabled || _source is not { } source || _page is not { } page || History is not { } history)
            return;
        // The mask from before the calculation is the baseline both for the result and for the
        // reference check that decides whether history changes.
        PageMask before = history.Value;
        var previous = before.Material;
        UnderbaseSettings settings = CurrentUnderbaseSettings();
        // An explicit argument wins, then the setting of the previous material, else false.
        bool noIslands = withoutWhite ?? previous?.WithoutWhiteInIslands ?? false;
        // With no previous material, null != null yields false, so the background is not cleared
        // by default.
        bool clear = clearBackground ?? previous?.BackgroundCmyk != null;
        _pageTask = WithBusyAsync("Читаем страницу для расчёта White…", async ct =>
        {
            using var raster = await page.RenderForUnderbaseAsync(source, ct);
            // Progress<T> posts its reports to the UI context asynchronously, so a report can
            // arrive after the calculation ends; the finally turns this flag off so late reports
            // cannot overwrite the final status.
            var stageUpdates = true;
            IProgress<string> progress = new Progress<string>(message =>
            {
                if (stageUpdates && !_closed) Status.Text = message;
            });
            PageMask clean;
            string? color;
            try
            {
                (clean, color) = await Task.Run(() =>
                {
                    // A clicked sample wins; otherwise the previous colour is reused when it had
                    // been sampled or was not the stock white.
                    var pixel = sample is { } value ? MaterialUnderbase.Sample(page.Data, raster, value) : (int?)null;
                    if (pixel is null && previous is not null && (previous.SampledColor || !previous.UsesStockWhite))
                        pixel = previous.Rgb;
                    var detected = StockWhiteRaster.Calculate(page.Data, raster, settings, ct, pixel, !noIslands,
                        false, clear, progress);
                    // With no white pixels the original mask comes back with a null colour, which
                    // the code below treats as an empty underbase.
                    if (detected.White.Length == 0) return (before, (string?)null);
                    progress.Report("Проверяем геометрию подложки…");
                    var mask = MaterialUnderbase.InstallStock(before, detected,
                        pixel is not null, noIslands, clear, out var installedColor);
                    // The built geometry is not kept; if this throws, the history is still
                    // untouched because Apply runs only afterwards.
                    MaskGeometry.Build(page.Data, mask.ForPrint(), false, ct);
                    return (mask, installedColor);
                }, ct);
            }
            finally
            {
                stageUpdates = false;
            }
            if (_closed) return;
            if (color is null)
            {
                ShowOperationError("Белая подложка пуста",
                    "Уменьшите обжим или размер минимальной детали и повторите расчёт.",
                    InfoBarSeverity.Warning);
                return;
            }
            SelectObject(color);
            _previewBeforeEdits = _showActiveOnly = false;
            // The tool returns to Hand only after a run without a sample point, and only from the
            // Material or SelectiveWhite tools.
            if (sample is null && _tool is Tool.Material or Tool.SelectiveWhite)
                SetTool(Tool.Hand);
            // Nothing is recorded when the calculation returned the very same mask instance.
            if (!ReferenceEquals(before, clean)) { history.Apply(clean, "Автоматическая подложка"); Changed(); }
            ClearWhiteLoss();
            _materialPicking = false;
            _materialBox = null;
            _materialLetters = [];
            DrawMaterialBox();
            Status.Text = "Строим предпросмотр пластины…";
            SetView(PreviewMode.Mask);
            RevealActiveMask();
            // Waits for the preview rebuild so the final status appears after the plate preview.
            await _maskTask;
            if (_closed) return;
            // The status also reports when the resulting layer is excluded from print.
            Status.Text = clean.IsInPrint(color)
                ? "Подложка по цвету рассчитана."
                : "Подложка по цвету рассчитана · слой вне печати.";
        }, detail => ShowOperationError("Не удалось рассчитать белую подложку", detail, InfoBarSeverity.Error));
        await _pageTask;
    }

    private async void RemoveSmallDefects()
    {
        // The command needs a photo layer for the active object and is refused while a photo
        // repair is open.
        if (_busy || _closed || _photoRepair != null || _page is not { } page || History is not { } history
            || history.Value.PhotoFor(_activeObjectId) is not { } photo)
            return;
        PageMask before = history.Value;
        NumberBox size = new NumberBox();
        size.Header = "Максимальный размер, мм";
        // Defaults to 1 mm within 0.1 to 5 mm.
        size.Value = 1;
        size.Minimum = 0.1;
        size.Maximum = 5;
        size.SmallChange = 0.1;
        size.LargeChange = 0.5;
        size.SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Compact;
        Microsoft.UI.Xaml.Controls.TextBlock text = new Microsoft.UI.Xaml.Controls.TextBlock(){Text = "Убирает отдельные пятна и заполняет замкнутые отверстия в выбранном слое.", TextWrapping = TextWrapping.Wrap};
        Microsoft.UI.Xaml.Controls.StackPanel panel = new Microsoft.UI.Xaml.Controls.StackPanel(){Spacing = 12};
        panel.Children.Add(text);
        panel.Children.Add(size);
        Microsoft.UI.Xaml.Controls.ContentDialog dialog = new Microsoft.UI.Xaml.Controls.ContentDialog(){XamlRoot = Root.XamlRoot, Title = "Убрать мелкие дефекты · " + OwnerTitle(photo.Id), Content = panel, PrimaryButtonText = "Применить", CloseButtonText = "Отмена", DefaultButton = ContentDialogButton.Primary};
        // The dialog is modal but asynchronous, so state may change while it is open. A busy or
        // closed window, another active object, another History, or another mask in it cancels the
        // cleanup, which would otherwise act on a stale mask.
        if (await dialog.ShowAsync() != ContentDialogResult.Primary || _busy || _closed || _activeObjectId != photo.Id || !ReferenceEquals(History, history) || !ReferenceEquals(before, history.Value))
        {
            return;
        }

        // The size is read before the busy task starts, so the worker thread never reads the
        // control.
        double sizeMm = size.Value;
        _pageTask = WithBusyAsync("Проверяем мелкие дефекты…", async ct =>
        {
            var cleaned = await Task.Run(() => MaskGeometry.CleanPhotoLayer(page.Data, before, photo.Id, sizeMm, ct), ct);
            if (_closed) return;
            // An unchanged layer comes back as the same instance, so no history entry is added
            // when nothing was found.
            if (ReferenceEquals(cleaned, before))
            {
                Status.Text = "Мелких дефектов не найдено.";
                return;
            }
            history.Apply(cleaned, "Убрать мелкие дефекты");
            Changed();
            RedrawMask();
            Status.Text = "Мелкие дефекты убраны.";
        });
        await _pageTask;
    }

    private async Task<bool> ConfirmDiscardChangesAsync()
    {
        // With no unsaved edits the caller may proceed without a prompt.
        if (!_dirty)
        {
            return true;
        }

        // Close is the default button, so dismissing the dialog keeps the edits; only the primary
        // button allows discarding them.
        Microsoft.UI.Xaml.Controls.ContentDialog dialog = new Microsoft.UI.Xaml.Controls.ContentDialog(){XamlRoot = Root.XamlRoot, Title = "Маска изменена", Content = "Сохраните проект, если хотите продолжить работу с этой маской позже.", PrimaryButtonText = "Продолжить без сохранения", CloseButtonText = "Вернуться", DefaultButton = ContentDialogButton.Close};
        return await dialog.ShowAsync() == ContentDialogResult.Primary;
    }
}
