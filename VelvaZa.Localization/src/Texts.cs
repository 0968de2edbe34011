/*
 * Gives the rest of the program named access to display strings: each member of Texts.Common
 * forwards a fixed dotted key to TextStore and returns whatever string comes back. Members without
 * parameters are properties that call TextStore.Get. Members with parameters are methods that pack
 * their arguments, in order, into a new object array and call TextStore.Format. No state is kept
 * here, so every read or call goes to TextStore again. Keys follow the member name, with
 * underscores turned into dots under a Common prefix, so a misspelled member name fails to
 * compile.
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Common
    {
        /// <summary>
        /// A fresh two-element array is built on each call, with a0 at index 0 and a1 at index 1,
        /// and passed with the literal key to TextStore.Format. MainWindow_RevealTab_3(x, y)
        /// therefore sends key Common.MainWindow.RevealTab.3 with { x, y }. Value-type arguments
        /// such as an int are boxed into the array. A null argument becomes a null element; the
        /// array itself is never null.
        /// </summary>
        public static string MainWindow_RevealTab_3(object a0, object a1)
            => TextStore.Format("Common.MainWindow.RevealTab.3", new object[] { a0, a1 });

        /// <summary>
        /// An expression-bodied property runs its body on each read, so nothing is cached in this
        /// class. A caller that needs one fixed value across several reads must keep its own copy
        /// of the returned string.
        /// </summary>
        public static string MainWindow_OpenExplorer => TextStore.Get("Common.MainWindow.OpenExplorer");

        public static string MainWindow_CopyTabPath => TextStore.Get("Common.MainWindow.CopyTabPath");

        /// <summary>
        /// The suffix on a member name matches the last key segment. CopyTabPath_2 reads
        /// Common.MainWindow.CopyTabPath.2, while the unsuffixed CopyTabPath reads the bare key. A
        /// series therefore starts with no number and jumps to .2, with no .1 entry. A third string
        /// would need a member ending _3 with a key ending .3.
        /// </summary>
        public static string MainWindow_CopyTabPath_2 => TextStore.Get("Common.MainWindow.CopyTabPath.2");

        public static string MainWindow_EnsureTabView => TextStore.Get("Common.MainWindow.EnsureTabView");

        /// <summary>
        /// TabTitle and TabTitle_2 are both one-argument methods. Renaming either member leaves its
        /// lookup untouched because the key is a string literal. Editing the literal instead points
        /// the member at another entry, and the compiler gives no error.
        /// </summary>
        public static string MainWindow_TabTitle(object a0)
            => TextStore.Format("Common.MainWindow.TabTitle", new object[] { a0 });

        public static string MainWindow_TabTitle_2(object a0)
            => TextStore.Format("Common.MainWindow.TabTitle.2", new object[] { a0 });

        /// <summary>
        /// TabTip takes two arguments and TabTip_2 only one, so members in one series can differ in
        /// arity. The array handed to TextStore.Format has two elements here and one for the next
        /// member.
        /// </summary>
        public static string MainWindow_TabTip(object a0, object a1)
            => TextStore.Format("Common.MainWindow.TabTip", new object[] { a0, a1 });

        public static string MainWindow_TabTip_2(object a0)
            => TextStore.Format("Common.MainWindow.TabTip.2", new object[] { a0 });

        /// <summary>
        /// The six SaveDocumentAsAsync members, the bare one and _2 through _6, are parameterless
        /// properties served by TextStore.Get. Turning one into a formatted string means changing
        /// it to a method, which also changes every caller from a property read to a call with
        /// parentheses.
        /// </summary>
        public static string MainWindow_SaveDocumentAsAsync => TextStore.Get("Common.MainWindow.SaveDocumentAsAsync");

        public static string MainWindow_SaveDocumentAsAsync_2 => TextStore.Get("Common.MainWindow.SaveDocumentAsAsync.2");

        public static string MainWindow_SaveDocumentAsAsync_3 => TextStore.Get("Common.MainWindow.SaveDocumentAsAsync.3");

        public static string MainWindow_SaveDocumentAsAsync_4 => TextStore.Get("Common.MainWindow.SaveDocumentAsAsync.4");

        public static string MainWindow_SaveDocumentAsAsync_5 => TextStore.Get("Common.MainWindow.SaveDocumentAsAsync.5");

        public static string MainWindow_SaveDocumentAsAsync_6 => TextStore.Get("Common.MainWindow.SaveDocumentAsAsync.6");

        public static string MainWindow_UpdateContextLine => TextStore.Get("Common.MainWindow.UpdateContextLine");

        /// <summary>
        /// The member kind changes within the ContextSizeLine series. The bare member is a
        /// property, while _2 and _3 are methods taking three arguments each, packed as { a0, a1,
        /// a2 }. Callers read the first without parentheses and must supply all three values to the
        /// others.
        /// </summary>
        public static string MainWindow_ContextSizeLine => TextStore.Get("Common.MainWindow.ContextSizeLine");

        public static string MainWindow_ContextSizeLine_2(object a0, object a1, object a2)
            => TextStore.Format("Common.MainWindow.ContextSizeLine.2", new object[] { a0, a1, a2 });

        public static string MainWindow_ContextSizeLine_3(object a0, object a1, object a2)
            => TextStore.Format("Common.MainWindow.ContextSizeLine.3", new object[] { a0, a1, a2 });

        /// <summary>
        /// RefreshDiagnostics runs from the bare key up to .12 as properties read through
        /// TextStore.Get. Only the thirteenth entry, below, takes arguments.
        /// </summary>
        public static string MainWindow_RefreshDiagnostics => TextStore.Get("Common.MainWindow.RefreshDiagnostics");

        public static string MainWindow_RefreshDiagnostics_2 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.2");

        public static string MainWindow_RefreshDiagnostics_3 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.3");

        public static string MainWindow_RefreshDiagnostics_4 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.4");

        public static string MainWindow_RefreshDiagnostics_5 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.5");

        public static string MainWindow_RefreshDiagnostics_6 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.6");

        public static string MainWindow_RefreshDiagnostics_7 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.7");

        public static string MainWindow_RefreshDiagnostics_8 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.8");

        public static string MainWindow_RefreshDiagnostics_9 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.9");

        public static string MainWindow_RefreshDiagnostics_10 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.10");

        public static string MainWindow_RefreshDiagnostics_11 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.11");

        public static string MainWindow_RefreshDiagnostics_12 => TextStore.Get("Common.MainWindow.RefreshDiagnostics.12");

        /// <summary>
        /// For example, MainWindow_RefreshDiagnostics_13(a, b, c) sends
        /// Common.MainWindow.RefreshDiagnostics.13 with the array { a, b, c }. Parameter order is
        /// array order, so swapping arguments at a call site swaps their positions for
        /// TextStore.Format.
        /// </summary>
        public static string MainWindow_RefreshDiagnostics_13(object a0, object a1, object a2)
            => TextStore.Format("Common.MainWindow.RefreshDiagnostics.13", new object[] { a0, a1, a2 });

        /// <summary>
        /// SwitchWorkspace stands alone with no numbered siblings, and its one argument lands at
        /// index 0 of a one-element array.
        /// </summary>
        public static string MainWindow_SwitchWorkspace(object a0)
            => TextStore.Format("Common.MainWindow.SwitchWorkspace", new object[] { a0 });

        public static string MainWindow_CreateStickersPanel => TextStore.Get("Common.MainWindow.CreateStickersPanel");

        /// <summary>
        /// In the PlaceStickersOnSheetAsync series only _3 is a method; the bare member, _2 and _4
        /// are properties. The numbering counts strings in the series whether or not they take
        /// arguments.
        /// </summary>
        public static string MainWindow_PlaceStickersOnSheetAsync => TextStore.Get("Common.MainWindow.PlaceStickersOnSheetAsync");

        public static string MainWindow_PlaceStickersOnSheetAsync_2 => TextStore.Get("Common.MainWindow.PlaceStickersOnSheetAsync.2");

        public static string MainWindow_PlaceStickersOnSheetAsync_3(object a0)
            => TextStore.Format("Common.MainWindow.PlaceStickersOnSheetAsync.3", new object[] { a0 });

        public static string MainWindow_PlaceStickersOnSheetAsync_4 => TextStore.Get("Common.MainWindow.PlaceStickersOnSheetAsync.4");

        /// <summary>
        /// Title and Text members are interleaved but numbered per base name, not by position. For
        /// example, Text_5 follows Title_3. The Text series reaches _21, while Title stops at _5
        /// further down. A new Text string takes the next free Text number rather than a count of
        /// neighbouring members.
        /// </summary>
        public static string MainWindow_Title => TextStore.Get("Common.MainWindow.Title");

        public static string MainWindow_Text => TextStore.Get("Common.MainWindow.Text");

        public static string MainWindow_Text_2 => TextStore.Get("Common.MainWindow.Text.2");

        public static string MainWindow_Text_3 => TextStore.Get("Common.MainWindow.Text.3");

        public static string MainWindow_Text_4 => TextStore.Get("Common.MainWindow.Text.4");

        public static string MainWindow_Title_2 => TextStore.Get("Common.MainWindow.Title.2");

        public static string MainWindow_Title_3 => TextStore.Get("Common.MainWindow.Title.3");

        public static string MainWindow_Text_5 => TextStore.Get("Common.MainWindow.Text.5");

        public static string MainWindow_Text_6 => TextStore.Get("Common.MainWindow.Text.6");

        public static string MainWindow_Text_7 => TextStore.Get("Common.MainWindow.Text.7");

        public static string MainWindow_Title_4 => TextStore.Get("Common.MainWindow.Title.4");

        public static string MainWindow_License => TextStore.Get("Common.MainWindow.License");

        public static string MainWindow_CheckUpdates => TextStore.Get("Common.MainWindow.CheckUpdates");

        public static string MainWindow_Text_8 => TextStore.Get("Common.MainWindow.Text.8");

        /// <summary>
        /// The UpdateDialog members use keys under Common.UpdateDialog instead of
        /// Common.MainWindow. They form a separate key group even though they sit between
        /// MainWindow members.
        /// </summary>
        public static string UpdateDialog_Checking => TextStore.Get("Common.UpdateDialog.Checking");
        public static string UpdateDialog_UpToDate(object a0)
            => TextStore.Format("Common.UpdateDialog.UpToDate", new object[] { a0 });
        /// <summary>
        /// Downloading takes two values, placed at indexes 0 and 1 in the order given. Ready and
        /// UpToDate each take one, and the remaining UpdateDialog members take none.
        /// </summary>
        public static string UpdateDialog_Downloading(object a0, object a1)
            => TextStore.Format("Common.UpdateDialog.Downloading", new object[] { a0, a1 });
        public static string UpdateDialog_Ready(object a0)
            => TextStore.Format("Common.UpdateDialog.Ready", new object[] { a0 });
        public static string UpdateDialog_Restart => TextStore.Get("Common.UpdateDialog.Restart");
        public static string UpdateDialog_Later => TextStore.Get("Common.UpdateDialog.Later");
        public static string UpdateDialog_Error => TextStore.Get("Common.UpdateDialog.Error");
        public static string UpdateDialog_NotInstalled => TextStore.Get("Common.UpdateDialog.NotInstalled");
        public static string UpdateDialog_OtherInstances => TextStore.Get("Common.UpdateDialog.OtherInstances");
        public static string UpdateDialog_NoPackage => TextStore.Get("Common.UpdateDialog.NoPackage");
        public static string UpdateDialog_ApplyFailed => TextStore.Get("Common.UpdateDialog.ApplyFailed");

        /// <summary>
        /// UpdateAvailable goes back to the Common.MainWindow prefix. The key segment, not the
        /// member's position in the class, decides which group a string belongs to.
        /// </summary>
        public static string MainWindow_UpdateAvailable(object a0)
            => TextStore.Format("Common.MainWindow.UpdateAvailable", new object[] { a0 });

        /// <summary>
        /// ToolTipServiceToolTip and AutomationPropertiesName keep separate counters even where
        /// they alternate. ToolTipServiceToolTip_2 and _3 come before AutomationPropertiesName_3.
        /// The tooltip series ends at _25, while the name series ends at _19.
        /// </summary>
        public static string MainWindow_ToolTipServiceToolTip => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip");

        public static string MainWindow_AutomationPropertiesName => TextStore.Get("Common.MainWindow.AutomationPropertiesName");

        public static string MainWindow_AutomationPropertiesName_2 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.2");

        public static string MainWindow_ToolTipServiceToolTip_2 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.2");

        public static string MainWindow_ToolTipServiceToolTip_3 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.3");

        public static string MainWindow_AutomationPropertiesName_3 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.3");

        public static string MainWindow_ToolTipServiceToolTip_4 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.4");

        public static string MainWindow_AutomationPropertiesName_4 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.4");

        public static string MainWindow_ToolTipServiceToolTip_5 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.5");

        public static string MainWindow_AutomationPropertiesName_5 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.5");

        public static string MainWindow_ToolTipServiceToolTip_6 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.6");

        public static string MainWindow_AutomationPropertiesName_6 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.6");

        public static string MainWindow_AutomationPropertiesName_7 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.7");

        public static string MainWindow_Text_9 => TextStore.Get("Common.MainWindow.Text.9");

        public static string MainWindow_ToolTipServiceToolTip_7 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.7");

        public static string MainWindow_AutomationPropertiesName_8 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.8");

        public static string MainWindow_ToolTipServiceToolTip_8 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.8");

        public static string MainWindow_ToolTipServiceToolTip_9 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.9");

        public static string MainWindow_AutomationPropertiesName_9 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.9");

        public static string MainWindow_ToolTipServiceToolTip_10 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.10");

        public static string MainWindow_AutomationPropertiesName_10 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.10");

        public static string MainWindow_AutomationPropertiesName_11 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.11");

        public static string MainWindow_ToolTipServiceToolTip_11 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.11");

        public static string MainWindow_AutomationPropertiesName_12 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.12");

        public static string MainWindow_ToolTipServiceToolTip_12 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.12");

        public static string MainWindow_AutomationPropertiesName_13 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.13");

        public static string MainWindow_Text_10 => TextStore.Get("Common.MainWindow.Text.10");

        public static string MainWindow_ToolTipServiceToolTip_13 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.13");

        public static string MainWindow_AutomationPropertiesName_14 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.14");

        public static string MainWindow_ToolTipServiceToolTip_14 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.14");

        public static string MainWindow_AutomationPropertiesName_15 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.15");

        public static string MainWindow_ToolTipServiceToolTip_15 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.15");

        public static string MainWindow_AutomationPropertiesName_16 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.16");

        public static string MainWindow_ToolTipServiceToolTip_16 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.16");

        public static string MainWindow_AutomationPropertiesName_17 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.17");

        public static string MainWindow_Text_11 => TextStore.Get("Common.MainWindow.Text.11");

        public static string MainWindow_Text_12 => TextStore.Get("Common.MainWindow.Text.12");

        public static string MainWindow_Title_5 => TextStore.Get("Common.MainWindow.Title.5");

        public static string MainWindow_ToolTipServiceToolTip_17 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.17");

        public static string MainWindow_AutomationPropertiesName_18 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.18");

        public static string MainWindow_Text_13 => TextStore.Get("Common.MainWindow.Text.13");

        public static string MainWindow_Text_14 => TextStore.Get("Common.MainWindow.Text.14");

        public static string MainWindow_Text_15 => TextStore.Get("Common.MainWindow.Text.15");

        public static string MainWindow_Text_16 => TextStore.Get("Common.MainWindow.Text.16");

        public static string MainWindow_ToolTipServiceToolTip_18 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.18");

        public static string MainWindow_Text_17 => TextStore.Get("Common.MainWindow.Text.17");

        public static string MainWindow_ToolTipServiceToolTip_19 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.19");

        public static string MainWindow_Text_18 => TextStore.Get("Common.MainWindow.Text.18");

        public static string MainWindow_ToolTipServiceToolTip_20 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.20");

        public static string MainWindow_ToolTipServiceToolTip_21 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.21");

        /// <summary>
        /// The Content series has four entries: the bare key, then .2, .3 and .4, placed among
        /// other members. Searching for the key prefix Common.MainWindow.Content finds exactly
        /// these four, since no other member name here starts with Content.
        /// </summary>
        public static string MainWindow_Content => TextStore.Get("Common.MainWindow.Content");

        public static string MainWindow_ToolTipServiceToolTip_22 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.22");

        public static string MainWindow_ToolTipServiceToolTip_23 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.23");

        public static string MainWindow_Text_19 => TextStore.Get("Common.MainWindow.Text.19");

        public static string MainWindow_ToolTipServiceToolTip_24 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.24");

        public static string MainWindow_AutomationPropertiesName_19 => TextStore.Get("Common.MainWindow.AutomationPropertiesName.19");

        public static string MainWindow_Text_20 => TextStore.Get("Common.MainWindow.Text.20");

        public static string MainWindow_Content_2 => TextStore.Get("Common.MainWindow.Content.2");

        public static string MainWindow_ToolTipServiceToolTip_25 => TextStore.Get("Common.MainWindow.ToolTipServiceToolTip.25");

        public static string MainWindow_Content_3 => TextStore.Get("Common.MainWindow.Content.3");

        public static string MainWindow_Content_4 => TextStore.Get("Common.MainWindow.Content.4");

        public static string MainWindow_Text_21 => TextStore.Get("Common.MainWindow.Text.21");

        /// <summary>
        /// LoadDocumentAsync shows all three shapes in one series. The bare member takes no
        /// arguments, _2 takes one and _3 takes two, so the array sent to TextStore.Format has one
        /// element for _2 and two for _3.
        /// </summary>
        public static string MainWindow_LoadDocumentAsync => TextStore.Get("Common.MainWindow.LoadDocumentAsync");

        public static string MainWindow_LoadDocumentAsync_2(object a0)
            => TextStore.Format("Common.MainWindow.LoadDocumentAsync.2", new object[] { a0 });

        public static string MainWindow_LoadDocumentAsync_3(object a0, object a1)
            => TextStore.Format("Common.MainWindow.LoadDocumentAsync.3", new object[] { a0, a1 });

        public static string MainWindow_RenderMainAsync => TextStore.Get("Common.MainWindow.RenderMainAsync");

        public static string MainWindow_RenderMainAsync_2 => TextStore.Get("Common.MainWindow.RenderMainAsync.2");

        /// <summary>
        /// This is the widest member: six parameters become a six-element array, from a0 at index 0
        /// to a5 at index 5. Every one must be supplied, since these parameters have no default
        /// values.
        /// </summary>
        public static string MainWindow_RenderMainAsync_3(object a0, object a1, object a2, object a3, object a4, object a5)
            => TextStore.Format("Common.MainWindow.RenderMainAsync.3", new object[] { a0, a1, a2, a3, a4, a5 });

        public static string MainWindow_RenderMainAsync_4(object a0)
            => TextStore.Format("Common.MainWindow.RenderMainAsync.4", new object[] { a0 });

        /// <summary>
        /// UpdatePageInfo takes two values in order. For example, UpdatePageInfo(3, 10) boxes both
        /// ints and sends { 3, 10 } with key Common.MainWindow.UpdatePageInfo.
        /// </summary>
        public static string MainWindow_UpdatePageInfo(object a0, object a1)
            => TextStore.Format("Common.MainWindow.UpdatePageInfo", new object[] { a0, a1 });

        /// <summary>
        /// RunAnalysisAsync and RunAnalysisAsync_2 take one argument each, and SetAnalysisProgress
        /// below takes two. This code passes the objects on exactly as given, with no conversion.
        /// </summary>
        public static string MainWindow_RunAnalysisAsync(object a0)
            => TextStore.Format("Common.MainWindow.RunAnalysisAsync", new object[] { a0 });

        public static string MainWindow_RunAnalysisAsync_2(object a0)
            => TextStore.Format("Common.MainWindow.RunAnalysisAsync.2", new object[] { a0 });

        public static string MainWindow_SetAnalysisProgress(object a0, object a1)
            => TextStore.Format("Common.MainWindow.SetAnalysisProgress", new object[] { a0, a1 });

        public static string MainWindow_UpdateOverlays => TextStore.Get("Common.MainWindow.UpdateOverlays");

        /// <summary>
        /// The four FormatFileSize strings are plain properties. This code does no size arithmetic
        /// and only returns the text looked up for each key.
        /// </summary>
        public static string MainWindow_FormatFileSize => TextStore.Get("Common.MainWindow.FormatFileSize");

        public static string MainWindow_FormatFileSize_2 => TextStore.Get("Common.MainWindow.FormatFileSize.2");

        public static string MainWindow_FormatFileSize_3 => TextStore.Get("Common.MainWindow.FormatFileSize.3");

        public static string MainWindow_FormatFileSize_4 => TextStore.Get("Common.MainWindow.FormatFileSize.4");

        /// <summary>
        /// MonitorProfile_Get alternates shapes. The bare member, _3 and _4 are one-argument
        /// methods, while _2 is a property, so writing MonitorProfile_Get_2() does not compile.
        /// </summary>
        public static string MonitorProfile_Get(object a0)
            => TextStore.Format("Common.MonitorProfile.Get", new object[] { a0 });

        public static string MonitorProfile_Get_2 => TextStore.Get("Common.MonitorProfile.Get.2");

        public static string MonitorProfile_Get_3(object a0)
            => TextStore.Format("Common.MonitorProfile.Get.3", new object[] { a0 });

        public static string MonitorProfile_Get_4(object a0)
            => TextStore.Format("Common.MonitorProfile.Get.4", new object[] { a0 });

        /// <summary>
        /// Arity varies across the Coverage series: the bare member takes one argument, _2 two, _3
        /// one, _4 two, _5 three and _6 none. Each call builds a new array sized to its own
        /// parameter list.
        /// </summary>
        public static string PageFindings_Coverage(object a0)
            => TextStore.Format("Common.PageFindings.Coverage", new object[] { a0 });

        public static string PageFindings_Coverage_2(object a0, object a1)
            => TextStore.Format("Common.PageFindings.Coverage.2", new object[] { a0, a1 });

        public static string PageFindings_Coverage_3(object a0)
            => TextStore.Format("Common.PageFindings.Coverage.3", new object[] { a0 });

        public static string PageFindings_Coverage_4(object a0, object a1)
            => TextStore.Format("Common.PageFindings.Coverage.4", new object[] { a0, a1 });

        public static string PageFindings_Coverage_5(object a0, object a1, object a2)
            => TextStore.Format("Common.PageFindings.Coverage.5", new object[] { a0, a1, a2 });

        public static string PageFindings_Coverage_6 => TextStore.Get("Common.PageFindings.Coverage.6");

        /// <summary>
        /// In ForBoxes, the bare member and _4, _5 and _6 are properties, _2 and _7 take one
        /// argument, and _3 takes two. A caller switching between these strings must match each
        /// shape.
        /// </summary>
        public static string PageFindings_ForBoxes => TextStore.Get("Common.PageFindings.ForBoxes");

        public static string PageFindings_ForBoxes_2(object a0)
            => TextStore.Format("Common.PageFindings.ForBoxes.2", new object[] { a0 });

        public static string PageFindings_ForBoxes_3(object a0, object a1)
            => TextStore.Format("Common.PageFindings.ForBoxes.3", new object[] { a0, a1 });

        public static string PageFindings_ForBoxes_4 => TextStore.Get("Common.PageFindings.ForBoxes.4");

        public static string PageFindings_ForBoxes_5 => TextStore.Get("Common.PageFindings.ForBoxes.5");

        public static string PageFindings_ForBoxes_6 => TextStore.Get("Common.PageFindings.ForBoxes.6");

        public static string PageFindings_ForBoxes_7(object a0)
            => TextStore.Format("Common.PageFindings.ForBoxes.7", new object[] { a0 });

        public static string PageFindings_PagePrefix => TextStore.Get("Common.PageFindings.PagePrefix");

        public static string PageFindings_Titles => TextStore.Get("Common.PageFindings.Titles");

        public static string PageFindings_Titles_2 => TextStore.Get("Common.PageFindings.Titles.2");

        /// <summary>
        /// PageSummary_BoxesKey_4 takes four values, sent as { a0, a1, a2, a3 }. The bare BoxesKey
        /// and _2 take none, and _3 takes one.
        /// </summary>
        public static string PageSummary_BoxesKey => TextStore.Get("Common.PageSummary.BoxesKey");

        public static string PageSummary_BoxesKey_2 => TextStore.Get("Common.PageSummary.BoxesKey.2");

        public static string PageSummary_BoxesKey_3(object a0)
            => TextStore.Format("Common.PageSummary.BoxesKey.3", new object[] { a0 });

        public static string PageSummary_BoxesKey_4(object a0, object a1, object a2, object a3)
            => TextStore.Format("Common.PageSummary.BoxesKey.4", new object[] { a0, a1, a2, a3 });

        /// <summary>
        /// The first three PageSummaryDiff_ComputeCore members take two arguments each, _7 and _8
        /// take one, and the rest are properties. The numeric suffix is part of each key, so
        /// Common.PageSummaryDiff.ComputeCore.12 belongs to the last of them.
        /// </summary>
        public static string PageSummaryDiff_ComputeCore(object a0, object a1)
            => TextStore.Format("Common.PageSummaryDiff.ComputeCore", new object[] { a0, a1 });

        public static string PageSummaryDiff_ComputeCore_2(object a0, object a1)
            => TextStore.Format("Common.PageSummaryDiff.ComputeCore.2", new object[] { a0, a1 });

        public static string PageSummaryDiff_ComputeCore_3(object a0, object a1)
            => TextStore.Format("Common.PageSummaryDiff.ComputeCore.3", new object[] { a0, a1 });

        public static string PageSummaryDiff_ComputeCore_4 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.4");

        public static string PageSummaryDiff_ComputeCore_5 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.5");

        public static string PageSummaryDiff_ComputeCore_6 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.6");

        public static string PageSummaryDiff_ComputeCore_7(object a0)
            => TextStore.Format("Common.PageSummaryDiff.ComputeCore.7", new object[] { a0 });

        public static string PageSummaryDiff_ComputeCore_8(object a0)
            => TextStore.Format("Common.PageSummaryDiff.ComputeCore.8", new object[] { a0 });

        public static string PageSummaryDiff_ComputeCore_9 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.9");

        public static string PageSummaryDiff_ComputeCore_10 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.10");

        public static string PageSummaryDiff_ComputeCore_11 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.11");

        public static string PageSummaryDiff_ComputeCore_12 => TextStore.Get("Common.PageSummaryDiff.ComputeCore.12");

        /// <summary>
        /// ResolutionSummary_DescribeRu is a property, _2 takes two arguments, and _3 and _4 take
        /// one each. All four use the Common.ResolutionSummary prefix.
        /// </summary>
        public static string ResolutionSummary_DescribeRu => TextStore.Get("Common.ResolutionSummary.DescribeRu");

        public static string ResolutionSummary_DescribeRu_2(object a0, object a1)
            => TextStore.Format("Common.ResolutionSummary.DescribeRu.2", new object[] { a0, a1 });

        public static string ResolutionSummary_DescribeRu_3(object a0)
            => TextStore.Format("Common.ResolutionSummary.DescribeRu.3", new object[] { a0 });

        public static string ResolutionSummary_DescribeRu_4(object a0)
            => TextStore.Format("Common.ResolutionSummary.DescribeRu.4", new object[] { a0 });

        /// <summary>
        /// The KernelErrorText members take no arguments, and each reads a distinct named key
        /// rather than a numbered one. A new kind of message needs a new member with its own key
        /// name.
        /// </summary>
        public static string KernelErrorText_Crashed => TextStore.Get("Common.KernelErrorText.Crashed");

        public static string KernelErrorText_Stalled => TextStore.Get("Common.KernelErrorText.Stalled");

        public static string KernelErrorText_Integrity => TextStore.Get("Common.KernelErrorText.Integrity");

        public static string KernelErrorText_Unavailable => TextStore.Get("Common.KernelErrorText.Unavailable");

        public static string KernelErrorText_Incompatible => TextStore.Get("Common.KernelErrorText.Incompatible");

        public static string KernelErrorText_Failed => TextStore.Get("Common.KernelErrorText.Failed");

        public static string KernelErrorText_DiskSpaceLow => TextStore.Get("Common.KernelErrorText.DiskSpaceLow");

        /// <summary>
        /// KernelTrustText follows the same named-key pattern, with four parameterless members
        /// under Common.KernelTrustText.
        /// </summary>
        public static string KernelTrustText_Recovered => TextStore.Get("Common.KernelTrustText.Recovered");

        public static string KernelTrustText_Unknown => TextStore.Get("Common.KernelTrustText.Unknown");

        public static string KernelTrustText_DetailsHeader => TextStore.Get("Common.KernelTrustText.DetailsHeader");

        public static string KernelTrustText_LocalPages => TextStore.Get("Common.KernelTrustText.LocalPages");

        /// <summary>
        /// MetadataMerge_Build runs from the bare key to .10. Only _7, with two arguments, and _9
        /// and _10, with one each, are methods; the rest are properties read through TextStore.Get.
        /// </summary>
        public static string MetadataMerge_Build => TextStore.Get("Common.MetadataMerge.Build");

        public static string MetadataMerge_Build_2 => TextStore.Get("Common.MetadataMerge.Build.2");

        public static string MetadataMerge_Build_3 => TextStore.Get("Common.MetadataMerge.Build.3");

        public static string MetadataMerge_Build_4 => TextStore.Get("Common.MetadataMerge.Build.4");

        public static string MetadataMerge_Build_5 => TextStore.Get("Common.MetadataMerge.Build.5");

        public static string MetadataMerge_Build_6 => TextStore.Get("Common.MetadataMerge.Build.6");

        public static string MetadataMerge_Build_7(object a0, object a1)
            => TextStore.Format("Common.MetadataMerge.Build.7", new object[] { a0, a1 });

        public static string MetadataMerge_Build_8 => TextStore.Get("Common.MetadataMerge.Build.8");

        public static string MetadataMerge_Build_9(object a0)
            => TextStore.Format("Common.MetadataMerge.Build.9", new object[] { a0 });

        public static string MetadataMerge_Build_10(object a0)
            => TextStore.Format("Common.MetadataMerge.Build.10", new object[] { a0 });

        /// <summary>
        /// The two TrappedRu members close the class as parameterless properties. Like every member
        /// above, they hold no state, so adding members anywhere in the class leaves existing
        /// lookups unchanged.
        /// </summary>
        public static string MetadataMerge_TrappedRu => TextStore.Get("Common.MetadataMerge.TrappedRu");

        public static string MetadataMerge_TrappedRu_2 => TextStore.Get("Common.MetadataMerge.TrappedRu.2");
    }
}
