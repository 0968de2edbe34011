namespace SpotMaster.App;

/// <summary>Tint percentage, found only on this exact captured page raster.</summary>
internal readonly record struct InkReading(double Process, double Spots, double Selected)
{
    internal double Total => Process + Spots;

    /// <summary>One pixel is the entire answer: no color-family interpretation enters here.</summary>
    internal static InkReading? At(PagePreview page, string inkName, CanvasPoint point, ProofInkMap proof)
    {
        var p = page.Separations;
        double u = point.X / page.Data.WidthPt;
        double v = point.Y / page.Data.HeightPt;
        // A point outside the page, including on its right or bottom edge, or a page without
        // separations gives no reading.
        if (p == null || u < 0 || u >= 1 || v < 0 || v >= 1) return null;
        int px = (int)(u * p.Width), py = (int)(v * p.Height), i = py * p.Width + px;
        // Use the single authoritative ink record. A spot SEPARATION may include TAC;
        // adding a separate CMYK-path plate again would inflate total ink.
        double process = p.TacAt(px, py);
        int selected = 0, sourceOthers = 0;
        foreach (var plate in page.SourcePlates)
            if (plate.Name == inkName) selected = plate.Coverage[i];
            else sourceOthers += plate.Coverage[i];
        if (proof != null)
        {
            int j = (int)(v * proof.Height) * proof.Width + (int)(u * proof.Width);
            // Mark and process state both remain visible during Proofread. The negative state
            // remains distinct from an added spot ink, even when the fixed palette colours match.
            selected = proof.Ink[j];
            if (proof.RemovedCmyk != null)
                process *= (255 - proof.RemovedCmyk[j]) / 255.0;
        }
        // Coverage bytes become percentages: 255 / 2.55 = 100.
        return new InkReading(process, (selected + sourceOthers) / 2.55, selected / 2.55);
    }
}
