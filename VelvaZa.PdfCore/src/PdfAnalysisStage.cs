/*
 * Names stage values spanning queueing, opening, decoding, analysis, proofing, writing,
 * verification and completion; declaration order gives each its integer value, starting at zero
 * with Queued.
 */
namespace VelvaZa.PdfCore;

public enum PdfAnalysisStage
{
    Queued, Starting, Fingerprinting, Opening, Decoding, Analyzing, Verifying,
    Saving, Finished, ValidatingEdit, Applying, Writing, CheckingOutput,
    ComputingGeometry, ReadingPageFacts, RenderingSeparations, ComputingProof,
    Layers, Geometry, Images, ColorIncompleteClamp, Completing, ColorFinalizing,
    Pages, PageTree, Finalize, Verify
}
