/*
 * Provides localized text lookups as static members of two nested static partial classes, DieCut
 * and Document, inside the partial class Texts. A member with no parameters is a read-only
 * property whose getter passes one fixed key string to TextStore.Get on every read. Nothing is
 * cached here, so the caller gets whatever TextStore returns at that moment. A member with
 * parameters passes its fixed key and a new object array of its arguments, in parameter order, to
 * TextStore.Format. Keys follow a pattern of nested class name plus member name with underscores
 * turned into dots, so DieCutPanel_ShowFooter_4 reads DieCut.DieCutPanel.ShowFooter.4. The key is
 * a separate string literal, though, so renaming a member does not change its key. No member holds
 * state, and none depends on another being called first.
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
	public static partial class DieCut
	{
		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.12
		/// </summary>
		public static string DieCutPanel_ShowStickerList_12 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.12"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.13
		/// </summary>
		public static string DieCutPanel_ShowStickerList_13 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.13"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.14
		/// </summary>
		public static string DieCutPanel_ShowStickerList_14 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.14"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.15
		/// </summary>
		public static string DieCutPanel_ShowStickerList_15 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.15"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.16
		/// </summary>
		public static string DieCutPanel_ShowStickerList_16 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.16"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.17
		/// </summary>
		public static string DieCutPanel_ShowStickerList_17(object a0, object a1) { return TextStore.Format("DieCut.DieCutPanel.ShowStickerList.17", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.18
		/// </summary>
		public static string DieCutPanel_ShowStickerList_18(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowStickerList.18", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.19
		/// </summary>
		public static string DieCutPanel_ShowStickerList_19 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.19"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.20
		/// </summary>
		public static string DieCutPanel_ShowStickerList_20(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowStickerList.20", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.21
		/// </summary>
		public static string DieCutPanel_ShowStickerList_21(object a0, object a1) { return TextStore.Format("DieCut.DieCutPanel.ShowStickerList.21", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.22
		/// </summary>
		public static string DieCutPanel_ShowStickerList_22 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.22"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.23
		/// </summary>
		public static string DieCutPanel_ShowStickerList_23 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.23"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.24
		/// </summary>
		public static string DieCutPanel_ShowStickerList_24 { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.24"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter
		/// </summary>
		public static string DieCutPanel_ShowFooter(object a0, object a1, object a2) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter", new object[] { a0, a1, a2 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.2
		/// </summary>
		public static string DieCutPanel_ShowFooter_2 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.2"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.3
		/// </summary>
		public static string DieCutPanel_ShowFooter_3 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.3"); } }
		/// <summary>
		/// Parameterless, like its neighbours ShowFooter_2, _3, _5 and _6, so it is a property
		/// whose getter hands the literal key straight to TextStore.Get and returns that result
		/// untouched. The unsuffixed DieCutPanel_ShowFooter is instead a method taking three
		/// values, so a caller cannot swap one for the other without changing how it calls it. The
		/// getter runs on every read. A caller that needs the same text twice and wants both copies
		/// to match should keep the first result rather than read the property again.
		/// </summary>
		public static string DieCutPanel_ShowFooter_4 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.4"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.5
		/// </summary>
		public static string DieCutPanel_ShowFooter_5 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.5"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.6
		/// </summary>
		public static string DieCutPanel_ShowFooter_6 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.6"); } }
		/// <summary>
		/// This is the last parameterless footer member before a run of three one-argument methods
		/// (_8, _9, _10). The number suffix alone does not show whether a key is read with Get or
		/// filled with Format, so check the member's shape before calling it. The getter does no
		/// formatting of its own and returns the string exactly as TextStore.Get gives it for this
		/// key. Because the key is a literal, the member name and the key string must be edited
		/// together if either is renamed, or they will no longer follow the same pattern.
		/// </summary>
		public static string DieCutPanel_ShowFooter_7 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.7"); } }
		/// <summary>
		/// Wraps its single argument in a new one-element array and passes that array with the
		/// literal key to TextStore.Format, so the value arrives at index 0. For example,
		/// DieCutPanel_ShowFooter_8(42) builds new object[] { 42 }, boxing the int because the
		/// parameter type is object, and returns what Format produces for that key and array. A
		/// fresh array is allocated on every call, so no value from an earlier call can reach
		/// Format through this array.
		/// </summary>
		public static string DieCutPanel_ShowFooter_8(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter.8", new object[] { a0 }); }
		/// <summary>
		/// Same shape as ShowFooter_8 but with its own key, so the two texts are looked up
		/// independently while each takes one value. Any object compiles as a0, whether a string, a
		/// boxed number or null. This member does no checking or conversion, so how the value
		/// becomes text is decided entirely inside TextStore.Format. Tracing a call with the string
		/// "x": the array becomes { "x" } and goes to Format together with the key ending in
		/// ShowFooter.9.
		/// </summary>
		public static string DieCutPanel_ShowFooter_9(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter.9", new object[] { a0 }); }
		/// <summary>
		/// This is the third one-argument footer method in a row, and all three differ only in
		/// their key. A call meant for one of them compiles just as well against the others, and
		/// choosing the wrong one produces no error from this class. The array always has length 1,
		/// with a0 at index 0. Supplying a second value would need a new parameter here, because
		/// the array's length is fixed by this signature and nothing pads or trims it.
		/// </summary>
		public static string DieCutPanel_ShowFooter_10(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter.10", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.11
		/// </summary>
		public static string DieCutPanel_ShowFooter_11 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.11"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.12
		/// </summary>
		public static string DieCutPanel_ShowFooter_12 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.12"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.13
		/// </summary>
		public static string DieCutPanel_ShowFooter_13 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.13"); } }
		/// <summary>
		/// Builds a one-element array from a0 and calls TextStore.Format with the ShowFooter.14
		/// key. It sits between the parameterless ShowFooter_13 and the two-argument ShowFooter_15,
		/// so the number of values a footer key takes changes from one entry to the next and has to
		/// be read off each signature. A value-type argument such as a double is boxed on the way
		/// in, which is one allocation. The array is a second allocation on each call.
		/// </summary>
		public static string DieCutPanel_ShowFooter_14(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter.14", new object[] { a0 }); }
		/// <summary>
		/// DieCutPanel_ShowFooter_15(3, 7) builds new object[] { 3, 7 }, so 3 lands at index 0 and
		/// 7 at index 1 before TextStore.Format sees them. The array follows parameter order and
		/// nothing here reorders it. Swapping the two arguments at a call site therefore hands
		/// Format the values in swapped positions rather than raising an error. Both parameters are
		/// typed object, so the compiler cannot catch a swap between two values of different kinds.
		/// </summary>
		public static string DieCutPanel_ShowFooter_15(object a0, object a1) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter.15", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.16
		/// </summary>
		public static string DieCutPanel_ShowFooter_16 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.16"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.17
		/// </summary>
		public static string DieCutPanel_ShowFooter_17 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.17"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.18
		/// </summary>
		public static string DieCutPanel_ShowFooter_18 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.18"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.19
		/// </summary>
		public static string DieCutPanel_ShowFooter_19 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.19"); } }
		/// <summary>
		/// This is the last one-argument footer method in this run. A call such as
		/// DieCutPanel_ShowFooter_20(5) passes new object[] { 5 } with its key to TextStore.Format.
		/// ShowFooter_21 and the Metrics, Offset and Radius footer entries are declared further
		/// down, after unrelated members, and are parameterless properties read with Get. The
		/// footer keys are therefore not grouped in declaration order, and searching by the key
		/// prefix is the dependable way to find them all.
		/// </summary>
		public static string DieCutPanel_ShowFooter_20(object a0) { return TextStore.Format("DieCut.DieCutPanel.ShowFooter.20", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.BuildLayoutLayer
		/// </summary>
		public static string DieCutPanel_BuildLayoutLayer(object a0, object a1) { return TextStore.Format("DieCut.DieCutPanel.BuildLayoutLayer", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.MakePath
		/// </summary>
		public static string DieCutPanel_MakePath(object a0) { return TextStore.Format("DieCut.DieCutPanel.MakePath", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.UpdateZoomLabel
		/// </summary>
		public static string DieCutPanel_UpdateZoomLabel { get { return TextStore.Get("DieCut.DieCutPanel.UpdateZoomLabel"); } }

		/// <summary>
		/// Key: DieCut.MainWindow.Title
		/// </summary>
		public static string MainWindow_Title { get { return TextStore.Get("DieCut.MainWindow.Title"); } }

		/// <summary>
		/// Key: DieCut.MainWindow.Text
		/// </summary>
		public static string MainWindow_Text { get { return TextStore.Get("DieCut.MainWindow.Text"); } }

		/// <summary>
		/// Key: DieCut.MainWindow.ToolTipServiceToolTip
		/// </summary>
		public static string MainWindow_ToolTipServiceToolTip { get { return TextStore.Get("DieCut.MainWindow.ToolTipServiceToolTip"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowSection
		/// </summary>
		public static string DieCutPanel_ShowSection { get { return TextStore.Get("DieCut.DieCutPanel.ShowSection"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.21
		/// </summary>
		public static string DieCutPanel_ShowFooter_21 { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.21"); } }

		/// <summary>
		/// Key: DieCut.DieCutOptions.Range
		/// </summary>
		public static string DieCutOptions_Range(object a0, object a1, object a2, object a3) { return TextStore.Format("DieCut.DieCutOptions.Range", new object[] { a0, a1, a2, a3 }); }

		/// <summary>
		/// Key: DieCut.DieCutOptions.Validate
		/// </summary>
		public static string DieCutOptions_Validate { get { return TextStore.Get("DieCut.DieCutOptions.Validate"); } }

		/// <summary>
		/// Key: DieCut.CutStyle.Validate
		/// </summary>
		public static string CutStyle_Validate { get { return TextStore.Get("DieCut.CutStyle.Validate"); } }

		/// <summary>
		/// Key: DieCut.CutStyle.Validate.2
		/// </summary>
		public static string CutStyle_Validate_2 { get { return TextStore.Get("DieCut.CutStyle.Validate.2"); } }

		/// <summary>
		/// Key: DieCut.CutStyle.Validate.3
		/// </summary>
		public static string CutStyle_Validate_3 { get { return TextStore.Get("DieCut.CutStyle.Validate.3"); } }

		/// <summary>
		/// Key: DieCut.CutStyle.Validate.4
		/// </summary>
		public static string CutStyle_Validate_4(object a0) { return TextStore.Format("DieCut.CutStyle.Validate.4", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.CutStyle.Validate.5
		/// </summary>
		public static string CutStyle_Validate_5 { get { return TextStore.Get("DieCut.CutStyle.Validate.5"); } }

		/// <summary>
		/// Key: DieCut.DieCutSource.Load
		/// </summary>
		public static string DieCutSource_Load { get { return TextStore.Get("DieCut.DieCutSource.Load"); } }

		/// <summary>
		/// Key: DieCut.DieCutSource.LoadPdf.2
		/// </summary>
		public static string DieCutSource_LoadPdf_2(object a0, object a1) { return TextStore.Format("DieCut.DieCutSource.LoadPdf.2", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.BridgeSpec.Parse.2
		/// </summary>
		public static string BridgeSpec_Parse_2(object a0) { return TextStore.Format("DieCut.BridgeSpec.Parse.2", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.BridgeSpec.Parse.3
		/// </summary>
		public static string BridgeSpec_Parse_3(object a0) { return TextStore.Format("DieCut.BridgeSpec.Parse.3", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.BridgeSpec.Parse.4
		/// </summary>
		public static string BridgeSpec_Parse_4(object a0) { return TextStore.Format("DieCut.BridgeSpec.Parse.4", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate
		/// </summary>
		public static string CutPlanOptions_Validate { get { return TextStore.Get("DieCut.CutPlanOptions.Validate"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.2
		/// </summary>
		public static string CutPlanOptions_Validate_2 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.2"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.3
		/// </summary>
		public static string CutPlanOptions_Validate_3 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.3"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.4
		/// </summary>
		public static string CutPlanOptions_Validate_4 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.4"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.5
		/// </summary>
		public static string CutPlanOptions_Validate_5 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.5"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.6
		/// </summary>
		public static string CutPlanOptions_Validate_6 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.6"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.7
		/// </summary>
		public static string CutPlanOptions_Validate_7 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.7"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.8
		/// </summary>
		public static string CutPlanOptions_Validate_8 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.8"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.9
		/// </summary>
		public static string CutPlanOptions_Validate_9 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.9"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.10
		/// </summary>
		public static string CutPlanOptions_Validate_10 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.10"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.11
		/// </summary>
		public static string CutPlanOptions_Validate_11 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.11"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.12
		/// </summary>
		public static string CutPlanOptions_Validate_12 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.12"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.13
		/// </summary>
		public static string CutPlanOptions_Validate_13 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.13"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.14
		/// </summary>
		public static string CutPlanOptions_Validate_14 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.14"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.15
		/// </summary>
		public static string CutPlanOptions_Validate_15 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.15"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.16
		/// </summary>
		public static string CutPlanOptions_Validate_16 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.16"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.17
		/// </summary>
		public static string CutPlanOptions_Validate_17 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.17"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.18
		/// </summary>
		public static string CutPlanOptions_Validate_18 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.18"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.19
		/// </summary>
		public static string CutPlanOptions_Validate_19 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.19"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.20
		/// </summary>
		public static string CutPlanOptions_Validate_20 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.20"); } }

		/// <summary>
		/// Key: DieCut.CutPlanOptions.Validate.21
		/// </summary>
		public static string CutPlanOptions_Validate_21 { get { return TextStore.Get("DieCut.CutPlanOptions.Validate.21"); } }

		/// <summary>
		/// Key: DieCut.IdSet.Parse
		/// </summary>
		public static string IdSet_Parse(object a0, object a1) { return TextStore.Format("DieCut.IdSet.Parse", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.PdfRasterizer.PageCount
		/// </summary>
		public static string PdfRasterizer_PageCount(object a0) { return TextStore.Format("DieCut.PdfRasterizer.PageCount", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.PdfRasterizer.Render
		/// </summary>
		public static string PdfRasterizer_Render(object a0) { return TextStore.Format("DieCut.PdfRasterizer.Render", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.RasterDecoder.Decode
		/// </summary>
		public static string RasterDecoder_Decode(object a0) { return TextStore.Format("DieCut.RasterDecoder.Decode", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.Metrics,
		/// </summary>
		public static string DieCutPanel_ShowFooter_Metrics { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.Metrics"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.Offset,
		/// </summary>
		public static string DieCutPanel_ShowFooter_Offset { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.Offset"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.OffsetUnknown,
		/// </summary>
		public static string DieCutPanel_ShowFooter_OffsetUnknown { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.OffsetUnknown"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.Radius,
		/// </summary>
		public static string DieCutPanel_ShowFooter_Radius { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.Radius"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowFooter.RadiusUnknown,
		/// </summary>
		public static string DieCutPanel_ShowFooter_RadiusUnknown { get { return TextStore.Get("DieCut.DieCutPanel.ShowFooter.RadiusUnknown"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.Metrics,
		/// </summary>
		public static string DieCutPanel_ShowStickerList_Metrics { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.Metrics"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.ShowStickerList.Clearance
		/// </summary>
		public static string DieCutPanel_ShowStickerList_Clearance { get { return TextStore.Get("DieCut.DieCutPanel.ShowStickerList.Clearance"); } }

		/// <summary>
		/// Key: DieCut.CutPdfOptions.Mode
		/// </summary>
		public static string CutPdfOptions_Mode { get { return TextStore.Get("DieCut.CutPdfOptions.Mode"); } }
		/// <summary>
		/// A two-value lookup: a0 goes to index 0 and a1 to index 1 of the array handed to
		/// TextStore.Format with the Dpi key. For CutPdfOptions_Dpi(10, 20) the array is { 10, 20
		/// }, both boxed ints. It sits between CutPdfOptions_Mode, a property read with Get, and
		/// CutPdfOptions_Parse, a one-value method. So the three CutPdfOptions entries share a key
		/// prefix but not a calling shape.
		/// </summary>
		public static string CutPdfOptions_Dpi(object a0, object a1) { return TextStore.Format("DieCut.CutPdfOptions.Dpi", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.CutPdfOptions.Parse
		/// </summary>
		public static string CutPdfOptions_Parse(object a0) { return TextStore.Format("DieCut.CutPdfOptions.Parse", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.CutPdfWriter.RasterTooLarge
		/// </summary>
		public static string CutPdfWriter_RasterTooLarge(object a0, object a1, object a2) { return TextStore.Format("DieCut.CutPdfWriter.RasterTooLarge", new object[] { a0, a1, a2 }); }

		/// <summary>
		/// Key: DieCut.CutSheetExport.Unreadable
		/// </summary>
		public static string CutSheetExport_Unreadable(object a0) { return TextStore.Format("DieCut.CutSheetExport.Unreadable", new object[] { a0 }); }
		/// <summary>
		/// One-value method placed between CutSheetExport_Unreadable, which also takes one value,
		/// and CutSheetExport_Shared, a property. Together with Done, which takes two, these
		/// members share the DieCut.CutSheetExport key prefix. The argument is boxed into new
		/// object[] { a0 } and passed to TextStore.Format. Because Unreadable has the identical
		/// signature, mixing up the two at a call site compiles and shows up only as the wrong text
		/// being returned.
		/// </summary>
		public static string CutSheetExport_Rotated(object a0) { return TextStore.Format("DieCut.CutSheetExport.Rotated", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.CutSheetExport.Shared
		/// </summary>
		public static string CutSheetExport_Shared { get { return TextStore.Get("DieCut.CutSheetExport.Shared"); } }

		/// <summary>
		/// Key: DieCut.DieCutPanel.PdfMode
		/// </summary>
		public static string DieCutPanel_PdfMode { get { return TextStore.Get("DieCut.DieCutPanel.PdfMode"); } }
		/// <summary>
		/// Extends the DieCut.DieCutPanel.PdfMode key, which DieCutPanel_PdfMode reads just above,
		/// with a further CutOnly segment. The store receives these as two different key strings,
		/// so reading the parent property does not return this text and vice versa. Like the other
		/// PdfMode entries after it, this is a parameterless property whose getter calls
		/// TextStore.Get on each read and returns the result unchanged.
		/// </summary>
		public static string DieCutPanel_PdfMode_CutOnly { get { return TextStore.Get("DieCut.DieCutPanel.PdfMode.CutOnly"); } }
		/// <summary>
		/// Sibling of PdfMode_CutOnly under the same PdfMode prefix. CutOnly, RasterArt and
		/// VectorArt each map to their own key, and RasterArtHint and VectorArtHint sit beside them
		/// as separate keys. Nothing in this class ties a mode text to its hint text. A caller that
		/// shows both has to read the two properties itself, and each read is its own TextStore.Get
		/// call.
		/// </summary>
		public static string DieCutPanel_PdfMode_RasterArt { get { return TextStore.Get("DieCut.DieCutPanel.PdfMode.RasterArt"); } }
		/// <summary>
		/// Reads the VectorArt key under the PdfMode prefix with TextStore.Get. The member name and
		/// key differ only in using underscores where the key has dots, the same pattern the
		/// neighbouring PdfMode members follow. The key is written out as a literal, so it stays
		/// the same if the property is renamed.
		/// </summary>
		public static string DieCutPanel_PdfMode_VectorArt { get { return TextStore.Get("DieCut.DieCutPanel.PdfMode.VectorArt"); } }
		/// <summary>
		/// This is a separate key, not a suffix appended to RasterArt at run time: the getter
		/// passes the full literal ending in PdfMode.RasterArtHint to TextStore.Get. It takes no
		/// arguments, so this class returns the stored text for the key without filling in any
		/// values.
		/// </summary>
		public static string DieCutPanel_PdfMode_RasterArtHint { get { return TextStore.Get("DieCut.DieCutPanel.PdfMode.RasterArtHint"); } }
		/// <summary>
		/// Counterpart of RasterArtHint for the VectorArt entry, read the same way through
		/// TextStore.Get with its own full literal key. Its result is independent of
		/// PdfMode_VectorArt. Reading one does not fetch or prepare the other, and each access
		/// makes its own call.
		/// </summary>
		public static string DieCutPanel_PdfMode_VectorArtHint { get { return TextStore.Get("DieCut.DieCutPanel.PdfMode.VectorArtHint"); } }
		/// <summary>
		/// Parameterless lookup keyed directly under DieCut.DieCutPanel rather than under PdfMode,
		/// so its key has one segment fewer than the mode entries above it. It is distinct from
		/// CutPdfOptions_Dpi, which takes two values and uses Format with a key under
		/// CutPdfOptions. The two are not interchangeable even though both names end in Dpi.
		/// </summary>
		public static string DieCutPanel_RasterDpi { get { return TextStore.Get("DieCut.DieCutPanel.RasterDpi"); } }
		/// <summary>
		/// Reads DieCut.DieCutPanel.RasterWhite with TextStore.Get on each access. It pairs by name
		/// with RasterWhiteTip on the next line, but the two keys are fetched independently.
		/// Changing the key string of one leaves the other untouched.
		/// </summary>
		public static string DieCutPanel_RasterWhite { get { return TextStore.Get("DieCut.DieCutPanel.RasterWhite"); } }
		/// <summary>
		/// Reads the RasterWhiteTip key under DieCut.DieCutPanel with TextStore.Get and returns the
		/// string as received. It takes no arguments, so unlike the Format-based members around the
		/// ShowFooter entries, no array is built and nothing from the caller reaches TextStore.
		/// </summary>
		public static string DieCutPanel_RasterWhiteTip { get { return TextStore.Get("DieCut.DieCutPanel.RasterWhiteTip"); } }

		/// <summary>
		/// Key: DieCut.CutSheetExport.Done
		/// </summary>
		public static string CutSheetExport_Done(object a0, object a1) { return TextStore.Format("DieCut.CutSheetExport.Done", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: DieCut.DieCutEngine.Assemble.ThinWhiteBorder
		/// </summary>
		public static string DieCutEngine_Assemble_ThinWhiteBorder(object a0) { return TextStore.Format("DieCut.DieCutEngine.Assemble.ThinWhiteBorder", new object[] { a0 }); }

		/// <summary>
		/// Key: DieCut.DieCutEngine.Assemble.IncompleteContours
		/// </summary>
		public static string DieCutEngine_Assemble_IncompleteContours(object a0, object a1) { return TextStore.Format("DieCut.DieCutEngine.Assemble.IncompleteContours", new object[] { a0, a1 }); }
	}

	public static partial class Document
	{
		/// <summary>
		/// Key: Document.BoxesPanel.Text,
		/// </summary>
		public static string BoxesPanel_Text { get { return TextStore.Get("Document.BoxesPanel.Text"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.ToolTipServiceToolTip,
		/// </summary>
		public static string BoxesPanel_ToolTipServiceToolTip { get { return TextStore.Get("Document.BoxesPanel.ToolTipServiceToolTip"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.ToolTipServiceToolTip.2,
		/// </summary>
		public static string BoxesPanel_ToolTipServiceToolTip_2 { get { return TextStore.Get("Document.BoxesPanel.ToolTipServiceToolTip.2"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.ToolTipServiceToolTip.3,
		/// </summary>
		public static string BoxesPanel_ToolTipServiceToolTip_3 { get { return TextStore.Get("Document.BoxesPanel.ToolTipServiceToolTip.3"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.ToolTipServiceToolTip.4,
		/// </summary>
		public static string BoxesPanel_ToolTipServiceToolTip_4 { get { return TextStore.Get("Document.BoxesPanel.ToolTipServiceToolTip.4"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.ToolTipServiceToolTip.5,
		/// </summary>
		public static string BoxesPanel_ToolTipServiceToolTip_5 { get { return TextStore.Get("Document.BoxesPanel.ToolTipServiceToolTip.5"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Text.2,
		/// </summary>
		public static string BoxesPanel_Text_2 { get { return TextStore.Get("Document.BoxesPanel.Text.2"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Text.3,
		/// </summary>
		public static string BoxesPanel_Text_3 { get { return TextStore.Get("Document.BoxesPanel.Text.3"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.ToolTipServiceToolTip.6,
		/// </summary>
		public static string BoxesPanel_ToolTipServiceToolTip_6 { get { return TextStore.Get("Document.BoxesPanel.ToolTipServiceToolTip.6"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Text.4,
		/// </summary>
		public static string BoxesPanel_Text_4 { get { return TextStore.Get("Document.BoxesPanel.Text.4"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Text.5,
		/// </summary>
		public static string BoxesPanel_Text_5 { get { return TextStore.Get("Document.BoxesPanel.Text.5"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Header,
		/// </summary>
		public static string BoxesPanel_Header { get { return TextStore.Get("Document.BoxesPanel.Header"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Header.2,
		/// </summary>
		public static string BoxesPanel_Header_2 { get { return TextStore.Get("Document.BoxesPanel.Header.2"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Show,
		/// </summary>
		public static string BoxesPanel_Show(object a0) { return TextStore.Format("Document.BoxesPanel.Show", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.2,
		/// </summary>
		public static string BoxesPanel_Show_2(object a0) { return TextStore.Format("Document.BoxesPanel.Show.2", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.3,
		/// </summary>
		public static string BoxesPanel_Show_3 { get { return TextStore.Get("Document.BoxesPanel.Show.3"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.4,
		/// </summary>
		public static string BoxesPanel_Show_4 { get { return TextStore.Get("Document.BoxesPanel.Show.4"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.5,
		/// </summary>
		public static string BoxesPanel_Show_5(object a0) { return TextStore.Format("Document.BoxesPanel.Show.5", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.6,
		/// </summary>
		public static string BoxesPanel_Show_6 { get { return TextStore.Get("Document.BoxesPanel.Show.6"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.7,
		/// </summary>
		public static string BoxesPanel_Show_7 { get { return TextStore.Get("Document.BoxesPanel.Show.7"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.8,
		/// </summary>
		public static string BoxesPanel_Show_8 { get { return TextStore.Get("Document.BoxesPanel.Show.8"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.9,
		/// </summary>
		public static string BoxesPanel_Show_9(object a0) { return TextStore.Format("Document.BoxesPanel.Show.9", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.10,
		/// </summary>
		public static string BoxesPanel_Show_10(object a0) { return TextStore.Format("Document.BoxesPanel.Show.10", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.11,
		/// </summary>
		public static string BoxesPanel_Show_11(object a0) { return TextStore.Format("Document.BoxesPanel.Show.11", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Show.12,
		/// </summary>
		public static string BoxesPanel_Show_12(object a0) { return TextStore.Format("Document.BoxesPanel.Show.12", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.SetRow,
		/// </summary>
		public static string BoxesPanel_SetRow { get { return TextStore.Get("Document.BoxesPanel.SetRow"); } }

		/// <summary>
		/// Key: Document.BoxesPanel.Mm,
		/// </summary>
		public static string BoxesPanel_Mm(object a0, object a1) { return TextStore.Format("Document.BoxesPanel.Mm", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.BleedRu,
		/// </summary>
		public static string BoxesPanel_BleedRu(object a0) { return TextStore.Format("Document.BoxesPanel.BleedRu", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.BleedRu.2,
		/// </summary>
		public static string BoxesPanel_BleedRu_2(object a0, object a1, object a2, object a3) { return TextStore.Format("Document.BoxesPanel.BleedRu.2", new object[] { a0, a1, a2, a3 }); }

		/// <summary>
		/// Key: Document.BoxesPanel.Clear,
		/// </summary>
		public static string BoxesPanel_Clear { get { return TextStore.Get("Document.BoxesPanel.Clear"); } }

		/// <summary>
		/// Key: Document.PageBoxDisplay.PageText,
		/// </summary>
		public static string PageBoxDisplay_PageText(object a0, object a1) { return TextStore.Format("Document.PageBoxDisplay.PageText", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.PageBoxDisplay.PageText.2,
		/// </summary>
		public static string PageBoxDisplay_PageText_2(object a0) { return TextStore.Format("Document.PageBoxDisplay.PageText.2", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.PageBoxDisplay.SizeLine,
		/// </summary>
		public static string PageBoxDisplay_SizeLine(object a0, object a1) { return TextStore.Format("Document.PageBoxDisplay.SizeLine", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.PageBoxDisplay.SizeLine.2,
		/// </summary>
		public static string PageBoxDisplay_SizeLine_2 { get { return TextStore.Get("Document.PageBoxDisplay.SizeLine.2"); } }

		/// <summary>
		/// Key: Document.PageBoxDisplay.BleedLine,
		/// </summary>
		public static string PageBoxDisplay_BleedLine { get { return TextStore.Get("Document.PageBoxDisplay.BleedLine"); } }

		/// <summary>
		/// Key: Document.PageBoxDisplay.BleedLine.2,
		/// </summary>
		public static string PageBoxDisplay_BleedLine_2 { get { return TextStore.Get("Document.PageBoxDisplay.BleedLine.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Text,
		/// </summary>
		public static string KeyFactsPanel_Text { get { return TextStore.Get("Document.KeyFactsPanel.Text"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Title,
		/// </summary>
		public static string KeyFactsPanel_Title { get { return TextStore.Get("Document.KeyFactsPanel.Title"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Header,
		/// </summary>
		public static string KeyFactsPanel_Header { get { return TextStore.Get("Document.KeyFactsPanel.Header"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Text.2,
		/// </summary>
		public static string KeyFactsPanel_Text_2 { get { return TextStore.Get("Document.KeyFactsPanel.Text.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Header.2,
		/// </summary>
		public static string KeyFactsPanel_Header_2 { get { return TextStore.Get("Document.KeyFactsPanel.Header.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Header.3,
		/// </summary>
		public static string KeyFactsPanel_Header_3 { get { return TextStore.Get("Document.KeyFactsPanel.Header.3"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Clear,
		/// </summary>
		public static string KeyFactsPanel_Clear { get { return TextStore.Get("Document.KeyFactsPanel.Clear"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentSizes,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentSizes(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentSizes", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentSizes.2,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentSizes_2(object a0, object a1) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentSizes.2", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentSizes.3,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentSizes_3 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentSizes.3"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentSizes.4,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentSizes_4(object a0, object a1) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentSizes.4", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentSizes.5,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentSizes_5 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentSizes.5"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentSizes.6,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentSizes_6(object a0, object a1) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentSizes.6", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Details,
		/// </summary>
		public static string KeyFactsPanel_Details(object a0) { return TextStore.Format("Document.KeyFactsPanel.Details", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Details.2,
		/// </summary>
		public static string KeyFactsPanel_Details_2 { get { return TextStore.Get("Document.KeyFactsPanel.Details.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Details.3,
		/// </summary>
		public static string KeyFactsPanel_Details_3(object a0) { return TextStore.Format("Document.KeyFactsPanel.Details.3", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Details.4,
		/// </summary>
		public static string KeyFactsPanel_Details_4(object a0) { return TextStore.Format("Document.KeyFactsPanel.Details.4", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Details.5,
		/// </summary>
		public static string KeyFactsPanel_Details_5 { get { return TextStore.Get("Document.KeyFactsPanel.Details.5"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Details.6,
		/// </summary>
		public static string KeyFactsPanel_Details_6(object a0) { return TextStore.Format("Document.KeyFactsPanel.Details.6", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.VectorOnlyText,
		/// </summary>
		public static string KeyFactsPanel_VectorOnlyText { get { return TextStore.Get("Document.KeyFactsPanel.VectorOnlyText"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.NotFullyCheckedSuffix,
		/// </summary>
		public static string KeyFactsPanel_NotFullyCheckedSuffix { get { return TextStore.Get("Document.KeyFactsPanel.NotFullyCheckedSuffix"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.NotFullyCheckedEmptyText,
		/// </summary>
		public static string KeyFactsPanel_NotFullyCheckedEmptyText { get { return TextStore.Get("Document.KeyFactsPanel.NotFullyCheckedEmptyText"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetPageImages,
		/// </summary>
		public static string KeyFactsPanel_SetPageImages { get { return TextStore.Get("Document.KeyFactsPanel.SetPageImages"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetPageImages.2,
		/// </summary>
		public static string KeyFactsPanel_SetPageImages_2 { get { return TextStore.Get("Document.KeyFactsPanel.SetPageImages.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetPageImages.3,
		/// </summary>
		public static string KeyFactsPanel_SetPageImages_3(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetPageImages.3", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetPageImages.4,
		/// </summary>
		public static string KeyFactsPanel_SetPageImages_4(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetPageImages.4", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.2,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_2 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.3,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_3 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages.3"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.4,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_4 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages.4"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.5,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_5(object a0, object a1, object a2) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.5", new object[] { a0, a1, a2 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.6,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_6(object a0, object a1, object a2, object a3) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.6", new object[] { a0, a1, a2, a3 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.7,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_7(object a0, object a1) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.7", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.8,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_8 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages.8"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.9,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_9(object a0, object a1) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.9", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.10,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_10 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages.10"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Group,
		/// </summary>
		public static string KeyFactsPanel_Group { get { return TextStore.Get("Document.KeyFactsPanel.Group"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Group.2,
		/// </summary>
		public static string KeyFactsPanel_Group_2(object a0) { return TextStore.Format("Document.KeyFactsPanel.Group.2", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.11,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_11(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.11", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.12,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_12(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.12", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.13,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_13 { get { return TextStore.Get("Document.KeyFactsPanel.SetDocumentImages.13"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetDocumentImages.14,
		/// </summary>
		public static string KeyFactsPanel_SetDocumentImages_14(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetDocumentImages.14", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.Thresholds,
		/// </summary>
		public static string KeyFactsPanel_Thresholds(object a0, object a1, object a2) { return TextStore.Format("Document.KeyFactsPanel.Thresholds", new object[] { a0, a1, a2 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.MakeImageRow,
		/// </summary>
		public static string KeyFactsPanel_MakeImageRow(object a0) { return TextStore.Format("Document.KeyFactsPanel.MakeImageRow", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.MakeImageRow.2,
		/// </summary>
		public static string KeyFactsPanel_MakeImageRow_2(object a0) { return TextStore.Format("Document.KeyFactsPanel.MakeImageRow.2", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.MakeImageRow.3,
		/// </summary>
		public static string KeyFactsPanel_MakeImageRow_3 { get { return TextStore.Get("Document.KeyFactsPanel.MakeImageRow.3"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetFonts,
		/// </summary>
		public static string KeyFactsPanel_SetFonts { get { return TextStore.Get("Document.KeyFactsPanel.SetFonts"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetFonts.2,
		/// </summary>
		public static string KeyFactsPanel_SetFonts_2 { get { return TextStore.Get("Document.KeyFactsPanel.SetFonts.2"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetFonts.3,
		/// </summary>
		public static string KeyFactsPanel_SetFonts_3(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetFonts.3", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetFonts.4,
		/// </summary>
		public static string KeyFactsPanel_SetFonts_4(object a0) { return TextStore.Format("Document.KeyFactsPanel.SetFonts.4", new object[] { a0 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.MakeFontRow,
		/// </summary>
		public static string KeyFactsPanel_MakeFontRow { get { return TextStore.Get("Document.KeyFactsPanel.MakeFontRow"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetMetadata,
		/// </summary>
		public static string KeyFactsPanel_SetMetadata { get { return TextStore.Get("Document.KeyFactsPanel.SetMetadata"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetMetadata.2,
		/// </summary>
		public static string KeyFactsPanel_SetMetadata_2(object a0, object a1) { return TextStore.Format("Document.KeyFactsPanel.SetMetadata.2", new object[] { a0, a1 }); }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetMetadata.3,
		/// </summary>
		public static string KeyFactsPanel_SetMetadata_3 { get { return TextStore.Get("Document.KeyFactsPanel.SetMetadata.3"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetMetadata.4,
		/// </summary>
		public static string KeyFactsPanel_SetMetadata_4 { get { return TextStore.Get("Document.KeyFactsPanel.SetMetadata.4"); } }

		/// <summary>
		/// Key: Document.KeyFactsPanel.SetMetadata.5,
		/// </summary>
		public static string KeyFactsPanel_SetMetadata_5 { get { return TextStore.Get("Document.KeyFactsPanel.SetMetadata.5"); } }
	}
}
