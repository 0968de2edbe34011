/*
 * Holds qpdf's numeric type codes and writer mode values as used by QpdfDoc, and writes doubles as
 * plain decimal PDF numbers.
 */
using System;
using System.Globalization;

namespace VelvaZa.PdfCore.Qpdf;

/// <summary>qpdf's native enum transport values, independent of host UI.</summary>
internal static class QpdfDataType
{
    public const int Uninitialized = 0;
    public const int Reserved = 2;
}

/// <summary>
/// QpdfDoc compares qpdf_oh_get_type_code results with these values, so they must equal qpdf's
/// native codes.
/// </summary>
internal enum PdfObjectType
{
    String = 6,
    Array = 8,
    Dictionary = 9,
    Stream = 10,
    Name = 7,
    Integer = 4,
    Real = 5,
    Boolean = 3,
}

internal enum QpdfObjectStreamMode { Disable = 0, Preserve = 1, Generate = 2 }
internal enum QpdfStreamDataMode { Uncompress = 0, Preserve = 1, Compress = 2 }

/// <summary>Deterministic numeric transport for native PDF commands.</summary>
internal static class PdfNumberText
{
    /// <summary>Invariant decimal PDF number; exponent/culture tokens are invalid in content.</summary>
    internal static string Format(double n)
    {
        // NaN and infinities have no PDF form and are rejected.
        if (!double.IsFinite(n)) throw new ArgumentOutOfRangeException(nameof(n));
        // "R" gives the shortest round-trip text, which can use exponent notation for very large
        // or very small values.
        string r = n.ToString("R", CultureInfo.InvariantCulture);
        int exponent = r.IndexOf('E');
        if (exponent < 0) return r;
        string mantissa = r[..exponent];
        bool negative = mantissa.StartsWith('-');
        if (negative) mantissa = mantissa[1..];
        int dot = mantissa.IndexOf('.');
        // Scale is where the decimal point lands in the digits: "1.5E-05" has dot 1 and exponent
        // -5, so scale is -4, and digits "15" give "0.000015".
        int scale = (dot < 0 ? mantissa.Length : dot) + int.Parse(r[(exponent + 1)..], CultureInfo.InvariantCulture);
        string digits = mantissa.Replace(".", "");
        // For "1E+16", scale is 17 and digits is "1", which gives "1" followed by 16 zeros.
        string plain = scale <= 0 ? "0." + new string('0', -scale) + digits
            : scale >= digits.Length ? digits + new string('0', scale - digits.Length)
            : digits.Insert(scale, ".");
        return (negative ? "-" : "") + plain;
    }
}
