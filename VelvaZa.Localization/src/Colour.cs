/*
 * Exposes localized strings as static members of Texts.Catalog and Texts.Colour, and each member
 * hands one fixed dotted key to TextStore. Members that take no values are read-only properties
 * that call TextStore.Get with their key on every read. Members that take values are methods that
 * pack their arguments, in parameter order, into a new object array and pass it with the key to
 * TextStore.Format. Each key joins the outer class name, the member's group prefix and its name
 * with dots, and a trailing underscore-number becomes a dot and that number. No state is kept
 * here, so every result is whatever TextStore returns at the moment of the call.
 */
using VelvaZa.Localization;

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Catalog
    {
        /// <summary>
        /// Worked key: MatchCodes_Ru_7 becomes "Catalog.MatchCodes.Ru.7", made from the outer
        /// class, the group, the name and the suffix number. Callers bind only to the property
        /// name, so the literal can be edited without touching them. However, the compiler cannot
        /// check that the literal matches a key TextStore can resolve.
        /// </summary>
        public static string MatchCodes_Ru_7 => TextStore.Get("Catalog.MatchCodes.Ru.7");

        /// <summary>
        /// Series numbering starts without a suffix. WarningRu maps to
        /// "Catalog.MatchCodes.WarningRu", and the next entry is WarningRu_2 mapping to ".2", so no
        /// key in a series ends in ".1".
        /// </summary>
        public static string MatchCodes_WarningRu => TextStore.Get("Catalog.MatchCodes.WarningRu");

        public static string MatchCodes_WarningRu_2 => TextStore.Get("Catalog.MatchCodes.WarningRu.2");

        public static string MatchCodes_WarningRu_3 => TextStore.Get("Catalog.MatchCodes.WarningRu.3");

        /// <summary>
        /// This is the fourth and last WarningRu key. Adding a fifth means adding a WarningRu_5
        /// property with the literal ending ".WarningRu.5", because nothing here builds keys from a
        /// number at run time.
        /// </summary>
        public static string MatchCodes_WarningRu_4 => TextStore.Get("Catalog.MatchCodes.WarningRu.4");

        /// <summary>
        /// This is a method rather than a property because its text is formatted with a value. a0
        /// becomes element 0 of a one-element array allocated on each call. Because the parameter
        /// is typed object, a bool or int passed here is boxed first.
        /// </summary>
        public static string CatalogStore_SetEnabled(object a0) => TextStore.Format("Catalog.CatalogStore.SetEnabled", new object[]{ a0 });
    }

    public static partial class Colour
    {
        /// <summary>
        /// Keys in this class start with the literal "Colour.", which is independent of the class
        /// name. Renaming the Colour class changes no lookups, and changing the prefix in a literal
        /// changes only that one lookup.
        /// </summary>
        public static string ColorContextChoices_ModeHelp => TextStore.Get("Colour.ColorContextChoices.ModeHelp");

        public static string ColorContextChoices_ModeHelp_2 => TextStore.Get("Colour.ColorContextChoices.ModeHelp.2");

        public static string ColorContextChoices_ModeHelp_3 => TextStore.Get("Colour.ColorContextChoices.ModeHelp.3");

        public static string ColorContextChoices_ModeHelp_4 => TextStore.Get("Colour.ColorContextChoices.ModeHelp.4");

        /// <summary>
        /// The ModeHelp series has five keys, from "Colour.ColorContextChoices.ModeHelp" to
        /// "Colour.ColorContextChoices.ModeHelp.5".
        /// </summary>
        public static string ColorContextChoices_ModeHelp_5 => TextStore.Get("Colour.ColorContextChoices.ModeHelp.5");

        public static string ColorContextChoices_SourceRu => TextStore.Get("Colour.ColorContextChoices.SourceRu");

        public static string ColorContextChoices_SourceRu_2 => TextStore.Get("Colour.ColorContextChoices.SourceRu.2");

        /// <summary>
        /// The Fill series has fifteen separate properties, Fill through Fill_15. Callers choose
        /// one by name because there is no indexer, so code cannot pick the nth Fill text from a
        /// number.
        /// </summary>
        public static string ColorContextChoices_Fill => TextStore.Get("Colour.ColorContextChoices.Fill");

        public static string ColorContextChoices_Fill_2 => TextStore.Get("Colour.ColorContextChoices.Fill.2");

        public static string ColorContextChoices_Fill_3 => TextStore.Get("Colour.ColorContextChoices.Fill.3");

        public static string ColorContextChoices_Fill_4 => TextStore.Get("Colour.ColorContextChoices.Fill.4");

        public static string ColorContextChoices_Fill_5 => TextStore.Get("Colour.ColorContextChoices.Fill.5");

        public static string ColorContextChoices_Fill_6 => TextStore.Get("Colour.ColorContextChoices.Fill.6");

        public static string ColorContextChoices_Fill_7 => TextStore.Get("Colour.ColorContextChoices.Fill.7");

        public static string ColorContextChoices_Fill_8 => TextStore.Get("Colour.ColorContextChoices.Fill.8");

        public static string ColorContextChoices_Fill_9 => TextStore.Get("Colour.ColorContextChoices.Fill.9");

        public static string ColorContextChoices_Fill_10 => TextStore.Get("Colour.ColorContextChoices.Fill.10");

        public static string ColorContextChoices_Fill_11 => TextStore.Get("Colour.ColorContextChoices.Fill.11");

        public static string ColorContextChoices_Fill_12 => TextStore.Get("Colour.ColorContextChoices.Fill.12");

        public static string ColorContextChoices_Fill_13 => TextStore.Get("Colour.ColorContextChoices.Fill.13");

        public static string ColorContextChoices_Fill_14 => TextStore.Get("Colour.ColorContextChoices.Fill.14");

        public static string ColorContextChoices_Fill_15 => TextStore.Get("Colour.ColorContextChoices.Fill.15");

        /// <summary>
        /// FillIntents is its own name segment, not part of the Fill series. FillIntents_2 reads
        /// "Colour.ColorContextChoices.FillIntents.2", while Fill_2 reads
        /// "Colour.ColorContextChoices.Fill.2"; the two never share a key.
        /// </summary>
        public static string ColorContextChoices_FillIntents => TextStore.Get("Colour.ColorContextChoices.FillIntents");

        public static string ColorContextChoices_FillIntents_2 => TextStore.Get("Colour.ColorContextChoices.FillIntents.2");

        public static string ColorContextChoices_FillIntents_3 => TextStore.Get("Colour.ColorContextChoices.FillIntents.3");

        public static string ColorContextChoices_FillIntents_4 => TextStore.Get("Colour.ColorContextChoices.FillIntents.4");

        /// <summary>
        /// FillDefaultCmyk forms a third series under the same group with four keys. Its ".2" to
        /// ".4" suffixes count only FillDefaultCmyk entries.
        /// </summary>
        public static string ColorContextChoices_FillDefaultCmyk => TextStore.Get("Colour.ColorContextChoices.FillDefaultCmyk");

        public static string ColorContextChoices_FillDefaultCmyk_2 => TextStore.Get("Colour.ColorContextChoices.FillDefaultCmyk.2");

        public static string ColorContextChoices_FillDefaultCmyk_3 => TextStore.Get("Colour.ColorContextChoices.FillDefaultCmyk.3");

        public static string ColorContextChoices_FillDefaultCmyk_4 => TextStore.Get("Colour.ColorContextChoices.FillDefaultCmyk.4");

        /// <summary>
        /// The ColorPanel group starts here. Suffix numbers count entries with the same name, not
        /// entries in the group, so ColorPanel_Text_2 further down is the second Text key even
        /// though other names come between the two.
        /// </summary>
        public static string ColorPanel_Text => TextStore.Get("Colour.ColorPanel.Text");

        public static string ColorPanel_AutomationPropertiesName => TextStore.Get("Colour.ColorPanel.AutomationPropertiesName");

        public static string ColorPanel_PlaceholderText => TextStore.Get("Colour.ColorPanel.PlaceholderText");

        /// <summary>
        /// AutomationPropertiesName_2 follows PlaceholderText in declaration order, but its key is
        /// "Colour.ColorPanel.AutomationPropertiesName.2". Declaration order has no effect on the
        /// key.
        /// </summary>
        public static string ColorPanel_AutomationPropertiesName_2 => TextStore.Get("Colour.ColorPanel.AutomationPropertiesName.2");

        public static string ColorPanel_Text_2 => TextStore.Get("Colour.ColorPanel.Text.2");

        public static string ColorPanel_Text_3 => TextStore.Get("Colour.ColorPanel.Text.3");

        public static string ColorPanel_Text_4 => TextStore.Get("Colour.ColorPanel.Text.4");

        /// <summary>
        /// Header and Header_2 are separated by Text_5 and Text_6. Reordering these declarations
        /// changes no key, because each literal is written out in full.
        /// </summary>
        public static string ColorPanel_Header => TextStore.Get("Colour.ColorPanel.Header");

        public static string ColorPanel_Text_5 => TextStore.Get("Colour.ColorPanel.Text.5");

        public static string ColorPanel_Text_6 => TextStore.Get("Colour.ColorPanel.Text.6");

        public static string ColorPanel_Header_2 => TextStore.Get("Colour.ColorPanel.Header.2");

        /// <summary>
        /// HeaderRu is its own name, so its key is "Colour.ColorPanel.HeaderRu" and not one of the
        /// Header.N keys.
        /// </summary>
        public static string ColorPanel_HeaderRu => TextStore.Get("Colour.ColorPanel.HeaderRu");

        /// <summary>
        /// The RebuildPageList series mixes shapes. Entries 1 to 4 are properties, 5 to 11 are
        /// formatting methods, and 12 and 13 are properties again. Whether an entry is a property
        /// or a method depends only on whether its text takes values, not on its number.
        /// </summary>
        public static string ColorPanel_RebuildPageList => TextStore.Get("Colour.ColorPanel.RebuildPageList");

        public static string ColorPanel_RebuildPageList_2 => TextStore.Get("Colour.ColorPanel.RebuildPageList.2");

        public static string ColorPanel_RebuildPageList_3 => TextStore.Get("Colour.ColorPanel.RebuildPageList.3");

        public static string ColorPanel_RebuildPageList_4 => TextStore.Get("Colour.ColorPanel.RebuildPageList.4");

        /// <summary>
        /// This entry takes three values, so it builds new object[]{ a0, a1, a2 }. A call such as
        /// (x, y, z) puts x at index 0, y at 1 and z at 2. Swapping arguments at a call site
        /// changes which value lands at which index.
        /// </summary>
        public static string ColorPanel_RebuildPageList_5(object a0, object a1, object a2) => TextStore.Format("Colour.ColorPanel.RebuildPageList.5", new object[]{ a0, a1, a2 });

        /// <summary>
        /// Entries 6 through 11 each take one value, placed at index 0 of a one-element array.
        /// </summary>
        public static string ColorPanel_RebuildPageList_6(object a0) => TextStore.Format("Colour.ColorPanel.RebuildPageList.6", new object[]{ a0 });

        public static string ColorPanel_RebuildPageList_7(object a0) => TextStore.Format("Colour.ColorPanel.RebuildPageList.7", new object[]{ a0 });

        public static string ColorPanel_RebuildPageList_8(object a0) => TextStore.Format("Colour.ColorPanel.RebuildPageList.8", new object[]{ a0 });

        public static string ColorPanel_RebuildPageList_9(object a0) => TextStore.Format("Colour.ColorPanel.RebuildPageList.9", new object[]{ a0 });

        public static string ColorPanel_RebuildPageList_10(object a0) => TextStore.Format("Colour.ColorPanel.RebuildPageList.10", new object[]{ a0 });

        public static string ColorPanel_RebuildPageList_11(object a0) => TextStore.Format("Colour.ColorPanel.RebuildPageList.11", new object[]{ a0 });

        /// <summary>
        /// This entry returns to TextStore.Get with no arguments, even though the entries just
        /// before it format values.
        /// </summary>
        public static string ColorPanel_RebuildPageList_12 => TextStore.Get("Colour.ColorPanel.RebuildPageList.12");

        public static string ColorPanel_RebuildPageList_13 => TextStore.Get("Colour.ColorPanel.RebuildPageList.13");

        /// <summary>
        /// RebuildSpots has three plain keys followed by two one-value keys, ".4" and ".5".
        /// </summary>
        public static string ColorPanel_RebuildSpots => TextStore.Get("Colour.ColorPanel.RebuildSpots");

        public static string ColorPanel_RebuildSpots_2 => TextStore.Get("Colour.ColorPanel.RebuildSpots.2");

        public static string ColorPanel_RebuildSpots_3 => TextStore.Get("Colour.ColorPanel.RebuildSpots.3");

        /// <summary>
        /// This builds a one-element array from a0 on each call. Passing null still produces a
        /// one-element array whose only element is null.
        /// </summary>
        public static string ColorPanel_RebuildSpots_4(object a0) => TextStore.Format("Colour.ColorPanel.RebuildSpots.4", new object[]{ a0 });

        public static string ColorPanel_RebuildSpots_5(object a0) => TextStore.Format("Colour.ColorPanel.RebuildSpots.5", new object[]{ a0 });

        /// <summary>
        /// An entry without a suffix can also be a method. This first RebuildStaticList key already
        /// formats two values, placing a0 at index 0 and a1 at index 1.
        /// </summary>
        public static string ColorPanel_RebuildStaticList(object a0, object a1) => TextStore.Format("Colour.ColorPanel.RebuildStaticList", new object[]{ a0, a1 });

        public static string ColorPanel_RebuildStaticList_2(object a0) => TextStore.Format("Colour.ColorPanel.RebuildStaticList.2", new object[]{ a0 });

        public static string ColorPanel_RebuildStaticList_3(object a0) => TextStore.Format("Colour.ColorPanel.RebuildStaticList.3", new object[]{ a0 });

        /// <summary>
        /// SetScope is a single key with no numbered siblings.
        /// </summary>
        public static string ColorPanel_SetScope => TextStore.Get("Colour.ColorPanel.SetScope");

        /// <summary>
        /// In the SetResult series, entries 1, 2 and 7 format one value each. Entries 3, 4, 5, 6
        /// and 8 are plain properties.
        /// </summary>
        public static string ColorPanel_SetResult(object a0) => TextStore.Format("Colour.ColorPanel.SetResult", new object[]{ a0 });

        public static string ColorPanel_SetResult_2(object a0) => TextStore.Format("Colour.ColorPanel.SetResult.2", new object[]{ a0 });

        public static string ColorPanel_SetResult_3 => TextStore.Get("Colour.ColorPanel.SetResult.3");

        public static string ColorPanel_SetResult_4 => TextStore.Get("Colour.ColorPanel.SetResult.4");

        public static string ColorPanel_SetResult_5 => TextStore.Get("Colour.ColorPanel.SetResult.5");

        public static string ColorPanel_SetResult_6 => TextStore.Get("Colour.ColorPanel.SetResult.6");

        /// <summary>
        /// SetResult_7 takes one value even though the entries on either side of it take none.
        /// </summary>
        public static string ColorPanel_SetResult_7(object a0) => TextStore.Format("Colour.ColorPanel.SetResult.7", new object[]{ a0 });

        public static string ColorPanel_SetResult_8 => TextStore.Get("Colour.ColorPanel.SetResult.8");

        /// <summary>
        /// SetFact and SetPresence are each a pair of plain keys, the unsuffixed name plus ".2".
        /// </summary>
        public static string ColorPanel_SetFact => TextStore.Get("Colour.ColorPanel.SetFact");

        public static string ColorPanel_SetFact_2 => TextStore.Get("Colour.ColorPanel.SetFact.2");

        public static string ColorPanel_SetPresence => TextStore.Get("Colour.ColorPanel.SetPresence");

        public static string ColorPanel_SetPresence_2 => TextStore.Get("Colour.ColorPanel.SetPresence.2");

        /// <summary>
        /// "Colour.ColorPanel.Clear" and "Colour.SeparationsPanel.Clear" further down share a final
        /// segment. They do not collide because their group segments differ.
        /// </summary>
        public static string ColorPanel_Clear => TextStore.Get("Colour.ColorPanel.Clear");

        /// <summary>
        /// The SeparationsPanel group starts here with SetOverrideState. Entry 2 formats one value,
        /// and entries 1 and 3 are plain.
        /// </summary>
        public static string SeparationsPanel_SetOverrideState => TextStore.Get("Colour.SeparationsPanel.SetOverrideState");

        public static string SeparationsPanel_SetOverrideState_2(object a0) => TextStore.Format("Colour.SeparationsPanel.SetOverrideState.2", new object[]{ a0 });

        public static string SeparationsPanel_SetOverrideState_3 => TextStore.Get("Colour.SeparationsPanel.SetOverrideState.3");

        /// <summary>
        /// SetProfileContext is the longest mixed series in this group, with fifteen keys. Entries
        /// 1, 2, 4, 7, 8, 10 and 11 take one value each; the rest are plain properties.
        /// </summary>
        public static string SeparationsPanel_SetProfileContext(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_2(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext.2", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_3 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.3");

        public static string SeparationsPanel_SetProfileContext_4(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext.4", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_5 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.5");

        public static string SeparationsPanel_SetProfileContext_6 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.6");

        public static string SeparationsPanel_SetProfileContext_7(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext.7", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_8(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext.8", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_9 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.9");

        /// <summary>
        /// Entries 10 and 11 each wrap their single argument in a fresh array, like every
        /// formatting method in this class.
        /// </summary>
        public static string SeparationsPanel_SetProfileContext_10(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext.10", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_11(object a0) => TextStore.Format("Colour.SeparationsPanel.SetProfileContext.11", new object[]{ a0 });

        public static string SeparationsPanel_SetProfileContext_12 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.12");

        public static string SeparationsPanel_SetProfileContext_13 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.13");

        public static string SeparationsPanel_SetProfileContext_14 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.14");

        public static string SeparationsPanel_SetProfileContext_15 => TextStore.Get("Colour.SeparationsPanel.SetProfileContext.15");

        /// <summary>
        /// SetScreenState and UpdateContextInfo each have one key and no numbered siblings.
        /// </summary>
        public static string SeparationsPanel_SetScreenState => TextStore.Get("Colour.SeparationsPanel.SetScreenState");

        public static string SeparationsPanel_UpdateContextInfo => TextStore.Get("Colour.SeparationsPanel.UpdateContextInfo");

        /// <summary>
        /// UpdateContextSummary has nine keys. Only entry 6 formats values, and it takes two.
        /// </summary>
        public static string SeparationsPanel_UpdateContextSummary => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary");

        public static string SeparationsPanel_UpdateContextSummary_2 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.2");

        public static string SeparationsPanel_UpdateContextSummary_3 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.3");

        public static string SeparationsPanel_UpdateContextSummary_4 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.4");

        public static string SeparationsPanel_UpdateContextSummary_5 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.5");

        /// <summary>
        /// This builds new object[]{ a0, a1 }, so the first argument is element 0 and the second is
        /// element 1.
        /// </summary>
        public static string SeparationsPanel_UpdateContextSummary_6(object a0, object a1) => TextStore.Format("Colour.SeparationsPanel.UpdateContextSummary.6", new object[]{ a0, a1 });

        public static string SeparationsPanel_UpdateContextSummary_7 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.7");

        public static string SeparationsPanel_UpdateContextSummary_8 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.8");

        public static string SeparationsPanel_UpdateContextSummary_9 => TextStore.Get("Colour.SeparationsPanel.UpdateContextSummary.9");

        /// <summary>
        /// Content, ToolTipServiceToolTip, Title, Text and Header each keep their own running count
        /// through the long interleaved block that follows.
        /// </summary>
        public static string SeparationsPanel_Content => TextStore.Get("Colour.SeparationsPanel.Content");

        public static string SeparationsPanel_AutomationPropertiesName => TextStore.Get("Colour.SeparationsPanel.AutomationPropertiesName");

        public static string SeparationsPanel_ToolTipServiceToolTip => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip");

        public static string SeparationsPanel_Title => TextStore.Get("Colour.SeparationsPanel.Title");

        public static string SeparationsPanel_Content_2 => TextStore.Get("Colour.SeparationsPanel.Content.2");

        public static string SeparationsPanel_ToolTipServiceToolTip_2 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.2");

        public static string SeparationsPanel_Title_2 => TextStore.Get("Colour.SeparationsPanel.Title.2");

        public static string SeparationsPanel_Text => TextStore.Get("Colour.SeparationsPanel.Text");

        public static string SeparationsPanel_Text_2 => TextStore.Get("Colour.SeparationsPanel.Text.2");

        public static string SeparationsPanel_ToolTipServiceToolTip_3 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.3");

        public static string SeparationsPanel_Content_3 => TextStore.Get("Colour.SeparationsPanel.Content.3");

        public static string SeparationsPanel_ToolTipServiceToolTip_4 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.4");

        public static string SeparationsPanel_Content_4 => TextStore.Get("Colour.SeparationsPanel.Content.4");

        public static string SeparationsPanel_ToolTipServiceToolTip_5 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.5");

        public static string SeparationsPanel_Text_3 => TextStore.Get("Colour.SeparationsPanel.Text.3");

        public static string SeparationsPanel_Content_5 => TextStore.Get("Colour.SeparationsPanel.Content.5");

        public static string SeparationsPanel_ToolTipServiceToolTip_6 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.6");

        public static string SeparationsPanel_Content_6 => TextStore.Get("Colour.SeparationsPanel.Content.6");

        public static string SeparationsPanel_ToolTipServiceToolTip_7 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.7");

        public static string SeparationsPanel_Text_4 => TextStore.Get("Colour.SeparationsPanel.Text.4");

        public static string SeparationsPanel_Text_5 => TextStore.Get("Colour.SeparationsPanel.Text.5");

        public static string SeparationsPanel_Text_6 => TextStore.Get("Colour.SeparationsPanel.Text.6");

        public static string SeparationsPanel_Text_7 => TextStore.Get("Colour.SeparationsPanel.Text.7");

        public static string SeparationsPanel_Text_8 => TextStore.Get("Colour.SeparationsPanel.Text.8");

        public static string SeparationsPanel_Text_9 => TextStore.Get("Colour.SeparationsPanel.Text.9");

        public static string SeparationsPanel_Text_10 => TextStore.Get("Colour.SeparationsPanel.Text.10");

        /// <summary>
        /// This is the eighth ToolTipServiceToolTip key, even though many Text and Content entries
        /// are declared between it and the seventh.
        /// </summary>
        public static string SeparationsPanel_ToolTipServiceToolTip_8 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.8");

        public static string SeparationsPanel_Text_11 => TextStore.Get("Colour.SeparationsPanel.Text.11");

        public static string SeparationsPanel_ToolTipServiceToolTip_9 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.9");

        public static string SeparationsPanel_ToolTipServiceToolTip_10 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.10");

        public static string SeparationsPanel_Content_7 => TextStore.Get("Colour.SeparationsPanel.Content.7");

        public static string SeparationsPanel_ToolTipServiceToolTip_11 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.11");

        public static string SeparationsPanel_Text_12 => TextStore.Get("Colour.SeparationsPanel.Text.12");

        public static string SeparationsPanel_ToolTipServiceToolTip_12 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.12");

        public static string SeparationsPanel_ToolTipServiceToolTip_13 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.13");

        /// <summary>
        /// Three Header keys appear together here. Header_4 to Header_6 come later, each with its
        /// own literal.
        /// </summary>
        public static string SeparationsPanel_Header => TextStore.Get("Colour.SeparationsPanel.Header");

        public static string SeparationsPanel_Header_2 => TextStore.Get("Colour.SeparationsPanel.Header.2");

        public static string SeparationsPanel_Header_3 => TextStore.Get("Colour.SeparationsPanel.Header.3");

        public static string SeparationsPanel_ToolTipServiceToolTip_14 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.14");

        public static string SeparationsPanel_Content_8 => TextStore.Get("Colour.SeparationsPanel.Content.8");

        public static string SeparationsPanel_ToolTipServiceToolTip_15 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.15");

        public static string SeparationsPanel_Content_9 => TextStore.Get("Colour.SeparationsPanel.Content.9");

        public static string SeparationsPanel_Text_13 => TextStore.Get("Colour.SeparationsPanel.Text.13");

        public static string SeparationsPanel_Header_4 => TextStore.Get("Colour.SeparationsPanel.Header.4");

        public static string SeparationsPanel_Header_5 => TextStore.Get("Colour.SeparationsPanel.Header.5");

        public static string SeparationsPanel_Text_14 => TextStore.Get("Colour.SeparationsPanel.Text.14");

        public static string SeparationsPanel_Content_10 => TextStore.Get("Colour.SeparationsPanel.Content.10");

        public static string SeparationsPanel_Content_11 => TextStore.Get("Colour.SeparationsPanel.Content.11");

        public static string SeparationsPanel_Content_12 => TextStore.Get("Colour.SeparationsPanel.Content.12");

        public static string SeparationsPanel_Content_13 => TextStore.Get("Colour.SeparationsPanel.Content.13");

        /// <summary>
        /// Title_3 is the last Title key, ending the three-key series "Title", "Title.2" and
        /// "Title.3".
        /// </summary>
        public static string SeparationsPanel_Title_3 => TextStore.Get("Colour.SeparationsPanel.Title.3");

        public static string SeparationsPanel_Text_15 => TextStore.Get("Colour.SeparationsPanel.Text.15");

        public static string SeparationsPanel_Header_6 => TextStore.Get("Colour.SeparationsPanel.Header.6");

        public static string SeparationsPanel_Text_16 => TextStore.Get("Colour.SeparationsPanel.Text.16");

        /// <summary>
        /// ToolTipServiceToolTip_16 ends that series, which has sixteen keys from the unsuffixed
        /// name to ".16".
        /// </summary>
        public static string SeparationsPanel_ToolTipServiceToolTip_16 => TextStore.Get("Colour.SeparationsPanel.ToolTipServiceToolTip.16");

        /// <summary>
        /// Like ColorPanel_HeaderRu, this key ends in ".HeaderRu" and is not part of the Header
        /// series.
        /// </summary>
        public static string SeparationsPanel_HeaderRu => TextStore.Get("Colour.SeparationsPanel.HeaderRu");

        /// <summary>
        /// Ctor is a plain key, Ctor_2 formats two values and Ctor_3 is plain again.
        /// </summary>
        public static string SeparationsPanel_Ctor => TextStore.Get("Colour.SeparationsPanel.Ctor");

        public static string SeparationsPanel_Ctor_2(object a0, object a1) => TextStore.Format("Colour.SeparationsPanel.Ctor.2", new object[]{ a0, a1 });

        public static string SeparationsPanel_Ctor_3 => TextStore.Get("Colour.SeparationsPanel.Ctor.3");

        /// <summary>
        /// SetRaster's first entry takes one value, and entries 2 to 4 are plain properties.
        /// </summary>
        public static string SeparationsPanel_SetRaster(object a0) => TextStore.Format("Colour.SeparationsPanel.SetRaster", new object[]{ a0 });

        public static string SeparationsPanel_SetRaster_2 => TextStore.Get("Colour.SeparationsPanel.SetRaster.2");

        public static string SeparationsPanel_SetRaster_3 => TextStore.Get("Colour.SeparationsPanel.SetRaster.3");

        public static string SeparationsPanel_SetRaster_4 => TextStore.Get("Colour.SeparationsPanel.SetRaster.4");

        /// <summary>
        /// UpdateStats takes one value, and UpdateStats_2 takes three, stored at indices 0, 1 and
        /// 2.
        /// </summary>
        public static string SeparationsPanel_UpdateStats(object a0) => TextStore.Format("Colour.SeparationsPanel.UpdateStats", new object[]{ a0 });

        public static string SeparationsPanel_UpdateStats_2(object a0, object a1, object a2) => TextStore.Format("Colour.SeparationsPanel.UpdateStats.2", new object[]{ a0, a1, a2 });

        /// <summary>
        /// Two values go in as new object[]{ a0, a1 }. Numeric arguments are boxed because the
        /// parameters are typed object.
        /// </summary>
        public static string SeparationsPanel_UpdateSampleMm(object a0, object a1) => TextStore.Format("Colour.SeparationsPanel.UpdateSampleMm", new object[]{ a0, a1 });

        /// <summary>
        /// SampleSizeText takes one value, and SampleSizeText_2 takes three. A caller must choose
        /// the entry whose argument count matches the text it needs.
        /// </summary>
        public static string SeparationsPanel_SampleSizeText(object a0) => TextStore.Format("Colour.SeparationsPanel.SampleSizeText", new object[]{ a0 });

        public static string SeparationsPanel_SampleSizeText_2(object a0, object a1, object a2) => TextStore.Format("Colour.SeparationsPanel.SampleSizeText.2", new object[]{ a0, a1, a2 });

        /// <summary>
        /// This is a plain key, distinct from "Colour.ColorPanel.Clear" because the group segment
        /// differs.
        /// </summary>
        public static string SeparationsPanel_Clear => TextStore.Get("Colour.SeparationsPanel.Clear");

        /// <summary>
        /// UpdatePlateActions takes one value, and UpdatePlateActions_2 takes two.
        /// </summary>
        public static string SeparationsPanel_UpdatePlateActions(object a0) => TextStore.Format("Colour.SeparationsPanel.UpdatePlateActions", new object[]{ a0 });

        public static string SeparationsPanel_UpdatePlateActions_2(object a0, object a1) => TextStore.Format("Colour.SeparationsPanel.UpdatePlateActions.2", new object[]{ a0, a1 });

        /// <summary>
        /// MainWindow entries sit under the Colour class, so their keys begin "Colour.MainWindow."
        /// and not with any other outer name.
        /// </summary>
        public static string MainWindow_UpdateSeparationChrome(object a0) => TextStore.Format("Colour.MainWindow.UpdateSeparationChrome", new object[]{ a0 });

        public static string MainWindow_UpdateSeparationChrome_2 => TextStore.Get("Colour.MainWindow.UpdateSeparationChrome.2");

        /// <summary>
        /// ShowDensReading is a run of nine plain properties, each read through TextStore.Get on
        /// every access. A caller that needs one consistent value across several uses should read
        /// it once into a local.
        /// </summary>
        public static string MainWindow_ShowDensReading => TextStore.Get("Colour.MainWindow.ShowDensReading");

        public static string MainWindow_ShowDensReading_2 => TextStore.Get("Colour.MainWindow.ShowDensReading.2");

        public static string MainWindow_ShowDensReading_3 => TextStore.Get("Colour.MainWindow.ShowDensReading.3");

        public static string MainWindow_ShowDensReading_4 => TextStore.Get("Colour.MainWindow.ShowDensReading.4");

        public static string MainWindow_ShowDensReading_5 => TextStore.Get("Colour.MainWindow.ShowDensReading.5");

        public static string MainWindow_ShowDensReading_6 => TextStore.Get("Colour.MainWindow.ShowDensReading.6");

        public static string MainWindow_ShowDensReading_7 => TextStore.Get("Colour.MainWindow.ShowDensReading.7");

        public static string MainWindow_ShowDensReading_8 => TextStore.Get("Colour.MainWindow.ShowDensReading.8");

        public static string MainWindow_ShowDensReading_9 => TextStore.Get("Colour.MainWindow.ShowDensReading.9");

        /// <summary>
        /// InitSeparations is a single plain key.
        /// </summary>
        public static string MainWindow_InitSeparations => TextStore.Get("Colour.MainWindow.InitSeparations");

        /// <summary>
        /// "Async" is only part of the key segment. This method runs synchronously and returns a
        /// string from TextStore.Format at once.
        /// </summary>
        public static string MainWindow_PrepareViewForNewDocumentAsync(object a0) => TextStore.Format("Colour.MainWindow.PrepareViewForNewDocumentAsync", new object[]{ a0 });

        /// <summary>
        /// ShowSeparationsAsync takes one value, ShowSeparationsAsync_2 takes two and
        /// ShowSeparationsAsync_3 takes five.
        /// </summary>
        public static string MainWindow_ShowSeparationsAsync(object a0) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync", new object[]{ a0 });

        public static string MainWindow_ShowSeparationsAsync_2(object a0, object a1) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync.2", new object[]{ a0, a1 });

        /// <summary>
        /// Five values is the most any member here takes. They are packed as new object[]{ a0, a1,
        /// a2, a3, a4 }, so the fifth argument is element 4.
        /// </summary>
        public static string MainWindow_ShowSeparationsAsync_3(object a0, object a1, object a2, object a3, object a4) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync.3", new object[]{ a0, a1, a2, a3, a4 });
    }
}
