using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace VelvaZa.DieCut.Pdf;

/// <summary>
/// Explicit runtime binding for the qpdf library. Native library lookup is deterministic and
/// offline: first an installation override, then the library copied with this application,
/// then the platform's normally configured dynamic-library directories.
/// </summary>
internal static class DieCutQpdfLibrary
{
    public const string WindowsDll = "qpdf30.dll";
    private static bool _installed;
    private static string? _loadedFrom;
    private static readonly object Gate = new();
    public static string? LoadedFrom => _loadedFrom;

    internal static void EnsureResolver()
    {
        // The lock ensures the resolver is set only once, since .NET throws when a resolver is
        // registered twice for the same assembly.
        lock (Gate)
        {
            if (_installed) return;
            NativeLibrary.SetDllImportResolver(typeof(QpdfNative).Assembly, Resolve);
            _installed = true;
        }
    }

    private static IntPtr Resolve(string name, Assembly asm, DllImportSearchPath? path)
    {
        // Other library names return zero and fall back to default resolution.
        if (name != "qpdf") return IntPtr.Zero;
        foreach (string candidate in Candidates())
        {
            // Full paths are tried only if the file exists; bare names are left to the platform's
            // own search.
            if (candidate.Contains(Path.DirectorySeparatorChar) && !File.Exists(candidate)) continue;
            if (NativeLibrary.TryLoad(candidate, out IntPtr library))
            {
                // Records the candidate that loaded so LoadedFrom can report it.
                _loadedFrom = candidate;
                return library;
            }
        }
        return IntPtr.Zero;
    }

    private static IEnumerable<string> Candidates()
    {
        string? explicitPath = Environment.GetEnvironmentVariable("VELVAZA_QPDF");
        // The override is tried first. A relative value is resolved against the current directory.
        if (!string.IsNullOrWhiteSpace(explicitPath)) yield return Path.GetFullPath(explicitPath);

        string baseDir = AppContext.BaseDirectory;
        if (OperatingSystem.IsWindows())
        {
            yield return Path.Combine(baseDir, "engines", "qpdf", WindowsDll);
            yield return Path.Combine(baseDir, WindowsDll);
            yield return WindowsDll;
        }
        else if (OperatingSystem.IsMacOS())
        {
            yield return Path.Combine(baseDir, "engines", "qpdf", "libqpdf.30.dylib");
            yield return "libqpdf.30.dylib";
            yield return "libqpdf.dylib";
        }
        else
        {
            yield return Path.Combine(baseDir, "engines", "qpdf", "libqpdf.so.30");
            yield return "libqpdf.so.30";
            // Debian 12's qpdf 11 runtime, found without the -dev symlink.
            yield return "libqpdf.so.29";
            yield return "libqpdf.so";
        }
    }

    /// <summary>
    /// Loads qpdf and reads the linked upstream version without processing user data.
    /// A missing or unloadable binding returns null.
    /// </summary>
    public static string? TryGetVersion()
    {
        try
        {
            EnsureResolver();
            return Marshal.PtrToStringUTF8(QpdfNative.qpdf_get_qpdf_version());
        }
        catch (Exception ex) when (ex is DllNotFoundException or EntryPointNotFoundException or BadImageFormatException)
        {
            return null;
        }
    }
}
