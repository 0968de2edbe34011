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
    private sealed partial class cq
    {
        internal async Task RestoreMaskAsync()
        {
            // The window can close while the project loads, so state must not be touched after
            // that.
            MaskProject project = await MaskProject.LoadAsync(file.Path, adl._source.Revision.Sha256, adl._page.Data.PageCount);
            if (adl._closed)
            {
                return;
            }

            // All three maps are emptied first, so pages missing from the project keep none of the
            // old masks or inks.
            adl._pages.Clear();
            adl._otherInks.Clear();
            adl._inkNames.Clear();
            foreach (var (pageIndex, mask) in project.Pages)
            {
                adl._pages.Add(pageIndex, new MaskHistory(mask));
                // A project without ink names, or without an entry for this page, falls back to
                // "White".
                adl._inkNames[pageIndex] = project.InkNames?.GetValueOrDefault(pageIndex) ?? "White";
            }

            if (project.OtherInks != null)
            {
                foreach (var (pageIndex, inks) in project.OtherInks)
                {
                    // Each restored mask starts its own MaskHistory.
                    adl._otherInks.Add(pageIndex, inks.ToDictionary(p => p.Key, p => new MaskHistory(p.Value)));
                }
            }

            adl.OpenInkPage(adl._page);
            adl._whiteSelection = null;
            adl._showActiveOnly = adl._previewBeforeEdits = false;
            adl._layerThumbnails.Clear();
            adl.SetTool(Tool.Hand);
            adl.SetView(PreviewMode.Overlay);
            // The restored state matches the saved project, so it counts as unsaved only after a
            // later edit.
            adl._dirty = false;
            adl._selectedStroke = null;
            adl._newPhotoRequested = false;
            adl.SelectObject(null);
            adl._objectTarget = ObjectTarget.Group;
            adl.ResetCandidate();
            // Redraw runs last, after every view and selection field has been reset.
            adl.RedrawMask();
            adl.Status.Text = "Маска восстановлена";
        }
    }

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
            await Task.Run(() => WhitePdfExport.Save(source, page.Data, state, output, ct, inkName, previewRgb, replace), ct);
            // The export may finish after the window has closed; the status bar is then left
            // alone.
            if (owner._closed)
            {
                return;
            }

            owner.Status.Text = inkName + " экспортирован · " + Path.GetFileName(output);
            Microsoft.UI.Xaml.Controls.ToolTipService.SetToolTip(owner.Status, output);
        }
    }

    private sealed class HistoryDialogState
    {
        public Microsoft.UI.Xaml.Controls.ContentDialog dialog;
        public Microsoft.UI.Xaml.Controls.ListView list;
        public MaskHistory history;

        public void UpdatePrimaryButton(object sender, SelectionChangedEventArgs e)
        {
            // Restoring the entry the history already sits on would change nothing, and an index
            // of -1 means no row is selected.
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
        // Without a box any point is accepted. Box edges are inclusive here, unlike the repair
        // frame, whose right and bottom edges are exclusive.
        if (box != null && (point.X < box.TopLeft.X || point.Y < box.TopLeft.Y || point.X > box.BottomRight.X || point.Y > box.BottomRight.Y))
        {
            Status.Text = "Точка вне рамки предмета. Обведите его шире или выберите точку внутри.";
            return;
        }

        // A new point within half a unit on both axes of any existing point is refused. Both lists
        // are checked, so one spot cannot be both a model point and a background point.
        if (current.Points.Concat(current.ExcludedPoints).Any(existing => Math.Abs(existing.X - point.X) < 0.5 && Math.Abs(existing.Y - point.Y) < 0.5))
        {
            Status.Text = "Здесь уже есть точка модели.";
            return;
        }

        // Changing the point list drops the detailed result.
        PhotoMask updated = background
            ? current with { ExcludedPoints = [.. current.ExcludedPoints, point], Detailed = false }
            : current with { Points = [.. current.Points, point], Detailed = false };

        await UpdatePhotoMaskAsync(page, history, image, updated, point, true, false, null);
    }

    private async Task AddRepairPointAsync(CanvasPoint point, bool background)
    {
        bq c = new bq();
        c.abr = this;
        if (_busy)
        {
            return;
        }

        c.source = _source;
        if (c.source == null)
        {
            return;
        }

        c.repair = _photoRepair;
        if (c.repair == null)
        {
            return;
        }

        c.frame = c.repair.Frame;
        if (c.frame == null)
        {
            return;
        }

        if (point.X < c.frame.TopLeft.X || point.X >= c.frame.BottomRight.X || point.Y < c.frame.TopLeft.Y || point.Y >= c.frame.BottomRight.Y || !c.repair.Image.Contains(point))
        {
            Status.Text = "Поставьте точку внутри рамки правки.";
            return;
        }

        // The limit covers both lists together. It is checked before appending, so at most 24
        // points ever exist.
        if (c.repair.Foreground.Length + c.repair.Background.Length >= 24)
        {
            Status.Text = $"В участке уже {24} точек.";
            return;
        }

        // A background point extends only the negative list, and a model point only the positive
        // one.
        c.positive = background ? c.repair.Foreground : [.. c.repair.Foreground, point];
        c.negative = background ? [.. c.repair.Background, point] : c.repair.Background;
        // The running task is kept in the field so other code can wait for it.
        _pageTask = WithCanvasBusyAsync("Считаем участок по исходному растру…", point, c.abs);
        await _pageTask;
    }

    private async Task CalculateAutomaticWhiteAsync(CanvasPoint? sample, bool? withoutWhite, bool? clearBackground)
    {
        bl c = new bl();
        c.abf = this;
        c.sample = sample;
        if (_busy || _closed || !AutomaticWhiteButton.IsEnabled)
        {
            return;
        }

        c.source = _source;
        if (c.source == null)
        {
            return;
        }

        c.page = _page;
        if (c.page == null)
        {
            return;
        }

        c.history = History;
        if (c.history == null)
        {
            return;
        }

        c.before = c.history.Value;
        c.previous = c.before.Material;
        c.settings = CurrentUnderbaseSettings();
        // An explicit argument wins, then the previous material's setting, then false.
        c.noIslands = withoutWhite ?? c.previous?.WithoutWhiteInIslands ?? false;
        // With no explicit choice, clearing is on only if the previous material had a background
        // colour. With no previous material it is off.
        c.clear = clearBackground ?? c.previous?.BackgroundCmyk != null;
        _pageTask = WithBusyAsync("Читаем страницу для расчёта White…", c.abg, c.abh);
        await _pageTask;
    }

    private async void RemoveSmallDefects()
    {
        bj c = new bj();
        c.abb = this;
        if (_busy || _closed || _photoRepair != null)
        {
            return;
        }

        c.page = _page;
        if (c.page == null)
        {
            return;
        }

        c.history = History;
        if (c.history == null)
        {
            return;
        }

        c.photo = c.history.Value.PhotoFor(_activeObjectId);
        if (c.photo == null)
        {
            return;
        }

        c.before = c.history.Value;
        NumberBox size = new NumberBox();
        size.Header = "Максимальный размер, мм";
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
        Microsoft.UI.Xaml.Controls.ContentDialog dialog = new Microsoft.UI.Xaml.Controls.ContentDialog(){XamlRoot = Root.XamlRoot, Title = "Убрать мелкие дефекты · " + OwnerTitle(c.photo.Id), Content = panel, PrimaryButtonText = "Применить", CloseButtonText = "Отмена", DefaultButton = ContentDialogButton.Primary};
        // The dialog is modal but awaited, so work may have started or the mask may have changed
        // while it was open. Apply only if the same object is active, the history object is the
        // same, and its value is still the snapshot taken before the dialog.
        if (await dialog.ShowAsync() != ContentDialogResult.Primary || _busy || _closed || _activeObjectId != c.photo.Id || !ReferenceEquals(History, c.history) || !ReferenceEquals(c.before, c.history.Value))
        {
            return;
        }

        c.sizeMm = size.Value;
        _pageTask = WithBusyAsync("Проверяем мелкие дефекты…", c.abc, null);
        await _pageTask;
    }

    private async Task<bool> ConfirmDiscardChangesAsync()
    {
        if (!_dirty)
        {
            return true;
        }

        // Close is the default button, so Enter keeps the changes. Only the primary button
        // discards them.
        Microsoft.UI.Xaml.Controls.ContentDialog dialog = new Microsoft.UI.Xaml.Controls.ContentDialog(){XamlRoot = Root.XamlRoot, Title = "Маска изменена", Content = "Сохраните проект, если хотите продолжить работу с этой маской позже.", PrimaryButtonText = "Продолжить без сохранения", CloseButtonText = "Вернуться", DefaultButton = ContentDialogButton.Close};
        return await dialog.ShowAsync() == ContentDialogResult.Primary;
    }
}
