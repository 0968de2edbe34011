using VelvaZa.PdfCore.Pages;

namespace VelvaZa.PdfCore.Composition;

/// <summary>
/// HasFormMatrix is false only for RawMedia; Mode defaults to NormalizedCrop and
/// PreservedDefaultColourSpaces to an empty list.
/// </summary>
public sealed record PdfCompositionImport(string DocumentSha256,int PageIndex,PdfObjectId PageObject,PdfPageRectangle BoundingBox,PdfMatrix FormMatrix,string ContentSha256,bool EncodedContentPreserved,IReadOnlyList<string> RetainedDocumentFeatures,IReadOnlyList<string> ExcludedFeatures){public PdfPageImportMode Mode{get;init;}=PdfPageImportMode.NormalizedCrop;public bool HasFormMatrix=>Mode!=PdfPageImportMode.RawMedia;public double? SourceUserUnit{get;init;}public double? SourceRotation{get;init;}public IReadOnlyList<string> PreservedDefaultColourSpaces{get;init;}=[];}
