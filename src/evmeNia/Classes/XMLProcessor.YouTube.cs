/*
 * Pulls YouTube video records page by page from a social-media service, writes each one to the
 * database through a SQL template and forwards them to Solr. Separately, it downloads, unpacks and
 * registers a video archive for a media photo. GetYouTube loops over pages with
 * objService.GetYoutubeFeeds and parses each response with getXMLDoc. It maps every
 * SolrYoutubeVideos node onto both an INSERT_YOUTUBE_VIDEOS statement and a SolrRequest. All of
 * this runs in one DBAccess transaction that is committed or rolled back only when paging stops.
 * DrawVideo fetches file URLs through ImageDraw, unpacks rar, zip or tar/gz archives into a
 * year/month/module folder and records the outcome with an update query. Both methods report
 * through SetAuditInfo on the object passed in.
 */
using System;
using System.Text;
using System.Xml;
using OA.DB;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using midaLor.Classes.Solr;


using midaLor.Classes;
using midaLor.Classes.Solr.Model;
using midaLor.SocialMedia;
using System.Net;
using SharpCompress.Archives;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Archives.Rar;
using SharpCompress.Archives.Zip;


namespace evmeNia.Classes
{
    public partial class XMLProcessor 
    {
        public Utils utils = new Utils();
        /// <summary>
        /// Solr client that GetYouTube uses to push its collected SolrRequest list with fnPushData.
        /// </summary>
        private midaLor.Classes.Solr.SolrClass objClass = new midaLor.Classes.Solr.SolrClass();
        public string myXML = "";
        public Common CommonObj = new Common();
        /// <summary>
        /// Engine and connection string start from CONF, but GetYouTube overwrites both fields from
        /// configuration on every call, so later users of this instance see the overwritten values.
        /// </summary>
        protected int nDBEngine = CONF.APP_DBENGINE;
        protected string gszConnectionString = CONF.APP_FTDBCON;
        /// <summary>
        /// Path of the XML query file from which GetYouTube reads the INSERT_YOUTUBE_VIDEOS
        /// template.
        /// </summary>
        private string strNEWQueriesFilePath = CONF.APP_PROC_QUERY;
        private int iTimeout = CONF.SRV_TIMEOUT;
        /// <summary>
        /// Schema name substituted for the %%FTSM%% placeholder in the insert template.
        /// </summary>
        protected string FTSM_SCHEMA = CONF.APP_FTSM_SCHEMA;
        protected string ImagePhysicalPath = CONF.APP_IMG_PATH;
        private string strInstanceID = CONF.APP_INSTANCE_ID;

