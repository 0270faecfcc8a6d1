/*
 * Runs a SOAP web method that, when the GetSocialMedia app setting is "1", triggers a fixed
 * sequence of SMSocial fetch calls chosen by objparam.Type, each passed objparam.AutoId. Type "1"
 * to "5" each select one group of calls (FB, TW, INST, YT, NW), and "0" runs all five groups in
 * that order. Every call sits in its own try/catch, so a failing step is logged to the audit store
 * through evmeNia.Common.SaveAuditInfo and to the ASP.NET trace, and the next step still runs.
 * Start and end audit entries bracket the work, and the audit ids written at the end depend on
 * which branches assigned them. Nothing is returned to the caller; the method's effect is whatever
 * the SMSocial calls and audit writes do.
 */
using OA.DB;
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Configuration;



namespace midaLor
{
    public partial class Main : System.Web.Services.WebService
    {

        /// <summary>
        /// EnableSession lets the method use ASP.NET session state, and the SoapHeader attribute
        /// has ASMX bind the incoming "Credentials" SOAP header to the Credentials member before
        /// the body runs. Its Field1 and Field3 are later passed as the first two SaveAuditInfo
        /// arguments. The header direction is In only, so nothing is written back to the client in
        /// a header.
        /// </summary>
        [WebMethod(Description = "Returns the Lists of Facebook posts", EnableSession = true)]
        [SoapHeader("Credentials", Direction = System.Web.Services.Protocols.SoapHeaderDirection.In)]
     
        public  void fnGetLiveSocialMedia(SearchParam objparam)
        {
            // Trace.Warn output is kept in the ASP.NET trace log, which shows it only when tracing
            // is enabled for the application or page.
            HttpContext.Current.Trace.Warn("Begin fnGetLiveSocialMedia: ");
            // A single SMSocial instance serves every fetch in the chosen case, and the calls on
            // it run one after another in the order written below.
            SMSocial objSM = new SMSocial();
            // The same Common instance writes the start, per-step and end audit entries for this
            // request.
            evmeNia.Common _evmeNia = new evmeNia.Common();
            HttpContext.Current.Trace.Warn("Start fnGetLiveSocialMedia");
            // AppSettings returns null when the key is absent, and null does not equal "1". A
            // missing key or any other value, such as "true" or " 1", skips every fetch, but the
            // start and end audit entries are still written.
            string szSMFlag = ConfigurationManager.AppSettings["GetSocialMedia"];
            string error = "";
            string logmessage = "";
            string sql = "";
            // sub_menu_id is set to 901 here and is reassigned only to 901 below, so every audit
            // entry from this method carries 901.
            int sub_menu_id = 901;
            // auditid starts at 911 for the start entry, and later branches overwrite it with 912.
            // The end entry reuses whatever value is current then. For example, with Type "3" and
            // both steps succeeding, no line sets 912, so the end entry is written with 911. With
            // Type "2" the success audit sets 912 first, so the end entry carries 912.
            int auditid = 911;
            // The start entry passes a literal method name and empty strings where later entries
            // pass Credentials.Field1 and Field3. So this entry does not read the SOAP header at
            // all, and it is written even when the feature flag is off.
            _evmeNia.SaveAuditInfo("fnGetLiveSocialMedia", "", sub_menu_id, auditid, "Start fnGetLiveSocialMedia", "");
            // This is an exact, case-sensitive string comparison against the configured value.
            if (szSMFlag == "1")
            {
                HttpContext.Current.Trace.Warn("GetSocialMedia 1");
                // The switch runs on the string objparam.Type and has no default. A null or
                // unlisted Type matches no case and falls straight to the end audit, doing no
                // fetch. If objparam itself is null, reading Type throws here, outside any try, so
                // the end audit and trace are not written.
                switch (objparam.Type)
                    {
                        // Type "1" runs the FB group in this order: PST, CNT, PH, then DTL. Each
                        // step has its own try/catch, so a failure in one step does not stop the
                        // ones after it.
                        case "1":
                            try
                            {
                                // Only the PST step in this group writes a success-path audit
                                // entry, and it does so before the fetch. If SaveAuditInfo throws
                                // here, fnGetFB_PST_ID is skipped and the catch logs the failure
                                // under the same step name.
                                HttpContext.Current.Trace.Warn("fnGetFB_PST_ID: " );
                                // The message concatenates VersionID, AppID and DeviceNo as given.
                                // Null members of objparam become empty text in the string rather
                                // than an error.
                                logmessage = "fnGetFB_PST_ID:  Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                // Here Credentials.Field1 and Field3 are read. A missing header
                                // makes this throw inside the try, so the failure is handled by
                                // the catch below.
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                objSM.fnGetFB_PST_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                // The catch writes this fixed text whatever the exception type, so
                                // the audit entry does not say why the step failed. The full
                                // exception text goes only to the trace, a few lines below.
                                error = "Profile does not exists";
                                // The step name at the front of the message tells apart which call
                                // failed, since every catch writes the same text with the same ids
                                // 901/912.
                                logmessage = "fnGetFB_PST_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                // This SaveAuditInfo call sits inside the catch, so an exception
                                // it raises is not caught by this method. It would end the request
                                // before later steps and the end audit.
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                // ex.ToString() includes the exception type, message and stack
                                // trace, which the audit entry above leaves out.
                                HttpContext.Current.Trace.Warn("fnGetFB_PST_ID: " + ex.ToString());
                            }

                            // The CNT step runs whether the PST step succeeded or failed, because
                            // the previous try/catch absorbed any exception.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetFB_CNT_ID: " );
                                // CNT, PH and DTL write audit entries only on failure. A
                                // successful call leaves only the trace line before it as
                                // evidence.
                                objSM.fnGetFB_CNT_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_CNT_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_CNT_ID: " + ex.ToString());
                            }

                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetFB_PH_ID: " );
                                objSM.fnGetFB_PH_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_PH_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_PH_ID: " + ex.ToString());
                            }

                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetFB_DTL_ID: " );
                                objSM.fnGetFB_DTL_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_DTL_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_DTL_ID: " + ex.ToString());
                            }
                            // The break ends case "1", so control goes to the end audit. The "0"
                            // case repeats these same FB steps on its own.
                            break;
                        // Type "2" runs the TW group in this order: PST, CNT, then RTW, each
                        // isolated in its own try/catch.
                        case "2":
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetTW_PST_ID: " );
                     
