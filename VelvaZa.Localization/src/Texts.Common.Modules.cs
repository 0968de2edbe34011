/*
 * Exposes the texts under Texts.Common as static members, each a one-line forward to TextStore.
 * Entries that need no values are read-only properties that call TextStore.Get with a fixed key.
 * Entries that embed values are methods that pass a key and their arguments to TextStore.Format.
 * Each key is "Common." followed by the member name with every underscore turned into a dot, so
 * Rotate_DoneCw reads "Common.Rotate.DoneCw". No member stores anything, so every read goes back
 * to TextStore.
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
public static partial class Common
{
    /// <summary>
    /// Worked key mapping: MetadataMerge_TrappedRu_3 becomes "Common.MetadataMerge.TrappedRu.3",
    /// and the _3 suffix becomes .3. The member name and the key literal are kept in step by hand.
    /// Renaming the member leaves the key string as it was, and editing the key does not rename the
    /// member, so change both together.
    /// </summary>
    public static string MetadataMerge_TrappedRu_3 => TextStore.Get("Common.MetadataMerge.TrappedRu.3");
    public static string MetadataMerge_TrappedRu_4 => TextStore.Get("Common.MetadataMerge.TrappedRu.4");
    /// <summary>
    /// An expression-bodied property runs its body on every read, so nothing is cached at this
    /// level. A caller that keeps the returned string keeps the text as TextStore gave it at the
    /// moment of that read.
    /// </summary>
    public static string PdfDate_ToLocalText => TextStore.Get("Common.PdfDate.ToLocalText");
    /// <summary>
    /// The unsuffixed BoxProvenanceText_Ru reads the key with no number, and _2 to _4 read the same
    /// stem ending in .2 to .4. The suffix is part of the key itself, not an index into one shared
    /// entry, so each of the four is fetched on its own.
    /// </summary>
    public static string BoxProvenanceText_Ru => TextStore.Get("Common.BoxProvenanceText.Ru");
    public static string BoxProvenanceText_Ru_2 => TextStore.Get("Common.BoxProvenanceText.Ru.2");
    public static string BoxProvenanceText_Ru_3 => TextStore.Get("Common.BoxProvenanceText.Ru.3");
    public static string BoxProvenanceText_Ru_4 => TextStore.Get("Common.BoxProvenanceText.Ru.4");
    /// <summary>
    /// PageSize_BleedTextRu is a property while its _2 and _3 siblings are methods, because only
    /// entries that take values have parameters. Moving an entry from one form to the other changes
    /// every call site between member access and a call.
    /// </summary>
    public static string PageSize_BleedTextRu => TextStore.Get("Common.PageSize.BleedTextRu");
    /// <summary>
    /// Arguments are typed object, so a number or other value type is boxed on the way in, and any
    /// value, null included, compiles. How each value is rendered into the text is left wholly to
    /// TextStore.Format.
    /// </summary>
    public static string PageSize_BleedTextRu_2(object a0) => TextStore.Format("Common.PageSize.BleedTextRu.2", a0);
    /// <summary>
    /// Four values reach TextStore.Format in the order a0, a1, a2, a3. The parameters carry no
    /// meaningful names, so swapping two arguments still compiles, and the caller alone must match
    /// the order that this key's text expects.
    /// </summary>
    public static string PageSize_BleedTextRu_3(object a0,object a1,object a2,object a3) => TextStore.Format("Common.PageSize.BleedTextRu.3", a0,a1,a2,a3);
    /// <summary>
    /// The ten StandardFormats_All entries run from the bare key "Common.StandardFormats.All" up to
    /// "Common.StandardFormats.All.10". None of them takes a value from the caller.
    /// </summary>
    public static string StandardFormats_All => TextStore.Get("Common.StandardFormats.All");
    public static string StandardFormats_All_2 => TextStore.Get("Common.StandardFormats.All.2");
    public static string StandardFormats_All_3 => TextStore.Get("Common.StandardFormats.All.3");
    public static string StandardFormats_All_4 => TextStore.Get("Common.StandardFormats.All.4");
    public static string StandardFormats_All_5 => TextStore.Get("Common.StandardFormats.All.5");
    public static string StandardFormats_All_6 => TextStore.Get("Common.StandardFormats.All.6");
    public static string StandardFormats_All_7 => TextStore.Get("Common.StandardFormats.All.7");
    public static string StandardFormats_All_8 => TextStore.Get("Common.StandardFormats.All.8");
    public static string StandardFormats_All_9 => TextStore.Get("Common.StandardFormats.All.9");
    public static string StandardFormats_All_10 => TextStore.Get("Common.StandardFormats.All.10");
    /// <summary>
    /// BuiltInModules_All spans thirteen keys, from the bare stem up to ".13", and all of them are
    /// properties. Adding another one means writing a new member whose literal ends in .14, since
    /// nothing here builds keys from a count.
    /// </summary>
    public static string BuiltInModules_All => TextStore.Get("Common.BuiltInModules.All");
    public static string BuiltInModules_All_2 => TextStore.Get("Common.BuiltInModules.All.2");
    public static string BuiltInModules_All_3 => TextStore.Get("Common.BuiltInModules.All.3");
    public static string BuiltInModules_All_4 => TextStore.Get("Common.BuiltInModules.All.4");
    public static string BuiltInModules_All_5 => TextStore.Get("Common.BuiltInModules.All.5");
    public static string BuiltInModules_All_6 => TextStore.Get("Common.BuiltInModules.All.6");
    public static string BuiltInModules_All_7 => TextStore.Get("Common.BuiltInModules.All.7");
    public static string BuiltInModules_All_8 => TextStore.Get("Common.BuiltInModules.All.8");
    public static string BuiltInModules_All_9 => TextStore.Get("Common.BuiltInModules.All.9");
    public static string BuiltInModules_All_10 => TextStore.Get("Common.BuiltInModules.All.10");
    public static string BuiltInModules_All_11 => TextStore.Get("Common.BuiltInModules.All.11");
    public static string BuiltInModules_All_12 => TextStore.Get("Common.BuiltInModules.All.12");
    public static string BuiltInModules_All_13 => TextStore.Get("Common.BuiltInModules.All.13");
    /// <summary>
    /// The first StickersModule_Contributions key has no number, and the _2 and _3 members add .2
    /// and .3. All four Stickers entries are properties.
    /// </summary>
    public static string StickersModule_Description => TextStore.Get("Common.StickersModule.Description");
    public static string StickersModule_Contributions => TextStore.Get("Common.StickersModule.Contributions");
    public static string StickersModule_Contributions_2 => TextStore.Get("Common.StickersModule.Contributions.2");
    public static string StickersModule_Contributions_3 => TextStore.Get("Common.StickersModule.Contributions.3");
    /// <summary>
    /// StubModule_Contributions takes three values, while _2, _3 and _4 take one each. How many
    /// values a member needs belongs to its own key, so the numeric suffix tells nothing about the
    /// parameter count.
    /// </summary>
    public static string StubModule_Contributions(object a0,object a1,object a2) => TextStore.Format("Common.StubModule.Contributions", a0,a1,a2);
    public static string StubModule_Contributions_2(object a0) => TextStore.Format("Common.StubModule.Contributions.2", a0);
    public static string StubModule_Contributions_3(object a0) => TextStore.Format("Common.StubModule.Contributions.3", a0);
    public static string StubModule_Contributions_4(object a0) => TextStore.Format("Common.StubModule.Contributions.4", a0);
    public static string ModuleMenuLayout_Entries => TextStore.Get("Common.ModuleMenuLayout.Entries");
    /// <summary>
    /// The DifferencesFrom group mixes both forms. The bare key and _2 take two values, _3 takes
    /// four, and _4 through _15 take none, so each member has to be called with its own signature
    /// rather than a shared one.
    /// </summary>
    public static string DocumentOptions_DifferencesFrom(object a0,object a1) => TextStore.Format("Common.DocumentOptions.DifferencesFrom", a0,a1);
    public static string DocumentOptions_DifferencesFrom_2(object a0,object a1) => TextStore.Format("Common.DocumentOptions.DifferencesFrom.2", a0,a1);
    public static string DocumentOptions_DifferencesFrom_3(object a0,object a1,object a2,object a3) => TextStore.Format("Common.DocumentOptions.DifferencesFrom.3", a0,a1,a2,a3);
    public static string DocumentOptions_DifferencesFrom_4 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.4");
    public static string DocumentOptions_DifferencesFrom_5 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.5");
    public static string DocumentOptions_DifferencesFrom_6 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.6");
    public static string DocumentOptions_DifferencesFrom_7 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.7");
    public static string DocumentOptions_DifferencesFrom_8 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.8");
    public static string DocumentOptions_DifferencesFrom_9 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.9");
    public static string DocumentOptions_DifferencesFrom_10 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.10");
    public static string DocumentOptions_DifferencesFrom_11 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.11");
    public static string DocumentOptions_DifferencesFrom_12 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.12");
    public static string DocumentOptions_DifferencesFrom_13 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.13");
    public static string DocumentOptions_DifferencesFrom_14 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.14");
    public static string DocumentOptions_DifferencesFrom_15 => TextStore.Get("Common.DocumentOptions.DifferencesFrom.15");
    /// <summary>
    /// TempDocuments_NewPath takes two values and _2 takes three. The Numbered, Rotated and Image
    /// pairs further down follow the same two-then-three shape under their own keys, so changing
    /// the arguments of one pair does not carry over to the others.
    /// </summary>
    public static string TempDocuments_NewPath(object a0,object a1) => TextStore.Format("Common.TempDocuments.NewPath", a0,a1);
    public static string TempDocuments_NewPath_2(object a0,object a1,object a2) => TextStore.Format("Common.TempDocuments.NewPath.2", a0,a1,a2);
    /// <summary>
    /// Only Workspaces_PlacementLabel_2 takes values (two). The bare member and _3 are properties,
    /// so they are read without parentheses.
    /// </summary>
    public static string Workspaces_PlacementLabel => TextStore.Get("Common.Workspaces.PlacementLabel");
    public static string Workspaces_PlacementLabel_2(object a0,object a1) => TextStore.Format("Common.Workspaces.PlacementLabel.2", a0,a1);
    public static string Workspaces_PlacementLabel_3 => TextStore.Get("Common.Workspaces.PlacementLabel.3");
    /// <summary>
    /// SoftMaskColorIssue_Message takes four values, _2 takes one and _3 none. The count falls as
    /// the suffix rises here, but the code ties no rule to that.
    /// </summary>
    public static string SoftMaskColorIssue_Message(object a0,object a1,object a2,object a3) => TextStore.Format("Common.SoftMaskColorIssue.Message", a0,a1,a2,a3);
    public static string SoftMaskColorIssue_Message_2(object a0) => TextStore.Format("Common.SoftMaskColorIssue.Message.2", a0);
    public static string SoftMaskColorIssue_Message_3 => TextStore.Get("Common.SoftMaskColorIssue.Message.3");
    /// <summary>
    /// This member and Extensions_ApplyToPdfInfo_2, declared much lower, share the
    /// "Common.Extensions.ApplyToPdfInfo" stem. A member's text comes only from its string literal,
    /// so where it sits in the file has no effect on what it returns.
    /// </summary>
    public static string Extensions_ApplyToPdfInfo => TextStore.Get("Common.Extensions.ApplyToPdfInfo");
    /// <summary>
    /// GridCalculator_Calculate and _2 pass two values each, and _3 passes five. All three go
    /// through TextStore.Format with the arguments in declaration order.
    /// </summary>
    public static string GridCalculator_Calculate(object a0,object a1) => TextStore.Format("Common.GridCalculator.Calculate", a0,a1);
    public static string GridCalculator_Calculate_2(object a0,object a1) => TextStore.Format("Common.GridCalculator.Calculate.2", a0,a1);
    public static string GridCalculator_Calculate_3(object a0,object a1,object a2,object a3,object a4) => TextStore.Format("Common.GridCalculator.Calculate.3", a0,a1,a2,a3,a4);
    /// <summary>
    /// PdfInfo_FromPages and PdfInfo_Synthetic are distinct keys under the same "Common.PdfInfo"
    /// stem, and neither takes a value.
    /// </summary>
    public static string PdfInfo_FromPages => TextStore.Get("Common.PdfInfo.FromPages");
    public static string PdfInfo_Synthetic => TextStore.Get("Common.PdfInfo.Synthetic");
    /// <summary>
    /// Planner_GapFitWarning spans fourteen keys. The bare key and _2 take one value, _3 to _6
    /// none, _7 to _10 two each, _11 to _13 none, and _14 takes six. Check the signature before
    /// reusing a neighbour's call.
    /// </summary>
    public static string Planner_GapFitWarning(object a0) => TextStore.Format("Common.Planner.GapFitWarning", a0);
    public static string Planner_GapFitWarning_2(object a0) => TextStore.Format("Common.Planner.GapFitWarning.2", a0);
    public static string Planner_GapFitWarning_3 => TextStore.Get("Common.Planner.GapFitWarning.3");
    public static string Planner_GapFitWarning_4 => TextStore.Get("Common.Planner.GapFitWarning.4");
    public static string Planner_GapFitWarning_5 => TextStore.Get("Common.Planner.GapFitWarning.5");
    public static string Planner_GapFitWarning_6 => TextStore.Get("Common.Planner.GapFitWarning.6");
    public static string Planner_GapFitWarning_7(object a0,object a1) => TextStore.Format("Common.Planner.GapFitWarning.7", a0,a1);
    public static string Planner_GapFitWarning_8(object a0,object a1) => TextStore.Format("Common.Planner.GapFitWarning.8", a0,a1);
    public static string Planner_GapFitWarning_9(object a0,object a1) => TextStore.Format("Common.Planner.GapFitWarning.9", a0,a1);
    public static string Planner_GapFitWarning_10(object a0,object a1) => TextStore.Format("Common.Planner.GapFitWarning.10", a0,a1);
    public static string Planner_GapFitWarning_11 => TextStore.Get("Common.Planner.GapFitWarning.11");
    public static string Planner_GapFitWarning_12 => TextStore.Get("Common.Planner.GapFitWarning.12");
    public static string Planner_GapFitWarning_13 => TextStore.Get("Common.Planner.GapFitWarning.13");
    /// <summary>
    /// Six values, a0 to a5, go to TextStore.Format in that order, each boxed separately. This is
    /// the widest entry in the Planner group.
    /// </summary>
    public static string Planner_GapFitWarning_14(object a0,object a1,object a2,object a3,object a4,object a5) => TextStore.Format("Common.Planner.GapFitWarning.14", a0,a1,a2,a3,a4,a5);
    /// <summary>
    /// Planner_PlanFold takes four values, and Planner_InnerMarksSkipped below takes none. Both are
    /// separate keys under "Common.Planner", not part of the GapFitWarning numbering.
    /// </summary>
    public static string Planner_PlanFold(object a0,object a1,object a2,object a3) => TextStore.Format("Common.Planner.PlanFold", a0,a1,a2,a3);
    public static string Planner_InnerMarksSkipped => TextStore.Get("Common.Planner.InnerMarksSkipped");
    /// <summary>
    /// Policy_SpecFromLegacy runs from the bare key to .5 here. Its .6 and .7 members appear lower
    /// in the file, each taking two values, and their position changes nothing because each key is
    /// spelled out in full.
    /// </summary>
    public static string Policy_SpecFromLegacy(object a0,object a1,object a2,object a3) => TextStore.Format("Common.Policy.SpecFromLegacy", a0,a1,a2,a3);
    public static string Policy_SpecFromLegacy_2(object a0,object a1,object a2,object a3) => TextStore.Format("Common.Policy.SpecFromLegacy.2", a0,a1,a2,a3);
    public static string Policy_SpecFromLegacy_3(object a0,object a1,object a2) => TextStore.Format("Common.Policy.SpecFromLegacy.3", a0,a1,a2);
    public static string Policy_SpecFromLegacy_4 => TextStore.Get("Common.Policy.SpecFromLegacy.4");
    public static string Policy_SpecFromLegacy_5 => TextStore.Get("Common.Policy.SpecFromLegacy.5");
    /// <summary>
    /// TrimContract_OrderTrimMismatchMessage takes one value, _2 takes six and _3 none.
    /// TrimContract_PageMinusBleedHint has its own key and takes five.
    /// </summary>
    public static string TrimContract_OrderTrimMismatchMessage(object a0) => TextStore.Format("Common.TrimContract.OrderTrimMismatchMessage", a0);
    public static string TrimContract_OrderTrimMismatchMessage_2(object a0,object a1,object a2,object a3,object a4,object a5) => TextStore.Format("Common.TrimContract.OrderTrimMismatchMessage.2", a0,a1,a2,a3,a4,a5);
    public static string TrimContract_OrderTrimMismatchMessage_3 => TextStore.Get("Common.TrimContract.OrderTrimMismatchMessage.3");
    public static string TrimContract_PageMinusBleedHint(object a0,object a1,object a2,object a3,object a4) => TextStore.Format("Common.TrimContract.PageMinusBleedHint", a0,a1,a2,a3,a4);
    /// <summary>
    /// Each CoreOutputIntents member ends in its own word (UnreadRu, InvalidRu, MismatchRu,
    /// ProfileUnreadRu, ExternalRu, Model), and that word is copied into the key unchanged. Only
    /// the numbered _2 variants of InvalidRu and ProfileUnreadRu take no value.
    /// </summary>
    public static string CoreOutputIntents_UnreadRu => TextStore.Get("Common.CoreOutputIntents.UnreadRu");
    public static string CoreOutputIntents_InvalidRu(object a0) => TextStore.Format("Common.CoreOutputIntents.InvalidRu", a0);
    public static string CoreOutputIntents_InvalidRu_2 => TextStore.Get("Common.CoreOutputIntents.InvalidRu.2");
    public static string CoreOutputIntents_MismatchRu(object a0,object a1,object a2) => TextStore.Format("Common.CoreOutputIntents.MismatchRu", a0,a1,a2);
    public static string CoreOutputIntents_ProfileUnreadRu(object a0) => TextStore.Format("Common.CoreOutputIntents.ProfileUnreadRu", a0);
    public static string CoreOutputIntents_ProfileUnreadRu_2 => TextStore.Get("Common.CoreOutputIntents.ProfileUnreadRu.2");
    public static string CoreOutputIntents_ExternalRu(object a0) => TextStore.Format("Common.CoreOutputIntents.ExternalRu", a0);
    public static string CoreOutputIntents_Model(object a0) => TextStore.Format("Common.CoreOutputIntents.Model", a0);
    public static string ResolutionSummary_DescribeEn => TextStore.Get("Common.ResolutionSummary.DescribeEn");
    /// <summary>
    /// Seven values are passed here, more than any other accessor in this class. Positions a0 to a6
    /// must line up with the order the key's text expects.
    /// </summary>
    public static string Extensions_ApplyToPdfInfo_2(object a0,object a1,object a2,object a3,object a4,object a5,object a6) => TextStore.Format("Common.Extensions.ApplyToPdfInfo.2", a0,a1,a2,a3,a4,a5,a6);
    public static string Policy_SpecFromLegacy_6(object a0,object a1) => TextStore.Format("Common.Policy.SpecFromLegacy.6", a0,a1);
    public static string Policy_SpecFromLegacy_7(object a0,object a1) => TextStore.Format("Common.Policy.SpecFromLegacy.7", a0,a1);
    /// <summary>
    /// Policy_CheckDomain takes four values, _2 takes two and _3 takes one. Each is a separate key,
    /// so dropping an argument means calling a different member, not passing fewer values to the
    /// same one.
    /// </summary>
    public static string Policy_CheckDomain(object a0,object a1,object a2,object a3) => TextStore.Format("Common.Policy.CheckDomain", a0,a1,a2,a3);
    public static string Policy_CheckDomain_2(object a0,object a1) => TextStore.Format("Common.Policy.CheckDomain.2", a0,a1);
    public static string Policy_CheckDomain_3(object a0) => TextStore.Format("Common.Policy.CheckDomain.3", a0);
    /// <summary>
    /// The numbered tab title and tab tip members take one or two values. The Rotated set below has
    /// the same shape under its own keys, so editing one set's text leaves the other as it was.
    /// </summary>
    public static string MainWindow_TabTitleNumbered(object a0) => TextStore.Format("Common.MainWindow.TabTitleNumbered", a0);
    public static string MainWindow_TabTitleNumbered_2(object a0) => TextStore.Format("Common.MainWindow.TabTitleNumbered.2", a0);
    public static string MainWindow_TabTipNumbered(object a0,object a1) => TextStore.Format("Common.MainWindow.TabTipNumbered", a0,a1);
    public static string MainWindow_TabTipNumbered_2(object a0) => TextStore.Format("Common.MainWindow.TabTipNumbered.2", a0);
    public static string MainWindow_SaveDocumentAsAsyncNumbered => TextStore.Get("Common.MainWindow.SaveDocumentAsAsyncNumbered");
    /// <summary>
    /// Of the four SendNumberingToImposeAsync entries, only _3 takes a value. The others are
    /// properties.
    /// </summary>
    public static string MainWindow_SendNumberingToImposeAsync => TextStore.Get("Common.MainWindow.SendNumberingToImposeAsync");
    public static string MainWindow_SendNumberingToImposeAsync_2 => TextStore.Get("Common.MainWindow.SendNumberingToImposeAsync.2");
    public static string MainWindow_SendNumberingToImposeAsync_3(object a0) => TextStore.Format("Common.MainWindow.SendNumberingToImposeAsync.3", a0);
    public static string MainWindow_SendNumberingToImposeAsync_4 => TextStore.Get("Common.MainWindow.SendNumberingToImposeAsync.4");
    public static string TempDocuments_NewPathNumbered(object a0,object a1) => TextStore.Format("Common.TempDocuments.NewPathNumbered", a0,a1);
    public static string TempDocuments_NewPathNumbered_2(object a0,object a1,object a2) => TextStore.Format("Common.TempDocuments.NewPathNumbered.2", a0,a1,a2);
    /// <summary>
    /// Rotate_Cw, Rotate_Ccw and Rotate_Half are parameterless. The matching Rotate_DoneCw,
    /// Rotate_DoneCcw and Rotate_DoneHalf further down each take one value.
    /// </summary>
    public static string Rotate_Cw => TextStore.Get("Common.Rotate.Cw");
    public static string Rotate_Ccw => TextStore.Get("Common.Rotate.Ccw");
    public static string Rotate_Half => TextStore.Get("Common.Rotate.Half");
    public static string Rotate_ScopeCurrent => TextStore.Get("Common.Rotate.ScopeCurrent");
    /// <summary>
    /// Rotate_ScopeSelected takes a value and Rotate_ScopeSelectedNone takes none. Nothing here
    /// branches on a count, so choosing between them happens where they are called.
    /// </summary>
    public static string Rotate_ScopeSelected(object a0) => TextStore.Format("Common.Rotate.ScopeSelected", a0);
    public static string Rotate_ScopeSelectedNone => TextStore.Get("Common.Rotate.ScopeSelectedNone");
    public static string Rotate_ScopeAll(object a0) => TextStore.Format("Common.Rotate.ScopeAll", a0);
    public static string Rotate_Undo => TextStore.Get("Common.Rotate.Undo");
    public static string Rotate_Button => TextStore.Get("Common.Rotate.Button");
    public static string Rotate_Tip => TextStore.Get("Common.Rotate.Tip");
    /// <summary>
    /// PagesOne, PagesMany and PagesAll each take one value, and this class has no logic that picks
    /// one of them from a number. That choice is made by the caller.
    /// </summary>
    public static string Rotate_PagesOne(object a0) => TextStore.Format("Common.Rotate.PagesOne", a0);
    public static string Rotate_PagesMany(object a0) => TextStore.Format("Common.Rotate.PagesMany", a0);
    public static string Rotate_PagesAll(object a0) => TextStore.Format("Common.Rotate.PagesAll", a0);
    public static string Rotate_DoneCw(object a0) => TextStore.Format("Common.Rotate.DoneCw", a0);
    public static string Rotate_DoneCcw(object a0) => TextStore.Format("Common.Rotate.DoneCcw", a0);
    public static string Rotate_DoneHalf(object a0) => TextStore.Format("Common.Rotate.DoneHalf", a0);
    public static string Rotate_Undone => TextStore.Get("Common.Rotate.Undone");
    /// <summary>
    /// Rotate_Undone takes no value, while Rotate_UndoneOriginal takes one. They are two
    /// independent keys, not one text with an optional part.
    /// </summary>
    public static string Rotate_UndoneOriginal(object a0) => TextStore.Format("Common.Rotate.UndoneOriginal", a0);
    public static string Rotate_Failed(object a0) => TextStore.Format("Common.Rotate.Failed", a0);
    public static string Rotate_Encrypted => TextStore.Get("Common.Rotate.Encrypted");
    public static string Rotate_TempBlocked => TextStore.Get("Common.Rotate.TempBlocked");
    /// <summary>
    /// Rotated tab title, tab tip and save-as texts mirror the Numbered ones: title entries take
    /// one value and TabTipRotated takes two.
    /// </summary>
    public static string MainWindow_TabTitleRotated(object a0) => TextStore.Format("Common.MainWindow.TabTitleRotated", a0);
    public static string MainWindow_TabTitleRotated_2(object a0) => TextStore.Format("Common.MainWindow.TabTitleRotated.2", a0);
    public static string MainWindow_TabTipRotated(object a0,object a1) => TextStore.Format("Common.MainWindow.TabTipRotated", a0,a1);
    public static string MainWindow_TabTipRotated_2(object a0) => TextStore.Format("Common.MainWindow.TabTipRotated.2", a0);
    public static string MainWindow_SaveDocumentAsAsyncRotated => TextStore.Get("Common.MainWindow.SaveDocumentAsAsyncRotated");
    public static string TempDocuments_NewPathRotated(object a0,object a1) => TextStore.Format("Common.TempDocuments.NewPathRotated", a0,a1);
    public static string TempDocuments_NewPathRotated_2(object a0,object a1,object a2) => TextStore.Format("Common.TempDocuments.NewPathRotated.2", a0,a1,a2);
    /// <summary>
    /// The five Rotate_Close texts are separate from the five JpgOpen_Close texts further down,
    /// even though the suffixes match. Editing one group's key or text does not touch the other.
    /// </summary>
    public static string Rotate_CloseTitle => TextStore.Get("Common.Rotate.CloseTitle");
    public static string Rotate_CloseBody(object a0) => TextStore.Format("Common.Rotate.CloseBody", a0);
    public static string Rotate_CloseSave => TextStore.Get("Common.Rotate.CloseSave");
    public static string Rotate_CloseDiscard => TextStore.Get("Common.Rotate.CloseDiscard");
    public static string Rotate_CloseCancel => TextStore.Get("Common.Rotate.CloseCancel");
    /// <summary>
    /// JpgOpen_Failed takes one value and JpgOpen_NoDpi none. Both sit under the "Common.JpgOpen"
    /// stem shared by the Err and Log entries that follow.
    /// </summary>
    public static string JpgOpen_Failed(object a0) => TextStore.Format("Common.JpgOpen.Failed", a0);
    public static string JpgOpen_NoDpi => TextStore.Get("Common.JpgOpen.NoDpi");
    /// <summary>
    /// Among the JpgOpen_Err entries, only ErrComponents, ErrPrecision and ErrAdobeTransform take a
    /// value (one each). The rest are properties.
    /// </summary>
    public static string JpgOpen_ErrNotJpeg => TextStore.Get("Common.JpgOpen.ErrNotJpeg");
    public static string JpgOpen_ErrNoSof => TextStore.Get("Common.JpgOpen.ErrNoSof");
    public static string JpgOpen_ErrTruncated => TextStore.Get("Common.JpgOpen.ErrTruncated");
    public static string JpgOpen_ErrSize => TextStore.Get("Common.JpgOpen.ErrSize");
    public static string JpgOpen_ErrDnl => TextStore.Get("Common.JpgOpen.ErrDnl");
    public static string JpgOpen_ErrComponents(object a0) => TextStore.Format("Common.JpgOpen.ErrComponents", a0);
    public static string JpgOpen_ErrArithmetic => TextStore.Get("Common.JpgOpen.ErrArithmetic");
    public static string JpgOpen_ErrLossless => TextStore.Get("Common.JpgOpen.ErrLossless");
    public static string JpgOpen_ErrPrecision(object a0) => TextStore.Format("Common.JpgOpen.ErrPrecision", a0);
    public static string JpgOpen_ErrAdobeTransform(object a0) => TextStore.Format("Common.JpgOpen.ErrAdobeTransform", a0);
    /// <summary>
    /// All JpgOpen_LogIcc entries are properties except LogIccN, which takes two values.
    /// LogOrientUnknown after it takes one.
    /// </summary>
    public static string JpgOpen_LogIccBadCount => TextStore.Get("Common.JpgOpen.LogIccBadCount");
    public static string JpgOpen_LogIccCountMismatch => TextStore.Get("Common.JpgOpen.LogIccCountMismatch");
    public static string JpgOpen_LogIccSeq => TextStore.Get("Common.JpgOpen.LogIccSeq");
    public static string JpgOpen_LogIccDuplicate => TextStore.Get("Common.JpgOpen.LogIccDuplicate");
    public static string JpgOpen_LogIccIncomplete => TextStore.Get("Common.JpgOpen.LogIccIncomplete");
    public static string JpgOpen_LogIccShort => TextStore.Get("Common.JpgOpen.LogIccShort");
    public static string JpgOpen_LogIccSize => TextStore.Get("Common.JpgOpen.LogIccSize");
    public static string JpgOpen_LogIccN(object a0,object a1) => TextStore.Format("Common.JpgOpen.LogIccN", a0,a1);
    public static string JpgOpen_LogOrientUnknown(object a0) => TextStore.Format("Common.JpgOpen.LogOrientUnknown", a0);
    public static string JpgOpen_CloseTitle => TextStore.Get("Common.JpgOpen.CloseTitle");
    public static string JpgOpen_CloseBody(object a0) => TextStore.Format("Common.JpgOpen.CloseBody", a0);
    public static string JpgOpen_CloseSave => TextStore.Get("Common.JpgOpen.CloseSave");
    public static string JpgOpen_CloseDiscard => TextStore.Get("Common.JpgOpen.CloseDiscard");
    public static string JpgOpen_CloseCancel => TextStore.Get("Common.JpgOpen.CloseCancel");
    /// <summary>
    /// TabTitle, TabTitleSaved and TabTip take one value each, and TabTipSaved takes two. The extra
    /// parameter is the only difference the code shows between the plain and saved tip.
    /// </summary>
    public static string JpgOpen_TabTitle(object a0) => TextStore.Format("Common.JpgOpen.TabTitle", a0);
    public static string JpgOpen_TabTitleSaved(object a0) => TextStore.Format("Common.JpgOpen.TabTitleSaved", a0);
    public static string JpgOpen_TabTip(object a0) => TextStore.Format("Common.JpgOpen.TabTip", a0);
    public static string JpgOpen_TabTipSaved(object a0,object a1) => TextStore.Format("Common.JpgOpen.TabTipSaved", a0,a1);
    /// <summary>
    /// Same two-then-three argument pattern as the other TempDocuments pairs, under the
    /// NewPathImage stem.
    /// </summary>
    public static string TempDocuments_NewPathImage(object a0,object a1) => TextStore.Format("Common.TempDocuments.NewPathImage", a0,a1);
    public static string TempDocuments_NewPathImage_2(object a0,object a1,object a2) => TextStore.Format("Common.TempDocuments.NewPathImage.2", a0,a1,a2);
    /// <summary>
    /// These two are declared apart from the other Rotate members but still read keys under
    /// "Common.Rotate"; placement has no effect on what they return.
    /// </summary>
    public static string Rotate_ScopeAllOne => TextStore.Get("Common.Rotate.ScopeAllOne");
    public static string Rotate_ScopeSelectedHint => TextStore.Get("Common.Rotate.ScopeSelectedHint");
    /// <summary>
    /// The five GlueModule entries are all parameterless properties, each with its own key under
    /// "Common.GlueModule".
    /// </summary>
    public static string GlueModule_Name => TextStore.Get("Common.GlueModule.Name");
    public static string GlueModule_Description => TextStore.Get("Common.GlueModule.Description");
    public static string GlueModule_Open => TextStore.Get("Common.GlueModule.Open");
    public static string GlueModule_Cli => TextStore.Get("Common.GlueModule.Cli");
    public static string GlueModule_CliUsage => TextStore.Get("Common.GlueModule.CliUsage");
    /// <summary>
    /// The FlattenModule entries close the class and follow the same property-per-key form as the
    /// GlueModule group above.
    /// </summary>
    public static string FlattenModule_Name => TextStore.Get("Common.FlattenModule.Name");
    public static string FlattenModule_Description => TextStore.Get("Common.FlattenModule.Description");
    public static string FlattenModule_Open => TextStore.Get("Common.FlattenModule.Open");
}
}
