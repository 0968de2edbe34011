using System.Collections.Immutable;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace VelvaZa.Localization
{
    public static partial class Texts
    {
        public static partial class Colour
        {
            /// <summary>MainWindow.ShowSeparationsAsync</summary>
            public static string MainWindow_ShowSeparationsAsync_4 => TextStore.Get("Colour.MainWindow.ShowSeparationsAsync.4");
            /// <summary>MainWindow.ShowSeparationsAsync</summary>
            public static string MainWindow_ShowSeparationsAsync_5(object a0) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync.5", a0);
            /// <summary>MainWindow.ShowSeparationsAsync</summary>
            public static string MainWindow_ShowSeparationsAsync_6(object a0) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync.6", a0);
            /// <summary>MainWindow.ShowSeparationsAsync</summary>
            public static string MainWindow_ShowSeparationsAsync_7(object a0) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync.7", a0);
            /// <summary>MainWindow.ShowSeparationsAsync</summary>
            public static string MainWindow_ShowSeparationsAsync_8(object a0) => TextStore.Format("Colour.MainWindow.ShowSeparationsAsync.8", a0);

            /// <summary>MainWindow.ApplyDefaultCmykSetting</summary>
            public static string MainWindow_ApplyDefaultCmykSetting => TextStore.Get("Colour.MainWindow.ApplyDefaultCmykSetting");
            /// <summary>MainWindow.ApplyDefaultCmykSetting</summary>
            public static string MainWindow_ApplyDefaultCmykSetting_2 => TextStore.Get("Colour.MainWindow.ApplyDefaultCmykSetting.2");

            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync => TextStore.Get("Colour.MainWindow.RecomposeAsync");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_2 => TextStore.Get("Colour.MainWindow.RecomposeAsync.2");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_3 => TextStore.Get("Colour.MainWindow.RecomposeAsync.3");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_4 => TextStore.Get("Colour.MainWindow.RecomposeAsync.4");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_5(object a0, object a1, object a2) => TextStore.Format("Colour.MainWindow.RecomposeAsync.5", a0, a1, a2);
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_6 => TextStore.Get("Colour.MainWindow.RecomposeAsync.6");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_7 => TextStore.Get("Colour.MainWindow.RecomposeAsync.7");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_8(object a0) => TextStore.Format("Colour.MainWindow.RecomposeAsync.8", a0);
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_9 => TextStore.Get("Colour.MainWindow.RecomposeAsync.9");
            /// <summary>MainWindow.RecomposeAsync</summary>
            public static string MainWindow_RecomposeAsync_10 => TextStore.Get("Colour.MainWindow.RecomposeAsync.10");

            /// <summary>ColorSpaceDescriptor.Display</summary>
            public static string ColorSpaceDescriptor_Display => TextStore.Get("Colour.ColorSpaceDescriptor.Display");
            /// <summary>ColorSpaceDescriptor.Display</summary>
            public static string ColorSpaceDescriptor_Display_2 => TextStore.Get("Colour.ColorSpaceDescriptor.Display.2");
            /// <summary>ColorSpaceDescriptor.Display</summary>
            public static string ColorSpaceDescriptor_Display_3(object a0) => TextStore.Format("Colour.ColorSpaceDescriptor.Display.3", a0);

            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru => TextStore.Get("Colour.ObjectCounts.Ru");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_2 => TextStore.Get("Colour.ObjectCounts.Ru.2");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_3 => TextStore.Get("Colour.ObjectCounts.Ru.3");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_4 => TextStore.Get("Colour.ObjectCounts.Ru.4");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_5 => TextStore.Get("Colour.ObjectCounts.Ru.5");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_6 => TextStore.Get("Colour.ObjectCounts.Ru.6");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_7 => TextStore.Get("Colour.ObjectCounts.Ru.7");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_8 => TextStore.Get("Colour.ObjectCounts.Ru.8");
            /// <summary>ObjectCounts.Ru</summary>
            public static string ObjectCounts_Ru_9 => TextStore.Get("Colour.ObjectCounts.Ru.9");

            /// <summary>MuPdfInkCoverageProvider.AnalyzeAsync</summary>
            public static string MuPdfInkCoverageProvider_AnalyzeAsync(object a0, object a1, object a2, object a3) => TextStore.Format("Colour.MuPdfInkCoverageProvider.AnalyzeAsync", a0, a1, a2, a3);

            /// <summary>OutputProfileLabel.Name</summary>
            public static string OutputProfileLabel_Name => TextStore.Get("Colour.OutputProfileLabel.Name");
            /// <summary>OutputProfileLabel.Ru</summary>
            public static string OutputProfileLabel_Ru(object a0) => TextStore.Format("Colour.OutputProfileLabel.Ru", a0);
            /// <summary>OutputProfileLabel.Ru</summary>
            public static string OutputProfileLabel_Ru_2(object a0) => TextStore.Format("Colour.OutputProfileLabel.Ru.2", a0);
            /// <summary>OutputProfileLabel.Ru</summary>
            public static string OutputProfileLabel_Ru_3(object a0) => TextStore.Format("Colour.OutputProfileLabel.Ru.3", a0);
            /// <summary>OutputProfileLabel.Ru</summary>
            public static string OutputProfileLabel_Ru_4 => TextStore.Get("Colour.OutputProfileLabel.Ru.4");
            /// <summary>OutputProfileLabel.Ru</summary>
            public static string OutputProfileLabel_Ru_5 => TextStore.Get("Colour.OutputProfileLabel.Ru.5");

            /// <summary>ColourCheckProgressText.Title</summary>
            public static string ColourCheckProgressText_Title => TextStore.Get("Colour.ColourCheckProgressText.Title");
            /// <summary>ColourCheckProgressText.Stage</summary>
            public static string ColourCheckProgressText_Stage => TextStore.Get("Colour.ColourCheckProgressText.Stage");
            /// <summary>ColourCheckProgressText.Cancel</summary>
            public static string ColourCheckProgressText_Cancel => TextStore.Get("Colour.ColourCheckProgressText.Cancel");
            /// <summary>ColourCheckProgressText.Stopping</summary>
            public static string ColourCheckProgressText_Stopping => TextStore.Get("Colour.ColourCheckProgressText.Stopping");
            /// <summary>ColourCheckProgressText.Cancelled</summary>
            public static string ColourCheckProgressText_Cancelled => TextStore.Get("Colour.ColourCheckProgressText.Cancelled");
            /// <summary>ColourCheckProgressText.Queued</summary>
            public static string ColourCheckProgressText_Queued => TextStore.Get("Colour.ColourCheckProgressText.Queued");
            /// <summary>ColourCheckProgressText.Describe</summary>
            public static string ColourCheckProgressText_Describe(object a0, object a1) => TextStore.Format("Colour.ColourCheckProgressText.Describe", a0, a1);
            /// <summary>ColourCheckProgressText.Describe</summary>
            public static string ColourCheckProgressText_Describe_2 => TextStore.Get("Colour.ColourCheckProgressText.Describe.2");
            /// <summary>ColourCheckProgressText.Describe</summary>
            public static string ColourCheckProgressText_Describe_3 => TextStore.Get("Colour.ColourCheckProgressText.Describe.3");
            /// <summary>ColourCheckProgressText.Describe</summary>
            public static string ColourCheckProgressText_Describe_4(object a0, object a1) => TextStore.Format("Colour.ColourCheckProgressText.Describe.4", a0, a1);

            /// <summary>ColorAnalyzer.SourceErrorRu</summary>
            public static string ColorAnalyzer_SourceErrorRu => TextStore.Get("Colour.ColorAnalyzer.SourceErrorRu");
            /// <summary>ColorAnalyzer.AnalyzePageSafe</summary>
            public static string ColorAnalyzer_AnalyzePageSafe(object a0, object a1) => TextStore.Format("Colour.ColorAnalyzer.AnalyzePageSafe", a0, a1);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult(object a0) => TextStore.Format("Colour.ColorAnalyzer.BuildResult", a0);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_2 => TextStore.Get("Colour.ColorAnalyzer.BuildResult.2");
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_3(object a0) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.3", a0);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_4(object a0) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.4", a0);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_5 => TextStore.Get("Colour.ColorAnalyzer.BuildResult.5");
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_6(object a0, object a1, object a2) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.6", a0, a1, a2);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_7(object a0, object a1) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.7", a0, a1);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_8 => TextStore.Get("Colour.ColorAnalyzer.BuildResult.8");
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_9(object a0, object a1) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.9", a0, a1);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_10(object a0) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.10", a0);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_11 => TextStore.Get("Colour.ColorAnalyzer.BuildResult.11");

            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_12 => TextStore.Get("Colour.ColorAnalyzer.BuildResult.12");

            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_13 => TextStore.Get("Colour.ColorAnalyzer.BuildResult.13");
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_14(object a0, object a1) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.14", a0, a1);
            /// <summary>ColorAnalyzer.BuildResult</summary>
            public static string ColorAnalyzer_BuildResult_15(object a0) => TextStore.Format("Colour.ColorAnalyzer.BuildResult.15", a0);
            /// <summary>ColorAnalyzer.TransparencyPages</summary>
            public static string ColorAnalyzer_TransparencyPages(object a0, object a1) => TextStore.Format("Colour.ColorAnalyzer.TransparencyPages", a0, a1);
            /// <summary>ColorAnalyzer.LayerNamesRu</summary>
            public static string ColorAnalyzer_LayerNamesRu(object a0) => TextStore.Format("Colour.ColorAnalyzer.LayerNamesRu", a0);

            /// <summary>LayerWarningText.PrintHidden</summary>
            public static string LayerWarningText_PrintHidden => TextStore.Get("Colour.LayerWarningText.PrintHidden");
            /// <summary>LayerWarningText.VisibleNotPrinted</summary>
            public static string LayerWarningText_VisibleNotPrinted => TextStore.Get("Colour.LayerWarningText.VisibleNotPrinted");
            /// <summary>LayerWarningText.Alternatives</summary>
            public static string LayerWarningText_Alternatives => TextStore.Get("Colour.LayerWarningText.Alternatives");
            /// <summary>LayerWarningText.ConditionsVisibleNotPrinted</summary>
            public static string LayerWarningText_ConditionsVisibleNotPrinted => TextStore.Get("Colour.LayerWarningText.ConditionsVisibleNotPrinted");

            /// <summary>CoreColourInventory.MapLayers</summary>
            public static string CoreColourInventory_MapLayers => TextStore.Get("Colour.CoreColourInventory.MapLayers");

            /// <summary>ColorPanel.RegistrationLabel</summary>
            public static string ColorPanel_RegistrationLabel => TextStore.Get("Colour.ColorPanel.RegistrationLabel");

            /// <summary>ColorPanel.ObjectDetails</summary>
            public static string ColorPanel_ObjectDetails => TextStore.Get("Colour.ColorPanel.ObjectDetails");
        }
    }
}
