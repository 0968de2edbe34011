/*
 * Selects no fill, nonzero winding or even-odd filling; None is the zero default.
 */
namespace VelvaZa.PdfCore;

public enum FillRule
{
    None,
    NonZero,
    EvenOdd
}
