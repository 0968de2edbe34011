/*
 * Declares six composition stage values, Fingerprinting through Completed, numbered from zero in
 * this order.
 */
namespace VelvaZa.PdfCore.Composition;

public enum PdfCompositionStage
{
    Fingerprinting,
    Importing,
    Writing,
    CheckingOutput,
    CheckingSources,
    Completed
}
