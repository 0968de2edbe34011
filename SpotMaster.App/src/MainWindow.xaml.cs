using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.Graphics;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.System;
using Microsoft.UI.Xaml.Markup;
using WinRT.Interop;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
    void RefreshObjectCandidateFeedback()
    {
        bool maskTarget = _tool == Tool.Objects && !PickingContour;
        SpotObject? tip = HoveredObject;
        if (!maskTarget || tip is null)
        {
            CandidateText.Visibility = Visibility.Collapsed;
            return;
        }
        bool removesObject = HoverRemovesObject;
        HoverPath.Stroke = removesObject ? _eraseTip : _addObjectOutline;
        HoverPath.Fill = removesObject ? _removeObjectFill : _addObjectFill;
        // Only true when the page has a source plates array that is empty. A missing page or a
        // null array gives false.
        bool approximateAppearance = !tip.AppearanceComplete && _page?.SourcePlates?.Length == 0;
        // A single mask candidate with fully known appearance needs no hint.
        if (_objectTarget == ObjectTarget.Group && _candidates.Length == 1 && !approximateAppearance)
        {
            CandidateText.Visibility = Visibility.Collapsed;
            return;
        }

        string title = _objectTarget switch
        {
            ObjectTarget.ActiveLayer => removesObject ? "Вычесть из слоя" : "Добавить в слой",
            ObjectTarget.Cutout => removesObject ? "Вырезать контур" : "Снять вырез",
            _ => removesObject ? "Убрать из маски" : "Добавить в маску",
        };
        // _candidate is zero-based and is shown one-based.
        string next = _candidates.Length > 1
            ? $"\nКонтур {_candidate + 1} из {_candidates.Length}. ПКМ — следующий."
            : "";
        string precision = approximateAppearance
            ? "\nВнешний вид объекта в PDF определён частично."
            : "";
        CandidateText.Text = $"{title} · {ObjectTitle(tip)}{next}{precision}";
        CandidateText.Visibility = Visibility.Visible;
    }

    void ConfigureCoverageField()
    {
        // Passing true for handledEventsToo lets these handlers run even after the TextBox has
        // handled the tap itself.
        LayerWhitePercent.AddHandler(UIElement.TappedEvent,
            new Microsoft.UI.Xaml.Input.TappedEventHandler((_, _) => LayerWhitePercent.SelectAll()),
            true);
        LayerWhitePercent.AddHandler(UIElement.DoubleTappedEvent,
            new Microsoft.UI.Xaml.Input.DoubleTappedEventHandler((_, _) => LayerWhitePercent.SelectAll()),
            true);
        // Only keyboard focus selects everything here, since pointer taps are covered by the
        // handlers above.
        LayerWhitePercent.GotFocus += (_, _) =>
        {
            if (LayerWhitePercent.FocusState == FocusState.Keyboard)
                LayerWhitePercent.SelectAll();
        };
    }

    void RefreshCoverageField(string? layer)
    {
        MaskHistory? history = History;
        bool manual = layer is not null && history is not null;
        LayerWhiteControl.Visibility = manual ? Visibility.Visible : Visibility.Collapsed;
        LayerWhitePercent.IsEnabled = manual && !_busy && _photoRepair is null;
        if (layer is null || history is null)
        {
            _coverageField = null;
            CoverageError.Visibility = Visibility.Collapsed;
            return;
        }
        int percent = history.Value.WhitePercentFor(layer);
        LessCoverage.IsEnabled = LayerWhitePercent.IsEnabled && percent > 1;
        MoreCoverage.IsEnabled = LayerWhitePercent.IsEnabled && percent < 100;
        // When the history, layer and committed percent all match, the text is left alone so a
        // value being typed is not overwritten.
        if (_coverageField is { History: var field, Owner: var owner, Committed: var committed }
            && field == history && owner == layer && committed == percent)
            return;
        _coverageField = new(history, layer, percent);
        ResetCoverageText(percent);
    }

    void ResetCoverageText(int percent)
    {
        LayerWhitePercent.Text = percent.ToString(CultureInfo.InvariantCulture);
        CoverageError.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Trim is needed because NumberStyles.None also rejects surrounding spaces. Leading zeros
    /// still parse.
    /// </summary>
    bool ReadCoverage(out int percent) =>
        // Reject locale digits, thousands separators, signs, and decimals.
        int.TryParse(LayerWhitePercent.Text.Trim(), NumberStyles.None,
            CultureInfo.InvariantCulture, out percent) && percent is >= 1 and <= 100;

    void CoverageTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_coverageField is null || CoverageError is null)
            return;
        // Empty text shows no error while the user is retyping.
        CoverageError.Visibility = LayerWhitePercent.Text.Length > 0 && !ReadCoverage(out _)
            ? Visibility.Visible : Visibility.Collapsed;
    }

    bool CommitCoverage()
    {
        // A field bound to another history or layer is stale. Returning true means there is
        // nothing to commit, so callers do not revert the text.
        if (_coverageField is not { History: var history, Owner: var owner } ||
            !ReferenceEquals(history, History) || owner != _activeObjectId || _busy || _photoRepair is not null)
            return true;
        if (!ReadCoverage(out int percent))
        {
            CoverageError.Visibility = Visibility.Visible;
            return false;
        }
        PageMask current = history.Value;
        // An equal value adds no history step. The text is still normalised, so "050" becomes
        // "50".
        if (current.WhitePercentFor(owner) == percent)
        {
            ResetCoverageText(percent);
            return true;
        }
        MaskLayerOptions options = current.OptionsFor(owner);
        options.WhitePercent = percent;
        history.Apply(current.SetLayerOptions(owner, options), $"Покрытие {percent} % · {OwnerTitle(owner)}");
        Changed();
        ResetCoverageText(percent);
        Status.Text = $"{OwnerTitle(owner)} · покрытие {percent} %";
        return true;
    }

    void CoverageLostFocus(object sender, RoutedEventArgs e)
    {
        // Focus lost while the object list is being rebuilt is ignored. Text that cannot be read
        // is put back to the last committed percent.
        if (!_updatingObjectList && _coverageField is { } field && !CommitCoverage())
        {
            ResetCoverageText(field.Committed);
            Status.Text = $"Покрытие осталось {field.Committed} %. Введите целое число от 1 до 100.";
        }
    }

    void CoverageKeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
    {
        if (_coverageField is not { } field)
            return;
        switch (e.Key)
        {
            case VirtualKey.Enter:
                CommitCoverage();
                break;
            case VirtualKey.Escape:
                ResetCoverageText(field.Committed);
                break;
            case VirtualKey.Up or VirtualKey.Down:
                ChangeCoverageBy(e.Key == VirtualKey.Up ? 1 : -1);
                break;
            // Other keys are left unhandled so ordinary typing reaches the box.
            default:
                return;
        }
        // Selecting all after a handled key lets the next keystroke replace the value.
        LayerWhitePercent.SelectAll();
        e.Handled = true;
    }

    void StepCoverage(object sender, RoutedEventArgs e)
    {
        ChangeCoverageBy(ReferenceEquals(sender, MoreCoverage) ? 1 : -1);
    }

    void ChangeCoverageBy(int step)
    {
        if (_coverageField is null || !ReadCoverage(out int current))
            return;
        // The step is clamped to 1..100. At 100 a further +1 stays 100, and CommitCoverage then
        // sees no change and adds no step.
        ResetCoverageText(Math.Clamp(current + step, 1, 100));
        CommitCoverage();
    }

    /// <summary>
    /// Index 1 means pixels. The result is millimetres per display unit.
    /// </summary>
    double EdgeUnitInMm =>
        EdgeUnits.SelectedIndex == 1 ? MmPerPixel : 1.0;

    void EdgeUnitsChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!_refreshingEdge)
            RefreshEdgeControls();
    }

    void EdgeValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs e)
    {
        MaskHistory? history = History;
        // _refreshingEdge is set while RefreshEdgeControls writes Value, so the programmatic write
        // is not taken as a user edit.
        if (_refreshingEdge || _busy || history is null)
            return;
        // A cleared NumberBox reports NaN, which is read as 0. Other values are converted from
        // display units to millimetres.
        double value = double.IsFinite(e.NewValue) ? e.NewValue * EdgeUnitInMm : 0;
        MaskEdge edge = history.Value.Edge;
        if (ReferenceEquals(sender, EdgeOffset))
            edge.OffsetMm = Math.Clamp(value, -50, 50);
        else
            edge.FeatherMm = Math.Clamp(value, 0, 20);
        // Clamping can leave the edge unchanged, for example typing 80 when the offset is already
        // 50 mm. Then no history step is added and the box is reset to the stored value.
        if (edge != history.Value.Edge)
            ApplyEdge(history, edge);
        else
            RefreshEdgeControls();
    }

    void ResetEdgeClick(object sender, RoutedEventArgs e)
    {
        if (!_busy && History is { } history && history.Value.Edge.IsActive)
            ApplyEdge(history, default(MaskEdge));
    }

    void ApplyEdge(MaskHistory history, MaskEdge edge)
    {
        history.Apply(history.Value with { Edge = edge }, "Край сепарации");
        // Leaves the source view after an edge edit.
        if (_mode == PreviewMode.Source)
            SetView(PreviewMode.Overlay);
        Changed();
    }

    void RefreshEdgeControls()
    {
        // The finally block clears the flag even if a control throws, so later value changes are
        // not ignored forever.
        _refreshingEdge = true;
        try
        {
            MaskEdge edge = History?.Value.Edge ?? default;
            double unit = EdgeUnitInMm;
            bool pixels = EdgeUnits.SelectedIndex == 1;
            // Limits are stored in millimetres and shown in the chosen unit. With 0.5 mm per
            // pixel, the offset spans ±100 px and feather reaches 40 px.
            EdgeOffset.Minimum = -50 / unit;
            EdgeOffset.Maximum = 50 / unit;
            EdgeFeather.Maximum = 20 / unit;
            EdgeOffset.SmallChange = EdgeFeather.SmallChange = pixels ? 1 : .1;
            EdgeOffset.LargeChange = EdgeFeather.LargeChange = pixels ? 5 : 1;
            EdgeOffset.Value = Math.Round(edge.OffsetMm / unit, pixels ? 2 : 3);
            EdgeFeather.Value = Math.Round(edge.FeatherMm / unit, pixels ? 2 : 3);
            EdgeOffset.IsEnabled = EdgeFeather.IsEnabled = ExportWhiteButton.IsEnabled;
            ResetEdgeButton.IsEnabled = !_busy && _photoRepair is null && edge.IsActive;
        }
        finally
        {
            _refreshingEdge = false;
        }
    }

    async void ExportWhiteClick(object sender, RoutedEventArgs e) { await RunPrimaryExportAsync(); }

    void RefreshHistory(bool ready)
    {
        MaskHistory? history = History;
        // During a photo repair, undo stays enabled to cancel the refinement, while redo and
        // history are disabled.
        MenuUndo.IsEnabled = UndoButton.IsEnabled = ready && (_photoRepair is not null || history?.CanUndo == true);
        MenuRedo.IsEnabled = RedoButton.IsEnabled = ready && _photoRepair is null && history?.CanRedo == true;
        HistoryButton.IsEnabled = ready && _photoRepair is null && history?.Steps.Count > 1;
        // Steps[Position] is the step an undo reverts and Steps[Position + 1] is the one a redo
        // reapplies. Step 0 is the starting state, so edits count up to Steps.Count - 1.
        string undo = _photoRepair is not null ? "Отменить уточнение участка" :
            history is not null && history.CanUndo ? "Отменить · " + history.Steps[history.Position].Label : "Отменить";
        string redo = history is not null && history.CanRedo
            ? "Повторить · " + history.Steps[history.Position + 1].Label
            : "Повторить";
        ToolTipService.SetToolTip(UndoButton, undo + " (Ctrl+Z)");
        ToolTipService.SetToolTip(RedoButton, redo + " (Ctrl+Y)");
        ToolTipService.SetToolTip(HistoryButton, history is null ? "История правок" :
            $"История · {CurrentInk} · шаг {history.Position} из {history.Steps.Count - 1}");
    }

    void MoveHistory(MaskHistory history, int position)
    {
        if (position == history.Position)
            return;
        int from = history.Position;
        // The label shown is the one for the step being crossed. Going back from 3 to 1 uses step
        // 3's label, and going forward from 1 to 3 also uses step 3's label.
        string target = history.Steps[position < from ? from : position].Label;
        PageMask before = history.Value;
        history.GoTo(position);
        // Page-level gesture caches describe the previous snapshot.
        _whiteSelection = null;
        _selectedStroke = null;
        _previewBeforeEdits = false;
        // The active object may not exist in the restored snapshot, so it is deselected.
        if (_activeObjectId is { } current && !history.Value.HasMaskRow(current))
            SelectObject(null);
        // With nothing selected, the first manual mask missing from the previous snapshot is
        // selected, as happens when a redo recreates a mask.
        if (_activeObjectId is null)
        {
            ManualMask? created = history.Value.ManualMasks.FirstOrDefault(mask => !before.HasMaskRow(mask.Id));
            if (created is not null)
                SelectObject(created.Id);
        }
        Changed();
        Status.Text = Math.Abs(position - from) == 1
            ? $"{(position < from ? "Отменено" : "Повторено")} · {target} · шаг {position} из {history.Steps.Count - 1}"
            : $"Шаг {position} из {history.Steps.Count - 1} · {history.Steps[position].Label}";
    }

