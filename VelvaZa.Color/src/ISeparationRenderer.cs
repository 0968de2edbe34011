/*
 * Declares a renderer engine, of Native or Cli kind, that counts a PDF's pages and renders one
 * page into a separation raster.
 */
namespace VelvaZa.Color;

public enum SeparationEngineKind { Native, Cli }

public interface ISeparationRenderer
{
    string EngineId { get; }
    bool IsAvailable { get; }
    Task<int> GetPageCountAsync(string pdfPath, CancellationToken ct = default);
    Task<SeparationRaster> RenderAsync(string pdfPath, int pageNumber, ColorContext context, CancellationToken ct = default);
}
