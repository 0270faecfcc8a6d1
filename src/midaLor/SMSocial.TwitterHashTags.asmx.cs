/*
 * Fetches tweets for one tracked term from a SOAP social-media service and stores them in SQL
 * tables inside one database transaction. The fetch covers the window from the caller's
 * last-update time to now. The response string is first sorted by marker text: empty, no-record,
 * bad-request and logged-error responses only record a status code through fnErrorStatusNew. A
 * normal response is loaded as XML and walked one TwitterSearch node at a time. For each tweet the
 * code writes user, hashtag, media and URL mention rows, can download images to local storage,
 * inserts the main tweet row and, when coordinates are present, a check-in row; it then stamps
 * FM_LK and commits, or rolls the whole batch back on failure, and finally hands the response and
 * timings to writeToFile.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Configuration;
using OA.DB;
using evmeNia.Classes;
using OA.Security;
using midaLor;
using System.Net;
using System.Web.Configuration;
using System.Net.Mail;
using System.Net.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static evmeNia.Classes.FamilyTree;
namespace midaLor
{
    public partial class SMSocial : SM
    {
        /// <summary>
        /// All inputs are strings. strLastUpdDate must parse with DateTime.Parse. strAutoId,
        /// strEmail, strScreenName and strMID are quoted for SQL before they are used, and strMID
        /// and criteria go to fnErrorStatusNew on every status path. Nothing is returned: the
        /// outcome is the rows written, the status code recorded, and the trace and file output.
        /// </summary>
        public void fnGetTwitterHashTags(string strScreenName, string strLastUpdDate, string strAutoId, string strEmail, string strMID, string accountNbr, string criteria)
        {
            // sSQL is reused for every statement built below. sResult holds only the final FM_LK
            // update text, which the trace calls also echo.
            string sSQL = "", sResult = "";
            string scrName = "";
            string upddate = System.DateTime.Now.ToShortDateString();
            // The per-tweet fields are declared once and reassigned for each TwitterSearch node.
            // Every extraction below sets a value on both its found and missing branches, so no
            // scalar value carries over from one tweet to the next.
            string sTwitterUserId = "", sLocation = "", sDescription = "", sFollower = "", sFollowing = "", sLon = "", sLat = "", str_ImageURL = "";
            string sTwitId = "", sUserScreenName = "", sCreatedat = "", sRetCount = "", sFavCount = "";
            string sOriginalTweetID = "";
            string sTweetText = "", sTweetSource = "", sTweetType = "", sOrgTweetSts = "";
            // Read once per call. Any value other than "0" sends each tweet's Tweet_Type through
            // XMLProcessor.adjustTweetType before it is stored.
            string sInReplyTwitter = "", sInReplyScreen = "", sInReplyStatus = "", sADJSVCTWTP = CommonObj.GetWebConfigValue("ADJUST_TW_TYPE", "0");
            string sTweetCount = "", sListedCount = "", sURL = "";
            // Nothing after this declaration assigns sLocationU, so the USR_LOC column always
            // receives an empty string.
            string sTimezone = "", sLocationU = "";
            XmlDocument doc = new XmlDocument();
            XmlNodeList parentNode, pnodeU, _nodeURLs;
            // The four mention arrays stay null until the first Entities node is reached. They are
            // reset and then read only inside that loop.
            UrlMentions[] arr_Urls = null;
            UserMentions[] arr_Users = null;
            HTMentions[] arr_Hts = null;
            MedMentions[] arr_Med = null;
            // Both branches of the TwitterSearch count check set bResult to true. The FM_LK update
            // therefore runs whenever the XML pass reaches that point without throwing.
            bool bResult = false;
            System.Web.HttpContext.Current.Trace.Write("Insidegettweet", strScreenName);
            string strProxyON = System.Configuration.ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
            SocialMedia.Service StService = new SocialMedia.Service();
            SocialMedia.AuthHeader StAuth = new SocialMedia.AuthHeader();
            // objACL only encrypts the SOAP header credentials and is disposed once the header is
            // built.
            ACLMain objACL = new ACLMain();
            // This value is only written to the trace. The endpoint actually called is assigned to
            // StService.Url from fnGetDistributedServiceURL.
            string str_URLtwitter = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            // These are inherited fields, not locals. Every DBAccess created below, including the
            // one in the outer catch, is built from them. int.Parse throws FormatException if
            // DATABASEENGINE is not an integer.
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            // Only the outer catch overwrites Err_Stage, setting it to the screen name and the
            // exception message.
            string Err_Stage = "Enter SM Tweet"; int Err_Code = 10, Err_Desc = 0;

            System.Web.HttpContext.Current.Trace.Write("beforeproxy", strScreenName);
            // Only the exact, case-sensitive string "ON" enables the proxy. Any other value, "on"
            // included, leaves the service on a direct connection.
            if (strProxyON == "ON")
            {
                // The second argument makes the proxy bypass local addresses.
                WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                StService.Proxy = myProxy;
                // The proxy authenticates with the default credentials of the process or
                // impersonated identity, not with the SOAP header values.
                StService.Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
            }
            System.Web.HttpContext.Current.Trace.Write("afterproxy", strScreenName);
            // iTimeout is inherited. The SOAP client's Timeout property is in milliseconds and
            // bounds the GetOnlineTweetsEx call below.
            StService.Timeout = iTimeout;
            // The configured user name and password go through ACL_EncryptData before they are
            // placed in the header, so the service receives the encrypted form.
            StAuth.userName = objACL.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            StAuth.passWord = objACL.ACL_EncryptData(System.Configuration.ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            // This is the address of the client that made the current HTTP request to this server,
            // not the server's own address.
            String sIPAddress = System.Web.HttpContext.Current.Request.UserHostAddress;
            StAuth.ipAddress = sIPAddress;
            System.Web.HttpContext.Current.Trace.Write("url", str_URLtwitter);
            string str_serviceSource = System.Configuration.ConfigurationManager.AppSettings["SERVICE_SOURCE"].ToString();
            string str_serviceTweet = System.Configuration.ConfigurationManager.AppSettings["SRVC_TWEET"].ToString();
            StService.AuthHeaderValue = StAuth;
            // Both configuration values must be integers, or a FormatException escapes to the
            // caller. The returned URL replaces the proxy class's default endpoint.
            StService.Url = fnGetDistributedServiceURL(Convert.ToInt32(str_serviceTweet), Int32.Parse(str_serviceSource));
            objACL.Dispose();

            // objDBAccess stays null until the service call has returned. The outer catch and the
            // finally block both test for that.
            DBAccess objDBAccess = null;
            System.Web.HttpContext.Current.Trace.Warn("Function: fnGetTweets");
            string[] strDate = null;
            // Apostrophes are doubled so the values fit inside single-quoted SQL literals, and
            // null becomes an empty string. For example, it's becomes it''s.
            string sAutoIdSql = (strAutoId ?? "").Replace("'", "''");
            string sEmailSql = (strEmail ?? "").Replace("'", "''");
            string sScreenNameSql = (strScreenName ?? "").Replace("'", "''");
            string sMIDSql = (strMID ?? "").Replace("'", "''");
            try
            {
                // st and et bracket the whole fetch-and-store pass and are passed to writeToFile
                // as start and end times.
                string st = DateTime.Now.ToString();
                // The window runs from strLastUpdDate to the current server time. DateTime.Parse
                // uses the current culture, and a FormatException here lands in the outer catch,
                // which records status "1". strDate is passed by reference and not read
                // afterwards.
                string sTweet = StService.GetOnlineTweetsEx(DateTime.Parse(strLastUpdDate), DateTime.Now, ref strDate, "", strScreenName);
                // The transaction opens only after the service call succeeds, so a failed call
                // never leaves an open transaction behind.
                objDBAccess = new DBAccess(nDBEngine, gszConnectionString);
                objDBAccess.BeignTransaction();
                // The encoding is applied before classification and parsing. The marker checks,
                // LoadXmlDoc and writeToFile all see the encoded text.
                sTweet = CommonObj.SpecialEncodeFormFieldData(sTweet);
                // The branches are tested in order and the first match wins. For example, a
                // response containing both "Bad Request" and "Timeout expired" takes the
                // bad-request branch and gets status "3" without an SM_TW_ERR row.
                if (sTweet == "" || sTweet == null)
                {
                    // An empty response is recorded with status code "1", the same code used when
                    // no TwitterSearch nodes are found or when the outer catch runs.
                    fnErrorStatusNew(objDBAccess, "TW_PST_ID", strMID, "1", criteria);
                    objDBAccess.CommitTranaction();
                }
                else if (sTweet.Contains("No Reecord Found") || sTweet.Contains("No Record Found"))
                {
                    // Both spellings of the no-record marker give status code "2".
                    fnErrorStatusNew(objDBAccess, "TW_PST_ID", strMID, "2", criteria);
                    objDBAccess.CommitTranaction();
                }
                else if (sTweet.Contains("Bad Request"))
                {
                    // A bad-request response is recorded as "3" and committed, with no SM_TW_ERR
                    // row.
                    fnErrorStatusNew(objDBAccess, "TW_PST_ID", strMID, "3", criteria);
                    objDBAccess.CommitTranaction();
                }
                else if (sTweet.Contains("Logged errorId") || sTweet.Contains("Timeout expired") || sTweet.Contains("System.Data.SqlClient.SqlException"))
                {
                    // This branch uses the same status "3" as a bad request. It also logs an
                    // SM_TW_ERR row keyed by the auto ID.
                    fnErrorStatusNew(objDBAccess, "TW_PST_ID", strMID, "3", criteria);
                    try
                    {
                        // TRANDATE is the current date as MM/dd/yyyy text, and autoId is the
                        // quoted strAutoId.
                        sSQL = "INSERT INTO " + FTSM_SCHEMA + "SM_TW_ERR (autoId ,TRANDATE) values ('" + sAutoIdSql + "','" + DateTime.Now.ToString("MM/dd/yyyy") + "')";
                        System.Web.HttpContext.Current.Trace.Warn("Function: fnGetTweets Query: " + sSQL);
                        objDBAccess.ExecCommand(sSQL);
                        // On this path the only commit follows the insert. If the insert throws,
                        // control goes to the rollback instead and nothing in this transaction is
                        // committed.
                        objDBAccess.CommitTranaction();
                    }
                    catch (Exception exi)
                    {
                        // The exception is only traced and not rethrown, so execution continues to
                        // writeToFile.
                        System.Web.HttpContext.Current.Trace.Write("errordb", exi.Message);
                        try
                        {
                            objDBAccess.RollBackTransaction();
                        }
                        catch (Exception exRollback)
                        {
                            // Throws an InvalidOperationException if the connection 
                            // is closed or the current transaction has already been 
                            // committed or rolled back.
                            if (objDBAccess.ConnectionString != null)
                            {
                                // The message is written only when ConnectionString is non-null.
                                // In neither case is the rollback failure rethrown.
                                Console.WriteLine("An exception of type " + exRollback.GetType() +
                                                  " was encountered while attempting to roll back the transaction.");
                            }
                        }
                    }
                }
                else
                {
                    // sImagePath and itype are shared by the media-image save and the
                    // profile-image save for every tweet in this response.
                    string sImagePath = "";
                    int itype = 0;
                    string SqlUrl = "";
                    // TWMode is read once and passed unchanged to every SavePhotoByte call.
                    string strMode = System.Configuration.ConfigurationManager.AppSettings["TWMode"];
                    bool istweetavailable = false;
                    // A parse failure here is outside the inner try. It reaches the outer catch,
                    // which calls CleanUp on this DBAccess and records status "1" through a new
                    // one.
                    doc = LoadXmlDoc(sTweet);

                    XmlNode root = doc.DocumentElement;
                    // Only TwitterSearch elements that are direct children of the root are
                    // selected. Each one is handled as one tweet.
                    parentNode = root.SelectNodes("TwitterSearch");
                    try
                    {
                        System.Web.HttpContext.Current.Trace.Write("in DB", "DB");
                        // When there are no TwitterSearch nodes, status "1" is recorded but the
                        // FM_LK timestamp is still updated below.
                        if (parentNode.Count > 0)
                        {
                            // Tweets are processed in document order, and all of their rows share
                            // the single transaction opened before classification.
                            foreach (XmlNode n in parentNode)
                            {
                                // Every field follows the same pattern. It takes the InnerXml of
                                // the named child, so escaped entities stay as written (an
                                // ampersand stays &amp;), then turns each apostrophe into a space.
                                // A missing child gives an empty string.
                                if (n.SelectSingleNode("Tweet_ID") != null)
                                {
                                    // sTwitId becomes TWEET_ID on the tweet row and on every
                                    // mention row, and it is the EXT_ID key for the check-in row.
                                    sTwitId = n.SelectSingleNode("Tweet_ID").InnerXml;
                                    sTwitId = sTwitId.Replace("'", " ");
                                }
                                else
                                    sTwitId = "";
                                if (n.SelectSingleNode("UserName") != null)
                                {
                                    // UserName is stored in SCREEN_NAME on the tweet row, while
                                    // Screen_Name below goes to USER_SCREEN_NAME.
                                    scrName = n.SelectSingleNode("UserName").InnerXml;
                                    scrName = scrName.Replace("'", " ");
                                }
                                else
                                    scrName = "";
                                if (n.SelectSingleNode("TWEET_TEXT") != null)
                                {
                                    sTweetText = n.SelectSingleNode("TWEET_TEXT").InnerXml;
                                    sTweetText = sTweetText.Replace("'", " ");
                                }
                                else
                                    sTweetText = "";
                                // ORIGINAL_TWEET_BY is stored in ORG_TWEET_ID.
                                if (n.SelectSingleNode("ORIGINAL_TWEET_BY") != null)
                                {
                                    sOriginalTweetID = n.SelectSingleNode("ORIGINAL_TWEET_BY").InnerXml;
                                    sOriginalTweetID = sOriginalTweetID.Replace("'", " ");
                                }
                                else
                                    sOriginalTweetID = "";
                                if (n.SelectSingleNode("Retweet_Count") != null)
                                {
                                    sRetCount = n.SelectSingleNode("Retweet_Count").InnerXml;
                                    sRetCount = sRetCount.Replace("'", " ");
                                }
                                else
                                    sRetCount = "";
                                if (n.SelectSingleNode("Favourite_Count") != null)
                                {
                                    sFavCount = n.SelectSingleNode("Favourite_Count").InnerXml;
                                    sFavCount = sFavCount.Replace("'", " ");
                                }
                                else
                                    sFavCount = "";
                                if (n.SelectSingleNode("Screen_Name") != null)
                                {
                                    sUserScreenName = n.SelectSingleNode("Screen_Name").InnerXml;
                                    sUserScreenName = sUserScreenName.Replace("'", " ");
                                }
                                else
                                    sUserScreenName = "";
                                if (n.SelectSingleNode("TWITTER_USER_ID") != null)
                                {
                                    sTwitterUserId = n.SelectSingleNode("TWITTER_USER_ID").InnerXml;
                                    sTwitterUserId = sTwitterUserId.Replace("'", " ");
                                }
                                else
                                    sTwitterUserId = "";
                                if (n.SelectSingleNode("Location") != null)
                                {
                                    sLocation = n.SelectSingleNode("Location").InnerXml;
                                    sLocation = sLocation.Replace("'", " ");
                                }
                                else
                                    sLocation = "";
                                if (n.SelectSingleNode("Followers") != null)
                                {
                                    sFollower = n.SelectSingleNode("Followers").InnerXml;
                                    sFollower = sFollower.Replace("'", " ");
                                }
                                else
                                    sFollower = "";
                                if (n.SelectSingleNode("Following") != null)
                                {
                                    sFollowing = n.SelectSingleNode("Following").InnerXml;
                                    sFollowing = sFollowing.Replace("'", " ");
                                }
                                else
                                    sFollowing = "";
                                // Picture_URL is stored as INT_URL as-is, and is also the source
                                // for the optional local image copy stored in PIC_URL.
                                if (n.SelectSingleNode("Picture_URL") != null)
                                {
                                    str_ImageURL = n.SelectSingleNode("Picture_URL").InnerXml;
                                    str_ImageURL = str_ImageURL.Replace("'", " ");
                                }
                                else
                                    str_ImageURL = "";
                                // Lat and Lon are written to the tweet row and also decide whether
                                // a check-in row is written.
                                if (n.SelectSingleNode("Lat") != null)
                                {
                                    sLat = n.SelectSingleNode("Lat").InnerXml;
                                    sLat = sLat.Replace("'", " ");
                                }
                                else
                                    sLat = "";
                                if (n.SelectSingleNode("Lon") != null)
                                {
                                    sLon = n.SelectSingleNode("Lon").InnerXml;
                                    sLon = sLon.Replace("'", " ");
                                }
                                else
                                    sLon = "";
                                if (n.SelectSingleNode("Description") != null)
                                {
                                    sDescription = n.SelectSingleNode("Description").InnerXml;
                                    sDescription = sDescription.Replace("'", " ");
                                }
                                else
                                    sDescription = "";
                                // CREATED_AT is used three ways: truncated for CREATED_AT, split
                                // for TIME_TW, and stored whole in FULL_DATE.
                                if (n.SelectSingleNode("CREATED_AT") != null)
                                {
                                    sCreatedat = n.SelectSingleNode("CREATED_AT").InnerXml;
                                    sCreatedat = sCreatedat.Replace("'", " ");
                                }
                                else
                                    sCreatedat = "";
                                if (n.SelectSingleNode("Tweet_Source") != null)
                                {
                                    sTweetSource = n.SelectSingleNode("Tweet_Source").InnerXml;
                                    sTweetSource = sTweetSource.Replace("'", " ");
                                }
                                else
                                    sTweetSource = "";
                                // Unlike the other fields, a missing Tweet_Type defaults to "0"
                                // rather than an empty string.
                                if (n.SelectSingleNode("Tweet_Type") != null)
                                {
                                    sTweetType = n.SelectSingleNode("Tweet_Type").InnerXml;
                                    sTweetType = sTweetType.Replace("'", " ");
                                    // The adjustment applies only to a Tweet_Type that is present.
                                    // The "0" default below is stored unchanged.
                                    if (sADJSVCTWTP != "0") sTweetType = new XMLProcessor().adjustTweetType(sTweetType);
                                }
                                else
                                    sTweetType = "0";
                                if (n.SelectSingleNode("Timezone") != null)
                                {
                                    sTimezone = n.SelectSingleNode("Timezone").InnerXml;
                                    sTimezone = sTimezone.Replace("'", " ");
                                }
                                else
                                    sTimezone = "";
                                if (n.SelectSingleNode("Tweets_Count") != null)
                                {
                                    sTweetCount = n.SelectSingleNode("Tweets_Count").InnerXml;
                                    sTweetCount = sTweetCount.Replace("'", " ");
                                }
                                else
                                    sTweetCount = "";
                                if (n.SelectSingleNode("Listed_Count") != null)
                                {
                                    sListedCount = n.SelectSingleNode("Listed_Count").InnerXml;
                                    sListedCount = sListedCount.Replace("'", " ");
                                }
                                else
                                    sListedCount = "";
                                if (n.SelectSingleNode("Url ") != null)
                                {
                                    sURL = n.SelectSingleNode("Url ").InnerXml;
                                    sURL = sURL.Replace("'", " ");
                                }
                                else
                                    sURL = "";
                                if (n.SelectSingleNode("IN_REPLY_TO_SCREENNAME ") != null)
                                {
                                    sInReplyScreen = n.SelectSingleNode("IN_REPLY_TO_SCREENNAME ").InnerXml;
                                    sInReplyScreen = sInReplyScreen.Replace("'", " ");
                                }
                                else
                                    sInReplyScreen = "";
                                if (n.SelectSingleNode("IN_REPLY_TO_TWITTER_USERID ") != null)
                                {
                                    sInReplyTwitter = n.SelectSingleNode("IN_REPLY_TO_TWITTER_USERID ").InnerXml;
                                    sInReplyTwitter = sInReplyTwitter.Replace("'", " ");
                                }
                                else
                                    sInReplyTwitter = "";
                                if (n.SelectSingleNode("IN_REPLY_TO_STATUSID ") != null)
                                {
                                    sInReplyStatus = n.SelectSingleNode("IN_REPLY_TO_STATUSID ").InnerXml;
                                    sInReplyStatus = sInReplyStatus.Replace("'", " ");
                                }
                                else
                                    sInReplyStatus = "";
                                if (n.SelectSingleNode("ORIGINAL_TWEET_STATUS_ID ") != null)
                                {
                                    sOrgTweetSts = n.SelectSingleNode("ORIGINAL_TWEET_STATUS_ID ").InnerXml;
                                    sOrgTweetSts = sOrgTweetSts.Replace("'", " ");
                                }
                                else
                                    sOrgTweetSts = "";

                                // Each Entities child of the tweet is processed on its own and
                                // writes its own mention rows. A tweet without one writes no
                                // mention rows.
                                pnodeU = n.SelectNodes("Entities");
                                foreach (XmlNode Entitiesnode in pnodeU)
                                {
                                    string name = "";
                                    // each tweet stores only its own mentions, none of the previous tweet's
                                    arr_Users = new UserMentions[0]; arr_Hts = new HTMentions[0]; arr_Med = new MedMentions[0]; arr_Urls = new UrlMentions[0];
                                    // All UserMentions containers under this Entities node are
                                    // read, but each one replaces arr_Users, so only the last
                                    // container's mentions reach the insert.
                                    _nodeURLs = Entitiesnode.SelectNodes("UserMentions");
                                    foreach (XmlNode Usernodes in _nodeURLs)
                                    {
                                        // The array length is the container's child count, and
                                        // child i is looked up by the name User_i. For example,
                                        // three children User_0..User_2 give three rows; a slot
                                        // with no matching child keeps null fields, which
                                        // concatenate as empty strings.
                                        int iUserCount = Usernodes.ChildNodes.Count;
                                        arr_Users = new UserMentions[iUserCount];
                                        for (int iUser = 0; iUser < iUserCount; iUser++)
                                        {
                                            UserMentions objum = new UserMentions();
                                            arr_Users[iUser] = objum;
                                            // If several User_i nodes match, each writes into the
                                            // same object, so the last one's values are kept.
                                            XmlNodeList userNodeList = Usernodes.SelectNodes("User_" + iUser);
                                            foreach (XmlNode ulocalnode in userNodeList)
                                            {
                                                if (ulocalnode.SelectSingleNode("Screen_Name") != null)
                                                {
                                                    name = ulocalnode.SelectSingleNode("Screen_Name").InnerXml;
                                                    name = name.Replace("'", " ");
                                                }
                                                else
                                                    name = "";
                                                objum.USRMSCR = name;
                                                if (ulocalnode.SelectSingleNode("TWITTER_USER_ID") != null)
                                                {
                                                    name = ulocalnode.SelectSingleNode("TWITTER_USER_ID").InnerXml;
                                                    name = name.Replace("'", " ");
                                                }
                                                else
                                                    name = "";
                                                objum.USRMTWID = name;
                                                if (ulocalnode.SelectSingleNode("UserName") != null)
                                                {
                                                    name = ulocalnode.SelectSingleNode("UserName").InnerXml;
                                                    name = name.Replace("'", " ");
                                                }
                                                else
                                                    name = "";
                                                objum.USRMNAME = name;
                                                if (ulocalnode.SelectSingleNode("Start") != null)
                                                {
                                                    name = ulocalnode.SelectSingleNode("Start").InnerXml;
                                                    name = name.Replace("'", " ");
                                                }
                                                else
                                                    name = "";
                                                objum.USRMStart = name;
                                                if (ulocalnode.SelectSingleNode("End") != null)
                                                {
                                                    name = ulocalnode.SelectSingleNode("End").InnerXml;
                                                    name = name.Replace("'", " ");
                                                }
                                                else
                                                    name = "";
                                                objum.USRMEnd = name;
                                            }
                                        }
                                    }
                                    // This try covers only user-mention inserts. A failing insert
                                    // is traced and skips the remaining user rows, and processing
                                    // continues with the hashtags.
                                    try
                                    {
                                        // Count() on an array equals its Length. An empty array
                                        // writes nothing.
                                        if (arr_Users.Count() > 0)
                                        {
                                            foreach (UserMentions objs in arr_Users)
                                            {
                                                // Values use N'' Unicode literals. TRANS_DATE is
                                                // MM/dd/yyyy text, exactly ten characters, so
                                                // CONVERT to varchar(10) keeps it whole.
                                                sSQL = "INSERT INTO " + FTSM_SCHEMA + "SM_TW_USRMT(Screen_Name,TWITTER_USER_ID,UserName,START_UM,END_UM,TWEET_ID,AUTO_ID,TRANS_DATE) VALUES(N'" + objs.USRMSCR + "',N'" + objs.USRMTWID + "',N'"
                                                            + objs.USRMNAME + "',N'" + objs.USRMStart + "',N'" + objs.USRMEnd + "',N'" + sTwitId + "',N'" + sAutoIdSql + "',CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101))";
                                                System.Web.HttpContext.Current.Trace.Write("in DB UserMentions", sSQL);
                                                objDBAccess.ExecCommand(sSQL);
                                            }
                                        }
                                    }
                                    catch (Exception exi)
                                    {
                                        System.Web.HttpContext.Current.Trace.Write("in DB UserMentions exception", exi.ToString());
                                    }

                                    string HTNames = "";
                                    // Hashtags follow the user-mention pattern: the array is sized
                                    // by the child count, children are named Hash_i, and the last
                                    // container wins.
                                    _nodeURLs = Entitiesnode.SelectNodes("HashTagMentions");
                                    foreach (XmlNode HashTagnodes in _nodeURLs)
                                    {
                                        int iHashCount = HashTagnodes.ChildNodes.Count;
                                        arr_Hts = new HTMentions[iHashCount];
                                        for (int iHash = 0; iHash < iHashCount; iHash++)
                                        {
                                            HTMentions objht = new HTMentions();
                                            arr_Hts[iHash] = objht;
                                            XmlNodeList hashTagNodeList = HashTagnodes.SelectNodes("Hash_" + iHash);
                                            foreach (XmlNode hlocalnode in hashTagNodeList)
                                            {
                                                if (hlocalnode.SelectSingleNode("HashTag") != null)
                                                {
                                                    HTNames = hlocalnode.SelectSingleNode("HashTag").InnerXml;
                                                    HTNames = HTNames.Replace("'", " ");
                                                }
                                                else
                                                    HTNames = "";
                                                objht.HTM = HTNames;
                                                if (hlocalnode.SelectSingleNode("Start") != null)
                                                {
                                                    HTNames = hlocalnode.SelectSingleNode("Start").InnerXml;
                                                    HTNames = HTNames.Replace("'", " ");
                                                }
                                                else
                                                    HTNames = "";
                                                objht.HTMStart = HTNames;
                                                if (hlocalnode.SelectSingleNode("End") != null)
                                                {
                                                    HTNames = hlocalnode.SelectSingleNode("End").InnerXml;
                                                    HTNames = HTNames.Replace("'", " ");
                                                }
                                                else
                                                    HTNames = "";
                                                objht.HTMEnd = HTNames;
                                            }
                                        }
                                    }
                                    try
                                    {
                                        // A hashtag insert failure is traced and skips only the
                                        // remaining hashtag rows for this Entities node.
                                        if (arr_Hts.Count() > 0)
                                        {
                                            foreach (HTMentions objur in arr_Hts)
                                            {
                                                // The hashtag's end offset goes to the End_HASH
                                                // column. The auto ID precedes the tweet ID in this
                                                // column list.
                                                sSQL = "INSERT INTO " + FTSM_SCHEMA + "SM_TW_HMT(HashTag,Start,End_HASH,AUTO_ID,TWEET_ID,TRANS_DATE) VALUES(N'" + objur.HTM + "',N'" + objur.HTMStart + "',N'"
                                                            + objur.HTMEnd + "',N'" + sAutoIdSql + "',N'" + sTwitId + "',CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101))";
                                                System.Web.HttpContext.Current.Trace.Write("in DB HashtagMentions", sSQL);
                                                objDBAccess.ExecCommand(sSQL);
                                            }
                                        }
                                    }
                                    catch (Exception exi)
                                    {
                                        System.Web.HttpContext.Current.Trace.Write("in DB HashtagMentions exception", exi.ToString());
                                    }

                                    string MEDNames = "";
                                    // Media items follow the same pattern with Media_i children.
                                    // Each item has eight fields, and Sizes is kept as raw inner
                                    // XML.
                                    _nodeURLs = Entitiesnode.SelectNodes("MediaMentions");
                                    foreach (XmlNode Medianodes in _nodeURLs)
                                    {
                                        int iMedCount = Medianodes.ChildNodes.Count;
                                        arr_Med = new MedMentions[iMedCount];
                                        for (int iMed = 0; iMed < iMedCount; iMed++)
                                        {
                                            MedMentions objmed = new MedMentions();
                                            arr_Med[iMed] = objmed;
                                            XmlNodeList mediaNodeList = Medianodes.SelectNodes("Media_" + iMed);
                                            foreach (XmlNode mlocalnode in mediaNodeList)
                                            {
                                                if (mlocalnode.SelectSingleNode("Type") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("Type").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMType = MEDNames;
                                                if (mlocalnode.SelectSingleNode("ID") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("ID").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMID = MEDNames;
                                                if (mlocalnode.SelectSingleNode("MediaUrl") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("MediaUrl").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMMediaUrl = MEDNames;
                                                if (mlocalnode.SelectSingleNode("MediaUrlHttps") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("MediaUrlHttps").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMUrlHttps = MEDNames;
                                                if (mlocalnode.SelectSingleNode("Url") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("Url").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMUrl = MEDNames;
                                                if (mlocalnode.SelectSingleNode("DisplayUrl") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("DisplayUrl").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMDisplayUrl = MEDNames;
                                                if (mlocalnode.SelectSingleNode("ExpandedUrl") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("ExpandedUrl").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMExpandedUrl = MEDNames;
                                                if (mlocalnode.SelectSingleNode("Sizes") != null)
                                                {
                                                    MEDNames = mlocalnode.SelectSingleNode("Sizes").InnerXml;
                                                    MEDNames = MEDNames.Replace("'", " ");
                                                }
                                                else
                                                    MEDNames = "";
                                                objmed.MEDMSizes = MEDNames;
                                            }
                                        }
                                    }
                                    try
                                    {
                                        if (arr_Med.Count() > 0)
                                        {
                                            // itype is reset to 0 for every media item. It stays 0
                                            // when PhysicalSave is off, so IS_PROC records that no
                                            // save was attempted.
                                            itype = 0;
                                            foreach (MedMentions objmed in arr_Med)
                                            {
                                                itype = 0;
                                                // Only a CheckData result of exactly "0" continues.
                                                // A media ID already in SM_TW_MMT, or any other
                                                // result, skips both the download and the insert.
                                                SqlUrl = "IF EXISTS (SELECT 1 FROM " + FTSM_SCHEMA + "SM_TW_MMT (NOLOCK) where ID ='" + objmed.MEDMID + "')  SELECT 1 ELSE SELECT 0";
                                                if (new XMLProcessor().CheckData(SqlUrl) == "0")
                                                {
                                                    // Only the exact value "1" enables downloading media
                                                    // to local storage.
                                                    if (System.Configuration.ConfigurationManager.AppSettings["PhysicalSave"] == "1")
                                                    {
                                                        ImageDraw imagedraw = new ImageDraw();
                                                        try
                                                        {
                                                            Byte[] imageBytes = null;
                                                            // The image is downloaded from the HTTPS media URL
                                                            // and saved under a name built from the media ID,
                                                            // the TWMode setting and the tracked term.
                                                            imageBytes = imagedraw.GetPhoto(objmed.MEDMUrlHttps);
                                                            sImagePath = imagedraw.SavePhotoByte(strMode, imageBytes, objmed.MEDMID, strScreenName);
                                                            // SavePhotoByte signals failure through its returned
                                                            // text. A result containing "Image exception" falls
                                                            // back to the remote URL with itype 2, and a real
                                                            // path gives itype 1.
                                                            if (sImagePath.Contains("Image exception"))
                                                            {
                                                                itype = 2;
                                                                sImagePath = objmed.MEDMUrlHttps;
                                                            }
                                                            else
                                                            {
                                                                itype = 1;
                                                            }
                                                        }
                                                        catch (Exception ex1)
                                                        {
                                                            // A thrown download or save error is handled like a
                                                            // failed save: the remote HTTPS URL is kept and
                                                            // itype is 2.
                                                            System.Web.HttpContext.Current.Trace.Warn("Image not created: " + ex1.ToString());
                                                            sImagePath = objmed.MEDMUrlHttps;
                                                            itype = 2;
                                                        }
                                                    }
                                                    else
                                                        sImagePath = objmed.MEDMUrlHttps;

                                                    // Columns map by position: the HTTPS URL goes to
                                                    // INT_URL, itype to IS_PROC, and sImagePath (local
                                                    // path or remote URL) to MediaUrlHttps. The IF NOT
                                                    // EXISTS repeats the ID check inside the statement.
                                                    sSQL = "IF NOT EXISTS (select ID from " + FTSM_SCHEMA + "SM_TW_MMT (nolock) where ID ='" + objmed.MEDMID + "') INSERT INTO " + FTSM_SCHEMA + "SM_TW_MMT(Type,ID,MediaUrl,INT_URL,Url,DisplayUrl,Sizes,ExpandedUrl,TWEET_ID,AUTO_ID,TRANS_DATE,IS_PROC,MediaUrlHttps) VALUES(N'" + objmed.MEDMType + "',N'"
                                                                + objmed.MEDMID + "',N'" + objmed.MEDMMediaUrl + "',N'" + objmed.MEDMUrlHttps + "',N'" + objmed.MEDMUrl + "',N'" + objmed.MEDMDisplayUrl + "',N'"
                                                                + objmed.MEDMSizes + "',N'" + objmed.MEDMExpandedUrl + "',N'" + sTwitId + "',N'" + sAutoIdSql + "',CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101),'"
                                                                + itype + "','" + sImagePath + "')";
                                                    System.Web.HttpContext.Current.Trace.Write("in DB MediaMentions", sSQL);
                                                    objDBAccess.ExecCommand(sSQL);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exi)
                                    {
                                        System.Web.HttpContext.Current.Trace.Write("in DB MediaMentions exception", exi.ToString());
                                    }

                                    string URLNames = "";
                                    // URL mentions follow the same pattern with URL_i children and
                                    // five fields. The lower-case url child supplies URLMURL.
                                    _nodeURLs = Entitiesnode.SelectNodes("UrlMentions");
                                    foreach (XmlNode URLNodes in _nodeURLs)
                                    {
                                        int iUrlCount = URLNodes.ChildNodes.Count;
                                        arr_Urls = new UrlMentions[iUrlCount];
                                        for (int iUrl = 0; iUrl < iUrlCount; iUrl++)
                                        {
                                            UrlMentions objur = new UrlMentions();
                                            arr_Urls[iUrl] = objur;
                                            XmlNodeList urlNodeList = URLNodes.SelectNodes("URL_" + iUrl);
                                            foreach (XmlNode ulocalnode in urlNodeList)
                                            {
                                                if (ulocalnode.SelectSingleNode("url") != null)
                                                {
                                                    URLNames = ulocalnode.SelectSingleNode("url").InnerXml;
                                                    URLNames = URLNames.Replace("'", " ");
                                                }
                                                else
                                                    URLNames = "";
                                                objur.URLMURL = URLNames;
                                                if (ulocalnode.SelectSingleNode("Display_URL") != null)
                                                {
                                                    URLNames = ulocalnode.SelectSingleNode("Display_URL").InnerXml;
                                                    URLNames = URLNames.Replace("'", " ");
                                                }
                                                else
                                                    URLNames = "";
                                                objur.URLMDisplay = URLNames;
                                                if (ulocalnode.SelectSingleNode("Expanded_URL") != null)
                                                {
                                                    URLNames = ulocalnode.SelectSingleNode("Expanded_URL").InnerXml;
                                                    URLNames = URLNames.Replace("'", " ");
                                                }
                                                else
                                                    URLNames = "";
                                                objur.URLMExpanded = URLNames;
                                                if (ulocalnode.SelectSingleNode("Start") != null)
                                                {
                                                    URLNames = ulocalnode.SelectSingleNode("Start").InnerXml;
                                                    URLNames = URLNames.Replace("'", " ");
                                                }
                                                else
                                                    URLNames = "";
                                                objur.URLMStart = URLNames;
                                                if (ulocalnode.SelectSingleNode("End") != null)
                                                {
                                                    URLNames = ulocalnode.SelectSingleNode("End").InnerXml;
                                                    URLNames = URLNames.Replace("'", " ");
                                                }
                                                else
                                                    URLNames = "";
                                                objur.URLMEnd = URLNames;
                                            }
                                        }
                                    }
                                    try
                                    {
                                        // A URL insert failure is traced and skips only the
                                        // remaining URL rows for this Entities node.
                                        if (arr_Urls.Count() > 0)
                                        {
                                            foreach (UrlMentions objur in arr_Urls)
                                            {
                                                sSQL = "INSERT INTO " + FTSM_SCHEMA + "SM_TW_UMT(URL,Display_URL,Expanded_URL,Start_MEN,End_MEN,TWEET_ID,AUTO_ID,TRANS_DATE) VALUES(N'" + objur.URLMURL + "',N'" + objur.URLMDisplay + "',N'"
                                                            + objur.URLMExpanded + "',N'" + objur.URLMStart + "',N'" + objur.URLMEnd + "',N'" + sTwitId + "',N'" + sAutoIdSql + "',CONVERT(varchar(10),'" + System.DateTime.Now.ToString("MM/dd/yyyy") + "',101))";
                                                // These trace calls use the same labels as the media
                                                // inserts.
                                                System.Web.HttpContext.Current.Trace.Write("in DB MediaMentions", sSQL);
                                                objDBAccess.ExecCommand(sSQL);
                                            }
                                        }
                                    }
                                    catch (Exception exi)
                                    {
                                        System.Web.HttpContext.Current.Trace.Write("in DB MediaMentions exception", exi.ToString());
                                    }
                                }

                                string[] st_createdate = sCreatedat.Split('T');
                                // strDate1[0] is the text before the first '+'. A timestamp with a
                                // +hh:mm offset loses the offset, and text without '+' is used
                                // whole.
                                string[] strDate1 = sCreatedat.Split('+');
                                sTweetText = sTweetText.Replace("'", "''");

                                // The profile-image save repeats the media logic for Picture_URL,
                                // naming the file by tweet ID instead of media ID.
                                if (System.Configuration.ConfigurationManager.AppSettings["PhysicalSave"] == "1")
                                {
                                    ImageDraw imagedraw = new ImageDraw();
                                    try
                                    {
                                        Byte[] imageBytes = null;
                                        imageBytes = imagedraw.GetPhoto(str_ImageURL);
                                        // SavePhotoByte is called with the tracked term and the
                                        // tweet ID.
                                        sImagePath = imagedraw.SavePhotoByte(strMode, imageBytes, sTwitId, strScreenName);
                                        if (sImagePath.Contains("Image exception"))
                                        {
                                            itype = 2;
                                            sImagePath = str_ImageURL;
                                        }
                                        else
                                            itype = 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Web.HttpContext.Current.Trace.Warn("Image not created: " + ex.ToString());
                                        sImagePath = str_ImageURL;
                                        itype = 2;
                                    }
                                }
                                else
                                    sImagePath = str_ImageURL;
                                // Columns and values are matched by position across the following
                                // lines, so adding or moving a column means editing both lists in
                                // the same order.
                                sSQL = " INSERT INTO " + FTSM_SCHEMA + "SM_TWITTER_ST(TWEET_ID,STATUS_ID,SCREEN_NAME,TWEET, CREATED_AT,TIME_STAMP,USER_NAME,AUTO_ID,MAIN_NAME,INT_URL,LON,LAT,LOCATION,FOLLOWER,FOLLOWING,TWITTER_USER_ID,USER_SCREEN_NAME,DESCRIPTION,FAV_COUNT,RET_COUNT,SOURCE,TIME_TW, FULL_DATE,ORG_TWEET_ID, USR_LOC, USR_TIMEZONE, TWEET_TYPE, ORG_TWEET_STS, IN_REP_SCR, IN_REP_USRID,IN_REP_STS,IS_PROC,PIC_URL) VALUES('";
                                // STATUS_ID is always '0' for rows written here.
                                sSQL += sTwitId + "','0',N'";
                                sSQL += scrName + "',N'";
                                sSQL += sTweetText + "',CONVERT(varchar(10),'";
                                // CONVERT to varchar(10) keeps only the first ten characters of
                                // CREATED_AT.
                                sSQL += sCreatedat + "',101),'";
                                // TIME_STAMP is the current server time formatted yyyy-MM-dd
                                // HH:mm:ss.
                                sSQL += System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','";
                                // USER_NAME receives the quoted strEmail.
                                sSQL += sEmailSql + "','";
                                // MAIN_NAME is the tracked term with a leading '#'. For example,
                                // strScreenName "news" is stored as N'#news'.
                                sSQL += sAutoIdSql + "',N'#";
                                sSQL += sScreenNameSql + "','";
                                // INT_URL always gets the original picture URL, while PIC_URL at
                                // the end gets sImagePath.
                                sSQL += str_ImageURL + "','";
                                sSQL += sLon + "','";
                                sSQL += sLat + "','";
                                sSQL += sLocation + "','";
                                sSQL += sFollower + "','";
                                sSQL += sFollowing + "','";
                                sSQL += sTwitterUserId + "',N'";
                                sSQL += sUserScreenName + "',N'";
                                sSQL += sDescription + "','";
                                sSQL += sFavCount + "','";
                                sSQL += sRetCount + "',N'";
                                sSQL += sTweetSource + "', CONVERT(DATETIME,'";
                                // TIME_TW converts the pre-offset text to DATETIME. A value SQL
                                // Server cannot convert raises an error that reaches the inner
                                // catch and rolls back the whole batch.
                                sSQL += strDate1[0] + "'),'";
                                // FULL_DATE keeps the CREATED_AT text untouched apart from the
                                // earlier apostrophe replacement.
                                sSQL += sCreatedat + "','";
                                sSQL += sOriginalTweetID + "','";
                                sSQL += sLocationU + "','";
                                sSQL += sTimezone + "','";
                                sSQL += sTweetType.Replace("'", "''") + "','";
                                sSQL += sOrgTweetSts + "','";
                                sSQL += sInReplyScreen + "','";
                                sSQL += sInReplyTwitter + "','";
                                sSQL += sInReplyStatus + "','";
                                sSQL += itype + "','";
                                sSQL += sImagePath + "')";
                                System.Web.HttpContext.Current.Trace.Write("in DB 1", sSQL);
                                // This insert has no local try. Any failure stops the tweet loop
                                // and rolls back every row written for this response.
                                objDBAccess.ExecCommand(sSQL);
                                // Both coordinates must be non-null, non-empty and not exactly
                                // "0". A value such as "0.0" still passes.
                                if ((sLon != null && sLon != "0" && sLon != "") && (sLat != null && sLat != "0" && sLat != ""))
                                {
                                    // The check-in row is deduplicated on tweet ID plus auto ID.
                                    // USER_ID is the tracked term, SRC_ID is '2', SRC_NAME is the
                                    // tweet source, and this table has no schema prefix.
                                    sSQL = "IF NOT EXISTS (select EXT_ID from IKATA_CHECKIN where EXT_ID ='" + sTwitId + "' and AUTO_ID = '" + sAutoIdSql + "')insert into IKATA_CHECKIN(AUTO_ID,USER_ID,LONG_ID,LAT_ID,CH_DATE,TRAN_DATE,EXT_ID,SRC_ID,SRC_NAME)values('" + sAutoIdSql + "','" + sScreenNameSql + "','" + sLon + "','" + sLat + "',CONVERT(varchar(10),'" + sCreatedat + "',101),'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + sTwitId + "','2','" + sTweetSource + "')";
                                    System.Web.HttpContext.Current.Trace.Write("in DB 3", sSQL);
                                    objDBAccess.ExecCommand(sSQL);

                                }

                            }
                            // This point is reached only after every tweet's inserts ran without
                            // an uncaught error.
                            bResult = true;
                        }
                        else
                        {
                            // An XML response without TwitterSearch nodes records status "1" but
                            // still counts as handled for the timestamp update.
                            fnErrorStatusNew(objDBAccess, "TW_PST_ID", strMID, "1", criteria);
                            bResult = true;
                        }
                        if (bResult == true)
                        {
                            try
                            {

                                System.Web.HttpContext.Current.Trace.Warn("Done true query: " + sResult);
                                // FM_LK gets the current time in TW_HASH_LAST_UP and TW_PST_ID set
                                // to 1 for the quoted M_ID.
                                sResult = "UPDATE FM_LK SET TW_HASH_LAST_UP = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',TW_PST_ID=1 WHERE M_ID = '" + sMIDSql + "'";
                                sResult = sResult.Replace("%NB%", (accountNbr ?? "").Replace("'", "''"));
                                System.Web.HttpContext.Current.Trace.Write("in DB 2", sResult);
                                // A failure here is only traced. The commit below still keeps the
                                // tweet rows without the timestamp change.
                                objDBAccess.ExecCommand(sResult);
                                System.Web.HttpContext.Current.Trace.Write("Query SUCCESSFULy EXECUTED  ", sResult);
                            }
                            catch (Exception exd)
                            {
                                System.Web.HttpContext.Current.Trace.Write("exp", exd.ToString());
                            }
                        }
                        // This single commit makes all tweet, mention, check-in and FM_LK changes
                        // for this response permanent together.
                        objDBAccess.CommitTranaction();
                        System.Web.HttpContext.Current.Trace.Write("Tansaction commited  ", sResult);
                    }
                    catch (Exception exi)
                    {
                        System.Web.HttpContext.Current.Trace.Write("errordb", exi.Message);
                        try
                        {
                            // The rollback discards every tweet and mention row written so far in
                            // this call, plus any status recorded in the same transaction.
                            objDBAccess.RollBackTransaction();
                            System.Web.HttpContext.Current.Trace.Write("Tansaction rollback  ", sResult);
                        }
                        catch (Exception exRollback)
                        {
                            // The rollback failure is traced here and, when ConnectionString is
                            // non-null, described on the console. It is not rethrown.
                            System.Web.HttpContext.Current.Trace.Warn(exRollback.ToString());
                            // Throws an InvalidOperationException if the connection 
                            // is closed or the current transaction has already been 
                            // committed or rolled back.
                            if (objDBAccess.ConnectionString != null)
                            {
                                Console.WriteLine("An exception of type " + exRollback.GetType() +
                                                  " was encountered while attempting to roll back the transaction.");
                            }
                        }
                    }
                }
                // et is taken once any classification branch finishes without an exception
                // escaping to the outer catch.
                string et = DateTime.Now.ToString();
                // The log entry is keyed by term and auto ID and labelled "TWHT". It holds the
                // encoded response, the service URL and the start and end times; it is skipped
                // when the outer catch runs.
                writeToFile(strScreenName + "_" + strAutoId, "TWHT", sTweet, "---", "---", StService.Url, st, et);
            }
            catch (Exception ex)
            {
                // This is reached by a failed service call, an unparsable date, an XML load error
                // or a failure in a status branch. Any existing DBAccess is cleaned up with no
                // explicit rollback.
                if (objDBAccess != null)
                    objDBAccess.CleanUp();
                // A fresh connection and transaction record status "1". An exception here leaves
                // the method, with finally still running.
                objDBAccess = new DBAccess(nDBEngine, gszConnectionString);
                objDBAccess.BeignTransaction();
                fnErrorStatusNew(objDBAccess, "TW_PST_ID", strMID, "1", criteria);
                objDBAccess.CommitTranaction();
                Err_Stage = "GetTweets Error" + strScreenName + " " + ex.Message;
                System.Web.HttpContext.Current.Trace.Write("error", ex.Message);
                objDBAccess.CleanUp();
                objDBAccess.Dispose();
            }
            finally
            {
                // finally also runs after the outer catch, and objDBAccess then refers to the
                // connection created there.
                if (objDBAccess != null)
                {
                    objDBAccess.CleanUp();
                    objDBAccess.Dispose();
                }
            }
        }
    }
}
