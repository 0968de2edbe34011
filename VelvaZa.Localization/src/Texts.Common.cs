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
        public static partial class Common
        {
            /// <summary>ColumnSplitter.Ctor</summary>
            public static string ColumnSplitter_Ctor => TextStore.Get("Common.ColumnSplitter.Ctor");

            /// <summary>DieCutWindow.Ctor</summary>
            public static string DieCutWindow_Ctor => TextStore.Get("Common.DieCutWindow.Ctor");

            /// <summary>Disclosure.UpdateOpen</summary>
            public static string Disclosure_UpdateOpen => TextStore.Get("Common.Disclosure.UpdateOpen");

            /// <summary>Disclosure.UpdateOpen</summary>
            public static string Disclosure_UpdateOpen_2 => TextStore.Get("Common.Disclosure.UpdateOpen.2");

            /// <summary>FoldSection.IsOpen</summary>
            public static string FoldSection_IsOpen => TextStore.Get("Common.FoldSection.IsOpen");

            /// <summary>InfoButton.Ctor</summary>
            public static string InfoButton_Ctor => TextStore.Get("Common.InfoButton.Ctor");

            /// <summary>PageLinks.Build</summary>
            public static string PageLinks_Build(object a0) => TextStore.Format("Common.PageLinks.Build", a0);

            /// <summary>PageLinks.Build</summary>
            public static string PageLinks_Build_2(object a0, object a1) => TextStore.Format("Common.PageLinks.Build.2", a0, a1);

            /// <summary>PageLinks.Build</summary>
            public static string PageLinks_Build_3(object a0) => TextStore.Format("Common.PageLinks.Build.3", a0);

            /// <summary>PageLinks.Build</summary>
            public static string PageLinks_Build_4 => TextStore.Get("Common.PageLinks.Build.4");

            /// <summary>ViewerLink.Page</summary>
            public static string ViewerLink_Page(object a0) => TextStore.Format("Common.ViewerLink.Page", a0);
            /// <summary>ViewerLink.Unsupported</summary>
            public static string ViewerLink_Unsupported => TextStore.Get("Common.ViewerLink.Unsupported");
            /// <summary>ViewerLink.NotLoaded</summary>
            public static string ViewerLink_NotLoaded => TextStore.Get("Common.ViewerLink.NotLoaded");
            /// <summary>ViewerLink.StreamTooLarge</summary>
            public static string ViewerLink_StreamTooLarge(object a0) => TextStore.Format("Common.ViewerLink.StreamTooLarge", a0);
            /// <summary>ViewerLink.Encrypted</summary>
            public static string ViewerLink_Encrypted => TextStore.Get("Common.ViewerLink.Encrypted");

            /// <summary>MainWindow.UpdateCacheInfo</summary>
            public static string MainWindow_UpdateCacheInfo(object a0, object a1, object a2) => TextStore.Format("Common.MainWindow.UpdateCacheInfo", a0, a1, a2);
            /// <summary>MainWindow.UpdateCacheInfo</summary>
            public static string MainWindow_UpdateCacheInfo_2(object a0, object a1, object a2, object a3) => TextStore.Format("Common.MainWindow.UpdateCacheInfo.2", a0, a1, a2, a3);
            /// <summary>MainWindow.UpdateCacheInfo</summary>
            public static string MainWindow_UpdateCacheInfo_3(object a0, object a1, object a2, object a3) => TextStore.Format("Common.MainWindow.UpdateCacheInfo.3", a0, a1, a2, a3);
            /// <summary>MainWindow.UpdateCacheInfo</summary>
            public static string MainWindow_UpdateCacheInfo_4(object a0) => TextStore.Format("Common.MainWindow.UpdateCacheInfo.4", a0);

            /// <summary>MainWindow.ClearCacheButtonClick</summary>
            public static string MainWindow_ClearCacheButtonClick(object a0, object a1) => TextStore.Format("Common.MainWindow.ClearCacheButtonClick", a0, a1);
            /// <summary>MainWindow.ClearCacheButtonClick</summary>
            public static string MainWindow_ClearCacheButtonClick_2 => TextStore.Get("Common.MainWindow.ClearCacheButtonClick.2");

            /// <summary>MainWindow.ClearAllCachesAsync</summary>
            public static string MainWindow_ClearAllCachesAsync(object a0, object a1) => TextStore.Format("Common.MainWindow.ClearAllCachesAsync", a0, a1);

            /// <summary>MainWindow.AcceptIfFiles</summary>
            public static string MainWindow_AcceptIfFiles => TextStore.Get("Common.MainWindow.AcceptIfFiles");
            /// <summary>MainWindow.RootDrop</summary>
            public static string MainWindow_RootDrop => TextStore.Get("Common.MainWindow.RootDrop");
            /// <summary>MainWindow.OpenDroppedAsync</summary>
            public static string MainWindow_OpenDroppedAsync => TextStore.Get("Common.MainWindow.OpenDroppedAsync");
            /// <summary>MainWindow.OpenDroppedAsync</summary>
            public static string MainWindow_OpenDroppedAsync_2 => TextStore.Get("Common.MainWindow.OpenDroppedAsync.2");

            /// <summary>FixedMarkText.Fixed</summary>
            public static string FixedMarkText_Fixed => TextStore.Get("Common.FixedMarkText.Fixed");
            /// <summary>FixedMarkText.Changed</summary>
            public static string FixedMarkText_Changed => TextStore.Get("Common.FixedMarkText.Changed");
            /// <summary>FixedMarkText.What</summary>
            public static string FixedMarkText_What => TextStore.Get("Common.FixedMarkText.What");
            /// <summary>FixedMarkText.Revert</summary>
            public static string FixedMarkText_Revert => TextStore.Get("Common.FixedMarkText.Revert");
            /// <summary>FixedMarkText.RevertMissing</summary>
            public static string FixedMarkText_RevertMissing => TextStore.Get("Common.FixedMarkText.RevertMissing");
            /// <summary>FixedMarkText.NowWorking</summary>
            public static string FixedMarkText_NowWorking => TextStore.Get("Common.FixedMarkText.NowWorking");

            /// <summary>MainWindow.LoadPageObjectsAsync</summary>
            public static string MainWindow_LoadPageObjectsAsync(object a0) => TextStore.Format("Common.MainWindow.LoadPageObjectsAsync", a0);
            /// <summary>MainWindow.LoadPageObjectsAsync</summary>
            public static string MainWindow_LoadPageObjectsAsync_2 => TextStore.Get("Common.MainWindow.LoadPageObjectsAsync.2");
            /// <summary>MainWindow.LoadPageObjectsAsync</summary>
            public static string MainWindow_LoadPageObjectsAsync_3(object a0) => TextStore.Format("Common.MainWindow.LoadPageObjectsAsync.3", a0);

            /// <summary>MainWindow.ApplyHighlightCore</summary>
            public static string MainWindow_ApplyHighlightCore(object a0) => TextStore.Format("Common.MainWindow.ApplyHighlightCore", a0);
            /// <summary>MainWindow.ApplyHighlightCore</summary>
            public static string MainWindow_ApplyHighlightCore_2(object a0, object a1, object a2, object a3) => TextStore.Format("Common.MainWindow.ApplyHighlightCore.2", a0, a1, a2, a3);
            /// <summary>MainWindow.ApplyHighlightCore</summary>
            public static string MainWindow_ApplyHighlightCore_3(object a0, object a1, object a2, object a3) => TextStore.Format("Common.MainWindow.ApplyHighlightCore.3", a0, a1, a2, a3);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend => TextStore.Get("Common.MainWindow.UpdateHighlightLegend");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_2 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.2");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_3 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.3");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_4 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.4");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_5(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.5", a0, a1);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_6(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.6", a0, a1);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_7(object a0, object a1, object a2) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.7", a0, a1, a2);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_8(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.8", a0, a1);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_9 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.9");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_10 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.10");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_11 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.11");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_12 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.12");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_13(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.13", a0);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_14(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.14", a0, a1);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_15 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.15");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_16(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.16", a0);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_17(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.17", a0, a1);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_18(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.18", a0, a1);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_19 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.19");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_20 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.20");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_21 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.21");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_22 => TextStore.Get("Common.MainWindow.UpdateHighlightLegend.22");
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_23(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.23", a0);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_24(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.24", a0);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_25(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.25", a0);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_26(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.26", a0);
            /// <summary>MainWindow.UpdateHighlightLegend</summary>
            public static string MainWindow_UpdateHighlightLegend_27(object a0) => TextStore.Format("Common.MainWindow.UpdateHighlightLegend.27", a0);

            /// <summary>MainWindow.UpdateHighlightMaskAsync</summary>
            public static string MainWindow_UpdateHighlightMaskAsync => TextStore.Get("Common.MainWindow.UpdateHighlightMaskAsync");
            /// <summary>MainWindow.UpdateHighlightMaskAsync</summary>
            public static string MainWindow_UpdateHighlightMaskAsync_2 => TextStore.Get("Common.MainWindow.UpdateHighlightMaskAsync.2");

            /// <summary>MainWindow.UpdateScopeCaption</summary>
            public static string MainWindow_UpdateScopeCaption(object a0) => TextStore.Format("Common.MainWindow.UpdateScopeCaption", a0);
            /// <summary>MainWindow.UpdateScopeCaption</summary>
            public static string MainWindow_UpdateScopeCaption_2(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateScopeCaption.2", a0, a1);
            /// <summary>MainWindow.UpdateScopeCaption</summary>
            public static string MainWindow_UpdateScopeCaption_3(object a0, object a1) => TextStore.Format("Common.MainWindow.UpdateScopeCaption.3", a0, a1);

            /// <summary>MainWindow.SchedulePageInfo</summary>
            public static string MainWindow_SchedulePageInfo => TextStore.Get("Common.MainWindow.SchedulePageInfo");
            /// <summary>MainWindow.RefreshPageInfoAsync</summary>
            public static string MainWindow_RefreshPageInfoAsync(object a0) => TextStore.Format("Common.MainWindow.RefreshPageInfoAsync", a0);

            /// <summary>MainWindow.EnsureDocSummaryAsync</summary>
            public static string MainWindow_EnsureDocSummaryAsync => TextStore.Get("Common.MainWindow.EnsureDocSummaryAsync");
            /// <summary>MainWindow.EnsureDocSummaryAsync</summary>
            public static string MainWindow_EnsureDocSummaryAsync_2 => TextStore.Get("Common.MainWindow.EnsureDocSummaryAsync.2");
            /// <summary>MainWindow.EnsureDocSummaryAsync</summary>
            public static string MainWindow_EnsureDocSummaryAsync_3(object a0, object a1) => TextStore.Format("Common.MainWindow.EnsureDocSummaryAsync.3", a0, a1);
            /// <summary>MainWindow.EnsureDocSummaryAsync</summary>
            public static string MainWindow_EnsureDocSummaryAsync_4(object a0) => TextStore.Format("Common.MainWindow.EnsureDocSummaryAsync.4", a0);

            /// <summary>MainWindow.RenderDocSummary</summary>
            public static string MainWindow_RenderDocSummary(object a0, object a1) => TextStore.Format("Common.MainWindow.RenderDocSummary", a0, a1);
            /// <summary>MainWindow.RenderDocSummary</summary>
            public static string MainWindow_RenderDocSummary_2(object a0) => TextStore.Format("Common.MainWindow.RenderDocSummary.2", a0);
            /// <summary>MainWindow.RenderDocSummary</summary>
            public static string MainWindow_RenderDocSummary_3 => TextStore.Get("Common.MainWindow.RenderDocSummary.3");
            /// <summary>MainWindow.RenderDocSummary</summary>
            public static string MainWindow_RenderDocSummary_4 => TextStore.Get("Common.MainWindow.RenderDocSummary.4");
            /// <summary>MainWindow.RenderDocSummary</summary>
            public static string MainWindow_RenderDocSummary_5(object a0) => TextStore.Format("Common.MainWindow.RenderDocSummary.5", a0);

            /// <summary>MainWindow.AboutTitle</summary>
            public static string MainWindow_AboutTitle => TextStore.Get("Common.MainWindow.AboutTitle");
            /// <summary>MainWindow.AboutClose</summary>
            public static string MainWindow_AboutClose => TextStore.Get("Common.MainWindow.AboutClose");
            /// <summary>MainWindow.UnloadDocumentAsync</summary>
            public static string MainWindow_UnloadDocumentAsync => TextStore.Get("Common.MainWindow.UnloadDocumentAsync");
            /// <summary>MainWindow.UnloadDocumentAsync</summary>
            public static string MainWindow_UnloadDocumentAsync_2 => TextStore.Get("Common.MainWindow.UnloadDocumentAsync.2");

            /// <summary>MainWindow.OpenRecentAsync</summary>
            public static string MainWindow_OpenRecentAsync(object a0) => TextStore.Format("Common.MainWindow.OpenRecentAsync", a0);

            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu => TextStore.Get("Common.MainWindow.BuildRecentMenu");
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_2(object a0) => TextStore.Format("Common.MainWindow.BuildRecentMenu.2", a0);
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_3(object a0) => TextStore.Format("Common.MainWindow.BuildRecentMenu.3", a0);
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_4 => TextStore.Get("Common.MainWindow.BuildRecentMenu.4");
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_5 => TextStore.Get("Common.MainWindow.BuildRecentMenu.5");
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_6 => TextStore.Get("Common.MainWindow.BuildRecentMenu.6");
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_7 => TextStore.Get("Common.MainWindow.BuildRecentMenu.7");
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_8(object a0) => TextStore.Format("Common.MainWindow.BuildRecentMenu.8", a0);
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_9 => TextStore.Get("Common.MainWindow.BuildRecentMenu.9");
            /// <summary>MainWindow.BuildRecentMenu</summary>
            public static string MainWindow_BuildRecentMenu_10 => TextStore.Get("Common.MainWindow.BuildRecentMenu.10");

            /// <summary>MainWindow.BuildRecentList</summary>
            public static string MainWindow_BuildRecentList => TextStore.Get("Common.MainWindow.BuildRecentList");
            /// <summary>MainWindow.BuildRecentList</summary>
            public static string MainWindow_BuildRecentList_2 => TextStore.Get("Common.MainWindow.BuildRecentList.2");
            /// <summary>MainWindow.BuildRecentList</summary>
            public static string MainWindow_BuildRecentList_3 => TextStore.Get("Common.MainWindow.BuildRecentList.3");
            /// <summary>MainWindow.BuildRecentList</summary>
            public static string MainWindow_BuildRecentList_4 => TextStore.Get("Common.MainWindow.BuildRecentList.4");
            /// <summary>MainWindow.BuildRecentList</summary>
            public static string MainWindow_BuildRecentList_5(object a0) => TextStore.Format("Common.MainWindow.BuildRecentList.5", a0);
            /// <summary>MainWindow.BuildRecentList</summary>
            public static string MainWindow_BuildRecentList_6(object a0, object a1) => TextStore.Format("Common.MainWindow.BuildRecentList.6", a0, a1);

            /// <summary>MainWindow.EmptyOpen</summary>
            public static string MainWindow_EmptyOpen => TextStore.Get("Common.MainWindow.EmptyOpen");
            /// <summary>MainWindow.EmptyOpenTip</summary>
            public static string MainWindow_EmptyOpenTip => TextStore.Get("Common.MainWindow.EmptyOpenTip");

            /// <summary>MainWindow.RecentHeading</summary>
            public static string MainWindow_RecentHeading => TextStore.Get("Common.MainWindow.RecentHeading");
            /// <summary>MainWindow.RecentAll</summary>
            public static string MainWindow_RecentAll => TextStore.Get("Common.MainWindow.RecentAll");
            /// <summary>MainWindow.RecentCollapsed</summary>
            public static string MainWindow_RecentCollapsed => TextStore.Get("Common.MainWindow.RecentCollapsed");

            /// <summary>MainWindow.ShowSettingsAsync</summary>
            public static string MainWindow_ShowSettingsAsync => TextStore.Get("Common.MainWindow.ShowSettingsAsync");
            /// <summary>MainWindow.ShowSettingsAsync</summary>
            public static string MainWindow_ShowSettingsAsync_2 => TextStore.Get("Common.MainWindow.ShowSettingsAsync.2");
            /// <summary>MainWindow.CacheUsageText</summary>
            public static string MainWindow_CacheUsageText(object a0, object a1, object a2, object a3) => TextStore.Format("Common.MainWindow.CacheUsageText", a0, a1, a2, a3);

            /// <summary>MainWindow.InitModules</summary>
            public static string MainWindow_InitModules(object a0) => TextStore.Format("Common.MainWindow.InitModules", a0);
            /// <summary>MainWindow.InitModules</summary>
            public static string MainWindow_InitModules_2(object a0) => TextStore.Format("Common.MainWindow.InitModules.2", a0);
            /// <summary>MainWindow.OpenModuleTab</summary>
            public static string MainWindow_OpenModuleTab => TextStore.Get("Common.MainWindow.OpenModuleTab");
            /// <summary>MainWindow.ShowModulePanel</summary>
            public static string MainWindow_ShowModulePanel(object a0) => TextStore.Format("Common.MainWindow.ShowModulePanel", a0);
            /// <summary>MainWindow.OpenImposerFromCatalog</summary>
            public static string MainWindow_OpenImposerFromCatalog => TextStore.Get("Common.MainWindow.OpenImposerFromCatalog");
            /// <summary>MainWindow.OpenImposerFromCatalog</summary>
            public static string MainWindow_OpenImposerFromCatalog_2 => TextStore.Get("Common.MainWindow.OpenImposerFromCatalog.2");

            /// <summary>MainWindow.BackdropLabel</summary>
            public static string MainWindow_BackdropLabel => TextStore.Get("Common.MainWindow.BackdropLabel");

            /// <summary>MainWindow.AttachTabExtras</summary>
            public static string MainWindow_AttachTabExtras => TextStore.Get("Common.MainWindow.AttachTabExtras");
            /// <summary>MainWindow.AttachTabExtras</summary>
            public static string MainWindow_AttachTabExtras_2 => TextStore.Get("Common.MainWindow.AttachTabExtras.2");
            /// <summary>MainWindow.RevealTab</summary>
            public static string MainWindow_RevealTab => TextStore.Get("Common.MainWindow.RevealTab");
            /// <summary>MainWindow.RevealTab</summary>
            public static string MainWindow_RevealTab_2(object a0, object a1, object a2) => TextStore.Format("Common.MainWindow.RevealTab.2", a0, a1, a2);
        }
    }
}
