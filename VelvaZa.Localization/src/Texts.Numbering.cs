namespace VelvaZa.Localization;

public static partial class Texts
{
    public static partial class Numbering
    {
        /// <summary>Numbering.NumberingPanel.first</summary>
        public static string NumberingPanel_first => TextStore.Get("Numbering.NumberingPanel.first");
        /// <summary>Numbering.NumberingPanel.step</summary>
        public static string NumberingPanel_step => TextStore.Get("Numbering.NumberingPanel.step");
        /// <summary>Numbering.NumberingPanel.digits</summary>
        public static string NumberingPanel_digits => TextStore.Get("Numbering.NumberingPanel.digits");
        /// <summary>Numbering.NumberingPanel.count</summary>
        public static string NumberingPanel_count => TextStore.Get("Numbering.NumberingPanel.count");
        /// <summary>Numbering.NumberingPanel.fontBox</summary>
        public static string NumberingPanel_fontBox => TextStore.Get("Numbering.NumberingPanel.fontBox");
        /// <summary>Numbering.NumberingPanel.sizeBox</summary>
        public static string NumberingPanel_sizeBox => TextStore.Get("Numbering.NumberingPanel.sizeBox");
        /// <summary>Numbering.NumberingPanel.orderBox</summary>
        public static string NumberingPanel_orderBox => TextStore.Get("Numbering.NumberingPanel.orderBox");
        /// <summary>Numbering.NumberingPanel.save</summary>
        public static string NumberingPanel_save => TextStore.Get("Numbering.NumberingPanel.save");
        /// <summary>Numbering.NumberingPanel.Ctor</summary>
        public static string NumberingPanel_Ctor => TextStore.Get("Numbering.NumberingPanel.Ctor");
        /// <summary>Numbering.NumberingPanel.Ctor.2</summary>
        public static string NumberingPanel_Ctor_2 => TextStore.Get("Numbering.NumberingPanel.Ctor.2");
        /// <summary>Numbering.NumberingPanel.Ctor.3</summary>
        public static string NumberingPanel_Ctor_3 => TextStore.Get("Numbering.NumberingPanel.Ctor.3");
        /// <summary>Numbering.NumberingPanel.Ctor.4</summary>
        public static string NumberingPanel_Ctor_4 => TextStore.Get("Numbering.NumberingPanel.Ctor.4");
        /// <summary>Numbering.NumberingPanel.Ctor.5</summary>
        public static string NumberingPanel_Ctor_5 => TextStore.Get("Numbering.NumberingPanel.Ctor.5");
        /// <summary>Numbering.NumberingPanel.Ctor.6</summary>
        public static string NumberingPanel_Ctor_6 => TextStore.Get("Numbering.NumberingPanel.Ctor.6");
        /// <summary>Numbering.NumberingPanel.Ctor.7</summary>
        public static string NumberingPanel_Ctor_7 => TextStore.Get("Numbering.NumberingPanel.Ctor.7");
        /// <summary>Numbering.NumberingPanel.Ctor.8</summary>
        public static string NumberingPanel_Ctor_8 => TextStore.Get("Numbering.NumberingPanel.Ctor.8");
        /// <summary>Numbering.NumberingPanel.SetDocumentAsync</summary>
        public static string NumberingPanel_SetDocumentAsync => TextStore.Get("Numbering.NumberingPanel.SetDocumentAsync");
        /// <summary>Numbering.NumberingPanel.Refresh</summary>
        public static string NumberingPanel_Refresh => TextStore.Get("Numbering.NumberingPanel.Refresh");
        /// <summary>Numbering.NumberingPanel.Refresh.2</summary>
        public static string NumberingPanel_Refresh_2(object a0, object a1) => TextStore.Format("Numbering.NumberingPanel.Refresh.2", a0, a1);
        /// <summary>Numbering.NumberingPanel.Refresh.3</summary>
        public static string NumberingPanel_Refresh_3(object a0) => TextStore.Format("Numbering.NumberingPanel.Refresh.3", a0);
        /// <summary>Numbering.NumberingPanel.Refresh.4</summary>
        public static string NumberingPanel_Refresh_4 => TextStore.Get("Numbering.NumberingPanel.Refresh.4");
        /// <summary>Numbering.NumberingPanel.Refresh.5</summary>
        public static string NumberingPanel_Refresh_5 => TextStore.Get("Numbering.NumberingPanel.Refresh.5");
        /// <summary>Numbering.NumberingPanel.Refresh.6</summary>
        public static string NumberingPanel_Refresh_6 => TextStore.Get("Numbering.NumberingPanel.Refresh.6");
        /// <summary>Numbering.NumberingPanel.Refresh.7</summary>
        public static string NumberingPanel_Refresh_7(object a0) => TextStore.Format("Numbering.NumberingPanel.Refresh.7", a0);
        /// <summary>Numbering.NumberingPanel.Refresh.8</summary>
        public static string NumberingPanel_Refresh_8(object a0) => TextStore.Format("Numbering.NumberingPanel.Refresh.8", a0);
        /// <summary>Numbering.NumberingPanel.Refresh.9</summary>
        public static string NumberingPanel_Refresh_9 => TextStore.Get("Numbering.NumberingPanel.Refresh.9");
        /// <summary>Numbering.NumberingPanel.Refresh.10</summary>
        public static string NumberingPanel_Refresh_10 => TextStore.Get("Numbering.NumberingPanel.Refresh.10");
        /// <summary>Numbering.NumberingPanel.Refresh.11</summary>
        public static string NumberingPanel_Refresh_11 => TextStore.Get("Numbering.NumberingPanel.Refresh.11");
        /// <summary>Numbering.NumberingPanel.Refresh.12</summary>
        public static string NumberingPanel_Refresh_12(object a0, object a1) => TextStore.Format("Numbering.NumberingPanel.Refresh.12", a0, a1);
        /// <summary>Numbering.NumberingPanel.WarningBox</summary>
        public static string NumberingPanel_WarningBox => TextStore.Get("Numbering.NumberingPanel.WarningBox");
        /// <summary>Numbering.NumberingPanel.WarningBox.2</summary>
        public static string NumberingPanel_WarningBox_2 => TextStore.Get("Numbering.NumberingPanel.WarningBox.2");
        /// <summary>Numbering.NumberingPanel.WarningBox.3</summary>
        public static string NumberingPanel_WarningBox_3(object a0, object a1) => TextStore.Format("Numbering.NumberingPanel.WarningBox.3", a0, a1);
        /// <summary>Numbering.NumberingPanel.WarningBox.4</summary>
        public static string NumberingPanel_WarningBox_4 => TextStore.Get("Numbering.NumberingPanel.WarningBox.4");
        /// <summary>Numbering.NumberingPanel.WarningBox.5</summary>
        public static string NumberingPanel_WarningBox_5(object a0, object a1) => TextStore.Format("Numbering.NumberingPanel.WarningBox.5", a0, a1);
        /// <summary>Numbering.NumberingPanel.WarningBox.6</summary>
        public static string NumberingPanel_WarningBox_6 => TextStore.Get("Numbering.NumberingPanel.WarningBox.6");
        /// <summary>Numbering.NumberingPanel.WarningBox.7</summary>
        public static string NumberingPanel_WarningBox_7 => TextStore.Get("Numbering.NumberingPanel.WarningBox.7");
        /// <summary>Numbering.NumberingPanel.WarningBox.8</summary>
        public static string NumberingPanel_WarningBox_8 => TextStore.Get("Numbering.NumberingPanel.WarningBox.8");
    }
}
