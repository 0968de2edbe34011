using System.Text.Json.Serialization;

namespace VelvaZa.PdfCore.Editing;

/// <summary>Changes the stroke width of one source-bound drawing in a named spot colour from its expected
/// current width to a new width.</summary>
public sealed record PdfStrokeWidthEdit(
    [property: JsonRequired] SourceBinding Target,
    [property: JsonRequired] string SpotName,
    [property: JsonRequired] double ExpectedWidth,
    [property: JsonRequired] double NewWidth);
