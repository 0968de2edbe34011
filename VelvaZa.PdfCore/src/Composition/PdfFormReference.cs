/*
 * Links a composition's form definition to its size in points and to the source page, import mode
 * and geometry it came from.
 */
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.PdfCore.Composition;

public sealed record PdfFormReference(Guid CompositionId,int DefinitionIndex,double WidthPt,double HeightPt,string DocumentSha256,int PageIndex){public PdfPageImportMode Mode{get;init;}public PdfPageRectangle? SourceBoundingBox{get;init;}public double? SourceUserUnit{get;init;}public double? SourceRotation{get;init;}}
