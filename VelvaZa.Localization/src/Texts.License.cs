/*
 * License and activation messages are looked up by key in TextStore: properties call
 * TextStore.Get, and methods with arguments pass them to TextStore.Format unchanged. Each value is
 * looked up again on every read, so nothing here holds text between calls. Member names follow the
 * key with "License." removed and the other dots turned into underscores. For example,
 * "License.Denied.TrialExpired" becomes Denied_TrialExpired. The ActivationWindow entries cover
 * window headings, leads, buttons and formatted status lines, while the eight Denied entries form
 * a separate group of reasons.
 */
using System;

namespace VelvaZa.Localization;

public static partial class Texts
{
    /// <summary>
    /// Nine suffixes (NoPackage, Activation, Valid, Time, Renewal, Recovery, Expired, Revoked and
    /// State) each appear once as a Heading and once as a Lead, so adding a suffix to one set keeps
    /// the pattern only if it is added to both. Formatted members take object arguments, which are
    /// handed to TextStore.Format in order. For example, ActivationWindow_LicenseEnd(x, y) calls
    /// TextStore.Format("License.ActivationWindow.LicenseEnd", x, y). OlderThanCurrent takes one
    /// argument, while OlderThanCurrentNoDate is a plain lookup for when that value is absent. The
    /// class is not partial, so every License member must be declared in this block.
    /// </summary>
    public static class License
    {
        /// <summary>License.ActivationWindow.Title</summary>
        public static string ActivationWindow_Title => TextStore.Get("License.ActivationWindow.Title");
        /// <summary>License.ActivationWindow.HeadingNoPackage</summary>
        public static string ActivationWindow_HeadingNoPackage => TextStore.Get("License.ActivationWindow.HeadingNoPackage");
        /// <summary>License.ActivationWindow.HeadingActivation</summary>
        public static string ActivationWindow_HeadingActivation => TextStore.Get("License.ActivationWindow.HeadingActivation");
        /// <summary>License.ActivationWindow.HeadingValid</summary>
        public static string ActivationWindow_HeadingValid => TextStore.Get("License.ActivationWindow.HeadingValid");
        /// <summary>License.ActivationWindow.HeadingTime</summary>
        public static string ActivationWindow_HeadingTime => TextStore.Get("License.ActivationWindow.HeadingTime");
        /// <summary>License.ActivationWindow.HeadingRenewal</summary>
        public static string ActivationWindow_HeadingRenewal => TextStore.Get("License.ActivationWindow.HeadingRenewal");
        /// <summary>License.ActivationWindow.HeadingRecovery</summary>
        public static string ActivationWindow_HeadingRecovery => TextStore.Get("License.ActivationWindow.HeadingRecovery");
        /// <summary>License.ActivationWindow.HeadingExpired</summary>
        public static string ActivationWindow_HeadingExpired => TextStore.Get("License.ActivationWindow.HeadingExpired");
        /// <summary>License.ActivationWindow.HeadingRevoked</summary>
        public static string ActivationWindow_HeadingRevoked => TextStore.Get("License.ActivationWindow.HeadingRevoked");
        /// <summary>License.ActivationWindow.HeadingState</summary>
        public static string ActivationWindow_HeadingState => TextStore.Get("License.ActivationWindow.HeadingState");
        /// <summary>License.ActivationWindow.LeadNoPackage</summary>
        public static string ActivationWindow_LeadNoPackage => TextStore.Get("License.ActivationWindow.LeadNoPackage");
        /// <summary>License.ActivationWindow.LeadActivation</summary>
        public static string ActivationWindow_LeadActivation => TextStore.Get("License.ActivationWindow.LeadActivation");
        /// <summary>License.ActivationWindow.LeadValid</summary>
        public static string ActivationWindow_LeadValid => TextStore.Get("License.ActivationWindow.LeadValid");
        /// <summary>License.ActivationWindow.LeadTime</summary>
        public static string ActivationWindow_LeadTime => TextStore.Get("License.ActivationWindow.LeadTime");
        /// <summary>License.ActivationWindow.LeadRenewal</summary>
        public static string ActivationWindow_LeadRenewal => TextStore.Get("License.ActivationWindow.LeadRenewal");
        /// <summary>License.ActivationWindow.LeadRecovery</summary>
        public static string ActivationWindow_LeadRecovery => TextStore.Get("License.ActivationWindow.LeadRecovery");
        /// <summary>License.ActivationWindow.LeadExpired</summary>
        public static string ActivationWindow_LeadExpired => TextStore.Get("License.ActivationWindow.LeadExpired");
        /// <summary>License.ActivationWindow.LeadRevoked</summary>
        public static string ActivationWindow_LeadRevoked => TextStore.Get("License.ActivationWindow.LeadRevoked");
        /// <summary>License.ActivationWindow.LeadState</summary>
        public static string ActivationWindow_LeadState => TextStore.Get("License.ActivationWindow.LeadState");
        /// <summary>License.ActivationWindow.Import</summary>
        public static string ActivationWindow_Import => TextStore.Get("License.ActivationWindow.Import");
        /// <summary>License.ActivationWindow.ImportHint</summary>
        public static string ActivationWindow_ImportHint => TextStore.Get("License.ActivationWindow.ImportHint");
        /// <summary>License.ActivationWindow.Activate</summary>
        public static string ActivationWindow_Activate => TextStore.Get("License.ActivationWindow.Activate");
        /// <summary>License.ActivationWindow.Refresh</summary>
        public static string ActivationWindow_Refresh => TextStore.Get("License.ActivationWindow.Refresh");
        /// <summary>License.ActivationWindow.Continue</summary>
        public static string ActivationWindow_Continue => TextStore.Get("License.ActivationWindow.Continue");
        /// <summary>License.ActivationWindow.Close</summary>
        public static string ActivationWindow_Close => TextStore.Get("License.ActivationWindow.Close");
        /// <summary>License.ActivationWindow.Details</summary>
        public static string ActivationWindow_Details => TextStore.Get("License.ActivationWindow.Details");
        /// <summary>License.ActivationWindow.Working</summary>
        public static string ActivationWindow_Working => TextStore.Get("License.ActivationWindow.Working");
        /// <summary>License.ActivationWindow.Deadline</summary>
        public static string ActivationWindow_Deadline(object a0) => TextStore.Format("License.ActivationWindow.Deadline", a0);
        /// <summary>License.ActivationWindow.Offline</summary>
        public static string ActivationWindow_Offline(object a0) => TextStore.Format("License.ActivationWindow.Offline", a0);
        /// <summary>License.ActivationWindow.PackageError</summary>
        public static string ActivationWindow_PackageError => TextStore.Get("License.ActivationWindow.PackageError");
        /// <summary>License.ActivationWindow.NoNetwork</summary>
        public static string ActivationWindow_NoNetwork => TextStore.Get("License.ActivationWindow.NoNetwork");
        /// <summary>License.ActivationWindow.LicenseKept</summary>
        public static string ActivationWindow_LicenseKept => TextStore.Get("License.ActivationWindow.LicenseKept");
        /// <summary>License.ActivationWindow.Expired</summary>
        public static string ActivationWindow_Expired => TextStore.Get("License.ActivationWindow.Expired");
        /// <summary>License.ActivationWindow.Revoked</summary>
        public static string ActivationWindow_Revoked => TextStore.Get("License.ActivationWindow.Revoked");
        /// <summary>License.ActivationWindow.Support</summary>
        public static string ActivationWindow_Support => TextStore.Get("License.ActivationWindow.Support");
        /// <summary>License.ActivationWindow.Replace</summary>
        public static string ActivationWindow_Replace => TextStore.Get("License.ActivationWindow.Replace");
        /// <summary>License.ActivationWindow.ReplaceTitle</summary>
        public static string ActivationWindow_ReplaceTitle => TextStore.Get("License.ActivationWindow.ReplaceTitle");
        /// <summary>License.ActivationWindow.ReplaceConfirm</summary>
        public static string ActivationWindow_ReplaceConfirm(object a0) => TextStore.Format("License.ActivationWindow.ReplaceConfirm", a0);
        /// <summary>License.ActivationWindow.ReplaceUnreadable</summary>
        public static string ActivationWindow_ReplaceUnreadable => TextStore.Get("License.ActivationWindow.ReplaceUnreadable");
        /// <summary>License.ActivationWindow.ReplaceRequired</summary>
        public static string ActivationWindow_ReplaceRequired => TextStore.Get("License.ActivationWindow.ReplaceRequired");
        /// <summary>License.ActivationWindow.ReplaceAccept</summary>
        public static string ActivationWindow_ReplaceAccept => TextStore.Get("License.ActivationWindow.ReplaceAccept");
        /// <summary>License.ActivationWindow.Cancel</summary>
        public static string ActivationWindow_Cancel => TextStore.Get("License.ActivationWindow.Cancel");
        /// <summary>License.ActivationWindow.DeadlineTerm</summary>
        public static string ActivationWindow_DeadlineTerm(object a0, object a1) => TextStore.Format("License.ActivationWindow.DeadlineTerm", a0, a1);
        /// <summary>License.ActivationWindow.LicenseEnd</summary>
        public static string ActivationWindow_LicenseEnd(object a0, object a1) => TextStore.Format("License.ActivationWindow.LicenseEnd", a0, a1);
        /// <summary>License.ActivationWindow.PendingEnd</summary>
        public static string ActivationWindow_PendingEnd(object a0) => TextStore.Format("License.ActivationWindow.PendingEnd", a0);
        /// <summary>License.ActivationWindow.TrialExpiredOn</summary>
        public static string ActivationWindow_TrialExpiredOn(object a0) => TextStore.Format("License.ActivationWindow.TrialExpiredOn", a0);
        /// <summary>License.ActivationWindow.EntitlementInvalid</summary>
        public static string ActivationWindow_EntitlementInvalid => TextStore.Get("License.ActivationWindow.EntitlementInvalid");
        /// <summary>License.ActivationWindow.ForeignIssuer</summary>
        public static string ActivationWindow_ForeignIssuer => TextStore.Get("License.ActivationWindow.ForeignIssuer");
        /// <summary>License.ActivationWindow.NeedsUpdate</summary>
        public static string ActivationWindow_NeedsUpdate => TextStore.Get("License.ActivationWindow.NeedsUpdate");
        /// <summary>License.ActivationWindow.Superseded</summary>
        public static string ActivationWindow_Superseded => TextStore.Get("License.ActivationWindow.Superseded");
        /// <summary>License.ActivationWindow.OlderThanCurrent</summary>
        public static string ActivationWindow_OlderThanCurrent(object a0) => TextStore.Format("License.ActivationWindow.OlderThanCurrent", a0);
        /// <summary>License.ActivationWindow.OlderThanCurrentNoDate</summary>
        public static string ActivationWindow_OlderThanCurrentNoDate => TextStore.Get("License.ActivationWindow.OlderThanCurrentNoDate");
        /// <summary>License.ActivationWindow.UpdateInvalid</summary>
        public static string ActivationWindow_UpdateInvalid => TextStore.Get("License.ActivationWindow.UpdateInvalid");
        /// <summary>License.ActivationWindow.ExtensionMismatch</summary>
        public static string ActivationWindow_ExtensionMismatch => TextStore.Get("License.ActivationWindow.ExtensionMismatch");
        /// <summary>License.ActivationWindow.ActivationClosed</summary>
        public static string ActivationWindow_ActivationClosed(object a0) => TextStore.Format("License.ActivationWindow.ActivationClosed", a0);
        /// <summary>License.ActivationWindow.SeatLimit</summary>
        public static string ActivationWindow_SeatLimit(object a0) => TextStore.Format("License.ActivationWindow.SeatLimit", a0);
        /// <summary>License.Denied.Missing</summary>
        public static string Denied_Missing => TextStore.Get("License.Denied.Missing");
        /// <summary>License.Denied.TimeUncertain</summary>
        public static string Denied_TimeUncertain => TextStore.Get("License.Denied.TimeUncertain");
        /// <summary>License.Denied.RenewalRequired</summary>
        public static string Denied_RenewalRequired => TextStore.Get("License.Denied.RenewalRequired");
        /// <summary>License.Denied.RecoveryRequired</summary>
        public static string Denied_RecoveryRequired => TextStore.Get("License.Denied.RecoveryRequired");
        /// <summary>License.Denied.TrialExpired</summary>
        public static string Denied_TrialExpired => TextStore.Get("License.Denied.TrialExpired");
        /// <summary>License.Denied.Revoked</summary>
        public static string Denied_Revoked => TextStore.Get("License.Denied.Revoked");
        /// <summary>License.Denied.StateUnavailable</summary>
        public static string Denied_StateUnavailable => TextStore.Get("License.Denied.StateUnavailable");
        /// <summary>License.Denied.Unknown</summary>
        public static string Denied_Unknown => TextStore.Get("License.Denied.Unknown");
    }
}
