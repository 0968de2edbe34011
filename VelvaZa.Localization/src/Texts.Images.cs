/*
 * Exposes the Images group's texts as typed members: properties read fixed text by key through
 * TextStore.Get, and the two methods each pass one value to TextStore.Format. Keys are "Images."
 * plus the member name, with underscores as dots.
 */
using System.Runtime.CompilerServices;

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Images
    {
        public static string ImageGroups_CompactColorSpace =>
            TextStore.Get("Images.ImageGroups.CompactColorSpace");

        /// <summary>
        /// Compact and Compact_3 take a value, but Compact_2 between them does not, so the number
        /// in a name says nothing about its signature. Compact_3 reads
        /// "Images.ImageGroups.Compact.3".
        /// </summary>
        public static string ImageGroups_Compact(object? a0) =>
            TextStore.Format("Images.ImageGroups.Compact", a0);

        public static string ImageGroups_Compact_2 =>
            TextStore.Get("Images.ImageGroups.Compact.2");

        public static string ImageGroups_Compact_3(object? a0) =>
            TextStore.Format("Images.ImageGroups.Compact.3", a0);

        public static string ImageReviewText_HighlightAllRu =>
            TextStore.Get("Images.ImageReviewText.HighlightAllRu");

        public static string ImageReviewText_HighlightWithCopiesRu =>
            TextStore.Get("Images.ImageReviewText.HighlightWithCopiesRu");

        /// <summary>
        /// Orientation through Orientation_6 are six fixed texts. The unnumbered one reads
        /// "Images.ImageReviewText.Orientation", and the others add ".2" through ".6" to that key.
        /// </summary>
        public static string ImageReviewText_Orientation =>
            TextStore.Get("Images.ImageReviewText.Orientation");

        public static string ImageReviewText_Orientation_2 =>
            TextStore.Get("Images.ImageReviewText.Orientation.2");

        public static string ImageReviewText_Orientation_3 =>
            TextStore.Get("Images.ImageReviewText.Orientation.3");

        public static string ImageReviewText_Orientation_4 =>
            TextStore.Get("Images.ImageReviewText.Orientation.4");

        public static string ImageReviewText_Orientation_5 =>
            TextStore.Get("Images.ImageReviewText.Orientation.5");

        public static string ImageReviewText_Orientation_6 =>
            TextStore.Get("Images.ImageReviewText.Orientation.6");

        public static string ImageReviewText_Title =>
            TextStore.Get("Images.ImageReviewText.Title");

        public static string ImageReviewText_Title_2 =>
            TextStore.Get("Images.ImageReviewText.Title.2");
    }
}
