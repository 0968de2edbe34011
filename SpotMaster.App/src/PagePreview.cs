/*
 * Builds page previews and ink-plate data for one PDF page by running MuPDF's draw command into
 * temporary files under a per-user work directory and reading them back. LoadAsync parses the page
 * analysis JSON and checks it against the source revision hash and page size. It then draws a PNG
 * preview and checks its geometry, and passes the result to ReadSourcePlatesAsync, which draws a
 * CMYK PSD at the same DPI to extract spot plates. Detail and export renders work out their DPI
 * from a pixel budget capped at 300. Each temporary raster is deleted in a finally block, and
 * every MuPDF run is limited to 60 seconds.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Drawing;
using System.Drawing.Imaging;
using VelvaZa.Color;
using VelvaZa.Color.Native;
using VelvaZa.PdfCore.Documents;
using VelvaZa.PdfCore.Qpdf;
using SpotMaster.Bridge;

namespace SpotMaster.App;

internal sealed record PagePreview(
    PageData Data, byte[] Png, int Width, int Height)
{
    /// <summary>
    /// Web defaults give camelCase, case-insensitive property matching when PageData is read from
    /// the analysis output.
    /// </summary>
    private static readonly JsonSerializerOptions Json =
        new(JsonSerializerDefaults.Web);
    internal static string WorkDirectory { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SpotMaster", "Work");
    /// <summary>
    /// Plate limits for preview-sized PSDs; the first value sits just above the 1802 × 1802 =
    /// 3,247,204 pixel ceiling checked in LoadAsync.
    /// </summary>
    private static readonly NativeRasterBudget PlateBudget = new(
        3_260_000L, 96L << 20, 112L << 20, 64 << 20);
    internal SourceInkPlate[] SourcePlates { get; init; } = [];
    internal SeparationRaster? Separations { get; init; }
    internal bool PlateCheckFailed { get; init; }

    internal static async Task<PagePreview> LoadAsync(
        PdfSourceSession source, int index, CancellationToken ct)
    {
        string raw = PageAnalysis.Serialize(source.InputPath, index, ct);
        PageData data = JsonSerializer.Deserialize<PageData>(raw, Json)
            ?? throw new InvalidDataException("Пустой результат анализа страницы.");
        // The analysis must describe the same file revision the session holds, compared
        // case-insensitively as hex text.
        if (!string.Equals(data.Sha256, source.Revision.Sha256,
            StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Исходный PDF изменился.");
        double longest = Math.Max(data.WidthPt, data.HeightPt);
        // Rejects NaN, infinite, zero or negative sizes and any side over 30000 pt before any DPI
        // is derived from them.
        if (!double.IsFinite(longest) || longest <= 0 || longest > 30000
            || Math.Min(data.WidthPt, data.HeightPt) <= 0)
            throw new InvalidDataException("Размер страницы выходит за пределы пилота.");
        Directory.CreateDirectory(WorkDirectory);
        string raster = TempRaster(".png");
        // Scales the long side to about 1800 px, with zoom capped at 2.5×; A4 (842 pt) gives 153.9
        // dpi ≈ 1800 px, while a 300 pt page gives 180 dpi and 750 px.
        double dpi = 72.0 * Math.Min(2.5, 1800.0 / longest);
        try
        {
            await RunDrawAsync(source.InputPath, index, raster, dpi, [], ct)
                .ConfigureAwait(false);
            byte[] png = await File.ReadAllBytesAsync(raster, ct)
                .ConfigureAwait(false);
            using MemoryStream stream = new(png);
            using var bitmap = Image.FromStream(stream);
            // The 1802 bound leaves two pixels of rounding slack over the 1800 target.
            if (bitmap.Width is < 1 or > 1802
                || bitmap.Height is < 1 or > 1802)
                throw new InvalidDataException("Получен неподдерживаемый размер предпросмотра.");
            double pdfRatio = data.WidthPt / data.HeightPt;
            // The width must match the PDF aspect ratio within ratio + 2 px; for 595×842 pt at
            // 1800 px high that is about 1272 px ± 2.7.
            if (Math.Abs(bitmap.Width - pdfRatio * bitmap.Height)
                > pdfRatio + 2)
                throw new InvalidDataException("Геометрия предпросмотра расходится с PDF-ядром.");
            // Plate reading reuses the same DPI so its planes can be compared pixel for pixel with
            // this preview.
            return await ReadSourcePlatesAsync(
                new PagePreview(data, png, bitmap.Width, bitmap.Height),
                source.InputPath,
                dpi, ct).ConfigureAwait(false);
        }
        finally
        {
            File.Delete(raster);
        }
    }
    internal Task<Bitmap> RenderForEdgeAsync(PdfSourceSession source, CancellationToken ct) =>
        RenderDetailAsync(source, 12_000_000, [], ct);

    internal Task<Bitmap> RenderForUnderbaseAsync(
        PdfSourceSession source, CancellationToken ct) =>
        RenderDetailAsync(source, 16_000_000, ["-c", "rgba"], ct);

    internal static async Task<SeparationRaster> RenderExportPlatesAsync(
        string pdf, PageData page, CancellationToken ct)
    {
        const double maxPixels = 16_000_000;
        // Aims at about 16 M pixels but caps at 300 dpi; A4 would need about 407 dpi, so it
        // renders at 300 as 2479×3508 ≈ 8.7 M pixels.
        double dpi = Math.Min(300.0, 72.0 * Math.Sqrt(
            maxPixels / (page.WidthPt * page.HeightPt)));
        Directory.CreateDirectory(WorkDirectory);
        string raster = TempRaster(".psd");
        try
        {
            // Same PSD/CMYK options as ReadSourcePlatesAsync plus "-A 0".
            await RunDrawAsync(pdf, page.PageIndex, raster, dpi,
                ["-F", "psd", "-c", "cmyk", "-M", "2", "-A", "0"], ct)
                .ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();
            return PsdReader.Read(raster, new NativeRasterBudget(
                16_050_000, 240L << 20, 256L << 20, 64 << 20));
        }
        finally
        {
            File.Delete(raster);
        }
    }

    private async Task<Bitmap> RenderDetailAsync(
        PdfSourceSession source, double maxPixels, string[] options, CancellationToken ct)
    {
        if (!string.Equals(Data.Sha256, source.Revision.Sha256, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Маска относится к другой версии PDF.");
        // Same budget formula as the export render; maxPixels differs per caller (12 M for edges,
        // 16 M with RGBA output for underbase).
        double dpi = Math.Min(300, 72.0 * Math.Sqrt(maxPixels / (Data.WidthPt * Data.HeightPt)));
        string raster = TempRaster(".png");
        try
        {
            await RunDrawAsync(source.InputPath, Data.PageIndex, raster, dpi, options, ct)
                .ConfigureAwait(false);
            using FileStream stream = File.OpenRead(raster);
            using Bitmap decoded = new(stream);
            // The 50,000 pixel margin absorbs MuPDF rounding of page dimensions at the computed
            // DPI.
            if ((long)decoded.Width * decoded.Height > maxPixels + 50000)
                throw new InvalidDataException("Растр страницы превышает лимит.");
            // Copies the pixels into a new bitmap so the result no longer depends on the stream,
            // which is closed here, or on the file deleted below.
            return new Bitmap(decoded);
        }
        finally
        {
            File.Delete(raster);
        }
    }

    private static string TempRaster(string extension) =>
        Path.Combine(WorkDirectory, Guid.NewGuid().ToString("N") + extension);

    private static async Task<PagePreview> ReadSourcePlatesAsync(
        PagePreview page, string path, double dpi, CancellationToken ct)
    {
        string raster = TempRaster(".psd");
        try
        {
            await RunDrawAsync(path, page.Data.PageIndex, raster, dpi,
                ["-F", "psd", "-c", "cmyk", "-M", "2"], ct).ConfigureAwait(false);
            ct.ThrowIfCancellationRequested();
            SeparationRaster planes = PsdReader.Read(raster, PlateBudget);
            // A size mismatch with the preview marks the check as failed instead of throwing, so
            // the preview stays usable.
            if (planes.Width != page.Width || planes.Height != page.Height)
                return page with { PlateCheckFailed = true };
            SourceInkPlate[] spots = [.. planes.SpotPlates.Select(p =>
                new SourceInkPlate(p.Name, planes.Width, planes.Height, p.Data))];
            // The qpdf document is opened only when at least one plate has a valid, non-white ink
            // name; the loop then tags that same set.
            if (spots.Any(p => !WhitePdfExport.IsWhiteInk(p.Name)
                && WhitePdfExport.IsValidInkName(p.Name)))
            {
                using var document = QpdfVectorDocument.Open(
                    path, ct);
                for (int i = 0; i < spots.Length; i++)
                {
                    var plate = spots[i];
                    if (!WhitePdfExport.IsWhiteInk(plate.Name)
                        && WhitePdfExport.IsValidInkName(plate.Name))
                        spots[i] = plate with {
                            FromSpotMaster = WhitePdfExport.IsExportedSpot(
                                document, page.Data.PageIndex, plate.Name, ct) };
                }
            }
            return page with { SourcePlates = spots, Separations = planes };
        }
        catch (Exception exception) when (exception is IOException
            or InvalidDataException or TimeoutException
            or ArgumentException or OverflowException)
        {
            // Only the listed I/O, data, timeout, argument and overflow failures are turned into a
            // failed plate check; cancellation and other exceptions still propagate.
            return page with { PlateCheckFailed = true };
        }
        finally
        {
            File.Delete(raster);
        }
    }

    private static async Task RunDrawAsync(
        string path, int index, string output, double dpi, string[] options, CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        // A located mutool is preferred over the bundled copy.
        ProcessStartInfo start = new(MutoolLocator.Find() ?? MutoolLocator.BundledPath())
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardError = true
        };
        // Options go between the fixed arguments and the file; the page number is 1-based, hence
        // index + 1, and ArgumentList avoids manual quoting.
        foreach (string argument in new[] {
            "draw", "-q", "-b", "CropBox", "-r",
            dpi.ToString(CultureInfo.InvariantCulture),
            "-o", output
        }.Concat(options).Concat([path, (index + 1).ToString(CultureInfo.InvariantCulture)]))
            start.ArgumentList.Add(argument);
        using Process tool = Process.Start(start)
            ?? throw new InvalidOperationException("Не удалось запустить MuPDF.");
        // Stderr is drained before waiting so a full pipe cannot stall the tool.
        Task<string> error = tool.StandardError.ReadToEndAsync();
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
        // The linked source fires on caller cancellation or after 60 seconds, whichever comes
        // first.
        timeout.CancelAfter(TimeSpan.FromSeconds(60));
        try
        {
            await tool.WaitForExitAsync(timeout.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // InvalidOperationException is ignored because the process may exit between the check
            // and the kill.
            try { if (!tool.HasExited) tool.Kill(entireProcessTree: true); }
            catch (InvalidOperationException) { }
            // Waiting for exit ensures the output file is released before the caller's finally
            // deletes it.
            await tool.WaitForExitAsync(CancellationToken.None).ConfigureAwait(false);
            // Caller cancellation surfaces as OperationCanceledException; otherwise the 60-second
            // limit fired and a TimeoutException is raised.
            ct.ThrowIfCancellationRequested();
            throw new TimeoutException("Предпросмотр страницы не сформировался за 60 секунд.");
        }
        if (tool.ExitCode != 0)
        {
            string message = await error.ConfigureAwait(false);
            throw new InvalidDataException("MuPDF не отрисовал страницу. " + message.Trim());
        }
    }
}
