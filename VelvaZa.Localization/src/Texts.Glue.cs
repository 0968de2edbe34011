/*
 * Supplies the texts for the Glue group, and every member here is named under either GlueWindow or
 * GlueNotice. Properties return a fixed text from TextStore.Get, and methods with one or two
 * object? parameters pass them to TextStore.Format. Each key is written out as "Glue." plus the
 * member name with underscores as dots; for example, GlueWindow_Next reads "Glue.GlueWindow.Next".
 * The members hold no state, so the order of calls does not matter, and every read goes back to
 * the store.
 */
using System.Runtime.CompilerServices;

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Glue
    {
        /// <summary>
        /// GlueWindow_Title reads the key "Glue.GlueWindow.Title". A member renamed in code keeps
        /// its literal key, so store entries need no change unless the literal itself is edited.
        /// </summary>
        public static string GlueWindow_Title =>
            TextStore.Get("Glue.GlueWindow.Title");

        public static string GlueWindow_StepFiles =>
            TextStore.Get("Glue.GlueWindow.StepFiles");

        public static string GlueWindow_StepPages =>
            TextStore.Get("Glue.GlueWindow.StepPages");

        public static string GlueWindow_FilesLead =>
            TextStore.Get("Glue.GlueWindow.FilesLead");

        public static string GlueWindow_PagesLead =>
            TextStore.Get("Glue.GlueWindow.PagesLead");

        public static string GlueWindow_Drop =>
            TextStore.Get("Glue.GlueWindow.Drop");

        public static string GlueWindow_Open =>
            TextStore.Get("Glue.GlueWindow.Open");

        public static string GlueWindow_Next =>
            TextStore.Get("Glue.GlueWindow.Next");

        public static string GlueWindow_Back =>
            TextStore.Get("Glue.GlueWindow.Back");

        public static string GlueWindow_Merge =>
            TextStore.Get("Glue.GlueWindow.Merge");

        /// <summary>
        /// NeedTwo and NeedAnother are separate fixed texts with the keys "Glue.GlueWindow.NeedTwo"
        /// and "Glue.GlueWindow.NeedAnother". Neither takes a count, so any number in them comes
        /// from the stored text itself.
        /// </summary>
        public static string GlueWindow_NeedTwo =>
            TextStore.Get("Glue.GlueWindow.NeedTwo");

        public static string GlueWindow_NeedAnother =>
            TextStore.Get("Glue.GlueWindow.NeedAnother");

        public static string GlueWindow_Empty =>
            TextStore.Get("Glue.GlueWindow.Empty");

        public static string GlueWindow_NoPages =>
            TextStore.Get("Glue.GlueWindow.NoPages");

        public static string GlueWindow_Unreadable =>
            TextStore.Get("Glue.GlueWindow.Unreadable");

        public static string GlueWindow_Counting =>
            TextStore.Get("Glue.GlueWindow.Counting");

        public static string GlueWindow_Large =>
            TextStore.Get("Glue.GlueWindow.Large");

        /// <summary>
        /// Bytes, Kb, Mb and Gb each take one value and return the text for their own key, filled
        /// in by TextStore.Format. None of them inspects a0, so choosing which of the four to call
        /// and scaling the number are left to the caller.
        /// </summary>
        public static string GlueWindow_Bytes(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Bytes", a0);

        public static string GlueWindow_Kb(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Kb", a0);

        public static string GlueWindow_Mb(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Mb", a0);

        public static string GlueWindow_Gb(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Gb", a0);

        /// <summary>
        /// Pages passes its single value, a0, to TextStore.Format under "Glue.GlueWindow.Pages".
        /// </summary>
        public static string GlueWindow_Pages(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Pages", a0);

        /// <summary>
        /// FileMeta combines two values. a0 and a1 keep their order, so the caller must pass them
        /// in the order the stored text expects.
        /// </summary>
        public static string GlueWindow_FileMeta(object? a0, object? a1) =>
            TextStore.Format("Glue.GlueWindow.FileMeta", a0, a1);

        public static string GlueWindow_Up =>
            TextStore.Get("Glue.GlueWindow.Up");

        public static string GlueWindow_Down =>
            TextStore.Get("Glue.GlueWindow.Down");

        public static string GlueWindow_Remove =>
            TextStore.Get("Glue.GlueWindow.Remove");

        public static string GlueWindow_Bookmarks =>
            TextStore.Get("Glue.GlueWindow.Bookmarks");

        public static string GlueWindow_Links =>
            TextStore.Get("Glue.GlueWindow.Links");

        public static string GlueWindow_Metadata =>
            TextStore.Get("Glue.GlueWindow.Metadata");

        public static string GlueWindow_Policy =>
            TextStore.Get("Glue.GlueWindow.Policy");

        /// <summary>
        /// PageCaption passes a0 and then a1 to TextStore.Format under
        /// "Glue.GlueWindow.PageCaption".
        /// </summary>
        public static string GlueWindow_PageCaption(object? a0, object? a1) =>
            TextStore.Format("Glue.GlueWindow.PageCaption", a0, a1);

        public static string GlueWindow_Working =>
            TextStore.Get("Glue.GlueWindow.Working");

        /// <summary>
        /// Percent hands a0 over exactly as given. Nothing here clamps or formats the number before
        /// TextStore.Format receives it.
        /// </summary>
        public static string GlueWindow_Percent(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Percent", a0);

        public static string GlueWindow_Cancel =>
            TextStore.Get("Glue.GlueWindow.Cancel");

        public static string GlueWindow_Cancelling =>
            TextStore.Get("Glue.GlueWindow.Cancelling");

        public static string GlueWindow_Cancelled =>
            TextStore.Get("Glue.GlueWindow.Cancelled");

        /// <summary>
        /// Failed takes one value for TextStore.Format. The parameter type allows null, and this
        /// member passes a null on without any check.
        /// </summary>
        public static string GlueWindow_Failed(object? a0) =>
            TextStore.Format("Glue.GlueWindow.Failed", a0);

        public static string GlueWindow_Overwrite =>
            TextStore.Get("Glue.GlueWindow.Overwrite");

        public static string GlueWindow_NoPagesOut =>
            TextStore.Get("Glue.GlueWindow.NoPagesOut");

        /// <summary>
        /// DefaultName fills one value into the key "Glue.GlueWindow.DefaultName". This member does
        /// no path checking on the string it returns.
        /// </summary>
        public static string GlueWindow_DefaultName(object? a0) =>
            TextStore.Format("Glue.GlueWindow.DefaultName", a0);

        public static string GlueWindow_DoneTitle =>
            TextStore.Get("Glue.GlueWindow.DoneTitle");

        public static string GlueWindow_DoneLead =>
            TextStore.Get("Glue.GlueWindow.DoneLead");

        public static string GlueWindow_OpenResult =>
            TextStore.Get("Glue.GlueWindow.OpenResult");

        public static string GlueWindow_Stay =>
            TextStore.Get("Glue.GlueWindow.Stay");

        public static string GlueWindow_NotPdf =>
            TextStore.Get("Glue.GlueWindow.NotPdf");

        public static string GlueWindow_Close =>
            TextStore.Get("Glue.GlueWindow.Close");

        public static string GlueWindow_NoEngine =>
            TextStore.Get("Glue.GlueWindow.NoEngine");

        public static string GlueWindow_Encrypted =>
            TextStore.Get("Glue.GlueWindow.Encrypted");

        /// <summary>
        /// The GlueNotice members use the prefix "Glue.GlueNotice.". GlueNotice_Producer is fixed
        /// text read with TextStore.Get.
        /// </summary>
        public static string GlueNotice_Producer =>
            TextStore.Get("Glue.GlueNotice.Producer");

        /// <summary>
        /// InfoOmitted fills its one value into "Glue.GlueNotice.InfoOmitted".
        /// </summary>
        public static string GlueNotice_InfoOmitted(object? a0) =>
            TextStore.Format("Glue.GlueNotice.InfoOmitted", a0);

        /// <summary>
        /// The Xmp notices are split: XmpDropped, XmpSame, XmpInfo and XmpNotAll are fixed texts,
        /// while XmpKept takes one value under "Glue.GlueNotice.XmpKept".
        /// </summary>
        public static string GlueNotice_XmpDropped =>
            TextStore.Get("Glue.GlueNotice.XmpDropped");

        public static string GlueNotice_XmpKept(object? a0) =>
            TextStore.Format("Glue.GlueNotice.XmpKept", a0);

        public static string GlueNotice_XmpSame =>
            TextStore.Get("Glue.GlueNotice.XmpSame");

        public static string GlueNotice_XmpInfo =>
            TextStore.Get("Glue.GlueNotice.XmpInfo");

        public static string GlueNotice_XmpNotAll =>
            TextStore.Get("Glue.GlueNotice.XmpNotAll");

        public static string GlueNotice_ClaimOmitted(object? a0) =>
            TextStore.Format("Glue.GlueNotice.ClaimOmitted", a0);

        /// <summary>
        /// BookmarksDropped, LinksDropped, LinksOff and NamedInlined each take one value, while
        /// BookmarksOff takes none. The Off members therefore do not match each other, so check the
        /// signature before calling.
        /// </summary>
        public static string GlueNotice_BookmarksDropped(object? a0) =>
            TextStore.Format("Glue.GlueNotice.BookmarksDropped", a0);

        public static string GlueNotice_BookmarksOff =>
            TextStore.Get("Glue.GlueNotice.BookmarksOff");

        public static string GlueNotice_LinksDropped(object? a0) =>
            TextStore.Format("Glue.GlueNotice.LinksDropped", a0);

        public static string GlueNotice_LinksOff(object? a0) =>
            TextStore.Format("Glue.GlueNotice.LinksOff", a0);

        public static string GlueNotice_NamedInlined(object? a0) =>
            TextStore.Format("Glue.GlueNotice.NamedInlined", a0);

        /// <summary>
        /// Only OutputIntentOne takes a value. OutputIntentKept, OutputIntentPartial and
        /// OutputIntentConflict are fixed texts that share the "Glue.GlueNotice." prefix.
        /// </summary>
        public static string GlueNotice_OutputIntentOne(object? a0) =>
            TextStore.Format("Glue.GlueNotice.OutputIntentOne", a0);

        public static string GlueNotice_OutputIntentKept =>
            TextStore.Get("Glue.GlueNotice.OutputIntentKept");

        public static string GlueNotice_OutputIntentPartial =>
            TextStore.Get("Glue.GlueNotice.OutputIntentPartial");

        public static string GlueNotice_OutputIntentConflict =>
            TextStore.Get("Glue.GlueNotice.OutputIntentConflict");

        public static string GlueNotice_Layers =>
            TextStore.Get("Glue.GlueNotice.Layers");

        /// <summary>
        /// LayersKept takes one value, unlike Layers just above it; the two keys differ only in
        /// their last segment.
        /// </summary>
        public static string GlueNotice_LayersKept(object? a0) =>
            TextStore.Format("Glue.GlueNotice.LayersKept", a0);

        public static string GlueNotice_Forms =>
            TextStore.Get("Glue.GlueNotice.Forms");

        public static string GlueNotice_Structure =>
            TextStore.Get("Glue.GlueNotice.Structure");

        public static string GlueNotice_PageLabels =>
            TextStore.Get("Glue.GlueNotice.PageLabels");

        public static string GlueNotice_OpenAction =>
            TextStore.Get("Glue.GlueNotice.OpenAction");

        public static string GlueNotice_Attachments =>
            TextStore.Get("Glue.GlueNotice.Attachments");

        /// <summary>
        /// Remote and Scripts take one value each for TextStore.Format. Forms, Structure,
        /// PageLabels, OpenAction and Attachments above them are fixed texts.
        /// </summary>
        public static string GlueNotice_Remote(object? a0) =>
            TextStore.Format("Glue.GlueNotice.Remote", a0);

        public static string GlueNotice_Scripts(object? a0) =>
            TextStore.Format("Glue.GlueNotice.Scripts", a0);

        public static string GlueNotice_MetadataOff =>
            TextStore.Get("Glue.GlueNotice.MetadataOff");

        /// <summary>
        /// Duplicate passes a0 into the text for "Glue.GlueNotice.Duplicate".
        /// </summary>
        public static string GlueNotice_Duplicate(object? a0) =>
            TextStore.Format("Glue.GlueNotice.Duplicate", a0);

        /// <summary>
        /// The Field members give fixed labels under keys such as "Glue.GlueNotice.FieldTitle".
        /// Only FieldOther, further down, takes a value.
        /// </summary>
        public static string GlueNotice_FieldTitle =>
            TextStore.Get("Glue.GlueNotice.FieldTitle");

        public static string GlueNotice_FieldAuthor =>
            TextStore.Get("Glue.GlueNotice.FieldAuthor");

        public static string GlueNotice_FieldSubject =>
            TextStore.Get("Glue.GlueNotice.FieldSubject");

        public static string GlueNotice_FieldKeywords =>
            TextStore.Get("Glue.GlueNotice.FieldKeywords");

        public static string GlueNotice_FieldCreator =>
            TextStore.Get("Glue.GlueNotice.FieldCreator");

        public static string GlueNotice_FieldCreationDate =>
            TextStore.Get("Glue.GlueNotice.FieldCreationDate");

        public static string GlueNotice_FieldTrapped =>
            TextStore.Get("Glue.GlueNotice.FieldTrapped");

        public static string GlueNotice_FieldPdfx =>
            TextStore.Get("Glue.GlueNotice.FieldPdfx");

        public static string GlueNotice_FieldOther(object? a0) =>
            TextStore.Format("Glue.GlueNotice.FieldOther", a0);

        /// <summary>
        /// The GlueWindow members resume here after the notice block. Their keys still begin with
        /// "Glue.GlueWindow.", so where they sit in the class makes no difference to the keys.
        /// </summary>
        public static string GlueWindow_DropDetail =>
            TextStore.Get("Glue.GlueWindow.DropDetail");

        public static string GlueWindow_FilesTab =>
            TextStore.Get("Glue.GlueWindow.FilesTab");

        public static string GlueWindow_PagesTab =>
            TextStore.Get("Glue.GlueWindow.PagesTab");

        public static string GlueWindow_FileOrder =>
            TextStore.Get("Glue.GlueWindow.FileOrder");

        public static string GlueWindow_PageOrder =>
            TextStore.Get("Glue.GlueWindow.PageOrder");

        public static string GlueWindow_EmptyTitle =>
            TextStore.Get("Glue.GlueWindow.EmptyTitle");

        public static string GlueWindow_EmptyDetail =>
            TextStore.Get("Glue.GlueWindow.EmptyDetail");

        public static string GlueWindow_Earlier =>
            TextStore.Get("Glue.GlueWindow.Earlier");

        public static string GlueWindow_Later =>
            TextStore.Get("Glue.GlueWindow.Later");

        public static string GlueWindow_ResetOrder =>
            TextStore.Get("Glue.GlueWindow.ResetOrder");

        public static string GlueWindow_ResetHint =>
            TextStore.Get("Glue.GlueWindow.ResetHint");

        public static string GlueWindow_Preserve =>
            TextStore.Get("Glue.GlueWindow.Preserve");

        public static string GlueWindow_WorkingDetail =>
            TextStore.Get("Glue.GlueWindow.WorkingDetail");

        public static string GlueWindow_SourcePage(object? a0) =>
            TextStore.Format("Glue.GlueWindow.SourcePage", a0);

        /// <summary>
        /// SelectedPage and Summary each pass two values in order, a0 then a1. SourcePage just
        /// above takes only one.
        /// </summary>
        public static string GlueWindow_SelectedPage(object? a0, object? a1) =>
            TextStore.Format("Glue.GlueWindow.SelectedPage", a0, a1);

        public static string GlueWindow_Summary(object? a0, object? a1) =>
            TextStore.Format("Glue.GlueWindow.Summary", a0, a1);

        public static string GlueWindow_FileCount(object? a0) =>
            TextStore.Format("Glue.GlueWindow.FileCount", a0);

        /// <summary>
        /// MoveFileUp, MoveFileDown and RemoveFile each take one value. Up, Down and Remove earlier
        /// in the class are fixed texts under their own keys.
        /// </summary>
        public static string GlueWindow_MoveFileUp(object? a0) =>
            TextStore.Format("Glue.GlueWindow.MoveFileUp", a0);

        public static string GlueWindow_MoveFileDown(object? a0) =>
            TextStore.Format("Glue.GlueWindow.MoveFileDown", a0);

        public static string GlueWindow_RemoveFile(object? a0) =>
            TextStore.Format("Glue.GlueWindow.RemoveFile", a0);
    }
}
