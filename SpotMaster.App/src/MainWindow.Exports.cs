/*
 * Exports the current ink plate of the open page to PDF. RunPrimaryExportAsync checks the window
 * and page mask and shows a confirmation dialog listing the layers in print, with an optional
 * preview colour. It then asks for an output path and runs SaveInkPdf on the thread pool inside
 * WithBusyAsync. The source, page and mask are captured before each await and re-checked
 * afterwards, so closing the window or switching document or page while a dialog is open drops the
 * export. SaveInkPdf writes the file off the UI thread and posts the status-line update back
 * through the DispatcherQueue.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;
using Windows.Storage;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    //  Экспорт PDF

    async Task RunPrimaryExportAsync()
    {
        // Nothing starts while another operation is busy, after the window has closed, or while a
        // photo repair is in progress.
        if (_busy || _closed || _photoRepair is not null)
            return;
        // Local copies let the checks after each await detect that the user switched to another
        // document or page in the meantime.
        var source = _source;
        var page = _page;
        if (source is null || page is null || History is not { } history)
            return;
        // Export goes on only when CommitCoverage reports success.
        if (!CommitCoverage())
            return;
        // This captured mask value is the one saved, even if the history changes while the dialogs
        // are open.
        PageMask state = history.Value;
        if (!CanExportNewInk || !state.ForPrint().HasInk)
            return;
        var selected = _objectRows.Where(row => row.InPrint).Select(row => row.Title).ToArray();
        // Only rows with an Id count as faded, so with 3 rows in print and 2 identified rows out
        // of print the text reads "в печати 3 из 5".
        int faded = _objectRows.Count(row => row.Id is not null && !row.InPrint);
        string inkName = CurrentInk;
        // The picked colour reaches the export only when this box is checked; otherwise previewRgb
        // stays null.
        var preview = new CheckBox { Content = "Задать цвет для просмотра" };
        var colorPicker = new ColorPicker
        {
            Color = Microsoft.UI.ColorHelper.FromArgb(255, 188, 117, 230),
            IsAlphaEnabled = false
        };
        var swatch = new Border
        {
            Width = 16,
            Height = 16,
            CornerRadius = new CornerRadius(3),
            Background = new Microsoft.UI.Xaml.Media.SolidColorBrush(colorPicker.Color)
        };
        var colorButton = new DropDownButton
        {
            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                Children = { swatch, new TextBlock { Text = "Выбрать цвет" } }
            },
            Visibility = Visibility.Collapsed,
            Flyout = new Flyout { Content = colorPicker }
        };
        preview.Checked += (_, _) => colorButton.Visibility = Visibility.Visible;
        preview.Unchecked += (_, _) => colorButton.Visibility = Visibility.Collapsed;
        void Color_Changed(ColorPicker picker, ColorChangedEventArgs args)
            => swatch.Background = new Microsoft.UI.Xaml.Media.SolidColorBrush(picker.Color);
        colorPicker.ColorChanged += Color_Changed;
        var content = new StackPanel { Spacing = 12 };
        content.Children.Add(new TextBlock
        {
            Text = $"Страница {page.Data.PageIndex + 1} · в печати {selected.Length} из {selected.Length + faded} слоёв.",
            TextWrapping = TextWrapping.Wrap
        });
        // The CMYK warning appears only when the print mask's material has a non-empty ClearCmyk
        // set.
        if (state.ForPrint().Material?.ClearCmyk is { Length: > 0 })
            content.Children.Add(new TextBlock
            {
                Text = "В выбранных областях цвета материала CMYK будет снят.",
                TextWrapping = TextWrapping.Wrap
            });
        content.Children.Add(new ScrollViewer
        {
            Content = new TextBlock { Text = string.Join("\n", selected), TextWrapping = TextWrapping.Wrap },
            MaxHeight = 120,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        });
        if (state.Excluded.Length != 0)
            content.Children.Add(new TextBlock
            {
                Text = $"Исключённые области PDF: {state.Excluded.Length}.",
                TextWrapping = TextWrapping.Wrap
            });
        content.Children.Add(new TextBlock { Text = $"Сепарация · {inkName}", TextWrapping = TextWrapping.Wrap });
        content.Children.Add(preview);
        content.Children.Add(colorButton);
        var dialog = new ContentDialog
        {
            XamlRoot = Root.XamlRoot,
            Title = "Экспорт PDF",
            Content = content,
            PrimaryButtonText = "Сохранить как…",
            CloseButtonText = "Отмена",
            DefaultButton = ContentDialogButton.Primary
        };
        if (_productTourActive)
            dialog.Opened += (_, _) => FinishProductTour("completed");
        // Anything but the primary button, or any change of window, busy state, source or page
        // while the dialog was open, ends the export silently.
        if (await dialog.ShowAsync() != ContentDialogResult.Primary
            || _closed || _busy || !ReferenceEquals(_source, source) || _page != page)
            return;
        // Packs the colour as 0xRRGGBB; the default 188, 117, 230 gives 188<<16 | 117<<8 | 230 =
        // 12350950.
        int? previewRgb = preview.IsChecked == true
            ? colorPicker.Color.R << 16 | colorPicker.Color.G << 8 | colorPicker.Color.B
            : null;
        // Папка исходника годится только тогда, когда она не внутри пакетной поставки.
        string startFolder = Path.GetDirectoryName(source.OriginalPath)!;
        if (startFolder.StartsWith(AppContext.BaseDirectory, StringComparison.OrdinalIgnoreCase))
            startFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // Characters not allowed in file names become '_', so ink "A/B" on page index 2 of
        // "scan.pdf" suggests "scan.A_B-p3.pdf".
        string safeKind = new string([.. inkName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)]);
        string? output;
        try
        {
            output = PdfSaveDialog.Pick(WinRT.Interop.WindowNative.GetWindowHandle(this),
                $"{Path.GetFileNameWithoutExtension(source.OriginalPath)}.{safeKind}-p{page.Data.PageIndex + 1}.pdf",
                startFolder);
        }
        catch (Exception ex)
        {
            // A failing picker is reported only while the window is still open, and the export is
            // dropped either way.
            if (!_closed)
                ShowError(ex.Message);
            return;
        }
        // A null path means the save dialog was cancelled; the same state checks as after the
        // first dialog are repeated.
        if (output is null || _closed || _busy || !ReferenceEquals(_source, source) || _page != page)
            return;
        // Whether the target already exists is decided here, before the background save, and
        // passed through to WhitePdfExport.Save.
        bool replace = File.Exists(output);
        // The synchronous save runs on the thread pool, so the window keeps answering.
        _pageTask = WithBusyAsync($"Добавляем и проверяем пластину {inkName}…", token =>
            Task.Run(() => SaveInkPdf(source, page, state, output, previewRgb, token, replace), token));
        await _pageTask;
    }

    // Writes the ink plate into the exported PDF and reports it in the status line.
    void SaveInkPdf(VelvaZa.PdfCore.Documents.PdfSourceSession source, PagePreview page, PageMask state, string output,
        int? previewRgb, CancellationToken ct, bool replace)
    {
        string inkName = CurrentInk;
        WhitePdfExport.Save(source, page.Data, state, output, ct, inkName, previewRgb, replace);
        // Status is a UI element, so its update is queued to the UI thread and skipped once the
        // window has closed.
        DispatcherQueue.TryEnqueue(() =>
        {
            if (_closed) return;
            Status.Text = inkName + " экспортирован · " + Path.GetFileName(output);
            ToolTipService.SetToolTip(Status, output);
        });
    }
}
