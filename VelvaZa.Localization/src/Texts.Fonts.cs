/*
 * Maps the Fonts group's texts onto typed members: argument-free properties call TextStore.Get
 * with a literal key, and the two members that need values pass them in order to TextStore.Format.
 * Every key is "Fonts." followed by the member name, with underscores read as dots. No result is
 * cached between reads.
 */
using System.Runtime.CompilerServices;

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Fonts
    {
        /// <summary>
        /// The suffixes _2, _3 and _4 become ".2", ".3" and ".4" on the key, so FontInfo_StatusRu_3
        /// reads "Fonts.FontInfo.StatusRu.3". The unnumbered member reads "Fonts.FontInfo.StatusRu"
        /// with no suffix.
        /// </summary>
        public static string FontInfo_StatusRu =>
            TextStore.Get("Fonts.FontInfo.StatusRu");

        public static string FontInfo_StatusRu_2 =>
            TextStore.Get("Fonts.FontInfo.StatusRu.2");

        public static string FontInfo_StatusRu_3 =>
            TextStore.Get("Fonts.FontInfo.StatusRu.3");

        public static string FontInfo_StatusRu_4 =>
            TextStore.Get("Fonts.FontInfo.StatusRu.4");

        public static string FontAnalysisResult_SummaryRu =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu");

        public static string FontAnalysisResult_SummaryRu_2 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.2");

        public static string FontAnalysisResult_SummaryRu_3 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.3");

        public static string FontAnalysisResult_SummaryRu_4 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.4");

        public static string FontAnalysisResult_SummaryRu_5 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.5");

        public static string FontAnalysisResult_SummaryRu_6 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.6");

        public static string FontAnalysisResult_SummaryRu_7 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.7");

        public static string FontAnalysisResult_SummaryRu_8 =>
            TextStore.Get("Fonts.FontAnalysisResult.SummaryRu.8");

        /// <summary>
        /// The ninth summary text is the only one in its run that takes values. a0 and a1 reach
        /// TextStore.Format in that order.
        /// </summary>
        public static string FontAnalysisResult_SummaryRu_9(object? a0, object? a1) =>
            TextStore.Format("Fonts.FontAnalysisResult.SummaryRu.9", a0, a1);

        public static string FontCheckProgressText_Stage =>
            TextStore.Get("Fonts.FontCheckProgressText.Stage");

        public static string FontCheckProgressText_Cancelled =>
            TextStore.Get("Fonts.FontCheckProgressText.Cancelled");

        public static string FontCheckProgressText_SourceChanged =>
            TextStore.Get("Fonts.FontCheckProgressText.SourceChanged");

        public static string FontCheckProgressText_Incomplete =>
            TextStore.Get("Fonts.FontCheckProgressText.Incomplete");

        public static string FontCheckProgressText_IncompleteShort =>
            TextStore.Get("Fonts.FontCheckProgressText.IncompleteShort");

        public static string FontCheckProgressText_Pending =>
            TextStore.Get("Fonts.FontCheckProgressText.Pending");

        public static string FontCheckProgressText_Verifying =>
            TextStore.Get("Fonts.FontCheckProgressText.Verifying");

        public static string FontCheckProgressText_FailedPrefix =>
            TextStore.Get("Fonts.FontCheckProgressText.FailedPrefix");

        public static string FontCheckProgressText_Describe =>
            TextStore.Get("Fonts.FontCheckProgressText.Describe");

        /// <summary>
        /// Describe is fixed text, while Describe_2 fills in two values, a0 then a1. Their keys are
        /// "Fonts.FontCheckProgressText.Describe" and "Fonts.FontCheckProgressText.Describe.2".
        /// </summary>
        public static string FontCheckProgressText_Describe_2(object? a0, object? a1) =>
            TextStore.Format("Fonts.FontCheckProgressText.Describe.2", a0, a1);

        /// <summary>
        /// SlugFont_LoadFontBytes reads "Fonts.SlugFont.LoadFontBytes" through TextStore.Get with
        /// no arguments. It returns whatever the store gives at the time of the read.
        /// </summary>
        public static string SlugFont_LoadFontBytes =>
            TextStore.Get("Fonts.SlugFont.LoadFontBytes");
    }
}