        /// <summary>
        /// Fetches YouTube feed pages up to obj.DateTo. When keyword is non-null it searches by the
        /// keyword's Value from its LastUpdate; otherwise it uses the account in obj.Screen_Name
        /// from obj.Last_Update. pgNo starts at 1 and rises after each page that held nodes. The
        /// loop ends when flg is set by an empty page, an unparsed or failed response, or an
        /// exception while storing a page. Every insert shares one transaction, committed only at
        /// that end point, so a failure on any page rolls back the earlier pages too.
        /// </summary>
        public void GetYouTube(midaLor.SocialMedia.Service objService, Media obj,Keyword keyword)
        {
            string sql_shorts = "";
            ArrayList listSQL = new ArrayList();
            String Func_ID = obj.Function_ID;
            // A missing QueueId key throws here, before the try block, so the exception reaches
            // the caller and no audit is set.
            string qid = System.Configuration.ConfigurationManager.AppSettings["QueueId"].ToString();
            obj.CallStartDate = DateTime.Now.ToString();
            string strXMLQuery = "";
            string tmpResponseXML = "";
            string currDate = DateTime.Now.ToShortDateString();
            int NoOfRecords = 0;
            long rate = 0;
            long noOfReviews = 0;
            int pgNo = 1;
            bool flg = false;

            gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // int.Parse throws if the configured engine value is not numeric; this is also outside
            // the try block.
            nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
            DBAccess objDBAccess = null;
            try
            {
                String sql_photo_yt="";
                String strShortsUrls="";
                String strPhotosUrls="";
                string FEED_ID = "";
                string DESCRIPTION = "";
                string COMPLAINT_URI = "";
                string WATCH_PAGE = "";
                string ENTRY_ID = "";
                string VIDEO_ID = "";
                string TITLE = "";
                string RATINGS = "";
                string NO_OF_COMMENTS = "";
                string DURATION = "";
                string AUTHOR = "";
                string IS_DRAFT = "";
                string IS_PRIVATE = "";
                string VIEW_COUNT = "";
                string DATE_UPLOADED = "";
                midaLor.SocialMedia.ResponseResult objResult = null;
                objDBAccess = new DBAccess(nDBEngine, gszConnectionString);
                // One transaction is opened before the page loop and spans all pages of the run.
                objDBAccess.BeignTransaction();
                TraceObject(obj);
                bool success = false;
                XmlDocument xmlData = null;
                XmlNode xmlRoot = null;
                int intShorts = 0;                
                // iPhotoCount is shared by the COMPLAINT_URI and WATCH_PAGE calls and rises once
                // for each URI handed to BuildSM, so a video with both takes two consecutive
                // numbers. iShortsCount rises once per stored video and feeds GetSolrID.
                int iPhotoCount =1;
                int iShortsCount = 1;
                // solrRequests gathers one SolrRequest per video across all pages. lstphotos and
                // lstvideos gather BuildSM entries for COMPLAINT_URI and WATCH_PAGE values and
                // reach PushSM only when paging ends.
                List<SolrRequest> solrRequests = new List<SolrRequest>();
                List<SMPhotos> lstphotos = new List<SMPhotos>();
                List<SMPhotos> lstvideos = new List<SMPhotos>();
                SolrRequest objSolr = null;

                do
                {
                    // Reset on every page so a previous page's status cannot carry over.
                    success = false;
                    obj.SrvStartDate = DateTime.Now.ToString();
                   
                    if (keyword != null)
                    {
                        // PostType goes through int.Parse and the dates through DateTime.Parse, so
                        // an empty or malformed value throws and ends in the outer catch with
                        // audit code 20004.
                        tmpResponseXML = objService.GetYoutubeFeeds(pgNo, int.Parse(obj.PostType), keyword.Value, DateTime.Parse(keyword.LastUpdate), DateTime.Parse(obj.DateTo), out rate, out noOfReviews);
                        HttpContext.Current.Trace.Warn("PostType", obj.PostType);
                        HttpContext.Current.Trace.Warn("Keyword", keyword.Value);
                        HttpContext.Current.Trace.Warn("LastUpdate", keyword.LastUpdate);
                        HttpContext.Current.Trace.Warn("DateTo", obj.DateTo);
                    }
                    else
                    {
                        tmpResponseXML = objService.GetYoutubeFeeds(pgNo, int.Parse(obj.PostType), obj.Screen_Name, DateTime.Parse(obj.Last_Update), DateTime.Parse(obj.DateTo), out rate, out noOfReviews);
                        HttpContext.Current.Trace.Warn("PostType", obj.PostType);
                        HttpContext.Current.Trace.Warn("Screen_Name", obj.Screen_Name);
                    }
                    obj.SrvEndDate = DateTime.Now.ToString();
                    objResult = new ResponseResult();
                    objResult.ResponseXML = tmpResponseXML;
                    HttpContext.Current.Trace.Warn("xmlResponse", objResult.ResponseXML);
                    // getXMLDoc receives the raw response together with obj and the open DBAccess;
                    // a null result sends this page to the else branch that closes out the run.
                    xmlData = getXMLDoc(objResult, obj, objDBAccess);

                    // The page counts as successful when no audit is attached or its ErrorCode is
                    // "0", null or empty; any other code also routes to the closing branch.
                    if (obj.Audit != null)
                    {
                        if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                            success = true;

                    }
                    else
                        success = true;
                    if (xmlData != null && success == true)
                    {
                        xmlRoot = xmlData.DocumentElement;
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlRoot.OwnerDocument.NameTable);
                        // The root element's namespace is bound to prefix x so the XPath below can
                        // match the namespaced list and item elements.
                        nsmgr.AddNamespace("x", xmlRoot.OwnerDocument.DocumentElement.NamespaceURI);                        

                        System.Web.HttpContext.Current.Trace.Warn("xml",tmpResponseXML);
                        
                        
                        
                        /*-----------Youtube Start------------*/
                        try
                        {
                            
                            // Each SolrYoutubeVideos element under the ArrayOfSolrYoutubeVideos
                            // root is one video; an empty list is taken as the end of the feed.
                            XmlNodeList nodeList = xmlRoot.SelectNodes("/x:ArrayOfSolrYoutubeVideos/x:SolrYoutubeVideos", nsmgr);//Youtube
                            System.Web.HttpContext.Current.Trace.Warn("nodeList.Count= ", nodeList.Count.ToString());
                            if (nodeList.Count > 0)
                            {

                                // Running total over all pages, reported in the final audit when a
                                // later page comes back empty.
                                NoOfRecords += nodeList.Count;


                                flg =false;

                                foreach (XmlNode node in nodeList)
                                {
                                    String strUniqueID = "";
                                    // URL accumulators are reset per video, so PIC_URL and
                                    // VIDEO_URL on each SolrRequest hold only that video's BuildSM
                                    // output.
                                    strPhotosUrls = "";
                                    strShortsUrls = "";

                                    // Pick the element from the response xml based on tag element name & insert into DB
                                    objSolr = new SolrRequest();
                                    // The value 5 is used consistently for these records: here,
                                    // inside UNIQUEID, in the PushSM calls and in fnPushData.
                                    objSolr.SM_TYPE = 5;
                                    objSolr.AUTO_ID = int.Parse(obj.Auto_ID);
                                    objSolr.STATUS_ID = 0;
                                    // Round-tripping through ToString drops the sub-second part of
                                    // the current time.
                                    objSolr.TIME_STAMP = DateTime.Parse(DateTime.Now.ToString());
                                    objSolr.QUEUE_ID = qid;
                                    objSolr.COL1 = "SYS";
                                    // The Solr ID is built from the function ID, the per-video
                                    // counter iShortsCount and the queue ID.
                                    objSolr.ID = GetSolrID(Func_ID, iShortsCount, qid);
                                    objSolr.COL4 = "1";
                                    var id = "";
                                    // Every field follows one pattern: read InnerXml if the
                                    // element exists, strip apostrophes so the text can be spliced
                                    // into the SQL template, otherwise use an empty string.
                                    // InnerXml returns markup, so an ampersand in the text arrives
                                    // as &amp;.
                                    if (node.SelectSingleNode("YOUTUBE_ID") != null)
                                    {
                                        id = node.SelectSingleNode("YOUTUBE_ID").InnerXml;
                                        id = id.Replace("'", "");
                                       
                                    }
                                    else
                                        id = "";
                                    objSolr.ORG_TWEET_ID = id;
                                    if (node.SelectSingleNode("FEED_ID") != null)
                                    {
                                        FEED_ID = node.SelectSingleNode("FEED_ID").InnerXml;
                                        FEED_ID = FEED_ID.Replace("'", "");
                                        // int.Parse throws on a non-numeric FEED_ID; the inner
                                        // catch then rolls back the whole transaction and stops
                                        // paging.
                                        objSolr.TYPE_ID = int.Parse(FEED_ID);
                                    }
                                    else
                                        FEED_ID = "";
                                    if (node.SelectSingleNode("VIDEO_ID") != null)
                                    {
                                        VIDEO_ID = node.SelectSingleNode("VIDEO_ID").InnerXml;
                                        VIDEO_ID = VIDEO_ID.Replace("'", "");
                                    }
                                    else
                                        VIDEO_ID = "";
                                    objSolr.SRC_ID = VIDEO_ID;
                                    // Example: VIDEO_ID "abc" with Auto_ID "42" gives "abc_5_42";
                                    // the same key is passed to BuildSM to tie the URL entries to
                                    // this video.
                                    strUniqueID = VIDEO_ID + "_5_" + obj.Auto_ID;
                                    objSolr.UNIQUEID = strUniqueID;

                                    if (node.SelectSingleNode("TITLE") != null)
                                    {
                                        TITLE = node.SelectSingleNode("TITLE").InnerXml;
                                        TITLE = TITLE.Replace("'", "");
                                    }
                                    else
                                        TITLE = "";
                                    objSolr.TITLE = TITLE;
                                    if (node.SelectSingleNode("DESCRIPTION") != null)
                                    {
                                        DESCRIPTION = node.SelectSingleNode("DESCRIPTION").InnerXml;
                                        DESCRIPTION = DESCRIPTION.Replace("'", "");
                                    }
                                    else
                                        DESCRIPTION = "";
                                    // Splitting on single spaces only means consecutive spaces
                                    // yield empty entries in POST_WORDS.
                                    objSolr.POST_WORDS = DESCRIPTION.Split(' ');
                                    objSolr.POST = DESCRIPTION;
                                    if (node.SelectSingleNode("DATE_UPLOADED") != null)
                                    {
                                        DATE_UPLOADED = node.SelectSingleNode("DATE_UPLOADED").InnerXml;
                                        DATE_UPLOADED = DATE_UPLOADED.Replace("'", "");
                                        // The hour is kept separately, so an upload at 14:30 gives
                                        // CREATED_AT_TIME 14. CREATED_AT_DATE holds the short date
                                        // text in the current culture.
                                        objSolr.CREATED_AT = DateTime.Parse(DATE_UPLOADED);
                                        string strCreatedAtDate = DateTime.Parse(DATE_UPLOADED).ToShortDateString();
                                        string strCreatedAtTime = DateTime.Parse(DATE_UPLOADED).Hour.ToString();
                                        objSolr.CREATED_AT_DATE = strCreatedAtDate;
                                        objSolr.CREATED_AT_TIME = long.Parse(strCreatedAtTime);
                                    }
                                    else
                                        DATE_UPLOADED = "";
                                    objSolr.SRC_CREATED_AT = DATE_UPLOADED;
                                    if (node.SelectSingleNode("RATINGS") != null)
                                    {
                                        RATINGS = node.SelectSingleNode("RATINGS").InnerXml;
                                        RATINGS = RATINGS.Replace("'", "");
                                    }
                                    else
                                        RATINGS = "";
                                    objSolr.COL_INT1 = RATINGS;
                                    if (node.SelectSingleNode("NO_OF_COMMENTS") != null)
                                    {
                                        NO_OF_COMMENTS = node.SelectSingleNode("NO_OF_COMMENTS").InnerXml;
                                        NO_OF_COMMENTS = NO_OF_COMMENTS.Replace("'", "");
                                        // A non-numeric comment count throws and rolls back the
                                        // run, just as FEED_ID does.
                                        objSolr.RET_COUNT = int.Parse(NO_OF_COMMENTS);
                                    }
                                    else
                                        NO_OF_COMMENTS = "";
                                    if (node.SelectSingleNode("DURATION") != null)
                                    {
                                        DURATION = node.SelectSingleNode("DURATION").InnerXml;
                                        DURATION = DURATION.Replace("'", "");
                                    }
                                    else
                                        DURATION = "";
                                    if (node.SelectSingleNode("AUTHOR") != null)
                                    {
                                        AUTHOR = node.SelectSingleNode("AUTHOR").InnerXml;
                                        AUTHOR = AUTHOR.Replace("'", "");
                                    }
                                    else
                                        AUTHOR = "";
                                    objSolr.DISPLAY_NAME = AUTHOR;
                                    if (node.SelectSingleNode("COMPLAINT_URI") != null)
                                    {
                                        COMPLAINT_URI = node.SelectSingleNode("COMPLAINT_URI").InnerXml;
                                        COMPLAINT_URI = COMPLAINT_URI.Replace("'", "");
                                        // Profile URIs get IDs from GetID with "10" and flag "0";
                                        // watch pages below use "20" and flag "1". Both draw on
                                        // the shared iPhotoCount.
                                        long consId = GetID("10", iPhotoCount);
                                        // The SQL text, URL string and list are passed by ref so
                                        // BuildSM can extend them across videos.
                                        BuildSM(COMPLAINT_URI, consId, strUniqueID, ref sql_photo_yt, ref strPhotosUrls, ref lstphotos, "0");
                                        iPhotoCount ++;
                                    }
                                    else
                                        COMPLAINT_URI = "";
                                    objSolr.PROFILE_PIC = COMPLAINT_URI;
                                    if (node.SelectSingleNode("ENTRY_ID") != null)
                                    {
                                        ENTRY_ID = node.SelectSingleNode("ENTRY_ID").InnerXml;
                                        ENTRY_ID = ENTRY_ID.Replace("'", "");
                                    }
                                    else
                                        ENTRY_ID = "";
                                    if (node.SelectSingleNode("IS_DRAFT") != null)
                                    {
                                        IS_DRAFT = node.SelectSingleNode("IS_DRAFT").InnerXml;
                                        IS_DRAFT = IS_DRAFT.Replace("'", "");
                                    }
                                    else
                                        IS_DRAFT = "";
                                    if (node.SelectSingleNode("IS_PRIVATE") != null)
                                    {
                                        IS_PRIVATE = node.SelectSingleNode("IS_PRIVATE").InnerXml;
                                        IS_PRIVATE = IS_PRIVATE.Replace("'", "");
                                    }
                                    else
                                        IS_PRIVATE = "";
                                    if (node.SelectSingleNode("VIEW_COUNT") != null)
                                    {
                                        VIEW_COUNT = node.SelectSingleNode("VIEW_COUNT").InnerXml;
                                        VIEW_COUNT = VIEW_COUNT.Replace("'", "");
                                        // A non-numeric view count throws and rolls back the run,
                                        // just as FEED_ID does.
                                        objSolr.FAV_COUNT = int.Parse(VIEW_COUNT);
                                    }
                                    else
                                        VIEW_COUNT = "";
                                    if (node.SelectSingleNode("WATCH_PAGE") != null)
                                    {
                                        WATCH_PAGE = node.SelectSingleNode("WATCH_PAGE").InnerXml;
                                        WATCH_PAGE = WATCH_PAGE.Replace("'", "");
                                        long consId = GetID("20", iPhotoCount);
                                        BuildSM(WATCH_PAGE, consId,strUniqueID, ref sql_shorts,ref strShortsUrls, ref lstvideos,"1");
                                        iPhotoCount++;
                                    }
                                    else
                                        WATCH_PAGE = "";
                                    objSolr.POST_URL = WATCH_PAGE;
                                    

                                     
                                        
                                    // The template is reloaded from the query file for each video,
                                    // then filled by plain string substitution. A placeholder
                                    // absent from the template is simply left alone.
                                    strXMLQuery = Common.GetQueryFromXML(strNEWQueriesFilePath, "INSERT_YOUTUBE_VIDEOS");
                                strXMLQuery = strXMLQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
                                      strXMLQuery = strXMLQuery.Replace("%YOUTUBE_ID%", id);
                                    strXMLQuery = strXMLQuery.Replace("%FEED_ID%", FEED_ID);
                                    strXMLQuery = strXMLQuery.Replace("%VIDEO_ID%", VIDEO_ID);
                                    strXMLQuery = strXMLQuery.Replace("%TITLE%", TITLE);
                                    strXMLQuery = strXMLQuery.Replace("%DESCRIPTION%", DESCRIPTION);
                                    // With a date, the value is written as MM/dd/yyyy. Without
                                    // one, the quoted text '%DATE_UPLOADED%' is replaced by NULL,
                                    // which matches only if the template wraps the placeholder in
                                    // single quotes.
                                    if (DATE_UPLOADED != "")
                                        strXMLQuery = strXMLQuery.Replace("%DATE_UPLOADED%", Convert.ToDateTime(DATE_UPLOADED).ToString("MM/dd/yyyy"));
                                    else
                                        strXMLQuery = strXMLQuery.Replace("'%DATE_UPLOADED%'", "NULL");
                                    strXMLQuery = strXMLQuery.Replace("%RATINGS%", RATINGS);
                                    strXMLQuery = strXMLQuery.Replace("%NO_OF_COMMENTS%", NO_OF_COMMENTS);
                                    strXMLQuery = strXMLQuery.Replace("%DURATION%", DURATION);
                                    strXMLQuery = strXMLQuery.Replace("%AUTHOR%", AUTHOR);
                                    strXMLQuery = strXMLQuery.Replace("%COMPLAINT_URI%", COMPLAINT_URI);
                                    strXMLQuery = strXMLQuery.Replace("%ENTRY_ID%", ENTRY_ID);
                                    strXMLQuery = strXMLQuery.Replace("%IS_DRAFT%", IS_DRAFT);
                                    strXMLQuery = strXMLQuery.Replace("%IS_PRIVATE%", IS_PRIVATE);
                                    strXMLQuery = strXMLQuery.Replace("%VIEW_COUNT%", VIEW_COUNT);
                                    strXMLQuery = strXMLQuery.Replace("%WATCH_PAGE%", WATCH_PAGE);
                                    // TIME_STAMP carries only the date part of the current time.
                                    strXMLQuery = strXMLQuery.Replace("%TIME_STAMP%", DateTime.Now.ToString("MM/dd/yyyy"));
                                    // Screen_Name has its apostrophes doubled rather than removed,
                                    // and a null name becomes empty.
                                    strXMLQuery = strXMLQuery.Replace("%USER_NAME%", (obj.Screen_Name ?? "").Replace("'", "''"));
                                    strXMLQuery = strXMLQuery.Replace("%AUTO_ID%", obj.Auto_ID);
                                    strXMLQuery = strXMLQuery.Replace("%CONTENT%", " ");
                                    strXMLQuery = strXMLQuery.Replace("%MAIN_NAME%", (obj.Screen_Name ?? "").Replace("'", "''"));
                                        System.Web.HttpContext.Current.Trace.Warn("in DB 1", strXMLQuery);

                                    // Each insert runs immediately inside the open transaction and
                                    // becomes permanent only at the commit below.
                                    objDBAccess.ExecCommand(strXMLQuery);



                                    System.Web.HttpContext.Current.Trace.Warn("strSQL " + strXMLQuery);

                                    iShortsCount++;
                                    objSolr.VIDEO_URL = strShortsUrls;
                                    objSolr.PIC_URL = strPhotosUrls;
                                    solrRequests.Add(objSolr);
                                        
                                }
                            }
                            else
                            {
                                // An empty first page is audited as 20002 with "No Record Found".
                                // An empty later page means earlier pages had data, so it is
                                // audited with code "0" and the running NoOfRecords.
                                if (pgNo == 1)
                                {
                                    SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                                }
                                else
                                {
                                    SetAuditInfo(obj, "0", "", "NULL", NoOfRecords.ToString());
                                }

                                flg = true;
                                // The last access date for the keyword or the account is updated
                                // inside the same transaction, before the commit.
                                if (keyword != null)
                                    UpdateKeywordsLastAccessDate(obj, objDBAccess, keyword.ID);
                                else
                                    UpdateLastAccessDate(obj, objDBAccess);
#region "Insert SM Tables"
                                // With InsertSMTables set to "1", PushSM turns the collected photo
                                // and video entries (types "1" and "2") into statements appended
                                // to listSQL, with solrRequests passed by ref. The statements then
                                // run in order; the first one that fails stops the rest, is only
                                // traced, and the commit still follows.
                                if (System.Configuration.ConfigurationSettings.AppSettings["InsertSMTables"] == "1")
                                {
                                if (lstphotos.Count > 0)
                                {
                                    HttpContext.Current.Trace.Warn("before PushSM,objListPhotos.Count", lstphotos.Count.ToString());
                                    PushSM(sql_photo_yt, lstphotos, "5", obj.Function_ID, qid, "1", ref listSQL,ref solrRequests);
                                }

                                if (lstvideos.Count > 0)
                                {
                                    HttpContext.Current.Trace.Warn("before PushSM,objListVideos.Count", lstvideos.Count.ToString());
                                    PushSM(sql_shorts, lstvideos, "5", obj.Function_ID, qid, "2", ref listSQL, ref solrRequests);
                                }

                                if (listSQL.Count > 0)
                                {
                                    try
                                    {
                                        foreach (var x in listSQL)
                                        {
                                            string strSql = (string)x;
                                            objDBAccess.ExecCommand(strSql);
                                        }
                                    }
                                    catch (Exception exx)
                                    {
                                        HttpContext.Current.Trace.Warn("Insert SM Photo Video Exception", exx.ToString());
                                    }

                                }

                                }
#endregion
                                // The single commit for all pages of this run.
                                objDBAccess.CommitTranaction();


                            
                             // Solr is fed only after the SQL commit, and only when
                             // INSERT_DATA_SQL_SOLR is "1" or "2". An exception from fnPushData
                             // lands in the inner catch and ends the loop.
                             if (System.Configuration.ConfigurationSettings.AppSettings["INSERT_DATA_SQL_SOLR"] == "1"
                                || System.Configuration.ConfigurationSettings.AppSettings["INSERT_DATA_SQL_SOLR"] == "2") 
                            {
                                HttpContext.Current.Trace.Warn("Before Push Data Solr");

                                objClass.fnPushData(solrRequests, 5);
                            }
                                obj.CallEndDate = DateTime.Now.ToString();


                            }
                            // Runs after every page, but only matters when the page had nodes,
                            // because an empty page has already set flg.
                            pgNo++;
                            
                        }
                        catch(Exception ex)
                        {
                            // Any exception while handling a page stops paging and undoes every
                            // insert of the run. If the rollback itself throws, the audit records
                            // 10001 instead of 10000.
                            flg = true;
                            try
                            {
                                objDBAccess.RollBackTransaction();
                                SetAuditInfo(obj, "10000", "RollBack: "+ ex.ToString(), "0", "0");
                            }
                            catch (Exception exx )
                            {
                                SetAuditInfo(obj, "10001", "Error RollBack: " + exx.ToString(), "0", "0");
                            }
                            
                            obj.CallEndDate = DateTime.Now.ToString();

                        }
                       
                        
                        
                         
                    }
                    else
                    {
                        // Reached when the response could not be parsed or its audit carries an
                        // error code. On the first page, 20002 is set only if obj.Audit is still
                        // null, so an existing error audit is kept; a later page is closed with
                        // code "0" and the running count.
                        if (pgNo == 1)
                        {
                            if (obj.Audit == null)
                            SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                        }
                        else
                        {
                            SetAuditInfo(obj, "0", "", "NULL", NoOfRecords.ToString());
                        }

                        // The closing steps mirror the empty-page branch: update last access, run
                        // the optional SM inserts, commit, then optionally push to Solr.
                        flg = true;
                        if (keyword != null)
                            UpdateKeywordsLastAccessDate(obj, objDBAccess, keyword.ID);
                        else
                            UpdateLastAccessDate(obj, objDBAccess);
#region "Insert SM Tables"
                        if (System.Configuration.ConfigurationSettings.AppSettings["InsertSMTables"] == "1")
                        {
                            if (lstphotos.Count > 0)
                            {
                                HttpContext.Current.Trace.Warn("before PushSM,objListPhotos.Count", lstphotos.Count.ToString());
                                PushSM(sql_photo_yt, lstphotos, "5", obj.Function_ID, qid, "1", ref listSQL, ref solrRequests);
                            }

                            if (lstvideos.Count > 0)
                            {
                                HttpContext.Current.Trace.Warn("before PushSM,objListVideos.Count", lstvideos.Count.ToString());
                                PushSM(sql_shorts, lstvideos, "5", obj.Function_ID, qid, "2", ref listSQL, ref solrRequests);
                            }

                            if (listSQL.Count > 0)
                            {
                                try
                                {
                                    foreach (var x in listSQL)
                                    {
                                        string strSql = (string)x;
                                        objDBAccess.ExecCommand(strSql);
                                    }
                                }
                                catch (Exception exx)
                                {
                                    HttpContext.Current.Trace.Warn("Insert SM Photo Video Exception", exx.ToString());
                                }

                            }

                        }
#endregion
                        objDBAccess.CommitTranaction();
                        if (System.Configuration.ConfigurationSettings.AppSettings["INSERT_DATA_SQL_SOLR"] == "1"
                                || System.Configuration.ConfigurationSettings.AppSettings["INSERT_DATA_SQL_SOLR"] == "2")
                        {
                            HttpContext.Current.Trace.Warn("Before Push Data Solr");
                           
                            objClass.fnPushData(solrRequests, 5);
                        }
                    }
                    
            
                } while (flg!=true);
                
            }
            catch (Exception ex)
            {

            
                    // Failures outside page handling, such as a bad date or PostType or a service
                    // call that throws, are audited as 20004. The last access date is still
                    // updated and committed; for keywords an empty ID is passed instead of
                    // keyword.ID.
                    SetAuditInfo(obj, "20004", "Service Exception: " + ex.ToString(), "0", "0");
              
                if (objDBAccess != null)
                {
                    if (keyword != null)
                        UpdateKeywordsLastAccessDate(obj, objDBAccess, "");
                    else
                        UpdateLastAccessDate(obj, objDBAccess);

                    objDBAccess.CommitTranaction();
                }
                obj.CallEndDate = DateTime.Now.ToString();
    
            }
            finally
            {               

            
                // CleanUp then Dispose runs whether the loop ended normally or by exception.
                if (objDBAccess != null)
                {
                    objDBAccess.CleanUp();
                    objDBAccess.Dispose();
                }
            }
        }

