using System.Text.Json;

namespace VelvaZa.Core.Kernel;

/// <summary>
/// The installed kernel worker package: its executable, folder, release and the build fingerprint
/// that the worker's hello must repeat. Found through <see cref="PackageVariable"/>, else in the
/// kernel folder beside the app; its manifest is kernel-package.json.
/// </summary>
public sealed record KernelPackage(string Directory, string Executable, string ReleaseId, string BuildFingerprint)
{
    public const string PackageVariable = "VELVAZA_KERNEL_PACKAGE";
    public const string ManifestName = "kernel-package.json";

    /// <summary>Throws <see cref="KernelWorkerException"/> (backend-unavailable) when no usable package is installed.</summary>
    public static KernelPackage Locate()
    {
        var configured = Environment.GetEnvironmentVariable(PackageVariable);
        var directory = Path.GetFullPath(string.IsNullOrWhiteSpace(configured)
            ? Path.Combine(AppContext.BaseDirectory, "kernel") : configured);
        var manifest = Path.Combine(directory, ManifestName);
        if (!File.Exists(manifest))
            throw new KernelWorkerException("backend-unavailable", "Kernel package not found: " + manifest);
        try
        {
            using var document = JsonDocument.Parse(File.ReadAllBytes(manifest));
            var root = document.RootElement;
            string Field(string name) => root.GetProperty(name).GetString() is { Length: > 0 } value
                ? value : throw new InvalidDataException("empty " + name);
            var executable = Path.GetFullPath(Path.Combine(directory, Field("executable")));
            // The executable must stay inside the package folder.
            if (!executable.StartsWith(directory + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) || !File.Exists(executable))
                throw new InvalidDataException("executable missing or outside the package");
            return new KernelPackage(directory, executable, Field("releaseId"), Field("buildFingerprint"));
        }
        catch (Exception e) when (e is JsonException or InvalidDataException or KeyNotFoundException or InvalidOperationException or IOException)
        {
            throw new KernelWorkerException("backend-unavailable", "Kernel package manifest invalid: " + e.Message);
        }
    }
}
