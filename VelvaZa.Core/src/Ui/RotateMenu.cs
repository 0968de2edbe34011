namespace VelvaZa.Core.Ui;

using System;
using System.Collections.Generic;
using System.Linq;

public sealed record RotateMenuEntry(
    RotateEntryKind Kind,
    IReadOnlyList<int> Pages,
    bool Enabled = true);

/// What the Rotate toolbar button's dropdown offers, rebuilt on every open so counts
/// and enabled states are current. Selected is enabled only for >= 2 picks.
public static class RotateMenu
{
    public static IReadOnlyList<RotateMenuEntry> Build(int pageCount, int page, IReadOnlyList<int> picked, bool canUndo)
    {
        // No pages means an empty menu, not a list of disabled entries.
        if (pageCount <= 0) return Array.Empty<RotateMenuEntry>();
        // An out-of-range page is clamped, so Current always names a real page.
        page = Math.Clamp(page, 0, pageCount - 1);
        var hasPicks = picked.Count >= 2;
        // Selected carries the picks even when disabled; a single pick alone doesn't enable it.
        return new RotateMenuEntry[]
        {
            new(RotateEntryKind.Current, new[] { page }),
            new(RotateEntryKind.Selected, picked, hasPicks),
            new(RotateEntryKind.All, Enumerable.Range(0, pageCount).ToArray()),
            new(RotateEntryKind.Separator, Array.Empty<int>()),
            new(RotateEntryKind.Undo, Array.Empty<int>(), canUndo)
        };
    }
}
