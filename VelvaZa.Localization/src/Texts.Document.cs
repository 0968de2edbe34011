/*
 * Maps typed C# members onto text keys for the Document group: each property reads a fixed string
 * through TextStore.Get, and each method fills a keyed text with its arguments through
 * TextStore.Format. The key is the group name, a dot, then the member name with underscores turned
 * into dots, so callers use compile-time names instead of raw key strings. Nothing is cached here,
 * so every access asks the store again.
 */
using System.Runtime.CompilerServices;

namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Document
    {
        /// <summary>
        /// The numeric tail becomes a dotted segment of the key: KeyFactsPanel_SetMetadata_6 reads
        /// "Document.KeyFactsPanel.SetMetadata.6". The key is a string literal, so renaming the
        /// property leaves the key as it was, while editing the literal needs a matching entry in
        /// the store.
        /// </summary>
        public static string KeyFactsPanel_SetMetadata_6 =>
            TextStore.Get("Document.KeyFactsPanel.SetMetadata.6");

        public static string KeyFactsPanel_SetMetadata_7 =>
            TextStore.Get("Document.KeyFactsPanel.SetMetadata.7");

        public static string KeyFactsPanel_SetMetadata_8 =>
            TextStore.Get("Document.KeyFactsPanel.SetMetadata.8");

        public static string KeyFactsPanel_SetMetadata_9 =>
            TextStore.Get("Document.KeyFactsPanel.SetMetadata.9");

        public static string KeyFactsPanel_SetMetadata_10 =>
            TextStore.Get("Document.KeyFactsPanel.SetMetadata.10");

        /// <summary>
        /// Takes its one argument as object?, so a value type passed here is boxed. It is handed on
        /// unchanged to TextStore.Format as the only value for the keyed text.
        /// </summary>
        public static string KeyFactsPanel_Mismatch(object? a0) =>
            TextStore.Format("Document.KeyFactsPanel.Mismatch", a0);

        public static string KeyFactsPanel_AddMetaRow(object? a0) =>
            TextStore.Format("Document.KeyFactsPanel.AddMetaRow", a0);

        public static string BoxesCheckText_Stage =>
            TextStore.Get("Document.BoxesCheckText.Stage");

        public static string BoxesCheckText_Cancelled =>
            TextStore.Get("Document.BoxesCheckText.Cancelled");

        public static string BoxesCheckText_SourceChanged =>
            TextStore.Get("Document.BoxesCheckText.SourceChanged");

        public static string BoxesCheckText_TreeRepaired =>
            TextStore.Get("Document.BoxesCheckText.TreeRepaired");

        public static string BoxesCheckText_TreePartial(object? a0) =>
            TextStore.Format("Document.BoxesCheckText.TreePartial", a0);

        public static string BoxesCheckText_TreePartial_2(object? a0) =>
            TextStore.Format("Document.BoxesCheckText.TreePartial.2", a0);

        public static string BoxesCheckText_TreePartial_3 =>
            TextStore.Get("Document.BoxesCheckText.TreePartial.3");

        public static string BoxesCheckText_GeometryUnknown(object? a0) =>
            TextStore.Format("Document.BoxesCheckText.GeometryUnknown", a0);

        public static string BoxesCheckText_Describe =>
            TextStore.Get("Document.BoxesCheckText.Describe");

        public static string BoxesCheckText_Describe_2(object? a0) =>
            TextStore.Format("Document.BoxesCheckText.Describe.2", a0);

        public static string BoxesCheckText_Describe_3 =>
            TextStore.Get("Document.BoxesCheckText.Describe.3");

        public static string AboutText_KernelRu =>
            TextStore.Get("Document.AboutText.KernelRu");

        public static string AboutText_KernelBuiltInRu =>
            TextStore.Get("Document.AboutText.KernelBuiltInRu");

        /// <summary>
        /// Both arguments go to TextStore.Format in the order given, a0 first and a1 second, so
        /// swapping them at a call site swaps them in the text.
        /// </summary>
        public static string BoxesAnalyzer_Build(object? a0, object? a1) =>
            TextStore.Format("Document.BoxesAnalyzer.Build", a0, a1);

        public static string BoxesAnalyzer_Build_2 =>
            TextStore.Get("Document.BoxesAnalyzer.Build.2");

        public static string BoxesAnalyzer_Build_3 =>
            TextStore.Get("Document.BoxesAnalyzer.Build.3");

        public static string BoxesAnalyzer_AnalyzePage(object? a0) =>
            TextStore.Format("Document.BoxesAnalyzer.AnalyzePage", a0);

        public static string BoxesAnalyzer_AnalyzePage_2(object? a0) =>
            TextStore.Format("Document.BoxesAnalyzer.AnalyzePage.2", a0);

        /// <summary>
        /// A property like the others, even though it comes after the methods. Member order in the
        /// class has no effect on the keys, which come only from the literals.
        /// </summary>
        public static string KeyFactsPanel_PageFormatSource =>
            TextStore.Get("Document.KeyFactsPanel.PageFormatSource");
    }
}
