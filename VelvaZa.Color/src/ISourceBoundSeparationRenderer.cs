/*
 * An internal version of the renderer contract that takes an open PdfSourceSession instead of a
 * file path, and adds ReleaseAsync for that session.
 */
using VelvaZa.PdfCore.Documents;

namespace VelvaZa.Color;

internal interface ISourceBoundSeparationRenderer
{
    Task<int> PageCountAsync(PdfSourceSession source, CancellationToken ct);
    Task<SeparationRaster> RenderAsync(PdfSourceSession source, int page, ColorContext context, CancellationToken ct);
    ValueTask ReleaseAsync(PdfSourceSession source);
}
