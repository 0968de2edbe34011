/*
 * Maps fixed dotted keys to strings by calling TextStore, with the members grouped into three
 * nested static classes: Print, Settings and Transparency. Members without parameters are
 * read-only properties that call TextStore.Get with their key. Members with object parameters are
 * methods that call TextStore.Format with the key followed by those arguments in parameter order.
 * Each key here is the nested class name, a dot, and the member name with every underscore written
 * as a dot. The key is a separate string literal, though, so renaming a member leaves its key
 * unchanged. Nothing is cached in these classes: each read calls TextStore again.
 */
#nullable enable

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Print
    {
        /// <summary>
        /// Print keys have only two segments, "Print." plus the member name, because no Print
        /// member name contains an underscore. ProofIntent therefore reads the key
        /// "Print.ProofIntent".
        /// </summary>
        public static string ProofIntent => TextStore.Get("Print.ProofIntent");
        public static string ProofBpc => TextStore.Get("Print.ProofBpc");
        public static string ProofScreen => TextStore.Get("Print.ProofScreen");
        public static string ProofDriverWarning => TextStore.Get("Print.ProofDriverWarning");
        public static string ProofLoading => TextStore.Get("Print.ProofLoading");
        /// <summary>
        /// This is the only Print member that formats. Its single argument goes to TextStore.Format
        /// after the key "Print.ProofEmbeddedCondition". Callers pass it as object, so a value type
        /// here is boxed.
        /// </summary>
        public static string ProofEmbeddedCondition(object a0) => TextStore.Format("Print.ProofEmbeddedCondition", a0);
        /// <summary>
        /// This is a plain lookup, even though its name pairs with ProofEmbeddedCondition above. It
        /// takes no argument, and its key has no numeric suffix.
        /// </summary>
        public static string ProofMissingCondition => TextStore.Get("Print.ProofMissingCondition");
        public static string ProofChoose => TextStore.Get("Print.ProofChoose");
        public static string ProofInvalidRgb => TextStore.Get("Print.ProofInvalidRgb");
        public static string ProofInvalidCmyk => TextStore.Get("Print.ProofInvalidCmyk");
        /// <summary>
        /// This is an expression-bodied property with no setter, so the lookup runs on every read
        /// and the result is never stored. Code that needs one stable value across several uses
        /// should read it once into a local.
        /// </summary>
        public static string ProofRestoredPrinter => TextStore.Get("Print.ProofRestoredPrinter");
        public static string ProofUnavailable => TextStore.Get("Print.ProofUnavailable");
        public static string ProofProfilesChanged => TextStore.Get("Print.ProofProfilesChanged");
        public static string ProofIcmOffFailed => TextStore.Get("Print.ProofIcmOffFailed");
        public static string ProofScaleDpi => TextStore.Get("Print.ProofScaleDpi");
        /// <summary>
        /// This is the last Print member. Its key, "Print.ProofGeometry", repeats the member name
        /// exactly; like every Print key, it has no extra nesting segment.
        /// </summary>
        public static string ProofGeometry => TextStore.Get("Print.ProofGeometry");
    }

    /// <summary>
    /// Settings is not declared partial, so any new Settings member has to be added inside this
    /// declaration. Every key in this class begins with "Settings.SettingsDialog.", taken from the
    /// SettingsDialog_ prefix that all its member names share.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The member name maps to its key by turning each underscore into a dot. For example,
        /// SettingsDialog_Title becomes "Settings.SettingsDialog.Title" once the class prefix
        /// "Settings." is added.
        /// </summary>
        public static string SettingsDialog_Title => TextStore.Get("Settings.SettingsDialog.Title");
        public static string SettingsDialog_PrimaryButtonText => TextStore.Get("Settings.SettingsDialog.PrimaryButtonText");
        public static string SettingsDialog_CloseButtonText => TextStore.Get("Settings.SettingsDialog.CloseButtonText");
        public static string SettingsDialog_AutomationPropertiesName => TextStore.Get("Settings.SettingsDialog.AutomationPropertiesName");
        public static string SettingsDialog_Content => TextStore.Get("Settings.SettingsDialog.Content");
        /// <summary>
        /// A trailing _N in the name becomes a final .N segment in the key. So
        /// SettingsDialog_Content reads "Settings.SettingsDialog.Content", and
        /// SettingsDialog_Content_2 reads "Settings.SettingsDialog.Content.2". The unsuffixed
        /// member has no ".1" form.
        /// </summary>
        public static string SettingsDialog_Content_2 => TextStore.Get("Settings.SettingsDialog.Content.2");
        public static string SettingsDialog_Content_3 => TextStore.Get("Settings.SettingsDialog.Content.3");
        public static string SettingsDialog_Text => TextStore.Get("Settings.SettingsDialog.Text");
        public static string SettingsDialog_Header => TextStore.Get("Settings.SettingsDialog.Header");
        public static string SettingsDialog_Header_2 => TextStore.Get("Settings.SettingsDialog.Header.2");
        public static string SettingsDialog_Header_3 => TextStore.Get("Settings.SettingsDialog.Header.3");
        /// <summary>
        /// Numbering runs separately for each base name. Title_2 follows Title, while Header and
        /// Content keep their own counts, so Header_4 and Content_4 further down are unrelated
        /// keys.
        /// </summary>
        public static string SettingsDialog_Title_2 => TextStore.Get("Settings.SettingsDialog.Title.2");
        public static string SettingsDialog_Header_4 => TextStore.Get("Settings.SettingsDialog.Header.4");
        public static string SettingsDialog_Content_4 => TextStore.Get("Settings.SettingsDialog.Content.4");
        public static string SettingsDialog_Content_5 => TextStore.Get("Settings.SettingsDialog.Content.5");
        public static string SettingsDialog_Content_6 => TextStore.Get("Settings.SettingsDialog.Content.6");
        public static string SettingsDialog_Header_5 => TextStore.Get("Settings.SettingsDialog.Header.5");
        public static string SettingsDialog_Header_6 => TextStore.Get("Settings.SettingsDialog.Header.6");
        public static string SettingsDialog_Header_7 => TextStore.Get("Settings.SettingsDialog.Header.7");
        public static string SettingsDialog_Text_2 => TextStore.Get("Settings.SettingsDialog.Text.2");
        public static string SettingsDialog_Content_7 => TextStore.Get("Settings.SettingsDialog.Content.7");
        public static string SettingsDialog_Text_3 => TextStore.Get("Settings.SettingsDialog.Text.3");
        public static string SettingsDialog_Content_8 => TextStore.Get("Settings.SettingsDialog.Content.8");
        public static string SettingsDialog_Text_4 => TextStore.Get("Settings.SettingsDialog.Text.4");
        public static string SettingsDialog_Header_8 => TextStore.Get("Settings.SettingsDialog.Header.8");
        public static string SettingsDialog_Content_9 => TextStore.Get("Settings.SettingsDialog.Content.9");
        /// <summary>
        /// Even a long base segment keeps the same pattern. AutomationPropertiesName_2 maps to
        /// "Settings.SettingsDialog.AutomationPropertiesName.2".
        /// </summary>
        public static string SettingsDialog_AutomationPropertiesName_2 => TextStore.Get("Settings.SettingsDialog.AutomationPropertiesName.2");
        public static string SettingsDialog_Header_9 => TextStore.Get("Settings.SettingsDialog.Header.9");
        public static string SettingsDialog_Text_5 => TextStore.Get("Settings.SettingsDialog.Text.5");
        public static string SettingsDialog_Text_6 => TextStore.Get("Settings.SettingsDialog.Text.6");
        public static string SettingsDialog_Content_10 => TextStore.Get("Settings.SettingsDialog.Content.10");
        public static string SettingsDialog_Content_11 => TextStore.Get("Settings.SettingsDialog.Content.11");
        public static string SettingsDialog_Content_12 => TextStore.Get("Settings.SettingsDialog.Content.12");
        public static string SettingsDialog_Content_13 => TextStore.Get("Settings.SettingsDialog.Content.13");
        public static string SettingsDialog_Text_7 => TextStore.Get("Settings.SettingsDialog.Text.7");
        public static string SettingsDialog_Header_10 => TextStore.Get("Settings.SettingsDialog.Header.10");
        public static string SettingsDialog_Header_11 => TextStore.Get("Settings.SettingsDialog.Header.11");
        public static string SettingsDialog_Header_12 => TextStore.Get("Settings.SettingsDialog.Header.12");
        public static string SettingsDialog_Text_8 => TextStore.Get("Settings.SettingsDialog.Text.8");
        public static string SettingsDialog_Text_9 => TextStore.Get("Settings.SettingsDialog.Text.9");
        public static string SettingsDialog_Content_14 => TextStore.Get("Settings.SettingsDialog.Content.14");
        public static string SettingsDialog_Content_15 => TextStore.Get("Settings.SettingsDialog.Content.15");
        public static string SettingsDialog_Content_16 => TextStore.Get("Settings.SettingsDialog.Content.16");
        public static string SettingsDialog_Text_10 => TextStore.Get("Settings.SettingsDialog.Text.10");
        public static string SettingsDialog_Text_11 => TextStore.Get("Settings.SettingsDialog.Text.11");
        public static string SettingsDialog_Content_17 => TextStore.Get("Settings.SettingsDialog.Content.17");
        public static string SettingsDialog_Text_12 => TextStore.Get("Settings.SettingsDialog.Text.12");
        public static string SettingsDialog_Header_13 => TextStore.Get("Settings.SettingsDialog.Header.13");
        public static string SettingsDialog_Header_14 => TextStore.Get("Settings.SettingsDialog.Header.14");
        public static string SettingsDialog_Header_15 => TextStore.Get("Settings.SettingsDialog.Header.15");
        public static string SettingsDialog_Header_16 => TextStore.Get("Settings.SettingsDialog.Header.16");
        public static string SettingsDialog_Header_17 => TextStore.Get("Settings.SettingsDialog.Header.17");
        public static string SettingsDialog_Text_13 => TextStore.Get("Settings.SettingsDialog.Text.13");
        public static string SettingsDialog_Header_18 => TextStore.Get("Settings.SettingsDialog.Header.18");
        public static string SettingsDialog_Content_18 => TextStore.Get("Settings.SettingsDialog.Content.18");
        public static string SettingsDialog_Header_19 => TextStore.Get("Settings.SettingsDialog.Header.19");
        public static string SettingsDialog_Text_14 => TextStore.Get("Settings.SettingsDialog.Text.14");
        /// <summary>
        /// This member has no number. Its key ends in ".MenuImpose" and does not belong to any
        /// numbered Header, Text or Content series.
        /// </summary>
        public static string SettingsDialog_MenuImpose => TextStore.Get("Settings.SettingsDialog.MenuImpose");
        public static string SettingsDialog_Header_20 => TextStore.Get("Settings.SettingsDialog.Header.20");
        public static string SettingsDialog_Header_21 => TextStore.Get("Settings.SettingsDialog.Header.21");
        public static string SettingsDialog_Header_22 => TextStore.Get("Settings.SettingsDialog.Header.22");
        public static string SettingsDialog_Text_15 => TextStore.Get("Settings.SettingsDialog.Text.15");
        public static string SettingsDialog_Text_16 => TextStore.Get("Settings.SettingsDialog.Text.16");
        public static string SettingsDialog_Text_17 => TextStore.Get("Settings.SettingsDialog.Text.17");
        public static string SettingsDialog_Content_19 => TextStore.Get("Settings.SettingsDialog.Content.19");
        public static string SettingsDialog_Header_23 => TextStore.Get("Settings.SettingsDialog.Header.23");
        public static string SettingsDialog_Header_24 => TextStore.Get("Settings.SettingsDialog.Header.24");
        public static string SettingsDialog_Header_25 => TextStore.Get("Settings.SettingsDialog.Header.25");
        public static string SettingsDialog_Text_18 => TextStore.Get("Settings.SettingsDialog.Text.18");
        public static string SettingsDialog_Header_26 => TextStore.Get("Settings.SettingsDialog.Header.26");
        public static string SettingsDialog_Content_20 => TextStore.Get("Settings.SettingsDialog.Content.20");
        public static string SettingsDialog_Content_21 => TextStore.Get("Settings.SettingsDialog.Content.21");
        public static string SettingsDialog_Text_19 => TextStore.Get("Settings.SettingsDialog.Text.19");
        /// <summary>
        /// Member order does not follow the numbers: Text_25 comes right after Text_19, and
        /// Content_30 to Content_32 come before Content_22. Lookups depend only on the literal key,
        /// so reordering these lines changes nothing.
        /// </summary>
        public static string SettingsDialog_Text_25 => TextStore.Get("Settings.SettingsDialog.Text.25");
        public static string SettingsDialog_Content_30 => TextStore.Get("Settings.SettingsDialog.Content.30");
        public static string SettingsDialog_Content_31 => TextStore.Get("Settings.SettingsDialog.Content.31");
        public static string SettingsDialog_Content_32 => TextStore.Get("Settings.SettingsDialog.Content.32");
        /// <summary>
        /// Header_32 is declared before Header_27. Two members with the same key string would both
        /// compile and both read that one entry. When adding a member, check that its key is not
        /// already used elsewhere in this class.
        /// </summary>
        public static string SettingsDialog_Header_32 => TextStore.Get("Settings.SettingsDialog.Header.32");
        public static string SettingsDialog_Header_27 => TextStore.Get("Settings.SettingsDialog.Header.27");
        public static string SettingsDialog_Content_22 => TextStore.Get("Settings.SettingsDialog.Content.22");
        public static string SettingsDialog_Content_23 => TextStore.Get("Settings.SettingsDialog.Content.23");
        public static string SettingsDialog_Content_24 => TextStore.Get("Settings.SettingsDialog.Content.24");
        public static string SettingsDialog_Text_20 => TextStore.Get("Settings.SettingsDialog.Text.20");
        public static string SettingsDialog_Header_28 => TextStore.Get("Settings.SettingsDialog.Header.28");
        public static string SettingsDialog_Content_25 => TextStore.Get("Settings.SettingsDialog.Content.25");
        public static string SettingsDialog_Text_21 => TextStore.Get("Settings.SettingsDialog.Text.21");
        public static string SettingsDialog_Header_29 => TextStore.Get("Settings.SettingsDialog.Header.29");
        public static string SettingsDialog_Header_30 => TextStore.Get("Settings.SettingsDialog.Header.30");
        public static string SettingsDialog_Header_31 => TextStore.Get("Settings.SettingsDialog.Header.31");
        public static string SettingsDialog_Text_22 => TextStore.Get("Settings.SettingsDialog.Text.22");
        public static string SettingsDialog_Content_26 => TextStore.Get("Settings.SettingsDialog.Content.26");
        public static string SettingsDialog_Text_23 => TextStore.Get("Settings.SettingsDialog.Text.23");
        public static string SettingsDialog_Content_27 => TextStore.Get("Settings.SettingsDialog.Content.27");
        public static string SettingsDialog_Content_28 => TextStore.Get("Settings.SettingsDialog.Content.28");
        public static string SettingsDialog_Text_24 => TextStore.Get("Settings.SettingsDialog.Text.24");
        public static string SettingsDialog_Content_29 => TextStore.Get("Settings.SettingsDialog.Content.29");
        /// <summary>
        /// The base segment Ctor is used both ways: Ctor is a plain Get, while Ctor_2 formats two
        /// arguments. A shared base name does not mean the members share a signature.
        /// </summary>
        public static string SettingsDialog_Ctor => TextStore.Get("Settings.SettingsDialog.Ctor");
        /// <summary>
        /// The arguments reach TextStore.Format in the order a0, a1, right after the key
        /// "Settings.SettingsDialog.Ctor.2". Swapping them at a call site swaps what TextStore
        /// receives.
        /// </summary>
        public static string SettingsDialog_Ctor_2(object a0, object a1) => TextStore.Format("Settings.SettingsDialog.Ctor.2", a0, a1);
        /// <summary>
        /// Show takes two arguments and Show_2 takes three. Callers must choose the overload by
        /// name, because each member has its own key and its own argument count.
        /// </summary>
        public static string SettingsDialog_Show(object a0, object a1) => TextStore.Format("Settings.SettingsDialog.Show", a0, a1);
        public static string SettingsDialog_Show_2(object a0, object a1, object a2) => TextStore.Format("Settings.SettingsDialog.Show.2", a0, a1, a2);
        /// <summary>
        /// SeverityRu, SeverityRu_2 and SeverityRu_3 are three separate plain lookups. The key gets
        /// a .2 or .3 suffix, but the segment SeverityRu itself stays whole.
        /// </summary>
        public static string SettingsDialog_SeverityRu => TextStore.Get("Settings.SettingsDialog.SeverityRu");
        public static string SettingsDialog_SeverityRu_2 => TextStore.Get("Settings.SettingsDialog.SeverityRu.2");
        public static string SettingsDialog_SeverityRu_3 => TextStore.Get("Settings.SettingsDialog.SeverityRu.3");
        public static string SettingsDialog_BuildRuleList => TextStore.Get("Settings.SettingsDialog.BuildRuleList");
        /// <summary>
        /// UpdatePpiNote and UpdatePpiNote_2 both take two arguments. They differ only in key,
        /// ending ".UpdatePpiNote" or ".UpdatePpiNote.2".
        /// </summary>
        public static string SettingsDialog_UpdatePpiNote(object a0, object a1) => TextStore.Format("Settings.SettingsDialog.UpdatePpiNote", a0, a1);
        public static string SettingsDialog_UpdatePpiNote_2(object a0, object a1) => TextStore.Format("Settings.SettingsDialog.UpdatePpiNote.2", a0, a1);
        public static string SettingsDialog_UpdateRulesSummary(object a0, object a1) => TextStore.Format("Settings.SettingsDialog.UpdateRulesSummary", a0, a1);
        /// <summary>
        /// This member sends three arguments, while UpdateRulesSummary above sends two. Each call
        /// hands TextStore.Format exactly as many values as its own parameter list declares.
        /// </summary>
        public static string SettingsDialog_UpdateRulesSummary_2(object a0, object a1, object a2) => TextStore.Format("Settings.SettingsDialog.UpdateRulesSummary.2", a0, a1, a2);
        public static string SettingsDialog_Ranges => TextStore.Get("Settings.SettingsDialog.Ranges");
        public static string SettingsDialog_Ranges_2 => TextStore.Get("Settings.SettingsDialog.Ranges.2");
        public static string SettingsDialog_Ranges_3 => TextStore.Get("Settings.SettingsDialog.Ranges.3");
        /// <summary>
        /// Validate formats three arguments under the key "Settings.SettingsDialog.Validate", in
        /// the order a0, a1, a2. The Ranges members just above are plain lookups.
        /// </summary>
        public static string SettingsDialog_Validate(object a0, object a1, object a2) => TextStore.Format("Settings.SettingsDialog.Validate", a0, a1, a2);
        public static string SettingsDialog_UpdateStatus => TextStore.Get("Settings.SettingsDialog.UpdateStatus");
        public static string SettingsDialog_UpdateStatus_2 => TextStore.Get("Settings.SettingsDialog.UpdateStatus.2");
        public static string SettingsDialog_UpdateStatus_3 => TextStore.Get("Settings.SettingsDialog.UpdateStatus.3");
        /// <summary>
        /// ClearCacheConfirmClick and ResetConfirmClick, the last two Settings members, are plain
        /// lookups with unnumbered keys under "Settings.SettingsDialog.".
        /// </summary>
        public static string SettingsDialog_ClearCacheConfirmClick => TextStore.Get("Settings.SettingsDialog.ClearCacheConfirmClick");
        public static string SettingsDialog_ResetConfirmClick => TextStore.Get("Settings.SettingsDialog.ResetConfirmClick");
    }

    /// <summary>
    /// Transparency is not partial either, and it holds two key families,
    /// "Transparency.TransparencyCheck." and "Transparency.TransparencyRisk.", taken from the two
    /// name prefixes used below.
    /// </summary>
    public static class Transparency
    {
        /// <summary>
        /// This is the first TransparencyCheck member. Its key is
        /// "Transparency.TransparencyCheck.EmptyMaskMessage", built with the same underscore-to-dot
        /// rule as in Settings.
        /// </summary>
        public static string TransparencyCheck_EmptyMaskMessage => TextStore.Get("Transparency.TransparencyCheck.EmptyMaskMessage");
        public static string TransparencyCheck_WhatWhere => TextStore.Get("Transparency.TransparencyCheck.WhatWhere");
        public static string TransparencyCheck_FullPageImage => TextStore.Get("Transparency.TransparencyCheck.FullPageImage");
        public static string TransparencyCheck_FullPageMaskedImage => TextStore.Get("Transparency.TransparencyCheck.FullPageMaskedImage");
        public static string TransparencyCheck_FullPageOther => TextStore.Get("Transparency.TransparencyCheck.FullPageOther");
        public static string TransparencyCheck_FullPageMaskedOther => TextStore.Get("Transparency.TransparencyCheck.FullPageMaskedOther");
        public static string TransparencyCheck_ObjectsMasked => TextStore.Get("Transparency.TransparencyCheck.ObjectsMasked");
        public static string TransparencyCheck_More => TextStore.Get("Transparency.TransparencyCheck.More");
        /// <summary>
        /// Digits that are part of a name are not suffixes. Noun1 keeps "Noun1" as one segment, and
        /// Noun1_2 maps to "Transparency.TransparencyCheck.Noun1.2" by adding ".2" after it.
        /// </summary>
        public static string TransparencyCheck_Noun1 => TextStore.Get("Transparency.TransparencyCheck.Noun1");
        public static string TransparencyCheck_Noun1_2 => TextStore.Get("Transparency.TransparencyCheck.Noun1.2");
        public static string TransparencyCheck_Noun1_3 => TextStore.Get("Transparency.TransparencyCheck.Noun1.3");
        public static string TransparencyCheck_PerLayout => TextStore.Get("Transparency.TransparencyCheck.PerLayout");
        public static string TransparencyCheck_Positions => TextStore.Get("Transparency.TransparencyCheck.Positions");
        public static string TransparencyCheck_Positions_2 => TextStore.Get("Transparency.TransparencyCheck.Positions.2");
        public static string TransparencyCheck_Positions_3 => TextStore.Get("Transparency.TransparencyCheck.Positions.3");
        /// <summary>
        /// Positions to Positions_3 are plain lookups, but Positions_4 formats two arguments.
        /// Within a numbered series, the parameter count can change from one member to the next.
        /// </summary>
        public static string TransparencyCheck_Positions_4(object a0, object a1) => TextStore.Format("Transparency.TransparencyCheck.Positions.4", a0, a1);
        public static string TransparencyCheck_MaskedImageMm => TextStore.Get("Transparency.TransparencyCheck.MaskedImageMm");
        public static string TransparencyCheck_AlphaBackground => TextStore.Get("Transparency.TransparencyCheck.AlphaBackground");
        public static string TransparencyCheck_RestAreCopies => TextStore.Get("Transparency.TransparencyCheck.RestAreCopies");
        public static string TransparencyCheck_AlphaImage => TextStore.Get("Transparency.TransparencyCheck.AlphaImage");
        public static string TransparencyCheck_AlphaObject => TextStore.Get("Transparency.TransparencyCheck.AlphaObject");
        public static string TransparencyCheck_MaskedObject => TextStore.Get("Transparency.TransparencyCheck.MaskedObject");
        public static string TransparencyCheck_MaskedImagesMm => TextStore.Get("Transparency.TransparencyCheck.MaskedImagesMm");
        public static string TransparencyCheck_PerLayoutText => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText");
        public static string TransparencyCheck_PerLayoutText_2 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.2");
        public static string TransparencyCheck_PerLayoutText_3 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.3");
        public static string TransparencyCheck_PerLayoutText_4 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.4");
        public static string TransparencyCheck_PerLayoutText_5 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.5");
        public static string TransparencyCheck_PerLayoutText_6 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.6");
        public static string TransparencyCheck_PerLayoutText_7 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.7");
        public static string TransparencyCheck_PerLayoutText_8 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.8");
        public static string TransparencyCheck_PerLayoutText_9 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.9");
        public static string TransparencyCheck_PerLayoutText_10 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.10");
        public static string TransparencyCheck_PerLayoutText_11 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.11");
        public static string TransparencyCheck_PerLayoutText_12 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.12");
        public static string TransparencyCheck_PerLayoutText_13 => TextStore.Get("Transparency.TransparencyCheck.PerLayoutText.13");
        /// <summary>
        /// WarningMessage formats one argument, WarningMessage_2 takes none, and WarningMessage_3
        /// formats one again. The Message series just below follows the same Format, Get,
        /// Get-or-Format mix, so check each signature before calling.
        /// </summary>
        public static string TransparencyCheck_WarningMessage(object a0) => TextStore.Format("Transparency.TransparencyCheck.WarningMessage", a0);
        public static string TransparencyCheck_WarningMessage_2 => TextStore.Get("Transparency.TransparencyCheck.WarningMessage.2");
        public static string TransparencyCheck_WarningMessage_3(object a0) => TextStore.Format("Transparency.TransparencyCheck.WarningMessage.3", a0);
        public static string TransparencyCheck_Message(object a0) => TextStore.Format("Transparency.TransparencyCheck.Message", a0);
        public static string TransparencyCheck_Message_2 => TextStore.Get("Transparency.TransparencyCheck.Message.2");
        public static string TransparencyCheck_Message_3 => TextStore.Get("Transparency.TransparencyCheck.Message.3");
        /// <summary>
        /// This is the first TransparencyRisk member. Its key is
        /// "Transparency.TransparencyRisk.Checking", and every member from here to the end uses
        /// this prefix.
        /// </summary>
        public static string TransparencyRisk_Checking => TextStore.Get("Transparency.TransparencyRisk.Checking");
        public static string TransparencyRisk_None => TextStore.Get("Transparency.TransparencyRisk.None");
        public static string TransparencyRisk_Safe => TextStore.Get("Transparency.TransparencyRisk.Safe");
        /// <summary>
        /// Risky passes its one argument to TextStore.Format. The neighbouring None, Safe and
        /// NotFully members are plain lookups without arguments.
        /// </summary>
        public static string TransparencyRisk_Risky(object a0) => TextStore.Format("Transparency.TransparencyRisk.Risky", a0);
        public static string TransparencyRisk_NotFully => TextStore.Get("Transparency.TransparencyRisk.NotFully");
        /// <summary>
        /// Count sends two arguments, a0 then a1, after the key
        /// "Transparency.TransparencyRisk.Count".
        /// </summary>
        public static string TransparencyRisk_Count(object a0, object a1) => TextStore.Format("Transparency.TransparencyRisk.Count", a0, a1);
        /// <summary>
        /// Place1, Place2 and Place5 keep their digits inside one segment, as in
        /// "Transparency.TransparencyRisk.Place5". These members contain no underscore, so their
        /// keys get no extra dot.
        /// </summary>
        public static string TransparencyRisk_Place1 => TextStore.Get("Transparency.TransparencyRisk.Place1");
        public static string TransparencyRisk_Place2 => TextStore.Get("Transparency.TransparencyRisk.Place2");
        public static string TransparencyRisk_Place5 => TextStore.Get("Transparency.TransparencyRisk.Place5");
        public static string TransparencyRisk_Page(object a0) => TextStore.Format("Transparency.TransparencyRisk.Page", a0);
        public static string TransparencyRisk_Pages(object a0) => TextStore.Format("Transparency.TransparencyRisk.Pages", a0);
        /// <summary>
        /// MorePages formats two arguments, while Page and Pages just above format one each. All
        /// three use separate keys.
        /// </summary>
        public static string TransparencyRisk_MorePages(object a0, object a1) => TextStore.Format("Transparency.TransparencyRisk.MorePages", a0, a1);
        public static string TransparencyRisk_Cli(object a0) => TextStore.Format("Transparency.TransparencyRisk.Cli", a0);
        public static string TransparencyRisk_SafeNote => TextStore.Get("Transparency.TransparencyRisk.SafeNote");
        /// <summary>
        /// NotFullyNote formats one argument, while SafeNote above is a plain lookup. Legend, just
        /// after, sends two arguments.
        /// </summary>
        public static string TransparencyRisk_NotFullyNote(object a0) => TextStore.Format("Transparency.TransparencyRisk.NotFullyNote", a0);
        public static string TransparencyRisk_Legend(object a0, object a1) => TextStore.Format("Transparency.TransparencyRisk.Legend", a0, a1);
        /// <summary>
        /// Here an underscore splits off a word, not a number: Text_Title maps to
        /// "Transparency.TransparencyRisk.Text.Title". Each topic below gets a Title and an Explain
        /// pair under its own segment.
        /// </summary>
        public static string TransparencyRisk_Text_Title => TextStore.Get("Transparency.TransparencyRisk.Text.Title");
        public static string TransparencyRisk_Text_Explain => TextStore.Get("Transparency.TransparencyRisk.Text.Explain");
        public static string TransparencyRisk_SpotBlend_Title => TextStore.Get("Transparency.TransparencyRisk.SpotBlend.Title");
        public static string TransparencyRisk_SpotBlend_Explain => TextStore.Get("Transparency.TransparencyRisk.SpotBlend.Explain");
        public static string TransparencyRisk_Overprint_Title => TextStore.Get("Transparency.TransparencyRisk.Overprint.Title");
        public static string TransparencyRisk_Overprint_Explain => TextStore.Get("Transparency.TransparencyRisk.Overprint.Explain");
        public static string TransparencyRisk_Knockout_Title => TextStore.Get("Transparency.TransparencyRisk.Knockout.Title");
        public static string TransparencyRisk_Knockout_Explain => TextStore.Get("Transparency.TransparencyRisk.Knockout.Explain");
        public static string TransparencyRisk_NonSeparable_Title => TextStore.Get("Transparency.TransparencyRisk.NonSeparable.Title");
        public static string TransparencyRisk_NonSeparable_Explain => TextStore.Get("Transparency.TransparencyRisk.NonSeparable.Explain");
        public static string TransparencyRisk_OverImage_Title => TextStore.Get("Transparency.TransparencyRisk.OverImage.Title");
        public static string TransparencyRisk_OverImage_Explain => TextStore.Get("Transparency.TransparencyRisk.OverImage.Explain");
        public static string TransparencyRisk_SoftMask_Title => TextStore.Get("Transparency.TransparencyRisk.SoftMask.Title");
        public static string TransparencyRisk_SoftMask_Explain => TextStore.Get("Transparency.TransparencyRisk.SoftMask.Explain");
        /// <summary>
        /// GroupSpace_Title formats two arguments, while the other Title members in this class take
        /// none. Its matching Explain member below also takes two.
        /// </summary>
        public static string TransparencyRisk_GroupSpace_Title(object a0, object a1) => TextStore.Format("Transparency.TransparencyRisk.GroupSpace.Title", a0, a1);
        /// <summary>
        /// This is the last member. It sends a0 and a1 to TextStore.Format with the key
        /// "Transparency.TransparencyRisk.GroupSpace.Explain".
        /// </summary>
        public static string TransparencyRisk_GroupSpace_Explain(object a0, object a1) => TextStore.Format("Transparency.TransparencyRisk.GroupSpace.Explain", a0, a1);
    }
}
