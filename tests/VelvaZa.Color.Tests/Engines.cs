namespace VelvaZa.Color.Tests;

/// <summary>Points the code at the mutool stand-in in stubs/, as a run would with VELVAZA_MUTOOL.</summary>
public static class Engines
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir is not null && !File.Exists(Path.Combine(dir.FullName, "SpotMaster.slnx"))) dir = dir.Parent;
        return dir?.FullName ?? throw new InvalidOperationException("repository root not found");
    }

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Use() => Environment.SetEnvironmentVariable("VELVAZA_MUTOOL", Path.Combine(Root, "stubs", "mutool", "mutool"));
}