        /// <summary>
        /// Downloads the video files for obj through ImageDraw and the distributed-IP service,
        /// unpacks the archive into a year/month/module folder and writes the outcome with the
        /// query named by obj.TagUpdate. Nothing happens unless PhotoDistSave is "1". IS_PROC ends
        /// as 1 when processing finished without a caught exception and as 2 when it failed; on
        /// failure the stored path falls back to obj.SourceUrl. UpdateDistributedIP is told true or
        /// false to match.
        /// </summary>
        public void DrawVideo(MediaPhoto obj)
        {
            string outputname = "";
            System.Web.HttpContext.Current.Trace.Warn("DrawVideo ");

            midaLor.Classes.Photos.DistIP objdisip = new midaLor.Classes.Photos.DistIP();
            midaLor.Classes.Photos.IPServiceResponse serviceresp = null;


            string sql = CONF.GetQueryFromXML(obj.TagUpdate);
            // %FTSM% is replaced here and again with the other placeholders just before execution.
            sql = sql.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            VideoResp resp = new VideoResp();

            System.Web.HttpContext.Current.Trace.Warn("strSQL ", sql);
            string physicalv = System.Configuration.ConfigurationSettings.AppSettings["VideoPhysicalPath"];
            string physicaldv = System.Configuration.ConfigurationSettings.AppSettings["DOWNLOAD_VIDEO_PATH"];
            // Example: a VideoPhysicalPath of V\%Year%\%Month%\%PH%\ in July for module "3"
            // becomes V\<year>\7\3\. Month has no leading zero.
            physicalv = physicalv.Replace("%Year%", DateTime.Now.Year.ToString());
            physicalv = physicalv.Replace("%Month%", DateTime.Now.Month.ToString());
            physicalv = physicalv.Replace("%PH%", obj.ModuleID);
            ImageDraw objPhotoDraw = new ImageDraw();
            string physicalImg = "";
            int isProc = 0;
            OA.DB.DBAccess objDBAccess = null;
            string Callsource = "";
            // Modules "1", "2" and "3" map to their mode settings; any other module keeps its own
            // ID.
            switch (obj.ModuleID)
            {
                case "1":
                    Callsource = System.Configuration.ConfigurationManager.AppSettings["FBMode"];
                    break;

                case "2":
                    Callsource = System.Configuration.ConfigurationManager.AppSettings["TWMode"];
                    break;
                case "3":
                    Callsource = System.Configuration.ConfigurationManager.AppSettings["INSTMode"];
                    break;
                default:
                    Callsource = obj.ModuleID;
                    break;
            }

            if (System.Configuration.ConfigurationManager.AppSettings["PhotoDistSave"] == "1")
            {
                System.Web.HttpContext.Current.Trace.Warn("PhotoDistSave ", System.Configuration.ConfigurationManager.AppSettings["PhotoDistSave"]);
                byte[] imagebytes = null;
                try
                {
                    // GetB642ByteVideo fills serviceresp, resp and outputname by ref. resp starts
                    // as a new VideoResp, so the null check below fails only if the call sets it
                    // to null.
                    objPhotoDraw.GetB642ByteVideo(obj.SourceUrl, obj.Data_ID, obj.Function_ID, ref serviceresp, ref resp, ref outputname);
                    if (resp != null)
                    {

                        WebClient myWebClient = new WebClient();
                        myWebClient.Headers["Content-type"] = "application/json";
                        myWebClient.Encoding = Encoding.UTF8;
                        string proxySwitch = System.Configuration.ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
                        // The proxy is used only when PROXYSWITCH is exactly "ON", and it
                        // authenticates with the process's default credentials.
                        if (proxySwitch == "ON")
                        {
                            WebProxy myProxy = new WebProxy("http://10.64.60.42:8080", true);
                            myWebClient.Proxy = myProxy;
                            myWebClient.Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;

                        }

                        VideoResp1 objResponse = new VideoResp1();
                        objResponse = resp.respone;
                        List<string> fileurl = objResponse.fileurl;
                        string result = "";

                        try
                        {
                            if (fileurl.Count > 0)
                            {
                                 string name = "";
                                /* download the video archive files */

                                string[] extractedVideo = (outputname).Split('.');
                                // The folder name is outputname up to its first dot:
                                // "clip.part1.mp4" gives "clip". Downloads go under
                                // DOWNLOAD_VIDEO_PATH and extracted files go under the dated
                                // VideoPhysicalPath.
                                string extractedVideoName = extractedVideo[0];
                                string phydvideo = physicalv + extractedVideoName;
                                string phydowvideo = physicaldv + extractedVideoName;
                                if (!System.IO.Directory.Exists(phydowvideo))
                                {
                                    System.IO.Directory.CreateDirectory(phydowvideo);
                                }
                                foreach (string singleob in fileurl)
                                {
                                    // Each file is saved under the text after the last slash of
                                    // its URL; after the loop, name holds the last file's name.
                                    name = singleob.Substring((singleob.LastIndexOf("/")) + 1);
                                    result = "http://" + singleob;
                                    myWebClient.DownloadFile(new Uri(result), phydowvideo + "\\" + name);

                                }


                                /*extract zip,rar,tar.gz,gz,tar files */
                                if (name.IndexOf(".rar") != -1)
                                {

                                    // The archive type is chosen from the last downloaded file's
                                    // name by substring match, checked in the order rar, zip, then
                                    // tar/gz, so "a.zip.rar" is handled as rar.
                                    var archive = RarArchive.OpenArchive(phydowvideo + "\\" + name);
                                    foreach (var entry in archive.Entries)
                                    {
                                        System.IO.Directory.CreateDirectory(phydvideo);
                                        entry.WriteToDirectory(phydvideo, new ExtractionOptions { Overwrite = true });

                                    }
                                    archive.Dispose();
                                    // The stored path points at outputname directly inside the
                                    // extraction folder.
                                    physicalImg = phydvideo + "/" + outputname;
                                }
                                else if (name.IndexOf(".zip") != -1)
                                {
                                    var archive = ZipArchive.OpenArchive(phydowvideo + "\\" + name);

                                    foreach (var entry in archive.Entries)
                                    {
                                        if (!System.IO.Directory.Exists(phydvideo))
                                        {
                                            System.IO.Directory.CreateDirectory(phydvideo);
                                        }
                                        entry.WriteToDirectory(phydvideo, new ExtractionOptions { Overwrite = true });

                                    }
                                    archive.Dispose();
                                    physicalImg = phydvideo + "/" + outputname;
                                }

                                else if(name.IndexOf(".tar.gz") != -1 ||name.IndexOf(".gz") != -1 ||name.IndexOf(".tar") != -1)
                                {
                                    /* read the entries of the tar.gz file */
                                    using (System.IO.Stream stream = System.IO.File.OpenRead(phydowvideo + "\\" + name))
                                    {
                                        if (!System.IO.Directory.Exists(phydvideo))
                                        {
                                            System.IO.Directory.CreateDirectory(phydvideo);
                                        }
                                        // LeaveStreamOpen leaves closing the file to the using
                                        // block.
                                        var reader = ReaderFactory.OpenReader(stream, new ReaderOptions { LeaveStreamOpen = true });
                                        while (reader.MoveToNextEntry())
                                        {
                                            if (!reader.Entry.IsDirectory)
                                            {
                                                Console.WriteLine(reader.Entry.Key );
                                                // ExtractFullPath keeps the archive's folder
                                                // structure here, whereas the rar and zip branches
                                                // use default options.
                                                reader.WriteEntryToDirectory(phydvideo, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                                            }
                                        }
                                    }
                                    physicalImg = phydvideo + "/" + outputname;
                                    }

                                /* delete the downloaded archives */
                                System.IO.Directory.Delete(phydowvideo, true);

                                // After the download folder is removed, the service is told to
                                // delete its copy with an HTTP DELETE to delurl. If either step
                                // throws, the catch marks the run as failed even though extraction
                                // had finished.
                                string delUrl = objResponse.delurl;
                                delUrl = "http://" + delUrl;
                                myWebClient.UploadString(delUrl, "DELETE", "");


                            }

                        }
                        catch (Exception exec)
                        {
                            // The sentinel text replaces the path so the check below can tell a
                            // failed download or extraction from a finished one.
                            physicalImg = "Video exception";

                        }

                        System.Web.HttpContext.Current.Trace.Warn("photo ID ", obj.Data_ID);
                        System.Web.HttpContext.Current.Trace.Warn("physicalImg ", physicalImg);
                        // When no file URLs came back, physicalImg is still empty, does not
                        // contain the sentinel, and the result is recorded as IS_PROC 1 with an
                        // empty path.
                        if (physicalImg.Contains("Video exception"))
                        {
                            isProc = 2;
                            SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                            physicalImg = obj.SourceUrl;
                            objdisip.UpdateDistributedIP(serviceresp, false, obj.Function_ID);
                            System.Web.HttpContext.Current.Trace.Warn("Video exception 1 ");

                        }
                        else
                        {
                            objdisip.UpdateDistributedIP(serviceresp, true, obj.Function_ID);
                            System.Web.HttpContext.Current.Trace.Warn("Video exception 0 ");
                            isProc = 1;
                        }
                        
                    }
                    else
                    {
                        // A null resp is treated as a failure; the audit message here is the
                        // still-empty physicalImg.
                        isProc = 2;
                        SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                        physicalImg = obj.SourceUrl;
                        objdisip.UpdateDistributedIP(serviceresp, false, obj.Function_ID);
                        System.Web.HttpContext.Current.Trace.Warn("Video exception 1 ");
                    }
                    System.Web.HttpContext.Current.Trace.Warn("DrawVideo , physicalImg=" + physicalImg);
                }
                catch (Exception exp)
                {
                    // Exceptions from GetB642ByteVideo or from the web client setup land here,
                    // with the same failure outcome as the sentinel path.
                    objdisip.UpdateDistributedIP(serviceresp, false, obj.Function_ID);
                    System.Web.HttpContext.Current.Trace.Warn("Video not created: " + exp.ToString());
                    isProc = 2;
                    physicalImg = obj.SourceUrl;
                }

                try
                {
                    // Apostrophes in both values are doubled for the SQL literals; %1% receives
                    // the source URL and %2% the stored path or fallback URL.
                    sql = sql.Replace("%1%", (obj.SourceUrl ?? "").Replace("'", "''"));
                    sql = sql.Replace("%IS_PROC%", isProc.ToString());
                    sql = sql.Replace("%2%", (physicalImg ?? "").Replace("'", "''"));
                    sql = sql.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                    sql = sql.Replace("%FTDB%", CONF.APP_FT_SCHEMA);

                    System.Web.HttpContext.Current.Trace.Warn("DrawVideo ,Update strSQL=" + sql);
                    // A fresh connection, outside any transaction, runs the single update. The
                    // audit gets code 0 on success and 5000 with the exception text on failure.
                    objDBAccess = new OA.DB.DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);
                    System.Web.HttpContext.Current.Trace.Warn("strSQL " + sql);
                    System.Web.HttpContext.Current.Trace.Warn("strSQL " + sql);
                    objDBAccess.ExecCommand(sql);
                    SetAuditInfo(obj, "0", "", "0", "0");
                }
                catch (Exception exp)
                {
                    System.Web.HttpContext.Current.Trace.Warn("DrawVideo exp,", exp.ToString());
                    SetAuditInfo(obj, "5000", exp.ToString(), "0", "0");
                }
                finally
                {
                    if (objDBAccess != null)
                        objDBAccess.Dispose();
                }
            }
        }
    }
}
