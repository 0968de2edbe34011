/*
 * Lets callers get strings through typed C# members instead of raw key literals. Every member in
 * the nested classes Preflight and Print passes one fixed key to TextStore. Members with no
 * arguments are get-only properties that call TextStore.Get. Members with arguments are methods
 * that pass those arguments, in the same order, to TextStore.Format. Each key is the nested class
 * name, a dot, then the member name with every underscore turned into a dot, so
 * HitMessages_Build_2 looks up "Preflight.HitMessages.Build.2"; no member holds state or caches a
 * result, so every access goes to TextStore again.
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Preflight
    {
        /// <summary>
        /// Three-argument method: a0, a1 and a2 go to TextStore.Format in that order, so swapping
        /// them at a call site changes which value fills which slot of the stored text. The
        /// trailing _4 in the name becomes the key suffix .4.
        /// </summary>
        public static string FixupAbort_Text_4(object a0, object a1, object a2) => TextStore.Format("Preflight.FixupAbort.Text.4", a0, a1, a2);
        /// <summary>
        /// Expression-bodied get-only property, so its body runs on every read rather than once.
        /// The value is whatever TextStore.Get returns for the key at that moment, and copying it
        /// into a field elsewhere would keep that one result.
        /// </summary>
        public static string HitMessages_Decorate => TextStore.Get("Preflight.HitMessages.Decorate");
        /// <summary>
        /// Because the parameter is object, an int, double or other value-type argument is boxed
        /// before it reaches TextStore.Format. A null a0 is passed on as null, and TextStore
        /// decides what happens to it.
        /// </summary>
        public static string HitMessages_TxtP(object a0) => TextStore.Format("Preflight.HitMessages.TxtP", a0);
        public static string HitMessages_MmSz(object a0, object a1) => TextStore.Format("Preflight.HitMessages.MmSz", a0, a1);
        public static string HitMessages_Pg2(object a0) => TextStore.Format("Preflight.HitMessages.Pg2", a0);
        public static string HitMessages_Placed(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Placed", a0, a1);
        public static string HitMessages_Px(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Px", a0, a1);
        public static string HitMessages_Image(object a0) => TextStore.Format("Preflight.HitMessages.Image", a0);
        public static string HitMessages_Image_2(object a0) => TextStore.Format("Preflight.HitMessages.Image.2", a0);
        /// <summary>
        /// Unsuffixed head of the Build series: its key is "Preflight.HitMessages.Build" with no
        /// number. The numbered members that follow run without gaps from _2 to _52, and each keeps
        /// its number in the key, so Build_37 reads "Preflight.HitMessages.Build.37".
        /// </summary>
        public static string HitMessages_Build(object a0) => TextStore.Format("Preflight.HitMessages.Build", a0);
        public static string HitMessages_Build_2(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.2", a0, a1);
        public static string HitMessages_Build_3(object a0) => TextStore.Format("Preflight.HitMessages.Build.3", a0);
        public static string HitMessages_Build_4(object a0) => TextStore.Format("Preflight.HitMessages.Build.4", a0);
        public static string HitMessages_Build_5(object a0) => TextStore.Format("Preflight.HitMessages.Build.5", a0);
        public static string HitMessages_Build_6(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.6", a0, a1, a2);
        public static string HitMessages_Build_7(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.7", a0, a1, a2);
        public static string HitMessages_Build_8(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.8", a0, a1);
        public static string HitMessages_Build_9(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.9", a0, a1);
        public static string HitMessages_Build_10(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.10", a0, a1);
        /// <summary>
        /// The Build series mixes argumentless properties like this one with methods. Call sites
        /// read properties without parentheses, so turning a property into a method, or changing a
        /// method's parameter count, breaks every caller at compile time rather than at lookup.
        /// </summary>
        public static string HitMessages_Build_11 => TextStore.Get("Preflight.HitMessages.Build.11");
        public static string HitMessages_Build_12 => TextStore.Get("Preflight.HitMessages.Build.12");
        public static string HitMessages_Build_13 => TextStore.Get("Preflight.HitMessages.Build.13");
        public static string HitMessages_Build_14 => TextStore.Get("Preflight.HitMessages.Build.14");
        /// <summary>
        /// Six parameters, the most of any member in this file. TextStore.Format receives all six
        /// in order a0 to a5, so every caller must supply all of them.
        /// </summary>
        public static string HitMessages_Build_15(object a0, object a1, object a2, object a3, object a4, object a5) => TextStore.Format("Preflight.HitMessages.Build.15", a0, a1, a2, a3, a4, a5);
        public static string HitMessages_Build_16 => TextStore.Get("Preflight.HitMessages.Build.16");
        public static string HitMessages_Build_17 => TextStore.Get("Preflight.HitMessages.Build.17");
        public static string HitMessages_Build_18(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.18", a0, a1);
        public static string HitMessages_Build_19(object a0) => TextStore.Format("Preflight.HitMessages.Build.19", a0);
        /// <summary>
        /// Four arguments, passed through unchanged and in order. The parameter names a0 to a3
        /// recur across members and carry no meaning beyond position.
        /// </summary>
        public static string HitMessages_Build_20(object a0, object a1, object a2, object a3) => TextStore.Format("Preflight.HitMessages.Build.20", a0, a1, a2, a3);
        public static string HitMessages_Build_21 => TextStore.Get("Preflight.HitMessages.Build.21");
        public static string HitMessages_Build_22(object a0, object a1, object a2, object a3) => TextStore.Format("Preflight.HitMessages.Build.22", a0, a1, a2, a3);
        public static string HitMessages_Build_23 => TextStore.Get("Preflight.HitMessages.Build.23");
        public static string HitMessages_Build_24(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.24", a0, a1, a2);
        public static string HitMessages_Build_25(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.25", a0, a1, a2);
        public static string HitMessages_Build_26(object a0) => TextStore.Format("Preflight.HitMessages.Build.26", a0);
        public static string HitMessages_Build_27 => TextStore.Get("Preflight.HitMessages.Build.27");
        public static string HitMessages_Build_28(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.28", a0, a1);
        public static string HitMessages_Build_29(object a0) => TextStore.Format("Preflight.HitMessages.Build.29", a0);
        public static string HitMessages_Build_30 => TextStore.Get("Preflight.HitMessages.Build.30");
        public static string HitMessages_Build_31(object a0, object a1, object a2, object a3) => TextStore.Format("Preflight.HitMessages.Build.31", a0, a1, a2, a3);
        public static string HitMessages_Build_32(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.32", a0, a1, a2);
        public static string HitMessages_Build_33(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.33", a0, a1);
        public static string HitMessages_Build_34(object a0) => TextStore.Format("Preflight.HitMessages.Build.34", a0);
        public static string HitMessages_Build_35(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.35", a0, a1, a2);
        public static string HitMessages_Build_36(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.36", a0, a1, a2);
        public static string HitMessages_Build_37(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.37", a0, a1, a2);
        public static string HitMessages_Build_38(object a0) => TextStore.Format("Preflight.HitMessages.Build.38", a0);
        public static string HitMessages_Build_39(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.39", a0, a1);
        public static string HitMessages_Build_40(object a0) => TextStore.Format("Preflight.HitMessages.Build.40", a0);
        public static string HitMessages_Build_41(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.41", a0, a1, a2);
        /// <summary>
        /// Build_42 and Build_43 are consecutive argumentless properties, each reading its own
        /// numbered key. Each key is a string literal, so renaming a member leaves its key
        /// unchanged, and the number in the name and the key must be kept in step by hand.
        /// </summary>
        public static string HitMessages_Build_42 => TextStore.Get("Preflight.HitMessages.Build.42");
        public static string HitMessages_Build_43 => TextStore.Get("Preflight.HitMessages.Build.43");
        public static string HitMessages_Build_44(object a0) => TextStore.Format("Preflight.HitMessages.Build.44", a0);
        public static string HitMessages_Build_45(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.45", a0, a1, a2);
        public static string HitMessages_Build_46(object a0) => TextStore.Format("Preflight.HitMessages.Build.46", a0);
        public static string HitMessages_Build_47(object a0, object a1) => TextStore.Format("Preflight.HitMessages.Build.47", a0, a1);
        public static string HitMessages_Build_48(object a0) => TextStore.Format("Preflight.HitMessages.Build.48", a0);
        public static string HitMessages_Build_49 => TextStore.Get("Preflight.HitMessages.Build.49");
        public static string HitMessages_Build_50(object a0, object a1, object a2) => TextStore.Format("Preflight.HitMessages.Build.50", a0, a1, a2);
        public static string HitMessages_Build_51(object a0) => TextStore.Format("Preflight.HitMessages.Build.51", a0);
        public static string HitMessages_Build_52(object a0) => TextStore.Format("Preflight.HitMessages.Build.52", a0);
        /// <summary>
        /// Last HitMessages member; its key "Preflight.HitMessages.Width" shares the HitMessages
        /// group with the Build series and takes a single argument.
        /// </summary>
        public static string HitMessages_Width(object a0) => TextStore.Format("Preflight.HitMessages.Width", a0);
        /// <summary>
        /// OutputSafetyNet keys start here. Check takes two arguments, Check_2 none, Check_3 one
        /// and Check_4 three, so each suffix is a separate key with its own argument count rather
        /// than an overload.
        /// </summary>
        public static string OutputSafetyNet_Check(object a0, object a1) => TextStore.Format("Preflight.OutputSafetyNet.Check", a0, a1);
        public static string OutputSafetyNet_Check_2 => TextStore.Get("Preflight.OutputSafetyNet.Check.2");
        public static string OutputSafetyNet_Check_3(object a0) => TextStore.Format("Preflight.OutputSafetyNet.Check.3", a0);
        public static string OutputSafetyNet_Check_4(object a0, object a1, object a2) => TextStore.Format("Preflight.OutputSafetyNet.Check.4", a0, a1, a2);
        /// <summary>
        /// Five argumentless KindRu properties follow, each reading a distinct key from KindRu to
        /// KindRu.5. KindRu_6 then breaks the pattern by taking one argument through
        /// TextStore.Format.
        /// </summary>
        public static string OutputSafetyNet_KindRu => TextStore.Get("Preflight.OutputSafetyNet.KindRu");
        public static string OutputSafetyNet_KindRu_2 => TextStore.Get("Preflight.OutputSafetyNet.KindRu.2");
        public static string OutputSafetyNet_KindRu_3 => TextStore.Get("Preflight.OutputSafetyNet.KindRu.3");
        public static string OutputSafetyNet_KindRu_4 => TextStore.Get("Preflight.OutputSafetyNet.KindRu.4");
        public static string OutputSafetyNet_KindRu_5 => TextStore.Get("Preflight.OutputSafetyNet.KindRu.5");
        public static string OutputSafetyNet_KindRu_6(object a0) => TextStore.Format("Preflight.OutputSafetyNet.KindRu.6", a0);
        /// <summary>
        /// Two argumentless properties in the PreflightEngine group; both go through TextStore.Get,
        /// with keys ending Run and Run.2.
        /// </summary>
        public static string PreflightEngine_Run => TextStore.Get("Preflight.PreflightEngine.Run");
        public static string PreflightEngine_Run_2 => TextStore.Get("Preflight.PreflightEngine.Run.2");
        public static string RegistrationMarks_MarkMessage => TextStore.Get("Preflight.RegistrationMarks.MarkMessage");
        public static string RegistrationMarks_MarkMessage_2 => TextStore.Get("Preflight.RegistrationMarks.MarkMessage.2");
        /// <summary>
        /// Single-argument method among otherwise argumentless RegistrationMarks members; a0 is
        /// boxed to object and handed to TextStore.Format.
        /// </summary>
        public static string RegistrationMarks_NoTrimMessage(object a0) => TextStore.Format("Preflight.RegistrationMarks.NoTrimMessage", a0);
        /// <summary>
        /// Three arguments in the Proposal group; the key keeps the member name as it stands,
        /// "Preflight.Proposal.ButtonRu".
        /// </summary>
        public static string Proposal_ButtonRu(object a0, object a1, object a2) => TextStore.Format("Preflight.Proposal.ButtonRu", a0, a1, a2);
        /// <summary>
        /// Six properties, Order through Order_6, each returning one separate text. No array or
        /// list ties them together here, so a caller that needs them in sequence must read each
        /// property itself.
        /// </summary>
        public static string RuleGroups_Order => TextStore.Get("Preflight.RuleGroups.Order");
        public static string RuleGroups_Order_2 => TextStore.Get("Preflight.RuleGroups.Order.2");
        public static string RuleGroups_Order_3 => TextStore.Get("Preflight.RuleGroups.Order.3");
        public static string RuleGroups_Order_4 => TextStore.Get("Preflight.RuleGroups.Order.4");
        public static string RuleGroups_Order_5 => TextStore.Get("Preflight.RuleGroups.Order.5");
        public static string RuleGroups_Order_6 => TextStore.Get("Preflight.RuleGroups.Order.6");
        /// <summary>
        /// HitGrouper members come in four families, Outlined, Tail, Stroked and Reason, and
        /// argument counts vary inside each family. Outlined_6 is the only argumentless Outlined
        /// member.
        /// </summary>
        public static string HitGrouper_Outlined(object a0) => TextStore.Format("Preflight.HitGrouper.Outlined", a0);
        public static string HitGrouper_Outlined_2(object a0, object a1) => TextStore.Format("Preflight.HitGrouper.Outlined.2", a0, a1);
        public static string HitGrouper_Outlined_3(object a0) => TextStore.Format("Preflight.HitGrouper.Outlined.3", a0);
        public static string HitGrouper_Outlined_4(object a0, object a1) => TextStore.Format("Preflight.HitGrouper.Outlined.4", a0, a1);
        public static string HitGrouper_Outlined_5(object a0, object a1, object a2) => TextStore.Format("Preflight.HitGrouper.Outlined.5", a0, a1, a2);
        public static string HitGrouper_Outlined_6 => TextStore.Get("Preflight.HitGrouper.Outlined.6");
        /// <summary>
        /// Tail, Tail_2 and Tail_3 each take exactly one argument, each formatted against its own
        /// key.
        /// </summary>
        public static string HitGrouper_Tail(object a0) => TextStore.Format("Preflight.HitGrouper.Tail", a0);
        public static string HitGrouper_Tail_2(object a0) => TextStore.Format("Preflight.HitGrouper.Tail.2", a0);
        public static string HitGrouper_Tail_3(object a0) => TextStore.Format("Preflight.HitGrouper.Tail.3", a0);
        /// <summary>
        /// Stroked and Stroked_2 are fixed-text properties. The later Stroked members take one, two
        /// or five arguments, and Stroked_6 is argumentless again.
        /// </summary>
        public static string HitGrouper_Stroked => TextStore.Get("Preflight.HitGrouper.Stroked");
        public static string HitGrouper_Stroked_2 => TextStore.Get("Preflight.HitGrouper.Stroked.2");
        public static string HitGrouper_Stroked_3(object a0) => TextStore.Format("Preflight.HitGrouper.Stroked.3", a0);
        public static string HitGrouper_Stroked_4(object a0) => TextStore.Format("Preflight.HitGrouper.Stroked.4", a0);
        public static string HitGrouper_Stroked_5(object a0, object a1) => TextStore.Format("Preflight.HitGrouper.Stroked.5", a0, a1);
        public static string HitGrouper_Stroked_6 => TextStore.Get("Preflight.HitGrouper.Stroked.6");
        /// <summary>
        /// Five arguments, second only to Build_15 in this file; a0 to a4 go to TextStore.Format in
        /// order.
        /// </summary>
        public static string HitGrouper_Stroked_7(object a0, object a1, object a2, object a3, object a4) => TextStore.Format("Preflight.HitGrouper.Stroked.7", a0, a1, a2, a3, a4);
        /// <summary>
        /// Reason through Reason_3 are properties, while Reason_4 and Reason_5 are methods taking
        /// two and three arguments.
        /// </summary>
        public static string HitGrouper_Reason => TextStore.Get("Preflight.HitGrouper.Reason");
        public static string HitGrouper_Reason_2 => TextStore.Get("Preflight.HitGrouper.Reason.2");
        public static string HitGrouper_Reason_3 => TextStore.Get("Preflight.HitGrouper.Reason.3");
        public static string HitGrouper_Reason_4(object a0, object a1) => TextStore.Format("Preflight.HitGrouper.Reason.4", a0, a1);
        public static string HitGrouper_Reason_5(object a0, object a1, object a2) => TextStore.Format("Preflight.HitGrouper.Reason.5", a0, a1, a2);
        /// <summary>
        /// PreflightTechNotes keys repeat the word Preflight, as in
        /// "Preflight.PreflightTechNotes.PageErrorHits", because the group name itself begins with
        /// it.
        /// </summary>
        public static string PreflightTechNotes_PageErrorHits(object a0) => TextStore.Format("Preflight.PreflightTechNotes.PageErrorHits", a0);
        public static string PreflightTechNotes_PageErrorHits_2(object a0) => TextStore.Format("Preflight.PreflightTechNotes.PageErrorHits.2", a0);
        public static string PreflightTechNotes_PageErrorHits_3 => TextStore.Get("Preflight.PreflightTechNotes.PageErrorHits.3");
        public static string PreflightTechNotes_PageErrorHits_4 => TextStore.Get("Preflight.PreflightTechNotes.PageErrorHits.4");
        public static string PreflightTechNotes_DiagnosticRu(object a0) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu", a0);
        /// <summary>
        /// Four arguments, the widest of the DiagnosticRu members, which otherwise take one or two.
        /// </summary>
        public static string PreflightTechNotes_DiagnosticRu_2(object a0, object a1, object a2, object a3) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu.2", a0, a1, a2, a3);
        public static string PreflightTechNotes_DiagnosticRu_3(object a0, object a1) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu.3", a0, a1);
        public static string PreflightTechNotes_DiagnosticRu_4(object a0, object a1) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu.4", a0, a1);
        public static string PreflightTechNotes_DiagnosticRu_5(object a0, object a1) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu.5", a0, a1);
        public static string PreflightTechNotes_DiagnosticRu_6(object a0) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu.6", a0);
        public static string PreflightTechNotes_DiagnosticRu_7(object a0, object a1) => TextStore.Format("Preflight.PreflightTechNotes.DiagnosticRu.7", a0, a1);
        /// <summary>
        /// HitDetailsRu and HitDetailsRu_4 are properties, while _2 and _3 take one argument each,
        /// so the suffix number says nothing about how many arguments a member takes.
        /// </summary>
        public static string PreflightTechNotes_HitDetailsRu => TextStore.Get("Preflight.PreflightTechNotes.HitDetailsRu");
        public static string PreflightTechNotes_HitDetailsRu_2(object a0) => TextStore.Format("Preflight.PreflightTechNotes.HitDetailsRu.2", a0);
        public static string PreflightTechNotes_HitDetailsRu_3(object a0) => TextStore.Format("Preflight.PreflightTechNotes.HitDetailsRu.3", a0);
        public static string PreflightTechNotes_HitDetailsRu_4 => TextStore.Get("Preflight.PreflightTechNotes.HitDetailsRu.4");
        /// <summary>
        /// The FixupRunner key group: Damage takes two arguments and its .2 variant takes one.
        /// </summary>
        public static string FixupRunner_Damage(object a0, object a1) => TextStore.Format("Preflight.FixupRunner.Damage", a0, a1);
        public static string FixupRunner_Damage_2(object a0) => TextStore.Format("Preflight.FixupRunner.Damage.2", a0);
        /// <summary>
        /// PreflightPanel members come in two runs, one on each side of the PreflightRemedy block.
        /// Their order in the file has no effect, because each lookup goes by its key string alone.
        /// </summary>
        public static string PreflightPanel_Profile(object a0) => TextStore.Format("Preflight.PreflightPanel.Profile", a0);
        public static string PreflightPanel_Filter => TextStore.Get("Preflight.PreflightPanel.Filter");
        public static string PreflightPanel_FilterAll(object a0) => TextStore.Format("Preflight.PreflightPanel.FilterAll", a0);
        /// <summary>
        /// Two arguments under the FilterSeverity key; FilterAll next to it takes one and
        /// FilterEmpty none.
        /// </summary>
        public static string PreflightPanel_FilterSeverity(object a0, object a1) => TextStore.Format("Preflight.PreflightPanel.FilterSeverity", a0, a1);
        public static string PreflightPanel_FilterEmpty => TextStore.Get("Preflight.PreflightPanel.FilterEmpty");
        public static string PreflightPanel_FindingSummary(object a0, object a1) => TextStore.Format("Preflight.PreflightPanel.FindingSummary", a0, a1);
        public static string PreflightPanel_Incomplete => TextStore.Get("Preflight.PreflightPanel.Incomplete");
        public static string PreflightPanel_PreviousLocation => TextStore.Get("Preflight.PreflightPanel.PreviousLocation");
        public static string PreflightPanel_NextLocation => TextStore.Get("Preflight.PreflightPanel.NextLocation");
        /// <summary>
        /// Location takes three arguments, while PreviousLocation and NextLocation above it are
        /// fixed texts read with TextStore.Get.
        /// </summary>
        public static string PreflightPanel_Location(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.Location", a0, a1, a2);
        /// <summary>
        /// Nine argumentless properties in the PreflightRemedy group, Automatic through
        /// ManualDetails. As plain Get lookups, they give every caller the same result at a given
        /// moment.
        /// </summary>
        public static string PreflightRemedy_Automatic => TextStore.Get("Preflight.PreflightRemedy.Automatic");
        public static string PreflightRemedy_Imposition => TextStore.Get("Preflight.PreflightRemedy.Imposition");
        public static string PreflightRemedy_Manual => TextStore.Get("Preflight.PreflightRemedy.Manual");
        public static string PreflightRemedy_Bleed => TextStore.Get("Preflight.PreflightRemedy.Bleed");
        public static string PreflightRemedy_Artwork => TextStore.Get("Preflight.PreflightRemedy.Artwork");
        public static string PreflightRemedy_Format => TextStore.Get("Preflight.PreflightRemedy.Format");
        public static string PreflightRemedy_Marks => TextStore.Get("Preflight.PreflightRemedy.Marks");
        public static string PreflightRemedy_AutoDetails => TextStore.Get("Preflight.PreflightRemedy.AutoDetails");
        public static string PreflightRemedy_ManualDetails => TextStore.Get("Preflight.PreflightRemedy.ManualDetails");
        /// <summary>
        /// Second PreflightPanel run, continuing the same key group after the PreflightRemedy
        /// properties.
        /// </summary>
        public static string PreflightPanel_OpenImposition => TextStore.Get("Preflight.PreflightPanel.OpenImposition");
        public static string PreflightPanel_ClearHighlight => TextStore.Get("Preflight.PreflightPanel.ClearHighlight");
        public static string PreflightPanel_Rechecking => TextStore.Get("Preflight.PreflightPanel.Rechecking");
        /// <summary>
        /// RecheckCompared passes on three arguments and RecheckRemaining one; RecheckIncomplete is
        /// fixed text and RecheckFailed takes one argument.
        /// </summary>
        public static string PreflightPanel_RecheckCompared(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.RecheckCompared", a0, a1, a2);
        public static string PreflightPanel_RecheckRemaining(object a0) => TextStore.Format("Preflight.PreflightPanel.RecheckRemaining", a0);
        public static string PreflightPanel_RecheckIncomplete => TextStore.Get("Preflight.PreflightPanel.RecheckIncomplete");
        public static string PreflightPanel_RecheckFailed(object a0) => TextStore.Format("Preflight.PreflightPanel.RecheckFailed", a0);
        /// <summary>
        /// The remaining Preflight members belong to the BlockCatalog, FlattenFixup and
        /// TransparencyRead groups, and all are argumentless properties.
        /// </summary>
        public static string BlockCatalog_PreserveSpots => TextStore.Get("Preflight.BlockCatalog.PreserveSpots");
        public static string FlattenFixup_Type3Read => TextStore.Get("Preflight.FlattenFixup.Type3Read");
        public static string FlattenFixup_DocumentRepair => TextStore.Get("Preflight.FlattenFixup.DocumentRepair");
        public static string FlattenFixup_ReadDetails => TextStore.Get("Preflight.FlattenFixup.ReadDetails");
        public static string TransparencyRead_Unavailable => TextStore.Get("Preflight.TransparencyRead.Unavailable");
        public static string TransparencyRead_Incomplete => TextStore.Get("Preflight.TransparencyRead.Incomplete");
    }

    public static partial class Print
    {
        /// <summary>
        /// Print keys start directly with "Print.", with no Preflight part, so Menu reads
        /// "Print.Menu". Keys from the two nested classes cannot collide, because their prefixes
        /// differ and member names are unique within each class.
        /// </summary>
        public static string Menu => TextStore.Get("Print.Menu");
        /// <summary>
        /// Title is the first Print method; its single argument goes to TextStore.Format.
        /// </summary>
        public static string Title(object a0) => TextStore.Format("Print.Title", a0);
        public static string Printer => TextStore.Get("Print.Printer");
        public static string Properties => TextStore.Get("Print.Properties");
        public static string Copies => TextStore.Get("Print.Copies");
        public static string Collate => TextStore.Get("Print.Collate");
        public static string Pages => TextStore.Get("Print.Pages");
        public static string All => TextStore.Get("Print.All");
        public static string Current => TextStore.Get("Print.Current");
        public static string Range => TextStore.Get("Print.Range");
        /// <summary>
        /// RangeExample is fixed text, while RangeInvalid below takes one argument; they are
        /// separate keys rather than one formatted string.
        /// </summary>
        public static string RangeExample => TextStore.Get("Print.RangeExample");
        public static string RangeInvalid(object a0) => TextStore.Format("Print.RangeInvalid", a0);
        public static string Duplex => TextStore.Get("Print.Duplex");
        public static string Off => TextStore.Get("Print.Off");
        public static string LongEdge => TextStore.Get("Print.LongEdge");
        public static string ShortEdge => TextStore.Get("Print.ShortEdge");
        public static string DuplexUnsupported => TextStore.Get("Print.DuplexUnsupported");
        public static string Placement => TextStore.Get("Print.Placement");
        public static string AutoRotate => TextStore.Get("Print.AutoRotate");
        public static string Center => TextStore.Get("Print.Center");
        public static string Left => TextStore.Get("Print.Left");
        public static string Top => TextStore.Get("Print.Top");
        public static string Fit => TextStore.Get("Print.Fit");
        public static string Scale => TextStore.Get("Print.Scale");
        public static string Width => TextStore.Get("Print.Width");
        public static string Height => TextStore.Get("Print.Height");
        public static string Units => TextStore.Get("Print.Units");
        /// <summary>
        /// Mm, Cm, Inch and Pt are four independent properties; nothing here relates them or
        /// converts between units.
        /// </summary>
        public static string Mm => TextStore.Get("Print.Mm");
        public static string Cm => TextStore.Get("Print.Cm");
        public static string Inch => TextStore.Get("Print.Inch");
        public static string Pt => TextStore.Get("Print.Pt");
        public static string ColorMode => TextStore.Get("Print.ColorMode");
        public static string Output => TextStore.Get("Print.Output");
        public static string DriverOutput => TextStore.Get("Print.DriverOutput");
        /// <summary>
        /// RasterDpi takes object, so a numeric value passed here is boxed before TextStore.Format
        /// receives it.
        /// </summary>
        public static string RasterDpi(object a0) => TextStore.Format("Print.RasterDpi", a0);
        public static string Previous => TextStore.Get("Print.Previous");
        public static string Next => TextStore.Get("Print.Next");
        /// <summary>
        /// Page takes two arguments, a0 then a1, in that order.
        /// </summary>
        public static string Page(object a0, object a1) => TextStore.Format("Print.Page", a0, a1);
        /// <summary>
        /// Paper and Clipping each take three arguments. Keeping the order at each call site in
        /// step with the stored text is up to the callers.
        /// </summary>
        public static string Paper(object a0, object a1, object a2) => TextStore.Format("Print.Paper", a0, a1, a2);
        public static string Clipping(object a0, object a1, object a2) => TextStore.Format("Print.Clipping", a0, a1, a2);
        public static string Cancel => TextStore.Get("Print.Cancel");
        public static string Done => TextStore.Get("Print.Done");
        public static string Submit => TextStore.Get("Print.Submit");
        public static string Loading => TextStore.Get("Print.Loading");
        public static string QueueLoading => TextStore.Get("Print.QueueLoading");
        public static string NoPrinters => TextStore.Get("Print.NoPrinters");
        public static string QueueFailed => TextStore.Get("Print.QueueFailed");
        public static string InvalidDocument => TextStore.Get("Print.InvalidDocument");
        /// <summary>
        /// InvalidPage and InvalidForm each take one argument, unlike the argumentless
        /// InvalidDocument, InvalidPlacement and InvalidCopies around them.
        /// </summary>
        public static string InvalidPage(object a0) => TextStore.Format("Print.InvalidPage", a0);
        public static string InvalidForm(object a0) => TextStore.Format("Print.InvalidForm", a0);
        public static string PrintRestricted => TextStore.Get("Print.PrintRestricted");
        public static string LowQuality => TextStore.Get("Print.LowQuality");
        public static string InvalidPlacement => TextStore.Get("Print.InvalidPlacement");
        public static string InvalidCopies => TextStore.Get("Print.InvalidCopies");
        public static string DriverDuplex => TextStore.Get("Print.DriverDuplex");
        public static string DriverScaleCopies => TextStore.Get("Print.DriverScaleCopies");
        public static string DriverGeometry => TextStore.Get("Print.DriverGeometry");
        public static string PreviewFailed(object a0) => TextStore.Format("Print.PreviewFailed", a0);
        public static string Spooling => TextStore.Get("Print.Spooling");
        /// <summary>
        /// Progress passes two arguments, a0 then a1, to TextStore.Format.
        /// </summary>
        public static string Progress(object a0, object a1) => TextStore.Format("Print.Progress", a0, a1);
        public static string Cancelled => TextStore.Get("Print.Cancelled");
        public static string Cancelling => TextStore.Get("Print.Cancelling");
        public static string Submitted => TextStore.Get("Print.Submitted");
        public static string Failed => TextStore.Get("Print.Failed");
        /// <summary>
        /// Code takes two arguments; SaveFailed below is fixed text.
        /// </summary>
        public static string Code(object a0, object a1) => TextStore.Format("Print.Code", a0, a1);
        public static string SaveFailed => TextStore.Get("Print.SaveFailed");
        public static string Preview => TextStore.Get("Print.Preview");
        public static string DriverSettings => TextStore.Get("Print.DriverSettings");
        public static string RangePrompt => TextStore.Get("Print.RangePrompt");
        public static string CollateShort => TextStore.Get("Print.CollateShort");
        /// <summary>
        /// The four Proof properties close the class. Each is a separate Get lookup on its own key,
        /// ProofMode, ProofColor, ProofRgb and ProofCmyk, under the Print prefix.
        /// </summary>
        public static string ProofMode => TextStore.Get("Print.ProofMode");
        public static string ProofColor => TextStore.Get("Print.ProofColor");
        public static string ProofRgb => TextStore.Get("Print.ProofRgb");
        public static string ProofCmyk => TextStore.Get("Print.ProofCmyk");
    }
}
