/*
 * Immutable records describing vector drawing input: path commands with their points, a whole
 * path, a spot colour with CMYK components, and stroke settings with defaults.
 */
namespace VelvaZa.PdfCore.Composition;
public sealed record PdfPathCommand(PathVerb Verb, params PdfPoint[] Points);
public sealed record PdfWritePath(IReadOnlyList<PdfPathCommand> Commands);
public sealed record PdfSpotColor(string Name, double Cyan, double Magenta, double Yellow, double Black);
public sealed record PdfTechnicalStroke(double Width = .25, bool Overprint = false, int Cap = 1, int Join = 1, double MiterLimit = 4);
