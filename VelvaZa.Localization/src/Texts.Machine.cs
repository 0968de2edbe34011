/*
 * Exposes the die-cut panel's user-facing strings as static members of the nested Texts.DieCut
 * class, and each member forwards one fixed dotted key to TextStore. Plain properties call
 * TextStore.Get with their key on every read. Members that take object arguments call
 * TextStore.Format with their key, followed by those arguments in the same order. No state is kept
 * here and no call order is needed. Each key is "DieCut." followed by the member name with
 * underscores turned into dots, so DieCutPanel_BuildSheetTab_7 reads
 * "DieCut.DieCutPanel.BuildSheetTab.7".
 */
#nullable enable

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class DieCut
    {
        /// <summary>
        /// This run of BuildCutTab strings is numbered from 11 in this class. Each property is
        /// expression-bodied, so it stores nothing. Reading DieCutPanel_BuildCutTab_11 twice makes
        /// two separate TextStore.Get calls with "DieCut.DieCutPanel.BuildCutTab.11", and each read
        /// returns whatever TextStore gives at that moment.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_11 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.11");
        public static string DieCutPanel_BuildCutTab_12 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.12");
        public static string DieCutPanel_BuildCutTab_13 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.13");
        public static string DieCutPanel_BuildCutTab_14 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.14");
        /// <summary>
        /// The property name and the key are two separate strings. Renaming the property breaks its
        /// callers but leaves the looked-up text alone, while editing only the key string changes
        /// which text is fetched and leaves callers compiling.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_15 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.15");
        public static string DieCutPanel_BuildCutTab_16 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.16");
        public static string DieCutPanel_BuildCutTab_17 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.17");
        public static string DieCutPanel_BuildCutTab_18 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.18");
        /// <summary>
        /// Under the #nullable enable directive above, the string return type is a non-nullable
        /// annotation. Callers of these properties are therefore not warned to check for null,
        /// whatever TextStore.Get itself is declared to return.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_19 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.19");
        public static string DieCutPanel_BuildCutTab_20 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.20");
        public static string DieCutPanel_BuildCutTab_21 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.21");
        public static string DieCutPanel_BuildCutTab_22 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.22");
        /// <summary>
        /// To add an entry to this run, the numeric suffix has to be written twice, once in the
        /// property name and once at the end of the key. For example, a _63 property would need
        /// "DieCut.DieCutPanel.BuildCutTab.63" to keep the pattern the rest of the class follows.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_23 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.23");
        public static string DieCutPanel_BuildCutTab_24 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.24");
        public static string DieCutPanel_BuildCutTab_25 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.25");
        public static string DieCutPanel_BuildCutTab_26 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.26");
        /// <summary>
        /// Texts and DieCut are both partial, so their members can be declared across several
        /// files. A property name that repeats anywhere in those parts fails to compile. A repeated
        /// key string compiles fine and simply makes two members return the same text.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_27 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.27");
        public static string DieCutPanel_BuildCutTab_28 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.28");
        public static string DieCutPanel_BuildCutTab_29 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.29");
        public static string DieCutPanel_BuildCutTab_30 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.30");
        /// <summary>
        /// The suffix is only part of the key text. TextStore receives
        /// "DieCut.DieCutPanel.BuildCutTab.30" as a whole string, so nothing here does arithmetic
        /// on the number or depends on the numbers being contiguous.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_31 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.31");
        public static string DieCutPanel_BuildCutTab_32 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.32");
        public static string DieCutPanel_BuildCutTab_33 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.33");
        public static string DieCutPanel_BuildCutTab_34 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.34");
        /// <summary>
        /// All members are static and need no instance. Code elsewhere reaches this one as
        /// Texts.DieCut.DieCutPanel_BuildCutTab_34, with both class names in front unless a using
        /// static directive brings them into scope.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_35 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.35");
        public static string DieCutPanel_BuildCutTab_36 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.36");
        public static string DieCutPanel_BuildCutTab_37 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.37");
        public static string DieCutPanel_BuildCutTab_38 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.38");
        public static string DieCutPanel_BuildCutTab_39 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.39");
        public static string DieCutPanel_BuildCutTab_40 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.40");
        /// <summary>
        /// A caller that keeps the returned string holds that value until it reads the property
        /// again. Only a fresh read goes back to TextStore, because nothing in this class remembers
        /// earlier results.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_41 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.41");
        public static string DieCutPanel_BuildCutTab_42 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.42");
        public static string DieCutPanel_BuildCutTab_43 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.43");
        public static string DieCutPanel_BuildCutTab_44 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.44");
        public static string DieCutPanel_BuildCutTab_45 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.45");
        public static string DieCutPanel_BuildCutTab_46 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.46");
        public static string DieCutPanel_BuildCutTab_47 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.47");
        public static string DieCutPanel_BuildCutTab_48 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.48");
        /// <summary>
        /// The BuildCutTab run continues with the same one-line shape. Every member in it is a
        /// read-only property without parameters, so a caller never passes anything and cannot
        /// change the key.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_49 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.49");
        public static string DieCutPanel_BuildCutTab_50 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.50");
        public static string DieCutPanel_BuildCutTab_51 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.51");
        public static string DieCutPanel_BuildCutTab_52 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.52");
        public static string DieCutPanel_BuildCutTab_53 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.53");
        public static string DieCutPanel_BuildCutTab_54 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.54");
        public static string DieCutPanel_BuildCutTab_55 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.55");
        public static string DieCutPanel_BuildCutTab_56 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.56");
        public static string DieCutPanel_BuildCutTab_57 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.57");
        public static string DieCutPanel_BuildCutTab_58 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.58");
        public static string DieCutPanel_BuildCutTab_59 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.59");
        public static string DieCutPanel_BuildCutTab_60 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.60");
        public static string DieCutPanel_BuildCutTab_61 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.61");
        /// <summary>
        /// This is the last BuildCutTab entry, and it ends the run at 62. The next member starts a
        /// new key group whose middle segment stays DieCutPanel but whose method-style segment
        /// changes.
        /// </summary>
        public static string DieCutPanel_BuildCutTab_62 => TextStore.Get("DieCut.DieCutPanel.BuildCutTab.62");
        /// <summary>
        /// The first member of a group carries no suffix, and its key carries none either.
        /// DieCutPanel_BuildCmykGrid reads "DieCut.DieCutPanel.BuildCmykGrid". The next member is
        /// _2 with key ending ".2", and this group has no _1.
        /// </summary>
        public static string DieCutPanel_BuildCmykGrid => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid");
        public static string DieCutPanel_BuildCmykGrid_2 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.2");
        public static string DieCutPanel_BuildCmykGrid_3 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.3");
        public static string DieCutPanel_BuildCmykGrid_4 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.4");
        /// <summary>
        /// The BuildCmykGrid group runs from the unsuffixed key through .11, so it holds eleven
        /// properties. Each one is a plain TextStore.Get call with no arguments.
        /// </summary>
        public static string DieCutPanel_BuildCmykGrid_5 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.5");
        public static string DieCutPanel_BuildCmykGrid_6 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.6");
        public static string DieCutPanel_BuildCmykGrid_7 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.7");
        public static string DieCutPanel_BuildCmykGrid_8 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.8");
        public static string DieCutPanel_BuildCmykGrid_9 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.9");
        public static string DieCutPanel_BuildCmykGrid_10 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.10");
        public static string DieCutPanel_BuildCmykGrid_11 => TextStore.Get("DieCut.DieCutPanel.BuildCmykGrid.11");
        /// <summary>
        /// The BuildSheetTab group follows the same unsuffixed-first rule. The unsuffixed key plus
        /// suffixes 2 through 44 give 44 properties in a row, all of them plain Get lookups.
        /// </summary>
        public static string DieCutPanel_BuildSheetTab => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab");
        public static string DieCutPanel_BuildSheetTab_2 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.2");
        public static string DieCutPanel_BuildSheetTab_3 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.3");
        public static string DieCutPanel_BuildSheetTab_4 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.4");
        public static string DieCutPanel_BuildSheetTab_5 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.5");
        public static string DieCutPanel_BuildSheetTab_6 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.6");
        public static string DieCutPanel_BuildSheetTab_7 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.7");
        public static string DieCutPanel_BuildSheetTab_8 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.8");
        public static string DieCutPanel_BuildSheetTab_9 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.9");
        public static string DieCutPanel_BuildSheetTab_10 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.10");
        public static string DieCutPanel_BuildSheetTab_11 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.11");
        public static string DieCutPanel_BuildSheetTab_12 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.12");
        public static string DieCutPanel_BuildSheetTab_13 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.13");
        public static string DieCutPanel_BuildSheetTab_14 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.14");
        public static string DieCutPanel_BuildSheetTab_15 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.15");
        public static string DieCutPanel_BuildSheetTab_16 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.16");
        public static string DieCutPanel_BuildSheetTab_17 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.17");
        public static string DieCutPanel_BuildSheetTab_18 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.18");
        public static string DieCutPanel_BuildSheetTab_19 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.19");
        public static string DieCutPanel_BuildSheetTab_20 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.20");
        public static string DieCutPanel_BuildSheetTab_21 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.21");
        public static string DieCutPanel_BuildSheetTab_22 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.22");
        /// <summary>
        /// The rule still holds in the middle of the group. DieCutPanel_BuildSheetTab_23 maps to
        /// "DieCut.DieCutPanel.BuildSheetTab.23", turning the two underscores after DieCutPanel
        /// into dots.
        /// </summary>
        public static string DieCutPanel_BuildSheetTab_23 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.23");
        public static string DieCutPanel_BuildSheetTab_24 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.24");
        public static string DieCutPanel_BuildSheetTab_25 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.25");
        public static string DieCutPanel_BuildSheetTab_26 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.26");
        public static string DieCutPanel_BuildSheetTab_27 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.27");
        public static string DieCutPanel_BuildSheetTab_28 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.28");
        public static string DieCutPanel_BuildSheetTab_29 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.29");
        public static string DieCutPanel_BuildSheetTab_30 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.30");
        public static string DieCutPanel_BuildSheetTab_31 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.31");
        public static string DieCutPanel_BuildSheetTab_32 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.32");
        public static string DieCutPanel_BuildSheetTab_33 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.33");
        public static string DieCutPanel_BuildSheetTab_34 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.34");
        public static string DieCutPanel_BuildSheetTab_35 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.35");
        public static string DieCutPanel_BuildSheetTab_36 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.36");
        public static string DieCutPanel_BuildSheetTab_37 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.37");
        public static string DieCutPanel_BuildSheetTab_38 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.38");
        public static string DieCutPanel_BuildSheetTab_39 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.39");
        public static string DieCutPanel_BuildSheetTab_40 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.40");
        public static string DieCutPanel_BuildSheetTab_41 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.41");
        public static string DieCutPanel_BuildSheetTab_42 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.42");
        public static string DieCutPanel_BuildSheetTab_43 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.43");
        public static string DieCutPanel_BuildSheetTab_44 => TextStore.Get("DieCut.DieCutPanel.BuildSheetTab.44");
        /// <summary>
        /// The BuildStickersTab group has six keys: the unsuffixed one and suffixes 2 through 6.
        /// All of them are plain properties.
        /// </summary>
        public static string DieCutPanel_BuildStickersTab => TextStore.Get("DieCut.DieCutPanel.BuildStickersTab");
        public static string DieCutPanel_BuildStickersTab_2 => TextStore.Get("DieCut.DieCutPanel.BuildStickersTab.2");
        public static string DieCutPanel_BuildStickersTab_3 => TextStore.Get("DieCut.DieCutPanel.BuildStickersTab.3");
        public static string DieCutPanel_BuildStickersTab_4 => TextStore.Get("DieCut.DieCutPanel.BuildStickersTab.4");
        public static string DieCutPanel_BuildStickersTab_5 => TextStore.Get("DieCut.DieCutPanel.BuildStickersTab.5");
        public static string DieCutPanel_BuildStickersTab_6 => TextStore.Get("DieCut.DieCutPanel.BuildStickersTab.6");
        /// <summary>
        /// The BuildFooter group has eight keys: the unsuffixed one and suffixes 2 through 8. Like
        /// the groups before it, it contains no formatted members.
        /// </summary>
        public static string DieCutPanel_BuildFooter => TextStore.Get("DieCut.DieCutPanel.BuildFooter");
        public static string DieCutPanel_BuildFooter_2 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.2");
        public static string DieCutPanel_BuildFooter_3 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.3");
        public static string DieCutPanel_BuildFooter_4 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.4");
        public static string DieCutPanel_BuildFooter_5 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.5");
        public static string DieCutPanel_BuildFooter_6 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.6");
        public static string DieCutPanel_BuildFooter_7 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.7");
        public static string DieCutPanel_BuildFooter_8 => TextStore.Get("DieCut.DieCutPanel.BuildFooter.8");
        /// <summary>
        /// The UpdateExportExtras group has only two keys, the unsuffixed one and .2, both fetched
        /// with TextStore.Get.
        /// </summary>
        public static string DieCutPanel_UpdateExportExtras => TextStore.Get("DieCut.DieCutPanel.UpdateExportExtras");
        public static string DieCutPanel_UpdateExportExtras_2 => TextStore.Get("DieCut.DieCutPanel.UpdateExportExtras.2");
        /// <summary>
        /// This is the first member that takes an argument, so it is a method rather than a
        /// property. It passes its key and a0 to TextStore.Format. Because a0 is typed object, a
        /// number or other value type is boxed at the call, and the nullable context makes a null
        /// argument a compiler warning.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries", a0);
        /// <summary>
        /// Plain properties and formatting methods are mixed within the UpdateSummaries numbering.
        /// Each key chooses independently whether it takes arguments, so _2 is read without
        /// parentheses while _1 and _3 must be called.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_2 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.2");
        public static string DieCutPanel_UpdateSummaries_3(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.3", a0);
        public static string DieCutPanel_UpdateSummaries_4 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.4");
        public static string DieCutPanel_UpdateSummaries_5 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.5");
        public static string DieCutPanel_UpdateSummaries_6 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.6");
        /// <summary>
        /// The four arguments go to TextStore.Format positionally, a0 first and a3 last. A caller
        /// that swaps two values, for instance passing (width, height) where (height, width) was
        /// meant, compiles without complaint and only produces differently ordered text.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_7(object a0, object a1, object a2, object a3) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.7", a0, a1, a2, a3);
        public static string DieCutPanel_UpdateSummaries_8(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.8", a0);
        public static string DieCutPanel_UpdateSummaries_9 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.9");
        public static string DieCutPanel_UpdateSummaries_10(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.10", a0);
        public static string DieCutPanel_UpdateSummaries_11(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.11", a0);
        /// <summary>
        /// This method takes three arguments, forwarded in the order a0, a1, a2. The parameter
        /// names carry no meaning, so the order a caller passes is the only link to the stored
        /// text.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_12(object a0, object a1, object a2) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.12", a0, a1, a2);
        public static string DieCutPanel_UpdateSummaries_13 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.13");
        public static string DieCutPanel_UpdateSummaries_14 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.14");
        public static string DieCutPanel_UpdateSummaries_15 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.15");
        /// <summary>
        /// This method takes two arguments and forwards them unchanged after the key. Its result is
        /// a freshly produced string on every call, since nothing here caches it.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_16(object a0, object a1) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.16", a0, a1);
        public static string DieCutPanel_UpdateSummaries_17(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.17", a0);
        public static string DieCutPanel_UpdateSummaries_18 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.18");
        public static string DieCutPanel_UpdateSummaries_19 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.19");
        public static string DieCutPanel_UpdateSummaries_20(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.20", a0);
        public static string DieCutPanel_UpdateSummaries_21 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.21");
        public static string DieCutPanel_UpdateSummaries_22 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.22");
        /// <summary>
        /// Turning a property like _24 into a method like this one, or the other way round, changes
        /// the call syntax. Every caller would then need parentheses and arguments added or removed
        /// to compile.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_23(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.23", a0);
        public static string DieCutPanel_UpdateSummaries_24 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.24");
        public static string DieCutPanel_UpdateSummaries_25(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.25", a0);
        public static string DieCutPanel_UpdateSummaries_26(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.26", a0);
        public static string DieCutPanel_UpdateSummaries_27 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.27");
        public static string DieCutPanel_UpdateSummaries_28 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.28");
        public static string DieCutPanel_UpdateSummaries_29 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.29");
        public static string DieCutPanel_UpdateSummaries_30(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.30", a0);
        public static string DieCutPanel_UpdateSummaries_31 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.31");
        /// <summary>
        /// This is another two-argument formatting member. Each argument is a separate object
        /// parameter rather than a params array, so the count a caller passes is fixed at exactly
        /// two.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_32(object a0, object a1) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.32", a0, a1);
        public static string DieCutPanel_UpdateSummaries_33 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.33");
        public static string DieCutPanel_UpdateSummaries_34(object a0) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.34", a0);
        public static string DieCutPanel_UpdateSummaries_35 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.35");
        public static string DieCutPanel_UpdateSummaries_36 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.36");
        /// <summary>
        /// This three-argument method sits between plain properties _36 and _38. Each member's
        /// shape is set by its own declaration and not by its neighbours.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_37(object a0, object a1, object a2) => TextStore.Format("DieCut.DieCutPanel.UpdateSummaries.37", a0, a1, a2);
        public static string DieCutPanel_UpdateSummaries_38 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.38");
        /// <summary>
        /// This is the last UpdateSummaries key, .39. Formatting members in this group take one to
        /// four arguments, and the rest are plain properties.
        /// </summary>
        public static string DieCutPanel_UpdateSummaries_39 => TextStore.Get("DieCut.DieCutPanel.UpdateSummaries.39");
        /// <summary>
        /// ParamRow is a single key with no numbered siblings in this class, so its member name
        /// ends at the segment name.
        /// </summary>
        public static string DieCutPanel_ParamRow => TextStore.Get("DieCut.DieCutPanel.ParamRow");
        /// <summary>
        /// The middle key segment comes from the member name too. DieCutGrip_Ctor reads
        /// "DieCut.DieCutGrip.Ctor", not a DieCutPanel key, even though it is declared among
        /// DieCutPanel members.
        /// </summary>
        public static string DieCutGrip_Ctor => TextStore.Get("DieCut.DieCutGrip.Ctor");
        public static string DieCutGrip_Ctor_2 => TextStore.Get("DieCut.DieCutGrip.Ctor.2");
        /// <summary>
        /// The ShowResult group starts unsuffixed and mixes plain properties with a one-argument
        /// Format member at .6.
        /// </summary>
        public static string DieCutPanel_ShowResult => TextStore.Get("DieCut.DieCutPanel.ShowResult");
        public static string DieCutPanel_ShowResult_2 => TextStore.Get("DieCut.DieCutPanel.ShowResult.2");
        public static string DieCutPanel_ShowResult_3 => TextStore.Get("DieCut.DieCutPanel.ShowResult.3");
        public static string DieCutPanel_ShowResult_4 => TextStore.Get("DieCut.DieCutPanel.ShowResult.4");
        public static string DieCutPanel_ShowResult_5 => TextStore.Get("DieCut.DieCutPanel.ShowResult.5");
        public static string DieCutPanel_ShowResult_6(object a0) => TextStore.Format("DieCut.DieCutPanel.ShowResult.6", a0);
        public static string DieCutPanel_ShowResult_7 => TextStore.Get("DieCut.DieCutPanel.ShowResult.7");
        /// <summary>
        /// Suffixes 11 and 12 are declared between 7 and 8. That order has no effect, because each
        /// member builds its own key string and TextStore is queried by key, not by position in
        /// this file.
        /// </summary>
        public static string DieCutPanel_ShowResult_11 => TextStore.Get("DieCut.DieCutPanel.ShowResult.11");
        public static string DieCutPanel_ShowResult_12 => TextStore.Get("DieCut.DieCutPanel.ShowResult.12");
        /// <summary>
        /// This one-argument formatting member keeps suffix .8 in both its name and its key,
        /// whatever place it has in the declaration order.
        /// </summary>
        public static string DieCutPanel_ShowResult_8(object a0) => TextStore.Format("DieCut.DieCutPanel.ShowResult.8", a0);
        public static string DieCutPanel_ShowResult_9 => TextStore.Get("DieCut.DieCutPanel.ShowResult.9");
        public static string DieCutPanel_ShowResult_10 => TextStore.Get("DieCut.DieCutPanel.ShowResult.10");
        /// <summary>
        /// The ShowStickerList group begins with a two-argument Format member whose key has no
        /// suffix. Callers must supply both values in order.
        /// </summary>
        public static string DieCutPanel_ShowStickerList(object a0, object a1) => TextStore.Format("DieCut.DieCutPanel.ShowStickerList", a0, a1);
        public static string DieCutPanel_ShowStickerList_2(object a0) => TextStore.Format("DieCut.DieCutPanel.ShowStickerList.2", a0);
        public static string DieCutPanel_ShowStickerList_3(object a0, object a1) => TextStore.Format("DieCut.DieCutPanel.ShowStickerList.3", a0, a1);
        public static string DieCutPanel_ShowStickerList_4(object a0) => TextStore.Format("DieCut.DieCutPanel.ShowStickerList.4", a0);
        public static string DieCutPanel_ShowStickerList_5 => TextStore.Get("DieCut.DieCutPanel.ShowStickerList.5");
        public static string DieCutPanel_ShowStickerList_6 => TextStore.Get("DieCut.DieCutPanel.ShowStickerList.6");
        /// <summary>
        /// This one-argument member sits between plain properties. Only suffixes 1 to 4 and 7 of
        /// this group take arguments.
        /// </summary>
        public static string DieCutPanel_ShowStickerList_7(object a0) => TextStore.Format("DieCut.DieCutPanel.ShowStickerList.7", a0);
        public static string DieCutPanel_ShowStickerList_8 => TextStore.Get("DieCut.DieCutPanel.ShowStickerList.8");
        public static string DieCutPanel_ShowStickerList_9 => TextStore.Get("DieCut.DieCutPanel.ShowStickerList.9");
        public static string DieCutPanel_ShowStickerList_10 => TextStore.Get("DieCut.DieCutPanel.ShowStickerList.10");
        /// <summary>
        /// This is the final member of DieCut in this file, key
        /// "DieCut.DieCutPanel.ShowStickerList.11", read with TextStore.Get like every other
        /// property here.
        /// </summary>
        public static string DieCutPanel_ShowStickerList_11 => TextStore.Get("DieCut.DieCutPanel.ShowStickerList.11");
    }
}
