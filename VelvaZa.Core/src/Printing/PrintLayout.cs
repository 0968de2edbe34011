namespace VelvaZa.Core.Printing;

/// <summary>One axis-aligned rectangle in points.</summary>
public readonly record struct PrintRect(double X, double Y, double Width, double Height)
{
    public double Right => X + Width;
    public double Bottom => Y + Height;
}

/// <summary>Printable area of a sheet, in points.</summary>
public readonly record struct PrintSheet(double Width, double Height, PrintRect Printable);

/// <summary>Where a page lands on a sheet and the transform that gets it there.</summary>
public readonly record struct PrintPlacement(PrintRect Page, int QuarterTurns, double Scale)
{
    /// <summary>How far the page pokes out of <paramref name="area"/>; 0 when it fits.</summary>
    public double ClippedBy(PrintRect area)
        => Math.Max(0, Math.Max(Math.Max(area.X - Page.X, Page.Right - area.Right), Math.Max(area.Y - Page.Y, Page.Bottom - area.Bottom)));
}

/// <summary>
/// Scaling and placement for the print pipeline.
/// </summary>
public static class PrintLayout
{
    /// <summary>
    /// Fits a <paramref name="width"/> × <paramref name="height"/> page into
    /// <paramref name="area"/>.
    /// </summary>
    public static PrintPlacement Place(double width, double height, PrintRect area,
        PrintPreferences options)
    {
        double fit = Fit(width, height, area);
        // Turning the sheet ninety degrees gets a landscape page onto a portrait sheet.
        double rotated = Fit(height, width, area);
        // Turns only when turning fits strictly larger, so a square page or a tie keeps its
        // orientation.
        bool turn = options.AutoRotate && rotated > fit;
        if (turn) (width, height) = (height, width);

        // Fit stretches as far as the sheet allows; otherwise the percentage is literal,
        // and a page larger than the area is left to the clipping report.
        double k = options.Fit ? (turn ? rotated : fit) : options.Scale / 100.0;
        width *= k;
        height *= k;

        // At a literal scale the centred offset goes negative when the page is larger than the
        // area, e.g. width 600 in 500 gives -50, overhanging both sides equally.
        double left = options.Center ? (area.Width - width) / 2 : options.Left;
        double top = options.Center ? (area.Height - height) / 2 : options.Top;
        // Three quarter turns records the swap of width and height made above.
        return new PrintPlacement(new PrintRect(area.X + left, area.Y + top, width, height),
            turn ? 3 : 0, k);
    }

    /// <summary>
    /// Smaller ratio wins: a 612×792 page in 540×720 gives min(0.882, 0.909) = 0.882.
    /// </summary>
    static double Fit(double width, double height, PrintRect area)
        => Math.Min(area.Width / width, area.Height / height);

    /// <summary>Points per one of the dialog's units.</summary>
    public static double PointsPerUnit(PrintUnits unit) => unit switch
    {
        PrintUnits.Millimetres => 72.0 / 25.4,
        PrintUnits.Centimetres => 72.0 / 2.54,
        PrintUnits.Inches => 72.0,
        _ => 1,
    };

    /// <summary>
    /// Emit order of the selected pages: collated copies run page 1..n again and
    /// again; uncollated copies run each page's copies back to back. Under duplex
    /// pages go in pairs, and a null entry marks a blank back side after an odd
    /// last page, left out at the very end.
    /// </summary>
    public static IEnumerable<int?> Sequence(int[] pages, int copies, bool collate, PrintDuplex duplex)
    {
        int step = duplex == PrintDuplex.Off ? 1 : 2;
        // Rounds up, so 5 pages under duplex make 3 pairs, the last one short.
        int pairs = (pages.Length + step - 1) / step;
        // Long keeps pairs × copies from overflowing; no pages or no copies yield nothing.
        long total = (long)pairs * copies;
        for (long i = 0; i < total; i++)
        {
            // Uncollated duplex repeats a whole pair, so each copy of a sheet prints both sides.
            int pair = (int)(collate ? i % pairs : i / copies);
            int first = pair * step;
            yield return pages[first];
            if (step == 2 && first + 1 < pages.Length) yield return pages[first + 1];
            else if (step == 2 && i + 1 < total) yield return null;
        }
    }
}
