/*
 * Pulls Instagram user search results and user details, plus Twitter follower lists, from a remote
 * SOAP gateway for accounts chosen from the database. The web methods fill a query template with
 * placeholder values, read one row per account into parallel ArrayLists, then call a per-account
 * worker for each row. The Instagram workers build an authenticated Service client, call the
 * gateway, write the raw reply to a file, then insert each returned user in one transaction. That
 * transaction ends with a date stamp on FM_lK and a single commit. EscapeSqlLiteral doubles the
 * quotes in reply fields and ids placed inside quoted SQL literals.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using OA.DB;
using midaLor.SocialMedia;
using OA.Security;
using System.Net;

namespace midaLor
{
    public partial class SMSocial : SM
    {
        #region INSTAGRAM USERSRCH RETRIEVE
        /// <summary>
        /// Fetches Instagram user search results for one account page by page and stores each match
        /// in INST_DETAILS under strAutoId. Pages are requested with MAX_ID starting at 1, and
        /// MAX_ID rises by one after every page that held InstagramUsersMatch nodes. The first page
        /// with no matches ends the loop. Inserts from all pages and the final FM_lK date stamp
        /// share one transaction that is committed once, so an exception on page three also rolls
        /// back pages one and two.
        /// </summary>
        public void fnGetInstagramUserSRCH(string strScreenName, string strAutoId, string strEmail, string strMID, string accountNbr, string strSearchCriteria)
        {
            string szResponse = "";
            string szUpdateSql = "";
            string szXmlData = "";
            string szLogInfo = "";
            string szInsertSql = "";
            string szRetMsg = DateTime.Now.ToShortDateString();
            int I = 0;

            // Passed to fnErrorStatus as the source value in both failure paths of this method.
            string szSource = "1";      //INSTAGRAM
            XmlDocument doc = new XmlDocument();
            HttpContext.Current.Trace.Warn("Function: fnGetINSTPHByPage");
            XmlNodeList searchesnodeList;


            string szXMLError = "";
            int nPageCount = 0;

            int nRecordCount = 0;

            HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            //PROXY USES
            string proxyValue;
            // This runs before the try block, and AppSettings returns null for a missing key, so a
            // missing PROXYSWITCH setting throws straight to the caller instead of reaching the
            // catch below.
            proxyValue = System.Configuration.ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();


            OA.DB.DBAccess objDB = null;
            Service ssrv = new Service();
            AuthHeader auth = new AuthHeader();
            ACLMain objAcl = new ACLMain();

            long APICallsUsed = 0;
            long OCOLIMIT = 0;
            // Page number sent to the gateway. It also tells the empty-page branch whether any
            // page has matched yet: it is still 1 only if none has.
            int MAX_ID = 1;

            // Loop stop flag. The empty-page branch sets it, and so does the inner catch after a
            // rollback.
            bool blprocess = false;

            // These instance fields are handed to DBAccess below. Every entry point in this class
            // reassigns them before use, so they hold whatever the most recent caller set.
            this.gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];

            // int.Parse throws when the configured DATABASEENGINE value is not an integer, and
            // this also runs outside the try block.
            this.nDBEngine = int.Parse(this.CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            string szURL = "";
            string szConnection = "";

            // The gateway address, applied to ssrv.Url below.
            szURL = this.CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            szConnection = this.CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            szXMLError = "Enter SM INSN";
            nPageCount = 10;
            nRecordCount = 0;

            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);

            // The comparison is exact and case-sensitive, so any value other than "ON", including
            // "on", leaves the client without an explicit proxy.
            if (proxyValue == "ON")
            {
                WebProxy wpy = new WebProxy("http://10.64.60.42:8080", true);
                ssrv.Proxy = wpy;
                // DefaultCredentials carries the security context of the running process, so the
                // proxy sees the application pool identity.
                ssrv.Proxy.Credentials = CredentialCache.DefaultCredentials;

            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);

            ssrv.Url = szURL;

            // Both header values are encrypted with objAcl before they are sent. objAcl is
            // disposed right after the header is attached, so any further encryption has to happen
            // before that Dispose call.
            auth.userName = objAcl.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            auth.passWord = objAcl.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());

            // The caller's request address travels in the header with the credentials. This line
            // and the Trace calls need HttpContext.Current, so the method works only inside a web
            // request.
            string strIPAddress = HttpContext.Current.Request.UserHostAddress;
            auth.ipAddress = strIPAddress;

            HttpContext.Current.Trace.Write("url", szURL);
            ssrv.AuthHeaderValue = auth;
            objAcl.Dispose();
            try
            {
                
                int transactionIsolationLevel = 2;
                ssrv.Timeout = iTimeout;
                string twt = "";
                string frni = "";

                ResponseResult objResult = new ResponseResult();

                // The timestamps taken around the call go to writeToFile with the reply. The file
                // key is the screen name and auto id joined by an underscore, for example
                // "someuser_42".
                var tWSCall = DateTime.Now.ToString();
                szResponse = ssrv.ObtainInstagramUserSearch(strScreenName, MAX_ID, strSearchCriteria, out APICallsUsed, out OCOLIMIT);
                var tWSReturn = DateTime.Now.ToString();
                // The reply is written before any check, so error-text and empty replies are
                // recorded too. Later pages fetched inside the loop are not written.
                writeToFile(strScreenName + "_" + strAutoId, "INST_USER_SRCH", szResponse, "---", "---", ssrv.Url, tWSCall, tWSReturn);

                // The connection opens only after the first reply arrives. The transaction begun
                // here spans every page and ends at the commit in the error branch, the commit
                // after the date stamp, or the rollback in the inner catch.
                objDB = new OA.DB.DBAccess(this.nDBEngine, this.gszConnectionString);
                objDB.BeignTransaction();

                // These substring checks are how the gateway signals failure, since it returns
                // error text in place of XML. szResponse.Contains runs before the null test, so a null
                // reply throws here and is caught by the outer handler rather than reaching
                // fnErrorStatus.
                if (szResponse.Contains("No response from instagram") || szResponse.Contains("Logged errorId =") || 
                    szResponse.Contains("Bad Request") || szResponse.Contains("Not Found") || szResponse == "" ||
                    szResponse == null)
                {
                    
                    // fnErrorStatus receives objDB, so its status write joins the open
                    // transaction, and the commit right after it closes that transaction.
                    fnErrorStatus(objDB, "INST_SRCH_ST_ID", strMID, szSource);
                    objDB.CommitTranaction();
                }
                else
                {
                   if (szResponse != "" && szResponse != null)
                   {
                       while (!blprocess)
                       {
                           // Each pass re-encodes and re-parses szResponse, so the reply fetched at the
                           // end of the previous pass is what this pass reads.
                           szResponse = CommonObj.SpecialEncodeFormFieldData(szResponse);
                           // A reply that does not parse throws into the inner catch, which rolls
                           // back and stops the loop.
                           doc = LoadXmlDoc(szResponse);
                           XmlNode root = doc.DocumentElement;
                           HttpContext.Current.Trace.Write("xml", szResponse);

                           try
                           {
                               string INSTAGRAM_USER_ID = "";
                               string INSTAGRAM_ID = "";
                               string USER_NAME = "";
                               string FULL_NAME = "";
                               string USER_DESC = "";
                               string PROFL_IMG_URL = "";
                               string USER_WEBSITE = "";
                               string USER_MEDIA_CNT = "";
                               string USER_FLWR_CNT = "";
                               string USER_FLWING_CNT = "";
                               string USERS_REC_ID = "";
                               // SelectNodes is relative to the root element, so only
                               // InstagramUsersMatch elements that are direct children of the root
                               // count as matches.
                               searchesnodeList = root.SelectNodes("InstagramUsersMatch");
                               HttpContext.Current.Trace.Write("nodeList.Count= ", searchesnodeList.Count.ToString());

                               if (searchesnodeList.Count > 0)
                               {
                                   //Initial processing of scrape
                                   MAX_ID++;
                                   // A page with matches has just raised MAX_ID. For example, page
                                   // 1 with matches sets MAX_ID to 2, and the fetch at the end of
                                   // this pass asks for page 2.
                                   blprocess = false;

                                   // LOOP FOR GETTING DATA
                                   foreach (XmlNode matchedUsers in searchesnodeList)
                                   {
                                       // Each field is reassigned from the child element's
                                       // InnerXml or set to an empty string, so a missing element
                                       // never carries the previous user's value into this row.
                                       // InnerXml keeps any markup nested in the element as text.
                                       if (matchedUsers.SelectSingleNode("INSTAGRAM_USER_ID") != null)
                                           INSTAGRAM_USER_ID = matchedUsers.SelectSingleNode("INSTAGRAM_USER_ID").InnerXml;
                                       else
                                           INSTAGRAM_USER_ID = "";

                                       if (matchedUsers.SelectSingleNode("INSTAGRAM_ID ") != null)
                                           INSTAGRAM_ID = matchedUsers.SelectSingleNode("INSTAGRAM_ID").InnerXml;
                                       else
                                           INSTAGRAM_ID = "";

                                       if (matchedUsers.SelectSingleNode("USER_NAME") != null)
                                           USER_NAME = matchedUsers.SelectSingleNode("USER_NAME").InnerXml;
                                       else
                                           USER_NAME = "";

                                       if (matchedUsers.SelectSingleNode("FULL_NAME") != null)
                                           FULL_NAME = matchedUsers.SelectSingleNode("FULL_NAME").InnerXml;
                                       else
                                           FULL_NAME = "";

                                       if (matchedUsers.SelectSingleNode("DESCRIPTION") != null)
                                           USER_DESC = matchedUsers.SelectSingleNode("DESCRIPTION").InnerXml;
                                       else
                                           USER_DESC = "";

                                       if (matchedUsers.SelectSingleNode("PROFILE_PICTURE_URL") != null)
                                           PROFL_IMG_URL = matchedUsers.SelectSingleNode("PROFILE_PICTURE_URL").InnerXml;
                                       else
                                           PROFL_IMG_URL = "";

                                       if (matchedUsers.SelectSingleNode("WEBSITE") != null)
                                           USER_WEBSITE = matchedUsers.SelectSingleNode("WEBSITE").InnerXml;
                                       else
                                           USER_WEBSITE = "";

                                       if (matchedUsers.SelectSingleNode("MEDIA_COUNT") != null)
                                           USER_MEDIA_CNT = matchedUsers.SelectSingleNode("MEDIA_COUNT").InnerXml;
                                       else
                                           USER_MEDIA_CNT = "";

                                       if (matchedUsers.SelectSingleNode("FOLLOWERS_COUNT") != null)
                                           USER_FLWR_CNT = matchedUsers.SelectSingleNode("FOLLOWERS_COUNT").InnerXml;
                                       else
                                           USER_FLWR_CNT = "";

                                       if (matchedUsers.SelectSingleNode("FOLLOWING_COUNT") != null)
                                           USER_FLWING_CNT = matchedUsers.SelectSingleNode("FOLLOWING_COUNT").InnerXml;
                                       else
                                           USER_FLWING_CNT = "";

                                       if (matchedUsers.SelectSingleNode("USERS_RECORD_ID") != null)
                                           USERS_REC_ID = matchedUsers.SelectSingleNode("USERS_RECORD_ID").InnerXml;
                                       else
                                           USERS_REC_ID = "";

                                       // The guard keys on INSTAGRAM_USER_ID plus auto_id.
                                       // Rerunning the search for the same account, or meeting the
                                       // same user on two pages, adds no second row, because
                                       // earlier inserts in this transaction are already visible
                                       // to it.
                                       string[] insertData = new string[35];
                                       insertData[0] = "IF NOT EXISTS (select INSTAGRAM_USER_ID from ";
                                       // FTSM_SCHEMA is placed directly before the table name, so
                                       // it must carry its own trailing separator, for example
                                       // "dbo." giving "dbo.INST_DETAILS".
                                       insertData[1] = FTSM_SCHEMA;
                                       insertData[2] = "INST_DETAILS where INSTAGRAM_USER_ID ='";
                                       insertData[3] = EscapeSqlLiteral(INSTAGRAM_USER_ID);
                                       insertData[4] = "' and auto_id = '";
                                       insertData[5] = EscapeSqlLiteral(strAutoId);
                                       insertData[6] = "')  INSERT INTO ";
                                       insertData[7] = FTSM_SCHEMA;
                                       // The column list and the value slots below must stay in
                                       // the same order. Adding a column means adding two slots
                                       // and enlarging the array from 35.
                                       insertData[8] = "INST_DETAILS(INSTAGRAM_USER_ID,INSTAGRAM_ID,USER_NAME,FULL_NAME,DESCR,PROF_PIC_URL, " +
                                                       "WEBSITE,MEDIA_COUNT,FOLLOWERS_COUNT,FOLLOWING_COUNT,USERS_RECORD_ID,TRAN_DATE,AUTO_ID) VALUES('";
                                       insertData[9] = EscapeSqlLiteral(INSTAGRAM_USER_ID);
                                       // The N prefix makes each following literal a Unicode
                                       // string in SQL Server, so non-Latin names and descriptions
                                       // keep their characters. The first value, the user id, has
                                       // no prefix.
                                       insertData[10] = "',N'";
                                       insertData[11] = EscapeSqlLiteral(INSTAGRAM_ID);
                                       insertData[12] = "',N'";
                                       insertData[13] = EscapeSqlLiteral(USER_NAME);
                                       insertData[14] = "',N'";
                                       insertData[15] = EscapeSqlLiteral(FULL_NAME);
                                       insertData[16] = "',N'";
                                       insertData[17] = EscapeSqlLiteral(USER_DESC);
                                       insertData[18] = "',N'";
                                       insertData[19] = EscapeSqlLiteral(PROFL_IMG_URL);
                                       insertData[20] = "',N'";
                                       insertData[21] = EscapeSqlLiteral(USER_WEBSITE);
                                       insertData[22] = "',N'";
                                       // The counts are stored as quoted text exactly as the reply
                                       // gave them, with an empty string when the element was
                                       // absent.
                                       insertData[23] = EscapeSqlLiteral(USER_MEDIA_CNT);
                                       insertData[24] = "',N'";
                                       insertData[25] = EscapeSqlLiteral(USER_FLWR_CNT);
                                       insertData[26] = "',N'";
                                       insertData[27] = EscapeSqlLiteral(USER_FLWING_CNT);
                                       insertData[28] = "',N'";
                                       insertData[29] = EscapeSqlLiteral(USERS_REC_ID);
                                       // The date is formatted as MM/dd/yyyy, which is exactly ten
                                       // characters and fits varchar(10). Style 101 is SQL
                                       // Server's mm/dd/yyyy style, matching that format.
                                       insertData[30] = "',CONVERT(varchar(10),'";
                                       insertData[31] = System.DateTime.Now.ToString("MM/dd/yyyy");
                                       insertData[32] = "',101),'";
                                       insertData[33] = EscapeSqlLiteral(strAutoId);
                                       insertData[34] = "')";
                                       // string.Concat joins the slots in index order and treats a
                                       // null slot as an empty string.
                                       szInsertSql = string.Concat(insertData);
                                       HttpContext.Current.Trace.Write("in DB 1", szInsertSql);
                                       // The row stays uncommitted until the date stamp commits
                                       // the whole run.
                                       objDB.ExecCommand(szInsertSql);
                                   }
                               }
                               else
                               {
                                   // If MAX_ID is still 1, the very first page had no matches, so
                                   // the account gets the error status. After at least one page
                                   // with matches, an empty page simply marks the end of the
                                   // results.
                                   if (MAX_ID <= 1)
                                       fnErrorStatus(objDB, "INST_SRCH_ST_ID", strMID, szSource);

                                   // Ends the loop once this pass has stamped and committed.
                                   blprocess = true;
                               }

                               if (blprocess)
                               {
                                   //STATUS UPDATE
                                       HttpContext.Current.Trace.Warn("UPDATE: " + szUpdateSql);
                                       // The stamp is written even when fnErrorStatus ran just
                                       // above. Both writes go into the same transaction as all
                                       // earlier inserts, so the following commit makes them
                                       // permanent together.
                                       szUpdateSql = "UPDATE FM_lK SET INST_SRCH_LAST_UP = CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101) WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "'";
                                       HttpContext.Current.Trace.Write("in DB 2", szUpdateSql);
                                       objDB.ExecCommand(szUpdateSql);
                                       objDB.CommitTranaction();

                               }


                               if (!blprocess)
                               {
                                   HttpContext.Current.Trace.Warn("strXML: " + szResponse);
                                   // The next page uses the raised MAX_ID. Its reply goes straight
                                   // to the parse at the top of the loop, without writeToFile or
                                   // the error-text tests applied to the first reply.
                                   szResponse = ssrv.ObtainInstagramUserSearch(strScreenName, MAX_ID, strSearchCriteria, out APICallsUsed, out OCOLIMIT);
                               }
                           }
                           catch (Exception ex)
                           {
                               // Any exception while parsing, inserting or fetching a later page
                               // lands here. Setting blprocess ends the loop after this pass.
                               HttpContext.Current.Trace.Write("errordb", ex.Message);
                               szLogInfo = "GETINST ERROR for inst New 1  " + strScreenName + ex.Message;

                               nPageCount = 901;
                               nRecordCount = 913;
                               blprocess = true;

                               try
                               {
                                   // This discards every insert from this run, including earlier
                                   // pages, and any status write made by fnErrorStatus.
                                   objDB.RollBackTransaction();
                               }
                               catch (Exception ex2)
                               {
                                   // A failed rollback is caught here so it stays inside the loop.
                                   // blprocess is already true, so the method still ends normally.
                                   HttpContext.Current.Trace.Warn(ex2.ToString());
                                   // Handle the exception that the transaction failed to roll back.
                                   if (objDB.ConnectionString != null)
                                   {
                                       Console.WriteLine("An exception of type " + ex2.GetType() +
                                           " was encountered while attempting to roll back the transaction.");
                                   }
                               }
                           }
                       }
                   }
                }
            }
            #region EXCEPTION
            catch (Exception ex)
            {
                // Exceptions from the first gateway call, the connection, fnErrorStatus or the
                // error-branch commit end here. They are only traced and kept in locals, so the
                // method returns normally to its caller.
                szXMLError = ex.Message;
                szLogInfo = "GETINS ERROR for INSTb New 2  " + strScreenName + ex.Message;
                nPageCount = 901;
                nRecordCount = 913;
                HttpContext.Current.Trace.Write("error", ex.Message);
            }
            #endregion
            finally
            {
                // objDB stays null when the failure happens before the connection is created, so
                // cleanup is skipped in that case.
                if (objDB != null)
                {
                    // CleanUp runs before Dispose on every path that created the connection,
                    // including after a commit or rollback.
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }
        }
        #endregion
        #region INSTAGRAM USERDTL RETRIEVE
        /// <summary>
        /// Batch web method that refreshes Instagram user details for every account the detail
        /// query selects. It returns "1" when the account list was read, or the exception message
        /// when reading failed.
        /// </summary>
        [WebMethod]
        public string fnGetINST_User_DTL()
        {
            string szSQL = "";
            string szLastUpDate = "";

            this.gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            this.nDBEngine = int.Parse(this.CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            // getCriteria's result replaces %%CRITERIA%%. An empty id means no single account is
            // singled out.
            string strCriteria = getCriteria(strInstanceID, "66", "");

            ArrayList scrnName = new ArrayList();
            ArrayList lastUpd = new ArrayList();
            ArrayList MID = new ArrayList();
            ArrayList accnt = new ArrayList();
            ArrayList arrsrchCrit = new ArrayList();

            // A fallback date for rows whose last-update column is null or empty.
            szLastUpDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");

            DBReader dbReader = null;
            // The query text comes from the XML query file under this key, and each placeholder is
            // filled by plain text substitution. An empty %%IDCOND%% leaves the query unfiltered
            // by id. %%DT%% is 1 here and 0 in the by-id method.
            szSQL = evmeNia.Common.GetQueryFromXML(this.strSMQueriesFilePath, "SELECT_SM_INST_ID_DTL");
            szSQL = szSQL.Replace("%%IDCOND%%", "");
            szSQL = szSQL.Replace("%%DT%%", "1");
            szSQL = szSQL.Replace("%%FTSM%%", FTSM_SCHEMA);
            szSQL = szSQL.Replace("%%CRITERIA%%", strCriteria);
            szSQL = szSQL.Replace("%%CNTR%%", fnByCountryCriteria(""));
            int nRowsCount = 0;

            try
            {
                // RecordsCount is read before the loop and later decides between the empty branch
                // and the per-account calls.
                dbReader = new DBReader(this.nDBEngine, this.gszConnectionString, false, szSQL, 0, null);
                nRowsCount = dbReader.RecordsCount;

                while (dbReader.Read())
                {

                    // Every list gains one entry per row, so the same index in all five lists
                    // refers to the same row. Columns 0 and 4 are read without the null test
                    // applied to columns 1 to 3.
                    scrnName.Add(dbReader.GetString(0));
                    //ONLY FOR RECORDS THAT HAS NO LAST UPDATED ACTIVITY
                    if ((!dbReader.IsDBNull(1)) && (dbReader.GetString(1) != ""))
                        lastUpd.Add(dbReader.GetString(1));
                    else
                        lastUpd.Add(szLastUpDate);
                    if ((!dbReader.IsDBNull(2)) && dbReader.GetString(2) != "")
                        MID.Add(dbReader.GetString(2));
                    else
                        MID.Add(string.Empty);
                    if ((!dbReader.IsDBNull(3)) && dbReader.GetString(3) != "")
                        accnt.Add(dbReader.GetString(3));
                    else
                        accnt.Add(string.Empty);
                    arrsrchCrit.Add(dbReader.GetString(4));
                }

            }
            catch (Exception ex)
            {
                // The reader failure becomes the web method's return value in place of "1". The
                // finally block still closes the reader before the method returns.
                HttpContext.Current.Trace.Write("XML=", ex.Message);

                string strXMLError = "Enter SM INSTAGRAM";
                int nPageCount = 10;
                int nRecordCount = 0;
                return ex.Message;
            }
            finally
            {
                if (dbReader != null)
                    dbReader.Close();
            }

            // With no rows, ProcessRecEmpty records the empty result under the INST_DTL_ST_ID
            // status key instead of calling any worker.
            if (nRowsCount == 0)
            {
                ProcessRecEmpty("INST_DTL_ST_ID", "", "0", "INST PHOTO");
            }
            else
            {
                // Column 3 is passed as strAutoId, while email and accountNbr are sent empty. Each
                // worker makes its own gateway call and transaction, and it catches errors raised
                // inside its try. A config or request failure before that try, though, propagates
                // here and stops the remaining accounts.
                for (int iScounter = 0; iScounter < scrnName.Count; iScounter++)
                {
                    HttpContext.Current.Trace.Write("Instagram=", scrnName[iScounter].ToString());

                    fnGetInstagramUserDTL(scrnName[iScounter].ToString(), accnt[iScounter].ToString(),
                           "", MID[iScounter].ToString(), "", arrsrchCrit[iScounter].ToString());
                }
            }
            // The result does not reflect whether the per-account calls stored anything.
            return "1";
        }

        //INSTAGRAM RETRIEVE BY ID
        [WebMethod]
        public string fnGetINST_User_DTL_ID(string strId)
        {
            string szSQL = "";
            string szLastUpDate = "";

            this.gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            this.nDBEngine = int.Parse(this.CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

          
            HttpContext.Current.Trace.Warn("Start fnGetINST_User_DTL_ID");

            ArrayList scrnName = new ArrayList();
            ArrayList lastUpd = new ArrayList();
            ArrayList MID = new ArrayList();
            ArrayList accnt = new ArrayList();
            ArrayList arrsrchCrit = new ArrayList();

            szLastUpDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");

            DBReader dbReader = null;

            szSQL = evmeNia.Common.GetQueryFromXML(this.strSMQueriesFilePath, "SELECT_SM_INST_ID_DTL");
            // For example, strId "42" adds " AND FM.AUTO_ID = '42'". The same id is also passed to
            // getCriteria and fnByCountryCriteria.
            szSQL = szSQL.Replace("%%IDCOND%%", " AND FM.AUTO_ID = '" + EscapeSqlLiteral(strId) + "'");
            szSQL = szSQL.Replace("%%DT%%", "0");
            szSQL = szSQL.Replace("%%FTSM%%", FTSM_SCHEMA);
            szSQL = szSQL.Replace("%%CRITERIA%%", getCriteria(strInstanceID, "66", strId));
            szSQL = szSQL.Replace("%%CNTR%%", fnByCountryCriteria(strId));

            // The fully substituted query is traced so the filter for this id can be checked.
            HttpContext.Current.Trace.Warn("SELECT_SM_INST_ID_DTL: " + szSQL);
            int nRowsCount = 0;
            try
            {
                dbReader = new DBReader(this.nDBEngine, this.gszConnectionString, false, szSQL, 0, null);
                nRowsCount = dbReader.RecordsCount;

                while (dbReader.Read())
                {

                    scrnName.Add(dbReader.GetString(0));
                    //ONLY FOR RECORDS THAT HAS NO LAST UPDATED ACTIVITY
                    if ((!dbReader.IsDBNull(1)) && (dbReader.GetString(1) != ""))
                        lastUpd.Add(dbReader.GetString(1));
                    else
                        lastUpd.Add(szLastUpDate);
                    if ((!dbReader.IsDBNull(2)) && dbReader.GetString(2) != "")
                        MID.Add(dbReader.GetString(2));
                    else
                        MID.Add(string.Empty);
                    if ((!dbReader.IsDBNull(3)) && dbReader.GetString(3) != "")
                        accnt.Add(dbReader.GetString(3));
                    else
                        accnt.Add(string.Empty);
                    arrsrchCrit.Add(dbReader.GetString(4));
                }

            }
            catch (Exception ex)
            {
                // As in the batch method, a read failure returns the exception message and no
                // account is processed.
                HttpContext.Current.Trace.Write("fnGetINST_PH_ID_New Error=", ex.Message);
                return ex.Message;
            }
            finally
            {
                if (dbReader != null)
                    dbReader.Close();
            }


            if (nRowsCount == 0)
            {
                // The empty result is recorded against strId, not against an empty id as in the
                // batch method.
                ProcessRecEmpty("INST_DTL_ST_ID", strId, "0", "INST PHOTO");

            }
            else
            {
                for (int iScounter = 0; iScounter < scrnName.Count; iScounter++)
                {
                    HttpContext.Current.Trace.Write("Instagram=", scrnName[iScounter].ToString());

                    // The same argument mapping as the batch method: column 3 goes in as
                    // strAutoId.
                    fnGetInstagramUserDTL(scrnName[iScounter].ToString(), accnt[iScounter].ToString(),
                            "", MID[iScounter].ToString(), "", arrsrchCrit[iScounter].ToString());
                }
            }

            HttpContext.Current.Trace.Warn("End fnGetINST_PH_ID_NEW");
            return "1";
        }
        /// <summary>
        /// Fetches one Instagram user's details by screen name and stores them in INST_DETAILS
        /// under strAutoId. The detail call takes only the screen name, so one reply is handled.
        /// Its rows are inserted and INST_DETAIL_LAST_UP is stamped for strMID, all under one
        /// commit.
        /// </summary>
        public void fnGetInstagramUserDTL(string strScreenName, string strAutoId, string strEmail, string strMID, string accountNbr, string strSearchCriteria)
        {
            string szResponse = "";
            string szUpdateSql = "";
            string szXmlData = "";
            string szLogInfo = "";
            string szInsertSql = "";
            string szRetMsg = DateTime.Now.ToShortDateString();
            int I = 0;

            string szSource = "1";      //INSTAGRAM
            XmlDocument doc = new XmlDocument();
            HttpContext.Current.Trace.Warn("Function: fnGetINSTPHByPage");
            XmlNodeList searchesnodeList;


            string szXMLError = "";
            int nPageCount = 0;

            int nRecordCount = 0;

            HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            //PROXY USES
            string proxyValue;
            proxyValue = System.Configuration.ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();


            OA.DB.DBAccess objDB = null;
            Service ssrv = new Service();
            AuthHeader auth = new AuthHeader();
            ACLMain objAcl = new ACLMain();

            long APICallsUsed = 0;
            long OCOLIMIT = 0;
            int MAX_ID = 1;

            bool blprocess = false;

            this.gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];

            this.nDBEngine = int.Parse(this.CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            string szURL = "";
            string szConnection = "";

            szURL = this.CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            szConnection = this.CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            szXMLError = "Enter SM INSN";
            nPageCount = 10;
            nRecordCount = 0;

            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);

            if (proxyValue == "ON")
            {
                WebProxy wpy = new WebProxy("http://10.64.60.42:8080", true);
                ssrv.Proxy = wpy;
                ssrv.Proxy.Credentials = CredentialCache.DefaultCredentials;

            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);

            ssrv.Url = szURL;

            auth.userName = objAcl.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            auth.passWord = objAcl.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());

            string strIPAddress = HttpContext.Current.Request.UserHostAddress;
            auth.ipAddress = strIPAddress;

            HttpContext.Current.Trace.Write("url", szURL);
            ssrv.AuthHeaderValue = auth;
            objAcl.Dispose();
            try
            {
                int transactionIsolationLevel = 2;
                ssrv.Timeout = iTimeout;
                string twt = "";
                string frni = "";

                ResponseResult objResult = new ResponseResult();

                var tWSCall = DateTime.Now.ToString();
                // There is no page argument here, unlike the search call.
                szResponse = ssrv.ObtainInstagramUserDetails(strScreenName);
                var tWSReturn = DateTime.Now.ToString();

                // The file label INST_USER_DTL keeps these replies apart from the search replies
                // written by the other worker.
                writeToFile(strScreenName + "_" + strAutoId, "INST_USER_DTL", szResponse, "---", "---", ssrv.Url, tWSCall, tWSReturn);

                objDB = new OA.DB.DBAccess(this.nDBEngine, this.gszConnectionString);
                objDB.BeignTransaction();

                // This is the same error-text screen as in the search method. A failure here is
                // recorded under INST_DTL_ST_ID and committed at once.
                if (szResponse.Contains("No response from instagram") || szResponse.Contains("Logged errorId =") ||
                    szResponse.Contains("Bad Request") || szResponse.Contains("Not Found") || szResponse == "" ||
                    szResponse == null)
                {
                    
                    fnErrorStatus(objDB, "INST_DTL_ST_ID", strMID, szSource);
                    objDB.CommitTranaction();
                }
                else
                {
                    if (szResponse != "" && szResponse != null)
                    {
                        // The detail request has no page argument, so the loop ends after the first
                        // reply: its details are stored and the refresh date is committed.
                        while (!blprocess)
                        {
                            szResponse = CommonObj.SpecialEncodeFormFieldData(szResponse);
                            // A reply that does not parse throws into the inner catch, which rolls
                            // back and ends the loop.
                            doc = LoadXmlDoc(szResponse);
                            XmlNode root = doc.DocumentElement;
                            HttpContext.Current.Trace.Write("xml", szResponse);
                            try
                            {
                                string INSTAGRAM_ID = "";
                                string USER_NAME = "";
                                string FULL_NAME = "";
                                string PROFL_IMG_URL = "";

                                string MEDIA_COUNT = "";
                                string FOLLOWERS_COUNT = "";
                                string FOLLOWING_COUNT = "";
                                string USER_ID = "";
                                string USER_DESCR = "";
                                string WEBSITE = "";

                                //MATCH SEARCH

                                searchesnodeList = root.SelectNodes("InstagramUserDetails");
                                // Any InstagramUserDetails node makes this pass insert the rows
                                // and commit them, with no second request.
                                HttpContext.Current.Trace.Write("nodeList.Count= ", searchesnodeList.Count.ToString());

                                if (searchesnodeList.Count > 0)
                                {
                                    //Initial processing of scrape
                                    blprocess = true;
                                    MAX_ID++;

                                    // LOOP FOR GETTING DATA
                                    foreach (XmlNode matchedUsers in searchesnodeList)
                                    {
                                        // These element names use mixed case, unlike the
                                        // upper-case names in the search reply. XPath matching is
                                        // case-sensitive, so they must match the reply exactly.
                                        if (matchedUsers.SelectSingleNode("INSTAGRAM_ID") != null)
                                            INSTAGRAM_ID = matchedUsers.SelectSingleNode("INSTAGRAM_ID").InnerXml;
                                        else
                                            INSTAGRAM_ID = "";

                                        if (matchedUsers.SelectSingleNode("User_Name ") != null)
                                            USER_NAME = matchedUsers.SelectSingleNode("User_Name").InnerXml;
                                        else
                                            USER_NAME = "";

                                        if (matchedUsers.SelectSingleNode("Full_Name") != null)
                                            FULL_NAME = matchedUsers.SelectSingleNode("Full_Name").InnerXml;
                                        else
                                            FULL_NAME = "";

                                        if (matchedUsers.SelectSingleNode("Profil_Picture_URL") != null)
                                            PROFL_IMG_URL = matchedUsers.SelectSingleNode("Profil_Picture_URL").InnerXml;
                                        else
                                            PROFL_IMG_URL = "";

                                        if (matchedUsers.SelectSingleNode("Media_Count") != null)
                                            MEDIA_COUNT = matchedUsers.SelectSingleNode("Media_Count").InnerXml;
                                        else
                                            MEDIA_COUNT = "";

                                        if (matchedUsers.SelectSingleNode("Followers_Count") != null)
                                            FOLLOWERS_COUNT = matchedUsers.SelectSingleNode("Followers_Count").InnerXml;
                                        else
                                            FOLLOWERS_COUNT = "";

                                        if (matchedUsers.SelectSingleNode("Following_Count") != null)
                                            FOLLOWING_COUNT = matchedUsers.SelectSingleNode("Following_Count").InnerXml;
                                        else
                                            FOLLOWING_COUNT = "";

                                        if (matchedUsers.SelectSingleNode("User_ID") != null)
                                            USER_ID = matchedUsers.SelectSingleNode("User_ID").InnerXml;
                                        else
                                            USER_ID = "";

                                        if (matchedUsers.SelectSingleNode("Description") != null)
                                            USER_DESCR = matchedUsers.SelectSingleNode("Description").InnerXml;
                                        else
                                            USER_DESCR = "";

                                        if (matchedUsers.SelectSingleNode("Website") != null)
                                            WEBSITE = matchedUsers.SelectSingleNode("Website").InnerXml;
                                        else
                                            WEBSITE = "";

                                        // The guard here keys on INSTAGRAM_ID plus auto_id, while
                                        // the search method keys on INSTAGRAM_USER_ID. This row
                                        // fills User_ID and leaves INSTAGRAM_USER_ID out. The
                                        // array holds 33 slots, and the column list and slots must
                                        // stay in step.
                                        string[] insertData = new string[33];
                                        insertData[0] = "IF NOT EXISTS (select INSTAGRAM_ID from ";
                                        insertData[1] = FTSM_SCHEMA;
                                        insertData[2] = "INST_DETAILS where INSTAGRAM_ID ='";
                                        insertData[3] = EscapeSqlLiteral(INSTAGRAM_ID);
                                        insertData[4] = "' and auto_id = '";
                                        insertData[5] = EscapeSqlLiteral(strAutoId);
                                        insertData[6] = "')  INSERT INTO ";
                                        insertData[7] = FTSM_SCHEMA;
                                        insertData[8] = "INST_DETAILS(INSTAGRAM_ID,USER_NAME,FULL_NAME,PROF_PIC_URL," +
                                                        "MEDIA_COUNT, FOLLOWERS_COUNT,FOLLOWING_COUNT,User_ID,DESCR,WEBSITE,TRAN_DATE,AUTO_ID) VALUES('";
                                        // As in the search insert, only the first value lacks the
                                        // N Unicode prefix.
                                        insertData[9] = EscapeSqlLiteral(INSTAGRAM_ID);
                                        insertData[10] = "',N'";
                                        insertData[11] = EscapeSqlLiteral(USER_NAME);
                                        insertData[12] = "',N'";
                                        insertData[13] = EscapeSqlLiteral(FULL_NAME);
                                        insertData[14] = "',N'";
                                        insertData[15] = EscapeSqlLiteral(PROFL_IMG_URL);
                                        insertData[16] = "',N'";
                                        insertData[17] = EscapeSqlLiteral(MEDIA_COUNT);
                                        insertData[18] = "',N'";
                                        insertData[19] = EscapeSqlLiteral(FOLLOWERS_COUNT);
                                        insertData[20] = "',N'";
                                        insertData[21] = EscapeSqlLiteral(FOLLOWING_COUNT);
                                        insertData[22] = "',N'";
                                        insertData[23] = EscapeSqlLiteral(USER_ID);
                                        insertData[24] = "',N'";
                                        insertData[25] = EscapeSqlLiteral(USER_DESCR);
                                        insertData[26] = "',N'";
                                        insertData[27] = EscapeSqlLiteral(WEBSITE);
                                        // The same ten-character MM/dd/yyyy text, converted with
                                        // style 101, as in the search insert.
                                        insertData[28] = "',CONVERT(varchar(10),'";
                                        insertData[29] = System.DateTime.Now.ToString("MM/dd/yyyy");
                                        insertData[30] = "',101),'";
                                        insertData[31] = EscapeSqlLiteral(strAutoId);
                                        insertData[32] = "')";
                                        // string.Concat turns a null slot into an empty string, so
                                        // a null strAutoId is written as ''.
                                        szInsertSql = string.Concat(insertData);
                                        HttpContext.Current.Trace.Write("in DB 1", szInsertSql);
                                        objDB.ExecCommand(szInsertSql);
                                    }
                                }
                                else
                                {
                                    // An empty reply counts as a failure.
                                    if (MAX_ID <= 1)
                                        fnErrorStatus(objDB, "INST_DTL_ST_ID", strMID, szSource);

                                    // Ending here means the stamp below runs even when no details
                                    // came back, so the account gets both the error status and a
                                    // fresh date.
                                    blprocess = true;
                                }

                                 if (blprocess)
                                 {
                                     //STATUS UPDATE
                                     HttpContext.Current.Trace.Warn("UPDATE: " + szUpdateSql);

                                     // The stamp goes to INST_DETAIL_LAST_UP for the M_ID row,
                                     // with strMID escaped inside the quoted literal.
                                     string[] updateData = new string[5];
                                     updateData[0] = "UPDATE FM_lK SET INST_DETAIL_LAST_UP = CONVERT(varchar(10),'";
                                     updateData[1] = System.DateTime.Now.ToString("MM/dd/yyyy");
                                     updateData[2] = "',101) WHERE M_ID = '";
                                     updateData[3] = EscapeSqlLiteral(strMID);
                                     updateData[4] = "'";
                                     szUpdateSql = string.Concat(updateData);
                                     szUpdateSql = szUpdateSql.Replace("%NBR%", accountNbr);
                                     HttpContext.Current.Trace.Write("in DB 2", szUpdateSql);
                                     objDB.ExecCommand(szUpdateSql);
                                     // The commit covers the detail rows inserted above
                                     // together with the refresh date, so they succeed or
                                     // roll back as one.
                                     objDB.CommitTranaction();
                                 }

                                if (!blprocess)
                                {
                                    HttpContext.Current.Trace.Warn("strXML: " + szResponse);
                                    szResponse = ssrv.ObtainInstagramUserDetails(strScreenName);
                                }
                            }
                            catch (Exception ex) 
                            {
                                // Setting blprocess stops the loop. The rollback below discards
                                // this reply's inserts and any status write.
                                HttpContext.Current.Trace.Write("errordb", ex.Message);
                                szLogInfo = "GETINST ERROR for inst New 1  " + strScreenName + ex.Message;

                                nPageCount = 901;
                                nRecordCount = 913;
                                blprocess = true;


                                try
                                {
                                    objDB.RollBackTransaction();
                                }
                                catch (Exception ex2)
                                {
                                    // A failed rollback is traced and contained here, so the
                                    // method still returns normally.
                                    HttpContext.Current.Trace.Warn(ex2.ToString());
                                    // Handle the exception that the transaction failed to roll back.
                                    if (objDB.ConnectionString != null)
                                    {
                                        Console.WriteLine("An exception of type " + ex2.GetType() +
                                            " was encountered while attempting to roll back the transaction.");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #region EXCEPTION
            catch (Exception ex)
            {
                // Errors from the gateway call, the connection or the error-branch commit are only
                // traced. The batch callers therefore carry on with their next account.
                szXMLError = ex.Message;
                szLogInfo = "GETINS ERROR for INSTb New 2  " + strScreenName + ex.Message;
                nPageCount = 901;
                nRecordCount = 913;
                HttpContext.Current.Trace.Write("error", ex.Message);
            }
            #endregion
            finally
            {
                // objDB is null when the gateway call threw before the connection was created.
                if (objDB != null)
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }
        }
        #endregion




        #region TWITTER FOLLOWERS RETRIEVE
        /// <summary>
        /// Batch web method that reads every Twitter account chosen by the follower query and hands
        /// each to fnGetTweetsFollowers. It returns "1" after the loop, or the read exception's
        /// message.
        /// </summary>
        [WebMethod]
        public string fnGetTW_FOLLOWERS()
        {
            HttpContext.Current.Trace.Warn("TweetFollowers");
            string szSQL = "";
            string szLastUpDate = "";

            this.gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            HttpContext.Current.Trace.Warn("gszConnectionString = " + gszConnectionString);
            this.nDBEngine = int.Parse(this.CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            ArrayList scrnName = new ArrayList();
            ArrayList lastUpd = new ArrayList();
            ArrayList MID = new ArrayList();
            ArrayList accnt = new ArrayList();
            ArrayList arrEmail = new ArrayList();

            // A fallback for rows with no last-update value. Unlike the Instagram methods, this
            // list is passed on to the worker.
            szLastUpDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");

            // getCriteria's result fills %%CRITERIA%%. The empty id leaves the query covering all
            // matching accounts.
            string strCriteria = getCriteria(strInstanceID, "100", "");

            DBReader dbReader = null;
            // Same template substitution as the Instagram batch methods, using the
            // SELECT_SM_TW_ID_FLWR query.
            szSQL = evmeNia.Common.GetQueryFromXML(this.strSMQueriesFilePath, "SELECT_SM_TW_ID_FLWR");
            szSQL = szSQL.Replace("%%IDCOND%%", "");
            szSQL = szSQL.Replace("%%DT%%", "1");
            szSQL = szSQL.Replace("%%FTSM%%", FTSM_SCHEMA);
            szSQL = szSQL.Replace("%%CRITERIA%%", strCriteria);
            szSQL = szSQL.Replace("%%CNTR%%", fnByCountryCriteria(""));
            HttpContext.Current.Trace.Warn("szSQL = " + szSQL);
            int nRowsCount = 0;
            try
            {
                dbReader = new DBReader(this.nDBEngine, this.gszConnectionString, false, szSQL, 0, null);
                // RecordsCount decides between ProcessRecEmpty and the per-account loop below.
                nRowsCount = dbReader.RecordsCount;

                while (dbReader.Read())
                {
                    // One entry per list per row, so each index lines up across all five lists.
                    // Column 4 is read here as the email passed to the worker.
                    scrnName.Add(dbReader.GetString(0));
                    if ((!dbReader.IsDBNull(1)) && (dbReader.GetString(1) != ""))
                        lastUpd.Add(dbReader.GetString(1));
                    else
                        lastUpd.Add(szLastUpDate);
                    if ((!dbReader.IsDBNull(2)) && dbReader.GetString(2) != "")
                        MID.Add(dbReader.GetString(2));
                    else
                        MID.Add(string.Empty);
                    if ((!dbReader.IsDBNull(3)) && dbReader.GetString(3) != "")
                        accnt.Add(dbReader.GetString(3));
                    else
                        accnt.Add(string.Empty);
                    arrEmail.Add(dbReader.GetString(4));
                }
            }
            catch (Exception ex)
            {
                // The read failure is traced and returned as the web method result, and the
                // finally block still closes the reader.
                HttpContext.Current.Trace.Write("XML=", ex.Message);

                string strXMLError = "Enter SM Tweet";
                int nPageCount = 10;
                int nRecordCount = 0;
                return ex.Message;
            }
            finally
            {
                if (dbReader != null)
                    dbReader.Close();
            }
            if (nRowsCount == 0)
            {
                // The empty result is recorded under the TW_FLWR_ID status key with an empty id.
                ProcessRecEmpty("TW_FLWR_ID", "", "0", "TW FOLLOWERS");
            }
            else
            {
                for (int x = 0; x < scrnName.Count; x++)
                {
                    HttpContext.Current.Trace.Write("twitter=", scrnName[x].ToString());
                    // The argument order differs from the Instagram workers: screen name,
                    // last-update date, account, email, then MID.
                    fnGetTweetsFollowers(scrnName[x].ToString(), lastUpd[x].ToString(),
                         accnt[x].ToString(), arrEmail[x].ToString(), MID[x].ToString());
                }
            }
            // The result does not report whether each follower fetch succeeded.
            return "1";

        }
        
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal and read back
        /// unchanged. For example, "it's" becomes "it''s". A null passes through unchanged and
        /// later becomes an empty string when the pieces are concatenated.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

    }
}
