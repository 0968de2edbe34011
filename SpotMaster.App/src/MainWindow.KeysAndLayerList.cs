using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Shapes;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.UI;
using Windows.System;
using Clipper2Lib;
using WinRT.Interop;
using Button = Microsoft.UI.Xaml.Controls.Button;
using CheckBox = Microsoft.UI.Xaml.Controls.CheckBox;
using Color = Windows.UI.Color;
using ComboBox = Microsoft.UI.Xaml.Controls.ComboBox;
using ContentDialog = Microsoft.UI.Xaml.Controls.ContentDialog;
using ContentDialogResult = Microsoft.UI.Xaml.Controls.ContentDialogResult;
using HorizontalAlignment = Microsoft.UI.Xaml.HorizontalAlignment;
using Grid = Microsoft.UI.Xaml.Controls.Grid;
using Image = Microsoft.UI.Xaml.Controls.Image;
using InfoBar = Microsoft.UI.Xaml.Controls.InfoBar;
using MenuFlyout = Microsoft.UI.Xaml.Controls.MenuFlyout;
using MenuFlyoutItem = Microsoft.UI.Xaml.Controls.MenuFlyoutItem;
using VerticalAlignment = Microsoft.UI.Xaml.VerticalAlignment;
using Window = Microsoft.UI.Xaml.Window;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    void DrawMaterialBox()
    {
        var preview = _materialGesture is var (_, start, end) ? DragBox(start, end) : _materialBox;
        if (preview is null || _tool != Tool.Material)
            MaterialBoxOutline.Visibility = Visibility.Collapsed;
        else
            PlacePageBox(MaterialBoxOutline, preview);
        MaterialLettersPath.Data =
            _tool == Tool.Material && _materialGesture is null && _mode == PreviewMode.Overlay &&
            _materialLetters.Length > 0
                ? HoverGeometry(_materialLetters)
                : null;
    }

    void ClearMaterialTool()
    {
        if (_materialGesture is not null)
        {
            _materialGesture = null;
            PageCanvas.ReleasePointerCaptures();
        }
        _materialPicking = false;
        _materialBox = null;
        _materialLetters = [];
        _letterColor = null;
        MaterialBoxOutline.Visibility = Visibility.Collapsed;
        MaterialLettersPath.Data = null;
    }

    void EditorKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (!e.Handled && CanNavigatePage && e.Key is VirtualKey.Y or VirtualKey.Z)
        {
            // Ctrl+Z or Ctrl+Y while the coverage percent box has focus, and its text still equals
            // the stored value, has no typed edit to undo. In that case it goes to the editor
            // history instead of the text box's own undo.
            if (KeyIsDown(VirtualKey.Control) && !KeyIsDown(VirtualKey.Menu)
                && FocusManager.GetFocusedElement(Root.XamlRoot) is TextBox { } percentBox
                && ReferenceEquals(percentBox, LayerWhitePercent) && _coverageField is var (_, _, value)
                && percentBox.Text == value.ToString(CultureInfo.CurrentCulture))
            {
                // Ctrl+Y and Ctrl+Shift+Z redo, and plain Ctrl+Z undoes.
                if (e.Key == VirtualKey.Y || KeyIsDown(VirtualKey.Shift)) Redo();
                else Undo();
                e.Handled = true;
                return;
            }
        }
        // Shortcuts are ignored while text is being entered, while any gesture is in progress or
        // nothing is loaded, and while a Windows key is held.
        if (e.Handled || !CanNavigatePage || IsTextInput(e.OriginalSource as DependencyObject)
            || IsTextInput(FocusManager.GetFocusedElement(Root.XamlRoot) as DependencyObject)
            || KeyIsDown(VirtualKey.LeftWindows) || KeyIsDown(VirtualKey.RightWindows)) return;

        // Shift and Alt change the pick and selection feedback, so it is refreshed on press here
        // and on release in EditorKeyUp.
        if (e.Key is VirtualKey.Shift or VirtualKey.Menu)
        {
            RefreshObjectCandidateFeedback();
            RefreshSelectionCue();
            return;
        }
        if (KeyIsDown(VirtualKey.Menu)) return;

        if (KeyIsDown(VirtualKey.Control))
        {
            // The Add key and code 187 zoom in by ZoomStep, and Subtract and code 189 zoom out by
            // 0.8. Any other Ctrl key returns unhandled.
            var factor = e.Key switch { VirtualKey.Add or (VirtualKey)187 => ZoomStep, VirtualKey.Subtract or (VirtualKey)189 => 0.8, _ => 1 };
            if (factor != 1) { ChangeZoom(factor, CursorInViewport()); e.Handled = true; }
            return;
        }

        switch (e.Key)
        {
            // Escape cases are tested top to bottom, so it cancels only the first active mode. The
            // order is probe, photo repair, framing, edge pick, prompt editing, then leaving the
            // object, region, contour or material tool for Hand.
            case VirtualKey.Escape when _tool == Tool.Probe: ToggleProbe(); break;
            case VirtualKey.Escape when _photoRepair != null: CancelPhotoRepair(); break;
            case VirtualKey.Escape when _framingPhoto: CancelPhotoFrame(); break;
            case VirtualKey.Escape when PickingContour: CancelPhotoEdgePick(); break;
            case VirtualKey.Escape when _editingPhotoPrompts: StopPhotoPromptEditing(); break;
            case VirtualKey.Escape when _tool is Tool.Objects or Tool.Region or Tool.Material: SetTool(Tool.Hand); break;
            case VirtualKey.B: SetTool(Tool.Brush); break;
            case VirtualKey.E: SetTool(Tool.Eraser); break;
            case VirtualKey.H: SetTool(Tool.Hand); break;
            case VirtualKey.V when ObjectsTool.IsEnabled: SetTool(Tool.Objects); break;
            // Codes 219 and 221 step the brush diameter down and up by StepFrequency, clamped to
            // the slider range. When the brush panel is hidden, the new size appears in the status
            // line.
            case (VirtualKey)219 or (VirtualKey)221:
                var delta = e.Key == (VirtualKey)219 ? -BrushSize.StepFrequency : BrushSize.StepFrequency;
                BrushSize.Value = Math.Clamp(BrushSize.Value + delta, BrushSize.Minimum, BrushSize.Maximum);
                if (BrushPanel.Visibility != Visibility.Visible) Status.Text = BrushSizeLabel.Text;
                break;
            // Keys not listed return without being marked handled.
            default: return;
        }
        e.Handled = true;
    }

    /// <summary>
    /// This is also the gate for zoom and tool shortcuts. It is false while any stroke, photo,
    /// region, object or hand gesture is active.
    /// </summary>
    bool CanNavigatePage => !_closed && !_busy && _page != null && _stroke is null
        && _photoGesture is null && _regionGesture is null && _objectGesture is null
        && _handDrag is null;

    static bool KeyIsDown(VirtualKey key) =>
        (InputKeyboardSource.GetKeyStateForCurrentThread(key) & Windows.UI.Core.CoreVirtualKeyStates.Down) != 0;

    void EditorWheelChanged(object sender, PointerRoutedEventArgs e)
    {
        if ((e.KeyModifiers & VirtualKeyModifiers.Control) == 0) return;
        var point = e.GetCurrentPoint(Viewport);
        if (point.Properties.IsHorizontalMouseWheel) return;
        // The event is marked handled even when zoom is blocked, so Ctrl+wheel never scrolls the
        // page.
        e.Handled = true;
        if (CanNavigatePage && point.Properties.MouseWheelDelta != 0)
            ChangeZoom(Math.Pow(ZoomStep, point.Properties.MouseWheelDelta / 120d), point.Position);
    }

    Point? CursorInViewport()
    {
        // The cursor position comes in physical client pixels, and dividing by RasterizationScale
        // turns it into XAML units. For example, 300 px at scale 1.5 becomes 200. The result is
        // null when either call fails or the cursor is outside the viewport.
        if (!GetCursorPos(out var screen) || !ScreenToClient(WindowNative.GetWindowHandle(this), ref screen)) return null;
        var scale = Root.XamlRoot.RasterizationScale;
        var point = Root.TransformToVisual(Viewport).TransformPoint(new Point(screen.X / scale, screen.Y / scale));
        return new Rect(0, 0, Viewport.ActualWidth, Viewport.ActualHeight).Contains(point) ? point : null;
    }

    void EditorKeyUp(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key is VirtualKey.Shift or VirtualKey.Menu)
        {
            RefreshObjectCandidateFeedback();
            RefreshSelectionCue();
        }
    }

    /// <summary>
    /// The visual tree is walked upward, so focus anywhere inside a text field, number box, dialog
    /// or open combo dropdown counts as typing.
    /// </summary>
    static bool IsTextInput(DependencyObject? element)
    {
        for (; element is not null; element = VisualTreeHelper.GetParent(element))
        {
            if (element is TextBox or RichEditBox or PasswordBox or NumberBox or ContentDialog
                || element is ComboBox { IsDropDownOpen: true })
                return true;
        }
        return false;
    }

    void BrushSizeChanged(object sender, RangeBaseValueChangedEventArgs e)
    {
        // The label can still be null when the slider reports a change before the label exists.
        if (BrushSizeLabel is not null) BrushSizeLabel.Text = $"Диаметр кисти · {e.NewValue:0.##} мм";
        RefreshBrushTip();
    }

    void HandClick(object sender, RoutedEventArgs e) => SetTool(Tool.Hand);

    void StartHandDrag(PointerRoutedEventArgs e)
    {
        // Only one hand drag runs at a time, and it starts only if the canvas gets pointer
        // capture.
        if (_handDrag is not null || !PageCanvas.CapturePointer(e.Pointer)) return;
        // The start point and scroll offsets are stored, and every move is computed from them
        // rather than from the previous move, so rounding never accumulates.
        _handDrag = new(e.Pointer.PointerId, e.GetCurrentPoint(Viewport).Position, PageScroller.HorizontalOffset,
            PageScroller.VerticalOffset);
        e.Handled = true;
    }

    void MoveHandDrag(HandDrag drag, PointerRoutedEventArgs e)
    {
        // Events from other pointers are ignored so a second touch cannot move the page.
        if (e.Pointer.PointerId != drag.PointerId) return;
        var point = e.GetCurrentPoint(Viewport).Position;
        // The new offset is the start offset plus the pointer travel back toward the start, so the
        // page follows the pointer. For example, start x 100, offset 50 and pointer now at 60 give
        // offset 90. The value is clamped to the scrollable range.
        PageScroller.ChangeView(Math.Clamp(drag.Horizontal + drag.Start.X - point.X, 0, PageScroller.ScrollableWidth),
            Math.Clamp(drag.Vertical + drag.Start.Y - point.Y, 0, PageScroller.ScrollableHeight), null, true);
        e.Handled = true;
    }

    void EndHandDrag(HandDrag drag, PointerRoutedEventArgs e)
    {
        if (e.Pointer.PointerId != drag.PointerId) return;
        // The final position is applied before capture is released, so the last pointer movement
        // is not lost.
        MoveHandDrag(drag, e);
        _handDrag = null;
        PageCanvas.ReleasePointerCapture(e.Pointer);
    }

    void RefreshObjectList()
    {
        // This flag makes MaskObjectChanged and SoloObjectToggled ignore the events raised while
        // the list is rebuilt. It is cleared in finally even if a refresh throws.
        _updatingObjectList = true;
        try
        {
            // Row 0 is the whole-mask row with a null id, so only later rows are keyed by id. A
            // duplicate id would make ToDictionary throw.
            var existing = _objectRows.Skip(1).ToDictionary(row => row.Id!, StringComparer.Ordinal);
            var rows = new List<ObjectRow> { _objectRows.FirstOrDefault() ?? new ObjectRow(null, new LayerRowDetails("Вся маска", 0, false, false, null, false)) };
            if (_page is { } page)
            {
                if (History is { } masks)
                {
                    var mask = masks.Value;

                    void Add(string id, string title, PhotoMask? photo)
                    {
                        var strokes = mask.StrokesFor(id);
                        var details = new LayerRowDetails(mask.OptionsFor(id).Name ?? title, strokes?.Length ?? 0,
                            mask.IsInPrint(id), false, GetLayerThumbnail(page.Data, mask, id, strokes, photo), false);
                        // An existing row object is reused when its details are equal. This keeps
                        // the same item instance for the list, and SyncLayerRows then leaves it
                        // where it is.
                        rows.Add(existing.TryGetValue(id, out var row) && row.Details == details ? row : new ObjectRow(id, details));
                    }

                    // Row order is manual masks, then shared strokes, then included objects in
                    // page order, then photos.
                    foreach (var manual in mask.ManualMasks)
                        Add(manual.Id, $"Маска {manual.Number}", null);
                    if (mask.Strokes.Length > 0)
                        Add("shared-strokes", "Общие штрихи", null);
                    var added = mask.Included.ToHashSet(StringComparer.Ordinal);
                    foreach (var spotObject in page.Data.Objects.Where(item => added.Contains(item.Id)))
                        Add(spotObject.Id, DefaultObjectTitle(spotObject), null);
                    // Photo numbers are the 1-based position in page.Data.Images, so the third
                    // image becomes "Фото 3". A photo that matches none of these branches gets no
                    // row.
                    var numberedImageIds = page.Data.Images
                        .Select((image, index) => (image.Id, Number: index + 1))
                        .ToDictionary(item => item.Id, item => item.Number, StringComparer.Ordinal);
                    foreach (var photo in mask.Photos)
                    {
                        if (photo.LayerId is not null)
                            Add(photo.Id, $"Маска {photo.LayerNumber}", photo);
                        else if (photo.LayerNumber > 0)
                            Add(photo.Id, $"Предмет {photo.LayerNumber}", photo);
                        else if (photo.ImageId == "page-appearance")
                            Add(photo.Id, "Предмет на странице", photo);
                        else if (numberedImageIds.TryGetValue(photo.ImageId, out var number))
                            Add(photo.Id, $"Фото {number}", photo);
                    }
                }
            }
            // When the active id no longer has a row, the whole-mask row becomes active.
            var active = rows.FirstOrDefault(row => row.Id == _activeObjectId) ?? rows[0];
            SelectObject(active.Id);
            SyncLayerRows(rows);
            if (!ReferenceEquals(MaskObjectList.SelectedItem, active))
                MaskObjectList.SelectedItem = active;
            MaskObjectList.IsEnabled = !_busy && _page is not null;
            SoloObjectToggle.IsEnabled = !_busy && _activeObjectId is not null;
            // rows.Count > 2 means at least two layers besides the whole-mask row. The toggle also
            // stays visible while solo is on, so it can be turned off.
            SoloObjectToggle.Visibility =
                active.Id is not null && (rows.Count > 2 || !active.InPrint || _showActiveOnly)
                    ? Visibility.Visible : Visibility.Collapsed;
            SoloObjectToggle.IsChecked = _showActiveOnly;
            // The before-edits preview exists only for an included object or a photo layer that
            // has strokes. Otherwise the flag is cleared.
            var canPreviewBeforeEdits = active.Id is { } activeId && active.StrokeCount > 0 && History is { } history
                && (history.Value.Included.Contains(activeId) || history.Value.PhotoFor(activeId) is not null);
            if (!canPreviewBeforeEdits) _previewBeforeEdits = false;
            BeforeEditsToggle.Visibility = canPreviewBeforeEdits ? Visibility.Visible : Visibility.Collapsed;
            BeforeEditsToggle.IsChecked = _previewBeforeEdits;
            BeforeEditsToggle.IsEnabled = !_busy && _photoRepair is null;
            RefreshCoverageField(active.Id);
            NewManualMaskButton.IsEnabled = !_busy && _photoRepair is null && _page is not null
                && History?.Value.CanAddManualMask == true;
            LayerActionsButton.IsEnabled = !_busy && _photoRepair is null && active.Id is not null;
            MergePhotoLayersItem.IsEnabled = !_busy &&
                History is { } mergeHistory && MergeablePhotoLayers(mergeHistory.Value, active.Id).Any();
            KeepContourItem.IsEnabled = !_busy && CanKeepContour(History?.Value, active.Id);
            CleanPhotoLayerItem.IsEnabled = !_busy && _photoRepair is null && History?.Value.PhotoFor(active.Id) is not null;
            RemoveMaskButton.Text = active.Id == "shared-strokes" ? "Удалить общие штрихи" : "Удалить слой";
            FindStrokeTool.IsEnabled = !_busy && rows.Any(row => row.StrokeCount > 0);
            RefreshLayerTarget();
            MaskLayersPanel.Visibility = _page is null ? Visibility.Collapsed : Visibility.Visible;
            MaskObjectList.Visibility = MaskSummary.Visibility = PrintColumnLabel.Visibility =
                rows.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            MaskSummary.Text = rows.Count == 1
                ? "В печати: 0"
                : $"В печати: {rows.Count(row => row.InPrint)} из {rows.Count - 1}";
        }
        finally { _updatingObjectList = false; }
        // Dependent panels are refreshed after the flag is cleared.
        RefreshToolInspector();
        RefreshStrokeList();
        RefreshObjectSelection();
        RefreshPhotoControls();
        RefreshRegionControls();
    }

    /// <summary>
    /// Stale rows are removed first, walking backwards so indexes stay valid, and their cached
    /// thumbnails are dropped. The remaining rows are then moved or inserted into place one at a
    /// time, so the list sees small changes rather than a full reset.
    /// </summary>
    void SyncLayerRows(List<ObjectRow> rows)
    {
        var current = rows.ToHashSet();
        for (var index = _objectRows.Count - 1; index >= 0; --index)
        {
            var row = _objectRows[index];
            if (current.Contains(row)) continue;
            if (row.Id is { } id) _layerThumbnails.Remove(id);
            _objectRows.RemoveAt(index);
        }

        for (var target = 0; target < rows.Count; ++target)
        {
            var row = rows[target];
            if (target < _objectRows.Count && ReferenceEquals(_objectRows[target], row)) continue;
            var source = _objectRows.IndexOf(row);
            if (source < 0) _objectRows.Insert(target, row);
            else _objectRows.Move(source, target);
        }
    }

    void SelectObject(string? id)
    {
        // Switching layers drops per-layer transient state such as the edge pick, repair, framing,
        // prompt editing, the selected stroke and the before-edits preview.
        if (_activeObjectId != id)
        {
            ClearPhotoEdgePick();
            ClearPhotoRepair();
            _framingPhoto = false;
            _editingPhotoPrompts = false;
            _selectedStroke = null;
            _previewBeforeEdits = false;
            if (PhotoSubtractToggle is not null) PhotoSubtractToggle.IsChecked = false;
            if (ReplaceRegionToggle is not null) ReplaceRegionToggle.IsChecked = false;
        }
        _activeObjectId = id;
        // The whole-mask row cannot be soloed. Choosing any layer cancels a pending new-photo
        // request.
        if (id is null) _showActiveOnly = false;
        else { _newPhotoRequested = false; }
    }

    void MaskObjectChanged(object sender, SelectionChangedEventArgs e)
    {
        // Selections raised by RefreshObjectList itself, or while busy, are ignored.
        if (_updatingObjectList || _busy || MaskObjectList.SelectedItem is not ObjectRow row) return;
        SelectObject(row.Id);
        RefreshObjectList();
        RedrawMask();
    }

    void SoloObjectToggled(object sender, RoutedEventArgs e)
    {
        if (_updatingObjectList || _busy) return;
        // Solo needs a real layer, and toggling it always leaves before-edits off.
        _showActiveOnly = SoloObjectToggle.IsChecked == true && _activeObjectId is not null;
        _previewBeforeEdits = false;
        BeforeEditsToggle.IsChecked = false;
        if (_showActiveOnly && _mode != PreviewMode.Overlay)
        {
            SetView(PreviewMode.Overlay);
            return;
        }
        RedrawMask();
    }

    void BeforeEditsClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _activeObjectId is null) return;
        _previewBeforeEdits = BeforeEditsToggle.IsChecked == true;
        if (_previewBeforeEdits)
        {
            ClearPhotoEdgePick();
            // The before-edits preview always shows the active layer alone.
            _showActiveOnly = true;
        }
        RefreshObjectList();
        if (_mode != PreviewMode.Overlay)
        {
            SetView(PreviewMode.Overlay);
            return;
        }
        RedrawMask();
    }

    void LayerPrintClick(object sender, RoutedEventArgs e)
    {
        // Only rows with a layer id carry a print checkbox state, so the whole-mask row is
        // ignored.
        if (_busy || _photoRepair is not null || sender is not CheckBox { DataContext: ObjectRow { Id: { } id } })
            return;
        if (History is not { } masks) return;
        var options = masks.Value.OptionsFor(id);
        options.ExcludeFromPrint = !(((CheckBox)sender).IsChecked == true);
        var printed = masks.Value.SetLayerOptions(id, options);
        // A same-instance result means nothing changed, so no undo entry is recorded.
        if (ReferenceEquals(printed, masks.Value)) return;
        masks.Apply(printed, $"{(options.ExcludeFromPrint ? "Исключить из печати" : "Включить в печать")} · {OwnerTitle(id)}");
        Changed();
        Status.Text = $"{OwnerTitle(id)} · {(options.ExcludeFromPrint ? "вне печати" : "в печати")}";
    }

