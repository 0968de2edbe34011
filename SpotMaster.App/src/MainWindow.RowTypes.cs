/*
 * Defines nested types for MainWindow that carry layer-list rows, thumbnails, pointer gestures and
 * contour trees. Each ObjectRow wraps an immutable LayerRowDetails record, and replacing that
 * record through Update notifies bindings. A row loads its image only once RequestThumbnail has
 * been called. After that first request, each new thumbnail in the details is loaded as well. The
 * LayerThumbnail's shared lazy task produces the bitmap, and a result that arrives after the row
 * has moved on to another thumbnail is dropped.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text.Json;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using System.Threading.Tasks;
using Clipper2Lib;
using Microsoft.UI;
using Microsoft.UI.Composition;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.UI.Xaml.Hosting;
using Microsoft.Windows.Storage.Pickers;
using Windows.System;
using WinRT.Interop;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
    /// <summary>
    /// Shared by every row, so the row picks one of these two instances by IsActive rather than
    /// creating a new brush each time.
    /// </summary>
    private static readonly SolidColorBrush ActiveThumbnailBorder = new(
        ColorHelper.FromArgb(255, 203, 237, 158));
    private static readonly SolidColorBrush InactiveThumbnailBorder = new(
        ColorHelper.FromArgb(255, 73, 81, 93));

    private readonly record struct HandDrag(
        uint PointerId,
        Point Start,
        double Horizontal,
        double Vertical);

    private sealed record LayerRowDetails(
        string Title,
        int StrokeCount = 0,
        bool InPrint = false,
        bool IsActive = false,
        LayerThumbnail Thumbnail = null,
        bool CanSetPrint = false);

    /// <summary>
    /// Bindable row for one layer, and all of its displayed values are read from the current
    /// details record.
    /// </summary>
    private sealed class ObjectRow : INotifyPropertyChanged
    {
        private LayerRowDetails _details;
        private LayerThumbnail _requestedThumbnail;

        public ObjectRow(
            string id,
            LayerRowDetails details)
        {
            _details = details;
            Id = id;
        }

        public string Id { get; }
        public LayerRowDetails Details => _details;
        public string Title => _details.Title;
        public int StrokeCount => _details.StrokeCount;
        public bool InPrint => _details.InPrint;
        public bool CanSetPrint => _details.CanSetPrint;
        public string PrintLabel => $"В печать · {Title}";
        /// <summary>
        /// A row without an id has its layer-specific parts collapsed.
        /// </summary>
        public Visibility LayerVisibility =>
            Id is null ? Visibility.Collapsed : Visibility.Visible;

        public Brush ThumbnailBorder =>
            _details.IsActive
                ? ActiveThumbnailBorder
                : InactiveThumbnailBorder;

        public ImageSource ThumbnailImage { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString() => Title;

        internal void Update(LayerRowDetails next)
        {
            // Record equality skips notifying bindings when nothing changed.
            if (_details == next)
            {
                return;
            }

            _details = next;
            // An empty property name tells bindings that every property may have changed.
            PropertyChanged?.Invoke(this, new(string.Empty));
            // Rows that never asked for a thumbnail stay unloaded, and rows that did ask load the
            // new thumbnail.
            if (_requestedThumbnail is not null)
            {
                RequestThumbnail();
            }
        }

        internal async void RequestThumbnail()
        {
            var thumbnail = _details.Thumbnail;
            // Asking again for the same thumbnail instance does not start a second load.
            if (thumbnail is null ||
                ReferenceEquals(_requestedThumbnail, thumbnail))
            {
                return;
            }

            // This is set before the await, so a repeated call made while the load is still
            // running returns early.
            _requestedThumbnail = thumbnail;
            try
            {
                var image = await thumbnail.Image.Value;
                // If the details switched to another thumbnail during the load, this result is
                // stale and is discarded.
                if (!ReferenceEquals(_details.Thumbnail, thumbnail))
                {
                    return;
                }

                ThumbnailImage = image;
                PropertyChanged?.Invoke(
                    this,
                    new(nameof(ThumbnailImage)));
            }
            catch (Exception ex) when (
                ex is InvalidDataException or
                    ArgumentException or
                    ExternalException)
            {
            }
        }
    }

    /// <summary>
    /// Image is lazy, so the bitmap task runs at most once per thumbnail, however many rows await
    /// it.
    /// </summary>
    private sealed record LayerThumbnail(
        PageData Page,
        MaskStroke[] Strokes,
        PhotoMask Photo,
        Lazy<Task<WriteableBitmap>> Image);

    private sealed record PhotoGesture(
        CanvasPoint Start,
        SpotImage Image,
        PhotoMask Layer,
        ManualMask Target,
        bool Remove,
        PhotoGestureAction Action,
        PhotoMask Hover);
    private sealed record LayerContours(
        PagePreview Page,
        PageMask Mask,
        string Id,
        PolyTree64 Tree)
    {
        /// <summary>
        /// Returns the root only when there is exactly one outer contour and none of its holes
        /// contains a nested contour. For example, an outer contour with one hole gives Tree[0].
        /// Two outer contours, or a hole holding an island, give null.
        /// </summary>
        internal PolyPath64 Single =>
            Tree.Count == 1 &&
            Enumerable.Range(0, Tree[0].Count)
                .All(i => Tree[0][i].Count == 0)
                ? Tree[0]
                : null;
    }
}