                                // As in the FB group, the success-path audit is written before the
                                // fetch, so this entry records an attempt, not a completed call.
                                logmessage = "fnGetTW_PST_ID:Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                objSM.fnGetTW_PST_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetTW_PST_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetTW_PST_ID: " + ex.ToString());
                            }

                            // This step runs regardless of the PST outcome and audits only on
                            // failure.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetTW_CNT_ID: ");
                                objSM.fnGetTW_CNT_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetTW_CNT_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetTW_CNT_ID: " + ex.ToString());
                            }

                            // This is the last TW step. Like CNT, it writes an audit entry only if
                            // it throws.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetTW_RTW_ID: ");
                                objSM.fnGetTW_RTW_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetTW_RTW_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetTW_RTW_ID: " + ex.ToString());
                            }
                            break;
                        // Type "3" runs two INST steps: User_DTL, then PH. Neither writes a
                        // success audit, so auditid becomes 912 only if one of them fails.
                        case "3":
                            try
                            {
                                // The trace label and the audit text for this step name
                                // fnGetINST_CNT_ID, while the call made is fnGetINST_User_DTL_ID.
                                // Logs for this step are found under the CNT label.
                                HttpContext.Current.Trace.Warn("fnGetINST_CNT_ID: ");
                                objSM.fnGetINST_User_DTL_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetINST_CNT_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetINST_CNT_ID: " + ex.ToString());
                            }

                            // PH runs even if the User_DTL step threw.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetINST_PH_ID: ");
                                objSM.fnGetINST_PH_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetINST_PH_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetINST_PH_ID: " + ex.ToString());
                            }
                            break;
                        // Type "4" makes a single call, fnGetYT_PST_ID. With no success audit, a
                        // successful run leaves auditid at 911 for the end entry.
                        case "4":
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetYT_PST_ID: ");
                                objSM.fnGetYT_PST_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetYT_PST_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetYT_PST_ID: " + ex.ToString());
                            }
                            break;
                        // Type "5" makes a single call, fnGetNW_FEEDS_ID, with the same
                        // failure-only auditing as Type "4".
                        case "5":
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetNW_FEEDS_ID: ");
                                objSM.fnGetNW_FEEDS_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetNW_FEEDS_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetNW_FEEDS_ID: " + ex.ToString());
                            }
                            break;
                        // Type "0" runs all eleven steps in this order: four FB, three TW, two
                        // INST, one YT and one NW, matching the order of cases "1" to "5". A
                        // failure in any step is logged, and the remaining steps still run.
                        case "0":
                            try
                            {
                                // Unlike case "1", this branch traces both before and after the
                                // call, and writes the success audit only after fnGetFB_PST_ID
                                // returns. So an audit entry here means the fetch completed
                                // without throwing.
                                HttpContext.Current.Trace.Warn("fnGetFB_PST_ID: " );
                                objSM.fnGetFB_PST_ID(objparam.AutoId);
                                HttpContext.Current.Trace.Warn("fnGetFB_PST_ID: " );
                          
                                logmessage = "fnGetFB_PST_ID: Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                // If this audit write throws after a successful fetch, the catch
                                // still logs a failure for the step, even though the fetch itself
                                // finished.
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_PST_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_PST_ID: " + ex.ToString());
                            }

                            // These FB steps mirror case "1": each is isolated in its own
                            // try/catch and audited only on failure.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetFB_CNT_ID: " );
                                objSM.fnGetFB_CNT_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_CNT_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_CNT_ID: " + ex.ToString());
                            }

                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetFB_PH_ID: " );
                                objSM.fnGetFB_PH_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_PH_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_PH_ID: " + ex.ToString());
                            }

                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetFB_DTL_ID: " );
                                objSM.fnGetFB_DTL_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetFB_DTL_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetFB_DTL_ID: " + ex.ToString());
                            }

                            // The TW PST step also audits after the call in this branch, so its
                            // success entry confirms completion rather than an attempt.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetTW_PST_ID: " );
                                objSM.fnGetTW_PST_ID(objparam.AutoId);
                                HttpContext.Current.Trace.Warn("fnGetTW_PST_ID: ");
                        
                                logmessage = "fnGetTW_PST_ID: Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetTW_PST_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetTW_PST_ID: " + ex.ToString());
                            }
                       

                            // This step runs whatever the earlier FB or TW steps did.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetTW_CNT_ID: ");
                                objSM.fnGetTW_CNT_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetTW_CNT_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetTW_CNT_ID: " + ex.ToString());
                            }

                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetTW_RTW_ID: ");
                                objSM.fnGetTW_RTW_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetTW_RTW_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetTW_RTW_ID: " + ex.ToString());
                            }
                            // The Instagram steps follow the Twitter ones directly.
                            try
                            {
                                // As in case "3", this step is traced and audited under the label
                                // fnGetINST_CNT_ID while calling fnGetINST_User_DTL_ID.
                                HttpContext.Current.Trace.Warn("fnGetINST_CNT_ID: ");
                                objSM.fnGetINST_User_DTL_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetINST_CNT_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetINST_CNT_ID: " + ex.ToString());
                            }

                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetINST_PH_ID: ");
                                objSM.fnGetINST_PH_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetINST_PH_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetINST_PH_ID: " + ex.ToString());
                            }

                            // The YT step runs after both INST steps, whatever their outcome.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetYT_PST_ID: ");
                                objSM.fnGetYT_PST_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetYT_PST_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetYT_PST_ID: " + ex.ToString());
                            }

                            // NW is the last step of the full run. Its failure is logged like the
                            // others, and control then reaches the break.
                            try
                            {
                                HttpContext.Current.Trace.Warn("fnGetNW_FEEDS_ID: ");
                                objSM.fnGetNW_FEEDS_ID(objparam.AutoId);
                            }
                            catch (Exception ex)
                            {
                                error = "Profile does not exists";
                                logmessage = "fnGetNW_FEEDS_ID:" + error + " and SQL=" + sql + " and Version ID=" + objparam.VersionID + " AppID=" + objparam.AppID + " Device Number = " + objparam.DeviceNo + " -- IPAD WS";
                                sub_menu_id = 901;
                                auditid = 912;
                                _evmeNia.SaveAuditInfo(Credentials.Field1, Credentials.Field3, sub_menu_id, auditid, logmessage, "");
                                HttpContext.Current.Trace.Warn("fnGetNW_FEEDS_ID: " + ex.ToString());
                            }



                            // This is the only exit from case "0"; control goes to the end audit
                            // below.
                            break;

                    }
            }
            // The end entry uses empty header values like the start entry, together with the
            // latest sub_menu_id and auditid. For example, the flag off or an unlisted Type gives
            // 901/911, and any branch that ran a success or failure audit gives 901/912. It is
            // skipped if an exception escaped earlier, such as one thrown by a SaveAuditInfo call
            // inside a catch.
            _evmeNia.SaveAuditInfo("fnGetLiveSocialMedia", "", sub_menu_id, auditid, "End fnGetLiveSocialMedia", "");
            // This closing trace line is written only when execution reaches the end normally. A
            // missing "End" line in the trace shows that an exception escaped the method.
            HttpContext.Current.Trace.Warn("End fnGetLiveSocialMedia");
        } //close webmethod
    }
}
