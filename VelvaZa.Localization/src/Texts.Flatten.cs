/*
 * Gives the Flatten group its texts as typed members: properties fetch fixed text by key through
 * TextStore.Get, and methods pass one or two arguments to TextStore.Format. Keys follow the member
 * names under "Flatten.", with a dot wherever the name has an underscore. Each member is an
 * expression body, so the store is asked again on every read, and callers get whatever it returns
 * at that moment.
 */
using System.Runtime.CompilerServices;

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Flatten
    {
        /// <summary>
        /// FlattenWindow_Title reads the key "Flatten.FlattenWindow.Title". The window members that
        /// follow share the "Flatten.FlattenWindow." prefix, so a store entry must carry that exact
        /// path to match this member's literal.
        /// </summary>
        public static string FlattenWindow_Title =>
            TextStore.Get("Flatten.FlattenWindow.Title");

        public static string FlattenWindow_Choose =>
            TextStore.Get("Flatten.FlattenWindow.Choose");

        public static string FlattenWindow_Lead =>
            TextStore.Get("Flatten.FlattenWindow.Lead");

        public static string FlattenWindow_Pick =>
            TextStore.Get("Flatten.FlattenWindow.Pick");

        public static string FlattenWindow_Drop =>
            TextStore.Get("Flatten.FlattenWindow.Drop");

        public static string FlattenWindow_NoFile =>
            TextStore.Get("Flatten.FlattenWindow.NoFile");

        public static string FlattenWindow_NotPdf =>
            TextStore.Get("Flatten.FlattenWindow.NotPdf");

        public static string FlattenWindow_Scanning =>
            TextStore.Get("Flatten.FlattenWindow.Scanning");

        public static string FlattenWindow_None =>
            TextStore.Get("Flatten.FlattenWindow.None");

        public static string FlattenWindow_Encrypted =>
            TextStore.Get("Flatten.FlattenWindow.Encrypted");

        public static string FlattenWindow_Unreadable =>
            TextStore.Get("Flatten.FlattenWindow.Unreadable");

        /// <summary>
        /// Unlike the property before it, this member takes a value: a0 is passed through unchanged
        /// to TextStore.Format with the key "Flatten.FlattenWindow.Unread".
        /// </summary>
        public static string FlattenWindow_Unread(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Unread", a0);

        public static string FlattenWindow_Pages(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Pages", a0);

        public static string FlattenWindow_More(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.More", a0);

        public static string FlattenWindow_Output(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Output", a0);

        public static string FlattenWindow_Run =>
            TextStore.Get("Flatten.FlattenWindow.Run");

        public static string FlattenWindow_SaveAs =>
            TextStore.Get("Flatten.FlattenWindow.SaveAs");

        public static string FlattenWindow_Close =>
            TextStore.Get("Flatten.FlattenWindow.Close");

        public static string FlattenWindow_Working =>
            TextStore.Get("Flatten.FlattenWindow.Working");

        public static string FlattenWindow_Cancel =>
            TextStore.Get("Flatten.FlattenWindow.Cancel");

        public static string FlattenWindow_Cancelling =>
            TextStore.Get("Flatten.FlattenWindow.Cancelling");

        public static string FlattenWindow_Cancelled =>
            TextStore.Get("Flatten.FlattenWindow.Cancelled");

        public static string FlattenWindow_Failed(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Failed", a0);

        public static string FlattenWindow_SamePath =>
            TextStore.Get("Flatten.FlattenWindow.SamePath");

        public static string FlattenWindow_NameSuffix =>
            TextStore.Get("Flatten.FlattenWindow.NameSuffix");

        public static string FlattenWindow_DoneTitle =>
            TextStore.Get("Flatten.FlattenWindow.DoneTitle");

        public static string FlattenWindow_DoneLead =>
            TextStore.Get("Flatten.FlattenWindow.DoneLead");

        public static string FlattenWindow_DoneNone =>
            TextStore.Get("Flatten.FlattenWindow.DoneNone");

        public static string FlattenWindow_Flattened(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Flattened", a0);

        public static string FlattenWindow_OpenResult =>
            TextStore.Get("Flatten.FlattenWindow.OpenResult");

        public static string FlattenWindow_Stay =>
            TextStore.Get("Flatten.FlattenWindow.Stay");

        /// <summary>
        /// Page and Pages are separate keys, "Flatten.FlattenWindow.Page" and
        /// "Flatten.FlattenWindow.Pages". Each one takes a single value for TextStore.Format.
        /// </summary>
        public static string FlattenWindow_Page(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Page", a0);

        public static string FlattenWindow_NoOutput =>
            TextStore.Get("Flatten.FlattenWindow.NoOutput");

        public static string FlattenWindow_Library(object? a0) =>
            TextStore.Format("Flatten.FlattenWindow.Library", a0);

        public static string Verification_Stage =>
            TextStore.Get("Flatten.Verification.Stage");

        public static string Verification_Remaining =>
            TextStore.Get("Flatten.Verification.Remaining");

        public static string Verification_Incomplete =>
            TextStore.Get("Flatten.Verification.Incomplete");

        public static string Verification_PrintReview =>
            TextStore.Get("Flatten.Verification.PrintReview");

        /// <summary>
        /// RasterProfile sits directly under the Flatten group with no class segment, so its key
        /// has only two parts: "Flatten.RasterProfile". Its two arguments are passed in order, a0
        /// then a1.
        /// </summary>
        public static string RasterProfile(object? a0, object? a1) =>
            TextStore.Format("Flatten.RasterProfile", a0, a1);

        /// <summary>
        /// The four ProfileOrigin members share the "Flatten.ProfileOrigin." prefix and differ only
        /// in the last segment. For example, ProfileOrigin_Caller reads
        /// "Flatten.ProfileOrigin.Caller".
        /// </summary>
        public static string ProfileOrigin_Group =>
            TextStore.Get("Flatten.ProfileOrigin.Group");

        public static string ProfileOrigin_OutputIntent =>
            TextStore.Get("Flatten.ProfileOrigin.OutputIntent");

        public static string ProfileOrigin_Settings =>
            TextStore.Get("Flatten.ProfileOrigin.Settings");

        public static string ProfileOrigin_Caller =>
            TextStore.Get("Flatten.ProfileOrigin.Caller");

        /// <summary>
        /// Like RasterProfile, these keys have no class segment. ProfileNotFound hands its one
        /// argument to TextStore.Format, while ProfileInvalid below it is fixed text.
        /// </summary>
        public static string ProfileNotFound(object? a0) =>
            TextStore.Format("Flatten.ProfileNotFound", a0);

        public static string ProfileInvalid =>
            TextStore.Get("Flatten.ProfileInvalid");

        /// <summary>
        /// A two-part name after the group gives a three-part key: Refusal_SpotAlternate reads
        /// "Flatten.Refusal.SpotAlternate".
        /// </summary>
        public static string Refusal_SpotAlternate =>
            TextStore.Get("Flatten.Refusal.SpotAlternate");

        public static string Refusal_Rewrite =>
            TextStore.Get("Flatten.Refusal.Rewrite");

        /// <summary>
        /// The Verification members are split into two runs, Stage through PrintReview above and
        /// these four here. All of them resolve under "Flatten.Verification.", so how they are
        /// grouped in the source has no effect on the keys.
        /// </summary>
        public static string Verification_ContentRecovered =>
            TextStore.Get("Flatten.Verification.ContentRecovered");

        public static string Verification_DocumentRecovered =>
            TextStore.Get("Flatten.Verification.DocumentRecovered");

        public static string Verification_UnchangedRemaining =>
            TextStore.Get("Flatten.Verification.UnchangedRemaining");

        public static string Verification_UnchangedIncomplete =>
            TextStore.Get("Flatten.Verification.UnchangedIncomplete");
    }
}
