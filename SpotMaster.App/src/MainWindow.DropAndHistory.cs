using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
    private async void OnDrop(object sender, DragEventArgs e)
    {
        if (!e.DataView.Contains(StandardDataFormats.StorageItems)) return;
        // The drop is marked handled and refused up front, so every early return below leaves the
        // operation as None.
        e.Handled = true;
        e.AcceptedOperation = DataPackageOperation.None;
        if (!CanOpenPdf) return;

        // The deferral keeps the DataView readable across the await below; it is completed in
        // finally, before the slow PDF open, so the drag source is released early.
        var deferral = e.GetDeferral();
        string? path;
        try
        {
            var items = await e.DataView.GetStorageItemsAsync();
            // Checked again because the window state can change while the item list is fetched.
            if (!CanOpenPdf) return;
            // Accepts exactly one StorageFile with a non-empty path and a ".pdf" extension in any
            // letter case; two files or a folder are rejected.
            if (items is not [StorageFile { FileType: var type, Path: { Length: > 0 } storagePath }] ||
                !type.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                ShowOperationError("Не удалось открыть PDF", "Перетащите из Проводника один файл с расширением .pdf.", InfoBarSeverity.Error);
                return;
            }
            path = storagePath;
            // Copy is reported only once the file has passed every check.
            e.AcceptedOperation = DataPackageOperation.Copy;
        }
        catch (Exception ex) { if (!_closed) ShowPdfOpenError(ex.Message); return; }
        finally { deferral.Complete(); }

        try { await OpenAsync(path); }
        catch (Exception ex) { if (!_closed) ShowPdfOpenError(ex.Message); }
    }

    private async Task OpenPdfPickerAsync()
    {
        try
        {
            if (!CanOpenPdf) return;
            var picker = new FileOpenPicker();
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(this));
            picker.FileTypeFilter.Add(".pdf");
            var file = await picker.PickSingleFileAsync();
            if (file != null) await OpenAsync(file.Path);
        }
        catch (Exception ex) { if (!_closed) ShowPdfOpenError(ex.Message); }
    }

#if SPOTMASTER_FOREIGN_CODE // unreferenced project opener of another version
    private async void OpenProject_Click(object sender, RoutedEventArgs e)
    {
        if (_busy || _source is null || _page == null || _closed) return;
        try
        {
            var picker = new FileOpenPicker();
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(this));
            picker.FileTypeFilter.Add(".json");
            var file = await picker.PickSingleFileAsync();
            if (file == null || !await ConfirmReplaceAsync()) return;
            await WithBusyAsync("Открываем проект…", ct => OpenProjectAsync(file.Path, ct), null);
        }
        catch (Exception ex) { if (!_closed) ShowError(ex.Message); }
    }
#endif

    private async void ShowHistoryAsync()
    {
        if (_busy || _photoRepair != null || History is not { } history) return;
        var list = new ListView { MaxHeight = 300, SelectionMode = ListViewSelectionMode.Single,
            ItemsSource = history.Steps.Select((step, n) => $"{n} · {step.Label}").ToArray(), SelectedIndex = history.Position };
        AutomationProperties.SetName(list, "Шаги истории");
        var panel = new StackPanel { Spacing = 8 };
        // Position and the last step index are both zero-based, so five steps read up to "4 of 4".
        panel.Children.Add(new TextBlock { Text = $"Страница {_page!.Data.PageIndex + 1} · {CurrentInk} · шаг {history.Position} из {history.Steps.Count - 1}",
            TextWrapping = TextWrapping.Wrap });
        panel.Children.Add(list);
        var dialog = new ContentDialog { XamlRoot = Root.XamlRoot, RequestedTheme = Root.ActualTheme, Title = "История правок", Content = panel,
            PrimaryButtonText = "Перейти к шагу", CloseButtonText = "Закрыть", IsPrimaryButtonEnabled = false };
        // The jump button stays off while the current step is selected.
        list.SelectionChanged += (_, _) => dialog.IsPrimaryButtonEnabled = list.SelectedIndex != history.Position;
        dialog.Opened += (_, _) => list.Focus(FocusState.Programmatic);
        // History may have been replaced or a task started while the dialog was open, so the jump
        // is made only if the same history object is still current and idle.
        if (await dialog.ShowAsync() == ContentDialogResult.Primary && !_busy && ReferenceEquals(History, history) && list.SelectedIndex >= 0)
            MoveHistory(history, list.SelectedIndex);
    }

#if SPOTMASTER_FOREIGN_CODE // unreferenced layer merge over members that exist nowhere
    private async void OnMergeLayers(object? sender, RoutedEventArgs? e)
    {
        if (_busy || _page is not { } page || History is not { } history || _activeObjectId is not { } target) return;
        var before = history.Value;
        PhotoMask[] layers = MergeablePhotoLayers(before, target).ToArray();
        if (layers.Length == 0) return;
        var title = OwnerTitle(target);
        var checks = layers.Select(layer => (Id: layer.Id, Box: new CheckBox { Content = layer.Name })).ToArray();
        var list = new StackPanel { Spacing = 2 };
        foreach (var (_, box) in checks) list.Children.Add(box);
        var panel = new StackPanel { Spacing = 10 };
        panel.Children.Add(new TextBlock { Text = $"Покрытие отмеченных слоёв войдёт в «{title}». Их строки исчезнут из списка. Действие можно отменить.",
            TextWrapping = TextWrapping.Wrap });
        panel.Children.Add(new ScrollViewer { Content = list, MaxHeight = 240, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
        var dialog = new ContentDialog { XamlRoot = Root.XamlRoot, Title = "Присоединить слои", Content = panel,
            PrimaryButtonText = "Присоединить", CloseButtonText = "Отмена", IsPrimaryButtonEnabled = false };
        foreach (var (_, box) in checks)
        {
            // The merge button is enabled while at least one layer is checked.
            box.Checked += (_, _) => dialog.IsPrimaryButtonEnabled = checks.Any(item => item.Box.IsChecked == true);
            box.Unchecked += (_, _) => dialog.IsPrimaryButtonEnabled = checks.Any(item => item.Box.IsChecked == true);
        }
        // The chosen ids came from the value captured before the dialog, so the merge runs only if
        // that exact value is still current.
        if (await dialog.ShowAsync() != ContentDialogResult.Primary || _closed || _busy ||
            !ReferenceEquals(History, history) || !ReferenceEquals(history.Value, before)) return;
        var sources = checks.Where(item => item.Box.IsChecked.GetValueOrDefault()).Select(item => item.Id).ToHashSet(StringComparer.Ordinal);
        _pageTask = WithBusyAsync($"Присоединяем слои к «{title}»…", ct => MergePhotoLayersAsync(page, history, target, sources, ct), null);
        await _pageTask;
    }
#endif
}
