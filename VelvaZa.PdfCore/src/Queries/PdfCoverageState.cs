/*
 * States how far coverage was established: verified, partial, not checked, unavailable or failed.
 */
namespace VelvaZa.PdfCore.Queries;

public enum PdfCoverageState
{
    Verified,
    Partial,
    NotChecked,
    Unavailable,
    Failed
}
