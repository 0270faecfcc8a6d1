/*
 * Pulls news items for a set of keywords from a remote SOAP social-media service one page at a
 * time and writes each item into a database through SQL templates. It also copies stream rows into
 * a list of tables, asks the service for a distributed URL and appends diagnostic text logs. Both
 * service methods build their client the same way: an optional fixed web proxy, the configured
 * URL, a SOAP auth header holding encrypted configured credentials and the caller's IP, and the
 * shared iTimeout. The database methods first set the shared fields gszConnectionString and
 * nDBEngine, then fill templates from strQueriesFilePath by string replacement, quoting text
 * values with SqlEscape.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using System.Data;
using System.Web.UI;
using System.Web.Services;
using System.Configuration;
using Newtonsoft.Json;
using OA.DB;
using evmeNia;
using System.Net;
using System.Data.SqlClient;

namespace midaLor
{
    /// <summary>
    /// Summary description for SM
    /// </summary>
    public partial class SM : System.Web.Services.WebService
    {
        /// <summary>
        /// Fetches page 1. If that first response holds neither "Not Found" nor "Bad Request", it
        /// loops: parse the page, insert each News node in a transaction for that page, move to the
        /// next page and fetch again. The loop ends on a page with no News nodes, which also stamps
        /// LAST_RUN_DT, or on a database error. Nothing is returned; failures show up only as audit
        /// entries and trace output.
        /// </summary>
        public void GetGroupNewsFeedResult(string strAutoId, string[] strKeyword, string strDate)
        {
            string sql = "";
            string szSQLOutcome = "";
            string szProxy = "";
            string szURL = "";
            string szResult = "";
            bool stop = false;
            string channel = string.Empty;
            string channelname = string.Empty;
            string newsid = string.Empty;
            string title = string.Empty;
            string description = string.Empty;
            string publish_date = string.Empty;
            string link_url = string.Empty;
            string date = string.Empty;
            string time = string.Empty;
            string insert_date = string.Empty;
            string totalrows = string.Empty;
            string szCurrentDate = DateTime.Now.ToShortDateString();
            string szGroupName = CommonObj.GetWebConfigValue("GROUPNAME", "0");
            string szLiveDB = CommonObj.GetWebConfigValue("FT_CONNECTION", "0");
            // DateTime.Parse uses the current culture. It runs before the try block, so a date
            // string it can't read throws straight to the caller instead of being audited.
            DateTime dtFromDate = DateTime.Parse(strDate);
            DateTime dtToDate = DateTime.Now;
            XmlDocument xml = new XmlDocument();
            XmlNodeList xnl;
            // Raised by one after each page that has News nodes, and passed to each following
            // service call.
            int nPageNo = 1;
            long nRecordCount = 0;
            long nMaxRecordCount = 0;
            string errorMsg = "";
            int nActionType = 0;
            int nErrCode = 0;

            // PROXYSWITCH must exist in appSettings, or ToString throws here before any work is
            // done.
            szProxy = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            SocialMedia.Service objSM = new SocialMedia.Service();
            SocialMedia.AuthHeader objAuthHeader = new SocialMedia.AuthHeader();
            OA.Security.ACLMain objACL = new OA.Security.ACLMain();
            // These shared fields are read by the DBAccess created for each page below.
            gszConnectionString = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            szURL = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            errorMsg = "Enter GetGroupNewsFeed";
            nActionType = 10;
            nErrCode = 0;


            // Only the exact text "ON" turns the proxy on. The true argument makes local addresses
            // bypass it.
            if (szProxy == "ON")
            {
                WebProxy myProxy = new WebProxy("http://203.0.113.10:8080", true);
                objSM.Proxy = myProxy;
                objSM.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            objSM.Url = szURL;
            // Both configured credentials pass through ACL_EncryptData before they go into the
            // SOAP header. The ACL object is disposed once the header is built.
            objAuthHeader.userName = objACL.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            objAuthHeader.passWord = objACL.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            // Forwards the IP address of whoever called this web service, not the IP of this
            // server.
            string szIP = HttpContext.Current.Request.UserHostAddress;
            objAuthHeader.ipAddress = szIP;
            Context.Trace.Write("url", szURL);
            objSM.AuthHeaderValue = objAuthHeader;
            objACL.Dispose();

            try
            {
                Context.Trace.Write("strAutoId", strAutoId);
                int pageType = 2;
                // SOAP client timeouts are in milliseconds, so SERVICE_TIMEOUT is read as
                // milliseconds.
                objSM.Timeout = iTimeout;
                // One Search object for each keyword, in the same order. An empty array sends no
                // keywords. A null array throws here and is audited by the outer catch.
                SocialMedia.Search[] arrKeywords = new SocialMedia.Search[strKeyword.Length];
                for (int i = 0; i < strKeyword.Length; i++)
                {
                    Context.Trace.Write("strKeyword", strKeyword[i]);
                    arrKeywords[i] = new SocialMedia.Search();
                    arrKeywords[i].Keyword = strKeyword[i];
                }
                    Context.Trace.Write("strGroupName", szGroupName);
                    Context.Trace.Write("dtToDate", dtToDate.ToString());
                    Context.Trace.Write("dtFromDate", dtFromDate.ToString());
                    Context.Trace.Write("nPageNo", nPageNo.ToString());
                                 sql = "";                    
                    // The record-count out values are received but nothing below reads them.
                    szResult = objSM.GetGroupNewsFeed(szGroupName, arrKeywords, nPageNo, dtFromDate, dtToDate, out nRecordCount, out nMaxRecordCount);
                    // A plain substring test on the raw text, made once, on the first response
                    // only.
                    if (!szResult.Contains("Not Found") && !szResult.Contains("Bad Request"))
                    {
                        // Steps 105 to 110 run outside the inner try. If a page fails to encode or
                        // parse, control jumps to the outer catch and the whole method ends, with
                        // no rollback needed because no transaction is open yet.
                        while (stop == false)
                        {
                            // Apostrophes are removed from the whole payload before parsing, so no
                            // stored field can contain one.
                            szResult = CommonObj.SpecialEncodeFormFieldData(szResult);
                            szResult = szResult.Replace("'", "");
                            Context.Trace.Write("xml", szResult);
                            // LoadXmlDoc returns null for an empty string. The next line then
                            // throws, which ends the method through the outer catch.
                            xml = LoadXmlDoc(szResult);
                            XmlNode root = xml.DocumentElement;
                            xnl = root.SelectNodes("News");

                            // Each page gets its own connection and transaction. A failure rolls
                            // back only the current page; pages already committed stay in the
                            // database.
                            DBAccess dbObject = new DBAccess(nDBEngine, gszConnectionString);
                            dbObject.BeignTransaction();
                            try
                            {
                            string insertqry = "";
                            Context.Trace.Write("in DB", "DB");
                            if (xnl.Count > 0)
                            {
                                // Example: page 1 with 20 News nodes gives 20 inserts, nPageNo
                                // becomes 2, the page commits and page 2 is fetched. A later page
                                // with no nodes sets stop, writes the run-date update and commits.
                                stop = false;
                                nPageNo++;
                                foreach (XmlNode xmlnd in xnl)
                                {
                                    if (xmlnd.SelectSingleNode("ROW") != null)
                                        channel = xmlnd.SelectSingleNode("ROW").InnerXml;
                                    else
                                        channel = "";

                                    // A missing element gives an empty string. InnerXml returns
                                    // the text still entity-escaped, so "&" is stored as "&amp;".
                                    if (xmlnd.SelectSingleNode("CHANNEL_ID") != null)
                                        channel = xmlnd.SelectSingleNode("CHANNEL_ID").InnerXml;
                                    else
                                        channel = "";

                                    if (xmlnd.SelectSingleNode("CHANNEL_NAME") != null)
                                        channelname = xmlnd.SelectSingleNode("CHANNEL_NAME").InnerXml;
                                    else
                                        channelname = "";

                                    if (xmlnd.SelectSingleNode("NEWS_ID") != null)
                                        newsid = xmlnd.SelectSingleNode("NEWS_ID").InnerXml;
                                    else
                                        newsid = "";

                                    if (xmlnd.SelectSingleNode("TITLE") != null)
                                        title = xmlnd.SelectSingleNode("TITLE").InnerXml;
                                    else
                                        title = "";

                                    if (xmlnd.SelectSingleNode("DESCRIPTION") != null)
                                        description = xmlnd.SelectSingleNode("DESCRIPTION").InnerXml;
                                    else
                                        description = "";

                                    // A text "EDT" zone is turned into an "-04:00" offset so that
                                    // DateTime.Parse accepts it. For example "10:00 EDT" becomes
                                    // "10:00 -04:00". The result is converted to local time and
                                    // formatted in the current culture. Text it can't parse throws
                                    // inside the inner try, which rolls the page back.
                                    if (xmlnd.SelectSingleNode("PUBLISHED_DATE") != null)
                                    {
                                        publish_date = xmlnd.SelectSingleNode("PUBLISHED_DATE").InnerXml;
                                        if (xmlnd.SelectSingleNode("PUBLISHED_DATE").InnerXml != "")
                                        {
                                            publish_date = publish_date.Replace("EDT", "-04:00");
                                            publish_date = DateTime.Parse(publish_date).ToString();
                                        }
                                    }
                                    else
                                        publish_date = "";

                                    if (xmlnd.SelectSingleNode("LINK_URL") != null)
                                        link_url = xmlnd.SelectSingleNode("LINK_URL").InnerXml;
                                    else
                                        link_url = "";

                                    if (xmlnd.SelectSingleNode("NEWS_DATE") != null)
                                        date = xmlnd.SelectSingleNode("NEWS_DATE").InnerXml;
                                    else
                                        date = "";

                                    if (xmlnd.SelectSingleNode("NEWS_TIME") != null)
                                        time = xmlnd.SelectSingleNode("NEWS_TIME").InnerXml;
                                    else
                                        time = "";

                                    // This value fills %ROW_INSERT_DATE%. It is reparsed and
                                    // reformatted in the current culture in the same way, but no
                                    // zone text is swapped.
                                    if (xmlnd.SelectSingleNode("SWITCHED_PUBLISHED_DATE") != null)
                                    {
                                        insert_date = xmlnd.SelectSingleNode("SWITCHED_PUBLISHED_DATE").InnerXml;
                                        if (xmlnd.SelectSingleNode("SWITCHED_PUBLISHED_DATE").InnerXml != "")
                                        {
                                            insert_date = DateTime.Parse(insert_date).ToString();
                                        }
                                    }
                                    else
                                        insert_date = "";

                                    if (xmlnd.SelectSingleNode("TOTALROWS") != null)
                                        totalrows = xmlnd.SelectSingleNode("TOTALROWS").InnerXml;
                                    else
                                        totalrows = "";

                                    string szTime_Stamp = DateTime.Now.ToString();
                                        // The template is read again from the queries file for
                                        // every item. Text fields go through SqlEscape; the two
                                        // dates and the timestamp are put in as formatted.
                                        // IS_DELETED is always 0 and the user, IP, checksum, site
                                        // and system fields are blank.
                                        sql = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_SM_NEWS");
                                        sql = sql.Replace("%NEWS_ID%", SqlEscape(newsid));
                                        sql = sql.Replace("%CHANNEL_ID%", SqlEscape(channel));
                                        sql = sql.Replace("%TITLE%", SqlEscape(title));
                                        sql = sql.Replace("%DESCRIPTION%", SqlEscape(description));
                                        sql = sql.Replace("%PUBLISHED_DATE%", publish_date);
                                        sql = sql.Replace("%LINK_URL%", SqlEscape(link_url));
                                        sql = sql.Replace("%ROW_INSERT_DATE%", insert_date);
                                        sql = sql.Replace("%IS_DELETED%", "0");
                                        sql = sql.Replace("%USER_ID%", "");
                                        sql = sql.Replace("%IP%", "");
                                        sql = sql.Replace("%CHECKSUM%", "");
                                        sql = sql.Replace("%TIME_STAMP%", szTime_Stamp);
                                        sql = sql.Replace("%SITE_ID%", "");
                                        sql = sql.Replace("%SYSTEM_ID%", "");
                                        sql = sql.Replace("%AUTO_ID%", SqlEscape(strAutoId));
                                        Context.Trace.Write("in DB 1", sql);
                                        dbObject.ExecCommand(sql);
                                    }

                                }
                                else
                                    stop = true;

                                // Inside this try, stop is only true when the page had no News
                                // nodes. The update therefore runs in the same transaction as that
                                // empty page, just before its commit.
                                if (stop == true)
                                {
                                // CONVERT style 101 reads mm/dd/yyyy, matching the MM/dd/yyyy
                                // format built here. %FT_LIVE% is replaced by the FT_CONNECTION
                                // setting, used as the database name.
                                sql = "UPDATE %FT_LIVE%.DBO.FT_NEWS_LK SET LAST_RUN_DT = CONVERT(varchar(10),'" + DateTime.Now.ToString("MM/dd/yyyy") + "',101) WHERE AUTO_ID = '"+ SqlEscape(strAutoId) +"'";
                                sql = sql.Replace("%FT_LIVE%", szLiveDB);
                                Context.Trace.Warn("UPDATE: " + sql);
                                Context.Trace.Write("in DB 2", sql);
                                    dbObject.ExecCommand(sql);
                            }
                            dbObject.CommitTranaction();
                        }
                        catch (Exception ex)
                        {
                            // Any insert or update error ends the paging loop, writes an audit
                            // entry with codes 901/913 and rolls back this page. A failure of the
                            // rollback itself is only written to the console.
                            stop = true;
                            Context.Trace.Write("errordb", ex.Message);
                            errorMsg = "GET News Feed ERROR for  " + strAutoId + ex.Message;
                            nActionType = 901;
                            nErrCode = 913;
                            CommonObj.SaveAuditInfo("News Feed", "", nActionType, nErrCode, errorMsg, "");
                            try
                            {
                                dbObject.RollBackTransaction();
                            }
                            catch (Exception exRollback)
                            {
                                if (dbObject.ConnectionString != null)
                                {
                                    Console.WriteLine("An exception of type " + exRollback.GetType() +
                                        " was encountered while attempting to roll back the transaction.");
                                }
                            }
                        }
                        finally
                        {
                            // Runs on both success and failure, so each page's connection is
                            // released before the next fetch.
                            dbObject.CleanUp();
                            dbObject.Dispose();
                        }

                            // The next page is fetched for the next iteration.
                            if (stop == false)
                            {
                                Context.Trace.Warn("strXML: " + szResult);
                                // Uses the nPageNo that was raised while the previous page was
                                // processed.
                                szResult = objSM.GetGroupNewsFeed(szGroupName, arrKeywords, nPageNo, dtFromDate, dtToDate, out nRecordCount, out nMaxRecordCount);
                            }

                        }
                    }

            }
            catch (Exception ex)
            {
                // Catches anything thrown outside the per-page try, such as service calls, parsing
                // or a null keyword array. The exception is not rethrown.
                errorMsg = ex.Message;
                errorMsg = "GET News Feed ERROR for  " + strAutoId + ex.Message;
                nActionType = 901;
                nErrCode = 913;
                CommonObj.SaveAuditInfo("News Feed", "", nActionType, nErrCode, errorMsg, "");
                Context.Trace.Write("error", ex.Message);
            }
        }
        /// <summary>
        /// Uses the FTUsersConnectionString setting, not the SM one. With szIndex "0" it loads the
        /// target table names for szAutoId into TableArray. Any other value reuses the names loaded
        /// by an earlier "0" call on the same instance. It then runs one insert for each table, all
        /// in a single transaction. On any error the whole set is rolled back and the exception
        /// goes no further.
        /// </summary>
        public void fnInsertStream(string szAutoId, string szSourceID, string szId, string szIndex)
        {
            string szSQLQuery = "";
            string szSQLQueryInsert = "";
            int i = 0;
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            if (szIndex == "0")
            {
                szSQLQuery = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_GROUPS_STREAMING");
                szSQLQuery = szSQLQuery.Replace("%AUTOID%", SqlEscape(szAutoId));
                DBReader dbReader = new DBReader(nDBEngine, gszConnectionString, false, szSQLQuery);

                // The array is sized from RecordsCount. The loop below assumes Read returns no
                // more rows than that count.
                TableArray = new string[dbReader.RecordsCount];

                while (dbReader.Read())
                {
                    TableArray[i] = dbReader.GetString(0);
                    i++;
                }
                dbReader.Dispose();
                dbReader.Close();
            }

            // With no table names, no connection is opened and nothing is written.
            if (TableArray.Length > 0)
            {
                DBAccess dbAccess = new DBAccess(nDBEngine, gszConnectionString);

                // The shared placeholders are filled once. Each loop pass then copies the result
                // and replaces only %TB%, so the base template stays unchanged from one table to
                // the next.
                szSQLQueryInsert = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_STREAMING_GP");
                szSQLQueryInsert = szSQLQueryInsert.Replace("%AUTO_ID%", SqlEscape(szAutoId));
                szSQLQueryInsert = szSQLQueryInsert.Replace("%ID%", SqlEscape(szId));
                szSQLQueryInsert = szSQLQueryInsert.Replace("%SOURCE_ID%", SqlEscape(szSourceID));

                dbAccess.BeignTransaction();
                try
                {
                    for (int j = 0; j < TableArray.Length; j++)
                    {
                        string szQuery = szSQLQueryInsert;
                        szQuery = szQuery.Replace("%TB%", TableArray[j]);
                        dbAccess.ExecCommand(szQuery);
                    }

                    dbAccess.CommitTranaction();
                }
                catch (Exception ex)
                {
                    dbAccess.RollBackTransaction();
                }

                dbAccess.Dispose();
            }
        }
        /// <summary>
        /// Doubles each single quote so that a value can sit inside a quoted SQL literal; for
        /// example it's becomes it''s. Null is passed through. String.Replace treats a null
        /// replacement as empty, so a null value becomes an empty placeholder.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Returns null for null or empty input and throws XmlException for malformed markup.
        /// Setting XmlResolver to null stops any external resources from being fetched while
        /// loading.
        /// </summary>
        public XmlDocument LoadXmlDoc(string strXML)
        {
            XmlDocument xmlDoc = null;
            if (strXML == null)
                return null;
            else if (strXML.Length == 0)
                return null;
            else
            {
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXML);
             return xmlDoc;
            }
        }

        /// <summary>
        /// Returns null for null or empty input. DTDs are parsed, but the null resolver keeps
        /// external ones from being loaded. XmlReader.Create treats its string argument as a URI or
        /// path to read from, not as markup.
        /// </summary>
        public static XmlDocument LoadDoc(string strXML)
        {
            XmlDocument xmlDoc = null;
            if (strXML == null)
                return null;
            else if (strXML.Length == 0)
                return null;
            else
            {
                xmlDoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Parse;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(strXML, settings))
                {
                    xmlDoc.Load(reader);
                }
                return xmlDoc;
            }
        }
        /// <summary>
        /// Builds the client the same way as the news method, then asks the service for a URL for
        /// the given service and source numbers. On any failure it writes an audit entry under
        /// "USER_SM" with action 10, error 0, and returns an empty string.
        /// </summary>
        public string fnGetDistributedServiceURL(int service, int source)
        {
            string szProxy = "";
            string szErrorMessage = "";
            string szURLOut = "";
            bool stop = false;
            string szURL = "";
            int nActionType = 0;
            int nErrCode = 0;
            string szResult = "";

            szProxy = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            SocialMedia.Service objSM = new SocialMedia.Service();
            SocialMedia.AuthHeader objAuthHeader = new SocialMedia.AuthHeader();
            OA.Security.ACLMain objACL = new OA.Security.ACLMain();
            szURL = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            nActionType = 10;
            nErrCode = 0;
            if (szProxy == "ON")
            {
                WebProxy myProxy = new WebProxy("http://203.0.113.10:8080", true);
                objSM.Proxy = myProxy;
                objSM.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            objSM.Url = szURL;
            objSM.Timeout = iTimeout;
            objAuthHeader.userName = objACL.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            objAuthHeader.passWord = objACL.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            string szIP = HttpContext.Current.Request.UserHostAddress;
            objAuthHeader.ipAddress = szIP;

            objSM.AuthHeaderValue = objAuthHeader;
            try
            {
                szResult = objSM.GetDistibutedServiceURL(service, source);
                objACL.Dispose();
            }
            catch (Exception ex)
            {
                szErrorMessage = "URL ERROR " + ex.Message;
                Context.Trace.Write("error", ex.Message);
                CommonObj.SaveAuditInfo("USER_SM", "0", nActionType, nErrCode, szErrorMessage, "");
            }
            return szResult;
        }
        /// <summary>
        /// Writes one block per call to LOGPATH\fnName.txt, so each function name has its own file.
        /// Logging is off only when ALLOWLOGS is exactly "0"; a missing key counts as on. The
        /// create and append branches write identical blocks.
        /// </summary>
        public void writeToFile(string scrName, string fnName, string strXML, string request, string message, string url)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["ALLOWLOGS"] != "0")
            {
                string szLogPath = System.Configuration.ConfigurationManager.AppSettings["LOGPATH"];
                if (!Directory.Exists(szLogPath))
                {
                    Directory.CreateDirectory(szLogPath);
                }
                string name = szLogPath + "\\" + fnName + ".txt";
                StreamWriter tw;
                if (!File.Exists(name))
                {
                    using (tw = File.CreateText(name))
                    {
                        tw.WriteLine("Date: " + DateTime.Now.ToShortDateString());
                        tw.WriteLine("Function: " + fnName);
                        tw.WriteLine("Screen Name: " + scrName);
                        tw.WriteLine("Service URL: " + url);
                        tw.WriteLine("Request Id: " + request);
                        tw.WriteLine("Message: " + message);
                        tw.WriteLine("=================================");
                        tw.WriteLine("XML");
                        tw.WriteLine(strXML);
                        tw.WriteLine("=================================");
                        tw.WriteLine(Environment.NewLine);
                        tw.WriteLine(Environment.NewLine);
                    }
                }
                else
                {
                    using (tw = File.AppendText(name))
                    {
                        tw.WriteLine("Date: " + DateTime.Now.ToShortDateString());
                        tw.WriteLine("Function: " + fnName);
                        tw.WriteLine("Screen Name: " + scrName);
                        tw.WriteLine("Service URL: " + url);
                        tw.WriteLine("Request Id: " + request);
                        tw.WriteLine("Message: " + message);
                        tw.WriteLine("=================================");
                        tw.WriteLine("XML");
                        tw.WriteLine(strXML);
                        tw.WriteLine("=================================");
                        tw.WriteLine(Environment.NewLine);
                        tw.WriteLine(Environment.NewLine);
                    }
                }
            }
        }
        /// <summary>
        /// Same file rules as writeToFile. Each block starts with a blank line, "From" holds the
        /// caller's value and "To" holds today's date. The page argument is not written.
        /// </summary>
        public void writeFacebookToFile(string scrName, string fnName, string strXML, string request, string message, string url, string from, string page)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["ALLOWLOGS"] != "0")
            {
                string szLogPath = System.Configuration.ConfigurationManager.AppSettings["LOGPATH"];
                if (!Directory.Exists(szLogPath))
                {
                    Directory.CreateDirectory(szLogPath);
                }
                string name = szLogPath + "\\" + fnName + ".txt";
                StreamWriter tw;
                if (!File.Exists(name))
                {
                    using (tw = File.CreateText(name))
                    {
                        tw.WriteLine(Environment.NewLine);
                        tw.WriteLine("From: " + from);
                        tw.WriteLine("To: " + DateTime.Now.ToShortDateString());
                        tw.WriteLine("Function: " + fnName);
                        tw.WriteLine("Screen Name: " + scrName);
                        tw.WriteLine("Service URL: " + url);
                        tw.WriteLine("Request Id: " + request);
                        tw.WriteLine("Message: " + message);
                        tw.WriteLine("=================================");
                        tw.WriteLine("XML");
                        tw.WriteLine(strXML);
                        tw.WriteLine("=================================");
                        tw.WriteLine(Environment.NewLine);
                        tw.WriteLine(Environment.NewLine);
                    }
                }
                else
                {
                    using (tw = File.AppendText(name))
                    {
                        tw.WriteLine(Environment.NewLine);
                        tw.WriteLine("From: " + from);
                        tw.WriteLine("To: " + DateTime.Now.ToShortDateString());
                        tw.WriteLine("Function: " + fnName);
                        tw.WriteLine("Screen Name: " + scrName);
                        tw.WriteLine("Service URL: " + url);
                        tw.WriteLine("Request Id: " + request);
                        tw.WriteLine("Message: " + message);
                        tw.WriteLine("=================================");
                        tw.WriteLine("XML");
                        tw.WriteLine(strXML);
                        tw.WriteLine("=================================");
                        tw.WriteLine(Environment.NewLine);
                        tw.WriteLine(Environment.NewLine);
                    }
                }
            }
        }
        /// <summary>
        /// Shared by all methods on the instance. The database methods overwrite
        /// gszConnectionString and nDBEngine with their own settings before each use.
        /// </summary>
        protected Common CommonObj = new Common();
        protected string gszConnectionString = "";
        protected int nDBEngine;
        /// <summary>
        /// Keeps the table names loaded by fnInsertStream between calls, which lets a later call
        /// with a non-"0" szIndex reuse them.
        /// </summary>
        private string[] TableArray;
        protected string FTSM_SCHEMA = ConfigurationManager.AppSettings["FTSM_SCHEMA"];
        protected string strQueriesFilePath = ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];
        protected string strSMQueriesFilePath = ConfigurationManager.AppSettings["SMQueriesFilePath"];
        /// <summary>
        /// Read when the service object is constructed. A missing or non-numeric SERVICE_TIMEOUT
        /// makes int.Parse throw, so no method can run.
        /// </summary>
        protected int iTimeout = int.Parse(ConfigurationManager.AppSettings["SERVICE_TIMEOUT"]);
    }
}
