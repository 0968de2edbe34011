namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Impose
    {
        /// <summary>Impose.BookletWizard.CompEnd</summary>
        public static string BookletWizard_CompEnd => TextStore.Get("Impose.BookletWizard.CompEnd");
        /// <summary>Impose.BookletWizard.FrontTwo</summary>
        public static string BookletWizard_FrontTwo => TextStore.Get("Impose.BookletWizard.FrontTwo");
        /// <summary>Impose.BookletWizard.BackTwo</summary>
        public static string BookletWizard_BackTwo => TextStore.Get("Impose.BookletWizard.BackTwo");
        /// <summary>Impose.BookletWizard.BlockPages</summary>
        public static string BookletWizard_BlockPages(object a0) => TextStore.Format("Impose.BookletWizard.BlockPages", a0);
        /// <summary>Impose.BookletWizard.PrintNumbers</summary>
        public static string BookletWizard_PrintNumbers => TextStore.Get("Impose.BookletWizard.PrintNumbers");
        /// <summary>Impose.BookletWizard.PrintNumbersLead</summary>
        public static string BookletWizard_PrintNumbersLead => TextStore.Get("Impose.BookletWizard.PrintNumbersLead");
        /// <summary>Impose.BookletWizard.FirstNumber</summary>
        public static string BookletWizard_FirstNumber => TextStore.Get("Impose.BookletWizard.FirstNumber");
        /// <summary>Impose.BookletWizard.NumberPlace</summary>
        public static string BookletWizard_NumberPlace => TextStore.Get("Impose.BookletWizard.NumberPlace");
        /// <summary>Impose.BookletWizard.PlaceOuter</summary>
        public static string BookletWizard_PlaceOuter => TextStore.Get("Impose.BookletWizard.PlaceOuter");
        /// <summary>Impose.BookletWizard.PlaceCenter</summary>
        public static string BookletWizard_PlaceCenter => TextStore.Get("Impose.BookletWizard.PlaceCenter");
        /// <summary>Impose.BookletWizard.CountCover</summary>
        public static string BookletWizard_CountCover => TextStore.Get("Impose.BookletWizard.CountCover");
        /// <summary>Impose.BookletWizard.CountCoverLead</summary>
        public static string BookletWizard_CountCoverLead => TextStore.Get("Impose.BookletWizard.CountCoverLead");
        /// <summary>Impose.BookletWizard.HideFirst</summary>
        public static string BookletWizard_HideFirst => TextStore.Get("Impose.BookletWizard.HideFirst");
        /// <summary>Impose.BookletWizard.HideFirstLead</summary>
        public static string BookletWizard_HideFirstLead => TextStore.Get("Impose.BookletWizard.HideFirstLead");
        /// <summary>Impose.BookletWizard.BlanksWhere</summary>
        public static string BookletWizard_BlanksWhere => TextStore.Get("Impose.BookletWizard.BlanksWhere");
        /// <summary>Impose.BookletWizard.BlanksNone</summary>
        public static string BookletWizard_BlanksNone => TextStore.Get("Impose.BookletWizard.BlanksNone");
        /// <summary>Impose.BookletWizard.TwoUpMiss</summary>
        public static string BookletWizard_TwoUpMiss => TextStore.Get("Impose.BookletWizard.TwoUpMiss");
        /// <summary>Impose.BookletWizard.ReviewCounts</summary>
        public static string BookletWizard_ReviewCounts(object a0, object a1, object a2) => TextStore.Format("Impose.BookletWizard.ReviewCounts", a0, a1, a2);
        /// <summary>Impose.BookletWizard.SpreadCaption</summary>
        public static string BookletWizard_SpreadCaption(object a0, object a1) => TextStore.Format("Impose.BookletWizard.SpreadCaption", a0, a1);
        /// <summary>Impose.BookletWizard.StepOfPages</summary>
        public static string BookletWizard_StepOfPages(object a0, object a1, object a2) => TextStore.Format("Impose.BookletWizard.StepOfPages", a0, a1, a2);
        /// <summary>Impose.ImposerPanel.FormatCaption</summary>
        public static string ImposerPanel_FormatCaption => TextStore.Get("Impose.ImposerPanel.FormatCaption");
        /// <summary>Impose.ImposerPanel.FormatValue</summary>
        public static string ImposerPanel_FormatValue(object a0, object a1) => TextStore.Format("Impose.ImposerPanel.FormatValue", a0, a1);
        /// <summary>Impose.ImposerPanel.FormatHint</summary>
        public static string ImposerPanel_FormatHint => TextStore.Get("Impose.ImposerPanel.FormatHint");
        /// <summary>Impose.ImposerPanel.FormatConfirmed</summary>
        public static string ImposerPanel_FormatConfirmed => TextStore.Get("Impose.ImposerPanel.FormatConfirmed");
        /// <summary>Impose.ImposerPanel.MasterEntry</summary>
        public static string ImposerPanel_MasterEntry => TextStore.Get("Impose.ImposerPanel.MasterEntry");
        /// <summary>Impose.ImposerPanel.MasterEntryLead</summary>
        public static string ImposerPanel_MasterEntryLead => TextStore.Get("Impose.ImposerPanel.MasterEntryLead");
        /// <summary>Impose.ImposerPanel.MasterEdit</summary>
        public static string ImposerPanel_MasterEdit => TextStore.Get("Impose.ImposerPanel.MasterEdit");
        /// <summary>Impose.ImposerPanel.MasterEditLead</summary>
        public static string ImposerPanel_MasterEditLead => TextStore.Get("Impose.ImposerPanel.MasterEditLead");
        /// <summary>Impose.ImposerPanel.StatusDraft</summary>
        public static string ImposerPanel_StatusDraft => TextStore.Get("Impose.ImposerPanel.StatusDraft");
        /// <summary>Impose.ImposerPanel.StatusSaved</summary>
        public static string ImposerPanel_StatusSaved => TextStore.Get("Impose.ImposerPanel.StatusSaved");
        /// <summary>Impose.ImposerPanel.DraftPreview</summary>
        public static string ImposerPanel_DraftPreview => TextStore.Get("Impose.ImposerPanel.DraftPreview");
        /// <summary>Impose.ImposerPanel.SlugButton</summary>
        public static string ImposerPanel_SlugButton => TextStore.Get("Impose.ImposerPanel.SlugButton");
        /// <summary>Impose.ImposerPanel.SlugLead</summary>
        public static string ImposerPanel_SlugLead => TextStore.Get("Impose.ImposerPanel.SlugLead");
        /// <summary>Impose.ImposerPanel.SlugTokenFile</summary>
        public static string ImposerPanel_SlugTokenFile => TextStore.Get("Impose.ImposerPanel.SlugTokenFile");
        /// <summary>Impose.ImposerPanel.SlugTokenWhen</summary>
        public static string ImposerPanel_SlugTokenWhen => TextStore.Get("Impose.ImposerPanel.SlugTokenWhen");
        /// <summary>Impose.ImposerPanel.SlugTokenFolder</summary>
        public static string ImposerPanel_SlugTokenFolder => TextStore.Get("Impose.ImposerPanel.SlugTokenFolder");
        /// <summary>Impose.ImposerPanel.SlugEdge</summary>
        public static string ImposerPanel_SlugEdge => TextStore.Get("Impose.ImposerPanel.SlugEdge");
        /// <summary>Impose.ImposerPanel.SlugDoc</summary>
        public static string ImposerPanel_SlugDoc => TextStore.Get("Impose.ImposerPanel.SlugDoc");
        /// <summary>Impose.ImposerPanel.SlugFont</summary>
        public static string ImposerPanel_SlugFont => TextStore.Get("Impose.ImposerPanel.SlugFont");
        /// <summary>Impose.ImposerPanel.SlugBlack</summary>
        public static string ImposerPanel_SlugBlack => TextStore.Get("Impose.ImposerPanel.SlugBlack");
        /// <summary>Impose.ImposerPanel.SlugDialogTitle</summary>
        public static string ImposerPanel_SlugDialogTitle => TextStore.Get("Impose.ImposerPanel.SlugDialogTitle");
        /// <summary>Impose.ImposerPanel.SlugSettingsTitle</summary>
        public static string ImposerPanel_SlugSettingsTitle => TextStore.Get("Impose.ImposerPanel.SlugSettingsTitle");
        /// <summary>Impose.ImposerPanel.SlugSettingsLead</summary>
        public static string ImposerPanel_SlugSettingsLead => TextStore.Get("Impose.ImposerPanel.SlugSettingsLead");
        /// <summary>Impose.ImposeJob.SlugFields.9</summary>
        public static string ImposeJob_SlugFields_9 => TextStore.Get("Impose.ImposeJob.SlugFields.9");
        /// <summary>Impose.ImposerPanel.PresetActions</summary>
        public static string ImposerPanel_PresetActions => TextStore.Get("Impose.ImposerPanel.PresetActions");
        /// <summary>Impose.ImposerPanel.UnknownKeep</summary>
        public static string ImposerPanel_UnknownKeep => TextStore.Get("Impose.ImposerPanel.UnknownKeep");
        /// <summary>Impose.ImposerPanel.UnknownContinue</summary>
        public static string ImposerPanel_UnknownContinue => TextStore.Get("Impose.ImposerPanel.UnknownContinue");
        /// <summary>Impose.ImposerPanel.UnknownChoose</summary>
        public static string ImposerPanel_UnknownChoose => TextStore.Get("Impose.ImposerPanel.UnknownChoose");
        /// <summary>Impose.ImposerPanel.UnknownName</summary>
        public static string ImposerPanel_UnknownName => TextStore.Get("Impose.ImposerPanel.UnknownName");
        /// <summary>Impose.ImposerPanel.UnknownLarge</summary>
        public static string ImposerPanel_UnknownLarge => TextStore.Get("Impose.ImposerPanel.UnknownLarge");
        /// <summary>Impose.ImposerPanel.UnknownFormat</summary>
        public static string ImposerPanel_UnknownFormat => TextStore.Get("Impose.ImposerPanel.UnknownFormat");
        /// <summary>Impose.ImposerPanel.UnknownSource</summary>
        public static string ImposerPanel_UnknownSource => TextStore.Get("Impose.ImposerPanel.UnknownSource");
        /// <summary>Impose.ImposerPanel.UnknownConfirm</summary>
        public static string ImposerPanel_UnknownConfirm => TextStore.Get("Impose.ImposerPanel.UnknownConfirm");
        /// <summary>Impose.ImposerPanel.UnknownConfirmContinue</summary>
        public static string ImposerPanel_UnknownConfirmContinue => TextStore.Get("Impose.ImposerPanel.UnknownConfirmContinue");
        /// <summary>Impose.ImposerPanel.UnknownCancel</summary>
        public static string ImposerPanel_UnknownCancel => TextStore.Get("Impose.ImposerPanel.UnknownCancel");
        /// <summary>Impose.ImposerPanel.CustomFormat</summary>
        public static string ImposerPanel_CustomFormat => TextStore.Get("Impose.ImposerPanel.CustomFormat");
        /// <summary>Impose.ImposerPanel.GridDoesNotFit</summary>
        public static string ImposerPanel_GridDoesNotFit => TextStore.Get("Impose.ImposerPanel.GridDoesNotFit");
        /// <summary>Impose.BookletWizard.ProductScheme</summary>
        public static string BookletWizard_ProductScheme => TextStore.Get("Impose.BookletWizard.ProductScheme");
        /// <summary>Impose.BookletWizard.SheetScheme</summary>
        public static string BookletWizard_SheetScheme => TextStore.Get("Impose.BookletWizard.SheetScheme");
        /// <summary>Impose.BookletWizard.SeparateCoverUnavailable</summary>
        public static string BookletWizard_SeparateCoverUnavailable => TextStore.Get("Impose.BookletWizard.SeparateCoverUnavailable");
        /// <summary>Impose.BookletWizard.NumbersOff</summary>
        public static string BookletWizard_NumbersOff => TextStore.Get("Impose.BookletWizard.NumbersOff");
        /// <summary>Impose.BookletWizard.NumbersMatch</summary>
        public static string BookletWizard_NumbersMatch => TextStore.Get("Impose.BookletWizard.NumbersMatch");
        /// <summary>Impose.BookletWizard.PrintedFolio</summary>
        public static string BookletWizard_PrintedFolio(object a0) => TextStore.Format("Impose.BookletWizard.PrintedFolio", a0);
        /// <summary>Impose.BookletWizard.NoPrintedFolio</summary>
        public static string BookletWizard_NoPrintedFolio => TextStore.Get("Impose.BookletWizard.NoPrintedFolio");
        /// <summary>Impose.BookletWizard.PreviewUnavailable</summary>
        public static string BookletWizard_PreviewUnavailable(object a0) => TextStore.Format("Impose.BookletWizard.PreviewUnavailable", a0);
        /// <summary>Impose.BookletWizard.PreviousPages</summary>
        public static string BookletWizard_PreviousPages => TextStore.Get("Impose.BookletWizard.PreviousPages");
        /// <summary>Impose.BookletWizard.NextPages</summary>
        public static string BookletWizard_NextPages => TextStore.Get("Impose.BookletWizard.NextPages");
        /// <summary>Impose.BookletWizard.PreviousSpread</summary>
        public static string BookletWizard_PreviousSpread => TextStore.Get("Impose.BookletWizard.PreviousSpread");
        /// <summary>Impose.BookletWizard.NextSpread</summary>
        public static string BookletWizard_NextSpread => TextStore.Get("Impose.BookletWizard.NextSpread");
        /// <summary>Impose.BookletWizard.SourceRange</summary>
        public static string BookletWizard_SourceRange(object a0, object a1, object a2) => TextStore.Format("Impose.BookletWizard.SourceRange", a0, a1, a2);
        /// <summary>Impose.BookletWizard.NameRequired</summary>
        public static string BookletWizard_NameRequired => TextStore.Get("Impose.BookletWizard.NameRequired");
        /// <summary>Impose.BookletWizard.Checking</summary>
        public static string BookletWizard_Checking => TextStore.Get("Impose.BookletWizard.Checking");
        /// <summary>Impose.BookletWizard.PlanUnavailable</summary>
        public static string BookletWizard_PlanUnavailable => TextStore.Get("Impose.BookletWizard.PlanUnavailable");
        /// <summary>Impose.BookletWizard.ReviewPaper</summary>
        public static string BookletWizard_ReviewPaper(object a0, object a1) => TextStore.Format("Impose.BookletWizard.ReviewPaper", a0, a1);
        /// <summary>Impose.BookletWizard.ReviewNumbers</summary>
        public static string BookletWizard_ReviewNumbers(object a0, object a1) => TextStore.Format("Impose.BookletWizard.ReviewNumbers", a0, a1);
    }
}
