namespace VelvaZa.Core.Ui;

/// Closing an unsaved derived temp (Rotated / Image kind) asks the user first: the tab
/// is the only document in the app with no save path yet, so its close is the one that
/// needs a parting question. Stickered-copy closes keep their quiet temp-delete.
/// Save writes through the registered source; a failed write is not a close.
/// Don't-save closes with no write at all — the temp file is swept by the age rule, not here.
public static class UnsavedTempClose
{
    /// True exactly when the document behind the tab is an unsaved derived temp.
    public static bool NeedsAsk(string? tempKind, string? savedAs) =>
        (tempKind == TempDocumentRegistry.Rotated || tempKind == TempDocumentRegistry.Image) &&
        string.IsNullOrEmpty(savedAs);

    /// The close happens exactly when Don't save is chosen, or a Save write landed.
    public static bool Closes(CloseAnswer answer, bool saved) => answer switch
    {
        CloseAnswer.DontSave => true,
        CloseAnswer.Save => saved,
        _ => false
    };
}
