/*
 * Records what saving a composition produced and reports its coverage: structure counts as
 * verified within VerificationScope, while appearance is always reported as unavailable.
 */
using VelvaZa.PdfCore.Queries;

namespace VelvaZa.PdfCore.Composition;

public sealed record PdfCompositionReceipt(string Format,int Version,string OutputSha256,int Pages,IReadOnlyList<PdfCompositionImport> Imports,string VerificationScope)
{
    /// <summary>Always false: this receipt describes encoded imports and structure, not rendered or RIP appearance.</summary>
    public bool ProvesUniversalAppearanceEquivalence=>false;
    public PdfCoverage StructuralCoverage=>new(PdfCoverageState.Verified,VerificationScope,[]);
    /// <summary>
    /// The source-default-colour-spaces reason is added only when at least one import preserved
    /// default colour spaces; if Imports is empty, only appearance-not-verified is listed.
    /// </summary>
    public PdfCoverage AppearanceCoverage=>new(PdfCoverageState.Unavailable,"Rendering, colour management, hidden-object visibility and RIP equivalence are not checked by Save",Imports.Any(i=>i.PreservedDefaultColourSpaces.Count>0)?["appearance-not-verified","source-default-colour-spaces"]:["appearance-not-verified"]);
}