#if SPOTMASTER_FOREIGN_CODE // history dialog over controls declared nowhere; the history button opens ShowHistoryAsync
    async void HistoryClick(object sender, RoutedEventArgs e)
    {
        if (History is not { } current || _busy || _photoRepair is not null ||
            current.Steps.Count <= 1)
            return;
        ListView list = ReferenceEquals(sender, StudioHistoryButton) ? StudioHistoryList : HistoryList;
        Flyout flyout = ReferenceEquals(list, StudioHistoryList) ? StudioHistoryFlyout : HistoryFlyout;
        var steps = current.Steps.Select((step, index) =>
            new MaskHistoryStep(index, index == 0 ? step.Label : $"Шаг {index} · {step.Label}")).ToArray();
        list.ItemsSource = steps;
        list.SelectedIndex = current.Position;
        Microsoft.UI.Xaml.Controls.Button sourceButton = ReferenceEquals(list, StudioHistoryList)
            ? StudioHistoryButton : HistoryButton;
        flyout.ShowAt(sourceButton);
        // Yielding lets the flyout open and create its rows, so the selection is set again and the
        // rows can be scrolled into view.
        await Task.Yield();
        list.SelectedIndex = current.Position;
        list.UpdateLayout();
        // The previous row is brought into view first and the current row is then aligned to the
        // bottom, so the step before it stays visible above.
        if (current.Position > 0 && list.ContainerFromIndex(current.Position - 1) is FrameworkElement previous)
            previous.StartBringIntoView(new BringIntoViewOptions { AnimationDesired = false, VerticalAlignmentRatio = 1, VerticalOffset = -6 });
        if (list.ContainerFromIndex(current.Position) is FrameworkElement row)
            row.StartBringIntoView(new BringIntoViewOptions { AnimationDesired = false, VerticalAlignmentRatio = 1 });
        list.Focus(FocusState.Programmatic);
    }
