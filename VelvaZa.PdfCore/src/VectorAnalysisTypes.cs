using System.Collections.Generic;

namespace VelvaZa.PdfCore;

/// <summary>
/// Raw page inheritance and content inputs supplied to the vector analysis engine.
/// </summary>
public sealed record VectorPageInput(
    int PageIndex,
    string DocumentSha256,
    IReadOnlyList<ContentPart> Contents,
    uint Resources,
    IReadOnlyList<double> CropBox,
    double UserUnit = 1,
    int Rotation = 0,
    bool HasAnnotations = false);

/// <summary>
/// Explicit analysis ceilings.
/// </summary>
public sealed record VectorAnalysisLimits(
    int MaxDepth = 32,
    int MaxInvocations = 10_000,
    int MaxOperators = 1_000_000,
    int MaxDecodedBytes = 64 * 1024 * 1024,
    int MaxClipConstraints = 1024);
