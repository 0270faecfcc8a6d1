/*
 * Reads social-media account rows from a users database and hands each account to
 * SMSocial().fnGetTwitterHashTags, along with its last-update date, auto id, email, M_ID and a
 * group code. Other methods call a remote SOAP Service through an optional proxy, using an
 * encrypted auth header. They parse its XML reply and write profile fields into FM_LK or follower
 * rows into SM_TWITTER_FOLLOW, each batch inside a DBAccess transaction. The methods share the
 * class-level nDBEngine and gszConnectionString. fnGetPublicTweetLive assigns both, and
 * fnGetTweetsFollowers reassigns gszConnectionString. fnInsertToTweets and fnGetTweetsDetails only
 * read nDBEngine, so they depend on whatever value it holds when they run.
 */
using System;
using System.Web;
using System.Web.Services;

using System.Data;
using OA.DB;
using System.Xml;
using System.Net;
using System.Collections;
using evmeNia;
using midaLor.SocialMedia;
using OA.Security;
using System.Configuration;

using System.Web.Services.Protocols;
using System.Text;

namespace midaLor
{
    public partial class SM : System.Web.Services.WebService
    {
        #region "Methods"
        /// <summary>
        /// //***Method for getting last updated date of the user from public twitter database***
        /// </summary>
        [WebMethod]
        public string fnGetPublicTweetLive()
        {
            string strSQL = "";
            string strDate = "";
            // This setting is spliced in place of every %FTDB% token in the query text loaded
            // below, so the same XML-stored query can point at a configured name.
            string gszFTConnectionString = CommonObj.GetWebConfigValue("FT_CONNECTION", "0");

            // Both fields are class-level state that the loops and the followers method also rely
            // on. fnGetTweetsFollowers later assigns the same setting to gszConnectionString
            // again.
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // int.Parse runs outside the try block. A missing or non-numeric DATABASEENGINE value
            // therefore throws out of the web method instead of being returned as a message.
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            // Five account groups each use five parallel lists: handle, last update date, auto id,
            // email and M_ID. A row that passes a group's handle check adds exactly one entry to
            // each of that group's five lists, so index i in all five always describes the same
            // account.
            ArrayList arrListCFBM = new ArrayList();

            ArrayList arrListFFBM = new ArrayList();
            ArrayList arrListLastUpdDateFFBM = new ArrayList();
            ArrayList arrListAIdFFBM = new ArrayList();
            ArrayList arrListEmailFFBM = new ArrayList();
            ArrayList arrListMIDFFBM = new ArrayList();

            ArrayList arrListLastUpdDateCFBM = new ArrayList();
            ArrayList arrListAIdCFBM = new ArrayList();
            ArrayList arrListEmailCFBM = new ArrayList();
            ArrayList arrListMIDCFBM = new ArrayList();

            ArrayList arrListLkFBM = new ArrayList();
            ArrayList arrListLastUpdDateLkFBM = new ArrayList();
            ArrayList arrListAIdLkFBM = new ArrayList();
            ArrayList arrListEmailLkFBM = new ArrayList();
            ArrayList arrListMIDLkFBM = new ArrayList();

            ArrayList arrListNSFBM = new ArrayList();
            ArrayList arrListLastUpdDateNSFBM = new ArrayList();
            ArrayList arrListAIdNSFBM = new ArrayList();
            ArrayList arrListEmailNSFBM = new ArrayList();
            ArrayList arrListMIDNSFBM = new ArrayList();

            ArrayList arrListD = new ArrayList();
            ArrayList arrListLastUpdDateD = new ArrayList();
            ArrayList arrListAIdD = new ArrayList();
            ArrayList arrListEmailD = new ArrayList();
            ArrayList arrListMIDD = new ArrayList();
            // Fallback last-update value, added for any account whose date column is null or
            // empty.
            strDate = CommonObj.GetWebConfigValue("LASTUPDATEDDATE", "0");

            DBReader dbReader = null;
            DBAccess dbaccess = null;
            // The query text is looked up by key in the XML query file at strQueriesFilePath, not
            // written inline.
            strSQL = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_TWITTER_ID_GRP");
            strSQL = strSQL.Replace("%FTDB%", gszFTConnectionString);            
            try
            {
                // RecordsCount on this reader decides the path. Rows are parsed here, the second
                // query runs only when this one is empty, and the log-and-clear steps follow only
                // then.
                dbReader = new DBReader(nDBEngine, gszConnectionString, false, strSQL);
                if (dbReader.RecordsCount > 0)
                {
                    while (dbReader.Read())
                    {
                        // Column layout: the pairs (0,1), (2,3), (4,5), (6,7) and (8,9) are handle
                        // and last date for the five groups. Columns 10 and 11 (auto id, email)
                        // and 12 (M_ID) are shared by every group. For example, a row with column
                        // 0 "a", column 1 null and column 8 "b" adds "a" with strDate to the first
                        // group and "b" to the last group, and leaves the other three groups
                        // unchanged.
                        if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                        {
                            arrListFFBM.Add(dbReader.GetString(0));
                            if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                                arrListLastUpdDateFFBM.Add(dbReader.GetString(1));
                            else
                                arrListLastUpdDateFFBM.Add(strDate);
                            // Auto id and email fall back to the empty string rather than to a
                            // default, so the fnGetTwitterHashTags calls below receive "" for
                            // them.
                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arrListAIdFFBM.Add(dbReader.GetString(10));
                            else
                                arrListAIdFFBM.Add(string.Empty);
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arrListEmailFFBM.Add(dbReader.GetString(11));
                            else
                                arrListEmailFFBM.Add(string.Empty);

                            // Column 12 is read without the null check used for columns 10 and 11.
                            // Whatever GetString does on a null value decides whether this row
                            // gets added or the whole read fails into the outer catch.
                            arrListMIDFFBM.Add(dbReader.GetString(12));
                        }
                        // Second group: handle in column 2, last date in column 3. It is sent
                        // later with group code "4".
                        if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                        {
                            arrListCFBM.Add(dbReader.GetString(2));
                            if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                                arrListLastUpdDateCFBM.Add(dbReader.GetString(3));
                            else
                                arrListLastUpdDateCFBM.Add(strDate);
                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arrListAIdCFBM.Add(dbReader.GetString(10));
                            else
                                arrListAIdCFBM.Add(string.Empty);
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arrListEmailCFBM.Add(dbReader.GetString(11));
                            else
                                arrListEmailCFBM.Add(string.Empty);

                            arrListMIDCFBM.Add(dbReader.GetString(12));
                        }
                        // Third group: handle in column 4, last date in column 5. It is sent later
                        // with group code "3".
                        if (!dbReader.IsDBNull(4) && dbReader.GetString(4) != "")
                        {
                            arrListD.Add(dbReader.GetString(4));
                            if (!dbReader.IsDBNull(5) && dbReader.GetString(5) != "")
                                arrListLastUpdDateD.Add(dbReader.GetString(5));
                            else
                                arrListLastUpdDateD.Add(strDate);
                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arrListAIdD.Add(dbReader.GetString(10));
                            else
                                arrListAIdD.Add(string.Empty);
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arrListEmailD.Add(dbReader.GetString(11));
                            else
                                arrListEmailD.Add(string.Empty);

                            arrListMIDD.Add(dbReader.GetString(12));
                        }
                        // Fourth group: handle in column 6, last date in column 7. It is sent
                        // later with group code "2".
                        if (!dbReader.IsDBNull(6) && dbReader.GetString(6) != "")
                        {
                            arrListLkFBM.Add(dbReader.GetString(6));
                            if (!dbReader.IsDBNull(7) && dbReader.GetString(7) != "")
                                arrListLastUpdDateLkFBM.Add(dbReader.GetString(7));
                            else
                                arrListLastUpdDateLkFBM.Add(strDate);
                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arrListAIdLkFBM.Add(dbReader.GetString(10));
                            else
                                arrListAIdLkFBM.Add(string.Empty);
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arrListEmailLkFBM.Add(dbReader.GetString(11));
                            else
                                arrListEmailLkFBM.Add(string.Empty);

                            arrListMIDLkFBM.Add(dbReader.GetString(12));
                        }

                        // Fifth group: handle in column 8, last date in column 9. It is sent later
                        // with an empty group code.
                        if (!dbReader.IsDBNull(8) && dbReader.GetString(8) != "")
                        {
                            arrListNSFBM.Add(dbReader.GetString(8));
                            if (!dbReader.IsDBNull(9) && dbReader.GetString(9) != "")
                                arrListLastUpdDateNSFBM.Add(dbReader.GetString(9));
                            else
                                arrListLastUpdDateNSFBM.Add(strDate);
                            if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                arrListAIdNSFBM.Add(dbReader.GetString(10));
                            else
                                arrListAIdNSFBM.Add(string.Empty);
                            if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                arrListEmailNSFBM.Add(dbReader.GetString(11));
                            else
                                arrListEmailNSFBM.Add(string.Empty);

                            arrListMIDNSFBM.Add(dbReader.GetString(12));
                        }
                    }
                }
                else
                {
                    // The second query runs only when the first returned no rows. Its rows are
                    // parsed with exactly the same column layout and fallbacks as above.
                    strSQL = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_TWITTER_ID2_GRP");
                    strSQL = strSQL.Replace("%FTDB%", gszFTConnectionString);
                    dbReader = new DBReader(nDBEngine, gszConnectionString, false, strSQL);
                    if (dbReader.RecordsCount > 0)
                    {
                        while (dbReader.Read())
                        {
                            if (!dbReader.IsDBNull(0) && dbReader.GetString(0) != "")
                            {
                                arrListFFBM.Add(dbReader.GetString(0));
                                if (!dbReader.IsDBNull(1) && dbReader.GetString(1) != "")
                                    arrListLastUpdDateFFBM.Add(dbReader.GetString(1));
                                else
                                    arrListLastUpdDateFFBM.Add(strDate);
                                if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                    arrListAIdFFBM.Add(dbReader.GetString(10));
                                else
                                    arrListAIdFFBM.Add(string.Empty);
                                if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                    arrListEmailFFBM.Add(dbReader.GetString(11));
                                else
                                    arrListEmailFFBM.Add(string.Empty);

                                arrListMIDFFBM.Add(dbReader.GetString(12));
                            }
                            if (!dbReader.IsDBNull(2) && dbReader.GetString(2) != "")
                            {
                                arrListCFBM.Add(dbReader.GetString(2));
                                if (!dbReader.IsDBNull(3) && dbReader.GetString(3) != "")
                                    arrListLastUpdDateCFBM.Add(dbReader.GetString(3));
                                else
                                    arrListLastUpdDateCFBM.Add(strDate);
                                if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                    arrListAIdCFBM.Add(dbReader.GetString(10));
                                else
                                    arrListAIdCFBM.Add(string.Empty);
                                if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                    arrListEmailCFBM.Add(dbReader.GetString(11));
                                else
                                    arrListEmailCFBM.Add(string.Empty);

                                arrListMIDCFBM.Add(dbReader.GetString(12));
                            }
                            if (!dbReader.IsDBNull(4) && dbReader.GetString(4) != "")
                            {
                                arrListD.Add(dbReader.GetString(4));
                                if (!dbReader.IsDBNull(5) && dbReader.GetString(5) != "")
                                    arrListLastUpdDateD.Add(dbReader.GetString(5));
                                else
                                    arrListLastUpdDateD.Add(strDate);
                                if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                    arrListAIdD.Add(dbReader.GetString(10));
                                else
                                    arrListAIdD.Add(string.Empty);
                                if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                    arrListEmailD.Add(dbReader.GetString(11));
                                else
                                    arrListEmailD.Add(string.Empty);

                                arrListMIDD.Add(dbReader.GetString(12));
                            }
                            if (!dbReader.IsDBNull(6) && dbReader.GetString(6) != "")
                            {
                                arrListLkFBM.Add(dbReader.GetString(6));
                                if (!dbReader.IsDBNull(7) && dbReader.GetString(7) != "")
                                    arrListLastUpdDateLkFBM.Add(dbReader.GetString(7));
                                else
                                    arrListLastUpdDateLkFBM.Add(strDate);
                                if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                    arrListAIdLkFBM.Add(dbReader.GetString(10));
                                else
                                    arrListAIdLkFBM.Add(string.Empty);
                                if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                    arrListEmailLkFBM.Add(dbReader.GetString(11));
                                else
                                    arrListEmailLkFBM.Add(string.Empty);

                                arrListMIDLkFBM.Add(dbReader.GetString(12));
                            }

                            if (!dbReader.IsDBNull(8) && dbReader.GetString(8) != "")
                            {
                                arrListNSFBM.Add(dbReader.GetString(8));
                                if (!dbReader.IsDBNull(9) && dbReader.GetString(9) != "")
                                    arrListLastUpdDateNSFBM.Add(dbReader.GetString(9));
                                else
                                    arrListLastUpdDateNSFBM.Add(strDate);
                                if (!dbReader.IsDBNull(10) && dbReader.GetString(10) != "")
                                    arrListAIdNSFBM.Add(dbReader.GetString(10));
                                else
                                    arrListAIdNSFBM.Add(string.Empty);
                                if (!dbReader.IsDBNull(11) && dbReader.GetString(11) != "")
                                    arrListEmailNSFBM.Add(dbReader.GetString(11));
                                else
                                    arrListEmailNSFBM.Add(string.Empty);

                                arrListMIDNSFBM.Add(dbReader.GetString(12));
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // When both queries are empty, fnErrorTWNew runs inside its own
                            // committed transaction, called with an empty string and "0".
                            dbaccess = new DBAccess(nDBEngine, gszConnectionString);
                            dbaccess.BeignTransaction();
                            fnErrorTWNew(dbaccess, "", "0");
                            dbaccess.CommitTranaction();
                            dbaccess.Dispose();
                        }
                       
                        catch (Exception ex)
                        {
                            // A failure while doing so is traced and saved through SaveAuditInfo
                            // with the fixed codes 901 and 913. It is then swallowed, so the
                            // method goes on to the DELETE below.
                            int nEventCode=901;
                            int nEvent = 913;
                            HttpContext.Current.Trace.Warn(ex.ToString());
                            CommonObj.SaveAuditInfo("TW", "", nEventCode, nEvent, ex.ToString(), "");
                        }
                    
                    }
                    // This statement runs whenever the first query was empty, whether or not the
                    // second query found rows. It removes every row of SM_TW_ERR, not just rows
                    // for particular accounts.
                    strSQL = "DELETE FROM FT_SM.dbo.SM_TW_ERR";
                    dbaccess = new DBAccess(nDBEngine, gszConnectionString);
                    try
                    {
                        dbaccess.BeignTransaction();
                        dbaccess.ExecCommand(strSQL);
                        dbaccess.CommitTranaction();
                        dbaccess.CleanUp();
                        dbaccess.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // A failed DELETE is rolled back and the exception swallowed, so the
                        // method still reaches the per-account loops.
                        dbaccess.RollBackTransaction();
                    }
                }
            }
            catch (Exception errorsObj)
            {
                // Any exception thrown while reading, including one from the second query, makes
                // the web method return that exception's message instead of "1". None of the
                // fnGetTwitterHashTags calls below run in that case.
                HttpContext.Current.Trace.Write("XML=", errorsObj.Message);
                string message = "Enter SM Tweet";
                int MsgClass = 10;
                int MsgSeq = 0;
                return errorsObj.Message;
            }
            finally
            {
                // Only the reader assigned last is closed here. On the second-query path that is
                // the second reader.
                if (dbReader != null)
                    dbReader.Close();
            }

            // Groups are processed in a fixed order: fifth, fourth, third, second, first. Each
            // account gets a fresh SMSocial instance, and its group code goes in as the sixth
            // argument. An exception from fnGetTwitterHashTags is not caught here, so it escapes
            // the web method and skips all remaining accounts.
            for (int i = 0; i < arrListNSFBM.Count; i++)
            {
                HttpContext.Current.Trace.Write("twitter=", arrListNSFBM[i].ToString());
                new SMSocial().fnGetTwitterHashTags(arrListNSFBM[i].ToString(), arrListLastUpdDateNSFBM[i].ToString(), arrListAIdNSFBM[i].ToString(), arrListEmailNSFBM[i].ToString(), arrListMIDNSFBM[i].ToString(), "", "");
            }

            // Fourth group, code "2", in list index order. Index i is valid in all five parallel
            // lists because of how they were filled.
            for (int i = 0; i < arrListLkFBM.Count; i++)
            {
                HttpContext.Current.Trace.Write("twitter=", arrListLkFBM[i].ToString());
                new SMSocial().fnGetTwitterHashTags(arrListLkFBM[i].ToString(), arrListLastUpdDateLkFBM[i].ToString(), arrListAIdLkFBM[i].ToString(), arrListEmailLkFBM[i].ToString(), arrListMIDLkFBM[i].ToString(), "2", "");
            }

            // Third group, code "3".
            for (int i = 0; i < arrListD.Count; i++)
            {
                HttpContext.Current.Trace.Write("twitter=", arrListD[i].ToString());
                new SMSocial().fnGetTwitterHashTags(arrListD[i].ToString(), arrListLastUpdDateD[i].ToString(), arrListAIdD[i].ToString(), arrListEmailD[i].ToString(), arrListMIDD[i].ToString(), "3", "");
            }

            // Second group, code "4".
            for (int i = 0; i < arrListCFBM.Count; i++)
            {
                HttpContext.Current.Trace.Write("twitter=", arrListCFBM[i].ToString());
                new SMSocial().fnGetTwitterHashTags(arrListCFBM[i].ToString(), arrListLastUpdDateCFBM[i].ToString(), arrListAIdCFBM[i].ToString(), arrListEmailCFBM[i].ToString(), arrListMIDCFBM[i].ToString(), "4", "");
            }

            // First group, code "5", which is the last to be processed.
            for (int i = 0; i < arrListFFBM.Count; i++)
            {
                HttpContext.Current.Trace.Write("twitter=", arrListFFBM[i].ToString());
                new SMSocial().fnGetTwitterHashTags(arrListFFBM[i].ToString(), arrListLastUpdDateFFBM[i].ToString(), arrListAIdFFBM[i].ToString(), arrListEmailFFBM[i].ToString(), arrListMIDFFBM[i].ToString(), "5", "");

            }
           
            // "1" is returned only after every loop finishes. Read failures return an exception
            // message instead, so callers can tell the two outcomes apart by this string.
            return "1";
        }
        #endregion Methods


        /// <summary>
        /// Runs the stored procedure PR_INSERT_TWEETS for one auto id against the
        /// FTSMConnectionString database. It returns nothing, and any failure inside the try is
        /// only traced.
        /// </summary>
        public void fnInsertToTweets(string autoId)
        {
            DBReader dbReader = null;
            // This parse runs outside the try block. A missing LISTING_CACHE setting
            // (ArgumentNullException) or a non-numeric one (FormatException) propagates to the
            // caller.
            double nCacheTTL = Int32.Parse(ConfigurationManager.AppSettings["LISTING_CACHE"]);
            string gszFTSMConnectionString = ConfigurationManager.AppSettings["FTSMConnectionString"];
            string strSQL = "";
            HttpContext.Current.Trace.Write("fnInsertToTweets ");
            try
            {
                strSQL = "exec PR_INSERT_TWEETS '%%ID%%'";
                // The id is placed inside a quoted SQL literal, so its single quotes are doubled
                // first. For example, a'b becomes a''b.
                strSQL = strSQL.Replace("%%ID%%", EscapeSqlLiteral(autoId));
                HttpContext.Current.Trace.Write("strSQL ", strSQL);
                // The reader is created only so the procedure executes. Nothing is read from it
                // before it is closed.
                dbReader = new DBReader(nDBEngine, gszFTSMConnectionString, false, strSQL, nCacheTTL);
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Write("strSQL ",ex.ToString());
            }
            finally
            {
                // Close and Dispose run whether the call succeeded or threw, as long as the
                // constructor returned a reader.
                if (dbReader != null)
                {
                    dbReader.Close();
                    dbReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Fetches profile details for one screen name from the remote service. Each returned
        /// UserInfo node's fields are written into the FM_LK row whose M_ID is strMID, all within
        /// one transaction on the CONNECTIONSTRING database.
        /// </summary>
        public void fnGetTweetsDetails(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID,string accountNbr)
        {
            string strSQL = "", xmlstring = "", serviceUrl = "", smConnectionString = "";
            string proxy = "", twitterId = "", screenName = "", userName = "", location = "",
               picUrl = "", description = "", createdAt = "", statusscount = "", refUrl = "";
            string dtNow = System.DateTime.Now.ToShortDateString();

            XmlDocument xmlDoc = new XmlDocument();
            XmlNodeList xmlnode;
            string message = "";
            int MsgClass = 0;
            int MsgSeq = 0;

            HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            // ToString on a missing PROXYSWITCH setting throws before any try block, so the
            // exception reaches the caller.
            proxy = System.Configuration.ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            Service srv = new Service();
            AuthHeader authEntity = new AuthHeader();
            ACLMain ACLMainObj = new ACLMain();
            // SM_SERVICE supplies the endpoint assigned to srv.Url below. CONNECTIONSTRING is the
            // database the FM_LK updates go to.
            serviceUrl = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            smConnectionString = CommonObj.GetWebConfigValue("CONNECTIONSTRING", "0");
            message = "Enter SM Tweet";
            MsgClass = 10;
            MsgSeq = 0;

            //****Added for proxy Url for national or corporate**
            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);
            // Only the exact, case-sensitive value "ON" routes the service call through the fixed
            // proxy, using the process's default network credentials.
            if (proxy == "ON")
            {
                WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                srv.Proxy = myProxy;
                srv.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);
            //**********

            srv.Url = serviceUrl;
            // The configured user name and password each go through ACL_EncryptData before being
            // placed in the SOAP header. The header also carries the IP address of the current
            // request's client, so this method needs a live HttpContext request.
            authEntity.userName = ACLMainObj.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            authEntity.passWord = ACLMainObj.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            string ipAddress = HttpContext.Current.Request.UserHostAddress;
            authEntity.ipAddress = ipAddress;
            HttpContext.Current.Trace.Write("url", serviceUrl);
            srv.AuthHeaderValue = authEntity;
            // The ACL object is disposed only after both values are encrypted. Moving this line
            // above the two encryption calls would break them.
            ACLMainObj.Dispose();
            try
            {
                // The service returns XML text. SpecialEncodeFormFieldData is applied to it before
                // LoadXmlDoc parses it.
                xmlstring = srv.GetTwiterUserDetails(strScreenName);
                xmlstring = CommonObj.SpecialEncodeFormFieldData(xmlstring);
                HttpContext.Current.Trace.Write("xml", xmlstring);
                xmlDoc = LoadXmlDoc(xmlstring);
                int k = 0;
                // Only UserInfo elements that are direct children of the root element are read.
                // Any other layout yields zero nodes and an empty commit.
                XmlNode myXMLNode = xmlDoc.DocumentElement;
                xmlnode = myXMLNode.SelectNodes("UserInfo");
                // All updates from this reply share one connection and transaction, so they commit
                // together or roll back together.
                DBAccess dbaccess = new DBAccess(nDBEngine, smConnectionString);
                dbaccess.BeignTransaction();
                try
                {
                    HttpContext.Current.Trace.Write("in DB", "DB");
                    // With no UserInfo nodes, the transaction is committed without any statements.
                    if (xmlnode.Count > 0)
                    {
                        foreach (XmlNode node in xmlnode)
                        {
                            // For each field, a missing element becomes "". A present one keeps
                            // its InnerXml, so entities such as &amp; stay encoded, and has its
                            // single quotes removed because the value is concatenated straight
                            // into a quoted SQL literal.
                            if (node.SelectSingleNode("SCREEN_NAME") != null)
                            {
                                screenName = node.SelectSingleNode("SCREEN_NAME").InnerXml;
                                screenName = screenName.Replace("'", "");
                            }
                            else
                            {
                                screenName = "";
                            }
                            if (node.SelectSingleNode("TWITTER_USER_ID") != null)
                            {
                                twitterId = node.SelectSingleNode("TWITTER_USER_ID").InnerXml;
                                twitterId = twitterId.Replace("'", "");
                            }
                            else
                            {
                                twitterId = "";
                            }
                            if (node.SelectSingleNode("USER_NAME") != null)
                            {
                                userName = node.SelectSingleNode("USER_NAME").InnerXml;
                                userName = userName.Replace("'", "");
                            }
                            else
                            {
                                userName = "";
                            }
                            if (node.SelectSingleNode("PICTURE_URL") != null)
                            {
                                picUrl = node.SelectSingleNode("PICTURE_URL").InnerXml;
                                picUrl = picUrl.Replace("'", "");
                            }
                            else
                            {
                                picUrl = "";
                            }
                            if (node.SelectSingleNode("DESCRIPTION") != null)
                            {
                                description = node.SelectSingleNode("DESCRIPTION").InnerXml;
                                description = description.Replace("'", "");
                            }
                            else
                            {
                                description = "";
                            }
                            if (node.SelectSingleNode("CREATED_AT") != null)
                            {
                                createdAt = node.SelectSingleNode("CREATED_AT").InnerXml;
                                createdAt = createdAt.Replace("'", "");
                            }
                            else
                            {
                                createdAt = "";
                            }
                            if (node.SelectSingleNode("LOCATION") != null)
                            {
                                location = node.SelectSingleNode("LOCATION").InnerXml;
                                location = location.Replace("'", "");
                            }
                            else
                            {
                                location = "";
                            }
                            if (node.SelectSingleNode("URL") != null)
                            {
                                refUrl = node.SelectSingleNode("URL").InnerXml;
                                refUrl = refUrl.Replace("'", "");
                            }
                            else
                            {
                                refUrl = "";
                            }

                            // Every node updates the same M_ID row, so when the reply has several
                            // UserInfo nodes, the last node's values are the ones left. TW_STATUS
                            // is always written as "", since statusscount keeps its initial value.
                            strSQL = "UPDATE  FM_LK SET TW_USER_ID = '" + twitterId + "'"
                                + " ,TW_NAME = '" + userName
                                + "',TW_DESC='" + description + "',TW_PIC='" + picUrl
                                + "',TW_STATUS='" + statusscount + "',TW_CREATED = '" + createdAt + "',TW_URL = '" + refUrl
                                + "',TW_LOCATION = '" + location + "' WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "' ";
                            HttpContext.Current.Trace.Write("in DB 1", strSQL);
                            dbaccess.ExecCommand(strSQL);
                            k++;
                        }
                    }
                    // Commit happens only after every node's UPDATE succeeded. Otherwise the catch
                    // below rolls back all of them.
                    dbaccess.CommitTranaction();
                }
                catch (Exception errors)
                {
                    HttpContext.Current.Trace.Write("errordb", errors.Message);
                    try
                    {
                        // If the rollback itself fails, a console line is written only when
                        // ConnectionString is non-null. Nothing is rethrown, so the caller sees no
                        // error either way.
                        dbaccess.RollBackTransaction();
                    }
                    catch (Exception ex2)
                    {
                        // This catch block will handle any errors that may have occurred 
                        // on the server that would cause the rollback to fail, such as a closed connection or no transaction present.
                        if (dbaccess.ConnectionString != null)
                        {
                            Console.WriteLine("An exception of type " + ex2.GetType() +
                            " was encountered while attempting to roll back the transaction.");
                        }
                    }
                }
                finally
                {
                    // Cleanup and disposal run after commit and after rollback alike.
                    dbaccess.CleanUp();
                    dbaccess.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers the service call, XML parsing and the DBAccess
                // constructor. The error text is kept in message and traced, but not returned or
                // rethrown.
                message = ex.Message;
                HttpContext.Current.Trace.Write("error", ex.Message);
            }
        }


        //To Get Followers///
        public void fnGetTweetsFollowers(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID)
        {
            // Pages through the screen name's followers from the remote service. It replaces the
            // SM_TWITTER_FOLLOW rows for strAutoId with the returned Friends entries and stamps
            // FM_LK.TW_FLER_UP for strMID, with one pair of transactions per page.
            HttpContext.Current.Trace.Warn("fnGetTweetsFollowers");
            string strSQL = "", xmlstring = "", serviceUrl = "", smConnectionString = "";
            string proxy = "", twitterId = "", screenName = "", userName = "",
               picUrl = "", description = "", address = "";
            string dt = System.DateTime.Now.ToShortDateString();
            XmlDocument xmlDoc = new XmlDocument();
            XmlNodeList xmlnode;
            string message = "";
            int MsgClass = 0;
            int MsgSeq = 0;
            HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            proxy = System.Configuration.ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            Service srv = new Service();
            AuthHeader authEntity = new AuthHeader();
            ACLMain ACLMainObj = new ACLMain();
            serviceUrl = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            // Follower rows go to the SM_CONNECTIONSTRING database. The FM_LK timestamp later goes
            // to FTUsersConnectionString, so each page touches two databases.
            smConnectionString = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            message = "Enter SM Tweet";
            MsgClass = 10;
            MsgSeq = 0;
            //****Added for proxy Url for national or corporate**

            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);
            if (proxy == "ON")
            {
                // Same switch as in fnGetTweetsDetails: only the exact value "ON" sends calls
                // through the fixed proxy with default credentials.
                WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                srv.Proxy = myProxy;
                srv.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);

            //**********

            srv.Url = serviceUrl;
            // The header is built as in fnGetTweetsDetails: encrypted configured credentials plus
            // the current request's client IP. ACLMainObj is disposed only after both encryptions.
            authEntity.userName = ACLMainObj.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            authEntity.passWord = ACLMainObj.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            string ipAddress = HttpContext.Current.Request.UserHostAddress;
            authEntity.ipAddress = ipAddress;
            HttpContext.Current.Trace.Write("url", serviceUrl);
            srv.AuthHeaderValue = authEntity;
            ACLMainObj.Dispose();
            try
            {
                // Loop bound: l == 0 forces the first call. After that, paging continues while the
                // page counter is below the prevCursorPos value returned by the latest call. For
                // example, if the service returns 3 each time, pages 1 and 2 are fetched and the
                // loop stops when count reaches 3. A returned value of 0 or 1 gives a single page.
                // cursorPos is received but does not affect the loop.
                long cursorPos, prevCursorPos;
                cursorPos = 0;
                prevCursorPos = 0;
                int count = 1, l = 0, rowCount = 0;
                while (count < (prevCursorPos) || l == 0)
                {
                    xmlstring = srv.GetTwitterFollowers(strScreenName, count, out cursorPos, out prevCursorPos);
                    // The raw reply is written out through writeToFile before any encoding. It is
                    // tagged with screen name plus auto id, "TWFLR" and the service URL.
                    writeToFile(strScreenName + "_" + strAutoId, "TWFLR", xmlstring, "---", "---", srv.Url);
                    xmlstring = CommonObj.SpecialEncodeFormFieldData(xmlstring);
                    l++;
                    HttpContext.Current.Trace.Write("xml", xmlstring);
                    xmlDoc = LoadXmlDoc(xmlstring);
                    XmlNode myXMLNode = xmlDoc.DocumentElement;
                    xmlnode = myXMLNode.SelectNodes("Friends");
                    // Each page opens its own connection and transaction, so a failure on one page
                    // does not undo pages already committed.
                    DBAccess dbaccess = new DBAccess(nDBEngine, smConnectionString);
                    dbaccess.BeignTransaction();
                    try
                    {
                        HttpContext.Current.Trace.Write("in DB", "DB");
                        if (xmlnode.Count > 0)
                        {
                            foreach (XmlNode node in xmlnode)
                            {
                                // As in the details method, missing elements become "" and present
                                // values lose their single quotes before being concatenated into
                                // SQL.
                                if (node.SelectSingleNode("TWITTER_FRIENDS_ID") != null)
                                {
                                    twitterId = node.SelectSingleNode("TWITTER_FRIENDS_ID").InnerXml;
                                    twitterId = twitterId.Replace("'", "");

                                }
                                else
                                {
                                    twitterId = "";
                                }
                                if (node.SelectSingleNode("NAME") != null)
                                {
                                    userName = node.SelectSingleNode("NAME").InnerXml;
                                    userName = userName.Replace("'", "");

                                }
                                else
                                {
                                    userName = "";
                                }
                                if (node.SelectSingleNode("SCREEN_NAME") != null)
                                {
                                    screenName = node.SelectSingleNode("SCREEN_NAME").InnerXml;
                                    screenName = screenName.Replace("'", "");
                                }
                                else
                                {
                                    screenName = "";
                                }
                                if (node.SelectSingleNode("PICTURE_URL") != null)
                                {
                                    picUrl = node.SelectSingleNode("PICTURE_URL").InnerXml;
                                    picUrl = picUrl.Replace("'", "");
                                }
                                else
                                {
                                    picUrl = "";
                                }
                                if (node.SelectSingleNode("DESCRIPTION") != null)
                                {
                                    description = node.SelectSingleNode("DESCRIPTION").InnerXml;
                                    description = description.Replace("'", "");

                                }
                                else
                                {
                                    description = "";
                                }
                                if (node.SelectSingleNode("ADDRESS") != null)
                                {
                                    address = node.SelectSingleNode("ADDRESS").InnerXml;
                                    address = address.Replace("'", "");

                                }
                                else
                                {
                                    address = "";
                                }

                                // rowCount spans all pages, so the existing follower rows for this
                                // auto id are deleted only once, just before the first follower is
                                // inserted. Later pages append. If no page returns any Friends
                                // node, the old rows stay untouched.
                                if (rowCount == 0)
                                {
                                    strSQL = "DELETE FROM SM_TWITTER_FOLLOW WHERE AUTO_ID = '" + EscapeSqlLiteral(strAutoId) + "'";
                                    dbaccess.ExecCommand(strSQL);
                                    HttpContext.Current.Trace.Write("in DB 2", strSQL);
                                }
                                // Caller-supplied values pass through EscapeSqlLiteral, while
                                // XML-derived values already had their quotes stripped. The N
                                // prefix marks each literal as Unicode for SQL Server. IS_ACTIVE
                                // is always '1', and strEmail is stored in the USER_ID column.
                                strSQL = "INSERT INTO SM_TWITTER_FOLLOW(AUTO_ID,SCREEN_NAME,FOLLOWER_ID,FOLLOWER_NAME,FOLLOWER_SCREEN_NAME,IMAGE_ID,IS_ACTIVE,USER_ID,FLW_ADR,DESCR) VALUES(N'" + EscapeSqlLiteral(strAutoId) + "',N'" + EscapeSqlLiteral(strScreenName) + "',N'" + twitterId + "',N'" + userName + "',N'" + screenName + "',N'" + picUrl + "','1',N'" + EscapeSqlLiteral(strEmail) + "',N'" + address + "',N'" + description + "')";
                                HttpContext.Current.Trace.Write("in DB 1", strSQL);

                                dbaccess.ExecCommand(strSQL);

                                rowCount++;
                            }
                            // The follower inserts are committed first. The same variable is then
                            // pointed at a new FTUsersConnectionString connection with its own
                            // transaction, which the commit after this block finishes. This also
                            // reassigns the class-level gszConnectionString.
                            dbaccess.CommitTranaction();
                            dbaccess.CleanUp();
                            dbaccess.Dispose();
                            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                            dbaccess = new DBAccess(nDBEngine, gszConnectionString);
                            dbaccess.BeignTransaction();
                            // The MM/dd/yyyy format puts the month first, which style 101 expects.
                            // In a .NET custom format, '/' is replaced by the current culture's
                            // date separator.
                            strSQL = "UPDATE FM_LK set TW_FLER_UP= CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy")  + "',101) WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "'";
                            HttpContext.Current.Trace.Write("in DB 1", strSQL);
                            dbaccess.ExecCommand(strSQL);
                        }
                        // On a page with Friends nodes, this commits the FM_LK timestamp update.
                        // On a page without any, it commits the first, empty transaction.
                        dbaccess.CommitTranaction();
                    }
                    catch (Exception errors)
                    {
                        HttpContext.Current.Trace.Write("errordb", errors.Message);
                        try
                        {
                            dbaccess.RollBackTransaction();
                        }
                        catch (Exception ex2)
                        {
                            // This catch block will handle any errors that may have occurred 
                            // on the server that would cause the rollback to fail, such as a closed connection or no transaction present.
                            if (dbaccess.ConnectionString != null)
                            {
                                Console.WriteLine("An exception of type " + ex2.GetType() +
                                " was encountered while attempting to roll back the transaction.");
                            }
                        }
                    }
                    finally
                    {
                        // Disposes whichever DBAccess the variable currently holds. On pages with
                        // nodes, the first one was already disposed before the reassignment.
                        dbaccess.CleanUp();
                        dbaccess.Dispose();
                    }
                    // The page counter advances even after a database failure on this page, so
                    // that page is not fetched again.
                    count++;
                }
            }
            catch (Exception errors)
            {
                // A service, file-write or XML error ends the whole paging loop and skips the
                // remaining pages. The message is traced but not rethrown.
                message = errors.Message;
                HttpContext.Current.Trace.Write("error", errors.Message);

            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal. For example,
        /// it's becomes it''s. A null input returns null, and concatenating that into the SQL
        /// strings above produces nothing between the quotes.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
