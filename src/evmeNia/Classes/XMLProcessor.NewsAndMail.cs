/*
 * Fetches news items, RSS channel lists and mail user records from the social media service and
 * stores them through SQL templates, with news items also gathered for a Solr push. Every method
 * opens one DBAccess transaction, calls the service, hands the raw response to getXMLDoc, and
 * treats the call as successful only when obj.Audit is absent or carries an ErrorCode of "0", null
 * or empty. GetNewsFeeds pages through results and builds one INSERT and one SolrRequest per News
 * element. It commits and pushes only when a page comes back empty, the configured page limit is
 * reached or a check fails. GetChannels passes the deserialized channel list to ChannelsDetails
 * for saving, and GetMailsInfo writes two rows per mail record. Outcomes are recorded on obj
 * through SetAuditInfo and its start and end time stamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using System.Web;
using OA.DB;
using midaLor.Classes.Solr;
using midaLor.Classes.Solr.Model;
namespace evmeNia.Classes
{
    public partial class XMLProcessor
    {
        //! Get News Feeds
        public void GetNewsFeeds(midaLor.SocialMedia.Service objService, midaLor.SocialMedia.Search[] objKeywords, Media obj)
        {
            // Function_ID is kept for GetSolrID. The two settings read next are parsed before the
            // outer try, so a missing QueueId key (ToString on null) or a non-numeric InvokeIter
            // throws straight out of this method, and no audit is recorded on obj.
            string Function = obj.Function_ID;
            string strQueue = System.Configuration.ConfigurationManager.AppSettings["QueueId"].ToString();
            // InvokeIter caps how many pages one run fetches. With a value of 3, pages 1, 2 and 3
            // are requested, and the run is finalized after page 3 even if the service has more
            // items.
            int iInvokeIter = int.Parse(System.Configuration.ConfigurationManager.AppSettings["InvokeIter"]);
            // Trace.Warn goes through HttpContext.Current, and this call sits outside the try. The
            // method therefore has to run inside an ASP.NET request; without a current context
            // this line throws before any work is done.
            HttpContext.Current.Trace.Warn("GetNewsFeeds");
            // CallStartDate and CallEndDate bracket the whole run. SrvStartDate and SrvEndDate
            // below are overwritten on each page, so after the loop they hold only the last
            // service call's times.
            obj.CallStartDate = DateTime.Now.ToString();
            string strSQL = "", strResponse = "", strGroup = "";
            int nRecords = 0;
            long totalResults = 0, itemsPerPage = 0;
            int currentPage = 1;
            // The group comes from the first entry of obj.objKeywords when its Group is non-empty,
            // and from CONF.APP_GROUP_NAME otherwise. obj.objKeywords must hold at least one
            // entry, because this index sits outside the try. The service call itself is given the
            // objKeywords parameter, not obj.objKeywords.
            strGroup = (obj.objKeywords[0].Group != null && obj.objKeywords[0].Group != "") ? obj.objKeywords[0].Group : CONF.APP_GROUP_NAME;
            HttpContext.Current.Trace.Warn("GetNewsFeeds Group: ", obj.objKeywords[0].Group);
            // bUpdated drives the do-while below. It becomes true once the run has been finalized:
            // by a commit after an empty page, the page limit or a failed check, or by a rollback
            // after an exception while processing a page.
            bool bUpdated = false;
            //! Load Connection Strings
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // These instance fields are set here and used as they stand by GetMailsInfo and
            // GetContentDBDetails, which do not load them themselves.
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            DBAccess oDBser = null;
            try
            {
                //! Create Database
                oDBser = new DBAccess(nDBEngine, gszConnectionString);
                // One BeignTransaction call covers every page. CommitTranaction or
                // RollBackTransaction is reached only in the branches that end the loop, so
                // inserts from all pages of a run are finished together.
                oDBser.BeignTransaction();
                //! Trace Object
                TraceObject(obj);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Sm_d_ID: ", obj.Sm_d_ID);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Auto_ID: ", obj.Auto_ID);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Screen_Name: ", obj.Screen_Name);
                HttpContext.Current.Trace.Warn("GetNewsFeeds ModuleID: ", obj.ModuleID);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Function_ID: ", obj.Function_ID);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Data_ID: ", obj.Data_ID);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Last_Run: ", obj.Last_Run);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Last_Update: ", obj.Last_Update);
                HttpContext.Current.Trace.Warn("GetNewsFeeds DateTo: ", obj.DateTo);
                HttpContext.Current.Trace.Warn("GetNewsFeeds Email: ", obj.Email);

                foreach (Keyword objkey in obj.objKeywords)
                {
                    HttpContext.Current.Trace.Warn("Keywords", objkey.Value);
                }

                // Per-item values live outside the node loop and are overwritten for each News
                // element. Every field except strTimeStamp is reset in an else branch when its
                // element is missing, and strTimeStamp is read only inside its own branch, so no
                // value carries from one item into the next.
                bool IsSucceeded = false;
                string strRow = "";
                string strChannelId = "";
                string strChannelName = "";
                string strNewsId = "";
                string strTitle = "";
                string strDescription = "";
                string strPublishedDate = "";
                string strLinkUrl = "";
                string strSwitchedDate = "";
                string strTotalRows = "";
                string strTimeStamp = "";
                string strStrippedDescription = "";
                string strChannelNameAr = "";
                string strRowInsertDate = "";
                string strIsDeleted = "";
                string strUserId = "";
                string strSiteId = "";
                string strIp = "";
                string strGroupId = "";
                string strParentChannelId = "";
                string strIsStreamProcessed = "";
                string strIsProcessed = "";
                XmlDocument xmlDocRes = null;
                XmlNodeList nodeList;
                XmlNode root;
                XmlNode rootNodeRes;

                HttpContext.Current.Trace.Warn("before List<SolrRequest> ListSolrNews = new List<SolrRequest>();" + currentPage);
                //! 1 - create empty solr list of request
                List<SolrRequest> ListSolrNews = new List<SolrRequest>();
                // iMark counts items across all pages, starting at 1 and never reset per page, so
                // the first item of page two continues the count from page one. It feeds GetSolrID
                // and the time-based NEWS_ID below.
                int iMark = 1;
                do
                {
                    // IsSucceeded is cleared on each page so that one page's service result cannot
                    // carry over to the next.
                    IsSucceeded = false;
                    HttpContext.Current.Trace.Warn("iCurrentPage=" + currentPage);
                    obj.SrvStartDate = DateTime.Now.ToString();
                    //! 2 - call service with page number
                    strResponse = objService.GetGroupNewsFeed(strGroup, objKeywords, currentPage, DateTime.Parse(obj.Last_Update), DateTime.Parse(obj.DateTo), out totalResults, out itemsPerPage);
                    // SrvEndDate is stamped right after the service returns and before any
                    // parsing, so the Srv pair measures only the remote call.
                    obj.SrvEndDate = DateTime.Now.ToString();
                    //! Save the response into a class
                    midaLor.SocialMedia.ResponseResult objRes = new midaLor.SocialMedia.ResponseResult();
                    // The raw response is wrapped in a ResponseResult because that is the type
                    // getXMLDoc takes.
                    objRes.ResponseXML = strResponse;
                    //! Trace Execution
                    HttpContext.Current.Trace.Warn("Group", strGroup);
                    //! Check for database update
                    xmlDocRes = getXMLDoc(objRes, obj, oDBser);

                    //! Check for Service Error from Web Service
                    if (obj.Audit != null)
                    {
                        // A page succeeds when there is no audit, or when the audit's ErrorCode is
                        // "0", null or empty. Any other code skips item processing and finalizes
                        // the run in the else branch.
                        if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                            IsSucceeded = true;
                    }
                    else
                        IsSucceeded = true;
                    //!
                    if (xmlDocRes != null && IsSucceeded)
                    {
                        // root and rootNodeRes both point at the document element, and News items
                        // are read as its direct children only.
                        root = xmlDocRes.DocumentElement;
                        rootNodeRes = xmlDocRes.DocumentElement;
                        //! Get News Records
                        try
                        {
                            nodeList = rootNodeRes.SelectNodes("News");
                            HttpContext.Current.Trace.Warn("nodeList.Count= ", nodeList.Count.ToString());
                            if (nodeList.Count > 0)
                            {
                                // nRecords totals the items of every page and is the count passed
                                // to SetAuditInfo on success. For example, pages of 20 and 15
                                // items followed by an empty page report 35.
                                nRecords += nodeList.Count;
                                // bUpdated stays false after a page with items, so the loop asks
                                // for the next page unless the InvokeIter check below ends the
                                // run.
                                bUpdated = false;
                                foreach (XmlNode node in nodeList)
                                {
                                    //! Solr
                                    SolrRequest solistobj = new SolrRequest();
                                    // The type value 4 is used in three places: it is set here, it
                                    // appears as "_4_" in the unique ID below, and it is passed to
                                    // fnPushData together with ListSolrNews.
                                    solistobj.SM_TYPE = 4;
                                    // Auto_ID must parse as an int. A non-numeric value throws
                                    // inside the page try, which rolls back the whole run.
                                    solistobj.AUTO_ID = int.Parse(obj.Auto_ID);
                                    solistobj.QUEUE_ID = strQueue;
                                    // The Solr ID is built from Function_ID, the running iMark and
                                    // the queue id, so it changes from item to item within a run.
                                    solistobj.ID = GetSolrID(Function, iMark, strQueue);
                                    solistobj.COL1 = "SYS";
                                    solistobj.COL4 = "1";
                                    //! NEWS_ID
                                    if (node.SelectSingleNode("NEWS_ID") != null)
                                    {
                                        // InnerXml, used for every field in this loop, returns the
                                        // element's markup rather than its text. An entity such as
                                        // &amp; stays escaped, and any child tags are kept inside
                                        // the value.
                                        strNewsId = node.SelectSingleNode("NEWS_ID").InnerXml;
                                    }
                                    else
                                        strNewsId = "";
                                    //! Replace a too long id with a time based one, moved on by the item's mark so that items of the same millisecond differ
                                    if (strNewsId.Length > 10)
                                    {
                                        // Worked example: 1712345678901 milliseconds plus iMark 2
                                        // gives 1712345678903, and dropping the first three digits
                                        // leaves 2345678903, a 10-character id. DateTime.Now is
                                        // local time, so the difference from the epoch includes
                                        // the local offset.
                                        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
                                        long lMilliseconds = (long)ts.TotalMilliseconds + iMark;
                                        strNewsId = lMilliseconds.ToString();
                                        strNewsId = strNewsId.Substring(3);
                                    }
                                    //! PARENT_CHANNEL_ID
                                    if (node.SelectSingleNode("PARENT_CHANNEL_ID") != null)
                                        strParentChannelId = node.SelectSingleNode("PARENT_CHANNEL_ID").InnerXml;
                                    else
                                        strParentChannelId = "";
                                    //! CHANNEL_ID
                                    if (node.SelectSingleNode("CHANNEL_ID") != null)
                                    {
                                        strChannelId = node.SelectSingleNode("CHANNEL_ID").InnerXml;
                                        // SRC_ID is set only when CHANNEL_ID exists.
                                        // ACCOUNT_USER_ID below is always assigned, and gets an
                                        // empty string when the element is missing.
                                        solistobj.SRC_ID = strChannelId;
                                    }
                                    else
                                        strChannelId = "";
                                    solistobj.ACCOUNT_USER_ID = strChannelId;

                                    //! Get Title
                                    if (node.SelectSingleNode("TITLE") != null)
                                    {
                                        strTitle = node.SelectSingleNode("TITLE").InnerXml;
                                        // The encoded title is the form that goes to Solr, into
                                        // the SQL insert and into the unique ID, so all three
                                        // carry the same text.
                                        strTitle = CommonObj.EncodeFormFieldData(strTitle);
                                        solistobj.TITLE = strTitle;
                                    }
                                    else
                                        strTitle = "";

                                    //! Create UniqueID
                                    string strUniqueID = "";
                                    // The parent channel takes precedence over the channel. With
                                    // Auto_ID 7, no parent, channel 12 and title Hello, the key is
                                    // 7_4_12_Hello before GetSolrUniqueId; with parent 3 it
                                    // becomes 7_4_3_Hello whatever the channel.
                                    if (strParentChannelId != "" && strParentChannelId != null)
                                    {
                                        strUniqueID = obj.Auto_ID + "_4_" + strParentChannelId + "_" + strTitle;
                                    }
                                    else
                                    {
                                        strUniqueID = obj.Auto_ID + "_4_" + strChannelId + "_" + strTitle;
                                    }
                                    strUniqueID = GetSolrUniqueId(strUniqueID);
                                    solistobj.UNIQUEID = strUniqueID;
                                    HttpContext.Current.Trace.Warn("GetSolrUniqueId ", strUniqueID);
                                    //! DESCRIPTION
                                    if (node.SelectSingleNode("DESCRIPTION") != null)
                                    {
                                        strDescription = node.SelectSingleNode("DESCRIPTION").InnerXml;
                                        strDescription = CommonObj.EncodeFormFieldData(strDescription);
                                        // POST_WORDS splits on single spaces, so two spaces in a
                                        // row produce an empty entry: "a  b" gives "a", "" and
                                        // "b". The split happens after encoding, so encoded
                                        // characters stay inside the words.
                                        solistobj.POST_WORDS = strDescription.Split(' ');
                                        solistobj.POST = strDescription;
                                    }
                                    else
                                        strDescription = "";
                                    //! SRC_CREATED_AT
                                    if (node.SelectSingleNode("PUBLISHED_DATE") != null && node.SelectSingleNode("PUBLISHED_DATE").InnerXml != "")
                                    {
                                        try
                                        {
                                            strPublishedDate = node.SelectSingleNode("PUBLISHED_DATE").InnerXml;
                                            // Zone and meridiem markers are stripped before
                                            // parsing: EDT becomes an explicit -04:00 offset,
                                            // while AM, PM, two Arabic-script markers and UTC are
                                            // removed outright.
                                            strPublishedDate = strPublishedDate.Replace("EDT", "-04:00");
                                            strPublishedDate = strPublishedDate.Replace(" AM", "");
                                            strPublishedDate = strPublishedDate.Replace(" PM", "");
                                            strPublishedDate = strPublishedDate.Replace(" م", "");
                                            strPublishedDate = strPublishedDate.Replace(" ص", "");
                                            strPublishedDate = strPublishedDate.Replace(" UTC", "");
                                            if (strPublishedDate.Contains(','))
                                                strPublishedDate = strPublishedDate.Replace(strPublishedDate.Substring(0, strPublishedDate.IndexOf(',') + 1), "");
                                            // DateTime.Parse and ToString both use the current
                                            // culture, so the stored string follows the server's
                                            // culture settings.
                                            strPublishedDate = DateTime.Parse(strPublishedDate).ToString();
                                            // A result in year 0001 is stored as null, while a
                                            // parse failure caught below yields an empty string
                                            // instead.
                                            if (strPublishedDate.Contains("0001"))
                                                strPublishedDate = null;
                                        }
                                        catch (Exception)
                                        {
                                            strPublishedDate = "";
                                        }
                                    }
                                    else
                                        strPublishedDate = "";
                                    solistobj.SRC_CREATED_AT = strPublishedDate;
                                    //! LINK_URL
                                    if (node.SelectSingleNode("LINK_URL") != null)
                                    {
                                        strLinkUrl = node.SelectSingleNode("LINK_URL").InnerXml;
                                        solistobj.POST_URL = strLinkUrl;
                                    }
                                    else
                                        strLinkUrl = "";
                                    //! ROW_INSERT_DATE
                                    if (node.SelectSingleNode("ROW_INSERT_DATE") != null && node.SelectSingleNode("ROW_INSERT_DATE").InnerXml != "")
                                    {
                                        try
                                        {
                                            strRowInsertDate = node.SelectSingleNode("ROW_INSERT_DATE").InnerXml;
                                            // The exact dd/MM/yyyy pattern is tried first, so
                                            // 05/03 followed by a year is read as the fifth day of
                                            // the third month. Any other shape throws and falls
                                            // through to the looser parse below.
                                            strRowInsertDate = DateTime.ParseExact(strRowInsertDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString();
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                // The fallback strips EDT, AM and PM like the
                                                // published-date parsing, but not the Arabic markers
                                                // or UTC. A failure here leaves an empty string.
                                                strRowInsertDate = strRowInsertDate.Replace("EDT", "-04:00");
                                                strRowInsertDate = strRowInsertDate.Replace(" AM", "");
                                                strRowInsertDate = strRowInsertDate.Replace(" PM", "");
                                                strRowInsertDate = DateTime.Parse(strRowInsertDate).ToString();
                                            }
                                            catch (Exception)
                                            {
                                                strRowInsertDate = "";
                                            }
                                        }
                                    }
                                    else
                                        strRowInsertDate = "";
                                    //! IS_DELETED
                                    if (node.SelectSingleNode("IS_DELETED") != null)
                                    {
                                        strIsDeleted = node.SelectSingleNode("IS_DELETED").InnerXml;
                                        // Only the exact text "false" maps to 0. "False", "true",
                                        // an empty element or any other text maps to 1, and a
                                        // missing element maps to 0. IS_PROCESSED and
                                        // IS_STREAM_PROCESSED below follow the same rule.
                                        if (strIsDeleted == "false")
                                            strIsDeleted = "0";
                                        else
                                            strIsDeleted = "1";
                                    }
                                    else
                                        strIsDeleted = "0";
                                    // USER_ID, IP, SITE_ID, GROUP_ID and STRIPPED_DESCRIPTION go
                                    // only into the SQL insert, not into the Solr request.
                                    if (node.SelectSingleNode("USER_ID") != null)
                                        strUserId = node.SelectSingleNode("USER_ID").InnerXml;
                                    else
                                        strUserId = "";
                                    if (node.SelectSingleNode("IP") != null)
                                        strIp = node.SelectSingleNode("IP").InnerXml;
                                    else
                                        strIp = "";
                                    if (node.SelectSingleNode("TIME_STAMP") != null)
                                    {
                                        strTimeStamp = node.SelectSingleNode("TIME_STAMP").InnerXml;
                                        // TIME_STAMP is set on the Solr request only when the
                                        // element is present. This parse has no try, so a
                                        // malformed value throws into the page-level catch and
                                        // rolls back the run.
                                        solistobj.TIME_STAMP = DateTime.Parse(strTimeStamp);
                                    }
                                    if (node.SelectSingleNode("SITE_ID") != null)
                                        strSiteId = node.SelectSingleNode("SITE_ID").InnerXml;
                                    else
                                        strSiteId = "";
                                    //! SWITCHED_PUBLISHED_DATE
                                    if (node.SelectSingleNode("SWITCHED_PUBLISHED_DATE") != null && node.SelectSingleNode("SWITCHED_PUBLISHED_DATE").InnerXml != "")
                                    {
                                        strSwitchedDate = node.SelectSingleNode("SWITCHED_PUBLISHED_DATE").InnerXml;
                                        // The switched date is parsed, formatted and parsed again
                                        // for each Solr field, so it round-trips through the
                                        // current culture. CREATED_AT_TIME holds the hour alone: a
                                        // time of 14:35 gives 14. There is no try here either, so
                                        // a bad value rolls back the run.
                                        strSwitchedDate = DateTime.Parse(strSwitchedDate).ToString();
                                        solistobj.CREATED_AT = DateTime.Parse(strSwitchedDate);
                                        string strCreatedAtDate = DateTime.Parse(strSwitchedDate).ToShortDateString();
                                        string strCreatedAtTime = DateTime.Parse(strSwitchedDate).Hour.ToString();
                                        solistobj.CREATED_AT_DATE = strCreatedAtDate;
                                        solistobj.CREATED_AT_TIME = long.Parse(strCreatedAtTime);
                                    }
                                    else
                                        strSwitchedDate = "";
                                    if (node.SelectSingleNode("CHANNEL_NAME") != null)
                                        strChannelName = node.SelectSingleNode("CHANNEL_NAME").InnerXml;
                                    else
                                        strChannelName = "";
                                    // DISPLAY_NAME and DISPLAY_NAME_AR are always assigned, and
                                    // are empty when their element is missing.
                                    solistobj.DISPLAY_NAME = strChannelName;
                                    if (node.SelectSingleNode("CHANNEL_NAME_AR") != null)
                                        strChannelNameAr = node.SelectSingleNode("CHANNEL_NAME_AR").InnerXml;
                                    else
                                        strChannelNameAr = "";
                                    solistobj.DISPLAY_NAME_AR = strChannelNameAr;
                                    if (node.SelectSingleNode("STRIPPED_DESCRIPTION") != null)
                                        strStrippedDescription = node.SelectSingleNode("STRIPPED_DESCRIPTION").InnerXml;
                                    else
                                        strStrippedDescription = "";
                                    if (node.SelectSingleNode("IS_PROCESSED") != null)
                                    {
                                        strIsProcessed = node.SelectSingleNode("IS_PROCESSED").InnerXml;
                                        if (strIsProcessed == "false")
                                            strIsProcessed = "0";
                                        else
                                            strIsProcessed = "1";
                                    }
                                    else
                                        strIsProcessed = "0";
                                    if (node.SelectSingleNode("IS_STREAM_PROCESSED") != null)
                                    {
                                        strIsStreamProcessed = node.SelectSingleNode("IS_STREAM_PROCESSED").InnerXml;
                                        if (strIsStreamProcessed == "false")
                                            strIsStreamProcessed = "0";
                                        else
                                            strIsStreamProcessed = "1";
                                    }
                                    else
                                        strIsStreamProcessed = "0";
                                    if (node.SelectSingleNode("GROUP_ID") != null)
                                        strGroupId = node.SelectSingleNode("GROUP_ID").InnerXml;
                                    else
                                        strGroupId = "";
                                    if (node.SelectSingleNode("ROW") != null)
                                        strRow = node.SelectSingleNode("ROW").InnerXml;
                                    else
                                        strRow = "";
                                    if (node.SelectSingleNode("TOTALROWS") != null)
                                        strTotalRows = node.SelectSingleNode("TOTALROWS").InnerXml;
                                    else
                                        strTotalRows = "";

                                    // strDATE, the current time, fills %TIME_STAMP% in the SQL.
                                    // The node's own TIME_STAMP only reaches Solr.
                                    string strDATE = DateTime.Now.ToString();
                                    // The INSERT_SM_NEWS template is loaded from
                                    // strNEWQueriesFilePath for every item and filled by plain
                                    // text substitution, so each placeholder must appear in the
                                    // template exactly as written here.
                                    strSQL = Common.GetQueryFromXML(strNEWQueriesFilePath, "INSERT_SM_NEWS");
                                    //! Replace Query
                                    strSQL = strSQL.Replace("%%FTSM%%", FTSM_SCHEMA);
                                    // Placeholders carry a % on both ends, so %CHANNEL_NAME% does
                                    // not match inside %CHANNEL_NAME_AR%, and %CHANNEL_ID% does
                                    // not match inside %PARENT_CHANNEL_ID%. The order of these
                                    // replacements therefore does not change the result.
                                    strSQL = strSQL.Replace("%NEWS_ID%", EscapeSqlLiteral(strNewsId));
                                    strSQL = strSQL.Replace("%CHANNEL_ID%", EscapeSqlLiteral(strChannelId));
                                    strSQL = strSQL.Replace("%TITLE%", EscapeSqlLiteral(strTitle));
                                    strSQL = strSQL.Replace("%DESCRIPTION%", EscapeSqlLiteral(strDescription));
                                    strSQL = strSQL.Replace("%PUBLISHED_DATE%", EscapeSqlLiteral(strPublishedDate));
                                    strSQL = strSQL.Replace("%LINK_URL%", EscapeSqlLiteral(strLinkUrl));
                                    strSQL = strSQL.Replace("%ROW_INSERT_DATE%", EscapeSqlLiteral(strRowInsertDate));
                                    // The three flag placeholders are filled without escaping
                                    // because the mappings above only ever leave 0 or 1 in them.
                                    strSQL = strSQL.Replace("%IS_DELETED%", strIsDeleted);
                                    strSQL = strSQL.Replace("%USER_ID%", EscapeSqlLiteral(strUserId));
                                    strSQL = strSQL.Replace("%IP%", EscapeSqlLiteral(strIp));
                                    // CHECKSUM, SYSTEM_ID and MAIN_NAME are always filled with
                                    // empty strings.
                                    strSQL = strSQL.Replace("%CHECKSUM%", "");
                                    strSQL = strSQL.Replace("%TIME_STAMP%", strDATE);
                                    strSQL = strSQL.Replace("%SITE_ID%", EscapeSqlLiteral(strSiteId));
                                    strSQL = strSQL.Replace("%SYSTEM_ID%", "");
                                    strSQL = strSQL.Replace("%AUTO_ID%", obj.Auto_ID);
                                    strSQL = strSQL.Replace("%MAIN_NAME%", "");
                                    // When no switched date was read, the value is empty and does
                                    // not contain 1/1/0001, so the placeholder becomes an empty
                                    // string. Only a 1/1/0001 value takes the NULL branch, which
                                    // replaces the quoted '%DATE_SWITCHED%' together with its
                                    // quotes; the template must quote that placeholder for NULL to
                                    // be written.
                                    if (!strSwitchedDate.Contains("1/1/0001"))
                                        strSQL = strSQL.Replace("%DATE_SWITCHED%", EscapeSqlLiteral(strSwitchedDate));
                                    else
                                        strSQL = strSQL.Replace("'%DATE_SWITCHED%'", "NULL");
                                    strSQL = strSQL.Replace("%CHANNEL_NAME%", EscapeSqlLiteral(strChannelName));
                                    strSQL = strSQL.Replace("%CHANNEL_NAME_AR%", EscapeSqlLiteral(strChannelNameAr));
                                    strSQL = strSQL.Replace("%STRIPPED_DESCRIPTION%", EscapeSqlLiteral(strStrippedDescription));
                                    strSQL = strSQL.Replace("%IS_PROCESSED%", strIsProcessed);
                                    strSQL = strSQL.Replace("%IS_STREAM_PROCESSED%", strIsStreamProcessed);
                                    strSQL = strSQL.Replace("%GROUP_ID%", EscapeSqlLiteral(strGroupId));
                                    strSQL = strSQL.Replace("%PARENT_CHANNEL_ID%", EscapeSqlLiteral(strParentChannelId));
                                    strSQL = strSQL.Replace("%%DF%%", CONF.APP_DATE_FORMAT);
                                    HttpContext.Current.Trace.Warn("INSERT SQL ", strSQL);
                                    //! Update Database
                                    //! Only if configured to insert into the database
                                    if (System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "0" || System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "2")
                                    {
                                        // INSERT_DATA_SQL_SOLR chooses the targets: "0" writes SQL
                                        // only, "1" pushes to Solr only, "2" does both, and any
                                        // other value does neither. In every case the item is
                                        // still counted and added to ListSolrNews.
                                        oDBser.ExecCommand(strSQL);
                                    }
                                    HttpContext.Current.Trace.Warn("strSQL " + strSQL);
                                    ListSolrNews.Add(solistobj);
                                    // iMark advances only after an item is fully built, so the
                                    // next item gets a new Solr ID and time-based id.
                                    iMark++;
                                }
                            }
                            else
                            {
                                // An empty page ends the run. On page 1 it is recorded as 20002
                                // with no records; on a later page it is recorded as code 0 with
                                // the running total.
                                if (currentPage <= 1)
                                    SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                                else
                                    SetAuditInfo(obj, "0", "", "NULL", nRecords.ToString());
                                bUpdated = true;
                                // In each finalizing branch the audit is set first, then keyword
                                // access dates are updated, then the transaction is committed, and
                                // the optional Solr push comes after the commit.
                                UpdateKeywordsLastAccessDate(obj, oDBser, "");
                                HttpContext.Current.Trace.Warn("iCurrentPage 1=" + currentPage);
                                oDBser.CommitTranaction();
                                if (System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "1" || System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "2")
                                {
                                    objClass.fnPushData(ListSolrNews, 4);
                                }
                                obj.CallEndDate = System.DateTime.Now.ToString();
                            }
                            // currentPage also advances after an empty page, but bUpdated is
                            // already true there, so the loop exits.
                            currentPage++;
                            // The limit check fires only after a page that had items. With
                            // InvokeIter 3, page 3 raises currentPage to 4, which exceeds 3, so
                            // the run is committed with the message DONE.
                            if (!bUpdated && currentPage > iInvokeIter)
                            {
                                // DONE separates a run cut off by the page limit from one ended by
                                // an empty page, whose message is empty.
                                SetAuditInfo(obj, "0", "DONE", "NULL", nRecords.ToString());
                                bUpdated = true;
                                UpdateKeywordsLastAccessDate(obj, oDBser, "");
                                HttpContext.Current.Trace.Warn("iCurrentPage 2=" + currentPage);
                                oDBser.CommitTranaction();
                                obj.CallEndDate = System.DateTime.Now.ToString();
                                if (System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "1" || System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "2")
                                {
                                    objClass.fnPushData(ListSolrNews, 4);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            HttpContext.Current.Trace.Warn("Exception", ex.ToString());
                            // Any exception while reading or inserting a page's items ends the
                            // loop. The transaction is rolled back, the audit records 10000 (or
                            // 10001 if the rollback itself throws), and ListSolrNews is not
                            // pushed.
                            bUpdated = true;
                            try
                            {
                                oDBser.RollBackTransaction();
                                HttpContext.Current.Trace.Warn("iCurrentPage", currentPage.ToString());
                                // ex.ToString() puts the exception type, message and stack trace
                                // into the audit text.
                                SetAuditInfo(obj, "10000", "RollBack: " + ex.ToString(), "1", "0");
                            }
                            catch (Exception ex1)
                            {
                                SetAuditInfo(obj, "10001", "Error RollBack: " + ex1.ToString(), "1", "0");
                            }
                            obj.CallEndDate = System.DateTime.Now.ToString();
                        }
                    }
                    else
                    {
                        // A null document or a failed audit check also ends the run. On page 1,
                        // 20002 is written only when obj.Audit is null, so an audit already
                        // present stays as it is. On later pages, code 0 with the running total is
                        // written, and the earlier pages are committed and pushed.
                        if (currentPage <= 1)
                        {
                            if (obj.Audit == null)
                                SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                        }
                        else
                            SetAuditInfo(obj, "0", "", "NULL", nRecords.ToString());
                        bUpdated = true;
                        UpdateKeywordsLastAccessDate(obj, oDBser, "");
                        HttpContext.Current.Trace.Warn("iCurrentPage 3=" + currentPage);
                        oDBser.CommitTranaction();
                        if (System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "1" || System.Configuration.ConfigurationManager.AppSettings["INSERT_DATA_SQL_SOLR"] == "2")
                        {
                            objClass.fnPushData(ListSolrNews, 4);
                        }
                        obj.CallEndDate = System.DateTime.Now.ToString();
                    }
                }
                while (!bUpdated);
            }
            catch (Exception ex)
            {
                // Errors outside the page-level try land here, for example from the service call,
                // the date parsing or getXMLDoc. 20004 is recorded, keyword access dates are still
                // updated and the transaction is committed, and nothing is pushed to Solr. If the
                // DBAccess constructor threw, oDBser is null and only the audit and end date are
                // set.
                SetAuditInfo(obj, "20004", "Service Exception: " + ex.ToString(), "0", "0");
                if (oDBser != null)
                {
                    UpdateKeywordsLastAccessDate(obj, oDBser, "");
                    oDBser.CommitTranaction();
                }
                obj.CallEndDate = System.DateTime.Now.ToString();
            }
            finally
            {
                if (oDBser != null)
                {
                    // CleanUp and Dispose run on every exit once the connection object exists.
                    oDBser.CleanUp();
                    oDBser.Dispose();
                }
            }
        }

        /// <summary>
        /// Fetches the RSS channel links for CONF.APP_GROUP_NAME in a single call, with no paging
        /// and no keyword group. It saves them through ChannelsDetails on this method's
        /// transaction.
        /// </summary>
        public void GetChannels(midaLor.SocialMedia.Service objService, Media obj)
        {
            string strSQL = "";
            string strResponse = "";
            string wrongXML = "";
            string correctXML = "";
            string validateXML = "";
            XmlDocument xmlDocRes = null;
            XmlNodeList nodeList;
            int nRecords = 0;
            bool bUpdated = false;
            // Loads the same connection fields as GetNewsFeeds, so a later GetMailsInfo call on
            // this instance can use them.
            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            wrongXML = CONF.SRV_URL;
            correctXML = CommonObj.GetWebConfigValue("SM_CONNECTIONSTRING", "0");
            DBAccess oDBser = null;
            try
            {
                oDBser = new DBAccess(nDBEngine, gszConnectionString);
                oDBser.BeignTransaction();
                string screenname = "";
                int level = 0;
                string error = "";
                // The group is always CONF.APP_GROUP_NAME here; the keyword group override used by
                // GetNewsFeeds does not apply.
                strResponse = objService.GetGroupRssLinks(CONF.APP_GROUP_NAME);
                HttpContext.Current.Trace.Warn("Channels", strResponse);
                midaLor.SocialMedia.ResponseResult objRes = new midaLor.SocialMedia.ResponseResult();
                objRes.ResponseXML = strResponse;
                //! Check for database update
                xmlDocRes = getXMLDoc(objRes, obj, oDBser);
                //! Check for Service Error from Web Service
                if (obj.Audit != null)
                {
                    // Here bUpdated only marks whether the audit check passed, using the same rule
                    // as GetNewsFeeds.
                    if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                        bUpdated = true;
                }
                else
                    bUpdated = true;
                //!
                if (xmlDocRes != null && bUpdated)
                {
                    // The serializer reads the raw response string, not xmlDocRes, so the response
                    // text itself must match the layout of the Channels type.
                    XmlSerializer serializer = new XmlSerializer(typeof(evmeNia.Classes.XmlObjects.News.Channels));
                    StringReader rdr = new StringReader(strResponse);
                    try
                    {
                        evmeNia.Classes.XmlObjects.News.Channels channelDTL = null;
                        try
                        {
                            channelDTL = (evmeNia.Classes.XmlObjects.News.Channels)serializer.Deserialize(rdr);
                            // ChannelsDetails receives the same oDBser and obj, so its Save runs
                            // on this method's open transaction before the commit below.
                            evmeNia.Classes.XmlObjects.News.ChannelsDetails channelDetails = new evmeNia.Classes.XmlObjects.News.ChannelsDetails(channelDTL, oDBser, obj);
                            channelDetails.Save();
                            // Success is recorded with a count of 1, not with the number of
                            // channels saved.
                            SetAuditInfo(obj, "0", "", "NULL", "1");
                            oDBser.CommitTranaction();
                        }
                        catch (Exception ex)
                        {
                            channelDTL = null;
                            SetAuditInfo(obj, "30005", ex.ToString(), "0", "0");
                            // A failure in deserializing or in Save is recorded as 30005 with the
                            // full exception text, and the transaction is still committed rather
                            // than rolled back.
                            oDBser.CommitTranaction();
                        }
                    }
                    finally
                    {
                        // The reader is disposed in this finally whether or not deserialization
                        // succeeded.
                        if (rdr != null) rdr.Dispose();
                    }
                }
                else
                {
                    // Without a document, or after a failed audit check, 20002 is written only if
                    // obj.Audit is null, which keeps any audit already set.
                    if (obj.Audit == null)
                        SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                    bUpdated = true;
                    oDBser.CommitTranaction();
                }
                
            }
            catch (Exception ex)
            {
                // Errors from the service call or getXMLDoc are recorded as 20004, and the
                // transaction is committed when the connection exists.
                SetAuditInfo(obj, "20004", "Service Exception: " + ex.ToString(), "0", "0");
                if (oDBser != null)
                    oDBser.CommitTranaction();
            }
            finally
            {
                if (oDBser != null)
                {
                    oDBser.CleanUp();
                    oDBser.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads mail user records for obj.Screen_Name and writes two rows per record: a mail
        /// detail insert and an INSERT_SM_DATA insert. They are committed together with the last
        /// access date update.
        /// </summary>
        public void GetMailsInfo(midaLor.SocialMedia.Service objService, Media obj)
        {
            string strSQL = "";
            string strResponse = "";
            string strGroup = System.DateTime.Now.ToShortDateString();
            XmlDocument xmlDocRes = null;
            XmlNodeList nodeList;
            int nRecords = 0;
            DBAccess oDBser = null;
            XmlNode newsMainNews = null;
            try
            {
                // This method does not load gszConnectionString or nDBEngine. It uses whatever
                // those fields hold, such as values left by an earlier GetNewsFeeds or GetChannels
                // call on this instance.
                oDBser = new DBAccess(nDBEngine, gszConnectionString);
                oDBser.BeignTransaction();
                midaLor.SocialMedia.ResponseResult objRes = null;
                bool bUpdated = false;
                // The mail service is called once, with no paging, for the screen name on obj.
                strResponse = objService.GetEmails(1, obj.Screen_Name);
                objRes = new midaLor.SocialMedia.ResponseResult();
                objRes.ResponseXML = strResponse;
                //! Check for database update
                xmlDocRes = getXMLDoc(objRes, obj, oDBser);
                //! Check for Service Error from Web Service
                if (obj.Audit != null)
                {
                    // Same success rule as the other methods: no audit, or an ErrorCode of "0",
                    // null or empty.
                    if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                        bUpdated = true;
                }
                else
                    bUpdated = true;
                //!
                if (xmlDocRes != null && bUpdated)
                {
                    newsMainNews = xmlDocRes.DocumentElement;
                    // Records are the direct children of the document element named
                    // SolrWikiHackTeamEmailsUsersRead; other children are ignored.
                    nodeList = newsMainNews.SelectNodes("SolrWikiHackTeamEmailsUsersRead");
                    try
                    {
                        //!
                        string email_user_id = "", user_name = "", email_address = "", is_deleted = "", check_sum = "", time_stamp = "", site_id = "";
                        //!
                        if (nodeList.Count > 0)
                        {
                            // nRecords counts the returned records and is the number put into the
                            // success audit after the loop.
                            nRecords = nRecords + nodeList.Count;
                            foreach (XmlNode node in nodeList)
                            {
                                if (node.SelectSingleNode("EMAIL_USER_ID") != null)
                                    email_user_id = node.SelectSingleNode("EMAIL_USER_ID").InnerXml;
                                else
                                    email_user_id = "";
                                //!
                                if (node.SelectSingleNode("USER_NAME") != null)
                                    user_name = node.SelectSingleNode("USER_NAME").InnerXml;
                                else
                                    user_name = "";
                                //!
                                if (node.SelectSingleNode("EMAIL_ADDRESS") != null)
                                    email_address = node.SelectSingleNode("EMAIL_ADDRESS").InnerXml;
                                else
                                    email_address = "";
                                //!
                                if (node.SelectSingleNode("IS_DELETED") != null)
                                {
                                    is_deleted = node.SelectSingleNode("IS_DELETED").InnerXml;
                                    // Unlike the news loop, this comparison ignores case: "false"
                                    // and "FALSE" give 0, any other text gives 1, and a missing
                                    // element gives 0.
                                    if (is_deleted.ToUpper() == "FALSE")
                                        is_deleted = "0";
                                    else
                                        is_deleted = "1";
                                }
                                else
                                    is_deleted = "0";
                                //!
                                if (node.SelectSingleNode("CHECK_SUM") != null)
                                    check_sum = node.SelectSingleNode("CHECK_SUM").InnerXml;
                                else
                                    check_sum = "";
                                //!
                                if (node.SelectSingleNode("TIME_STAMP") != null)
                                    time_stamp = node.SelectSingleNode("TIME_STAMP").InnerXml;
                                else
                                    time_stamp = "";
                                //!
                                if (node.SelectSingleNode("SITE_ID") != null)
                                    site_id = node.SelectSingleNode("SITE_ID").InnerXml;
                                else
                                    site_id = "";
                                //!
                                strResponse = Common.GetQueryFromXML(strNEWQueriesFilePath, "INSERT_MAIL_DTL");
                                // strResponse is reused to hold the INSERT_MAIL_DTL template; the
                                // service response is not read again after getXMLDoc.
                                strSQL = strResponse.Replace("%%FTSM%%", FTSM_SCHEMA);
                                strSQL = strSQL.Replace("%AUTO_ID%", obj.Auto_ID);
                                // MEMBER_NAME comes from obj.Screen_Name, the same value sent to
                                // GetEmails, not from the record.
                                strSQL = strSQL.Replace("%MEMBER_NAME%", EscapeSqlLiteral(obj.Screen_Name));
                                strSQL = strSQL.Replace("%EMAIL_USER_ID%", EscapeSqlLiteral(email_user_id));
                                strSQL = strSQL.Replace("%USER_NAME%", EscapeSqlLiteral(user_name));
                                strSQL = strSQL.Replace("%EMAIL_ADDRESS%", EscapeSqlLiteral(email_address));
                                // is_deleted is 0 or 1 after the mapping above, so it is filled
                                // without escaping.
                                strSQL = strSQL.Replace("%IS_DELETED%", is_deleted);
                                strSQL = strSQL.Replace("%CHECK_SUM%", EscapeSqlLiteral(check_sum));
                                strSQL = strSQL.Replace("%TIME_STAMP%", EscapeSqlLiteral(time_stamp));
                                strSQL = strSQL.Replace("%SITE_ID%", EscapeSqlLiteral(site_id));
                                strSQL = strSQL.Replace("%M_TYPE%", "1");
                                HttpContext.Current.Trace.Warn("strSQL " + strSQL);
                                // Each record's detail insert runs before its INSERT_SM_DATA
                                // insert, both on the open transaction.
                                oDBser.ExecCommand(strSQL);
                                //!
                                strSQL = Common.GetQueryFromXML(strNEWQueriesFilePath, "INSERT_SM_DATA");
                                // INSERT_SM_DATA takes no values from the record. Three records
                                // therefore give three executions with the same Auto_ID, screen
                                // name and module id.
                                strSQL = strSQL.Replace("%AUTO_ID%", obj.Auto_ID);
                                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlLiteral(obj.Screen_Name)); 
                                strSQL = strSQL.Replace("%MODULE_ID%", obj.ModuleID);
                                // GETDATE() is put into the SQL text as is, so the time is taken
                                // by the database when the statement runs.
                                strSQL = strSQL.Replace("%TIME_STAMP%", "GETDATE()");
                                HttpContext.Current.Trace.Warn("strSQL " + strSQL);
                                oDBser.ExecCommand(strSQL);
                            }
                        }
                        // These lines also run when no records came back. They then record code 0
                        // with a count of 0, not the 20002 that GetNewsFeeds uses for an empty
                        // first page.
                        SetAuditInfo(obj, "0", "", "NULL", nRecords.ToString());
                        // UpdateLastAccessDate runs before CommitTranaction, as on the no-data
                        // path and in the outer catch.
                        UpdateLastAccessDate(obj, oDBser);
                        oDBser.CommitTranaction();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Any failure while storing records rolls back and records 10000, or
                            // 10001 if the rollback throws. No last access date update happens on
                            // this path.
                            oDBser.RollBackTransaction();
                            SetAuditInfo(obj, "10000", "RollBack: " + ex.ToString(), "0", "0");
                        }
                        catch (Exception ex1)
                        {
                            SetAuditInfo(obj, "10001", "Error RollBack: " + ex1.ToString(), "0", "0");
                        }
                    }
                    finally
                    {
                        oDBser.CleanUp();
                        oDBser.Dispose();
                    }
                }
                else
                {
                    // A null document or a failed audit check keeps an existing obj.Audit or
                    // writes 20002 otherwise, then still updates the last access date and commits.
                    if (obj.Audit == null)
                        SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                    UpdateLastAccessDate(obj, oDBser);
                    oDBser.CommitTranaction();
                }
            }
            catch (Exception ex)
            {
                // Failures here are recorded as 30005, while GetNewsFeeds and GetChannels use
                // 20004 in their outer catch.
                SetAuditInfo(obj, "30005", ex.ToString(), "0", "0");
                if (oDBser != null)
                {
                    UpdateLastAccessDate(obj, oDBser);
                    oDBser.CommitTranaction();
                }
            }
            finally
            {
                if (oDBser != null)
                {
                    oDBser.CleanUp();
                    oDBser.Dispose();
                }
            }
        }

        /// <summary>
        /// Requests content details for obj.Screen_Name and, when the audit check passes,
        /// deserializes the raw response into ContentDBDTL. On every exit the finally block calls
        /// RollBackTransaction before disposing the connection.
        /// </summary>
        public void GetContentDBDetails(midaLor.SocialMedia.Service objService, Media obj)
        {
            string strSQL = "";
            string strResponse = "";
            string strGroup = System.DateTime.Now.ToShortDateString();
            XmlDocument xmlDocRes = null;
            XmlNodeList nodeList;
            int nRecords = 0;
            DBAccess oDBser = null;
            bool bUpdated = false;
            XmlNode newsMainNews = null;
            midaLor.SocialMedia.ResponseResult objRes = null;
            try
            {
                // Like GetMailsInfo, this relies on gszConnectionString and nDBEngine already
                // holding values.
                oDBser = new DBAccess(nDBEngine, gszConnectionString);
                oDBser.BeignTransaction();
                objRes = null;
                bUpdated = false;
                strResponse = objService.GetContentDBDetails(obj.Screen_Name);
                objRes = new midaLor.SocialMedia.ResponseResult();
                objRes.ResponseXML = strResponse;
                //! Check for database update
                xmlDocRes = getXMLDoc(objRes, obj, oDBser);
                //! Check for Service Error from Web Service
                if (obj.Audit != null)
                {
                    if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                        bUpdated = true;
                }
                else
                    bUpdated = true;
                //!
                if (xmlDocRes != null && bUpdated)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ContentDBDTL));
                    StringReader rdr = new StringReader(strResponse);
                    try
                    {
                        ContentDBDTL ContentDBDTL = null;
                        try
                        {
                            try
                            {
                                ContentDBDTL = (ContentDBDTL)serializer.Deserialize(rdr);
                            }
                            catch (Exception ex)
                            {
                                ContentDBDTL = null;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    finally
                    {
                        if (rdr != null) rdr.Dispose();
                    }
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (oDBser != null)
                {
                    oDBser.RollBackTransaction();
                    oDBser.Dispose();
                }
            }
        }
    }
}
