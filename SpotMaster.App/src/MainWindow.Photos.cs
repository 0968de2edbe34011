/*
 * Handles object masks on photos: turns PNG bytes into an overlay image and completes a pointer
 * gesture started elsewhere and kept in _photoGesture. EndPhotoGesture clamps the end point,
 * decides whether the pointer was dragged at least 8 screen pixels each way, then routes by
 * gesture action. The routes are: set a repair frame, add a model point, edit or correct an
 * existing mask, or create or reframe a mask through UpdatePhotoMaskAsync.
 */
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace SpotMaster.App;

public sealed partial class MainWindow
{
    //  Маски предметов

    /// <summary>PNG-байты как картинка для наложения.</summary>
    internal static async Task<BitmapImage> PngOverlayAsync(byte[] png)
    {
        // The writer is detached before its disposal so the stream stays usable; Seek(0) rewinds
        // it so the image reads the PNG from the start.
        using var stream = new InMemoryRandomAccessStream();
        using (var writer = new DataWriter(stream))
        {
            writer.WriteBytes(png);
            await writer.StoreAsync();
            writer.DetachStream();
        }
        stream.Seek(0);
        var image = new BitmapImage();
        await image.SetSourceAsync(stream);
        return image;
    }

    /// <summary>Завершает жест мышью над предметом: рамка, точка модели, правка или новая маска.</summary>
    async void EndPhotoGesture(PointerRoutedEventArgs e)
    {
        if (_page is not { } page || History is not { } history || _photoGesture is not { } gesture)
            return;
        var (start, image, mask, layer, negative, action, previous) = gesture;
        CanvasPoint end = ClampToPhoto(ClampToPage(PointerLocation(e)), image);
        CancelPhotoPrompt();
        PageCanvas.ReleasePointerCapture(e.Pointer);
        e.Handled = true;
        PhotoBox box = DragBox(start, end);
        // Box size is in canvas units, so it is scaled by zoom: at zoom 2 a 5×5 box spans 10×10
        // screen pixels and counts as a drag.
        bool dragged = (box.BottomRight.X - box.TopLeft.X) * _zoom >= 8
                       && (box.BottomRight.Y - box.TopLeft.Y) * _zoom >= 8;
        if (action == PhotoGestureAction.RepairFrame)
        {
            if (dragged)
                SetPhotoRepairFrame(box);
            else
                Status.Text = "Зажмите левую кнопку и обведите участок.";
            return;
        }
        if (action == PhotoGestureAction.ModelPoint && mask != null)
        {
            if (dragged)
                Status.Text = "Щёлкните по месту, где нужно поставить точку модели.";
            else
                await AddPhotoModelPointAsync(page, history, image, mask, start, negative);
            return;
        }
        bool whole = action == PhotoGestureAction.Whole;
        if (whole && !dragged)
        {
            Status.Text = "Зажмите левую кнопку и обведите весь предмет рамкой.";
            return;
        }
        // On an existing mask a drag edits the boxed region, subtracting when the gesture is
        // negative or the subtract toggle is on; a click refines the contour or corrects at the
        // point.
        if (!whole && mask != null)
        {
            if (dragged)
                await EditPhotoRegionAsync(page, history, mask, image, box,
                    negative || PhotoSubtractToggle.IsChecked == true);
            else if (action == PhotoGestureAction.RefineEdge)
                await ApplyContourAtAsync(start);
            else
                await CorrectPhotoClickAsync(page, history, mask, image, start, negative);
            return;
        }
        // The limit of 1000 masks per page applies only when a new mask would be created.
        if (mask == null && history.Value.Photos.Length >= 1000)
        {
            ShowError("На странице достигнут лимит масок предметов.");
            return;
        }
        PhotoMask updated;
        // A drag creates a mask framed by the box with no points; a click creates one seeded by
        // the start point and no frame.
        if (mask == null)
            updated = new PhotoMask(image.Id, dragged ? Array.Empty<CanvasPoint>() : new[] { start },
                dragged ? box : null, Array.Empty<CanvasPoint[]>())
            {
                LayerNumber = layer?.Number ?? history.Value.NextPhotoLayerNumber(),
                LayerId = layer?.Id,
                UseFrameForCorrections = dragged
            };
        else
            updated = history.Value.ReframePhoto(mask, box);
        // The focus point is the box centre for a drag or the click point; the previous state is
        // passed only for a click.
        await UpdatePhotoMaskAsync(page, history, image, updated,
            dragged ? PhotoCenter(box) : start, false, !dragged, dragged ? null : previous);
    }
}
