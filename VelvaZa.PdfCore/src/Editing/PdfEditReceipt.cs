using VelvaZa.PdfCore.Documents;

namespace VelvaZa.PdfCore.Editing;

/// <summary>Record of a completed edit: the input and output hashes, the changed path and width,
/// and how much of the output was verified.</summary>
public sealed record PdfEditReceipt(
    string Operation,
    string Scope,
    string InputSha256,
    string OutputSha256,
    int PageIndex,
    int PathIndex,
    string SpotName,
    double OldWidth,
    double NewWidth,
    int PagesVerified,
    long PathsVerified,
    long AnalysisIssues,
    bool VectorPostconditionsVerified,
    bool AnalysisComplete,
    SourceBinding OutputTarget,
    string VerificationScope);
