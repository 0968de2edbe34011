using System.Collections.Concurrent;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using Clipper2Lib;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Windows.Graphics;
using Windows.Storage.Pickers;
using WinRT.Interop;
using System.Runtime.InteropServices;
using VelvaZa.PdfCore.Documents;
using Microsoft.Web.WebView2.Core;
using Windows.Storage;
using Windows.UI;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
#if SPOTMASTER_FOREIGN_CODE // unreferenced twin of CalculateAutomaticWhiteAsync over types of another version
    private async Task UnderbaseWhiteAsync(PagePreview? requested = null)
    {
        // Page, source and the previous material are captured before any await, so switching pages
        // mid-run does not redirect this calculation.
        var page = requested ?? _page;
        var source = _source;
        var previous = page?.Material.Current;
        if (source is null || page is null || page.Drawing ||
            page.Data.Transparency.Classification != TransparencyClassification.Opaque)
            return;
        var clear = ClearingMode;
        var noIslands = IgnoreIslands;
        var settings = new UnderbaseSettings(ChannelPercent, (int)GapSlider.Value, (int)MinDetailSlider.Value, clear);
        var sampleColor = ColorUnderbaseSample;
        // The picked sample is used once, so the next run without a click detects stock white
        // again.
        ColorUnderbaseSample = null;
        var sample = sampleColor is { } picked ? page.RenderCanvas(picked) : (CanvasPoint?)null;
        var history = _history;
        var before = history.Value;
        await RunOperationAsync(async ct =>
        {
            using var raster = await page.RenderForUnderbaseAsync(source, ct);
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
                    var pixel = sample is { } value ? MaterialUnderbase.Sample(page.Data, raster, value) : (int?)null;
                    // Without a new sample, a colour that was sampled before, or one that is not
                    // stock white, is reused. This keeps a rerun from falling back to stock white.
                    if (pixel is null && previous is not null && (previous.SampledColor || !previous.UsesStockWhite))
                        pixel = previous.Rgb;
                    var detected = StockWhiteRaster.Calculate(page.Data, raster, settings, ct, pixel, !noIslands,
                        false, clear, progress);
                    // No white detected means the mask stays as `before` with no colour, which the
                    // warning below reports.
                    if (detected.White.Length == 0) return (before, (string?)null);
                    progress.Report("Проверяем геометрию подложки…");
                    var mask = MaterialUnderbase.InstallStock(before, detected,
                        pixel is not null, noIslands, clear, out var installedColor);
                    MaskGeometry.Build(page.Data, mask.ForPrint(), false, ct);
                    return (mask, installedColor);
                }, ct);
            }
            finally
            {
                // Progress posts back to the UI thread, so reports can arrive after the worker
                // ends. Turning this off stops them from overwriting the statuses set below.
                stageUpdates = false;
            }
            // The window may close while the worker runs, and UI updates after closing are
            // skipped.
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
            // Sampling tools stay active only for a sampled run, so a plain recalculation drops
            // back to the hand tool.
            if (sample is null && _tool is Tool.Magic or Tool.MagicAdd or Tool.SelectiveWhite)
                SetTool(Tool.Hand);
            // Only a new mask instance gets an undo entry, so a run that changes nothing adds no
            // history step.
            if (!ReferenceEquals(before, clean)) { history.Apply(clean, "Автоматическая подложка"); Changed(); }
            ClearWhiteLoss();
            _materialPicking = false;
            _materialBox = null;
            _materialLetters = [];
            DrawMaterialBox();
            Status.Text = "Строим предпросмотр пластины…";
            SetView(sample is null ? PreviewMode.Final : PreviewMode.Requested);
            RevealActiveMask();
            // Waits for the preview rebuild so the final status appears after the plate preview,
            // not before.
            await _maskTask;
            if (_closed) return;
            Status.Text = clean.IsInPrint(color)
                ? "Подложка по цвету рассчитана."
                : "Подложка по цвету рассчитана · слой вне печати.";
        }, detail => ShowOperationError("Не удалось рассчитать белую подложку", detail, InfoBarSeverity.Error));
    }
#endif

    private async Task RunPhotoRepairAsync(PhotoRepair repair,
                                          PdfSourceSession source,
                                          PhotoBox frame,
                                          CanvasPoint[] positive,
                                          CanvasPoint[] negative,
                                          CancellationToken ct)
    {
        {
            // The edge raster is rendered once and reused by later repair clicks.
            if (repair.Raster is null)
                repair.Raster = await repair.Page.RenderForEdgeAsync(source, ct);
            if (_closed) return;
            var preview = await Task.Run(() =>
            {
                // Prior coverage is built once per repair, with the photo's edge cleared. A photo
                // with no geometry gets an empty path set instead of null.
                repair.Prior ??= MaskGeometry.Build(repair.Page.Data,
                        repair.Before.PreviewObject(repair.Photo.Id, false) with { Edge = default }, false, ct)
                    .FirstOrDefault().Rings ??
                    new Paths64();
                return _segmenter.RepairPatch(repair.Page, repair.Raster, repair.Image, repair.Before, repair.Photo.Id,
                    frame, positive, negative, repair.Prior, ct, false);
            }, ct);
            if (_closed) return;
            // The points are stored only after the preview succeeds, so a cancelled run keeps the
            // previous ones.
            repair.Foreground = positive;
            repair.Background = negative;
            repair.Preview = preview;
            RedrawMask();
            // The same instance back means the points changed nothing.
            Status.Text = ReferenceEquals(repair.Preview, repair.Before)
                ? "В точках уже нужное покрытие. Укажите пропуск или лишнюю заливку."
                : "Предпросмотр участка. Примените правку, если контур подходит.";
            await _maskTask;
        }
    }

    private static Task<RegionMatch> PickColorRegionAsync(ColorRegionPicker picker,
                                                          int pixel,
                                                          int tolerance,
                                                          PhotoBox limit,
                                                          CancellationTokenSource cancel) =>
        Task.Run(() => picker.Pick(pixel, tolerance, limit, cancel.Token, false));