#if SPOTMASTER_FOREIGN_CODE // rename over stroke and manual-mask names that exist nowhere; RenameLayerClick in MainWindow.Fields.cs is built
    async void RenameLayerClick(object sender, RoutedEventArgs e)
    {
        if (_busy || _page is null || History is not { } masks) return;
        // While a stroke is selected, the stroke is renamed instead of the layer. An index past
        // the current stroke count only clears the selection.
        if (_selectedStroke is { } selected)
        {
            if (masks.Value.Strokes.Length <= selected)
            {
                _selectedStroke = null;
                RefreshStrokeList();
                return;
            }
            var name = new TextBox { Text = masks.Value.Strokes[selected].Name ?? $"Штрих {selected + 1}" };
            var dialog = new ContentDialog
            {
                Title = "Название штриха",
                PrimaryButtonText = "OK", CloseButtonText = "Отмена",
                DefaultButton = ContentDialogButton.Primary, Content = name,
                XamlRoot = Root.XamlRoot,
            };
            if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;
            History.Apply(masks.Value.RenameStroke(selected, name.Text), "Переименовать штрих");
            Changed();
            RefreshStrokeList();
            return;
        }
        var id = _activeObjectId;
        if (id is not null && (masks.Value.StrokeCountFor(id, _page) > 0 || masks.Value.ContourIdFor(id) is not null || masks.Value.PhotoFor(id) is not null))
        {
            var options = masks.Value.OptionsFor(id);
            var text = new TextBox { Text = options.Name ?? DefaultObjectTitle(id) };
            var dialog = new ContentDialog
            {
                Title = "Название слоя",
                PrimaryButtonText = "OK", CloseButtonText = "Отмена",
                DefaultButton = ContentDialogButton.Primary, Content = text,
                XamlRoot = Root.XamlRoot,
            };
            if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;
            var name = text.Text.Trim();
            // An empty or all-space name is stored as null, which brings back the default title.
            History.Apply(masks.Value.SetLayerOptions(id, options with { Name = name.Length == 0 ? null : name }), "Переименовать слой");
            Changed();
            RefreshLayerTarget();
            return;
        }
        var mask = masks.Value;
        var manual = id is null ? null : mask.ManualMaskFor(id);
        var text1 = new TextBox { Text = manual?.Name ?? "" };
        var confirm = new ContentDialog
        {
            Title = "Название слоя",
            PrimaryButtonText = "OK", CloseButtonText = "Отмена",
            DefaultButton = ContentDialogButton.Primary, Content = text1,
            XamlRoot = Root.XamlRoot,
        };
        if (await confirm.ShowAsync() != ContentDialogResult.Primary) return;
        if (manual is not null)
        {
            var name = text1.Text.Trim();
            var masks1 = History.Value.RenameManualMask(manual.Id, name.Length == 0 ? null : name);
            History.Apply(masks1, "Переименовать слой");
            Changed();
            RefreshLayerTarget();
        }
    }
