using Microsoft.UI.Input;
using Microsoft.UI.Xaml.Controls;

namespace SpotMaster.App;

/// <summary>The editing tool the page canvas works with.</summary>
internal enum Tool { Hand, Objects, Brush, Eraser, Probe, Region, Photo, SelectiveWhite, Material, FindStroke }

/// <summary>What the page view shows, in the order of the preview selector.</summary>
internal enum PreviewMode { Source, Overlay, Mask, Stock }

/// <summary>Where picked vector objects go: their own group, the active layer, or cut out of it.</summary>
internal enum ObjectTarget { Group, ActiveLayer, Cutout }

/// <summary>What a mouse gesture over a photo does when it ends.</summary>
internal enum PhotoGestureAction { Object, ModelPoint, RefineEdge, Whole, RepairFrame }

internal enum ProductTourStep { Open, RetryOpen, OtherPdf, Prepare, Select, Review, Export }

/// <summary>Which contour of a photo layer a click picks: none, one to keep, or one to refine.</summary>
internal enum ContourPick { None, Keep, Refine }

/// <summary>The page canvas, with the cursor of the active tool.</summary>
public sealed class EditorCanvas : Canvas
{
    public void UseToolCursor(bool hand = false, bool cross = false) =>
        ProtectedCursor = InputSystemCursor.Create(hand ? InputSystemCursorShape.Hand
            : cross ? InputSystemCursorShape.Cross : InputSystemCursorShape.Arrow);
}
