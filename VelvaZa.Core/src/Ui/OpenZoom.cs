namespace VelvaZa.Core.Ui;

using System;

/// Open-path initial zoom: adapt the document above 100% to the viewport (Fit),
/// leave pages that fit untouched (max 100%). One rule for text and image documents.
public static class OpenZoom
{
    /// <summary>
    /// Example: fit 0.6 gives 0.6; fit 1.5 with realSize 1.0 gives 1.0. An unusable fit falls back
    /// to realSize, else 1.
    /// </summary>
    public static double Initial(double fit, double realSize) =>
        !(fit > 0) || double.IsInfinity(fit) ? (!(realSize > 0) ? 1 : realSize) :
        !(realSize > 0) || double.IsInfinity(realSize) ? fit : Math.Min(fit, realSize);
}