#endif

    void RefreshLayerTarget()
    {
        var target = _tool switch { Tool.Brush => "Кисть", Tool.Eraser => "Ластик", _ => "Активный слой" };
        var owner = $"{target} · {OwnerTitle(_activeObjectId)}";
        if (_activeObjectId is { } id && History?.Value.IsInPrint(id) == false)
            owner += " · вне печати";
        BrushTarget.Text = owner;
        BrushTarget.Visibility = _tool is Tool.Brush or Tool.Eraser ? Visibility.Visible : Visibility.Collapsed;
        ToolTipService.SetToolTip(BrushTarget, owner);
    }

    LayerThumbnail GetLayerThumbnail(PageData page, PageMask mask, string id, MaskStroke[]? strokes,
        PhotoMask? photo)
    {
        // A cached thumbnail stays valid only while the page, the stroke array and the photo are
        // the same instances. Any edit that produces new arrays rebuilds it. The Lazy defers
        // rendering until the row asks for it on load.
        if (_layerThumbnails.TryGetValue(id, out var existing) && ReferenceEquals(existing.Page, page)
            && ReferenceEquals(existing.Strokes, strokes) && ReferenceEquals(existing.Photo, photo))
            return existing;
        var created = new LayerThumbnail(
            page, strokes, photo, new Lazy<Task<WriteableBitmap>>(() => BuildLayerThumbnailAsync(page, mask, id)));
        _layerThumbnails[id] = created;
        return created;
    }

    void LayerThumbnailLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is Image { DataContext: ObjectRow row }) row.RequestThumbnail();
    }
}