#if SPOTMASTER_FOREIGN_CODE // unreferenced ink menu over ink types that exist nowhere
    private MenuFlyout? AddInkMenu(Microsoft.UI.Xaml.Controls.Primitives.ToggleButton button)
    {
        var page = _page;
        if (page is null)
            return null;

        var flyout = new MenuFlyout();
        foreach (var name in new[] { WhitePdfExport.WhiteInk, WhitePdfExport.ClearInk })
        {
            var choice = new MenuFlyoutItem { Text = name };
            choice.Click += (_, _) => SwitchInk(name);
            flyout.Items.Add(choice);
        }
        // A reserved active ink is already listed above, so only a separator goes here. Any other
        // ink is shown as a plain entry with its role.
        flyout.Items.Add(WhitePdfExport.IsReservedInkName(ActiveInk)
            ? new MenuFlyoutSeparator()
            : new MenuFlyoutItem { Text = ActiveInk + " · " + ActiveRole });
        var separations = new MenuFlyoutSubItem { Text = "Печатная сепарация" };
        foreach (var name in PantoneSelectionDatabase
            .Filter(PantoneSelectionDatabase.Items, _pantoneQuery)
            .Select(item => item.Ink))
        {
            var item = new MenuFlyoutItem { Text = name };
            item.Click += (_, _) => SwitchInk(name);
            separations.Items.Add(item);
        }
        // A filter with no matches shows a disabled entry, so the submenu is never empty.
        if (separations.Items.Count == 0)
            separations.Items.Add(new MenuFlyoutItem { Text = "Ничего не найдено", IsEnabled = false });
        flyout.Items.Add(separations);
        var custom = new MenuFlyoutItem { Text = "Своя сепарация…" };
        custom.Click += async (_, _) =>
        {
            var input = new TextBox
            {
                Header = "Имя печатной сепарации",
                MaxLength = 63,
                PlaceholderText = "Например, Clear или PANTONE 877 C",
            };
            var hint = new TextBlock
            {
                Text = "Используйте латиницу. Служебные имена CMYK, All и None зарезервированы.",
                TextWrapping = TextWrapping.Wrap,
            };
            var panel = new StackPanel { Spacing = 8 };
            panel.Children.Add(input);
            panel.Children.Add(hint);
            var dialog = new ContentDialog
            {
                XamlRoot = Root.XamlRoot,
                RequestedTheme = Root.ActualTheme,
                Title = "Своя сепарация",
                Content = panel,
                PrimaryButtonText = "Выбрать",
                CloseButtonText = "Отмена",
                IsPrimaryButtonEnabled = false,
            };
            // The button validates the same normalised name that is applied below.
            input.TextChanged += (_, _) => dialog.IsPrimaryButtonEnabled =
                WhitePdfExport.IsValidInkName(WhitePdfExport.NormalizeInkName(input.Text));
            // The dialog is modal but the page can change behind it. The ink is applied only if
            // the same page is still open.
            if (await dialog.ShowAsync() == ContentDialogResult.Primary && _page == page)
                SwitchInk(WhitePdfExport.NormalizeInkName(input.Text));
        };
        flyout.Items.Add(custom);
        button.ContextFlyout = flyout;
        return flyout;
    }
#endif

    private static Task<RegionMatch> PickWhiteFragmentAsync(
        PagePreview page,
        (WhiteSelectionSource, WhiteUnderbaseSelection, ColorRegionPicker, int?, Paths64) source,
        CanvasPoint point,
        CancellationTokenSource cancel) =>
        Task.Run(() => PickWhiteFragment(page.Data, source.Item4, source.Item3, point, null, cancel.Token));

#if SPOTMASTER_FOREIGN_CODE // SaveProjectAsync over web-export types that exist nowhere
    private async Task SaveProjectAsync()
    {
        if (_source is null) return;
        WebExporter.ArtifactPreview artifacts;
        // Artifacts are captured before the picker awaits, so the save matches the state at the
        // moment it was requested.
        artifacts = _webExporter.Snapshot(false);
        var picker = new FileSavePicker { SuggestedFileName = _source.Document.Title,
            SuggestedStartLocation = PickerLocationId.DocumentsLibrary, FileTypeChoices = { { "Spot проект", new[] { MaskProject.Extension } } } };
        InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(this));
        var file = await picker.PickSaveFileAsync();
        if (file is null) return;
        await ReplaceImagesAndSaveAsync(file, artifacts,
            async (ct) =>
            {
                // The source revision hash is stored with the project, tying it to this PDF
                // revision. Page values and ink maps are copied at save time.
                await MaskProject.SaveAsync(file.Path, _source.Revision.Sha256,
                    _pages.ToDictionary(p => p.Key, p => p.Value.Value),
                    new Dictionary<int, string>(_inkNames),
                    _otherInks.ToDictionary(p => p.Key, p => p.Value.ToDictionary(ink => ink.Key, ink => ink.Value.Value)));
                // Cleared only after the write completes, so a failed save leaves the project
                // marked as changed.
                _dirty = false;
                Status.Text = "Сохранено · " + file.Name;
            });
    }
#endif
}