#endif

    void InspectorSizeChanged(object sender, SizeChangedEventArgs e) =>
        InspectorLayout.Height = Math.Max(e.NewSize.Height, 466);

    void RefreshToolInspector()
    {
        ToolSettingsButton.IsEnabled = !_busy && _page is not null &&
            _tool is not (Tool.SelectiveWhite or Tool.Material);
    }

    void BeginMaterialClick(object sender, RoutedEventArgs e)
    {
        WhiteSettingsButton.Flyout.Hide();
        if (!MaterialToolButton.IsEnabled || History is not { } history)
            return;
        PageMask before = history.Value;
        SetTool(Tool.Material);
        // Background sampling only starts when no material colour exists yet.
        _materialPicking = before.Material is null;
        if (before.Material is { } material)
        {
            SelectObject(material.LayerId);
            // Both underbase layers are moved onto the material layer. A history step is added
            // only when either call returned a new mask.
            PageMask resolved = before.UseUnderbaseLayer(material.LayerId, before.AutomaticUnderbaseId)
                .UseUnderbaseLayer(material.LayerId, before.SelectiveUnderbaseId);
            if (!ReferenceEquals(resolved, before))
            {
                history.Apply(resolved, "Цвет материала");
                Changed();
            }
        }
        SetView(_materialPicking ? PreviewMode.Source : PreviewMode.Overlay);
        Refresh();
    }

    void SampleMaterialClick(object sender, RoutedEventArgs e)
    {
        if (_busy)
            return;
        _materialPicking = true;
        _materialBox = null;
        _materialLetters = Array.Empty<CanvasPoint[]>();
        DrawMaterialBox();
        SetView(PreviewMode.Source);
        RefreshMaterialControls();
    }

    void PickStockColorClick(object sender, RoutedEventArgs e)
    {
        BeginMaterialClick(sender, e);
        // BeginMaterialClick can return before switching tools, so sampling only starts if the
        // Material tool is active.
        if (_tool == Tool.Material)
            SampleMaterialClick(sender, e);
    }

    /// <summary>
    /// The toggle is checked when islands get white, so the negated state is passed as the
    /// without-white setting.
    /// </summary>
    async void ToggleIslandWhiteClick(object sender, RoutedEventArgs e) =>
        await CalculateAutomaticWhiteAsync(null, !IslandWhiteToggle.IsChecked.GetValueOrDefault(), null);

    async void ToggleBackgroundInkClick(object sender, RoutedEventArgs e) =>
        await CalculateAutomaticWhiteAsync(null, null, BackgroundInkToggle.IsChecked.GetValueOrDefault());

    async Task StartMaterialGestureAsync(PointerRoutedEventArgs e)
    {
        if (_source is null || _page is null || History is not { } history)
            return;
        CanvasPoint point = ClampToPage(PointerLocation(e));
        // With a material set and no sampling in progress, a press starts a box drag. Otherwise
        // the click samples the background colour.
        if (!_materialPicking && history.Value.Material is not null)
        {
            // Only one drag at a time, and only if pointer capture succeeds.
            if (_materialGesture is null &&
                PageCanvas.CapturePointer(e.Pointer))
            {
                _materialGesture = (e.Pointer.PointerId, point, point);
                if (_mode != PreviewMode.Overlay)
                    SetView(PreviewMode.Overlay);
                DrawMaterialBox();
                e.Handled = true;
            }
            return;
        }
        e.Handled = true;
        await CalculateAutomaticWhiteAsync(point, null, null);
    }

    void MoveMaterialGesture(PointerRoutedEventArgs e, CanvasPoint point)
    {
        if (_materialGesture is not (var id, var from, _) || id != e.Pointer.PointerId)
            return;
        _materialGesture = (id, from, ClampToPage(point));
        DrawMaterialBox();
    }

    async void EndMaterialGesture(PointerRoutedEventArgs e)
    {
        if (_materialGesture is not (var id, var from, _) || id != e.Pointer.PointerId)
            return;
        _materialGesture = null;
        PageCanvas.ReleasePointerCapture(e.Pointer);
        e.Handled = true;

        PhotoBox box = DragBox(from, ClampToPage(PointerLocation(e)));
        // A box under 5 screen pixels on either side, in page units times zoom, is treated as a
        // click and ignored.
        if ((box.BottomRight.X - box.TopLeft.X) * _zoom < 5 ||
            (box.BottomRight.Y - box.TopLeft.Y) * _zoom < 5)
        {
            DrawMaterialBox();
            return;
        }
        if (_busy || _closed || _source is not { } source || _page is not { } page ||
            History?.Value.Material is not { } material)
            return;
        _materialBox = box;
        _materialLetters = Array.Empty<CanvasPoint[]>();
        DrawMaterialBox();
        _pageTask = WithBusyAsync("Ищем буквы внутри рамки…", async ct =>
        {
            using var raster = await page.RenderForUnderbaseAsync(source, ct);
            var letters = await Task.Run(() =>
                MaterialUnderbase.FindLetters(page.Data, raster, material.Rgb, box, ct), ct);
            // The tool may have changed while the search ran, in which case the results are
            // dropped.
            if (_closed || _tool != Tool.Material)
                return;
            _materialLetters = letters;
            // Letters are tied to the material colour they were found for. A later colour change
            // disables applying them.
            _letterColor = material.Rgb;
            DrawMaterialBox();
            Status.Text = letters.Length == 0
                ? "Буквы не найдены. Обведите надпись с небольшим запасом."
                : "Буквы подсвечены. Выберите, как их напечатать.";
        });
        await _pageTask;
    }

    async void ShowMaterialLettersClick(object sender, RoutedEventArgs e) =>
        await ApplyMaterialLettersAsync(false);

    async void PrintWhiteLettersClick(object sender, RoutedEventArgs e) =>
        await ApplyMaterialLettersAsync(true);

    async Task ApplyMaterialLettersAsync(bool printWhite)
    {
        if (_busy || _closed || _page is not { } page || History is not { } history ||
            history.Value.Material is not { } material || _letterColor != material.Rgb ||
            _materialLetters.Length == 0)
            return;
        // The worker uses the snapshot taken at the click, and an unchanged result adds no history
        // step.
        PageMask before = history.Value;
        var letters = _materialLetters;
        _pageTask = WithBusyAsync("Обновляем White и CMYK внутри рамки…", async ct =>
        {
            var next = await Task.Run(() =>
            {
                var mask = MaterialUnderbase.ApplyLetters(page.Data, before, letters, printWhite, ct);
                MaskGeometry.Build(page.Data, mask.ForPrint(), false, ct);
                return mask;
            }, ct);
            if (_closed)
                return;
            if (!ReferenceEquals(next, before))
            {
                history.Apply(next, "Печать на материале");
                SelectObject(material.LayerId);
                Changed();
            }
            SetView(PreviewMode.Stock);
            Status.Text = printWhite
                ? "Буквы печатаются белым. CMYK с букв снят."
                : "Вместо букв виден материал. CMYK и White с букв сняты.";
            // The busy state is kept until _maskTask completes.
            await _maskTask;
        });
        await _pageTask;
    }

    void RefreshMaterialControls()
    {
        PageMask? mask = History?.Value;
        MaterialPlan? material = mask?.Material;
        // The stock view needs CMYK to clear and the material layer in print. If it becomes
        // unavailable, the view falls back to overlay.
        StockView.Visibility = material is not null && material.ClearCmyk?.Length > 0 && mask!.IsInPrint(material.LayerId)
            ? Visibility.Visible : Visibility.Collapsed;
        StockView.IsEnabled = StockView.Visibility == Visibility.Visible && !_busy;
        if (StockView.Visibility == Visibility.Collapsed && _mode == PreviewMode.Stock)
            SetView(PreviewMode.Overlay);
        MaterialSwatch.Visibility = material is null ? Visibility.Collapsed : Visibility.Visible;
        MaterialSettingsSwatch.Visibility = MaterialSwatch.Visibility;
        if (material is not null)
        {
            int rgb = material.Rgb;
            // rgb packs 0xRRGGBB. For 0x336699 the channels are 0x33, 0x66 and 0x99, and each byte
            // cast keeps the low 8 bits.
            MaterialSwatch.Background = new Microsoft.UI.Xaml.Media.SolidColorBrush(Microsoft.UI.ColorHelper.FromArgb(
                255, (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb));
            MaterialSettingsSwatch.Background = MaterialSwatch.Background;
        }
        bool hasIslands = material is not null && material.UsesStockWhite && material.HasIslands;
        IslandWhiteToggle.Visibility = hasIslands ? Visibility.Visible : Visibility.Collapsed;
        // Checked unless WithoutWhiteInIslands is true, including when there is no material.
        IslandWhiteToggle.IsChecked = material?.WithoutWhiteInIslands != true;
        IslandWhiteToggle.IsEnabled = !_busy;
        BackgroundInkToggle.IsEnabled = !_busy && material is not null && material.UsesStockWhite;
        BackgroundInkToggle.IsChecked = material?.BackgroundCmyk is not null;
        WhiteLossButton.IsEnabled = !_busy && material is not null && material.UsesStockWhite;
        MaterialHelp.Text = material is null || _materialPicking
            ? "Щёлкните по фону, который должен стать цветом материала."
            : "Обведите одну надпись с небольшим запасом. Найденные буквы будут подсвечены.";
        // The letter buttons need letters found for the current material colour.
        bool letters = !_busy && !_materialPicking && material is not null &&
            _letterColor == material.Rgb && _materialLetters.Length > 0;
        ShowMaterialButton.IsEnabled = PrintWhiteButton.IsEnabled = letters;
    }
}
