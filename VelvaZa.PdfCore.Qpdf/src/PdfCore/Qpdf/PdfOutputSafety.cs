namespace VelvaZa.PdfCore.Qpdf;

/// <summary>Output path checks that keep a write from replacing one of its sources.</summary>
internal static class PdfOutputSafety
{
    /// <summary>Whether two paths name the same file: full paths compared, ignoring case on Windows.</summary>
    public static bool SamePath(string a, string b) => string.Equals(Path.GetFullPath(a), Path.GetFullPath(b),
        OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
}
