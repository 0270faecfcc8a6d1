/*
 * Pulls Twitter data for one tracked account through the SOAP client Service and writes it to SQL
 * tables. The data is the retweets of a tweet, hashtag tweets since a given date, and follower and
 * tweet counts. Each fetch method builds its own Service, with an optional proxy and an AuthHeader
 * carrying encrypted configured credentials, and calls one remote operation. It parses the
 * returned text with LoadXmlDoc, then writes rows plus a status or last-update stamp inside one
 * DBAccess transaction. Errors raised inside their try blocks end in trace output or an audit
 * record, not an exception to the caller. The smaller helpers set FM_LK status columns or store
 * raw XML on a DBAccess the caller supplies.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using evmeNia;
using System.Threading;
using System.Net.Mail;
using System.Text;
using System.Xml;
using System.Configuration;
using midaLor.SocialMedia;
using System.Net;
using OA.DB;

namespace midaLor
{
    public partial class SM : System.Web.Services.WebService
    {
        /// <summary>
        /// Fetches up to nTweetCnt retweets of strTweetId, stores one INSERT_SM_TW_RT row per
        /// TweetActions node, and sets RT_ST_ID = 1 on the matching SM_Twitter row. strLastUpdDate
        /// is only traced. A response containing "Not Found" or "Bad Request" ends the call with
        /// nothing written.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void GetRetweetResult(string strAutoId, string strTweetId, string strScreenName, int nTweetCnt, string strLastUpdDate)
        {
            string strInsert = "";
            string strUpdate = "";
            string strRetweet = "";
            string strProxy = "";
            string strService = "";
            string strCurDate = System.DateTime.Now.ToShortDateString();
            XmlDocument docXML = new XmlDocument();
            XmlNodeList lstNode;


            string strStatus = "";
            int intConflictMaxCount = 10;
            int intConflictError = 0;

            HttpContext.Current.Trace.Write("InsidegetInstCount", strScreenName);
            // AppSettings returns null for a missing key, so a missing PROXYSWITCH throws here.
            // This happens before the try block, so the exception reaches the caller instead of
            // being audited.
            strProxy = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            Service svc = new Service();
            AuthHeader SMAuthHeader = new AuthHeader();
            OA.Security.ACLMain ObjSF = new OA.Security.ACLMain();
            // gszConnectionString and nDBEngine are class fields that every fetch method
            // reassigns. This method uses SM_CONNECTIONSTRING, while the other two use
            // FTUsersConnectionString. int.Parse throws on a non-numeric DATABASEENGINE, again
            // outside the try.
            gszConnectionString = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            strService = CommonObj.GetWebConfigValue("SM_SERVICE", "0");


            strStatus = "Enter SM Twitter";
            intConflictMaxCount = 10;
            intConflictError = 0;
            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);
            // The comparison is exact and case-sensitive, so only "ON" routes calls through the
            // fixed proxy with the process's default credentials. Any other value leaves svc.Proxy
            // untouched.
            if (strProxy == "ON")
            {
                WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                svc.Proxy = myProxy;
                svc.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);
            svc.Url = strService;
            // Both configured header values pass through ACL_EncryptData before going into the
            // SOAP header. ObjSF is disposed at the end of this setup, so any further use of it
            // must come before that Dispose call.
            SMAuthHeader.userName = ObjSF.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            SMAuthHeader.passWord = ObjSF.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            // The header also carries the address of the client that called this web method, not
            // the address of this server.
            string ipAddress = HttpContext.Current.Request.UserHostAddress;
            SMAuthHeader.ipAddress = ipAddress;
            HttpContext.Current.Trace.Write("url", strService);
            svc.AuthHeaderValue = SMAuthHeader;
            ObjSF.Dispose();

            try
            {
                HttpContext.Current.Trace.Write("strScreenName", strScreenName);
                HttpContext.Current.Trace.Write("datefrom", strLastUpdDate);
                HttpContext.Current.Trace.Write("dateto", strCurDate);

                int nSource = 2;
                svc.Timeout = iTimeout;
                // svc.Timeout is set from the class-level iTimeout right before the call. A
                // timeout or SOAP fault lands in the outer catch, which audits it and returns.
                strRetweet = svc.GetReTweets(strTweetId, nTweetCnt);
                OA.DB.DBAccess objDB = null;
                // These are case-sensitive substring checks over the whole response. A match
                // anywhere returns before any database work, so RT_ST_ID keeps its old value.
                if (strRetweet.Contains("Not Found") == true)
                    return;
                else if (strRetweet.Contains("Bad Request") == true)
                    return;

                // The encoding step runs before the XML is parsed. Removing every apostrophe on
                // the next line means none of the field values read below can contain one.
                strRetweet = CommonObj.SpecialEncodeFormFieldData(strRetweet);
                strRetweet = strRetweet.Replace("'", "");
                HttpContext.Current.Trace.Write("xml", strRetweet);


                docXML = LoadXmlDoc(strRetweet);

                XmlNode nRoot = docXML.DocumentElement;
                // SelectNodes with a bare name matches only direct children of the root element.
                // TweetActions elements nested deeper are not picked up.
                lstNode = nRoot.SelectNodes("TweetActions");
                if (lstNode.Count > 0)
                {
                    objDB = new OA.DB.DBAccess(nDBEngine, gszConnectionString);
                    // One transaction covers every retweet insert plus the status update. If any
                    // row fails, the whole batch rolls back, including rows that were inserted
                    // earlier in the loop.
                    objDB.BeignTransaction();
                    try
                    {
                        try
                        {
                            string strScreen = "";
                            string strTwitterUserID = "";
                            string strName = "";
                            string strDescription = "";
                            string strLocation = "";
                            string strTweet = "";
                            string strStatusId = "";
                            string strCreatedAt = "";
                            string strSrc = "";
                            string strLatitude = "";
                            string strLongtude = "";
                            string strPicture = "";

                            HttpContext.Current.Trace.Write("in DB", "DB");
                            if (lstNode.Count > 0)
                            {
                                foreach (XmlNode xNode in lstNode)
                                {
                                    // Every field is reassigned for each node, defaulting to ""
                                    // when its element is absent. This keeps a value from one
                                    // retweet from carrying over into the next.
                                    if (xNode.SelectSingleNode("SCREEN_NAME") != null)
                                        strScreen = xNode.SelectSingleNode("SCREEN_NAME").InnerXml;
                                    else
                                        strScreen = "";

                                    if (xNode.SelectSingleNode("TWITTER_USER_ID") != null)
                                        strTwitterUserID = xNode.SelectSingleNode("TWITTER_USER_ID").InnerXml;
                                    else
                                        strTwitterUserID = "";

                                    if (xNode.SelectSingleNode("NAME") != null)
                                        strName = xNode.SelectSingleNode("NAME").InnerXml;
                                    else
                                        strName = "";
                                    if (xNode.SelectSingleNode("DESCRIPTION") != null)
                                        strDescription = xNode.SelectSingleNode("DESCRIPTION").InnerXml;
                                    else
                                        strDescription = "";

                                    if (xNode.SelectSingleNode("LOCATION") != null)
                                        strLocation = xNode.SelectSingleNode("LOCATION").InnerXml;
                                    else
                                        strLocation = "";

                                    if (xNode.SelectSingleNode("PICTURE_URL") != null)
                                        strPicture = xNode.SelectSingleNode("PICTURE_URL").InnerXml;
                                    else
                                        strPicture = "";

                                    if (xNode.SelectSingleNode("TWEET_STATUS_ID") != null)
                                        strStatusId = xNode.SelectSingleNode("TWEET_STATUS_ID").InnerXml;
                                    else
                                        strStatusId = "";

                                    if (xNode.SelectSingleNode("TWEET_TEXT") != null)
                                        strTweet = xNode.SelectSingleNode("TWEET_TEXT").InnerXml;
                                    else
                                        strTweet = "";
                                    if (xNode.SelectSingleNode("CREATED_AT") != null)
                                        strCreatedAt = xNode.SelectSingleNode("CREATED_AT").InnerXml;
                                    else
                                        strCreatedAt = "";
                                    if (xNode.SelectSingleNode("TWEET_SOURCE") != null)
                                        strSrc = xNode.SelectSingleNode("TWEET_SOURCE").InnerXml;
                                    else
                                        strSrc = "";
                                    if (xNode.SelectSingleNode("LATITUDE") != null)
                                        strLatitude = xNode.SelectSingleNode("LATITUDE").InnerXml;
                                    else
                                        strLatitude = "";
                                    if (xNode.SelectSingleNode("LONGITUDE") != null)
                                        strLongtude = xNode.SelectSingleNode("LONGITUDE").InnerXml;
                                    else
                                        strLongtude = "";

                                    // An empty or unparsable CREATED_AT makes DateTime.Parse
                                    // throw, which rolls back the whole batch through the catch
                                    // below. SpecifyKind only relabels the value as UTC without
                                    // shifting its clock time.
                                    DateTime date = System.DateTime.SpecifyKind(DateTime.Parse(strCreatedAt), System.DateTimeKind.Utc);


                                    // The template is reloaded for every row because the Replace
                                    // calls below consume its placeholders, so a reused string
                                    // would have none left to fill.
                                    strInsert = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_SM_TW_RT");
                                    // The placeholders carry a closing percent sign, so "%1%" does
                                    // not match inside "%10%" through "%16%". "%10%" has "0" after
                                    // "%1", not "%", so the order of these replacements does not
                                    // matter.
                                    strInsert = strInsert.Replace("%1%", EscapeSqlLiteral(strAutoId));
                                    strInsert = strInsert.Replace("%2%", EscapeSqlLiteral(strTweetId));
                                    strInsert = strInsert.Replace("%3%", EscapeSqlLiteral(strScreenName));
                                    strInsert = strInsert.Replace("%4%", EscapeSqlLiteral(strTwitterUserID));
                                    strInsert = strInsert.Replace("%5%", EscapeSqlLiteral(strScreen));
                                    strInsert = strInsert.Replace("%6%", EscapeSqlLiteral(strName));
                                    strInsert = strInsert.Replace("%7%", EscapeSqlLiteral(strDescription));
                                    strInsert = strInsert.Replace("%8%", EscapeSqlLiteral(strLocation));
                                    strInsert = strInsert.Replace("%9%", EscapeSqlLiteral(strPicture));
                                    strInsert = strInsert.Replace("%10%", EscapeSqlLiteral(strStatusId));
                                    strInsert = strInsert.Replace("%11%", EscapeSqlLiteral(strTweet));
                                    // The timestamp is the only value not passed through
                                    // EscapeSqlLiteral. DateTime.ToString() formats it with the
                                    // server's current culture.
                                    strInsert = strInsert.Replace("%12%", date.ToString());
                                    strInsert = strInsert.Replace("%13%", EscapeSqlLiteral(strSrc));
                                    strInsert = strInsert.Replace("%14%", EscapeSqlLiteral(strLatitude));
                                    strInsert = strInsert.Replace("%15%", EscapeSqlLiteral(strLongtude));
                                    // %16% is always filled with an empty string here.
                                    strInsert = strInsert.Replace("%16%", "");
                                    HttpContext.Current.Trace.Write("in DB 1", strInsert);
                                    objDB.ExecCommand(strInsert);
                                }


                            }

                            // This update sits in the same transaction as the inserts. The tweet
                            // is only marked here if every retweet row was written.
                            strUpdate = "UPDATE SM_Twitter SET RT_ST_ID = 1 WHERE AUTO_ID = '%1%' and TWEET_ID = '%2%'";

                            strUpdate = strUpdate.Replace("%1%", EscapeSqlLiteral(strAutoId));
                            strUpdate = strUpdate.Replace("%2%", EscapeSqlLiteral(strTweetId));
                            HttpContext.Current.Trace.Write("in DB 2", strUpdate);
                            objDB.ExecCommand(strUpdate);

                            objDB.CommitTranaction();
                        }
                        catch (Exception ex)
                        {
                            // The error is traced and audited and the transaction rolled back, but
                            // it is not rethrown. Execution therefore continues to the second
                            // update that follows this block.
                            HttpContext.Current.Trace.Write("errordb", ex.Message);
                            string strDesc = "GET INST SEARCH ERROR for  " + strScreenName + ex.Message;
                            int nModule = 901; int nEvent = 913;
                            // The module and event numbers are the same ones the outer catch uses.
                            // Only the description text tells the two failures apart.
                            CommonObj.SaveAuditInfo("FB", "", nModule, nEvent, strDesc, "");
                            try
                            {
                                objDB.RollBackTransaction();
                            }
                            catch (Exception exroll)
                            {
                                // A failed rollback is written to the console only when
                                // ConnectionString is non-null. Otherwise it is dropped silently.
                                if (objDB.ConnectionString != null)
                                {
                                    Console.WriteLine("An exception of type " + exroll.GetType() +
                                        " was encountered while attempting to roll back the transaction.");
                                }
                            }
                        }
                    }
                    finally
                    {
                        // CleanUp and Dispose run whether the batch committed or rolled back,
                        // before the separate status transaction below opens a new connection.
                        objDB.CleanUp();
                        objDB.Dispose();
                    }
                }

                // A second connection and transaction repeat the status update whenever neither
                // early return was taken. So the tweet ends with RT_ST_ID = 1 even when the
                // response had no TweetActions nodes or the insert batch rolled back. Setting the
                // same value twice on the success path leaves the row unchanged.
                objDB = new OA.DB.DBAccess(nDBEngine, gszConnectionString);
                try
                {
                    objDB.BeignTransaction();
                    strUpdate = "UPDATE SM_Twitter SET RT_ST_ID = 1 WHERE AUTO_ID = '%1%' and TWEET_ID = '%2%'";

                    strUpdate = strUpdate.Replace("%1%", EscapeSqlLiteral(strAutoId));
                    strUpdate = strUpdate.Replace("%2%", EscapeSqlLiteral(strTweetId));
                    HttpContext.Current.Trace.Write("in DB 2", strUpdate);
                    objDB.ExecCommand(strUpdate);

                    objDB.CommitTranaction();
                }
                catch
                {
                    objDB.RollBackTransaction();
                    // Rethrowing sends the failure to the outer catch, which writes the audit
                    // record and returns normally.
                    throw;
                }
                finally
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }

            catch (Exception ex)
            {
                // Failures in the service call, XML loading or the second status update end up
                // here. They are recorded with an audit description distinct from the inner catch,
                // and the web method returns without signalling an error.
                strStatus = ex.Message;
                string strDesc = "GET INSTAGRAM COUNT ERROR for  " + strScreenName + ex.Message;
                int nModule = 901; int nEvent = 913;
                CommonObj.SaveAuditInfo("FB", "", nModule, nEvent, strDesc, "");
                HttpContext.Current.Trace.Write("error", ex.Message);
                return;
            }
        }

        // Sets status field strField of FM_LK to strValue with UPDATE_FM_LK, in the rows of strWhere ("" for every row); @ID is strId.
        protected void fnUpdateFmLk(OA.DB.DBAccess objDataAccess, string strField, string strWhere, string strId, string strValue)
        {
            string strUpdate = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_FM_LK");
            // %WHERE% and %FIELD% are filled verbatim and only strValue goes through
            // EscapeSqlLiteral. The id is bound as the @ID parameter, so strWhere should refer to
            // @ID rather than embed the id.
            strUpdate = strUpdate.Replace("%WHERE%", strWhere);
            strUpdate = strUpdate.Replace("%FIELD%", strField);
            strUpdate = strUpdate.Replace("%1%", EscapeSqlLiteral(strValue));

            // A null strId is bound as an empty string, so "WHERE M_ID = @ID" then matches only
            // rows whose M_ID is empty.
            objDataAccess.ExecCommand(strUpdate, new Dictionary<string, object> { { "@ID", strId ?? "" } });
            HttpContext.Current.Trace.Write(strUpdate);
        }

        /// <summary>
        /// Sets B_TW_TWEET on FM_LK to strValue for rows whose M_ID equals strMID. A null or empty
        /// strMID removes the filter entirely, so the UPDATE carries no WHERE clause. Unlike
        /// fnErrorFBNew, the id is embedded as an escaped literal rather than bound as a parameter.
        /// </summary>
        public void fnErrorTWNew(OA.DB.DBAccess objDataAccess, string strMID, string strValue)
        {
            string strUpdate = "";
            strUpdate = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_FM_LK");
            if (strMID != "" && strMID != null)
            {
                strUpdate = strUpdate.Replace("%WHERE%", "WHERE M_ID='" + EscapeSqlLiteral(strMID) + "'");
            }
            else
                strUpdate = strUpdate.Replace("%WHERE%", "");

            strUpdate = strUpdate.Replace("%FIELD%", "B_TW_TWEET");
            strUpdate = strUpdate.Replace("%1%", EscapeSqlLiteral(strValue));

            objDataAccess.ExecCommand(strUpdate);
            HttpContext.Current.Trace.Write(strUpdate);
        }

        /// <summary>
        /// Same steps as fnErrorTWNew, but the column written is FB_PH_ST_ID. A null or empty
        /// strMID likewise leaves the UPDATE with no WHERE clause.
        /// </summary>
        public void fnErrorPhotoNew(OA.DB.DBAccess objDataAccess, string strMID, string strValue)
        {
            string strUpdate = "";
            strUpdate = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_FM_LK");
            if (strMID != "" && strMID != null)
            {
                strUpdate = strUpdate.Replace("%WHERE%", "WHERE M_ID='" + EscapeSqlLiteral(strMID) + "'");
            }
            else
                strUpdate = strUpdate.Replace("%WHERE%", "");

            strUpdate = strUpdate.Replace("%FIELD%", "FB_PH_ST_ID");
            strUpdate = strUpdate.Replace("%1%", EscapeSqlLiteral(strValue));

            objDataAccess.ExecCommand(strUpdate);
            HttpContext.Current.Trace.Write(strUpdate);
        }

        public void fnErrorFBNew(OA.DB.DBAccess objDataAccess, string strMID, string strValue)
        {
            // The WHERE text is chosen here and the id travels as @ID through fnUpdateFmLk. A null
            // or empty strMID yields an empty WHERE, so the UPDATE applies to every row.
            fnUpdateFmLk(objDataAccess, "FB_ST_ID", strMID != "" && strMID != null ? "WHERE M_ID = @ID" : "", strMID, strValue);
        }

        /// <summary>
        /// Stores a raw XML payload of type strType for strAutoId with the current local time. It
        /// then commits the transaction the caller opened on objDBAccess, so that transaction ends
        /// here on success.
        /// </summary>
        public void fnInsertXMLTW(OA.DB.DBAccess objDBAccess, string strAutoId, string strXML, string strType)
        {
            // The XML text is made safe for a quoted SQL literal by doubling apostrophes. The
            // other three values go through EscapeSqlLiteral instead.
            strXML = strXML.Replace("'", "''");
            string strInsert = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_SM_TW_XML");

            // These placeholders have no closing percent sign. "%1" would also match the start of
            // any "%10" in the template, so the template is expected to use only %1 to %4.
            strInsert = strInsert.Replace("%1", EscapeSqlLiteral(strAutoId));
            strInsert = strInsert.Replace("%2", strXML);
            strInsert = strInsert.Replace("%3", EscapeSqlLiteral(strType));
            strInsert = strInsert.Replace("%4", System.DateTime.Now.ToString());
            try
            {
                objDBAccess.ExecCommand(strInsert);
                objDBAccess.CommitTranaction();
            }
            catch (Exception e)
            {
                // A failed insert or commit is only written as a trace warning. It is not rolled
                // back here and not rethrown, so the caller is not told.
                HttpContext.Current.Trace.Warn(e.ToString());
            }

        }



        /// <summary>
        /// Fetches public tweets for strScreenName between strLastUpdDate and now, and stores each
        /// HashTag node as an SM_TWITTER_ST row. It then stamps today's date into the FM_LK
        /// last-update column picked by accountNbr for strMID. A response reporting "Logged
        /// errorId" only adds an SM_TW_ERR row.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void fnGetHashTweets(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string accountNbr)
        {
            string strInsert = "";
            string strUpdate = "";
            string strGetOBJ = "";
            string strProxy = "";
            string strService = "";
            string strPicUrl = "";
            string strName = "";
            string strTweetId = "";
            string strScreen = "";
            string strDescription = "";
            string strCreatedAt = "";
            string strTwitterUserID = "";
            string strOrgTweet = "";
            string strCurDate = System.DateTime.Now.ToShortDateString();
            XmlDocument docXML = new XmlDocument();
            XmlNodeList lstNode;
            string strTweet = "";
            string strStatus = "";
            int intConflictMaxCount = 10;
            int intConflictError = 0;
            HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            strProxy = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            Service svc = new Service();
            AuthHeader SMAuthHeader = new AuthHeader();
            OA.Security.ACLMain ObjSF = new OA.Security.ACLMain();
            // This method and GetFriendsCount write FTUsersConnectionString into the shared field,
            // replacing the SM_CONNECTIONSTRING value GetRetweetResult sets.
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            strStatus = "Enter SM Hash Tweet";
            intConflictMaxCount = 10;
            intConflictError = 0;
            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);
            if (strProxy == "ON")
            {
                WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                svc.Proxy = myProxy;
                svc.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);
            SMAuthHeader.userName = ObjSF.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            SMAuthHeader.passWord = ObjSF.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            string ipAddress = HttpContext.Current.Request.UserHostAddress;
            SMAuthHeader.ipAddress = ipAddress;
            HttpContext.Current.Trace.Write("url", strService);
            string[] hashTags = null;
            svc.AuthHeaderValue = SMAuthHeader;

            //getting the string for use with the query
            var strServiceSource = ConfigurationManager.AppSettings["SERVICE_SOURCE"].ToString();
            // The service URL comes from fnGetDistributedServiceURL rather than SM_SERVICE. A
            // missing SERVICE_SOURCE key or a non-numeric value throws here, before the try block.
            svc.Url = fnGetDistributedServiceURL(2, int.Parse(strServiceSource));

            ObjSF.Dispose();

            OA.DB.DBAccess objDB = null;
            try
            {

                // DateTime.Parse on strLastUpdDate throws on unparsable input, which the outer
                // catch traces before any connection is opened. hashTags is filled through the ref
                // argument.
                strGetOBJ = svc.GetOnlineTweets(ProfileType.Public, "", strScreenName, DateTime.Parse(strLastUpdDate), System.DateTime.Now, ref hashTags);
                strGetOBJ = CommonObj.SpecialEncodeFormFieldData(strGetOBJ);

                if (hashTags != null)
                {
                    if (hashTags.Length > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var s in hashTags)
                        {
                            sb.Append(s).Append(" | ");
                        }
                    }
                }

                HttpContext.Current.Trace.Write("xml", strGetOBJ);



                // One transaction is opened before branching, and each branch commits on its own
                // success path.
                objDB = new OA.DB.DBAccess(nDBEngine, gszConnectionString);
                objDB.BeignTransaction();

                // A response containing "Logged errorId" is treated as a service-side failure.
                // Only strAutoId and the current time are recorded, and the FM_LK last-update
                // column is left as it was, so the same date range is requested next time.
                if (strGetOBJ.Contains("Logged errorId") == true)
                {
                    try
                    {
                        strInsert = "INSERT INTO FT_SM.dbo.SM_TW_ERR (autoId ,TRANDATE) values ('" + EscapeSqlLiteral(strAutoId) + "','" + System.DateTime.Now.ToString() + "')";

                        objDB.ExecCommand(strInsert);
                        objDB.CommitTranaction();
                    }
                    catch (Exception ex)
                    {
                        HttpContext.Current.Trace.Write("errordb", ex.Message);
                        try
                        {
                            objDB.RollBackTransaction();
                        }
                        catch (Exception exroll)
                        {
                            if (objDB.ConnectionString != null)
                            {
                                Console.WriteLine("An exception of type " + exroll.GetType() +
                                    " was encountered while attempting to roll back the transaction.");
                            }
                        }
                    }
                }
                else
                {
                    docXML = LoadXmlDoc(strGetOBJ);

                    XmlNode nRoot = docXML.DocumentElement;
                    // Only direct children named HashTag are read. If there are none, the loop is
                    // skipped but the last-update stamp below still runs.
                    lstNode = nRoot.SelectNodes("HashTag");
                    try
                    {
                        HttpContext.Current.Trace.Write("in DB", "DB");
                        if (lstNode.Count > 0)
                        {
                            foreach (XmlNode xNode in lstNode)
                            {
                                // Each value has its apostrophes removed or turned into spaces
                                // before being concatenated into the SQL text. These values are
                                // not passed through EscapeSqlLiteral.
                                if (xNode.SelectSingleNode("Tweet_ID") != null)
                                {
                                    strTweetId = xNode.SelectSingleNode("Tweet_ID").InnerXml;
                                    strTweetId = strTweetId.Replace("'", " ");
                                }
                                else
                                    strTweetId = "";

                                if (xNode.SelectSingleNode("UserName") != null)
                                {
                                    strScreen = xNode.SelectSingleNode("UserName").InnerXml;
                                    strScreen = strScreen.Replace("'", "");
                                }
                                else
                                    strScreen = "";
                                if (xNode.SelectSingleNode("User") != null)
                                {
                                    strName = xNode.SelectSingleNode("User").InnerXml;
                                    strName = strName.Replace("'", " ");
                                }
                                else
                                    strName = "";
                                if (xNode.SelectSingleNode("TWEET_TEXT") != null)
                                {
                                    strTweet = xNode.SelectSingleNode("TWEET_TEXT").InnerXml;
                                    strTweet = strTweet.Replace("'", "");
                                }
                                else
                                    strTweet = "";
                                if (xNode.SelectSingleNode("Picture_URL") != null)
                                {
                                    strPicUrl = xNode.SelectSingleNode("Picture_URL").InnerXml;
                                    strPicUrl = strPicUrl.Replace("'", " ");
                                }
                                else
                                    strPicUrl = "";
                                if (xNode.SelectSingleNode("Description") != null)
                                {
                                    strDescription = xNode.SelectSingleNode("Description").InnerXml;
                                    strDescription = strDescription.Replace("'", " ");
                                }
                                else
                                    strDescription = "";
                                if (xNode.SelectSingleNode("TWITTER_USER_ID") != null)
                                {
                                    strTwitterUserID = xNode.SelectSingleNode("TWITTER_USER_ID").InnerXml;
                                    strTwitterUserID = strTwitterUserID.Replace("'", " ");
                                }
                                else
                                    strTwitterUserID = "";
                                //last updated

                                if (xNode.SelectSingleNode("CREATED_AT") != null)
                                {
                                    strCreatedAt = xNode.SelectSingleNode("CREATED_AT").InnerXml;
                                    strCreatedAt = strCreatedAt.Replace("'", "");
                                }
                                else
                                    strCreatedAt = "";

                                if (xNode.SelectSingleNode("OriginalTweetBy") != null)
                                {
                                    strOrgTweet = xNode.SelectSingleNode("OriginalTweetBy").InnerXml;
                                    strOrgTweet = strOrgTweet.Replace("'", " ");
                                }
                                else
                                    strOrgTweet = "";

                                strTweet = strTweet.Replace("'", "''");

                                // The N prefixes make the literals Unicode, apart from
                                // ORG_TWEET_ID. STATUS_ID is always '1'. CONVERT(varchar(10), ...,
                                // 101) on a string keeps only its first ten characters, so a
                                // CREATED_AT beginning MM/dd/yyyy keeps just its date part.
                                // TIME_STAMP is today's date in that same form.
                                strInsert = @" INSERT INTO FT_SM.dbo.SM_TWITTER_ST(TWEET_ID,STATUS_ID,SCREEN_NAME,TWEET, CREATED_AT,TIME_STAMP,USER_NAME,AUTO_ID,Main_Name,DESCRIPTION,USER_SCREEN_NAME,PIC_URL,TWITTER_USER_ID,ORG_TWEET_ID) VALUES(N'" + strTweetId + "','1',N'" + strScreen + "',N'" + strTweet + "',CONVERT(varchar(10),'" + strCreatedAt + "',101),CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101),'"
                                    + EscapeSqlLiteral(strEmail) + "','" + EscapeSqlLiteral(strAutoId) + "',N'" + EscapeSqlLiteral(strScreenName) + "',N'" + strDescription + "',N'" + strName + "',N'" + strPicUrl + "',N'" + strTwitterUserID + "','" + strOrgTweet + "')";

                                HttpContext.Current.Trace.Write("in DB 1", strInsert);
                                objDB.ExecCommand(strInsert);

                            }
                        }
                        // The column name is built from a fixed prefix plus a suffix taken from
                        // accountNbr, so each account number of a member has its own last-update
                        // column.
                        strUpdate = "UPDATE FM_LK SET TW_HASH_LAST_UP%NBR% = CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101)" + " WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "'";
                        // SqlNameSuffix keeps only letters and digits. For example, "2" gives
                        // TW_HASH_LAST_UP2 and "" gives TW_HASH_LAST_UP. A null accountNbr makes
                        // Replace delete the placeholder, which also gives TW_HASH_LAST_UP.
                        strUpdate = strUpdate.Replace("%NBR%", SqlNameSuffix(accountNbr));
                        HttpContext.Current.Trace.Write("in DB 2", strUpdate);
                        objDB.ExecCommand(strUpdate);

                        // Committing here makes the tweet rows and the new last-update date
                        // visible together. If any insert fails, neither is kept.
                        objDB.CommitTranaction();

                    }
                    catch (Exception ex)
                    {
                        // The exception is traced and the transaction rolled back, but nothing is
                        // rethrown. The outer finally then disposes the connection.
                        HttpContext.Current.Trace.Write("errordb", ex.Message);
                        try
                        {
                            objDB.RollBackTransaction();
                        }
                        catch (Exception exroll)
                        {
                            if (objDB.ConnectionString != null)
                            {
                                Console.WriteLine("An exception of type " + exroll.GetType() +
                                    " was encountered while attempting to roll back the transaction.");
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                strStatus = ex.Message;
                HttpContext.Current.Trace.Write("error", ex.Message);
                return;
            }
            finally
            {
                // objDB is still null when the service call or response encoding fails before the
                // connection is created, so the null check avoids cleaning up a connection that
                // never existed.
                if (objDB != null)
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads follower, following and tweet counts for strScreenName and stores at most one
        /// SM_TW_COUNT row per AUTO_ID per day. It then stamps today's date into the FM_LK count
        /// last-update column picked by accountNbr. It carries no WebMethod attribute, so it is not
        /// exposed as an operation of this web service.
        /// </summary>
        public void GetFriendsCount(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string accountNbr)
        {
            string strInsert = "";
            string strUpdate = "";
            string strGetOBJ = "";
            string strProxy = "";
            string strService = "";
            string strFollowing = "";
            string strFollowers = "";
            string strTweets = "";
            string strName = "";
            string strCurDate = System.DateTime.Now.ToShortDateString();
            XmlDocument docXML = new XmlDocument();
            XmlNodeList lstNode;
            string strStatus = "";
            int intConflictMaxCount = 10;
            int intConflictError = 0;
            HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            strProxy = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            Service svc = new Service();
            AuthHeader SMAuthHeader = new AuthHeader();
            OA.Security.ACLMain ObjSF = new OA.Security.ACLMain();

            strService = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

            strStatus = "Enter SM Tweet";
            intConflictMaxCount = 10;
            intConflictError = 0;
            HttpContext.Current.Trace.Write("beforeproxy", strScreenName);
            if (strProxy == "ON")
            {
                WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                svc.Proxy = myProxy;
                svc.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            HttpContext.Current.Trace.Write("afterproxy", strScreenName);
            svc.Url = strService;
            SMAuthHeader.userName = ObjSF.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            SMAuthHeader.passWord = ObjSF.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            string ipAddress = HttpContext.Current.Request.UserHostAddress;
            SMAuthHeader.ipAddress = ipAddress;
            HttpContext.Current.Trace.Write("url", strService);

            svc.AuthHeaderValue = SMAuthHeader;
            ObjSF.Dispose();

            OA.DB.DBAccess objDB = null;
            try
            {

                // This call uses the SM_SERVICE URL set earlier, not the distributed URL that
                // fnGetHashTweets uses.
                strGetOBJ = svc.GetFriendsCount(strScreenName);

                // The raw response is written out before encoding, keyed by screen name and auto
                // id, together with the service URL.
                writeToFile(strScreenName + "_" + strAutoId, "TWCOUNT", strGetOBJ, "---", "---", svc.Url);

                strGetOBJ = CommonObj.SpecialEncodeFormFieldData(strGetOBJ);

                HttpContext.Current.Trace.Write("xml", strGetOBJ);
                // strLastUpdDate is parsed only for this trace line, but an invalid value still
                // throws here. That sends the call to the outer catch before any connection is
                // opened.
                HttpContext.Current.Trace.Write("datefrom", DateTime.Parse(strLastUpdDate).ToString());
                HttpContext.Current.Trace.Write("dateto", System.DateTime.Now.ToString());

                objDB = new OA.DB.DBAccess(nDBEngine, gszConnectionString);
                objDB.BeignTransaction();

                // Any occurrence of "Logged errorId =" leads to only the last-update date being
                // stamped, with no count row written for today.
                if (strGetOBJ.IndexOf("Logged errorId =") > -1)
                {
                    strUpdate = "UPDATE FM_LK SET  TW_COUNT_LAST_UP%NB% = CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101)" + " WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "'";
                    strUpdate = strUpdate.Replace("%NB%", SqlNameSuffix(accountNbr));
                    HttpContext.Current.Trace.Write("in DB 2", strUpdate);
                    objDB.ExecCommand(strUpdate);

                    objDB.CommitTranaction();

                }
                else
                {
                    // Only direct children named Friends under the root are read.
                    docXML = LoadXmlDoc(strGetOBJ);

                    XmlNode nRoot = docXML.DocumentElement;
                    lstNode = nRoot.SelectNodes("Friends");

                    try
                    {
                        HttpContext.Current.Trace.Write("in DB", "DB");
                        if (strGetOBJ.IndexOf("Logged errorId =") > 0)
                        {
                            strUpdate = "UPDATE FM_LK SET STATUS_ID TW_COUNT_LAST_UP%NB% = CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101)" + " WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "'";
                            strUpdate = strUpdate.Replace("%NB%", SqlNameSuffix(accountNbr));
                            HttpContext.Current.Trace.Write("in DB 2", strUpdate);
                            objDB.ExecCommand(strUpdate);
                        }
                        else
                        {
                            if (lstNode.Count > 0)
                            {
                                // Each pass overwrites the three values, so only the last Friends
                                // node is used. It is inserted once after the loop. Missing
                                // Followers or Tweets_Count default to "0", and a missing
                                // Following defaults to "".
                                foreach (XmlNode xNode in lstNode)
                                {
                                    if (xNode.SelectSingleNode("Followers") != null)
                                    {
                                        strFollowers = xNode.SelectSingleNode("Followers").InnerXml;
                                        strFollowers = strFollowers.Replace("'", " ");
                                    }
                                    else
                                        strFollowers = "0";
                                    if (xNode.SelectSingleNode("Following") != null)
                                    {
                                        strFollowing = xNode.SelectSingleNode("Following").InnerXml;
                                        strFollowing = strFollowing.Replace("'", " ");
                                    }
                                    else
                                        strFollowing = "";
                                    if (xNode.SelectSingleNode("Tweets_Count") != null)
                                    {
                                        strTweets = xNode.SelectSingleNode("Tweets_Count").InnerXml;
                                        strTweets = strTweets.Replace("'", " ");
                                    }
                                    else
                                        strTweets = "0";
                                }

                                strName = strName.Replace("'", "''");
                                // IF NOT EXISTS compares TRANS_DATE formatted with style 101
                                // (mm/dd/yyyy) to today's MM/dd/yyyy string. A second run on the
                                // same day leaves the earlier counts and adds no row.
                                strInsert = @"IF NOT EXISTS(SELECT AUTO_ID, TRANS_DATE FROM FT_SM.dbo.SM_TW_COUNT WHERE AUTO_ID='" + EscapeSqlLiteral(strAutoId) + "' AND CONVERT(varchar(10),TRANS_DATE,101)=CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101)" +
                                    ") INSERT INTO FT_SM.dbo.SM_TW_COUNT (FL_COUNT,FLG_COUNT,TWITTER_ID,TOT_TW_COUNT,AUTO_ID)VALUES('" + strFollowers + "','" + strFollowing + "','" + EscapeSqlLiteral(strScreenName) + "','" + strTweets + "','" + EscapeSqlLiteral(strAutoId) + "')";

                                HttpContext.Current.Trace.Write("in DB 1", strInsert);
                                objDB.ExecCommand(strInsert);

                            }
                            // The last-update date is stamped even when there were no Friends
                            // nodes and so no count row was written.
                            strUpdate = "UPDATE FM_LK SET TW_COUNT_LAST_UP%NB% = CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101)" + " WHERE M_ID = '" + EscapeSqlLiteral(strMID) + "'";
                            strUpdate = strUpdate.Replace("%NB%", SqlNameSuffix(accountNbr));
                            HttpContext.Current.Trace.Write("in DB 2", strUpdate);
                            objDB.ExecCommand(strUpdate);
                        }

                        // The count insert and the date stamp commit together. If either fails,
                        // the catch below rolls both back.
                        objDB.CommitTranaction();
                    }
                    catch (Exception ex)
                    {
                        HttpContext.Current.Trace.Write("errordb", ex.Message);
                        try
                        {
                            objDB.RollBackTransaction();
                        }
                        catch (Exception exroll)
                        {
                            if (objDB.ConnectionString != null)
                            {
                                Console.WriteLine("An exception of type " + exroll.GetType() +
                                    " was encountered while attempting to roll back the transaction.");
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                strStatus = ex.Message;
                HttpContext.Current.Trace.Write("error", ex.Message);
                return;
            }
            finally
            {
                if (objDB != null)
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }
        }

        /// <summary>
        /// Reduces a value to the characters for which char.IsLetterOrDigit is true, so it can be
        /// appended to a column name. For example, "2;x" becomes "2x", "" stays "", and null stays
        /// null.
        /// </summary>
        private static string SqlNameSuffix(string strValue)
        {
            return strValue == null ? null : new string(strValue.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
