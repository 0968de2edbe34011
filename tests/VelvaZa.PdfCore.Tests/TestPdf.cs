/*
 * Builds small PDF test fixtures as files on disk. Write numbers the given bodies as objects 1 to
 * n and records the byte offset of each one. It then emits the cross-reference table and a trailer
 * with /Root 1 0 R, so the first body must be the catalog. Stream wraps data with a matching
 * /Length, and TwoPages uses both to write a fixed two-page document.
 */
using System.Text;

namespace VelvaZa.PdfCore.Tests;

/// <summary>Writes small PDF files from object bodies, with a correct cross-reference table.</summary>
public static class TestPdf
{
    /// <summary>
    /// The bodies are numbered in the order given. With two bodies, the table starts "0 3" and the
    /// trailer says /Size 3, with object 0 as the free-list head.
    /// </summary>
    public static string Write(string path, params string[] objects)
    {
        var body = new StringBuilder("%PDF-1.7\n%\u00e2\u00e3\u00cf\u00d3\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            // Latin1 writes each char as one byte, so this count is the file offset of the "N 0
            // obj" header about to be appended.
            offsets.Add(Encoding.Latin1.GetByteCount(body.ToString()));
            body.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = Encoding.Latin1.GetByteCount(body.ToString());
        body.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        // D10 pads offsets to ten digits, so each entry, including " \n", is exactly 20 bytes, as
        // the table format requires.
        foreach (var o in offsets) body.Append($"{o:D10} 00000 n \n");
        body.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        File.WriteAllBytes(path, Encoding.Latin1.GetBytes(body.ToString()));
        return path;
    }

    /// <summary>
    /// /Length counts only the data bytes, not the newline added before endstream.
    /// </summary>
    public static string Stream(string dictionary, string data) =>
        $"<< {dictionary} /Length {Encoding.Latin1.GetByteCount(data)} >>\nstream\n{data}\nendstream";

    /// <summary>
    /// The inline image is 2 by 2 gray at 8 bits, so it carries exactly four data bytes.
    /// </summary>
    public const string Page1Content =
        "q 0.1 0.2 0.3 0.4 k 10 10 100 50 re f Q\n" +
        "q /CS0 cs 0.5 scn 20 20 m 60 20 l 60 60 l h f Q\n" +
        "q /CS0 CS 1 SCN 3 w 10 90 m 190 90 l S Q\n" +
        "q 1 0 0 1 100 0 cm /Fm0 Do Q\n" +
        "q 20 0 0 20 150 60 cm /Im0 Do Q\n" +
        "q 10 0 0 10 5 5 cm BI /W 2 /H 2 /CS /G /BPC 8 ID \u0001\u0002\u0003\u0004 EI Q\n";

    /// <summary>Two pages, CMYK art, the spot colour Spot1 in a fill, a stroke and a form, an image and an inline image.</summary>
    public static string TwoPages(string path) => Write(path,
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R 9 0 R] /Count 2 /MediaBox [0 0 200 100] >>",
        "<< /Type /Page /Parent 2 0 R /CropBox [0 0 200 100] /Rotate 90 /Resources 4 0 R /Contents 5 0 R >>",
        "<< /ColorSpace << /CS0 [/Separation /Spot1 /DeviceCMYK 6 0 R] >> /XObject << /Fm0 7 0 R /Im0 8 0 R >> >>",
        Stream("", Page1Content),
        "<< /FunctionType 2 /Domain [0 1] /C0 [0 0 0 0] /C1 [0 1 0 0] /N 1 >>",
        Stream("/Type /XObject /Subtype /Form /BBox [0 0 50 50]", "/CS0 CS 1 SCN 2 w 5 5 m 40 40 l S"),
        Stream("/Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceCMYK /BitsPerComponent 8",
            "\u00ff\u0000\u0000\u0000\u0000\u00ff\u0000\u0000\u0000\u0000\u00ff\u0000\u0000\u0000\u0000\u00ff"),
        "<< /Type /Page /Parent 2 0 R /Resources 4 0 R /Contents 10 0 R /UserUnit 2 >>",
        Stream("", "0 0 0 1 k 10 10 50 50 re f"));
}
