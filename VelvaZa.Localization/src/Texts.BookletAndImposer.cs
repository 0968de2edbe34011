/*
 * Gives typed access to the localized texts of the imposition and booklet features by pairing each
 * member with one fixed key read through TextStore. Members without placeholders are properties
 * that call Get. Members with placeholders are methods that pass the key and their arguments, in
 * order, to Format. Nothing is stored in this class: every property read and every method call
 * goes back to TextStore, so the class holds no state and needs no call order. Each key is built
 * the same way, "Impose." followed by the member name with every underscore turned into a dot; the
 * compiler does not check that a member name and its key still agree.
 */
namespace VelvaZa.Localization
{
    using static TextStore;

    public static partial class Texts
    {
        public static partial class Impose
        {
            /// <summary>
            /// Worked example of the key rule: ImposerPanel_BuildLiveAsync reads
            /// "Impose.ImposerPanel.BuildLiveAsync", and the _2 member below reads that key with
            /// ".2" added. Numbered variants are separate texts that each have a key of their own.
            /// They are not fallbacks picked at run time.
            /// </summary>
            public static string ImposerPanel_BuildLiveAsync => Get("Impose.ImposerPanel.BuildLiveAsync");
            public static string ImposerPanel_BuildLiveAsync_2 => Get("Impose.ImposerPanel.BuildLiveAsync.2");
            /// <summary>
            /// The BuildStrip, BuildPreviewHost and CreateViewSwitch series each start at the bare
            /// key and run up to .3 or .4. A new text in a series takes the next free number in
            /// both the member name and the key string, so the two stay in step.
            /// </summary>
            public static string ImposerPanel_BuildStrip => Get("Impose.ImposerPanel.BuildStrip");
            public static string ImposerPanel_BuildStrip_2 => Get("Impose.ImposerPanel.BuildStrip.2");
            public static string ImposerPanel_BuildStrip_3 => Get("Impose.ImposerPanel.BuildStrip.3");
            public static string ImposerPanel_BuildPreviewHost => Get("Impose.ImposerPanel.BuildPreviewHost");
            public static string ImposerPanel_BuildPreviewHost_2 => Get("Impose.ImposerPanel.BuildPreviewHost.2");
            public static string ImposerPanel_BuildPreviewHost_3 => Get("Impose.ImposerPanel.BuildPreviewHost.3");
            public static string ImposerPanel_BuildPreviewHost_4 => Get("Impose.ImposerPanel.BuildPreviewHost.4");
            public static string ImposerPanel_CreateViewSwitch => Get("Impose.ImposerPanel.CreateViewSwitch");
            public static string ImposerPanel_CreateViewSwitch_2 => Get("Impose.ImposerPanel.CreateViewSwitch.2");
            public static string ImposerPanel_CreateViewSwitch_3 => Get("Impose.ImposerPanel.CreateViewSwitch.3");
            public static string ImposerPanel_CreateViewSwitch_4 => Get("Impose.ImposerPanel.CreateViewSwitch.4");
            /// <summary>
            /// This is the first member here that takes arguments. a0 and a1 are handed to Format
            /// unchanged and in this order. They are typed object, so strings and numbers can both
            /// be passed, and value types are boxed. Swapping the two at a call site swaps what
            /// Format receives first and second.
            /// </summary>
            public static string ImposerPanel_UpdatePreviewChrome(object a0, object a1) => Format("Impose.ImposerPanel.UpdatePreviewChrome", a0, a1);
            /// <summary>
            /// This variant has four arguments, while the unnumbered UpdatePreviewChrome has two.
            /// The parameter count is set per key, not per series, so each numbered member has to
            /// be checked on its own before its signature is changed.
            /// </summary>
            public static string ImposerPanel_UpdatePreviewChrome_2(object a0, object a1, object a2, object a3) => Format("Impose.ImposerPanel.UpdatePreviewChrome.2", a0, a1, a2, a3);
            /// <summary>
            /// Variants 3 and 4 of the same series take no arguments and read through Get. Within
            /// one series, some texts are properties and some are methods.
            /// </summary>
            public static string ImposerPanel_UpdatePreviewChrome_3 => Get("Impose.ImposerPanel.UpdatePreviewChrome.3");
            public static string ImposerPanel_UpdatePreviewChrome_4 => Get("Impose.ImposerPanel.UpdatePreviewChrome.4");
            /// <summary>
            /// DrawPlan passes one argument. The BuildSubTabs series that follows is three plain
            /// properties, from the bare key through .3.
            /// </summary>
            public static string ImposerPanel_DrawPlan(object a0) => Format("Impose.ImposerPanel.DrawPlan", a0);
            public static string ImposerPanel_BuildSubTabs => Get("Impose.ImposerPanel.BuildSubTabs");
            public static string ImposerPanel_BuildSubTabs_2 => Get("Impose.ImposerPanel.BuildSubTabs.2");
            public static string ImposerPanel_BuildSubTabs_3 => Get("Impose.ImposerPanel.BuildSubTabs.3");
            /// <summary>
            /// The JobStateText_Ru series is five plain properties, from the bare key through .5.
            /// The suffix is copied into the key as it stands, giving "Impose.JobStateText.Ru.2"
            /// and so on.
            /// </summary>
            public static string JobStateText_Ru => Get("Impose.JobStateText.Ru");
            public static string JobStateText_Ru_2 => Get("Impose.JobStateText.Ru.2");
            public static string JobStateText_Ru_3 => Get("Impose.JobStateText.Ru.3");
            public static string JobStateText_Ru_4 => Get("Impose.JobStateText.Ru.4");
            public static string JobStateText_Ru_5 => Get("Impose.JobStateText.Ru.5");
            /// <summary>
            /// ImposeJob has one DefaultSlug text and a SlugFields series of eight keys, from the
            /// bare key through .8. All of them are plain properties.
            /// </summary>
            public static string ImposeJob_DefaultSlug => Get("Impose.ImposeJob.DefaultSlug");
            public static string ImposeJob_SlugFields => Get("Impose.ImposeJob.SlugFields");
            public static string ImposeJob_SlugFields_2 => Get("Impose.ImposeJob.SlugFields.2");
            public static string ImposeJob_SlugFields_3 => Get("Impose.ImposeJob.SlugFields.3");
            public static string ImposeJob_SlugFields_4 => Get("Impose.ImposeJob.SlugFields.4");
            public static string ImposeJob_SlugFields_5 => Get("Impose.ImposeJob.SlugFields.5");
            public static string ImposeJob_SlugFields_6 => Get("Impose.ImposeJob.SlugFields.6");
            public static string ImposeJob_SlugFields_7 => Get("Impose.ImposeJob.SlugFields.7");
            public static string ImposeJob_SlugFields_8 => Get("Impose.ImposeJob.SlugFields.8");
            /// <summary>
            /// The ImposeLayout series are flat runs of separate properties: six Modes, three
            /// Rotations, two DuplexModes, two BackOpenings and four SlugPositions. Nothing here
            /// gathers a series into a list, so a caller that shows a series together has to read
            /// each member.
            /// </summary>
            public static string ImposeLayout_Modes => Get("Impose.ImposeLayout.Modes");
            public static string ImposeLayout_Modes_2 => Get("Impose.ImposeLayout.Modes.2");
            public static string ImposeLayout_Modes_3 => Get("Impose.ImposeLayout.Modes.3");
            public static string ImposeLayout_Modes_4 => Get("Impose.ImposeLayout.Modes.4");
            public static string ImposeLayout_Modes_5 => Get("Impose.ImposeLayout.Modes.5");
            public static string ImposeLayout_Modes_6 => Get("Impose.ImposeLayout.Modes.6");
            public static string ImposeLayout_Rotations => Get("Impose.ImposeLayout.Rotations");
            public static string ImposeLayout_Rotations_2 => Get("Impose.ImposeLayout.Rotations.2");
            public static string ImposeLayout_Rotations_3 => Get("Impose.ImposeLayout.Rotations.3");
            public static string ImposeLayout_DuplexModes => Get("Impose.ImposeLayout.DuplexModes");
            public static string ImposeLayout_DuplexModes_2 => Get("Impose.ImposeLayout.DuplexModes.2");
            public static string ImposeLayout_BackOpenings => Get("Impose.ImposeLayout.BackOpenings");
            public static string ImposeLayout_BackOpenings_2 => Get("Impose.ImposeLayout.BackOpenings.2");
            public static string ImposeLayout_SlugPositions => Get("Impose.ImposeLayout.SlugPositions");
            public static string ImposeLayout_SlugPositions_2 => Get("Impose.ImposeLayout.SlugPositions.2");
            public static string ImposeLayout_SlugPositions_3 => Get("Impose.ImposeLayout.SlugPositions.3");
            public static string ImposeLayout_SlugPositions_4 => Get("Impose.ImposeLayout.SlugPositions.4");
            /// <summary>
            /// This is the only ImposePreviewCache text, and it is a plain property.
            /// </summary>
            public static string ImposePreviewCache_GetOrWrite => Get("Impose.ImposePreviewCache.GetOrWrite");
            /// <summary>
            /// ImposeTicketBuilder has one plain Plan text and a twelve-key Interpret series.
            /// Within that series, variants 2, 4 and 11 are properties; variants 3 and 8 take one
            /// argument; the unnumbered member and variants 5, 6, 7, 9, 10 and 12 take two.
            /// </summary>
            public static string ImposeTicketBuilder_Plan => Get("Impose.ImposeTicketBuilder.Plan");
            public static string ImposeTicketBuilder_Interpret(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret", a0, a1);
            public static string ImposeTicketBuilder_Interpret_2 => Get("Impose.ImposeTicketBuilder.Interpret.2");
            public static string ImposeTicketBuilder_Interpret_3(object a0) => Format("Impose.ImposeTicketBuilder.Interpret.3", a0);
            public static string ImposeTicketBuilder_Interpret_4 => Get("Impose.ImposeTicketBuilder.Interpret.4");
            public static string ImposeTicketBuilder_Interpret_5(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret.5", a0, a1);
            public static string ImposeTicketBuilder_Interpret_6(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret.6", a0, a1);
            public static string ImposeTicketBuilder_Interpret_7(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret.7", a0, a1);
            public static string ImposeTicketBuilder_Interpret_8(object a0) => Format("Impose.ImposeTicketBuilder.Interpret.8", a0);
            public static string ImposeTicketBuilder_Interpret_9(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret.9", a0, a1);
            public static string ImposeTicketBuilder_Interpret_10(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret.10", a0, a1);
            public static string ImposeTicketBuilder_Interpret_11 => Get("Impose.ImposeTicketBuilder.Interpret.11");
            public static string ImposeTicketBuilder_Interpret_12(object a0, object a1) => Format("Impose.ImposeTicketBuilder.Interpret.12", a0, a1);
            /// <summary>
            /// The ExpandSlug series mixes all three shapes. The bare key takes no arguments, .2
            /// takes two and .3 takes one.
            /// </summary>
            public static string ImposeTicketBuilder_ExpandSlug => Get("Impose.ImposeTicketBuilder.ExpandSlug");
            public static string ImposeTicketBuilder_ExpandSlug_2(object a0, object a1) => Format("Impose.ImposeTicketBuilder.ExpandSlug.2", a0, a1);
            public static string ImposeTicketBuilder_ExpandSlug_3(object a0) => Format("Impose.ImposeTicketBuilder.ExpandSlug.3", a0);
            /// <summary>
            /// The TrimFit keys come in two runs in this file, here and again from Head_Smaller on.
            /// Where a member sits in the file has no effect on which key it reads.
            /// </summary>
            public static string TrimFit_Title_2(object a0) => Format("Impose.TrimFit.Title.2", a0);
            public static string TrimFit_Explain_4(object a0, object a1) => Format("Impose.TrimFit.Explain.4", a0, a1);
            public static string TrimFit_Explain_5(object a0, object a1) => Format("Impose.TrimFit.Explain.5", a0, a1);
            public static string TrimFit_BlockingText(object a0, object a1) => Format("Impose.TrimFit.BlockingText", a0, a1);
            /// <summary>
            /// DoesNotFit takes three arguments, and its .2 variant takes none.
            /// </summary>
            public static string TrimFit_DoesNotFit(object a0, object a1, object a2) => Format("Impose.TrimFit.DoesNotFit", a0, a1, a2);
            public static string TrimFit_DoesNotFit_2 => Get("Impose.TrimFit.DoesNotFit.2");
            /// <summary>
            /// In ImposeEngine_InputWarnings, the bare key and .2 are plain properties. Variants 3
            /// and 4 take five arguments each, the most of any member in this group, and pass them
            /// as a0 through a4 in that order.
            /// </summary>
            public static string ImposeEngine_InputWarnings => Get("Impose.ImposeEngine.InputWarnings");
            public static string ImposeEngine_InputWarnings_2 => Get("Impose.ImposeEngine.InputWarnings.2");
            public static string ImposeEngine_InputWarnings_3(object a0, object a1, object a2, object a3, object a4) => Format("Impose.ImposeEngine.InputWarnings.3", a0, a1, a2, a3, a4);
            public static string ImposeEngine_InputWarnings_4(object a0, object a1, object a2, object a3, object a4) => Format("Impose.ImposeEngine.InputWarnings.4", a0, a1, a2, a3, a4);
            /// <summary>
            /// ResultWarnings takes four arguments. It is the only ResultWarnings key here.
            /// </summary>
            public static string ImposeEngine_ResultWarnings(object a0, object a1, object a2, object a3) => Format("Impose.ImposeEngine.ResultWarnings", a0, a1, a2, a3);
            /// <summary>
            /// ShowPlan_2 and UpdateGapHint_5 are single plain properties. Their numbers come
            /// straight from the member names and go into the key as ".2" and ".5".
            /// </summary>
            public static string ImposerPanel_ShowPlan_2 => Get("Impose.ImposerPanel.ShowPlan.2");
            public static string ImposerPanel_UpdateGapHint_5 => Get("Impose.ImposerPanel.UpdateGapHint.5");
            /// <summary>
            /// The BuildPlan pair are plain properties under the ImposeEngine prefix.
            /// </summary>
            public static string ImposeEngine_BuildPlan => Get("Impose.ImposeEngine.BuildPlan");
            public static string ImposeEngine_BuildPlan_2 => Get("Impose.ImposeEngine.BuildPlan.2");
            /// <summary>
            /// The lowercase part of the name is copied into the key exactly. This member reads
            /// "Impose.ImposerPanel.numberedInput", not a capitalized form, so renaming it to
            /// NumberedInput would also change the key.
            /// </summary>
            public static string ImposerPanel_numberedInput(object a0, object a1) => Format("Impose.ImposerPanel.numberedInput", a0, a1);
            public static string ImposerPanel_numberedStack => Get("Impose.ImposerPanel.numberedStack");
            public static string ImposerPanel_numberedSheet => Get("Impose.ImposerPanel.numberedSheet");
            /// <summary>
            /// A member name with two underscores gives two dots, so TrimFit_Head_Smaller reads
            /// "Impose.TrimFit.Head.Smaller". Smaller and Larger take three arguments each, and
            /// Differs takes two.
            /// </summary>
            public static string TrimFit_Head_Smaller(object a0, object a1, object a2) => Format("Impose.TrimFit.Head.Smaller", a0, a1, a2);
            public static string TrimFit_Head_Larger(object a0, object a1, object a2) => Format("Impose.TrimFit.Head.Larger", a0, a1, a2);
            public static string TrimFit_Head_Differs(object a0, object a1) => Format("Impose.TrimFit.Head.Differs", a0, a1);
            /// <summary>
            /// Of the three Row texts, RowFile and RowOther are plain properties and RowCenter
            /// takes one argument.
            /// </summary>
            public static string TrimFit_RowFile => Get("Impose.TrimFit.RowFile");
            public static string TrimFit_RowCenter(object a0) => Format("Impose.TrimFit.RowCenter", a0);
            public static string TrimFit_RowOther => Get("Impose.TrimFit.RowOther");
            /// <summary>
            /// The Cons texts differ in argument count: File takes two, CenterBleed one and Product
            /// four. A caller switching between them has to change the arguments as well.
            /// </summary>
            public static string TrimFit_Cons_File(object a0, object a1) => Format("Impose.TrimFit.Cons.File", a0, a1);
            public static string TrimFit_Cons_CenterBleed(object a0) => Format("Impose.TrimFit.Cons.CenterBleed", a0);
            public static string TrimFit_Cons_Product(object a0, object a1, object a2, object a3) => Format("Impose.TrimFit.Cons.Product", a0, a1, a2, a3);
            /// <summary>
            /// CenterNoBleed takes two arguments. CenterOutOfPage and BleedReset further down are
            /// plain properties.
            /// </summary>
            public static string TrimFit_CenterNoBleed(object a0, object a1) => Format("Impose.TrimFit.CenterNoBleed", a0, a1);
            public static string TrimFit_CenterOutOfPage => Get("Impose.TrimFit.CenterOutOfPage");
            public static string TrimFit_Collapsed(object a0) => Format("Impose.TrimFit.Collapsed", a0);
            /// <summary>
            /// In the Thin trio, File and Center each take one argument and None takes none.
            /// </summary>
            public static string TrimFit_Thin_File(object a0) => Format("Impose.TrimFit.Thin.File", a0);
            public static string TrimFit_Thin_None => Get("Impose.TrimFit.Thin.None");
            public static string TrimFit_Thin_Center(object a0) => Format("Impose.TrimFit.Thin.Center", a0);
            /// <summary>
            /// PickHint takes two arguments. BookletWizard_PickHint further down is a different,
            /// argument-free key, because the prefix differs.
            /// </summary>
            public static string TrimFit_PickHint(object a0, object a1) => Format("Impose.TrimFit.PickHint", a0, a1);
            public static string TrimFit_BleedReset => Get("Impose.TrimFit.BleedReset");
            /// <summary>
            /// gangFill keeps its lowercase form in the key, as numberedInput does. The two booklet
            /// members below each take one argument.
            /// </summary>
            public static string ImposerPanel_gangFill => Get("Impose.ImposerPanel.gangFill");
            public static string ImposerPanel_bookletSequence(object a0) => Format("Impose.ImposerPanel.bookletSequence", a0);
            public static string ImposerPanel_bookletCopies(object a0) => Format("Impose.ImposerPanel.bookletCopies", a0);
            /// <summary>
            /// The BookletWizard texts are the largest run in this group. Most are plain
            /// properties; the ones that take arguments are listed at the members that have them.
            /// </summary>
            public static string BookletWizard_Next => Get("Impose.BookletWizard.Next");
            public static string BookletWizard_Back => Get("Impose.BookletWizard.Back");
            public static string BookletWizard_StepType => Get("Impose.BookletWizard.StepType");
            public static string BookletWizard_Saddle => Get("Impose.BookletWizard.Saddle");
            public static string BookletWizard_Perfect => Get("Impose.BookletWizard.Perfect");
            public static string BookletWizard_SpineHint => Get("Impose.BookletWizard.SpineHint");
            public static string BookletWizard_Sequence => Get("Impose.BookletWizard.Sequence");
            public static string BookletWizard_SequenceHint => Get("Impose.BookletWizard.SequenceHint");
            public static string BookletWizard_MarksBlack => Get("Impose.BookletWizard.MarksBlack");
            public static string BookletWizard_InnerHint => Get("Impose.BookletWizard.InnerHint");
            public static string BookletWizard_StepSave => Get("Impose.BookletWizard.StepSave");
            public static string BookletWizard_Save => Get("Impose.BookletWizard.Save");
            public static string BookletWizard_SaveHint => Get("Impose.BookletWizard.SaveHint");
            public static string BookletWizard_Name => Get("Impose.BookletWizard.Name");
            public static string BookletWizard_Pro => Get("Impose.BookletWizard.Pro");
            public static string BookletWizard_Open => Get("Impose.BookletWizard.Open");
            /// <summary>
            /// The BookletSheet texts each take one argument, under a prefix of their own rather
            /// than BookletWizard.
            /// </summary>
            public static string BookletSheet_Incomplete(object a0) => Format("Impose.BookletSheet.Incomplete", a0);
            public static string BookletSheet_PadEnd(object a0) => Format("Impose.BookletSheet.PadEnd", a0);
            public static string BookletSheet_PadMiddle(object a0) => Format("Impose.BookletSheet.PadMiddle", a0);
            public static string BookletWizard_SchemeNote => Get("Impose.BookletWizard.SchemeNote");
            public static string BookletWizard_StepTypeLead => Get("Impose.BookletWizard.StepTypeLead");
            public static string BookletWizard_SaddleLead => Get("Impose.BookletWizard.SaddleLead");
            public static string BookletWizard_PerfectLead => Get("Impose.BookletWizard.PerfectLead");
            public static string BookletWizard_StepSaveLead => Get("Impose.BookletWizard.StepSaveLead");
            public static string BookletWizard_SketchStaple => Get("Impose.BookletWizard.SketchStaple");
            public static string BookletWizard_SketchGlue => Get("Impose.BookletWizard.SketchGlue");
            public static string BookletWizard_SketchEmpty => Get("Impose.BookletWizard.SketchEmpty");
            public static string BookletWizard_SketchLeft => Get("Impose.BookletWizard.SketchLeft");
            public static string BookletWizard_SketchRight => Get("Impose.BookletWizard.SketchRight");
            /// <summary>
            /// SketchPair takes two arguments, and the Sketch texts around it take none.
            /// </summary>
            public static string BookletWizard_SketchPair(object a0, object a1) => Format("Impose.BookletWizard.SketchPair", a0, a1);
            public static string BookletWizard_SequenceItem => Get("Impose.BookletWizard.SequenceItem");
            public static string BookletWizard_CopiesItem => Get("Impose.BookletWizard.CopiesItem");
            public static string BookletWizard_OpenTip => Get("Impose.BookletWizard.OpenTip");
            public static string BookletWizard_ProTip => Get("Impose.BookletWizard.ProTip");
            /// <summary>
            /// These tip texts keep their lowercase names in the keys, for example
            /// "Impose.ImposerPanel.spineTip".
            /// </summary>
            public static string ImposerPanel_spineTip => Get("Impose.ImposerPanel.spineTip");
            public static string ImposerPanel_gangTip => Get("Impose.ImposerPanel.gangTip");
            public static string ImposerPanel_perSigTip => Get("Impose.ImposerPanel.perSigTip");
            public static string ImposerPanel_creepTip => Get("Impose.ImposerPanel.creepTip");
            public static string ImposerPanel_marksTip => Get("Impose.ImposerPanel.marksTip");
            /// <summary>
            /// The TwoUp, Spring and Cover texts are plain properties. Items with matching names,
            /// such as TwoUp and TwoUpLead, are separate keys and are read separately.
            /// </summary>
            public static string BookletWizard_TwoUp => Get("Impose.BookletWizard.TwoUp");
            public static string BookletWizard_TwoUpLead => Get("Impose.BookletWizard.TwoUpLead");
            public static string BookletWizard_TwoUpItem => Get("Impose.BookletWizard.TwoUpItem");
            public static string BookletWizard_TwoUpWhere => Get("Impose.BookletWizard.TwoUpWhere");
            public static string BookletWizard_Spring => Get("Impose.BookletWizard.Spring");
            public static string BookletWizard_SpringLead => Get("Impose.BookletWizard.SpringLead");
            public static string BookletWizard_StepCover => Get("Impose.BookletWizard.StepCover");
            public static string BookletWizard_StepCoverLead => Get("Impose.BookletWizard.StepCoverLead");
            public static string BookletWizard_CoverSame => Get("Impose.BookletWizard.CoverSame");
            public static string BookletWizard_CoverSameLead => Get("Impose.BookletWizard.CoverSameLead");
            public static string BookletWizard_CoverFile => Get("Impose.BookletWizard.CoverFile");
            public static string BookletWizard_CoverFileLead => Get("Impose.BookletWizard.CoverFileLead");
            public static string BookletWizard_CoverPath => Get("Impose.BookletWizard.CoverPath");
            /// <summary>
            /// The Step…/Step…Lead pairs for pages, paper and frame are independent keys. A new
            /// step needs one member and one key for each text it shows.
            /// </summary>
            public static string BookletWizard_StepPages => Get("Impose.BookletWizard.StepPages");
            public static string BookletWizard_StepPagesLead => Get("Impose.BookletWizard.StepPagesLead");
            public static string BookletWizard_PagesFit => Get("Impose.BookletWizard.PagesFit");
            public static string BookletWizard_StepPaper => Get("Impose.BookletWizard.StepPaper");
            public static string BookletWizard_StepPaperLead => Get("Impose.BookletWizard.StepPaperLead");
            public static string BookletWizard_StepFrame => Get("Impose.BookletWizard.StepFrame");
            public static string BookletWizard_StepFrameLead => Get("Impose.BookletWizard.StepFrameLead");
            public static string BookletWizard_SheetFrame => Get("Impose.BookletWizard.SheetFrame");
            public static string BookletWizard_SheetFrameLead => Get("Impose.BookletWizard.SheetFrameLead");
            public static string BookletWizard_StripLead => Get("Impose.BookletWizard.StripLead");
            public static string BookletWizard_NotPageFrame => Get("Impose.BookletWizard.NotPageFrame");
            public static string BookletWizard_InnerHidden => Get("Impose.BookletWizard.InnerHidden");
            /// <summary>
            /// Review takes four arguments, the most in the BookletWizard run. The Sub… labels
            /// below it are plain properties.
            /// </summary>
            public static string BookletWizard_Review(object a0, object a1, object a2, object a3) => Format("Impose.BookletWizard.Review", a0, a1, a2, a3);
            public static string BookletWizard_Finish => Get("Impose.BookletWizard.Finish");
            public static string BookletWizard_SubBind => Get("Impose.BookletWizard.SubBind");
            public static string BookletWizard_SubCover => Get("Impose.BookletWizard.SubCover");
            public static string BookletWizard_SubPages => Get("Impose.BookletWizard.SubPages");
            public static string BookletWizard_SubPaper => Get("Impose.BookletWizard.SubPaper");
            public static string BookletWizard_SubMarks => Get("Impose.BookletWizard.SubMarks");
            public static string BookletWizard_SubCheck => Get("Impose.BookletWizard.SubCheck");
            /// <summary>
            /// The Spread series is three plain properties, from the bare key through .3.
            /// </summary>
            public static string ImposerPanel_Spread => Get("Impose.ImposerPanel.Spread");
            public static string ImposerPanel_Spread_2 => Get("Impose.ImposerPanel.Spread.2");
            public static string ImposerPanel_Spread_3 => Get("Impose.ImposerPanel.Spread.3");
            public static string BookletWizard_TrimLabel => Get("Impose.BookletWizard.TrimLabel");
            /// <summary>
            /// TrimFile takes two arguments and TrimItem three, while TrimLabel just above takes
            /// none.
            /// </summary>
            public static string BookletWizard_TrimFile(object a0, object a1) => Format("Impose.BookletWizard.TrimFile", a0, a1);
            public static string BookletWizard_TrimItem(object a0, object a1, object a2) => Format("Impose.BookletWizard.TrimItem", a0, a1, a2);
            public static string BookletWizard_Preview => Get("Impose.BookletWizard.Preview");
            public static string BookletWizard_Live => Get("Impose.BookletWizard.Live");
            /// <summary>
            /// The three View texts and FoldChain are plain properties.
            /// </summary>
            public static string BookletWizard_ViewProduct => Get("Impose.BookletWizard.ViewProduct");
            public static string BookletWizard_ViewPages => Get("Impose.BookletWizard.ViewPages");
            public static string BookletWizard_ViewSheet => Get("Impose.BookletWizard.ViewSheet");
            public static string BookletWizard_FoldChain => Get("Impose.BookletWizard.FoldChain");
            /// <summary>
            /// SheetsInBook takes two arguments. The Cover and Back side texts that follow take
            /// none.
            /// </summary>
            public static string BookletWizard_SheetsInBook(object a0, object a1) => Format("Impose.BookletWizard.SheetsInBook", a0, a1);
            public static string BookletWizard_CoverOutside => Get("Impose.BookletWizard.CoverOutside");
            public static string BookletWizard_CoverInside => Get("Impose.BookletWizard.CoverInside");
            public static string BookletWizard_BackInside => Get("Impose.BookletWizard.BackInside");
            public static string BookletWizard_BackOutside => Get("Impose.BookletWizard.BackOutside");
            public static string BookletWizard_BlankSide => Get("Impose.BookletWizard.BlankSide");
            public static string BookletWizard_PickHint => Get("Impose.BookletWizard.PickHint");
            public static string BookletWizard_CoverSides => Get("Impose.BookletWizard.CoverSides");
            public static string BookletWizard_PdfPages => Get("Impose.BookletWizard.PdfPages");
            public static string BookletWizard_OutsideOnly => Get("Impose.BookletWizard.OutsideOnly");
            /// <summary>
            /// BlockLeft takes one argument. The texts around it are plain properties.
            /// </summary>
            public static string BookletWizard_BlockLeft(object a0) => Format("Impose.BookletWizard.BlockLeft", a0);
            public static string BookletWizard_WrapSheet => Get("Impose.BookletWizard.WrapSheet");
            public static string BookletWizard_FourSides => Get("Impose.BookletWizard.FourSides");
            public static string BookletWizard_Duplicate => Get("Impose.BookletWizard.Duplicate");
            public static string BookletWizard_Suggest => Get("Impose.BookletWizard.Suggest");
            /// <summary>
            /// PageItem and PdfTag each take one argument.
            /// </summary>
            public static string BookletWizard_PageItem(object a0) => Format("Impose.BookletWizard.PageItem", a0);
            public static string BookletWizard_PdfTag(object a0) => Format("Impose.BookletWizard.PdfTag", a0);
            public static string BookletWizard_CompStart => Get("Impose.BookletWizard.CompStart");
            /// <summary>
            /// This is the last member of the group. A new member here only adds a typed name for a
            /// key and holds no text of its own.
            /// </summary>
            public static string BookletWizard_CompBlock => Get("Impose.BookletWizard.CompBlock");
        }
    }
}
