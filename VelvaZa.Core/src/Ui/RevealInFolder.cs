namespace VelvaZa.Core.Ui;

using System;
using System.IO;

/// <summary>
/// ExplorerArgs is null for None, so no reveal command exists for it.
/// </summary>
public readonly record struct RevealTarget(RevealKind Kind, string? Path)
{
    /// The explorer command-line for the probed target; both tokens are quoted, since
    /// Windows paths may contain spaces.
    public string? ExplorerArgs => Kind switch
    {
        RevealKind.File => $"/select,\"{Path}\"",
        RevealKind.Folder => $"\"{Path}\"",
        _ => null
    };
}

/// What the Saved-as column's reveal action may open: the saved file when it still
/// exists; otherwise its closest surviving ancestor directory, the direct parent first.
/// When nothing survives there is no action.
public static class RevealInFolder
{
    /// <summary>
    /// Uses the real file system; the overload below takes the existence probes as parameters.
    /// </summary>
    public static RevealTarget Resolve(string? path) => Resolve(path, File.Exists, Directory.Exists);

    public static RevealTarget Resolve(string? path, Func<string, bool> fileExists, Func<string, bool> dirExists)
    {
        if (string.IsNullOrWhiteSpace(path)) return new(RevealKind.None, null);
        string full;
        // A path GetFullPath rejects yields None instead of throwing.
        try { full = Path.GetFullPath(path); }
        catch (Exception ex) when (ex is ArgumentException or NotSupportedException or PathTooLongException)
        {
            return new(RevealKind.None, null);
        }
        if (fileExists(full)) return new(RevealKind.File, full);
        // Walks up one level at a time until the root, whose parent is null. Example: a missing
        // C:\a\b\f.pdf with only C:\a present reveals C:\a.
        for (var dir = Path.GetDirectoryName(full); !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
        {
            if (dirExists(dir)) return new(RevealKind.Folder, dir);
        }
        return new(RevealKind.None, null);
    }
}
