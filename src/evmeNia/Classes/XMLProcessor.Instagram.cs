/*
 * Pages through popular-media results from a social media service for one Media record and stores
 * each new item in the INST_MEDIA table, all inside one database transaction. GetInstagramPhotos
 * asks objService for page 1, 2, 3 and so on as XML. It turns each InstagramPopularMedia node into
 * encoded field values and skips items already stored for the same Auto_ID. It can save a local
 * copy of the standard image, then inserts a row built from the INSERT_INST_MEDIA query template.
 * An empty page or an invalid response records an audit on obj, advances its last-access date and
 * commits, while a parse or insert error rolls every page's inserts back.
 */
#region Using Directives

using System;
using System.Configuration;
using evmeNia.Classes;
using System.Net.NetworkInformation;
using OA.DB;
using OA.Security;
using System.Xml;
using midaLor.SocialMedia;
using System.Web;

#endregion

namespace evmeNia.Classes
{
    public partial class XMLProcessor
    {
        #region PublicMethods

        /// <summary>
        /// Fetches and stores all pages for obj's Screen_Name between Last_Update and DateTo. It
        /// reports its outcome only through SetAuditInfo on obj, not through a return value or
        /// exception, except for configuration failures before the try block.
        /// </summary>
        public void GetInstagramPhotos(midaLor.SocialMedia.Service objService, Media obj)
        {
            string SQL = "";
            string strResponse = "";
            string sDatePatternG = DateTime.Now.ToShortDateString();
            /// today

            string FLAG = "0";

            // Filled by ObtainInstagramPopularMedia through out parameters on each call.
            long getsize,remainder;
            getsize = 0;
            remainder = 0;

            // Page number sent to the service, starting at 1. It is also read after the loop to
            // tell "first page was empty" (count still 1) from "later page was empty".
            int count = 1;
            // Loop terminator: set true by every path that ends paging (empty page, invalid
            // response, inner exception).
            bool flagstatus = false;

            #region Social Media Specific

            // These instance fields are set here on every call, and the DBAccess below is built
            // from them. int.Parse runs outside the try, so a non-numeric DATABASEENGINE throws
            // straight to the caller with no audit.
            this.gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            this.nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
           
            OA.DB.DBAccess oDB = null;

            // Running total of nodes seen across all pages, duplicates included; reported in the
            // success audit.
            int nRecords = 0;

            // Per-item image status written to the row: 0 when PhysicalSave is off, 1 when the
            // local copy was saved, 2 when saving failed and the remote URL is used instead.
            int IS_PROC = 0;

            midaLor.SocialMedia.ResponseResult objResponse;

            bool flagXMLValid = false;
            
            string MEDIA_ID = "";
            string ROW_ID = "";
            string LOW_RES_URL = "";
            string THUMB_URL = "";
            string IMG_URL = "";
            string MEDIA_LINK = "";
            string MEDIA_BY_UID = "";
            string MEDIA_BY = "";
            string MEDIA_BY_NAME = "";
            string MEDIA_BY_PROF_PIC = "";
            string LIKES_COUNT = "";
            string COMMENTS_COUNT = "";
            string CAPTION_TEXT = "";
            string CAPTION_ID = "";
            string CAPTION_CREATEDTIME = "";
            string CAPTION_CREATED_BY = "";
            string CAPTION_CREATED_BY_USER_ID = "";
            string CAPTION_CREATED_BY_FULLNAME = "";
            string CAPTION_CREATED_BY_PROFILE_PICTURE_URL = "";
            string LATITUDE = "";
            string LONGITUDE = "";
            string CREATED_TIME = "";
            string TYPE = "";
            string FILTER = "";

            // Passed to SavePhotoByte as its first argument when images are saved to disk.
            string strINSTMode = System.Configuration.ConfigurationManager.AppSettings["INSTMode"];
            string[] res;
            string[] res1;

            XmlDocument xdoc = null;
            XmlNode xNode = null;
            XmlNodeList nodeList;

            // Holds the record id only when it parses as a whole number; otherwise it is empty.
            string POP_MEDIA_RECORD_ID = "";

            
            // Standard-resolution URL stored in %STAND_RES_URL%: the saved local path, or IMG_URL
            // as a fallback.
            String std_res_url = "";
            // Caption created time split into date, time and offset parts; reset for every node
            // because they are only set conditionally.
            String SplitDateD = "";
            String SplitDateT = "";
            String SplitDateG = "";

            #endregion

            #region Try
            try
            {
                objResponse = null;
                // One connection and one transaction cover every page, so nothing is committed
                // until paging ends.
                oDB = new DBAccess(nDBEngine, gszConnectionString);
                oDB.BeignTransaction(); 

                TraceObject(obj);

                #region InstagramPopularMedia

                #region Call Requisition Service
                // Runs once per page until flagstatus is set; count moves to the next page only
                // after a page is processed without error.
                do
                {
                    flagXMLValid = false;

                    // The two DateTime.Parse calls run on every iteration. A bad date string
                    // throws to the outer catch, which audits 20004 and commits whatever earlier
                    // pages inserted.
                    strResponse = objService.ObtainInstagramPopularMedia(count, obj.Screen_Name, DateTime.Parse(obj.Last_Update), DateTime.Parse(obj.DateTo),out getsize,out remainder);
                    
                    objResponse = new ResponseResult();
                    objResponse.ResponseXML = strResponse;

                    // Uses HttpContext.Current, so the method needs a current HTTP request.
                    // Without one this throws into the outer catch.
                    HttpContext.Current.Trace.Warn("xmlResponse", objResponse.ResponseXML);

                    // getXMLDoc receives obj and oDB along with the response; a null result ends
                    // paging through the else branch below.
                    xdoc = this.getXMLDoc(objResponse, obj, oDB);

                    // The page counts as valid when obj has no Audit, or its ErrorCode is null,
                    // empty or "0". Any other code ends paging as if the page were empty.
                    if (obj.Audit != null)
                    {
                        if (obj.Audit.ErrorCode == "0" || obj.Audit.ErrorCode == null || obj.Audit.ErrorCode == "")
                            flagXMLValid = true;
                    }
                    else
                        flagXMLValid = true;

                    if (xdoc != null && flagXMLValid)
                    {
                        xNode = xdoc.DocumentElement;

                        HttpContext.Current.Trace.Warn("xml", strResponse);

                        try
                        {

                            // Only direct children of the document element named
                            // InstagramPopularMedia are treated as media items.
                            nodeList = xNode.SelectNodes("InstagramPopularMedia");

                            HttpContext.Current.Trace.Warn("nodeList.Count= ", nodeList.Count.ToString());

                            if (nodeList.Count > 0)
                            {
                                flagstatus = false;
                                // Counts every node returned, including ones skipped later as
                                // already stored. For example, pages of 20 and 15 then an empty
                                // page give 35.
                                nRecords += nodeList.Count;

                                foreach (XmlNode xNodeStat in nodeList)
                                {                                       
                                         // Per-item state is reset here so values from the
                                         // previous node cannot carry into this row.
                                         IS_PROC = 0;
                                         SplitDateD = SplitDateT = SplitDateG = "";

                                        // Every field below follows the same pattern: read
                                        // InnerXml when the child exists, otherwise use "". A
                                        // missing element therefore becomes an empty placeholder
                                        // value, never a stale one.
                                        if (xNodeStat.SelectSingleNode("ROW") != null)
                                            ROW_ID = xNodeStat.SelectSingleNode("ROW").InnerXml;
                                        else
                                            ROW_ID = "";

                                        if (xNodeStat.SelectSingleNode("POPULAR_MEDIA_RECORD_ID ") != null)
                                        {
                                            POP_MEDIA_RECORD_ID = xNodeStat.SelectSingleNode("POPULAR_MEDIA_RECORD_ID").InnerXml.Trim();
                                            long popMediaRecordId;
                                            // Keeps the value only if it is a whole number with an
                                            // optional sign under invariant culture. For example
                                            // "-42" is kept, while "4 2" or "12a" become "".
                                            if (!long.TryParse(POP_MEDIA_RECORD_ID, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out popMediaRecordId))
                                                POP_MEDIA_RECORD_ID = "";
                                        }
                                        else
                                            POP_MEDIA_RECORD_ID = "";
                                        
                                        if (xNodeStat.SelectSingleNode("Media_ID") != null)
                                        {
                                            MEDIA_ID = xNodeStat.SelectSingleNode("Media_ID").InnerXml;
                                            // Each field is passed through EncodeFormFieldData
                                            // before it is substituted into the SQL text below.
                                            MEDIA_ID = CommonObj.EncodeFormFieldData(MEDIA_ID);
                                        }
                                        else
                                            MEDIA_ID = "";

                                        if (xNodeStat.SelectSingleNode("Media_Link") != null)
                                        {
                                            MEDIA_LINK = xNodeStat.SelectSingleNode("Media_Link").InnerXml;
                                            MEDIA_LINK = CommonObj.EncodeFormFieldData(MEDIA_LINK);
                                        }
                                        else
                                            MEDIA_LINK = "";


                                        if (xNodeStat.SelectSingleNode("Created_time") != null)
                                        {
                                            CREATED_TIME = xNodeStat.SelectSingleNode("Created_time").InnerXml;
                                            CREATED_TIME = CommonObj.EncodeFormFieldData(CREATED_TIME);
                                        }
                                        else
                                            CREATED_TIME = "";

                                        if (xNodeStat.SelectSingleNode("Latitude") != null)
                                        {
                                            LATITUDE = xNodeStat.SelectSingleNode("Latitude").InnerXml;
                                            LATITUDE = CommonObj.EncodeFormFieldData(LATITUDE);
                                        }
                                        else
                                            LATITUDE = "";

                                        if (xNodeStat.SelectSingleNode("Longitude") != null)
                                        {
                                            LONGITUDE = xNodeStat.SelectSingleNode("Longitude").InnerXml;
                                            LONGITUDE = CommonObj.EncodeFormFieldData(LONGITUDE);
                                        }
                                        else
                                            LONGITUDE = "";



                                        if (xNodeStat.SelectSingleNode("Type") != null)
                                        {
                                            TYPE = xNodeStat.SelectSingleNode("Type").InnerXml;
                                            TYPE = CommonObj.EncodeFormFieldData(TYPE);
                                        }
                                        else
                                            TYPE = "";

                                        if (xNodeStat.SelectSingleNode("Filter") != null)
                                        {
                                            FILTER = xNodeStat.SelectSingleNode("Filter").InnerXml;
                                            FILTER = CommonObj.EncodeFormFieldData(FILTER);
                                        }
                                        else
                                            FILTER = "";

                                        if (xNodeStat.SelectSingleNode("Low_Res_URL") != null)
                                        {
                                            LOW_RES_URL = xNodeStat.SelectSingleNode("Low_Res_URL").InnerXml;
                                            LOW_RES_URL = CommonObj.EncodeFormFieldData(LOW_RES_URL);
                                        }
                                        else
                                            LOW_RES_URL = "";

                                        if (xNodeStat.SelectSingleNode("Thumbnail_URL") != null)
                                        {
                                            THUMB_URL = xNodeStat.SelectSingleNode("Thumbnail_URL").InnerXml;
                                            THUMB_URL = CommonObj.EncodeFormFieldData(THUMB_URL);
                                        }
                                        else
                                            THUMB_URL = "";

                                        if (xNodeStat.SelectSingleNode("Standard_Res_URL") != null)
                                        {
                                            IMG_URL = xNodeStat.SelectSingleNode("Standard_Res_URL").InnerXml;
                                            IMG_URL = CommonObj.EncodeFormFieldData(IMG_URL);
                                        }
                                        else
                                            IMG_URL = "";

                                        if (xNodeStat.SelectSingleNode("Media_By") != null)
                                        {
                                            MEDIA_BY = xNodeStat.SelectSingleNode("Media_By").InnerXml;
                                            MEDIA_BY = CommonObj.EncodeFormFieldData(MEDIA_BY);
                                        }
                                        else
                                            MEDIA_BY = "";


                                        if (xNodeStat.SelectSingleNode("Media_By_User_ID") != null)
                                        {
                                            MEDIA_BY_UID = xNodeStat.SelectSingleNode("Media_By_User_ID").InnerXml;
                                            MEDIA_BY_UID = CommonObj.EncodeFormFieldData(MEDIA_BY_UID);
                                        }
                                        else
                                            MEDIA_BY_UID = "";

                                        if (xNodeStat.SelectSingleNode("Media_By_FullName") != null)
                                        {
                                            MEDIA_BY_NAME = xNodeStat.SelectSingleNode("Media_By_FullName").InnerXml;
                                            MEDIA_BY_NAME = CommonObj.EncodeFormFieldData(MEDIA_BY_NAME);
                                        }
                                        else
                                            MEDIA_BY_NAME = "";

                                        if (xNodeStat.SelectSingleNode("Media_By_Profile_Picture_URL") != null)
                                        {
                                            MEDIA_BY_PROF_PIC = xNodeStat.SelectSingleNode("Media_By_Profile_Picture_URL").InnerXml;
                                            MEDIA_BY_PROF_PIC = CommonObj.EncodeFormFieldData(MEDIA_BY_PROF_PIC);
                                        }
                                        else
                                            MEDIA_BY_PROF_PIC = "";

                                        if (xNodeStat.SelectSingleNode("Comments_Count") != null)
                                        {
                                            COMMENTS_COUNT = xNodeStat.SelectSingleNode("Comments_Count").InnerXml;
                                            COMMENTS_COUNT = CommonObj.EncodeFormFieldData(COMMENTS_COUNT);
                                        }
                                        else
                                            COMMENTS_COUNT = "";

                                        if (xNodeStat.SelectSingleNode("Likes_Count") != null)
                                        {
                                            LIKES_COUNT = xNodeStat.SelectSingleNode("Likes_Count").InnerXml;
                                            LIKES_COUNT = CommonObj.EncodeFormFieldData(LIKES_COUNT);
                                        }
                                        else
                                            LIKES_COUNT = "";

                                        if (xNodeStat.SelectSingleNode("Caption_Text") != null)
                                        {
                                            CAPTION_TEXT = xNodeStat.SelectSingleNode("Caption_Text").InnerXml;
                                            CAPTION_TEXT = CommonObj.EncodeFormFieldData(CAPTION_TEXT);
                                        }
                                        else
                                            CAPTION_TEXT = "";

                                        if (xNodeStat.SelectSingleNode("Caption_ID") != null)
                                        {
                                            CAPTION_ID = xNodeStat.SelectSingleNode("Caption_ID").InnerXml;
                                            CAPTION_ID = CommonObj.EncodeFormFieldData(CAPTION_ID);
                                        }
                                        else
                                            CAPTION_ID = "";

                                        if (xNodeStat.SelectSingleNode("Caption_CreatedTime") != null)
                                        {
                                            CAPTION_CREATEDTIME = xNodeStat.SelectSingleNode("Caption_CreatedTime").InnerXml;
                                            CAPTION_CREATEDTIME = CommonObj.EncodeFormFieldData(CAPTION_CREATEDTIME);

                                            // The split runs on the value after
                                            // EncodeFormFieldData, taking the part before 'T' as
                                            // the date. The part after 'T' is split on the first
                                            // '+' or '-' into time and offset. For example
                                            // "YYYY-MM-DDT10:20:30-04:00" gives SplitDateT
                                            // "10:20:30" and SplitDateG "-04:00". Only res[1] is
                                            // searched, so the hyphens in the date part do not
                                            // matter.
                                            if (CAPTION_CREATEDTIME != null && CAPTION_CREATEDTIME != "")
                                            {
                                                try
                                                {
                                                    // A value with no offset sign leaves SplitDateT and
                                                    // SplitDateG empty. A value with no 'T' sets
                                                    // SplitDateD to the whole value, then the res[1]
                                                    // access throws and is caught, leaving the other two
                                                    // empty.
                                                    res = CAPTION_CREATEDTIME.Split('T');

                                                    SplitDateD = res[0];

                                                    //Plus
                                                    if (res[1].IndexOf("+", StringComparison.OrdinalIgnoreCase) >= 0)
                                                    {
                                                        res1 = res[1].Split('+');
                                                        SplitDateT = res1[0];
                                                        SplitDateG = "+" + res1[1];
                                                    }
                                                    //Minus
                                                    else if (res[1].IndexOf("-", StringComparison.OrdinalIgnoreCase) >= 0)
                                                    {
                                                        res1 = res[1].Split('-');
                                                        SplitDateT = res1[0];
                                                        SplitDateG = "-" + res1[1];
                                                    }

                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }

                                        }
                                        else
                                            CAPTION_CREATEDTIME = "";

                                        if (xNodeStat.SelectSingleNode("Caption_Created_By") != null)
                                        {
                                            CAPTION_CREATED_BY = xNodeStat.SelectSingleNode("Caption_Created_By").InnerXml;
                                            CAPTION_CREATED_BY = CommonObj.EncodeFormFieldData(CAPTION_CREATED_BY);
                                        }
                                        else
                                            CAPTION_CREATED_BY = "";

                                        if (xNodeStat.SelectSingleNode("Caption_Created_By_User_ID") != null)
                                        {
                                            CAPTION_CREATED_BY_USER_ID = xNodeStat.SelectSingleNode("Caption_Created_By_User_ID").InnerXml;
                                            CAPTION_CREATED_BY_USER_ID = CommonObj.EncodeFormFieldData(CAPTION_CREATED_BY_USER_ID);
                                        }
                                        else
                                            CAPTION_CREATED_BY_USER_ID = "";

                                        if (xNodeStat.SelectSingleNode("Caption_Created_By_FullName") != null)
                                        {
                                            CAPTION_CREATED_BY_FULLNAME = xNodeStat.SelectSingleNode("Caption_Created_By_FullName").InnerXml;
                                            CAPTION_CREATED_BY_FULLNAME = CommonObj.EncodeFormFieldData(CAPTION_CREATED_BY_FULLNAME);
                                        }
                                        else
                                            CAPTION_CREATED_BY_FULLNAME = "";

                                        if (xNodeStat.SelectSingleNode("Caption_Created_By_Profile_Picture_URL") != null)
                                        {
                                            CAPTION_CREATED_BY_PROFILE_PICTURE_URL = xNodeStat.SelectSingleNode("Caption_Created_By_Profile_Picture_URL").InnerXml;
                                            CAPTION_CREATED_BY_PROFILE_PICTURE_URL = CommonObj.EncodeFormFieldData(CAPTION_CREATED_BY_PROFILE_PICTURE_URL);
                                        }
                                        else
                                            CAPTION_CREATED_BY_PROFILE_PICTURE_URL = "";

                                        //QUERY TO CHECK IF RECORD EXISITS. 
                                        SQL = "IF EXISTS (SELECT 1 FROM " + FTSM_SCHEMA + "INST_MEDIA (NOLOCK) where MEDIA_ID='" + MEDIA_ID + "' AND POP_MEDIA_ID ='" + POP_MEDIA_RECORD_ID + "' and INST_Flag = " + FLAG + " and auto_id = '" + obj.Auto_ID + "')  SELECT 1 ELSE SELECT 0";

                                        // The query above yields 1 when a row with the same
                                        // MEDIA_ID, POP_MEDIA_ID, flag and Auto_ID exists, and 0
                                        // otherwise. Only items not yet stored are saved and
                                        // inserted, so a repeated run over the same range skips
                                        // them.
                                        if (CheckData(SQL) == "0")
                                        {
                                            #region Get A Copy of Images and Save them to disk.
                                            // Local image saving happens only when the
                                            // PhysicalSave setting is exactly "1". Otherwise the
                                            // remote Standard_Res_URL is stored unchanged and
                                            // IS_PROC stays 0.
                                            if (System.Configuration.ConfigurationManager.AppSettings["PhysicalSave"] == "1")
                                            {
                                                var img = new ImageDraw();
                                                Byte[] imageByte = null;
                                                try
                                                {
                                                    imageByte = img.GetPhoto(IMG_URL);
                                                    std_res_url = img.SavePhotoByte(strINSTMode, imageByte, MEDIA_ID, obj.Screen_Name);
                                                    // A returned string containing "Image exception" is
                                                    // treated as a failed save, the same as a thrown
                                                    // exception. Both store IMG_URL and IS_PROC 2.
                                                    if (std_res_url.Contains("Image exception"))
                                                    {
                                                        IS_PROC = 2;
                                                        std_res_url = IMG_URL;
                                                    }
                                                    else
                                                    {
                                                        IS_PROC = 1;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    HttpContext.Current.Trace.Warn("Image not created: " + ex.ToString());
                                                    std_res_url = IMG_URL;
                                                    IS_PROC = 2;
                                                }
                                            }
                                            else
                                                std_res_url = IMG_URL;
                                            #endregion



                                            // The insert is built by plain text substitution into
                                            // a named template from CONF. The closing percent sign
                                            // keeps a short token like %MEDIA_BY% from matching
                                            // inside %MEDIA_BY_UID% or %MEDIA_BY_NAME%.
                                            SQL = CONF.GetQueryFromXML("INSERT_INST_MEDIA");
                                            SQL = SQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                                            SQL = SQL.Replace("%MEDIA_ID%", MEDIA_ID);
                                            SQL = SQL.Replace("%POP_MEDIA_ID%", POP_MEDIA_RECORD_ID);
                                            SQL = SQL.Replace("%INST_Flag%", FLAG);
                                            SQL = SQL.Replace("%auto_id%", obj.Auto_ID);
                                            SQL = SQL.Replace("%MEDIA_LINK%", MEDIA_LINK);
                                            SQL = SQL.Replace("%CREATED_TIME%", CREATED_TIME);
                                            SQL = SQL.Replace("%LATITUDE%", LATITUDE);
                                            SQL = SQL.Replace("%LONGITUDE%", LONGITUDE);
                                            SQL = SQL.Replace("%TYPE%", TYPE);
                                            SQL = SQL.Replace("%FILTER%", FILTER);
                                            SQL = SQL.Replace("%LOW_RES_URL%", LOW_RES_URL);
                                            SQL = SQL.Replace("%THUMB_URL%", THUMB_URL);
                                            // %INT_URL% always receives the remote image URL,
                                            // while %STAND_RES_URL% below receives std_res_url,
                                            // which may be the local copy.
                                            SQL = SQL.Replace("%INT_URL%", IMG_URL);
                                            SQL = SQL.Replace("%MEDIA_BY%", MEDIA_BY);
                                            SQL = SQL.Replace("%MEDIA_BY_UID%", MEDIA_BY_UID);
                                            SQL = SQL.Replace("%MEDIA_BY_NAME%", MEDIA_BY_NAME);
                                            SQL = SQL.Replace("%MEDIA_BY_PROF_PIC%", MEDIA_BY_PROF_PIC);
                                            SQL = SQL.Replace("%COMMENTS_COUNT%", COMMENTS_COUNT);
                                            SQL = SQL.Replace("%LIKES_COUNT%", LIKES_COUNT);
                                            SQL = SQL.Replace("%CAPTION_TEXT%", CAPTION_TEXT);
                                            SQL = SQL.Replace("%CAPTION_ID%", CAPTION_ID);
                                            SQL = SQL.Replace("%CAPTION_CREATEDTIME%", CAPTION_CREATEDTIME);
                                            SQL = SQL.Replace("%CAPTION_CREATED_BY%", CAPTION_CREATED_BY);
                                            SQL = SQL.Replace("%CAPTION_CREATED_BY_USER_ID%", CAPTION_CREATED_BY_USER_ID);
                                            SQL = SQL.Replace("%CAPTION_CREATED_BY_FULLNAME%", CAPTION_CREATED_BY_FULLNAME);
                                            SQL = SQL.Replace("%CAPTION_CREATED_BY_PROFILE_PICTURE_URL%", CAPTION_CREATED_BY_PROFILE_PICTURE_URL);
                                            // The transaction date is left as the SQL Server
                                            // function GETDATE(), so the database server's clock
                                            // sets it, not this machine's.
                                            SQL = SQL.Replace("%TRAN_DATE%", "GETDATE()");

                                            SQL = SQL.Replace("%SplitDateD%", SplitDateD);
                                            SQL = SQL.Replace("%SplitDateT%", SplitDateT);
                                            SQL = SQL.Replace("%SplitDateG%", SplitDateG);

                                            SQL = SQL.Replace("%INST_Flag%", FLAG);
                                            // IS_PROC is 0, 1 or 2 as chosen in the image-saving
                                            // block for this item.
                                            SQL = SQL.Replace("%IS_PROC%", IS_PROC.ToString());
                                            SQL = SQL.Replace("%STAND_RES_URL%", std_res_url);

                                            #region SQL TO BE BULK INSERTED
                                            HttpContext.Current.Trace.Warn("in DB 1", SQL);
                                            // Runs inside the open transaction; the row becomes
                                            // permanent only when one of the commit paths runs
                                            // after paging ends.
                                            oDB.ExecCommand(SQL);
                                            HttpContext.Current.Trace.Warn("strSQL " + SQL);
                                            #endregion

                                        }

                                }
                            }
                            else
                            {
                                //set flag to complete in which case the while loop will not reiterate.
                                flagstatus = true;
                                // count is still 1 when the very first page had no items, which is
                                // audited as 20002 "No Record Found". Otherwise earlier pages held
                                // data and the audit reports nRecords, for example "35".
                                if (count <= 1)
                                {
                                    this.SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                                }
                                else
                                {
                                    this.SetAuditInfo(obj, "0", "", "NULL", nRecords.ToString());
                                }
                                // The last-access date is advanced and the transaction committed
                                // in the same step, so both happen together when paging ends
                                // normally.
                                this.UpdateLastAccessDate(obj, oDB);
                                oDB.CommitTranaction();
                            }

                            // Advanced after a page with items so the next iteration asks for the
                            // following page. After an empty page it also runs, but flagstatus
                            // already ends the loop.
                            count++;
                        }
                        catch (Exception xmlEx)
                        {
                            // Any error while reading nodes or inserting rows rolls back every row
                            // from every page and audits 10000. UpdateLastAccessDate is not called
                            // here, so the same range is fetched again next time.
                            flagstatus = true;
                            try
                            {
                                oDB.RollBackTransaction();
                                this.SetAuditInfo(obj, "10000", "RollBack: " + xmlEx.ToString(), "0", "0");
                            }
                            catch (Exception exp)
                            {
                                // Reached only when the rollback itself throws; that failure is
                                // audited as 10001 instead.
                                this.SetAuditInfo(obj, "10001", "Error RollBack: " + exp.ToString(), "0", "0");
                            }

                            
                        }

                    }
                    else
                    {
                        //set flag to complete in which case the while loop will not reiterate.
                        flagstatus = true;

                        // Same outcome as an empty page: audit 20002 if nothing was processed yet,
                        // otherwise a success audit with the total, then advance the last-access
                        // date and commit.
                        if (count <= 1)
                        {
                            this.SetAuditInfo(obj, "20002", "No Record Found", "0", "0");
                        }
                        else
                        {
                            this.SetAuditInfo(obj, "0", "", "NULL", nRecords.ToString());
                        }

                        this.UpdateLastAccessDate(obj, oDB);
                        oDB.CommitTranaction();
                    }

                } while (!flagstatus);

                #endregion
                #endregion

            }
            catch (Exception ex)
            {
                #region Audit

                // Outer failures, such as a bad date, a missing HTTP context or a service call
                // that throws, are audited as 20004. If the connection exists, rows already
                // inserted are committed rather than rolled back.
                SetAuditInfo( obj,  "20004", "Service Exception: " + ex.ToString(), "0",  "0");
                if (oDB != null)
                {
                    this.UpdateLastAccessDate(obj, oDB);
                    oDB.CommitTranaction();
                }
                #endregion
            }
            finally
            {
                // Runs on every path, after any commit or rollback above, to release the database
                // connection.
                if (oDB != null)
                {
                    oDB.CleanUp();
                    oDB.Dispose();
                }
            }
            #endregion
        }

        #endregion
    }
}
