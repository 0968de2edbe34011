/*
 * Rates a capability as available, limited or unavailable; Available is the zero default.
 */
namespace VelvaZa.PdfCore.Queries;

public enum PdfCapabilityAvailability
{
    Available,
    Limited,
    Unavailable
}
