/*
 * Picks a save path for a PDF through the Windows common save dialog, called directly over COM.
 * Pick creates the dialog from its class id and adds the file-system-only option to the existing
 * options. It sets one PDF filter, the default extension, the suggested name and, when the folder
 * parses, the default folder. It then shows the dialog owned by the given window handle.
 * Cancelling returns null, and other failure codes are thrown. Every COM object and
 * shell-allocated string is released in a finally block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SpotMaster.App;

// IFileSaveDialog напрямую: нативный COM — стандартный диалог Windows.
internal static class PdfSaveDialog
{
    private const int Cancelled = unchecked((int)0x800704C7);
    private const uint ForceFileSystem = 0x00000040;
    private const uint FileSystemPath = 0x80058000;
    private static readonly Guid FileSaveDialogClass =
        new("C0B4E2F3-BA21-4773-8DBA-335EC946EB8B");

    /// <summary>
    /// Sequential Unicode layout marshals each filter as a pair of wide-string pointers, matching
    /// the native filter record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct FilterSpec(string name, string pattern)
    {
        public string Name = name;
        public string Pattern = pattern;
    }

    /// <summary>
    /// COM calls go through slot position, so these methods must stay in this exact order; only
    /// IFileDialog methods are declared because Pick uses no save-specific ones.
    /// </summary>
    [ComImport, Guid("42F85136-DB7E-439C-85F1-E4075D135FC8"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    private interface IFileDialog
    {
        /// <summary>
        /// PreserveSig returns the raw result instead of throwing, so Pick can tell Cancelled apart
        /// from real errors.
        /// </summary>
        [PreserveSig] int Show(nint parent);
        void SetFileTypes(uint count,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] FilterSpec[] filters);
        void SetFileTypeIndex(uint index);
        void GetFileTypeIndex(out uint index);
        void Advise(nint events, out uint cookie);
        void Unadvise(uint cookie);
        void SetOptions(uint options);
        void GetOptions(out uint options);
        void SetDefaultFolder(IShellItem folder);
        void SetFolder(IShellItem folder);
        void GetFolder(out IShellItem folder);
        void GetCurrentSelection(out IShellItem selection);
        void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string name);
        void GetFileName(out nint name);
        void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string title);
        void SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr)] string label);
        void SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr)] string label);
        void GetResult(out IShellItem result);
        void AddPlace(IShellItem item, uint alignment);
        void SetDefaultExtension([MarshalAs(UnmanagedType.LPWStr)] string extension);
    }

    /// <summary>
    /// Only the leading slots up to GetDisplayName are declared; their order must not change.
    /// </summary>
    [ComImport, Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    private interface IShellItem
    {
        void BindToHandler(nint bindContext,
            in Guid handler, in Guid iid, out nint result);
        void GetParent(out IShellItem parent);
        void GetDisplayName(uint kind, out nint name);
    }

    internal static string? Pick(nint owner, string suggestedName, string folder)
    {
        var dialog = (IFileDialog)Activator.CreateInstance(
            Type.GetTypeFromCLSID(FileSaveDialogClass, throwOnError: true)!)!;
        try
        {
            dialog.GetOptions(out uint options);
            // OR-ing into the current options keeps the dialog's default flags.
            dialog.SetOptions(options | ForceFileSystem);
            dialog.SetFileTypes(1,
            [
                new FilterSpec("Документ PDF (*.pdf)", "*.pdf")
            ]);
            dialog.SetDefaultExtension("pdf");
            dialog.SetFileName(suggestedName);
            Guid shellItemId = typeof(IShellItem).GUID;
            // A nonzero result, such as an unparseable or missing folder, skips this step and
            // leaves the dialog's own default folder.
            if (SHCreateItemFromParsingName(folder, 0, in shellItemId,
                out IShellItem? shellFolder) == 0)
            {
                try { dialog.SetDefaultFolder(shellFolder!); }
                finally { Marshal.ReleaseComObject(shellFolder!); }
            }
            int result = dialog.Show(owner);
            if (result == Cancelled) return null;
            // Any other failing result becomes an exception; success continues to GetResult.
            Marshal.ThrowExceptionForHR(result);
            dialog.GetResult(out IShellItem item);
            try
            {
                item.GetDisplayName(FileSystemPath, out nint namePointer);
                // The shell allocates the name string, so it is freed with FreeCoTaskMem after it
                // is copied.
                try { return Marshal.PtrToStringUni(namePointer); }
                finally { Marshal.FreeCoTaskMem(namePointer); }
            }
            finally { Marshal.ReleaseComObject(item); }
        }
        finally { Marshal.ReleaseComObject(dialog); }
    }

    [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    private static extern int SHCreateItemFromParsingName(
        string path, nint bindContext, in Guid iid,
        [MarshalAs(UnmanagedType.Interface)] out IShellItem item);
}
