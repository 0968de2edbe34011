/*
 * Layer panel text is looked up by key in TextStore: members without arguments call TextStore.Get,
 * and members with arguments pass them to TextStore.Format. Nothing is cached, so each read makes
 * a fresh lookup and returns whatever TextStore holds at that moment. Each member name is its key
 * with the leading "Layers." removed and the remaining dots turned into underscores. For example,
 * "Layers.LayersSectionText.Header.2" becomes LayersSectionText_Header_2. A numeric suffix keeps
 * two keys with the same base name apart: Header takes one argument and is formatted, while
 * Header_2 takes none and is a plain lookup.
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
    /// <summary>
    /// Unlike the outer Texts, this nested class is not partial, so every Layers member has to be
    /// declared in this one block. To add a text, add a property, or a method if the text needs
    /// arguments, whose key string matches the member name under the naming rule above. A mismatch
    /// still compiles, because the key is only an ordinary string literal. The Policy texts form a
    /// set of four: AllOn, AnyOn, AnyOff and AllOff. The Expr texts form a set of three: And, Or
    /// and Not.
    /// </summary>
    public static class Layers
    {
        /// <summary>Layers.LayersSectionText.NoneHeader</summary>
        public static string LayersSectionText_NoneHeader => TextStore.Get("Layers.LayersSectionText.NoneHeader");
        /// <summary>Layers.LayersSectionText.CountHeader</summary>
        public static string LayersSectionText_CountHeader => TextStore.Get("Layers.LayersSectionText.CountHeader");
        /// <summary>Layers.LayersSectionText.Shown</summary>
        public static string LayersSectionText_Shown => TextStore.Get("Layers.LayersSectionText.Shown");
        /// <summary>Layers.LayersSectionText.Hidden</summary>
        public static string LayersSectionText_Hidden => TextStore.Get("Layers.LayersSectionText.Hidden");
        /// <summary>Layers.LayersSectionText.Prints</summary>
        public static string LayersSectionText_Prints => TextStore.Get("Layers.LayersSectionText.Prints");
        /// <summary>Layers.LayersSectionText.NotPrints</summary>
        public static string LayersSectionText_NotPrints => TextStore.Get("Layers.LayersSectionText.NotPrints");
        /// <summary>Layers.LayersSectionText.PrintHiddenMark</summary>
        public static string LayersSectionText_PrintHiddenMark => TextStore.Get("Layers.LayersSectionText.PrintHiddenMark");
        /// <summary>Layers.LayersSectionText.VisibleNotPrintedMark</summary>
        public static string LayersSectionText_VisibleNotPrintedMark => TextStore.Get("Layers.LayersSectionText.VisibleNotPrintedMark");
        /// <summary>Layers.LayersSectionText.Header</summary>
        public static string LayersSectionText_Header(object a0) => TextStore.Format("Layers.LayersSectionText.Header", a0);
        /// <summary>Layers.LayersSectionText.Header.2</summary>
        public static string LayersSectionText_Header_2 => TextStore.Get("Layers.LayersSectionText.Header.2");
        /// <summary>Layers.LayersSectionText.RowText</summary>
        public static string LayersSectionText_RowText => TextStore.Get("Layers.LayersSectionText.RowText");
        /// <summary>Layers.LayersSectionText.RowText.2</summary>
        public static string LayersSectionText_RowText_2 => TextStore.Get("Layers.LayersSectionText.RowText.2");
        /// <summary>Layers.LayersSectionText.UnnamedView</summary>
        public static string LayersSectionText_UnnamedView => TextStore.Get("Layers.LayersSectionText.UnnamedView");
        /// <summary>Layers.LayersSectionText.ExprAnd</summary>
        public static string LayersSectionText_ExprAnd => TextStore.Get("Layers.LayersSectionText.ExprAnd");
        /// <summary>Layers.LayersSectionText.ExprOr</summary>
        public static string LayersSectionText_ExprOr => TextStore.Get("Layers.LayersSectionText.ExprOr");
        /// <summary>Layers.LayersSectionText.ExprNot</summary>
        public static string LayersSectionText_ExprNot => TextStore.Get("Layers.LayersSectionText.ExprNot");
        /// <summary>Layers.LayersSectionText.PolicyAllOn</summary>
        public static string LayersSectionText_PolicyAllOn => TextStore.Get("Layers.LayersSectionText.PolicyAllOn");
        /// <summary>Layers.LayersSectionText.PolicyAnyOn</summary>
        public static string LayersSectionText_PolicyAnyOn => TextStore.Get("Layers.LayersSectionText.PolicyAnyOn");
        /// <summary>Layers.LayersSectionText.PolicyAnyOff</summary>
        public static string LayersSectionText_PolicyAnyOff => TextStore.Get("Layers.LayersSectionText.PolicyAnyOff");
        /// <summary>Layers.LayersSectionText.PolicyAllOff</summary>
        public static string LayersSectionText_PolicyAllOff => TextStore.Get("Layers.LayersSectionText.PolicyAllOff");
        /// <summary>Layers.LayersSectionText.AlternativeSuffix</summary>
        public static string LayersSectionText_AlternativeSuffix => TextStore.Get("Layers.LayersSectionText.AlternativeSuffix");
        /// <summary>Layers.LayersSectionText.RadioCaption</summary>
        public static string LayersSectionText_RadioCaption => TextStore.Get("Layers.LayersSectionText.RadioCaption");
        /// <summary>Layers.LayersSectionText.LockedTip</summary>
        public static string LayersSectionText_LockedTip => TextStore.Get("Layers.LayersSectionText.LockedTip");
        /// <summary>Layers.LayersSectionText.PrintAssumedTip</summary>
        public static string LayersSectionText_PrintAssumedTip => TextStore.Get("Layers.LayersSectionText.PrintAssumedTip");
        /// <summary>Layers.LayersSectionText.PrintSubtypeTip</summary>
        public static string LayersSectionText_PrintSubtypeTip => TextStore.Get("Layers.LayersSectionText.PrintSubtypeTip");
        /// <summary>Layers.LayersSectionText.PrintAssumedNote</summary>
        public static string LayersSectionText_PrintAssumedNote => TextStore.Get("Layers.LayersSectionText.PrintAssumedNote");
        /// <summary>Layers.LayersSectionText.ViewsCaption</summary>
        public static string LayersSectionText_ViewsCaption => TextStore.Get("Layers.LayersSectionText.ViewsCaption");
        /// <summary>Layers.LayersSectionText.ViewTurnsOn</summary>
        public static string LayersSectionText_ViewTurnsOn => TextStore.Get("Layers.LayersSectionText.ViewTurnsOn");
        /// <summary>Layers.LayersSectionText.ViewTurnsOff</summary>
        public static string LayersSectionText_ViewTurnsOff => TextStore.Get("Layers.LayersSectionText.ViewTurnsOff");
        /// <summary>Layers.LayersSectionText.ViewSame</summary>
        public static string LayersSectionText_ViewSame => TextStore.Get("Layers.LayersSectionText.ViewSame");
        /// <summary>Layers.LayersSectionText.ConditionsCaption</summary>
        public static string LayersSectionText_ConditionsCaption => TextStore.Get("Layers.LayersSectionText.ConditionsCaption");
        /// <summary>Layers.LayersSectionText.ConditionsDependOn</summary>
        public static string LayersSectionText_ConditionsDependOn => TextStore.Get("Layers.LayersSectionText.ConditionsDependOn");
        /// <summary>Layers.LayersSectionText.ConditionRow</summary>
        public static string LayersSectionText_ConditionRow => TextStore.Get("Layers.LayersSectionText.ConditionRow");
        /// <summary>Layers.LayersSectionText.AutoStateNote</summary>
        public static string LayersSectionText_AutoStateNote => TextStore.Get("Layers.LayersSectionText.AutoStateNote");
        /// <summary>Layers.LayersSectionText.EventView</summary>
        public static string LayersSectionText_EventView => TextStore.Get("Layers.LayersSectionText.EventView");
        /// <summary>Layers.LayersSectionText.EventPrint</summary>
        public static string LayersSectionText_EventPrint => TextStore.Get("Layers.LayersSectionText.EventPrint");
        /// <summary>Layers.LayersSectionText.EventExport</summary>
        public static string LayersSectionText_EventExport => TextStore.Get("Layers.LayersSectionText.EventExport");
        /// <summary>Layers.LayersSectionText.ConditionOutsidePages</summary>
        public static string LayersSectionText_ConditionOutsidePages => TextStore.Get("Layers.LayersSectionText.ConditionOutsidePages");
    }
}
