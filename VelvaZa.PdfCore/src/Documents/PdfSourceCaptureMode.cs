/*
 * Offers two source capture choices; Automatic is the zero default, PrivateCopy the alternative.
 */
namespace VelvaZa.PdfCore.Documents;

public enum PdfSourceCaptureMode
{
    Automatic,
    PrivateCopy
}
