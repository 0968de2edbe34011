/*
 * Zooms the page preview around an anchor point and resizes the page and its overlays to the
 * current zoom. ChangeZoom clamps the new zoom and widens the margins so the page point under the
 * anchor can stay there. It then calls SetPageSize and scrolls that point back under the anchor.
 * SetPageSize recomputes the zoom in fit mode, sizes and clips the page, and redraws every overlay
 * that depends on zoom.
 */
using System.Text.Json;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Graphics;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.System;
using WinRT.Interop;

namespace SpotMaster.App;

public sealed partial class MainWindow:Window {
    void ChangeZoom(double factor,Point? requestedAnchor=null){
        if(!CanNavigatePage||_page is not{} page||Viewport.ActualWidth<=0||Viewport.ActualHeight<=0)return;
        var value=ClampZoom(page,_zoom*factor);
        if(value==_zoom)return;
        var width=Viewport.ActualWidth;var height=Viewport.ActualHeight;
        var anchor=requestedAnchor??new Point(width/2,height/2);
        // The anchor is mapped into page coordinates and scaled by the new-to-old zoom ratio; for
        // example, a point at 100 going from zoom 1 to 2 lands at 200.
        var point=Viewport.TransformToVisual(PageCanvas).TransformPoint(anchor);
        var x=point.X*value/_zoom;var y=point.Y*value/_zoom;
        // Margins never drop below PagePadding, but they grow enough to let the scroller keep the
        // anchored point in place near page edges.
        PageSurface.Margin=new Thickness(Math.Max(PagePadding,anchor.X-x),Math.Max(PagePadding,anchor.Y-y),Math.Max(PagePadding,width-anchor.X-(page.Data.WidthPt*value-x)),Math.Max(PagePadding,height-anchor.Y-(page.Data.HeightPt*value-y)));
        // The layout update is needed so the transform below sees the new size and margins.
        _fit=false;_zoom=value;SetPageSize();Viewport.UpdateLayout();
        var actual=PageCanvas.TransformToVisual(Viewport).TransformPoint(new Point(x,y));
        // Scrolls by the distance between where the point landed and the anchor, limited to the
        // scrollable range.
        var offsetX=Math.Clamp(PageScroller.HorizontalOffset+actual.X-anchor.X,0,PageScroller.ScrollableWidth);
        var offsetY=Math.Clamp(PageScroller.VerticalOffset+actual.Y-anchor.Y,0,PageScroller.ScrollableHeight);
        PageScroller.ChangeView(offsetX,offsetY,null,true);
    }
    static double ClampZoom(PagePreview page,double zoom){
        var size=Math.Max(page.Data.WidthPt,page.Data.HeightPt);
        // A longer side of 600 gives 12000/600=20, which is capped at 16; a longer side of 1200
        // gives 10.
        var maximum=Math.Min(12000/size,16);
        return Math.Clamp(zoom,Math.Min(1/size,maximum),maximum);
    }
    void SetPageSize(){if(_page is not{} page)return;
        var width=page.Data.WidthPt;var height=page.Data.HeightPt;
        // For a 600x800 page in an 854x654 viewport this gives min(800/600, 600/800)=0.75.
        if(_fit){PageSurface.Margin=new Thickness(PagePadding);_zoom=Math.Min(Math.Max(32,Viewport.ActualWidth-54)/width,Math.Max(32,Viewport.ActualHeight-54)/height);}
        _zoom=ClampZoom(page,_zoom);
        PageBorder.Width=width*_zoom;PageBorder.Height=height*_zoom;
        PageCanvas.Clip=new Microsoft.UI.Xaml.Media.RectangleGeometry{Rect=new Rect(0,0,PageBorder.Width,PageBorder.Height)};
        UpdatePhotoPoints();
        DrawPhotoRepairFrame();
        UpdateActiveObjectFrame();
        UpdateStrokeHighlight();
        // The stored pointer position is cleared because it was measured at the old zoom.
        _canvasPointer=null;RefreshProbeReading();ClearRegionHover();ClearPhotoHover();ClearWhiteFragmentHover();DrawWhiteLoss();
        if(_whiteSelectionGesture is{} whiteSelection){WhiteSelectionOutline.Points.Clear();foreach(var point in whiteSelection.Points)WhiteSelectionOutline.Points.Add(AtZoom(point));}
        DrawRegionLimit();DrawMaterialBox();RefreshBrushTip();
        RefreshSelectionCue();
        FitButton.Content=$"{_zoom:P0} · вписать";DrawCandidate();
        // The mask is redrawn in every view that shows it, and only when its needed size changes.
        if(_mode is not PreviewMode.Source){var size=MaskPreviewSize(page);if(size!=_requestedMaskSize)RedrawMask();}
    }
}
