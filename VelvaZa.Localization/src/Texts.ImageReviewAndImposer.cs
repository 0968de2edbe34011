/*
 * Serves display texts as static members grouped under Texts.Images and Texts.Impose, each a thin
 * wrapper that passes a fixed dotted key to TextStore. Members without parameters are properties
 * that call TextStore.Get on every read. Members with parameters are methods that call
 * TextStore.Format with the key followed by their arguments in declared order. No state is held
 * here. The literal key is the only link to the stored text, and it is built from the nested class
 * name, the name before the underscore, the rest of the member name and an optional number.
 */
namespace VelvaZa.Localization
{
    public static partial class Texts
    {
        public static partial class Images
        {
            /// <summary>
            /// The six values go to TextStore.Format right after the key, a0 first and a5 last, so
            /// the position of each argument at the call site decides where it lands. All
            /// parameters are typed object, so any value compiles here, and an int or double passed
            /// in is boxed on the way.
            /// </summary>
            public static string ImageReviewText_Title_3(object a0, object a1, object a2, object a3, object a4, object a5) => TextStore.Format("Images.ImageReviewText.Title.3", a0, a1, a2, a3, a4, a5);
            /// <summary>
            /// As an expression-bodied property, the getter calls TextStore.Get again on each read
            /// and caches nothing. Callers get whatever the store returns at that moment. Copying
            /// the result into a long-lived field would keep that one value instead.
            /// </summary>
            public static string ImageReviewText_Occurrences => TextStore.Get("Images.ImageReviewText.Occurrences");
            /// <summary>
            /// The numbered variants map from name to key mechanically.
            /// ImageReviewText_Occurrences_2 becomes Images.ImageReviewText.Occurrences.2: the
            /// enclosing class Images gives the first segment and each underscore turns into a dot.
            /// Use this rule to find the matching entry in the text store.
            /// </summary>
            public static string ImageReviewText_Occurrences_2 => TextStore.Get("Images.ImageReviewText.Occurrences.2");
            public static string ImageReviewText_Occurrences_3 => TextStore.Get("Images.ImageReviewText.Occurrences.3");
            public static string ImageReviewText_Occurrences_4 => TextStore.Get("Images.ImageReviewText.Occurrences.4");
            public static string ImageReviewText_Occurrences_5 => TextStore.Get("Images.ImageReviewText.Occurrences.5");
            /// <summary>
            /// In the Occurrences group, entries that insert values are methods calling Format and
            /// the rest are properties calling Get. Turning one kind into the other changes how
            /// each call site is written, because a property is read without parentheses and a
            /// method needs its arguments.
            /// </summary>
            public static string ImageReviewText_Occurrences_6(object a0, object a1) => TextStore.Format("Images.ImageReviewText.Occurrences.6", a0, a1);
            public static string ImageReviewText_Occurrences_7 => TextStore.Get("Images.ImageReviewText.Occurrences.7");
            public static string ImageReviewText_Occurrences_8 => TextStore.Get("Images.ImageReviewText.Occurrences.8");
            /// <summary>
            /// Only the literal key reaches TextStore. Renaming this member therefore leaves the
            /// lookup unchanged. Editing the literal changes which entry is requested while the C#
            /// name stays the same, so name and key can drift apart without any compiler warning.
            /// </summary>
            public static string ImageReviewText_Occurrences_9(object a0, object a1, object a2) => TextStore.Format("Images.ImageReviewText.Occurrences.9", a0, a1, a2);
            public static string ImageReviewText_Occurrences_10 => TextStore.Get("Images.ImageReviewText.Occurrences.10");
            /// <summary>
            /// Four values travel in a0 to a3 order. The method neither checks, converts nor
            /// reorders them; it hands all four to Format unchanged.
            /// </summary>
            public static string ImageReviewText_Occurrences_11(object a0, object a1, object a2, object a3) => TextStore.Format("Images.ImageReviewText.Occurrences.11", a0, a1, a2, a3);
            /// <summary>
            /// This takes two values, like Occurrences_6. The two still request separate keys, .12
            /// and .6, so sharing a signature does not make them interchangeable.
            /// </summary>
            public static string ImageReviewText_Occurrences_12(object a0, object a1) => TextStore.Format("Images.ImageReviewText.Occurrences.12", a0, a1);
            public static string ImageReviewText_Occurrences_13 => TextStore.Get("Images.ImageReviewText.Occurrences.13");
            public static string ImageReviewText_Occurrences_14 => TextStore.Get("Images.ImageReviewText.Occurrences.14");
            public static string ImageReviewText_Occurrences_15 => TextStore.Get("Images.ImageReviewText.Occurrences.15");
            public static string ImageReviewText_Occurrences_16(object a0, object a1) => TextStore.Format("Images.ImageReviewText.Occurrences.16", a0, a1);
            /// <summary>
            /// CopiesNote follows the same split as Occurrences: the unsuffixed name and _2 are
            /// plain lookups, while _3 takes two values and goes through Format.
            /// </summary>
            public static string ImageReviewText_CopiesNote => TextStore.Get("Images.ImageReviewText.CopiesNote");
            public static string ImageReviewText_CopiesNote_2 => TextStore.Get("Images.ImageReviewText.CopiesNote.2");
            public static string ImageReviewText_CopiesNote_3(object a0, object a1) => TextStore.Format("Images.ImageReviewText.CopiesNote.3", a0, a1);
            /// <summary>
            /// There is one argument, and it is the only value after the key. The key has no
            /// numeric segment because the member name carries no suffix:
            /// Images.ImageReviewText.FaintNote.
            /// </summary>
            public static string ImageReviewText_FaintNote(object a0) => TextStore.Format("Images.ImageReviewText.FaintNote", a0);
            /// <summary>
            /// The Summary entries up to _7 take no arguments, and each read is a separate Get
            /// call. Building one summary from several of them means several lookups.
            /// </summary>
            public static string ImageReviewText_Summary => TextStore.Get("Images.ImageReviewText.Summary");
            public static string ImageReviewText_Summary_2 => TextStore.Get("Images.ImageReviewText.Summary.2");
            public static string ImageReviewText_Summary_3 => TextStore.Get("Images.ImageReviewText.Summary.3");
            public static string ImageReviewText_Summary_4 => TextStore.Get("Images.ImageReviewText.Summary.4");
            public static string ImageReviewText_Summary_5 => TextStore.Get("Images.ImageReviewText.Summary.5");
            public static string ImageReviewText_Summary_6 => TextStore.Get("Images.ImageReviewText.Summary.6");
            public static string ImageReviewText_Summary_7 => TextStore.Get("Images.ImageReviewText.Summary.7");
            /// <summary>
            /// Summary_8 is the only Summary entry that inserts a value, so it is a method. Its
            /// single argument goes to Format after the key Images.ImageReviewText.Summary.8.
            /// </summary>
            public static string ImageReviewText_Summary_8(object a0) => TextStore.Format("Images.ImageReviewText.Summary.8", a0);
            public static string ImageReviewText_NoIssues => TextStore.Get("Images.ImageReviewText.NoIssues");
            public static string ImageReviewText_NoIssues_2 => TextStore.Get("Images.ImageReviewText.NoIssues.2");
            /// <summary>
            /// The NoIssues group runs from a plain base lookup to _3, which forwards four values
            /// in order.
            /// </summary>
            public static string ImageReviewText_NoIssues_3(object a0, object a1, object a2, object a3) => TextStore.Format("Images.ImageReviewText.NoIssues.3", a0, a1, a2, a3);
            /// <summary>
            /// The key copies the member name exactly, Ru ending included:
            /// Images.ImageReviewText.CopyMarkRu.
            /// </summary>
            public static string ImageReviewText_CopyMarkRu => TextStore.Get("Images.ImageReviewText.CopyMarkRu");
            /// <summary>
            /// The second key segment changes here from ImageReviewText to ImageInfo, matching the
            /// part of the member name before the underscore. The first segment stays Images
            /// because the member still sits in the Images class.
            /// </summary>
            public static string ImageInfo_ColorSpaceLabel => TextStore.Get("Images.ImageInfo.ColorSpaceLabel");
            /// <summary>
            /// One value is forwarded to Format, under the key Images.ImageInfo.ShortLabel.
            /// </summary>
            public static string ImageInfo_ShortLabel(object a0) => TextStore.Format("Images.ImageInfo.ShortLabel", a0);
            /// <summary>
            /// For the unsuffixed name the key ends at LevelTextRu, and suffixes _2 to _6 add .2 to
            /// .6. Each suffix requests a distinct key, so these entries are not variants of one
            /// text.
            /// </summary>
            public static string ResolutionPolicy_LevelTextRu => TextStore.Get("Images.ResolutionPolicy.LevelTextRu");
            public static string ResolutionPolicy_LevelTextRu_2 => TextStore.Get("Images.ResolutionPolicy.LevelTextRu.2");
            public static string ResolutionPolicy_LevelTextRu_3 => TextStore.Get("Images.ResolutionPolicy.LevelTextRu.3");
            public static string ResolutionPolicy_LevelTextRu_4 => TextStore.Get("Images.ResolutionPolicy.LevelTextRu.4");
            public static string ResolutionPolicy_LevelTextRu_5 => TextStore.Get("Images.ResolutionPolicy.LevelTextRu.5");
            public static string ResolutionPolicy_LevelTextRu_6 => TextStore.Get("Images.ResolutionPolicy.LevelTextRu.6");
            /// <summary>
            /// This is a plain lookup under the CoreImageCheck segment. The key is
            /// Images.CoreImageCheck.IncompleteRule.
            /// </summary>
            public static string CoreImageCheck_IncompleteRule => TextStore.Get("Images.CoreImageCheck.IncompleteRule");
            /// <summary>
            /// Evaluate is a method only because it takes a value. It does no evaluation itself; it
            /// formats the key Images.CoreImageCheck.Evaluate with a0.
            /// </summary>
            public static string CoreImageCheck_Evaluate(object a0) => TextStore.Format("Images.CoreImageCheck.Evaluate", a0);
        }
        public static partial class Impose
        {
            /// <summary>
            /// Members of the Impose class use Impose as the first key segment, giving
            /// Impose.ImposerPanel.refineButton here. The lower-case part after the underscore is
            /// copied into the key with its casing unchanged.
            /// </summary>
            public static string ImposerPanel_refineButton => TextStore.Get("Impose.ImposerPanel.refineButton");
            public static string ImposerPanel_confirm => TextStore.Get("Impose.ImposerPanel.confirm");
            public static string ImposerPanel_pageMinusBleed => TextStore.Get("Impose.ImposerPanel.pageMinusBleed");
            public static string ImposerPanel_sourceData => TextStore.Get("Impose.ImposerPanel.sourceData");
            public static string ImposerPanel_impose => TextStore.Get("Impose.ImposerPanel.impose");
            /// <summary>
            /// Ctor is just a segment copied from the member name into the key. The unsuffixed
            /// Ctor, _3, _5 and _6 are independent lookups.
            /// </summary>
            public static string ImposerPanel_Ctor => TextStore.Get("Impose.ImposerPanel.Ctor");
            public static string ImposerPanel_Ctor_3 => TextStore.Get("Impose.ImposerPanel.Ctor.3");
            public static string ImposerPanel_Ctor_5 => TextStore.Get("Impose.ImposerPanel.Ctor.5");
            public static string ImposerPanel_Ctor_6 => TextStore.Get("Impose.ImposerPanel.Ctor.6");
            /// <summary>
            /// The Clear pair are plain reads. Clear maps to Impose.ImposerPanel.Clear and Clear_2
            /// to the same key with .2 appended.
            /// </summary>
            public static string ImposerPanel_Clear => TextStore.Get("Impose.ImposerPanel.Clear");
            public static string ImposerPanel_Clear_2 => TextStore.Get("Impose.ImposerPanel.Clear.2");
            public static string ImposerPanel_SetDocument => TextStore.Get("Impose.ImposerPanel.SetDocument");
            public static string ImposerPanel_ShowCard_6 => TextStore.Get("Impose.ImposerPanel.ShowCard.6");
            /// <summary>
            /// Within ShowCard, _9 and _15 take one value each and go through Format; the other
            /// ShowCard members are property lookups.
            /// </summary>
            public static string ImposerPanel_ShowCard_9(object a0) => TextStore.Format("Impose.ImposerPanel.ShowCard.9", a0);
            public static string ImposerPanel_ShowCard_10 => TextStore.Get("Impose.ImposerPanel.ShowCard.10");
            public static string ImposerPanel_ShowCard_11 => TextStore.Get("Impose.ImposerPanel.ShowCard.11");
            public static string ImposerPanel_ShowCard_13 => TextStore.Get("Impose.ImposerPanel.ShowCard.13");
            public static string ImposerPanel_ShowCard_15(object a0) => TextStore.Format("Impose.ImposerPanel.ShowCard.15", a0);
            public static string ImposerPanel_ShowCard_16 => TextStore.Get("Impose.ImposerPanel.ShowCard.16");
            public static string ImposerPanel_ShowCard_18 => TextStore.Get("Impose.ImposerPanel.ShowCard.18");
            public static string ImposerPanel_UpdateRefineLabel => TextStore.Get("Impose.ImposerPanel.UpdateRefineLabel");
            /// <summary>
            /// Details and Details_2 both take three values but request different keys. Swapping
            /// one for the other at a call site compiles and silently changes the text.
            /// </summary>
            public static string ImposerPanel_Details(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.Details", a0, a1, a2);
            public static string ImposerPanel_Details_2(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.Details.2", a0, a1, a2);
            public static string ImposerPanel_Details_3 => TextStore.Get("Impose.ImposerPanel.Details.3");
            public static string ImposerPanel_Details_4(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.Details.4", a0, a1);
            public static string ImposerPanel_Details_5(object a0) => TextStore.Format("Impose.ImposerPanel.Details.5", a0);
            public static string ImposerPanel_Details_6(object a0) => TextStore.Format("Impose.ImposerPanel.Details.6", a0);
            public static string ImposerPanel_Details_7(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.Details.7", a0, a1);
            public static string ImposerPanel_Details_8(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.Details.8", a0, a1);
            public static string ImposerPanel_Details_9 => TextStore.Get("Impose.ImposerPanel.Details.9");
            public static string ImposerPanel_Details_10(object a0) => TextStore.Format("Impose.ImposerPanel.Details.10", a0);
            public static string ImposerPanel_Details_11(object a0) => TextStore.Format("Impose.ImposerPanel.Details.11", a0);
            /// <summary>
            /// ReplanAsync is a synchronous property despite its ending. The ending appears only
            /// inside the key Impose.ImposerPanel.ReplanAsync.
            /// </summary>
            public static string ImposerPanel_ReplanAsync => TextStore.Get("Impose.ImposerPanel.ReplanAsync");
            public static string ImposerPanel_ShowPlan(object a0) => TextStore.Format("Impose.ImposerPanel.ShowPlan", a0);
            public static string ImposerPanel_UpdateResult => TextStore.Get("Impose.ImposerPanel.UpdateResult");
            public static string ImposerPanel_UpdateResult_2 => TextStore.Get("Impose.ImposerPanel.UpdateResult.2");
            public static string ImposerPanel_UpdateResult_3 => TextStore.Get("Impose.ImposerPanel.UpdateResult.3");
            /// <summary>
            /// Among the UpdateResult properties, _4 is the one method. Its three values pass to
            /// Format in a0, a1, a2 order.
            /// </summary>
            public static string ImposerPanel_UpdateResult_4(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.UpdateResult.4", a0, a1, a2);
            public static string ImposerPanel_UpdateResult_5 => TextStore.Get("Impose.ImposerPanel.UpdateResult.5");
            public static string ImposerPanel_UpdateResult_6 => TextStore.Get("Impose.ImposerPanel.UpdateResult.6");
            public static string ImposerPanel_UpdateResult_7 => TextStore.Get("Impose.ImposerPanel.UpdateResult.7");
            public static string ImposerPanel_UpdateResult_8 => TextStore.Get("Impose.ImposerPanel.UpdateResult.8");
            public static string ImposerPanel_UpdateResult_9 => TextStore.Get("Impose.ImposerPanel.UpdateResult.9");
            public static string ImposerPanel_UpdateResult_10 => TextStore.Get("Impose.ImposerPanel.UpdateResult.10");
            public static string ImposerPanel_UpdateResult_12 => TextStore.Get("Impose.ImposerPanel.UpdateResult.12");
            public static string ImposerPanel_UpdateResult_13 => TextStore.Get("Impose.ImposerPanel.UpdateResult.13");
            public static string ImposerPanel_UpdateResult_14 => TextStore.Get("Impose.ImposerPanel.UpdateResult.14");
            public static string ImposerPanel_UpdateResult_16 => TextStore.Get("Impose.ImposerPanel.UpdateResult.16");
            /// <summary>
            /// The PagesLine entries are mostly property lookups, each a fresh Get call on read.
            /// Reading two of them in a row gives two independent results.
            /// </summary>
            public static string ImposerPanel_PagesLine => TextStore.Get("Impose.ImposerPanel.PagesLine");
            public static string ImposerPanel_PagesLine_2 => TextStore.Get("Impose.ImposerPanel.PagesLine.2");
            public static string ImposerPanel_PagesLine_3 => TextStore.Get("Impose.ImposerPanel.PagesLine.3");
            public static string ImposerPanel_PagesLine_4 => TextStore.Get("Impose.ImposerPanel.PagesLine.4");
            public static string ImposerPanel_PagesLine_5 => TextStore.Get("Impose.ImposerPanel.PagesLine.5");
            public static string ImposerPanel_PagesLine_6 => TextStore.Get("Impose.ImposerPanel.PagesLine.6");
            /// <summary>
            /// PagesLine_7 forwards three values. Its key is Impose.ImposerPanel.PagesLine.7.
            /// </summary>
            public static string ImposerPanel_PagesLine_7(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.PagesLine.7", a0, a1, a2);
            public static string ImposerPanel_PagesLine_8 => TextStore.Get("Impose.ImposerPanel.PagesLine.8");
            public static string ImposerPanel_PagesLine_9 => TextStore.Get("Impose.ImposerPanel.PagesLine.9");
            public static string ImposerPanel_PagesLine_10 => TextStore.Get("Impose.ImposerPanel.PagesLine.10");
            /// <summary>
            /// Nothing here is awaited, even with the Async ending. Each ImposeAsync entry returns
            /// a string straight from TextStore.Get.
            /// </summary>
            public static string ImposerPanel_ImposeAsync => TextStore.Get("Impose.ImposerPanel.ImposeAsync");
            public static string ImposerPanel_ImposeAsync_2 => TextStore.Get("Impose.ImposerPanel.ImposeAsync.2");
            public static string ImposerPanel_ImposeAsync_3 => TextStore.Get("Impose.ImposerPanel.ImposeAsync.3");
            public static string ImposerPanel_ImposeAsync_4 => TextStore.Get("Impose.ImposerPanel.ImposeAsync.4");
            /// <summary>
            /// SaveToCatalog and _3 take one value each and _2 takes two. Passing too few or too
            /// many arguments is a compile error here, before Format is ever reached.
            /// </summary>
            public static string ImposerPanel_SaveToCatalog(object a0) => TextStore.Format("Impose.ImposerPanel.SaveToCatalog", a0);
            public static string ImposerPanel_SaveToCatalog_2(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.SaveToCatalog.2", a0, a1);
            public static string ImposerPanel_SaveToCatalog_3(object a0) => TextStore.Format("Impose.ImposerPanel.SaveToCatalog.3", a0);
            public static string ImposerPanel_SaveToCatalog_4 => TextStore.Get("Impose.ImposerPanel.SaveToCatalog.4");
            public static string ImposerPanel_UpdateStatusLine => TextStore.Get("Impose.ImposerPanel.UpdateStatusLine");
            public static string ImposerPanel_UpdateStatusLine_2(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateStatusLine.2", a0);
            /// <summary>
            /// The getter passes the key Impose.ImposerPanel.w to TextStore.Get. w_2 passes the
            /// same key with .2 appended.
            /// </summary>
            public static string ImposerPanel_w => TextStore.Get("Impose.ImposerPanel.w");
            public static string ImposerPanel_w_2 => TextStore.Get("Impose.ImposerPanel.w.2");
            public static string ImposerPanel_sheet => TextStore.Get("Impose.ImposerPanel.sheet");
            /// <summary>
            /// sheetW and sheetW_2 keep the capital W of the member name in their keys, such as
            /// Impose.ImposerPanel.sheetW.2.
            /// </summary>
            public static string ImposerPanel_sheetW => TextStore.Get("Impose.ImposerPanel.sheetW");
            public static string ImposerPanel_sheetW_2 => TextStore.Get("Impose.ImposerPanel.sheetW.2");
            public static string ImposerPanel_mode => TextStore.Get("Impose.ImposerPanel.mode");
            /// <summary>
            /// The duplex series runs from the unsuffixed key to .5. Each suffix is its own lookup
            /// with its own key.
            /// </summary>
            public static string ImposerPanel_duplex => TextStore.Get("Impose.ImposerPanel.duplex");
            public static string ImposerPanel_duplex_2 => TextStore.Get("Impose.ImposerPanel.duplex.2");
            public static string ImposerPanel_duplex_3 => TextStore.Get("Impose.ImposerPanel.duplex.3");
            public static string ImposerPanel_duplex_4 => TextStore.Get("Impose.ImposerPanel.duplex.4");
            public static string ImposerPanel_duplex_5 => TextStore.Get("Impose.ImposerPanel.duplex.5");
            public static string ImposerPanel_backOpening => TextStore.Get("Impose.ImposerPanel.backOpening");
            public static string ImposerPanel_geoSec => TextStore.Get("Impose.ImposerPanel.geoSec");
            public static string ImposerPanel_cols => TextStore.Get("Impose.ImposerPanel.cols");
            public static string ImposerPanel_cols_2 => TextStore.Get("Impose.ImposerPanel.cols.2");
            public static string ImposerPanel_rotate => TextStore.Get("Impose.ImposerPanel.rotate");
            /// <summary>
            /// gapX and cutX keep their capital X in the key, because the member name is copied
            /// into the key letter for letter.
            /// </summary>
            public static string ImposerPanel_gapX => TextStore.Get("Impose.ImposerPanel.gapX");
            public static string ImposerPanel_gapX_2 => TextStore.Get("Impose.ImposerPanel.gapX.2");
            public static string ImposerPanel_cutX => TextStore.Get("Impose.ImposerPanel.cutX");
            public static string ImposerPanel_margin => TextStore.Get("Impose.ImposerPanel.margin");
            /// <summary>
            /// The creep entries are three separate property lookups, each calling Get when read.
            /// </summary>
            public static string ImposerPanel_creep => TextStore.Get("Impose.ImposerPanel.creep");
            public static string ImposerPanel_creep_2 => TextStore.Get("Impose.ImposerPanel.creep.2");
            public static string ImposerPanel_creep_3 => TextStore.Get("Impose.ImposerPanel.creep.3");
            public static string ImposerPanel_gripper => TextStore.Get("Impose.ImposerPanel.gripper");
            /// <summary>
            /// The names ending in Sec are ordinary property lookups, like their neighbours. The
            /// key copies the name, such as Impose.ImposerPanel.marksSec.
            /// </summary>
            public static string ImposerPanel_marksSec => TextStore.Get("Impose.ImposerPanel.marksSec");
            public static string ImposerPanel_marks => TextStore.Get("Impose.ImposerPanel.marks");
            public static string ImposerPanel_marks_2 => TextStore.Get("Impose.ImposerPanel.marks.2");
            public static string ImposerPanel_marks_3 => TextStore.Get("Impose.ImposerPanel.marks.3");
            public static string ImposerPanel_markLen => TextStore.Get("Impose.ImposerPanel.markLen");
            public static string ImposerPanel_markLen_2 => TextStore.Get("Impose.ImposerPanel.markLen.2");
            public static string ImposerPanel_backMark => TextStore.Get("Impose.ImposerPanel.backMark");
            public static string ImposerPanel_foldMarks => TextStore.Get("Impose.ImposerPanel.foldMarks");
            public static string ImposerPanel_innerMarks => TextStore.Get("Impose.ImposerPanel.innerMarks");
            /// <summary>
            /// slugOn, slug, slugPos and slugFields share a prefix, but each requests its own key
            /// through Get.
            /// </summary>
            public static string ImposerPanel_slugOn => TextStore.Get("Impose.ImposerPanel.slugOn");
            public static string ImposerPanel_slug => TextStore.Get("Impose.ImposerPanel.slug");
            public static string ImposerPanel_slugPos => TextStore.Get("Impose.ImposerPanel.slugPos");
            public static string ImposerPanel_slugFields => TextStore.Get("Impose.ImposerPanel.slugFields");
            public static string ImposerPanel_bleedSec => TextStore.Get("Impose.ImposerPanel.bleedSec");
            public static string ImposerPanel_bleed => TextStore.Get("Impose.ImposerPanel.bleed");
            /// <summary>
            /// The preset, defaults, savePreset, save and catalog entries only read texts. Their
            /// names do not mean that any saving or loading happens in these getters.
            /// </summary>
            public static string ImposerPanel_preset => TextStore.Get("Impose.ImposerPanel.preset");
            public static string ImposerPanel_defaults => TextStore.Get("Impose.ImposerPanel.defaults");
            public static string ImposerPanel_savePreset => TextStore.Get("Impose.ImposerPanel.savePreset");
            public static string ImposerPanel_save => TextStore.Get("Impose.ImposerPanel.save");
            public static string ImposerPanel_catalog => TextStore.Get("Impose.ImposerPanel.catalog");
            /// <summary>
            /// The BuildJobEditors keys use the unsuffixed name, _2 and _4, each mapped to its own
            /// key.
            /// </summary>
            public static string ImposerPanel_BuildJobEditors => TextStore.Get("Impose.ImposerPanel.BuildJobEditors");
            public static string ImposerPanel_BuildJobEditors_2 => TextStore.Get("Impose.ImposerPanel.BuildJobEditors.2");
            public static string ImposerPanel_BuildJobEditors_4 => TextStore.Get("Impose.ImposerPanel.BuildJobEditors.4");
            /// <summary>
            /// FillAlternatives and _2 forward one value each, and _3 forwards three in order to
            /// Format.
            /// </summary>
            public static string ImposerPanel_FillAlternatives(object a0) => TextStore.Format("Impose.ImposerPanel.FillAlternatives", a0);
            public static string ImposerPanel_FillAlternatives_2(object a0) => TextStore.Format("Impose.ImposerPanel.FillAlternatives.2", a0);
            public static string ImposerPanel_FillAlternatives_3(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.FillAlternatives.3", a0, a1, a2);
            public static string ImposerPanel_FillEditors => TextStore.Get("Impose.ImposerPanel.FillEditors");
            public static string ImposerPanel_FillEditors_2 => TextStore.Get("Impose.ImposerPanel.FillEditors.2");
            /// <summary>
            /// FillEditors_3 is the one method in its group, taking three values; the other
            /// FillEditors entries are plain reads.
            /// </summary>
            public static string ImposerPanel_FillEditors_3(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.FillEditors.3", a0, a1, a2);
            public static string ImposerPanel_FillEditors_4 => TextStore.Get("Impose.ImposerPanel.FillEditors.4");
            public static string ImposerPanel_UpdateEditorState => TextStore.Get("Impose.ImposerPanel.UpdateEditorState");
            /// <summary>
            /// UpdateEditorState_2 forwards four values, a0 to a3, after its key
            /// Impose.ImposerPanel.UpdateEditorState.2.
            /// </summary>
            public static string ImposerPanel_UpdateEditorState_2(object a0, object a1, object a2, object a3) => TextStore.Format("Impose.ImposerPanel.UpdateEditorState.2", a0, a1, a2, a3);
            public static string ImposerPanel_UpdateEditorState_3 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.3");
            public static string ImposerPanel_UpdateEditorState_4 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.4");
            public static string ImposerPanel_UpdateEditorState_5 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.5");
            public static string ImposerPanel_UpdateEditorState_6 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.6");
            public static string ImposerPanel_UpdateEditorState_7 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.7");
            public static string ImposerPanel_UpdateEditorState_8 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.8");
            public static string ImposerPanel_UpdateEditorState_10 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.10");
            public static string ImposerPanel_UpdateEditorState_11 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.11");
            public static string ImposerPanel_UpdateEditorState_12 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.12");
            public static string ImposerPanel_UpdateEditorState_13 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.13");
            /// <summary>
            /// Within UpdateEditorState, _14 and _17 take one value each and _16 takes two; these
            /// go through Format, and the rest use Get.
            /// </summary>
            public static string ImposerPanel_UpdateEditorState_14(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateEditorState.14", a0);
            public static string ImposerPanel_UpdateEditorState_15 => TextStore.Get("Impose.ImposerPanel.UpdateEditorState.15");
            public static string ImposerPanel_UpdateEditorState_16(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.UpdateEditorState.16", a0, a1);
            public static string ImposerPanel_UpdateEditorState_17(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateEditorState.17", a0);
            /// <summary>
            /// Assignment takes two values, while _4 and _5 take one each. The plain Assignment key
            /// has no numeric segment.
            /// </summary>
            public static string ImposerPanel_Assignment(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.Assignment", a0, a1);
            public static string ImposerPanel_Assignment_2 => TextStore.Get("Impose.ImposerPanel.Assignment.2");
            public static string ImposerPanel_Assignment_3 => TextStore.Get("Impose.ImposerPanel.Assignment.3");
            public static string ImposerPanel_Assignment_4(object a0) => TextStore.Format("Impose.ImposerPanel.Assignment.4", a0);
            public static string ImposerPanel_Assignment_5(object a0) => TextStore.Format("Impose.ImposerPanel.Assignment.5", a0);
            public static string ImposerPanel_Assignment_6 => TextStore.Get("Impose.ImposerPanel.Assignment.6");
            /// <summary>
            /// UpdateGapHints and UpdateGapHint differ only by the trailing s, and so do their
            /// keys. Picking the wrong one at a call site compiles fine but requests a different
            /// entry.
            /// </summary>
            public static string ImposerPanel_UpdateGapHints => TextStore.Get("Impose.ImposerPanel.UpdateGapHints");
            public static string ImposerPanel_UpdateGapHints_2(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateGapHints.2", a0);
            public static string ImposerPanel_UpdateGapHints_3(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateGapHints.3", a0);
            public static string ImposerPanel_UpdateGapHints_4(object a0, object a1, object a2) => TextStore.Format("Impose.ImposerPanel.UpdateGapHints.4", a0, a1, a2);
            public static string ImposerPanel_UpdateGapHint(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateGapHint", a0);
            public static string ImposerPanel_UpdateGapHint_2(object a0) => TextStore.Format("Impose.ImposerPanel.UpdateGapHint.2", a0);
            /// <summary>
            /// Six values go to Format in order, as with ImageReviewText_Title_3. The key is
            /// Impose.ImposerPanel.UpdateGapHint.3.
            /// </summary>
            public static string ImposerPanel_UpdateGapHint_3(object a0, object a1, object a2, object a3, object a4, object a5) => TextStore.Format("Impose.ImposerPanel.UpdateGapHint.3", a0, a1, a2, a3, a4, a5);
            public static string ImposerPanel_UpdateGapHint_4 => TextStore.Get("Impose.ImposerPanel.UpdateGapHint.4");
            /// <summary>
            /// The SavePresetAsync entries are synchronous despite the ending. _2 and _6 each
            /// insert one value, and the rest are plain reads.
            /// </summary>
            public static string ImposerPanel_SavePresetAsync => TextStore.Get("Impose.ImposerPanel.SavePresetAsync");
            public static string ImposerPanel_SavePresetAsync_2(object a0) => TextStore.Format("Impose.ImposerPanel.SavePresetAsync.2", a0);
            public static string ImposerPanel_SavePresetAsync_3 => TextStore.Get("Impose.ImposerPanel.SavePresetAsync.3");
            public static string ImposerPanel_SavePresetAsync_4 => TextStore.Get("Impose.ImposerPanel.SavePresetAsync.4");
            public static string ImposerPanel_SavePresetAsync_5 => TextStore.Get("Impose.ImposerPanel.SavePresetAsync.5");
            public static string ImposerPanel_SavePresetAsync_6(object a0) => TextStore.Format("Impose.ImposerPanel.SavePresetAsync.6", a0);
            /// <summary>
            /// kind is a plain property read under the key Impose.ImposerPanel.kind.
            /// </summary>
            public static string ImposerPanel_kind => TextStore.Get("Impose.ImposerPanel.kind");
            /// <summary>
            /// InitLive maps to Impose.ImposerPanel.InitLive, and ScheduleLive below maps the same
            /// way. Both call Get again on every read.
            /// </summary>
            public static string ImposerPanel_InitLive => TextStore.Get("Impose.ImposerPanel.InitLive");
            public static string ImposerPanel_ScheduleLive => TextStore.Get("Impose.ImposerPanel.ScheduleLive");
        }
    }
}
