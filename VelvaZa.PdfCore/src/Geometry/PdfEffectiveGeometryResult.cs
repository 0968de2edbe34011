using System;
using System.Collections.Generic;
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.PdfCore.Geometry;

/// <summary>
/// A geometric over-approximation of potentially painted region after known fill/stroke/clip semantics.
/// It supports collision/cutout sweeps but is not final transparency/OCG/colour pixel evidence.
/// </summary>
public sealed record PdfEffectiveGeometryResult(
    string Format,
    int Version,
    int PathIndex,
    PdfPathIdentity Identity,
    SourceBinding Source,
    PdfQueryCoordinates Coordinates,
    PdfGeometryOptions Options,
    double GridMm,
    PdfPaintArea Fill,
    PdfPaintArea Stroke,
    PdfPaintArea Combined,
    bool HasCurves,
    bool SourceAnalysisComplete,
    IReadOnlyList<AnalysisIssue> AnalysisIssues,
    int GeneratedVertices,
    long Work)
{
    /// <summary>
    /// One shared instance serves every result, so Visibility stays NotChecked even when
    /// GeometryComplete is true; verified geometry never implies visible ink. The reason list is
    /// wrapped read-only because all results share it. Being static, it takes no part in record
    /// equality, and the computed properties built on it are not compared either.
    /// </summary>
    static readonly PdfCoverage UncheckedVisibility = new(
        PdfCoverageState.NotChecked,
        "Final visible/printed ink including alpha, masks, occlusion, optional content, colour and device effects",
        Array.AsReadOnly(new[] { "no-render-or-separation-proof" }));
    /// <summary>Checked visible final paint; this reconstructor never supplies that proof.</summary>
    public PdfCoverage Visibility => UncheckedVisibility;
    /// <summary>Always indicates the deliberately narrow geometry scope.</summary>
    public string Scope => "Potential geometric paint region of one source-bound path after known clipping; no alpha/soft-mask/occlusion/colour/device-pixel proof";

    /// <summary>Describes the flattening, round-arc and grid tolerances used.</summary>
    public string Approximation => "Adaptive cubic centreline flatness and round-arc sagitta use tolerance/4; integer grid uses tolerance/16. No global topology or rendered Hausdorff guarantee";

    /// <summary>True only when the combined area's coverage is verified.</summary>
    public bool GeometryComplete => Combined.Coverage.State == PdfCoverageState.Verified;
}
