/*
 * Records the outcome of a crawler call held in a Media object and reports it. SetAuditInfo fills
 * obj.Audit, which PostAuditToDB then reads without a null check, so it must run first.
 * PostAuditToDB fills the placeholders of an INSERT template taken from configuration, runs it,
 * and calls Notify if mail notification is switched on. Notify asks ComposeMail for up to two HTML
 * bodies, an issue mail and a performance mail, and sends each one that is not empty. GetSolrIDEx
 * builds a numeric ID from the clock and a counter, and the trace helpers write Media fields to
 * the ASP.NET request trace.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace evmeNia.Classes
{
    public partial class XMLProcessor
    {

        /// <summary>
        /// Builds the ID by joining the decimal digits of the elapsed milliseconds, the current
        /// millisecond component and nCountId, then parsing the result as a long. For example,
        /// timestamp 1234567890123, milli 45 and count 7 give "1234567890123457". A long holds at
        /// most 19 digits, so a large count can overflow and fall through to the catch below.
        /// </summary>
        public long GetSolrIDEx(string szFunctionId, int nCountId, string szQueueId)
        {
            DateTime now = DateTime.Now;

            // This reads DateTime.Now again, so milli can come from a slightly later instant than
            // the timestamp. It is not zero-padded: 5 ms adds "5", not "005", so the ID length
            // varies.
            int milli = DateTime.Now.Millisecond;

            // Local time minus the epoch, so the count follows the local clock rather than UTC.
            TimeSpan t = DateTime.Now - new DateTime(1970, 1, 1);

            // The cast drops the fractional milliseconds.
            var timestamp = (long)t.TotalMilliseconds;
           

            long n = 0;
           
            string strDupID = timestamp.ToString() + milli.ToString() + nCountId.ToString();
            HttpContext.Current.Trace.Warn("Unique ID Key", timestamp.ToString() + " " + milli.ToString() + " " + nCountId.ToString());

            try
            {
                // Convert.ToInt64 throws OverflowException when the joined digits exceed
                // long.MaxValue. That sends control to the catch.
                n = Convert.ToInt64(strDupID);
                HttpContext.Current.Trace.Warn("Unique ID Key long", n.ToString());
            }
            catch (Exception) {
                // As GetSolrID does, the ID is built once more without its middle part (milli).
                n = Convert.ToInt64(timestamp.ToString() + nCountId.ToString());
            }
            
            return n;

        }

        /// <summary>
        /// Creates obj.Audit on first use, then overwrites all four fields on every call, so only
        /// the last call's values reach PostAuditToDB and Notify.
        /// </summary>
        public void SetAuditInfo(Media obj, string errorcode, string remark, string errortype, string records)
        {
            if (obj.Audit == null)
                obj.Audit = new Audit();
            obj.Audit.Remark = remark;
            obj.Audit.ErrorCode = errorcode;
            obj.Audit.ErrorType = errortype;
            obj.Audit.Records = records;

            HttpContext.Current.Trace.Warn("SetAuditInfo", obj.Audit.ErrorCode + "_" + obj.Audit.Remark);
       }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted literal of the SQL
        /// template: "it's" becomes "it''s". Null stays null, and string.Replace with a null
        /// replacement removes the placeholder, leaving it empty.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
       
        public void PostAuditToDB(Media obj)
        {
            // Missing end dates are stamped with the current local time in the culture's default
            // format, so both DATEDIFF expressions below get two values. The dates are written
            // back to obj and are seen later by ComposeMail.
            if (obj.SrvEndDate == null || obj.SrvEndDate == "")
                obj.SrvEndDate = DateTime.Now.ToString();   
            if(obj.CallEndDate==null || obj.CallEndDate=="")
                obj.CallEndDate = DateTime.Now.ToString();

            OA.DB.DBAccess objDB = null;
              
            // The template is looked up by key from configuration. Each %NAME% token in it is
            // replaced in turn below.
            string strSQL = CONF.GetQueryFromXML("INSERT_SM_AUDIT");
 
            // The schema name goes in as configured, without quote doubling.
            strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);

            strSQL = strSQL.Replace("%AUTO_ID%", EscapeSqlValue(obj.Auto_ID));
            strSQL = strSQL.Replace("%MODULE_ID%", EscapeSqlValue(obj.ModuleID));
            strSQL = strSQL.Replace("%FUNCTION_ID%", EscapeSqlValue(obj.Function_ID));
            strSQL = strSQL.Replace("%ERROR_CODE%", EscapeSqlValue(obj.Audit.ErrorCode));
            // These calls run before the try block, so a null Records or ErrorType throws straight
            // to the caller and nothing is inserted.
            strSQL = strSQL.Replace("%NO_OF_REC%", EscapeSqlValue(obj.Audit.Records.ToString()));
            strSQL = strSQL.Replace("%IS_INT%", EscapeSqlValue(obj.Audit.ErrorType.ToString()));

            // For the three feed-type functions the SM_D_ID column takes Auto_ID. Every other
            // function uses Sm_d_ID.
            if (obj.Function_ID != FUNC_ID.NW_FEEDS && obj.Function_ID != FUNC_ID.TW_TWEETS_SH && obj.Function_ID != FUNC_ID.YT_FEEDS)
                strSQL = strSQL.Replace("%SM_D_ID%", EscapeSqlValue(obj.Sm_d_ID));
            else
            {
                strSQL = strSQL.Replace("%SM_D_ID%", EscapeSqlValue(obj.Auto_ID));
            }

            // The encoded remark is written back to obj.Audit, so Notify and ComposeMail later
            // show the encoded text. Calling this method twice on one object encodes it twice.
            obj.Audit.Remark = CommonObj.EncodeFormFieldData(obj.Audit.Remark);

            strSQL = strSQL.Replace("%REMARKS%", EscapeSqlValue(obj.Audit.Remark));

            strSQL = strSQL.Replace("%BF_INVOKE_DATE%", EscapeSqlValue(obj.SrvStartDate));
            strSQL = strSQL.Replace("%AF_INVOKE_DATE%", EscapeSqlValue(obj.SrvEndDate));

            // The token becomes a T-SQL DATEDIFF expression over the two quoted date strings, so
            // the database computes the seconds. It must be able to parse the string format
            // produced above.
            strSQL = strSQL.Replace("%DIFF_INVOKE_TIME%", "DATEDIFF(SECOND, '"+EscapeSqlValue(obj.SrvStartDate)+"', '"+EscapeSqlValue(obj.SrvEndDate)+"')");

            strSQL = strSQL.Replace("%BF_PROCESS_DATE%", EscapeSqlValue(obj.CallStartDate));
            strSQL = strSQL.Replace("%AF_PROCESS_DATE%", EscapeSqlValue(obj.CallEndDate));
            strSQL = strSQL.Replace("%DIFF_PROCESS_TIME%", "DATEDIFF(SECOND, '" + EscapeSqlValue(obj.CallStartDate) + "', '" + EscapeSqlValue(obj.CallEndDate) + "')");

            // DATA_ID depends on the function: retweets and album photos use Data_ID, and WHTS_DTL
            // uses "+" followed by Email and Screen_Name (Email "12" with Screen_Name "345" gives
            // "+12345"). Every other function gets the literal -1.
            if (obj.Function_ID == FUNC_ID.TW_RETWEETS || obj.Function_ID == FUNC_ID.VK_ALBUM_PHOTOS)
                strSQL = strSQL.Replace("%DATA_ID%", EscapeSqlValue(obj.Data_ID));
            else if (obj.Function_ID == FUNC_ID.WHTS_DTL)
                strSQL = strSQL.Replace("%DATA_ID%", EscapeSqlValue("+"+obj.Email + obj.Screen_Name));
            else
                strSQL = strSQL.Replace("%DATA_ID%", "-1");

            
            try
            {

                // Opens a connection for this one insert. The finally block disposes it whether or
                // not the insert succeeds.
                objDB = new OA.DB.DBAccess(CONF.APP_DBENGINE , CONF.APP_FTDBCON);     
                HttpContext.Current.Trace.Warn("strSQL " + strSQL);
                // If the insert throws, Notify is skipped. The empty catch then lets the method go
                // on to the final trace.
                objDB.ExecCommand(strSQL);
                if (CONF.APP_MAIL_NOTIFY == "1")
                {
                    Notify(obj);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (objDB != null)
                    objDB.Dispose();
            }
            
            // This traces the final SQL text even when the insert failed.
            HttpContext.Current.Trace.Warn("INSERT_SM_AUDIT", strSQL);

        }

        /// <summary>
        /// Writes ten identifying Media fields to the request trace as category and message pairs,
        /// for inspecting an object while debugging.
        /// </summary>
        public void TraceObject(Media obj)
        {

            HttpContext.Current.Trace.Warn("Sm_d_ID: ", obj.Sm_d_ID);
            HttpContext.Current.Trace.Warn("Auto_ID: "  , obj.Auto_ID );
            HttpContext.Current.Trace.Warn("Screen_Name: "  , obj.Screen_Name );
            HttpContext.Current.Trace.Warn("ModuleID: "  , obj.ModuleID );
            HttpContext.Current.Trace.Warn("Function_ID: "  , obj.Function_ID );
            HttpContext.Current.Trace.Warn("Data_ID: "  , obj.Data_ID );
            HttpContext.Current.Trace.Warn("Last_Run: "  , obj.Last_Run );
            HttpContext.Current.Trace.Warn("Last_Update: "  , obj.Last_Update );
            HttpContext.Current.Trace.Warn("DateTo: "  , obj.DateTo );
            HttpContext.Current.Trace.Warn("Email: "  , obj.Email  );

        }
        /// <summary>
        /// Like TraceObject, but also traces the call start and end dates and, when obj.Audit is
        /// set, its four fields. Notify calls it before composing any mail.
        /// </summary>
        public void TraceObjectAudit(Media obj)
        {

            HttpContext.Current.Trace.Warn("AUDIT Sm_d_ID: ", obj.CallStartDate);
            HttpContext.Current.Trace.Warn("AUDIT Sm_d_ID: ", obj.CallEndDate);
            HttpContext.Current.Trace.Warn("AUDIT Sm_d_ID: ", obj.Sm_d_ID);
            HttpContext.Current.Trace.Warn("AUDIT Auto_ID: ", obj.Auto_ID);
            HttpContext.Current.Trace.Warn("AUDIT Screen_Name: ", obj.Screen_Name);
            HttpContext.Current.Trace.Warn("AUDIT ModuleID: ", obj.ModuleID);
            HttpContext.Current.Trace.Warn("AUDIT Function_ID: ", obj.Function_ID);
            HttpContext.Current.Trace.Warn("AUDIT Data_ID: ", obj.Data_ID);
            HttpContext.Current.Trace.Warn("AUDIT Last_Run: ", obj.Last_Run);
            HttpContext.Current.Trace.Warn("AUDIT Last_Update: ", obj.Last_Update);
            HttpContext.Current.Trace.Warn("AUDIT DateTo: ", obj.DateTo);
            HttpContext.Current.Trace.Warn("AUDIT Email: ", obj.Email);
            if (obj.Audit != null)
            {
                HttpContext.Current.Trace.Warn("AUDIT Error Code: ", obj.Audit.ErrorCode);
                HttpContext.Current.Trace.Warn("AUDIT Error Type: ", obj.Audit.ErrorType);
                HttpContext.Current.Trace.Warn("AUDIT Records: ", obj.Audit.Records);
                HttpContext.Current.Trace.Warn("AUDIT Remark: ", obj.Audit.Remark);
            }
            
        }

        /// <summary>
        /// Replaces %A in both configured subject templates with ModuleID and Function_ID joined by
        /// an underscore: module "FB" and function "COUNT" give "FB_COUNT". It then sends the issue
        /// mail and the performance mail when ComposeMail returns a body for each.
        /// </summary>
        public void Notify(Media obj)
        {
            TraceObjectAudit(obj);
            HttpContext.Current.Trace.Warn("Notify");         
            Common objCommon = new Common();
            string body="";
            string subject = CONF.APP_MAIL_CRAWLER_SUBJECT;

            string subjectPerformance = CONF.APP_MAIL_CRAWLER_PERFORMANCE_SUBJECT;
            subject = subject.Replace("%A",obj.ModuleID+"_"+obj.Function_ID);
            subjectPerformance = subjectPerformance.Replace("%A", obj.ModuleID + "_" + obj.Function_ID);

            try
            {
                // Nothing is sent when Audit is null, which also keeps ComposeMail from
                // dereferencing it.
                if (obj.Audit != null)
                {
                    // The issue mail passes the audit ErrorType to Notifier, while the performance
                    // mail below always passes "0".
                    body = ComposeMail(obj, "I");
                    if (body != "")
                    new Notifier(CONF.APP_MAIL_CRAWLER_ID, CONF.APP_MAIL_CRAWLER_NAME, subject, CONF.APP_MAIL_CRAWLER_EVENT, obj.Audit.ErrorType).SendNotification(body);

                    body = ComposeMail(obj, "P");
                    if (body != "")
                        new Notifier(CONF.APP_MAIL_CRAWLER_ID, CONF.APP_MAIL_CRAWLER_NAME, subjectPerformance, CONF.APP_MAIL_CRAWLER_PERFORMANCE_EVENT, "0").SendNotification(body);
                }
            }
            catch (Exception ex)
            {
                
                // Both sends share one try, so an exception while composing or sending the issue
                // mail also skips the performance mail. The error is only traced.
                body = "";
                HttpContext.Current.Trace.Warn("Notify " + ex.ToString());
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns an HTML table body, or an empty string when no mail is due. mailType "I" builds
        /// the issue mail, "M" always returns empty, and any other value, such as "P", builds the
        /// performance mail.
        /// </summary>
        public string ComposeMail(Media obj, string mailType)
        {
            StringBuilder htmlBuilder = new StringBuilder();

            string htmlListItem = "";

            double timeOsint = 0;
            double timeEvmenia = 0;

            // Only CallEndDate is defaulted here, and the default is written back to obj.
            // SrvEndDate is expected to have been set by the caller.
            if(obj.CallEndDate==null || obj.CallEndDate=="")
                obj.CallEndDate = DateTime.Now.ToString();
            // If any date fails to parse, the catch leaves the remaining times at 0. For example,
            // if the service dates parse but a call date does not, timeOsint is set and
            // timeEvmenia stays 0. Service start 10:00:00 and end 10:00:42 give timeOsint 42.
            try {
                DateTime bf_call_invoke_date = Convert.ToDateTime(obj.SrvStartDate);
                DateTime af_call_invoke_date = Convert.ToDateTime(obj.SrvEndDate);
                var responseTime = af_call_invoke_date - bf_call_invoke_date;
                timeOsint = responseTime.TotalSeconds;

                DateTime bf_call_process_date = Convert.ToDateTime(obj.CallStartDate);
                DateTime af_call_process_date = Convert.ToDateTime(obj.CallEndDate);
                var responseTimeEvmenia = af_call_process_date - bf_call_process_date;
                timeEvmenia = responseTimeEvmenia.TotalSeconds;
            }
            catch (Exception ex) { }
            
            string link = "";

            // Two function IDs get a red marker appended after the function name in both mail
            // types.
            if (obj.Function_ID == FUNC_ID.FB_COUNT)
                link = "<span style='color:red; font-weight:bold'>(20)</span>";
            else if (obj.Function_ID == FUNC_ID.INST_PROFILEINFO)
                link = "<span style='color:red; font-weight:bold'>(66)</span>";

            HttpContext.Current.Trace.Warn("ERROR CODE " + obj.Audit.ErrorCode );

            if (mailType == "I")
            {
                // Every error code except these three produces an issue mail. For those three the
                // method returns an empty string.
                if (obj.Audit.ErrorCode != "0" && obj.Audit.ErrorCode != "20002" && obj.Audit.ErrorCode != "-9999")
                {
                    try
                    {
                        HttpContext.Current.Trace.Warn("ERROR EMAIL ");
                        // The Media values and the remark are concatenated into the markup as they
                        // are, without HTML encoding here.
                        htmlBuilder.Append("<table id='tblMeta'border='0' style='border-collapse: collapse; width: 100%; font-size: 10pt; font-family: tahoma'>\r\n\r\n" +
      "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
    "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7; width:10%'>SERVICE ISSUE</td></tr>\r\n\r\n" +          
                "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Module ID</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.ModuleID + "</td></tr>\r\n\r\n" +

                "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Function ID</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.Function_ID + link + "</td></tr>\r\n\r\n" +

                "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Screen Name</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.Screen_Name + "</td></tr>\r\n\r\n" +

                "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Auto ID</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.Auto_ID + "</td></tr>\r\n\r\n" +

                "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Evmenia Service</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.CallStartDate + "-"+ obj.CallEndDate +" (" + timeEvmenia + " Seconds)</td></tr>\r\n\r\n" +

                 "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>OSint Service</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.SrvStartDate + "-" + obj.SrvEndDate + " (" + timeOsint + " Seconds)</td></tr>\r\n\r\n" +
                      

                "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                      "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Description</td><td style='padding: 0.5%;  color: red'>" + obj.Audit.Remark + "</td></tr>");

                        htmlBuilder.Append("</table>");
                        htmlListItem = htmlBuilder.ToString();

                        HttpContext.Current.Trace.Warn("ERROR EMAIL " + htmlListItem);


                        // The returned body is the XMLEncodeMeta output, not the raw HTML traced
                        // just above.
                        htmlListItem = Utils.XMLEncodeMeta(htmlListItem);

                    }
                    catch (Exception ex1)
                    {
                        HttpContext.Current.Trace.Warn("ERROR " + ex1.ToString());
                    }
       
                }
            }
            else if (mailType != "M")
            {

                // The threshold is parsed with the current culture. This sits outside the try, so
                // a parse failure reaches Notify's catch.
                double minSeconds = double.Parse(CONF.APP_CRAWLER_DIFF_SEC.ToString());

                try
                {

                    // Only the service time is compared, and strictly. With a threshold of 30, a
                    // 30.0 s call sends nothing and a 30.5 s call builds the mail.
                    if (timeOsint > minSeconds)
                    { 

                    htmlBuilder.Append("<table id='tblMeta'border='0' style='border-collapse: collapse; width: 100%; font-size: 10pt; font-family: tahoma'>\r\n\r\n\r\n" +
"<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
    "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7; width:10%'>SERVICE PERFORMANCE</td></tr>\r\n\r\n" +
      "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                           "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Module ID</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.ModuleID + "</td></tr>\r\n\r\n" +

                           "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                           "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Function ID</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.Function_ID + link + "</td></tr>\r\n\r\n" +

                           "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                           "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Screen Name</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.Screen_Name + "</td></tr>\r\n\r\n" +

                             "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                                  "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>OSint Service</td><td style='padding: 0.5%;  color: #5f5f5f'>" + obj.SrvStartDate + "-" + obj.SrvEndDate + " (" + timeOsint + " Seconds)</td></tr>\r\n\r\n" +


                            "<tr style='border-top:1px solid #dcdcdc; border-bottom:1px solid #dcdcdc;font-weight:bold'>\r\n" +
                                  "<td style='padding: 0.5%;  color: #5f5f5f; background-color:#f2f5f7'>Description</td><td style='padding: 0.5%;  color: red'>Service is taking too much time to respond</td></tr>");

                    htmlBuilder.Append("</table>");
                    htmlListItem = htmlBuilder.ToString();
                    HttpContext.Current.Trace.Warn("PERFORMANCE EMAIL " + htmlListItem);


                    htmlListItem = Utils.XMLEncodeMeta(htmlListItem);

                        
                    }
                }
                catch (Exception ex2)
                {
                    HttpContext.Current.Trace.Warn("ERROR " + ex2.ToString());
                }

            }
           // Stays empty whenever the branch's condition fails or building the table threw.
           return htmlListItem;
        }
    }


   
}
