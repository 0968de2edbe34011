/*
 * Serves UI text for the numbering, stickers and preflight panels, the flatten fixup and the block
 * catalog as static members, each of which reads one entry from TextStore by a fixed string key.
 * Members without arguments are properties that call TextStore.Get. Members with arguments are
 * methods that pass the key and their arguments to TextStore.Format. Each key is the enclosing
 * nested class name, then the component name, then the rest of the member name, joined with dots
 * where the member name has underscores. Nothing is cached here, so every read or call does a
 * fresh lookup.
 */
namespace VelvaZa.Localization {
    public static partial class Texts {
        public static partial class Numbering {
            /// <summary>
            /// The key is the member name with each underscore turned into a dot and prefixed with
            /// the nested class name: NumberingPanel_WarningBox_9 becomes
            /// "Numbering.NumberingPanel.WarningBox.9". Keys are string literals and are not built
            /// with nameof, so renaming a member keeps the old key. Editing a key string breaks the
            /// lookup unless TextStore has an entry under the new key.
            /// </summary>
            public static string NumberingPanel_WarningBox_9 => TextStore.Get("Numbering.NumberingPanel.WarningBox.9");
            public static string NumberingPanel_WarningBox_10 => TextStore.Get("Numbering.NumberingPanel.WarningBox.10");
            public static string NumberingPanel_WarningBox_11 => TextStore.Get("Numbering.NumberingPanel.WarningBox.11");
            /// <summary>
            /// Passes its two arguments to TextStore.Format in the order a0, a1. They are typed
            /// object, so value types such as counts are boxed on the way in. This unsuffixed key
            /// heads the SaveToAsync group, and the numbered keys _2 to _4 below it are plain
            /// properties.
            /// </summary>
            public static string NumberingPanel_SaveToAsync(object a0, object a1) => TextStore.Format("Numbering.NumberingPanel.SaveToAsync",a0,a1);
            public static string NumberingPanel_SaveToAsync_2 => TextStore.Get("Numbering.NumberingPanel.SaveToAsync.2");
            public static string NumberingPanel_SaveToAsync_3 => TextStore.Get("Numbering.NumberingPanel.SaveToAsync.3");
            public static string NumberingPanel_SaveToAsync_4 => TextStore.Get("Numbering.NumberingPanel.SaveToAsync.4");
            /// <summary>
            /// Takes one argument, which goes to TextStore.Format as a0 under the key
            /// "Numbering.NumberingPanel.FontItemText".
            /// </summary>
            public static string NumberingPanel_FontItemText(object a0) => TextStore.Format("Numbering.NumberingPanel.FontItemText",a0);
            /// <summary>
            /// Starts a group of three keys: the unsuffixed "Numbering.NumberingPanel.StyleWords",
            /// then ".2" and ".3". The same unsuffixed, _2, _3 pattern repeats for FontNoteText and
            /// FontErrorText.
            /// </summary>
            public static string NumberingPanel_StyleWords => TextStore.Get("Numbering.NumberingPanel.StyleWords");
            public static string NumberingPanel_StyleWords_2 => TextStore.Get("Numbering.NumberingPanel.StyleWords.2");
            public static string NumberingPanel_StyleWords_3 => TextStore.Get("Numbering.NumberingPanel.StyleWords.3");
            public static string NumberingPanel_FontNoteText => TextStore.Get("Numbering.NumberingPanel.FontNoteText");
            public static string NumberingPanel_FontNoteText_2 => TextStore.Get("Numbering.NumberingPanel.FontNoteText.2");
            public static string NumberingPanel_FontNoteText_3 => TextStore.Get("Numbering.NumberingPanel.FontNoteText.3");
            public static string NumberingPanel_FontErrorText => TextStore.Get("Numbering.NumberingPanel.FontErrorText");
            public static string NumberingPanel_FontErrorText_2 => TextStore.Get("Numbering.NumberingPanel.FontErrorText.2");
            public static string NumberingPanel_FontErrorText_3 => TextStore.Get("Numbering.NumberingPanel.FontErrorText.3");
            /// <summary>
            /// StickersPanel entries sit inside the Numbering class, so their keys start with
            /// "Numbering.StickersPanel". Moving the member to another nested class would not
            /// change its key, because the key is a literal.
            /// </summary>
            public static string StickersPanel_open => TextStore.Get("Numbering.StickersPanel.open");
            /// <summary>
            /// Mixed-case member names keep their case in the key, so this reads
            /// "Numbering.StickersPanel.openEmpty".
            /// </summary>
            public static string StickersPanel_openEmpty => TextStore.Get("Numbering.StickersPanel.openEmpty");
            /// <summary>
            /// The Ctor group runs from the unsuffixed key through _6, with no gaps in the
            /// numbering.
            /// </summary>
            public static string StickersPanel_Ctor => TextStore.Get("Numbering.StickersPanel.Ctor");
            public static string StickersPanel_Ctor_2 => TextStore.Get("Numbering.StickersPanel.Ctor.2");
            public static string StickersPanel_Ctor_3 => TextStore.Get("Numbering.StickersPanel.Ctor.3");
            public static string StickersPanel_Ctor_4 => TextStore.Get("Numbering.StickersPanel.Ctor.4");
            public static string StickersPanel_Ctor_5 => TextStore.Get("Numbering.StickersPanel.Ctor.5");
            public static string StickersPanel_Ctor_6 => TextStore.Get("Numbering.StickersPanel.Ctor.6");
            /// <summary>
            /// SetDocument has an unsuffixed key and a ".2" key, both read through TextStore.Get.
            /// </summary>
            public static string StickersPanel_SetDocument => TextStore.Get("Numbering.StickersPanel.SetDocument");
            public static string StickersPanel_SetDocument_2 => TextStore.Get("Numbering.StickersPanel.SetDocument.2");
            /// <summary>
            /// The alignment group has one heading key (alignBox), three option keys for left,
            /// center and right, and a note key. Each is a separate lookup.
            /// </summary>
            public static string NumberingPanel_alignBox => TextStore.Get("Numbering.NumberingPanel.alignBox");
            public static string NumberingPanel_alignLeft => TextStore.Get("Numbering.NumberingPanel.alignLeft");
            public static string NumberingPanel_alignCenter => TextStore.Get("Numbering.NumberingPanel.alignCenter");
            public static string NumberingPanel_alignRight => TextStore.Get("Numbering.NumberingPanel.alignRight");
            public static string NumberingPanel_alignNote => TextStore.Get("Numbering.NumberingPanel.alignNote");
            /// <summary>
            /// zeros and zerosOff are separate keys, so each of the two texts can be changed in the
            /// store on its own.
            /// </summary>
            public static string NumberingPanel_zeros => TextStore.Get("Numbering.NumberingPanel.zeros");
            public static string NumberingPanel_zerosOff => TextStore.Get("Numbering.NumberingPanel.zerosOff");
            public static string NumberingPanel_fieldPick => TextStore.Get("Numbering.NumberingPanel.fieldPick");
            /// <summary>
            /// Takes one argument, passed as a0 under "Numbering.NumberingPanel.fieldItem".
            /// </summary>
            public static string NumberingPanel_fieldItem(object a0) => TextStore.Format("Numbering.NumberingPanel.fieldItem",a0);
            /// <summary>
            /// addField and removeField are independent keys, looked up through TextStore.Get like
            /// every other parameterless member here.
            /// </summary>
            public static string NumberingPanel_addField => TextStore.Get("Numbering.NumberingPanel.addField");
            public static string NumberingPanel_removeField => TextStore.Get("Numbering.NumberingPanel.removeField");
            public static string NumberingPanel_fieldsNote => TextStore.Get("Numbering.NumberingPanel.fieldsNote");
            public static string NumberingPanel_same => TextStore.Get("Numbering.NumberingPanel.same");
            /// <summary>
            /// rotBox heads the rotation group. In rot0 to rot270 the digits are part of the member
            /// name, not a numeric suffix, so the key for rot90 is "Numbering.NumberingPanel.rot90"
            /// with no extra dot.
            /// </summary>
            public static string NumberingPanel_rotBox => TextStore.Get("Numbering.NumberingPanel.rotBox");
            public static string NumberingPanel_rot0 => TextStore.Get("Numbering.NumberingPanel.rot0");
            public static string NumberingPanel_rot90 => TextStore.Get("Numbering.NumberingPanel.rot90");
            public static string NumberingPanel_rot180 => TextStore.Get("Numbering.NumberingPanel.rot180");
            public static string NumberingPanel_rot270 => TextStore.Get("Numbering.NumberingPanel.rot270");
            /// <summary>
            /// Passes a0 and a1 in that order to TextStore.Format under
            /// "Numbering.NumberingPanel.warnField".
            /// </summary>
            public static string NumberingPanel_warnField(object a0, object a1) => TextStore.Format("Numbering.NumberingPanel.warnField",a0,a1);
            /// <summary>
            /// toImpose and toImposeNote are two separate keys. The second is not a numbered
            /// variant of the first, since it has no dot before Note.
            /// </summary>
            public static string NumberingPanel_toImpose => TextStore.Get("Numbering.NumberingPanel.toImpose");
            public static string NumberingPanel_toImposeNote => TextStore.Get("Numbering.NumberingPanel.toImposeNote");
            /// <summary>
            /// Last entry of the Numbering class, with the key
            /// "Numbering.NumberingPanel.deleteLast".
            /// </summary>
            public static string NumberingPanel_deleteLast => TextStore.Get("Numbering.NumberingPanel.deleteLast");
        }
        public static partial class Preflight {
            /// <summary>
            /// Every key in the Preflight class starts with "Preflight.", followed by the component
            /// name taken from the member prefix, for example "Preflight.PreflightPanel.run".
            /// </summary>
            public static string PreflightPanel_run => TextStore.Get("Preflight.PreflightPanel.run");
            public static string PreflightPanel_fix => TextStore.Get("Preflight.PreflightPanel.fix");
            public static string PreflightPanel_cancel => TextStore.Get("Preflight.PreflightPanel.cancel");
            public static string PreflightPanel_openOut => TextStore.Get("Preflight.PreflightPanel.openOut");
            public static string PreflightPanel_showReport => TextStore.Get("Preflight.PreflightPanel.showReport");
            public static string PreflightPanel_showInFolder => TextStore.Get("Preflight.PreflightPanel.showInFolder");
            public static string PreflightPanel_testSheet => TextStore.Get("Preflight.PreflightPanel.testSheet");
            public static string PreflightPanel_tech => TextStore.Get("Preflight.PreflightPanel.tech");
            /// <summary>
            /// This Ctor group starts at _2. No unsuffixed PreflightPanel_Ctor member is declared
            /// in this class, so the first key used is "Preflight.PreflightPanel.Ctor.2".
            /// </summary>
            public static string PreflightPanel_Ctor_2 => TextStore.Get("Preflight.PreflightPanel.Ctor.2");
            public static string PreflightPanel_Ctor_3 => TextStore.Get("Preflight.PreflightPanel.Ctor.3");
            public static string PreflightPanel_Ctor_4 => TextStore.Get("Preflight.PreflightPanel.Ctor.4");
            public static string PreflightPanel_Ctor_5 => TextStore.Get("Preflight.PreflightPanel.Ctor.5");
            public static string PreflightPanel_Ctor_6 => TextStore.Get("Preflight.PreflightPanel.Ctor.6");
            public static string PreflightPanel_Ctor_7 => TextStore.Get("Preflight.PreflightPanel.Ctor.7");
            public static string PreflightPanel_Ctor_8 => TextStore.Get("Preflight.PreflightPanel.Ctor.8");
            public static string PreflightPanel_Clear => TextStore.Get("Preflight.PreflightPanel.Clear");
            public static string PreflightPanel_Clear_2 => TextStore.Get("Preflight.PreflightPanel.Clear.2");
            /// <summary>
            /// A group can mix properties and methods. Clear and Clear_2 are properties, while
            /// Clear_3 is a method taking two arguments, so callers need parentheses and arguments
            /// only for the numbered variant.
            /// </summary>
            public static string PreflightPanel_Clear_3(object a0, object a1) => TextStore.Format("Preflight.PreflightPanel.Clear.3",a0,a1);
            public static string PreflightPanel_ReplaceInPlaceAsync => TextStore.Get("Preflight.PreflightPanel.ReplaceInPlaceAsync");
            /// <summary>
            /// UpdateOutLine and UpdateOutLine_2 each take one argument, which goes to
            /// TextStore.Format as a0.
            /// </summary>
            public static string PreflightPanel_UpdateOutLine(object a0) => TextStore.Format("Preflight.PreflightPanel.UpdateOutLine",a0);
            public static string PreflightPanel_UpdateOutLine_2(object a0) => TextStore.Format("Preflight.PreflightPanel.UpdateOutLine.2",a0);
            /// <summary>
            /// The RunChecksAsync group mixes forms. The unsuffixed key, _3 and _6 are properties.
            /// _2 and _4 take two arguments, and _5 and _7 take one.
            /// </summary>
            public static string PreflightPanel_RunChecksAsync => TextStore.Get("Preflight.PreflightPanel.RunChecksAsync");
            public static string PreflightPanel_RunChecksAsync_2(object a0, object a1) => TextStore.Format("Preflight.PreflightPanel.RunChecksAsync.2",a0,a1);
            public static string PreflightPanel_RunChecksAsync_3 => TextStore.Get("Preflight.PreflightPanel.RunChecksAsync.3");
            public static string PreflightPanel_RunChecksAsync_4(object a0, object a1) => TextStore.Format("Preflight.PreflightPanel.RunChecksAsync.4",a0,a1);
            public static string PreflightPanel_RunChecksAsync_5(object a0) => TextStore.Format("Preflight.PreflightPanel.RunChecksAsync.5",a0);
            public static string PreflightPanel_RunChecksAsync_6 => TextStore.Get("Preflight.PreflightPanel.RunChecksAsync.6");
            public static string PreflightPanel_RunChecksAsync_7(object a0) => TextStore.Format("Preflight.PreflightPanel.RunChecksAsync.7",a0);
            /// <summary>
            /// Sev, Sev_2 and Sev_3 are three plain keys read through TextStore.Get.
            /// </summary>
            public static string PreflightPanel_Sev => TextStore.Get("Preflight.PreflightPanel.Sev");
            public static string PreflightPanel_Sev_2 => TextStore.Get("Preflight.PreflightPanel.Sev.2");
            public static string PreflightPanel_Sev_3 => TextStore.Get("Preflight.PreflightPanel.Sev.3");
            public static string PreflightPanel_Show => TextStore.Get("Preflight.PreflightPanel.Show");
            /// <summary>
            /// Takes three arguments, passed in order a0, a1, a2. Reordering them at a call site
            /// changes which value lands in which slot of the stored text.
            /// </summary>
            public static string PreflightPanel_Show_2(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.Show.2",a0,a1,a2);
            public static string PreflightPanel_Show_3 => TextStore.Get("Preflight.PreflightPanel.Show.3");
            public static string PreflightPanel_Show_4(object a0) => TextStore.Format("Preflight.PreflightPanel.Show.4",a0);
            public static string PreflightPanel_Show_5 => TextStore.Get("Preflight.PreflightPanel.Show.5");
            public static string PreflightPanel_Show_6(object a0) => TextStore.Format("Preflight.PreflightPanel.Show.6",a0);
            public static string PreflightPanel_Show_7(object a0) => TextStore.Format("Preflight.PreflightPanel.Show.7",a0);
            public static string PreflightPanel_Show_8 => TextStore.Get("Preflight.PreflightPanel.Show.8");
            public static string PreflightPanel_Show_9(object a0) => TextStore.Format("Preflight.PreflightPanel.Show.9",a0);
            /// <summary>
            /// The RunFixAsync group has ten keys. The unsuffixed key, _2 and _9 are properties,
            /// and the rest are methods taking one to three arguments, as each signature shows.
            /// </summary>
            public static string PreflightPanel_RunFixAsync => TextStore.Get("Preflight.PreflightPanel.RunFixAsync");
            public static string PreflightPanel_RunFixAsync_2 => TextStore.Get("Preflight.PreflightPanel.RunFixAsync.2");
            public static string PreflightPanel_RunFixAsync_3(object a0) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.3",a0);
            public static string PreflightPanel_RunFixAsync_4(object a0) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.4",a0);
            /// <summary>
            /// Takes three arguments, passed as a0, a1, a2 under
            /// "Preflight.PreflightPanel.RunFixAsync.5". RunFixAsync_8 and RunFixAsync_10 take
            /// three arguments in the same way.
            /// </summary>
            public static string PreflightPanel_RunFixAsync_5(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.5",a0,a1,a2);
            public static string PreflightPanel_RunFixAsync_6(object a0, object a1) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.6",a0,a1);
            public static string PreflightPanel_RunFixAsync_7(object a0) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.7",a0);
            public static string PreflightPanel_RunFixAsync_8(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.8",a0,a1,a2);
            public static string PreflightPanel_RunFixAsync_9 => TextStore.Get("Preflight.PreflightPanel.RunFixAsync.9");
            public static string PreflightPanel_RunFixAsync_10(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.RunFixAsync.10",a0,a1,a2);
            /// <summary>
            /// StatusRu has eight keys, from the unsuffixed one through ".8", all read without
            /// arguments.
            /// </summary>
            public static string PreflightPanel_StatusRu => TextStore.Get("Preflight.PreflightPanel.StatusRu");
            public static string PreflightPanel_StatusRu_2 => TextStore.Get("Preflight.PreflightPanel.StatusRu.2");
            public static string PreflightPanel_StatusRu_3 => TextStore.Get("Preflight.PreflightPanel.StatusRu.3");
            public static string PreflightPanel_StatusRu_4 => TextStore.Get("Preflight.PreflightPanel.StatusRu.4");
            public static string PreflightPanel_StatusRu_5 => TextStore.Get("Preflight.PreflightPanel.StatusRu.5");
            public static string PreflightPanel_StatusRu_6 => TextStore.Get("Preflight.PreflightPanel.StatusRu.6");
            public static string PreflightPanel_StatusRu_7 => TextStore.Get("Preflight.PreflightPanel.StatusRu.7");
            public static string PreflightPanel_StatusRu_8 => TextStore.Get("Preflight.PreflightPanel.StatusRu.8");
            /// <summary>
            /// FlattenFixup keys are grouped under Preflight, so this one reads
            /// "Preflight.FlattenFixup.None".
            /// </summary>
            public static string FlattenFixup_None => TextStore.Get("Preflight.FlattenFixup.None");
            /// <summary>
            /// Takes one argument, passed as a0 under "Preflight.FlattenFixup.Library". Unreadable,
            /// Unread, UnreadNote, Done and Would take one argument in the same way.
            /// </summary>
            public static string FlattenFixup_Library(object a0) => TextStore.Format("Preflight.FlattenFixup.Library",a0);
            public static string FlattenFixup_Encrypted => TextStore.Get("Preflight.FlattenFixup.Encrypted");
            public static string FlattenFixup_Unreadable(object a0) => TextStore.Format("Preflight.FlattenFixup.Unreadable",a0);
            public static string FlattenFixup_UnreadableFile => TextStore.Get("Preflight.FlattenFixup.UnreadableFile");
            /// <summary>
            /// SamePath and Remains are plain lookups with no arguments.
            /// </summary>
            public static string FlattenFixup_SamePath => TextStore.Get("Preflight.FlattenFixup.SamePath");
            public static string FlattenFixup_Unread(object a0) => TextStore.Format("Preflight.FlattenFixup.Unread",a0);
            public static string FlattenFixup_UnreadNote(object a0) => TextStore.Format("Preflight.FlattenFixup.UnreadNote",a0);
            public static string FlattenFixup_Done(object a0) => TextStore.Format("Preflight.FlattenFixup.Done",a0);
            /// <summary>
            /// Takes three arguments, passed in order a0, a1, a2 under
            /// "Preflight.FlattenFixup.Partial".
            /// </summary>
            public static string FlattenFixup_Partial(object a0, object a1, object a2) => TextStore.Format("Preflight.FlattenFixup.Partial",a0,a1,a2);
            public static string FlattenFixup_Remains => TextStore.Get("Preflight.FlattenFixup.Remains");
            public static string FlattenFixup_Would(object a0) => TextStore.Format("Preflight.FlattenFixup.Would",a0);
            /// <summary>
            /// Takes two arguments, passed in order a0, a1 under "Preflight.FlattenFixup.Page".
            /// </summary>
            public static string FlattenFixup_Page(object a0, object a1) => TextStore.Format("Preflight.FlattenFixup.Page",a0,a1);
            /// <summary>
            /// The ReportText group has nine keys. The _4 and _6 variants are properties, and the
            /// others take between one and four arguments.
            /// </summary>
            public static string PreflightPanel_ReportText(object a0) => TextStore.Format("Preflight.PreflightPanel.ReportText",a0);
            public static string PreflightPanel_ReportText_2(object a0) => TextStore.Format("Preflight.PreflightPanel.ReportText.2",a0);
            public static string PreflightPanel_ReportText_3(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.ReportText.3",a0,a1,a2);
            public static string PreflightPanel_ReportText_4 => TextStore.Get("Preflight.PreflightPanel.ReportText.4");
            public static string PreflightPanel_ReportText_5(object a0) => TextStore.Format("Preflight.PreflightPanel.ReportText.5",a0);
            public static string PreflightPanel_ReportText_6 => TextStore.Get("Preflight.PreflightPanel.ReportText.6");
            public static string PreflightPanel_ReportText_7(object a0, object a1, object a2) => TextStore.Format("Preflight.PreflightPanel.ReportText.7",a0,a1,a2);
            public static string PreflightPanel_ReportText_8(object a0) => TextStore.Format("Preflight.PreflightPanel.ReportText.8",a0);
            /// <summary>
            /// Takes four arguments, the most of any member in this class, passed in order a0, a1,
            /// a2, a3 under "Preflight.PreflightPanel.ReportText.9".
            /// </summary>
            public static string PreflightPanel_ReportText_9(object a0, object a1, object a2, object a3) => TextStore.Format("Preflight.PreflightPanel.ReportText.9",a0,a1,a2,a3);
            /// <summary>
            /// GenerateTestSheetAsync has three keys. Only _2 takes an argument, a0.
            /// </summary>
            public static string PreflightPanel_GenerateTestSheetAsync => TextStore.Get("Preflight.PreflightPanel.GenerateTestSheetAsync");
            public static string PreflightPanel_GenerateTestSheetAsync_2(object a0) => TextStore.Format("Preflight.PreflightPanel.GenerateTestSheetAsync.2",a0);
            public static string PreflightPanel_GenerateTestSheetAsync_3 => TextStore.Get("Preflight.PreflightPanel.GenerateTestSheetAsync.3");
            /// <summary>
            /// BuiltinOperators has eleven keys, from the unsuffixed one through ".11". None take
            /// arguments.
            /// </summary>
            public static string BlockCatalog_BuiltinOperators => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators");
            public static string BlockCatalog_BuiltinOperators_2 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.2");
            public static string BlockCatalog_BuiltinOperators_3 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.3");
            public static string BlockCatalog_BuiltinOperators_4 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.4");
            public static string BlockCatalog_BuiltinOperators_5 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.5");
            public static string BlockCatalog_BuiltinOperators_6 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.6");
            public static string BlockCatalog_BuiltinOperators_7 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.7");
            public static string BlockCatalog_BuiltinOperators_8 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.8");
            public static string BlockCatalog_BuiltinOperators_9 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.9");
            public static string BlockCatalog_BuiltinOperators_10 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.10");
            public static string BlockCatalog_BuiltinOperators_11 => TextStore.Get("Preflight.BlockCatalog.BuiltinOperators.11");
            /// <summary>
            /// BuiltinSifters has seven keys, from the unsuffixed one through ".7", each read with
            /// TextStore.Get.
            /// </summary>
            public static string BlockCatalog_BuiltinSifters => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters");
            public static string BlockCatalog_BuiltinSifters_2 => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters.2");
            public static string BlockCatalog_BuiltinSifters_3 => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters.3");
            public static string BlockCatalog_BuiltinSifters_4 => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters.4");
            public static string BlockCatalog_BuiltinSifters_5 => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters.5");
            public static string BlockCatalog_BuiltinSifters_6 => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters.6");
            public static string BlockCatalog_BuiltinSifters_7 => TextStore.Get("Preflight.BlockCatalog.BuiltinSifters.7");
            /// <summary>
            /// BuiltinAnalyzers has twenty-three keys, from the unsuffixed one through ".23". None
            /// take arguments.
            /// </summary>
            public static string BlockCatalog_BuiltinAnalyzers => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers");
            public static string BlockCatalog_BuiltinAnalyzers_2 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.2");
            public static string BlockCatalog_BuiltinAnalyzers_3 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.3");
            public static string BlockCatalog_BuiltinAnalyzers_4 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.4");
            public static string BlockCatalog_BuiltinAnalyzers_5 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.5");
            public static string BlockCatalog_BuiltinAnalyzers_6 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.6");
            public static string BlockCatalog_BuiltinAnalyzers_7 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.7");
            public static string BlockCatalog_BuiltinAnalyzers_8 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.8");
            public static string BlockCatalog_BuiltinAnalyzers_9 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.9");
            public static string BlockCatalog_BuiltinAnalyzers_10 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.10");
            public static string BlockCatalog_BuiltinAnalyzers_11 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.11");
            public static string BlockCatalog_BuiltinAnalyzers_12 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.12");
            public static string BlockCatalog_BuiltinAnalyzers_13 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.13");
            public static string BlockCatalog_BuiltinAnalyzers_14 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.14");
            public static string BlockCatalog_BuiltinAnalyzers_15 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.15");
            public static string BlockCatalog_BuiltinAnalyzers_16 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.16");
            public static string BlockCatalog_BuiltinAnalyzers_17 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.17");
            public static string BlockCatalog_BuiltinAnalyzers_18 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.18");
            public static string BlockCatalog_BuiltinAnalyzers_19 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.19");
            public static string BlockCatalog_BuiltinAnalyzers_20 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.20");
            public static string BlockCatalog_BuiltinAnalyzers_21 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.21");
            public static string BlockCatalog_BuiltinAnalyzers_22 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.22");
            public static string BlockCatalog_BuiltinAnalyzers_23 => TextStore.Get("Preflight.BlockCatalog.BuiltinAnalyzers.23");
            /// <summary>
            /// BuiltinFixups also has twenty-three keys, from the unsuffixed one through ".23", all
            /// read without arguments.
            /// </summary>
            public static string BlockCatalog_BuiltinFixups => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups");
            public static string BlockCatalog_BuiltinFixups_2 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.2");
            public static string BlockCatalog_BuiltinFixups_3 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.3");
            public static string BlockCatalog_BuiltinFixups_4 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.4");
            public static string BlockCatalog_BuiltinFixups_5 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.5");
            public static string BlockCatalog_BuiltinFixups_6 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.6");
            public static string BlockCatalog_BuiltinFixups_7 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.7");
            public static string BlockCatalog_BuiltinFixups_8 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.8");
            public static string BlockCatalog_BuiltinFixups_9 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.9");
            public static string BlockCatalog_BuiltinFixups_10 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.10");
            public static string BlockCatalog_BuiltinFixups_11 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.11");
            public static string BlockCatalog_BuiltinFixups_12 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.12");
            public static string BlockCatalog_BuiltinFixups_13 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.13");
            public static string BlockCatalog_BuiltinFixups_14 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.14");
            public static string BlockCatalog_BuiltinFixups_15 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.15");
            public static string BlockCatalog_BuiltinFixups_16 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.16");
            public static string BlockCatalog_BuiltinFixups_17 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.17");
            public static string BlockCatalog_BuiltinFixups_18 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.18");
            public static string BlockCatalog_BuiltinFixups_19 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.19");
            public static string BlockCatalog_BuiltinFixups_20 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.20");
            public static string BlockCatalog_BuiltinFixups_21 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.21");
            public static string BlockCatalog_BuiltinFixups_22 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.22");
            /// <summary>
            /// Last member of the Preflight class, with the key
            /// "Preflight.BlockCatalog.BuiltinFixups.23".
            /// </summary>
            public static string BlockCatalog_BuiltinFixups_23 => TextStore.Get("Preflight.BlockCatalog.BuiltinFixups.23");
        }
    }
}
