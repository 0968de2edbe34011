/*
 * Serves the catalog area's user-facing strings as static members of Texts.Catalog, each passing
 * one fixed dotted key to TextStore. Members without parameters are read-only properties that call
 * TextStore.Get on every read. Members with parameters call TextStore.Format with the key,
 * followed by their arguments in declaration order. The class keeps no state, so each returned
 * string depends only on what TextStore gives back at the moment of the call. Texts and Catalog
 * are both partial, so other files can add members to Texts.Catalog, and a member name must be
 * unique across all of those parts.
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Catalog
    {
        /// <summary>
        /// Every key in this class follows one rule: take the member name, turn each underscore
        /// into a dot, and put "Catalog." in front, so CatalogWindow_DiagDirty reads
        /// "Catalog.CatalogWindow.DiagDirty". Nothing enforces the rule. Renaming a property leaves
        /// its key literal as it was, and only editing the literal changes which stored text is
        /// fetched. The compiler does not check that a key literal exists in the store.
        /// </summary>
        public static string CatalogWindow_DiagDirty => TextStore.Get("Catalog.CatalogWindow.DiagDirty");
        /// <summary>
        /// The first string in a group has no numeric suffix, and later ones append _2, _3 and so
        /// on, which become ".2", ".3" in the key. Here search and search_2 fetch
        /// "Catalog.CatalogWindow.search" and "Catalog.CatalogWindow.search.2".
        /// </summary>
        public static string CatalogWindow_search => TextStore.Get("Catalog.CatalogWindow.search");
        public static string CatalogWindow_search_2 => TextStore.Get("Catalog.CatalogWindow.search.2");
        /// <summary>
        /// The literal keeps each name segment's letter case exactly as written, so fIn maps to
        /// "Catalog.CatalogWindow.fIn", and fIn_3 maps to "Catalog.CatalogWindow.fIn.3".
        /// </summary>
        public static string CatalogWindow_fIn => TextStore.Get("Catalog.CatalogWindow.fIn");
        public static string CatalogWindow_fIn_2 => TextStore.Get("Catalog.CatalogWindow.fIn.2");
        public static string CatalogWindow_fIn_3 => TextStore.Get("Catalog.CatalogWindow.fIn.3");
        public static string CatalogWindow_listHint => TextStore.Get("Catalog.CatalogWindow.listHint");
        public static string CatalogWindow_saveBtn => TextStore.Get("Catalog.CatalogWindow.saveBtn");
        public static string CatalogWindow_cancelBtn => TextStore.Get("Catalog.CatalogWindow.cancelBtn");
        /// <summary>
        /// The Ctor group has nine keys: the unsuffixed one plus _2 through _9. All nine are plain
        /// lookups with no arguments, so none of them can carry a value supplied by the caller.
        /// </summary>
        public static string CatalogWindow_Ctor => TextStore.Get("Catalog.CatalogWindow.Ctor");
        public static string CatalogWindow_Ctor_2 => TextStore.Get("Catalog.CatalogWindow.Ctor.2");
        public static string CatalogWindow_Ctor_3 => TextStore.Get("Catalog.CatalogWindow.Ctor.3");
        public static string CatalogWindow_Ctor_4 => TextStore.Get("Catalog.CatalogWindow.Ctor.4");
        public static string CatalogWindow_Ctor_5 => TextStore.Get("Catalog.CatalogWindow.Ctor.5");
        public static string CatalogWindow_Ctor_6 => TextStore.Get("Catalog.CatalogWindow.Ctor.6");
        public static string CatalogWindow_Ctor_7 => TextStore.Get("Catalog.CatalogWindow.Ctor.7");
        public static string CatalogWindow_Ctor_8 => TextStore.Get("Catalog.CatalogWindow.Ctor.8");
        public static string CatalogWindow_Ctor_9 => TextStore.Get("Catalog.CatalogWindow.Ctor.9");
        /// <summary>
        /// These expression-bodied properties have no backing field. A caller that stores a
        /// returned string keeps that text unchanged. Reading the property again calls
        /// TextStore.Get again and returns whatever it gives at that time.
        /// </summary>
        public static string CatalogWindow_Refresh => TextStore.Get("Catalog.CatalogWindow.Refresh");
        public static string CatalogWindow_Refresh_2 => TextStore.Get("Catalog.CatalogWindow.Refresh.2");
        public static string CatalogWindow_AllEntries => TextStore.Get("Catalog.CatalogWindow.AllEntries");
        public static string CatalogWindow_AllEntries_2 => TextStore.Get("Catalog.CatalogWindow.AllEntries.2");
        public static string CatalogWindow_AllEntries_3 => TextStore.Get("Catalog.CatalogWindow.AllEntries.3");
        public static string CatalogWindow_PresetCaption => TextStore.Get("Catalog.CatalogWindow.PresetCaption");
        public static string CatalogWindow_PresetCaption_2 => TextStore.Get("Catalog.CatalogWindow.PresetCaption.2");
        /// <summary>
        /// BuildList has seven keys, from the unsuffixed one through _7, and all of them are
        /// argument-free properties.
        /// </summary>
        public static string CatalogWindow_BuildList => TextStore.Get("Catalog.CatalogWindow.BuildList");
        public static string CatalogWindow_BuildList_2 => TextStore.Get("Catalog.CatalogWindow.BuildList.2");
        public static string CatalogWindow_BuildList_3 => TextStore.Get("Catalog.CatalogWindow.BuildList.3");
        public static string CatalogWindow_BuildList_4 => TextStore.Get("Catalog.CatalogWindow.BuildList.4");
        public static string CatalogWindow_BuildList_5 => TextStore.Get("Catalog.CatalogWindow.BuildList.5");
        public static string CatalogWindow_BuildList_6 => TextStore.Get("Catalog.CatalogWindow.BuildList.6");
        public static string CatalogWindow_BuildList_7 => TextStore.Get("Catalog.CatalogWindow.BuildList.7");
        /// <summary>
        /// Row is the first member that formats. CatalogWindow_Row(x) passes
        /// "Catalog.CatalogWindow.Row" and x to TextStore.Format, while Row_2 through Row_5 under
        /// the same base are plain Get properties. A member becomes a method exactly when it
        /// forwards arguments, whatever group it belongs to.
        /// </summary>
        public static string CatalogWindow_Row(object? a0) => TextStore.Format("Catalog.CatalogWindow.Row", a0);
        public static string CatalogWindow_Row_2 => TextStore.Get("Catalog.CatalogWindow.Row.2");
        public static string CatalogWindow_Row_3 => TextStore.Get("Catalog.CatalogWindow.Row.3");
        public static string CatalogWindow_Row_4 => TextStore.Get("Catalog.CatalogWindow.Row.4");
        public static string CatalogWindow_Row_5 => TextStore.Get("Catalog.CatalogWindow.Row.5");
        /// <summary>
        /// ToggleEnabled and ToggleEnabled_2 each take one object? argument, and ToggleEnabled_3
        /// takes none. The object? parameter accepts any value, including null, and value types are
        /// boxed. The compiler therefore checks nothing about what is passed, and TextStore.Format
        /// alone decides how null or a given type is rendered.
        /// </summary>
        public static string CatalogWindow_ToggleEnabled(object? a0) => TextStore.Format("Catalog.CatalogWindow.ToggleEnabled", a0);
        public static string CatalogWindow_ToggleEnabled_2(object? a0) => TextStore.Format("Catalog.CatalogWindow.ToggleEnabled.2", a0);
        public static string CatalogWindow_ToggleEnabled_3 => TextStore.Get("Catalog.CatalogWindow.ToggleEnabled.3");
        /// <summary>
        /// ShowEditor has no numbered siblings. Under the file's pattern, a second string for it
        /// would be ShowEditor_2 with the key "Catalog.CatalogWindow.ShowEditor.2".
        /// </summary>
        public static string CatalogWindow_ShowEditor => TextStore.Get("Catalog.CatalogWindow.ShowEditor");
        public static string CatalogWindow_UpdateFooter => TextStore.Get("Catalog.CatalogWindow.UpdateFooter");
        public static string CatalogWindow_UpdateFooter_2 => TextStore.Get("Catalog.CatalogWindow.UpdateFooter.2");
        public static string CatalogWindow_SaveDraft => TextStore.Get("Catalog.CatalogWindow.SaveDraft");
        /// <summary>
        /// The LeaveDraftAsync group holds five keys, the unsuffixed one plus _2 through _5.
        /// "Async" is only part of the key, and these members are ordinary synchronous string
        /// reads.
        /// </summary>
        public static string CatalogWindow_LeaveDraftAsync => TextStore.Get("Catalog.CatalogWindow.LeaveDraftAsync");
        public static string CatalogWindow_LeaveDraftAsync_2 => TextStore.Get("Catalog.CatalogWindow.LeaveDraftAsync.2");
        public static string CatalogWindow_LeaveDraftAsync_3 => TextStore.Get("Catalog.CatalogWindow.LeaveDraftAsync.3");
        public static string CatalogWindow_LeaveDraftAsync_4 => TextStore.Get("Catalog.CatalogWindow.LeaveDraftAsync.4");
        public static string CatalogWindow_LeaveDraftAsync_5 => TextStore.Get("Catalog.CatalogWindow.LeaveDraftAsync.5");
        /// <summary>
        /// Header runs from the unsuffixed key through _5, five argument-free lookups under
        /// "Catalog.CatalogWindow.Header".
        /// </summary>
        public static string CatalogWindow_Header => TextStore.Get("Catalog.CatalogWindow.Header");
        public static string CatalogWindow_Header_2 => TextStore.Get("Catalog.CatalogWindow.Header.2");
        public static string CatalogWindow_Header_3 => TextStore.Get("Catalog.CatalogWindow.Header.3");
        public static string CatalogWindow_Header_4 => TextStore.Get("Catalog.CatalogWindow.Header.4");
        public static string CatalogWindow_Header_5 => TextStore.Get("Catalog.CatalogWindow.Header.5");
        /// <summary>
        /// ProductEditor runs to _15 and mixes both kinds of member: _7 and _9 are methods taking
        /// one argument, and the rest are properties. The numbering is one sequence across both
        /// kinds, so the next string in this group would be _16 whether or not it takes arguments.
        /// </summary>
        public static string CatalogWindow_ProductEditor => TextStore.Get("Catalog.CatalogWindow.ProductEditor");
        public static string CatalogWindow_ProductEditor_2 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.2");
        public static string CatalogWindow_ProductEditor_3 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.3");
        public static string CatalogWindow_ProductEditor_4 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.4");
        public static string CatalogWindow_ProductEditor_5 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.5");
        public static string CatalogWindow_ProductEditor_6 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.6");
        /// <summary>
        /// Worked call: CatalogWindow_ProductEditor_7(12) calls
        /// TextStore.Format("Catalog.CatalogWindow.ProductEditor.7", 12), with the int boxed to
        /// object on the way in.
        /// </summary>
        public static string CatalogWindow_ProductEditor_7(object? a0) => TextStore.Format("Catalog.CatalogWindow.ProductEditor.7", a0);
        public static string CatalogWindow_ProductEditor_8 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.8");
        public static string CatalogWindow_ProductEditor_9(object? a0) => TextStore.Format("Catalog.CatalogWindow.ProductEditor.9", a0);
        public static string CatalogWindow_ProductEditor_10 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.10");
        public static string CatalogWindow_ProductEditor_11 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.11");
        public static string CatalogWindow_ProductEditor_12 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.12");
        public static string CatalogWindow_ProductEditor_13 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.13");
        public static string CatalogWindow_ProductEditor_14 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.14");
        public static string CatalogWindow_ProductEditor_15 => TextStore.Get("Catalog.CatalogWindow.ProductEditor.15");
        /// <summary>
        /// BleedName is a property and BleedName_2 takes one argument, so one base name can offer a
        /// fixed text and a formatted one side by side.
        /// </summary>
        public static string CatalogWindow_BleedName => TextStore.Get("Catalog.CatalogWindow.BleedName");
        public static string CatalogWindow_BleedName_2(object? a0) => TextStore.Format("Catalog.CatalogWindow.BleedName.2", a0);
        /// <summary>
        /// SheetEditor has twelve keys, the unsuffixed one plus _2 through _12. Only _9 formats,
        /// with a single argument.
        /// </summary>
        public static string CatalogWindow_SheetEditor => TextStore.Get("Catalog.CatalogWindow.SheetEditor");
        public static string CatalogWindow_SheetEditor_2 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.2");
        public static string CatalogWindow_SheetEditor_3 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.3");
        public static string CatalogWindow_SheetEditor_4 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.4");
        public static string CatalogWindow_SheetEditor_5 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.5");
        public static string CatalogWindow_SheetEditor_6 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.6");
        public static string CatalogWindow_SheetEditor_7 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.7");
        public static string CatalogWindow_SheetEditor_8 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.8");
        public static string CatalogWindow_SheetEditor_9(object? a0) => TextStore.Format("Catalog.CatalogWindow.SheetEditor.9", a0);
        public static string CatalogWindow_SheetEditor_10 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.10");
        public static string CatalogWindow_SheetEditor_11 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.11");
        public static string CatalogWindow_SheetEditor_12 => TextStore.Get("Catalog.CatalogWindow.SheetEditor.12");
        /// <summary>
        /// PresetsEmpty has three argument-free keys, from the unsuffixed one through _3.
        /// </summary>
        public static string CatalogWindow_PresetsEmpty => TextStore.Get("Catalog.CatalogWindow.PresetsEmpty");
        public static string CatalogWindow_PresetsEmpty_2 => TextStore.Get("Catalog.CatalogWindow.PresetsEmpty.2");
        public static string CatalogWindow_PresetsEmpty_3 => TextStore.Get("Catalog.CatalogWindow.PresetsEmpty.3");
        /// <summary>
        /// PresetEditor is the largest window group, with 29 keys from the unsuffixed one through
        /// _29. Six of them are methods: _4 with two arguments, _5 with one, _10 with three, _22
        /// with two, and _23 and _25 with one each.
        /// </summary>
        public static string CatalogWindow_PresetEditor => TextStore.Get("Catalog.CatalogWindow.PresetEditor");
        public static string CatalogWindow_PresetEditor_2 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.2");
        public static string CatalogWindow_PresetEditor_3 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.3");
        /// <summary>
        /// Arguments reach TextStore.Format in parameter order, a0 before a1. Swapping them at a
        /// call site still compiles, but it changes which value Format receives first.
        /// </summary>
        public static string CatalogWindow_PresetEditor_4(object? a0, object? a1) => TextStore.Format("Catalog.CatalogWindow.PresetEditor.4", a0, a1);
        public static string CatalogWindow_PresetEditor_5(object? a0) => TextStore.Format("Catalog.CatalogWindow.PresetEditor.5", a0);
        public static string CatalogWindow_PresetEditor_6 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.6");
        public static string CatalogWindow_PresetEditor_7 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.7");
        public static string CatalogWindow_PresetEditor_8 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.8");
        public static string CatalogWindow_PresetEditor_9 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.9");
        /// <summary>
        /// PresetEditor_10(a, b, c) forwards exactly a, b and c after the key. No member in this
        /// file has optional parameters, so every argument must be supplied at each call.
        /// </summary>
        public static string CatalogWindow_PresetEditor_10(object? a0, object? a1, object? a2) => TextStore.Format("Catalog.CatalogWindow.PresetEditor.10", a0, a1, a2);
        public static string CatalogWindow_PresetEditor_11 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.11");
        public static string CatalogWindow_PresetEditor_12 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.12");
        public static string CatalogWindow_PresetEditor_13 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.13");
        public static string CatalogWindow_PresetEditor_14 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.14");
        public static string CatalogWindow_PresetEditor_15 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.15");
        public static string CatalogWindow_PresetEditor_16 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.16");
        public static string CatalogWindow_PresetEditor_17 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.17");
        public static string CatalogWindow_PresetEditor_18 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.18");
        public static string CatalogWindow_PresetEditor_19 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.19");
        public static string CatalogWindow_PresetEditor_20 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.20");
        public static string CatalogWindow_PresetEditor_21 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.21");
        /// <summary>
        /// PresetEditor_22 takes two arguments and PresetEditor_23 takes one. They follow the same
        /// pattern as _4 and _5, with the key's numeric suffix matching the member's.
        /// </summary>
        public static string CatalogWindow_PresetEditor_22(object? a0, object? a1) => TextStore.Format("Catalog.CatalogWindow.PresetEditor.22", a0, a1);
        public static string CatalogWindow_PresetEditor_23(object? a0) => TextStore.Format("Catalog.CatalogWindow.PresetEditor.23", a0);
        public static string CatalogWindow_PresetEditor_24 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.24");
        public static string CatalogWindow_PresetEditor_25(object? a0) => TextStore.Format("Catalog.CatalogWindow.PresetEditor.25", a0);
        public static string CatalogWindow_PresetEditor_26 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.26");
        public static string CatalogWindow_PresetEditor_27 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.27");
        public static string CatalogWindow_PresetEditor_28 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.28");
        public static string CatalogWindow_PresetEditor_29 => TextStore.Get("Catalog.CatalogWindow.PresetEditor.29");
        /// <summary>
        /// ApplyPresetAsync has six keys, from the unsuffixed one through _6. Only _5 takes an
        /// argument, a single one passed on to Format.
        /// </summary>
        public static string CatalogWindow_ApplyPresetAsync => TextStore.Get("Catalog.CatalogWindow.ApplyPresetAsync");
        public static string CatalogWindow_ApplyPresetAsync_2 => TextStore.Get("Catalog.CatalogWindow.ApplyPresetAsync.2");
        public static string CatalogWindow_ApplyPresetAsync_3 => TextStore.Get("Catalog.CatalogWindow.ApplyPresetAsync.3");
        public static string CatalogWindow_ApplyPresetAsync_4 => TextStore.Get("Catalog.CatalogWindow.ApplyPresetAsync.4");
        public static string CatalogWindow_ApplyPresetAsync_5(object? a0) => TextStore.Format("Catalog.CatalogWindow.ApplyPresetAsync.5", a0);
        public static string CatalogWindow_ApplyPresetAsync_6 => TextStore.Get("Catalog.CatalogWindow.ApplyPresetAsync.6");
        /// <summary>
        /// ResetAndDelete has five keys, and _4 alone formats one argument.
        /// </summary>
        public static string CatalogWindow_ResetAndDelete => TextStore.Get("Catalog.CatalogWindow.ResetAndDelete");
        public static string CatalogWindow_ResetAndDelete_2 => TextStore.Get("Catalog.CatalogWindow.ResetAndDelete.2");
        public static string CatalogWindow_ResetAndDelete_3 => TextStore.Get("Catalog.CatalogWindow.ResetAndDelete.3");
        public static string CatalogWindow_ResetAndDelete_4(object? a0) => TextStore.Format("Catalog.CatalogWindow.ResetAndDelete.4", a0);
        public static string CatalogWindow_ResetAndDelete_5 => TextStore.Get("Catalog.CatalogWindow.ResetAndDelete.5");
        /// <summary>
        /// AddNew and AddNew_2 are the two argument-free keys under "Catalog.CatalogWindow.AddNew".
        /// </summary>
        public static string CatalogWindow_AddNew => TextStore.Get("Catalog.CatalogWindow.AddNew");
        public static string CatalogWindow_AddNew_2 => TextStore.Get("Catalog.CatalogWindow.AddNew.2");
        /// <summary>
        /// CatalogWindow_Mm(a, b) passes both values, in that order, to Format with the key
        /// "Catalog.CatalogWindow.Mm". It is the last CatalogWindow member in this part of the
        /// class.
        /// </summary>
        public static string CatalogWindow_Mm(object? a0, object? a1) => TextStore.Format("Catalog.CatalogWindow.Mm", a0, a1);
        /// <summary>
        /// From here the second key segment changes. CatalogStore_Load(x) uses
        /// "Catalog.CatalogStore.Load", so every group shares the "Catalog." prefix and the segment
        /// after it names the group.
        /// </summary>
        public static string CatalogStore_Load(object? a0) => TextStore.Format("Catalog.CatalogStore.Load", a0);
        /// <summary>
        /// Merge and Merge_2 each take two arguments and Merge_3 takes one. All three call
        /// TextStore.Format, with keys "Catalog.CatalogStore.Merge", ".Merge.2" and ".Merge.3".
        /// </summary>
        public static string CatalogStore_Merge(object? a0, object? a1) => TextStore.Format("Catalog.CatalogStore.Merge", a0, a1);
        public static string CatalogStore_Merge_2(object? a0, object? a1) => TextStore.Format("Catalog.CatalogStore.Merge.2", a0, a1);
        public static string CatalogStore_Merge_3(object? a0) => TextStore.Format("Catalog.CatalogStore.Merge.3", a0);
        /// <summary>
        /// PreviousBuiltinNames is the longest run here, with 45 keys from the unsuffixed one
        /// through _45. Each of them is an argument-free property calling TextStore.Get.
        /// </summary>
        public static string CatalogStore_PreviousBuiltinNames => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames");
        public static string CatalogStore_PreviousBuiltinNames_2 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.2");
        public static string CatalogStore_PreviousBuiltinNames_3 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.3");
        public static string CatalogStore_PreviousBuiltinNames_4 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.4");
        public static string CatalogStore_PreviousBuiltinNames_5 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.5");
        public static string CatalogStore_PreviousBuiltinNames_6 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.6");
        public static string CatalogStore_PreviousBuiltinNames_7 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.7");
        public static string CatalogStore_PreviousBuiltinNames_8 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.8");
        public static string CatalogStore_PreviousBuiltinNames_9 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.9");
        public static string CatalogStore_PreviousBuiltinNames_10 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.10");
        public static string CatalogStore_PreviousBuiltinNames_11 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.11");
        public static string CatalogStore_PreviousBuiltinNames_12 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.12");
        public static string CatalogStore_PreviousBuiltinNames_13 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.13");
        public static string CatalogStore_PreviousBuiltinNames_14 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.14");
        public static string CatalogStore_PreviousBuiltinNames_15 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.15");
        public static string CatalogStore_PreviousBuiltinNames_16 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.16");
        public static string CatalogStore_PreviousBuiltinNames_17 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.17");
        public static string CatalogStore_PreviousBuiltinNames_18 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.18");
        public static string CatalogStore_PreviousBuiltinNames_19 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.19");
        /// <summary>
        /// Worked mapping inside the run: CatalogStore_PreviousBuiltinNames_20 fetches
        /// "Catalog.CatalogStore.PreviousBuiltinNames.20".
        /// </summary>
        public static string CatalogStore_PreviousBuiltinNames_20 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.20");
        public static string CatalogStore_PreviousBuiltinNames_21 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.21");
        public static string CatalogStore_PreviousBuiltinNames_22 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.22");
        public static string CatalogStore_PreviousBuiltinNames_23 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.23");
        public static string CatalogStore_PreviousBuiltinNames_24 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.24");
        public static string CatalogStore_PreviousBuiltinNames_25 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.25");
        public static string CatalogStore_PreviousBuiltinNames_26 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.26");
        public static string CatalogStore_PreviousBuiltinNames_27 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.27");
        public static string CatalogStore_PreviousBuiltinNames_28 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.28");
        public static string CatalogStore_PreviousBuiltinNames_29 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.29");
        public static string CatalogStore_PreviousBuiltinNames_30 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.30");
        public static string CatalogStore_PreviousBuiltinNames_31 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.31");
        public static string CatalogStore_PreviousBuiltinNames_32 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.32");
        public static string CatalogStore_PreviousBuiltinNames_33 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.33");
        public static string CatalogStore_PreviousBuiltinNames_34 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.34");
        public static string CatalogStore_PreviousBuiltinNames_35 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.35");
        public static string CatalogStore_PreviousBuiltinNames_36 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.36");
        public static string CatalogStore_PreviousBuiltinNames_37 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.37");
        public static string CatalogStore_PreviousBuiltinNames_38 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.38");
        public static string CatalogStore_PreviousBuiltinNames_39 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.39");
        public static string CatalogStore_PreviousBuiltinNames_40 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.40");
        public static string CatalogStore_PreviousBuiltinNames_41 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.41");
        public static string CatalogStore_PreviousBuiltinNames_42 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.42");
        public static string CatalogStore_PreviousBuiltinNames_43 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.43");
        public static string CatalogStore_PreviousBuiltinNames_44 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.44");
        /// <summary>
        /// This is the last of the run. Following the pattern, another entry would be _46 with the
        /// key "Catalog.CatalogStore.PreviousBuiltinNames.46".
        /// </summary>
        public static string CatalogStore_PreviousBuiltinNames_45 => TextStore.Get("Catalog.CatalogStore.PreviousBuiltinNames.45");
        /// <summary>
        /// The GapScale group uses the prefix "Catalog.GapScale.". For example, GapScale_NameRu_2
        /// fetches "Catalog.GapScale.NameRu.2", and the name is used as it stands.
        /// </summary>
        public static string GapScale_NameRu => TextStore.Get("Catalog.GapScale.NameRu");
        public static string GapScale_NameRu_2 => TextStore.Get("Catalog.GapScale.NameRu.2");
        public static string GapScale_Hint => TextStore.Get("Catalog.GapScale.Hint");
        public static string GapScale_Hint_2 => TextStore.Get("Catalog.GapScale.Hint.2");
        public static string GapScale_Hint_3 => TextStore.Get("Catalog.GapScale.Hint.3");
        /// <summary>
        /// Hint_4 takes two arguments and Hint_8 takes one. The other six Hint keys, from the
        /// unsuffixed one through _7 without _4, are plain properties.
        /// </summary>
        public static string GapScale_Hint_4(object? a0, object? a1) => TextStore.Format("Catalog.GapScale.Hint.4", a0, a1);
        public static string GapScale_Hint_5 => TextStore.Get("Catalog.GapScale.Hint.5");
        public static string GapScale_Hint_6 => TextStore.Get("Catalog.GapScale.Hint.6");
        public static string GapScale_Hint_7 => TextStore.Get("Catalog.GapScale.Hint.7");
        public static string GapScale_Hint_8(object? a0) => TextStore.Format("Catalog.GapScale.Hint.8", a0);
        /// <summary>
        /// GeometryAssumption_For takes four arguments, more than any other member here. It passes
        /// a0 through a3 in that order to Format with the key "Catalog.GeometryAssumption.For".
        /// </summary>
        public static string GeometryAssumption_For(object? a0, object? a1, object? a2, object? a3) => TextStore.Format("Catalog.GeometryAssumption.For", a0, a1, a2, a3);
        /// <summary>
        /// For_2 takes one argument and For_3 none, so the three For keys cover all three shapes of
        /// member: four arguments, one, and a plain property.
        /// </summary>
        public static string GeometryAssumption_For_2(object? a0) => TextStore.Format("Catalog.GeometryAssumption.For.2", a0);
        public static string GeometryAssumption_For_3 => TextStore.Get("Catalog.GeometryAssumption.For.3");
        /// <summary>
        /// MatchCodes has six argument-free keys, from Ru through Ru_6, all under the prefix
        /// "Catalog.MatchCodes.".
        /// </summary>
        public static string MatchCodes_Ru => TextStore.Get("Catalog.MatchCodes.Ru");
        public static string MatchCodes_Ru_2 => TextStore.Get("Catalog.MatchCodes.Ru.2");
        public static string MatchCodes_Ru_3 => TextStore.Get("Catalog.MatchCodes.Ru.3");
        public static string MatchCodes_Ru_4 => TextStore.Get("Catalog.MatchCodes.Ru.4");
        public static string MatchCodes_Ru_5 => TextStore.Get("Catalog.MatchCodes.Ru.5");
        /// <summary>
        /// MatchCodes_Ru_6 fetches "Catalog.MatchCodes.Ru.6" and is the last member of this part of
        /// the class.
        /// </summary>
        public static string MatchCodes_Ru_6 => TextStore.Get("Catalog.MatchCodes.Ru.6");
    }
}
