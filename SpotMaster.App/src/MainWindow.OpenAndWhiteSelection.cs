/*
 * Covers the editor window's startup and shutdown, loading a PDF and its pages, and the selective
 * white underbase tool. The constructor wires controls, seeds the automatic white settings,
 * centres the window, registers Ctrl shortcuts and holds back closing while edits are unsaved.
 * Document, page and selection work runs through WithBusyAsync and is stored in _pageTask, so the
 * Closed handler can await it before disposing the source, segmenter and lifetime token. The white
 * tool first builds a cached _whiteSelection for the current WhiteSelectionSource. Pointer
 * gestures then add or remove fragments through history, and hover runs a separate cancellable
 * fragment lookup.
 */
using System.Collections.ObjectModel;
using Clipper2Lib;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.Windows.AppNotifications;
using VelvaZa.Color;
using VelvaZa.PdfCore.Documents;
using Windows.Graphics;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
    /// <summary>
    /// Mask history keyed by page index; History reads the current page's entry with the plain
    /// indexer, so the shown page must already have one.
    /// </summary>
    private readonly Dictionary<int, MaskHistory> _pages = [];
    private readonly CancellationTokenSource _lifetime = new();
    /// <summary>
    /// Most recent page-level busy operation; the Closed handler awaits it before disposing the
    /// objects it may still use.
    /// </summary>
    private Task _pageTask = Task.CompletedTask;
    private Task _maskTask = Task.CompletedTask;
    private double _zoom = 1;
    private bool _fit = true;
    private Tool _tool = Tool.Hand;
    private Tool _priorTool = Tool.Hand;
    private PreviewMode _mode = PreviewMode.Overlay;
    private CanvasPoint[][] _chokedWhite = [], _thinWhite = [];
    /// <summary>
    /// -1 means no pixel is hovered, which forces the next hover lookup to run even at the same
    /// spot.
    /// </summary>
    private int _regionHoverPixel = -1;
    private int _whiteHoverPixel = -1;
    private SpotObject[] _candidates = [];
    private readonly SolidColorBrush _paintTip = new(Colors.White);
    private readonly SolidColorBrush _eraseTip = new(Colors.LightSalmon);
    private readonly SolidColorBrush _addObjectOutline = new(ColorHelper.FromArgb(255, 154, 236, 103));
    private readonly SolidColorBrush _addObjectFill = new(ColorHelper.FromArgb(64, 183, 243, 137));
    private readonly SolidColorBrush _removeObjectFill = new(ColorHelper.FromArgb(64, 255, 160, 122));
    private bool _refreshingEdge = true;
    private CanvasPoint[][] _materialLetters = [];
    private readonly ObservableCollection<ObjectRow> _objectRows = [];
    private readonly Dictionary<string, LayerThumbnail> _layerThumbnails = new(StringComparer.Ordinal);
    private readonly Dictionary<int, string> _inkNames = [];
    /// <summary>
    /// Per page index, then per ordinal string key; cleared together with _inkNames whenever a new
    /// document is adopted.
    /// </summary>
    private readonly Dictionary<int, Dictionary<string, MaskHistory>> _otherInks = [];
    private StrokeRow[] _strokeRows = [];
    private bool _updatingObjectList = true;
    private readonly PhotoSegmenter _segmenter = new();
    private readonly SolidColorBrush _addPhotoOutline = new(Colors.LightGreen);
    private readonly SolidColorBrush _removePhotoOutline = new(Colors.LightSalmon);
    private Task _photoHoverTask = Task.CompletedTask;

    public MainWindow()
    {
        InitializeComponent();
        ConfigureCoverageField();
        var icon = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", "spotmaster.ico");
        if (File.Exists(icon)) AppWindow.SetIcon(icon);
        // The machine profile only seeds the automatic white choke and minimum detail controls;
        // users can change them afterwards.
        var profile = ReadMachineProfile();
        AutomaticWhiteChoke.Value = profile.ChokeMm;
        AutomaticWhiteMinimum.Value = profile.MinimumDetailMm;
        PageCanvas.UseToolCursor(cross: true);
        MaskObjectList.ItemsSource = _objectRows;
        RefreshObjectList();
        RefreshEdgeControls();
        // The window is capped at 1560×1040 and centred in the nearest display's work area, e.g. a
        // 1920×1040 area at X=0 gives width 1560 and left edge 180.
        var area = Microsoft.UI.Windowing.DisplayArea
            .GetFromWindowId(AppWindow.Id, Microsoft.UI.Windowing.DisplayAreaFallback.Nearest).WorkArea;
        var width = Math.Min(1560, area.Width);
        var height = Math.Min(1040, area.Height);
        AppWindow.MoveAndResize(new RectInt32(
            area.X + (area.Width - width) / 2, area.Y + (area.Height - height) / 2, width, height));
        Key(Windows.System.VirtualKey.O, OpenPickerAsync);
        Key(Windows.System.VirtualKey.S, SaveProjectAsync);
        Key(Windows.System.VirtualKey.Z, () => { Undo(); return Task.CompletedTask; });
        Key(Windows.System.VirtualKey.Y, () => { Redo(); return Task.CompletedTask; });
        // Redo is reachable both as Ctrl+Y and as Ctrl+Shift+Z.
        Key(Windows.System.VirtualKey.Z, () => { Redo(); return Task.CompletedTask; }, shift: true);
        if (!HasProductTourOutcome()) StartProductTour();
        // The handler is async, so e.Cancel is set before the first await while edits are dirty;
        // after confirmation _dirty is cleared, so the Close() call passes straight through.
        // _discarding stops a second dialog while one is open.
        AppWindow.Closing += async (_, e) =>
        {
            if (!_dirty) return;
            e.Cancel = true;
            if (_discarding) return;
            _discarding = true;
            var discard = await ConfirmReplaceAsync();
            _discarding = false;
            if (discard) { _dirty = false; Close(); }
        };
        // _closed lets pending continuations bail out, and the three tasks are awaited before
        // disposing the sessions and segmenter they may still be using.
        Closed += async (_, _) =>
        {
            _closed = true;
            _lifetime.Cancel();
            await _pageTask;
            await _photoHoverTask;
            await _maskTask;
            _photoRepair?.Dispose();
            _source?.Dispose();
            _segmenter.Dispose();
            _lifetime.Dispose();
        };
    }

    /// <summary>
    /// Registers a Ctrl (or Ctrl+Shift) accelerator on Root and marks the key press handled, so it
    /// does not reach other handlers.
    /// </summary>
    private void Key(Windows.System.VirtualKey key, Func<Task> command, bool shift = false)
    {
        var accelerator = new Microsoft.UI.Xaml.Input.KeyboardAccelerator
        {
            Key = key,
            Modifiers = shift
                ? Windows.System.VirtualKeyModifiers.Control | Windows.System.VirtualKeyModifiers.Shift
                : Windows.System.VirtualKeyModifiers.Control
        };
        accelerator.Invoked += async (_, e) => { e.Handled = true; await command(); };
        Root.KeyboardAccelerators.Add(accelerator);
    }

    /// <summary>
    /// Below 1120 px of width, the preview toolbar spans all three columns and the tool panels drop
    /// into row 1 instead of spanning both rows.
    /// </summary>
    private void EditorSizeChanged(object sender, SizeChangedEventArgs e)
    {
        var compact = e.NewSize.Width < 1120;
        Grid.SetColumn(PreviewToolbar, compact ? 0 : 1);
        Grid.SetColumnSpan(PreviewToolbar, compact ? 3 : 1);
        Grid.SetRow(EditorTools, compact ? 1 : 0);
        Grid.SetRowSpan(EditorTools, compact ? 1 : 2);
        Grid.SetRow(WhiteTools, compact ? 1 : 0);
        Grid.SetRowSpan(WhiteTools, compact ? 1 : 2);
    }

    /// <summary>
    /// _openingPdf covers the whole load, including the confirmation dialog shown before the busy
    /// overlay, so a second open cannot start during that dialog.
    /// </summary>
    internal async Task OpenAsync(string path, bool confirmed = false)
    {
        if (!CanOpenPdf) return;
        _openingPdf = true;
        try { await (_pageTask = LoadDocumentAsync(path, confirmed)); }
        finally { _openingPdf = false; }
    }

    private async Task LoadDocumentAsync(string path, bool confirmed)
    {
        // Unsaved edits are confirmed before the busy overlay appears, unless the caller already
        // did. Declining keeps the current document untouched.
        if (!confirmed && !await ConfirmReplaceAsync()) return;
        _productTourOpenFailed = false;
        await WithBusyAsync("Читаем PDF и строим предпросмотр…", async ct =>
        {
            // The captured session stays local until it is adopted. Setting next to null after
            // DisplayPage means the finally block disposes it only on failure, cancellation or an
            // early return because the window closed.
            var next = await PdfSourceSession.CaptureAsync(path, ct);
            try
            {
                var preview = await Task.Run(() =>
                    PagePreview.LoadAsync(next, 0, ct), ct);
                var image = await DecodeAsync(preview.Png);
                if (_closed) return;
                _source?.Dispose();
                _source = next;
                // Page histories and ink data are keyed by page index of the old document, so they
                // are dropped before the new first page is shown.
                _pages.Clear();
                _otherInks.Clear(); _inkNames.Clear();
                _dirty = false;
                _fit = true;
                DisplayPage(preview, image);
                next = null;
                Status.Text = "PDF открыт";
                ToolTipService.SetToolTip(Status, null);
            }
            finally
            {
                next?.Dispose();
            }
        }, ShowPdfOpenError);
    }

    /// <summary>
    /// Moves by delta pages from the shown one; out-of-range targets are ignored, e.g. delta -1 on
    /// page 0 does nothing. _source is captured so the background load keeps using the same
    /// session.
    /// </summary>
    private async Task LoadPageAsync(int delta)
    {
        if (_busy || _page is null || _source is null) return;
        var source = _source;
        var page = _page.Data.PageIndex + delta;
        if (page < 0 || page >= _page.Data.PageCount) return;
        await WithBusyAsync("Открываем страницу…", async ct =>
        {
            var preview = await Task.Run(() => PagePreview.LoadAsync(source, page, ct), ct);
            var image = await DecodeAsync(preview.Png);
            if (_closed) return;
            DisplayPage(preview, image);
            Status.Text = "Страница открыта";
        });
    }

    private static async Task<BitmapImage> DecodeAsync(byte[] png)
    {
        var source = new BitmapImage();
        using var stream = new MemoryStream(png);
        await source.SetSourceAsync(stream.AsRandomAccessStream());
        return source;
    }


    /// <summary>
    /// Null when no page is shown; otherwise the history of the shown page index.
    /// </summary>
    private MaskHistory? History => _page is null ? null : _pages[_page.Data.PageIndex];

    private bool CanOpenPdf => !_busy && !_closed && !_discarding && !_openingPdf;

    private async void BeginWhiteSelectionClick(object sender, RoutedEventArgs e)
    {
        // The toggle already flipped on click, so its check state is first put back to match
        // _tool; early returns then leave it consistent.
        SelectiveWhiteButton.IsChecked = _tool == Tool.SelectiveWhite;
        if (_busy || _closed || !SelectiveWhiteButton.IsEnabled ||
            _page is not { } page || _source is not { } source ||
            History is not { } history) return;
        // A second click on the active tool switches back to the hand tool.
        if (_tool == Tool.SelectiveWhite)
        {
            SetTool(Tool.Hand);
            return;
        }
        var target = SelectionSource(history.Value);
        // A material or automatic layer exists but has no traced area to select from, so fragments
        // cannot be picked.
        if (target.BaseLayerId is not null && target.Base is null)
        {
            Status.Text = "В слое материала отсутствует исходная подложка для выбора фрагментов.";
            return;
        }
        // Preparation reruns only when nothing is cached or the cached source differs from the
        // current one.
        if (_whiteSelection is not { } cached || cached.Source != target)
        {
            var material = history.Value.MaterialInPrint;
            _pageTask = WithBusyAsync("Ищем фрагменты…", async ct =>
            {
                using var raster = await page.RenderForUnderbaseAsync(source, ct);
                var selection = await Task.Run(() =>
                {
                    Paths64? missed = null;
                    // Stock white is calculated only when there is no traced base; the starting
                    // coverage is the base, else the stock white, else empty.
                    var stock = target.Base is null
                        ? StockWhiteRaster.Calculate(page.Data, raster, target.Settings, ct)
                        : null;
                    var whole = target.Base ?? stock?.White ?? [];
                    // When the material does not include page-edge material, the missed edge
                    // regions are subtracted from the coverage with a non-zero fill rule.
                    if (material is not null && !material.IncludesPageEdgeMaterial)
                    {
                        missed = MaterialUnderbase.MissedEdgeMaterial(page.Data, raster, material, ct);
                        if (missed.Count > 0)
                            whole = MaskGeometry.CanvasRings(
                                Clipper.Difference(MaskGeometry.Coverage(whole), missed, Clipper2Lib.FillRule.NonZero));
                    }
                    return (
                        target,
                        new WhiteUnderbaseSelection(whole),
                        new ColorRegionPicker(page.Data, raster, ct),
                        target.StockRgb ?? stock?.Rgb,
                        missed);
                }, ct);
                if (!_closed) _whiteSelection = selection;
            }, detail => ShowOperationError(
                "Не удалось подготовить выборочную подложку", detail,
                InfoBarSeverity.Error));
            // Awaiting here makes the tool switch wait for preparation. The checks below repeat
            // because preparation can fail, the window can close, or the state can change
            // meanwhile.
            await _pageTask;
        }
        if (_closed || _whiteSelection is not { } ready || ready.Source != target) return;
        SetTool(Tool.SelectiveWhite);
        var state = history.Value;
        // Selects the material layer, else the selective underbase, else the base layer.
        SelectObject(state.MaterialInPrint?.LayerId ?? state.SelectiveUnderbaseId ?? target.BaseLayerId);
        SetView(PreviewMode.Overlay);
        Refresh();
        Status.Text = "ЛКМ — добавить белый. ПКМ или Alt + ЛКМ — убрать.";
    }

    /// <summary>
    /// Builds the key that identifies a prepared selection: current underbase settings, the layer
    /// id, the first non-erasing stroke area of that layer, and the material colour. Any change
    /// makes the cached selection and an active gesture stale.
    /// </summary>
    private WhiteSelectionSource SelectionSource(PageMask state)
    {
        var id = state.Material?.LayerId ?? state.AutomaticUnderbaseId;
        var trace = id is null ? null : state.StrokesFor(id).FirstOrDefault(
            s => !s.Erase && s.Area is not null);
        return new WhiteSelectionSource(CurrentUnderbaseSettings(), id,
            trace?.Area, state.Material?.Rgb);
    }

    private void EndWhiteSelectionClick(object sender, RoutedEventArgs e) => SetTool(Tool.Hand);

    /// <summary>
    /// Ignored while another gesture is active, while the cached selection is stale, or if pointer
    /// capture fails.
    /// </summary>
    private void StartWhiteSelectionGesture(PointerRoutedEventArgs e, bool erase)
    {
        if (_whiteSelection is not { } selection ||
            _whiteSelectionGesture is not null ||
            History is not { } history ||
            selection.Source != SelectionSource(history.Value) ||
            !PageCanvas.CapturePointer(e.Pointer)) return;
        // The hover result is taken before it is cleared, so a plain click can reuse the fragment
        // the user saw highlighted.
        var hover = _whiteHover;
        if (_mode != PreviewMode.Overlay) SetView(PreviewMode.Overlay);
        ClearWhiteFragmentHover();
        var point = ClampToPage(PointerLocation(e));
        _whiteSelectionGesture = new(e.Pointer.PointerId, erase, [point], hover);
        WhiteSelectionOutline.Points = new PointCollection { AtZoom(point) };
        WhiteSelectionOutline.Stroke = new SolidColorBrush(
            erase ? Colors.LightSalmon : Colors.GreenYellow);
        WhiteSelectionOutline.Visibility = Visibility.Visible;
        e.Handled = true;
    }

    /// <summary>
    /// Points are kept only when at least 2 screen pixels from the last one, e.g. at zoom 2 a 0.8
    /// pt move gives 1.6² = 2.56 &lt; 4 and is skipped. The lasso is capped at 4096 points.
    /// </summary>
    private void MoveWhiteSelectionGesture(PointerRoutedEventArgs e, CanvasPoint point)
    {
        if (_whiteSelectionGesture is not { } gesture ||
            gesture.Pointer != e.Pointer.PointerId) return;
        point = ClampToPage(point);
        var last = gesture.Points[^1];
        var dx = (point.X - last.X) * _zoom;
        var dy = (point.Y - last.Y) * _zoom;
        if (dx * dx + dy * dy < 4 || gesture.Points.Count >= 4096) return;
        gesture.Points.Add(point);
        WhiteSelectionOutline.Points.Add(AtZoom(point));
    }

    private async void EndWhiteSelectionGesture(PointerRoutedEventArgs e)
    {
        if (_whiteSelectionGesture is not { } gesture ||
            gesture.Pointer != e.Pointer.PointerId) return;
        var end = ClampToPage(PointerLocation(e));
        var start = gesture.Points[0];
        // The release point goes through the same spacing filter, then the gesture counts as a
        // click if every point stayed within 5 screen pixels of the start on both axes.
        MoveWhiteSelectionGesture(e, end);
        var click = gesture.Points.All(point =>
            Math.Abs(point.X - start.X) * _zoom < 5 &&
            Math.Abs(point.Y - start.Y) * _zoom < 5);
        // The outline and pointer capture are released before the checks, so no early return
        // leaves a visible lasso behind.
        StopWhiteSelectionGesture();
        PageCanvas.ReleasePointerCapture(e.Pointer);
        e.Handled = true;
        if (_busy || _closed ||
            _whiteSelection is not { } selection ||
            _page is not { } page ||
            History is not { } history) return;
        var before = history.Value;
        // If the underbase state changed since the selection was prepared, the gesture is dropped.
        if (selection.Source != SelectionSource(before)) return;
        if (!WhiteUnderbaseSelection.CanApply(before, click))
        {
            Status.Text = "Достигнут лимит слоёв. Щёлкните по фрагменту или удалите ненужный слой.";
            return;
        }
        _pageTask = WithBusyAsync("Выбираем фрагменты подложки…", async ct =>
        {
            var (state, action) = await Task.Run(() =>
            {
                // A click picks the single fragment under the pointer, using the stock colour
                // filter; a lasso takes everything inside the drawn outline.
                var hit = click ? PickWhiteFragment(page.Data, selection.StockRgb,
                    selection.Picker, end, gesture.Hover, ct) : null;
                var coverage = click
                    ? MaskGeometry.Coverage(hit?.Outline.Area ?? [])
                    : selection.Selection.Inside(gesture.Points, ct);
                return WhiteUnderbaseSelection.Apply(page.Data, before, coverage,
                    gesture.Erase, ct, selection.ThinGaps, click);
            }, ct);
            if (_closed) return;
            // Apply returns the same instance when nothing changed, and that case only reports a
            // status message without adding history.
            if (ReferenceEquals(state, before))
                Status.Text = gesture.Erase
                    ? "В выбранных фрагментах нет покрытия для исключения."
                    : "Новых фрагментов в этой области нет.";
            else
            {
                history.Apply(state, "Выбор фрагментов подложки");
                SelectObject(action);
                _showActiveOnly = _previewBeforeEdits = false;
                Changed();
                RevealActiveMask();
                Status.Text = gesture.Erase ? "Фрагменты исключены." : "Фрагменты добавлены.";
                // Awaited inside the busy scope, so the overlay stays up until the mask refresh
                // started after Changed has finished.
                await _maskTask;
            }
        });
        await _pageTask;
    }

    private void StopWhiteSelectionGesture()
    {
        _whiteSelectionGesture = null;
        WhiteSelectionOutline.Visibility = Visibility.Collapsed;
        WhiteSelectionOutline.Points.Clear();
    }

    /// <summary>
    /// Each call cancels the previous lookup through _whiteHoverCancel, and only the call still
    /// stored there may write results, so late results from older pointer positions are discarded.
    /// </summary>
    private async void UpdateWhiteFragmentHover(CanvasPoint point)
    {
        if (_page is not { } page || _source is not { } source || _busy) return;
        var cancel = new CancellationTokenSource();
        _whiteHoverCancel?.Cancel();
        _whiteHoverCancel = cancel;
        try
        {
            using var stock = await page.RenderForUnderbaseAsync(source, cancel.Token);
            if (_closed || cancel.Token.IsCancellationRequested ||
                _busy || _page != page || _whiteSelectionGesture is not null ||
                !ReferenceEquals(_whiteHoverCancel, cancel))
            {
                // The field is cleared only if it still points to this call's token, so a newer
                // lookup is not detached.
                if (_whiteHoverCancel == cancel) _whiteHoverCancel = null;
                cancel.Dispose();
                return;
            }
            var picker = new ColorRegionPicker(page.Data, stock, cancel.Token);
            var pixel = picker.PixelAt(point);
            // Same raster pixel as last time: the current outline stays and no search runs.
            if (pixel == _whiteHoverPixel)
            {
                if (_whiteHoverCancel == cancel) _whiteHoverCancel = null;
                cancel.Dispose();
                return;
            }
            // The pixel is recorded before the search starts.
            _whiteHoverPixel = pixel;
            _whiteHover = await Task.Run(() => PickWhiteFragment(page.Data, null, picker,
                point, null, cancel.Token), cancel.Token);
            if (_whiteHoverCancel == cancel)
            {
                _whiteHoverCancel = null;
                WhiteFragmentHover.Data = _whiteHover?.Outline.Area is { } rings
                    ? HoverGeometry(rings)
                    : null;
            }
            cancel.Dispose();
        }
        catch (OperationCanceledException)
        {
            cancel.Dispose();
        }
        catch
        {
            if (_whiteHoverCancel == cancel)
            {
                _whiteHoverCancel = null;
                _whiteHoverPixel = -1;
                WhiteFragmentHover.Data = null;
            }
            cancel.Dispose();
        }
    }

    /// <summary>
    /// Reuses the hovered match when it still matches the point. Otherwise it searches saturated
    /// colours from a 6-pixel seed radius. A match whose Lab colour is within squared distance 36
    /// of the stock colour is rejected if its outline reaches within 0.3 pt of a page edge. E.g.
    /// stock (90,0,2) against a seed of (92,1,4) gives 4+1+4=9 &lt; 36, so the edge test applies.
    /// </summary>
    private static RegionMatch? PickWhiteFragment(
        PageData page, int? stockRgb, ColorRegionPicker picker, CanvasPoint point,
        RegionMatch? hovered, CancellationToken ct)
    {
        var pixel = picker.PixelAt(point);
        if (hovered is not null && picker.Matches(hovered, pixel, point)) return hovered;
        var match = picker.Pick(pixel, seedRadius: 6, ct: ct, saturatedOnly: true);
        if (match?.Outline is not { Area: { } area } || stockRgb is not { } stock) return match;
        var (ll, la, lb) = WhiteUnderbase.Lab(match.SeedColor);
        var (sl, sa, sb) = WhiteUnderbase.Lab(stock);
        if ((ll - sl) * (ll - sl) + (la - sa) * (la - sa) + (lb - sb) * (lb - sb) >= 36)
            return match;
        var limited = area.SelectMany(ring => ring).Any(p =>
            p.X <= .3 || p.Y <= .3 || p.X >= page.WidthPt - .3 || p.Y >= page.HeightPt - .3);
        return limited ? null : match;
    }

    /// <summary>
    /// Cancels any running lookup and resets the pixel to -1, so hovering the same spot again
    /// recomputes the fragment.
    /// </summary>
    private void ClearWhiteFragmentHover()
    {
        _whiteHoverCancel?.Cancel();
        _whiteHoverCancel = null;
        _whiteHoverPixel = -1;
        _whiteHover = null;
        WhiteFragmentHover.Data = null;
    }
}
