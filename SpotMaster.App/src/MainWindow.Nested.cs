/*
 * Nested helper types for the main window: the working state of one photo repair, a display row
 * that labels a mask stroke by its kind and position, and records holding a white-selection
 * pointer gesture and its source inputs.
 */
using System.Collections.Generic;
using System.Drawing;
using Clipper2Lib;
using Microsoft.UI.Xaml;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
    private sealed class PhotoRepair : IDisposable
    {
        internal readonly PagePreview Page;
        internal readonly MaskHistory History;
        internal readonly PageMask Before;
        internal readonly PhotoMask Photo;
        internal readonly SpotImage Image;
        internal PhotoBox Frame;
        internal Paths64? Prior;
        internal Bitmap? Raster;
        internal CanvasPoint[] Foreground;
        internal CanvasPoint[] Background;
        internal PageMask? Preview;

        public PhotoRepair(PagePreview page, MaskHistory history, PhotoMask photo, SpotImage image)
        {
            Page = page;
            History = history;
            // Holds the mask value the history had when this repair began.
            Before = history.Value;
            Photo = photo;
            Image = image;
            // Starting with empty arrays keeps the point lists non-null before any points are
            // added.
            Foreground = Array.Empty<CanvasPoint>();
            Background = Array.Empty<CanvasPoint>();
        }

        public void Dispose()
        {
            // Raster is the only member released here, and it may never have been set.
            Raster?.Dispose();
        }
    }

    private sealed record StrokeRow(int Index, MaskStroke Stroke)
    {
        /// <summary>
        /// The title is 1-based, so Index 0 gives a title ending in "1".
        /// </summary>
        public string Title => $"{Name} {Index + 1}";

        private string Name
        {
            get
            {
                // Checks run in order: a PDF object id takes priority over Area, and only then
                // does Erase choose between two labels.
                if (Stroke.PdfObjectId != null)
                {
                    return "Объект PDF";
                }
                if (Stroke.Area != null)
                {
                    return Stroke.Erase ? "Вычитание области" : "Добавление области";
                }
                return Stroke.Erase ? "Ластик" : "Кисть";
            }
        }
    }

    private sealed record WhiteSelectionGesture(uint Pointer, bool Erase, List<CanvasPoint> Points, RegionMatch Hover);

    private readonly record struct WhiteSelectionSource(UnderbaseSettings Settings, string BaseLayerId, CanvasPoint[][] Base, int? StockRgb);
}
