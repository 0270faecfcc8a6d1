/*
 * Reads and writes family-tree member data and stores uploaded photos, using SQL text loaded by
 * name from an XML queries file whose path, connection string and engine number come from app
 * settings. Most methods fetch a query with Common.GetQueryFromXML, replace its placeholders with
 * plain string values or pass a parameter dictionary, and run it through OA.DB DBReader or
 * DBAccess. For a photo, AddPhotos looks up or creates an album (CheckAlbumExists,
 * fnCreateMobileAlbum), builds image and thumbnail ids from a random six-digit part plus two
 * GenerateNo counters, writes the decoded bytes to disk, has fnGenerateThumb write a scaled copy,
 * inserts the image rows through the caller's DBAccess and finally posts a JSON record through
 * InsertPhoto. FnUpdateThisIsMe links the current user's account to a chosen member, inside its
 * own transaction or one supplied by the caller.
 */
using evmeNia.Classes;
using OA.DB;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using evmeNia;
using System.Data;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Security.Policy;
using System.Security.Principal;

namespace evmeNia.Classes
{
    /// <summary>
    /// Holds the nested data types and the instance methods; the three private fields below are
    /// read from app settings once per instance and shared by every query method.
    /// </summary>
    public class FamilyTree
    {
        /// <summary>
        /// Plain holder filled by the lookup methods; every field starts as an empty string, so
        /// callers test for "" to detect a missing row, although AlbumID can end up null when
        /// CheckAlbumExists finds no album.
        /// </summary>
        public class Person_Account
        {
            public string AutoId = "";
            public string AccountID = "";
            public string MemberID = "";
            public string FamilyID = "";
            public string UserName = "";
            public string AlbumID = "";
            /// <summary>
            /// Long, Lat, Loc, Date and PicDate are filled by the caller before AddPhotos, which
            /// copies them into the coordinates text and the insert parameters and parses PicDate
            /// for the record's creation time.
            /// </summary>
            public string Long = "";
            public string Lat = "";
            public string Loc = "";
            public string Date = "";
            public string PicDate = "";
        }

        /// <summary>
        /// Path of the XML file every query in this class is loaded from by name.
        /// </summary>
        private string strQueriesFilePath = System.Configuration.ConfigurationManager.AppSettings["evmeNiaQueriesFilePath"];
        private string gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
        /// <summary>
        /// Engine number passed to each DBReader and DBAccess; Convert.ToInt32 turns a missing
        /// setting (null) into 0.
        /// </summary>
        private int nDBEngine = Convert.ToInt32(ConfigurationManager.AppSettings["FTUsersDBEngine"]);

        /// <summary>
        /// One record of the JSON payload sent by InsertPhoto; AddPhotos sets only SM_TYPE,
        /// AUTO_ID, COL1, COL4, PIC_URL, CREATED_AT, TIME_STAMP and USER_NAME, so every other
        /// member goes out with its default value.
        /// </summary>
        public class ObjList
        {
            public string ACCOUNT_USER_ID { get; set; }
            public long AUTO_ID { get; set; }
            public string COL1 { get; set; }
            public string COL2 { get; set; }
            public string COL3 { get; set; }
            public string COL4 { get; set; }
            public string COL_DT1 { get; set; }
            public string COL_DT2 { get; set; }
            public string COL_INT1 { get; set; }
            public string COL_INT2 { get; set; }
            public DateTime CREATED_AT { get; set; }
            public string DISPLAY_NAME { get; set; }
            public string DISPLAY_NAME_AR { get; set; }
            public long FAV_COUNT { get; set; }
            public string HASHTAG_MENTIONS { get; set; }
            public long ID { get; set; }
            public string IN_REP_SCR { get; set; }
            public string IN_REP_STS { get; set; }
            public string IN_REP_USRID { get; set; }
            public string LANGUAGE { get; set; }
            public string LAT { get; set; }
            public string LOCATION { get; set; }
            public string LON { get; set; }
            public string MEDIA_MENTIONS { get; set; }
            public string ORG_TWEET_ID { get; set; }
            public string ORG_TWEET_STS { get; set; }
            public string PIC_URL { get; set; }
            public string POST { get; set; }
            public string POST_URL { get; set; }
            public string PROFILE_PIC { get; set; }
            public string QUEUE_ID { get; set; }
            public long RET_COUNT { get; set; }
            public string RT_ST_ID { get; set; }
            public string SCREEN_NAME { get; set; }
            public string SENT_SCORE { get; set; }
            public long SM_TYPE { get; set; }
            public string SOURCE { get; set; }
            public string SRC_CREATED_AT { get; set; }
            public string SRC_ID { get; set; }
            public long STATUS_ID { get; set; }
            public DateTime TIME_STAMP { get; set; }
            public string TITLE { get; set; }
            public long TYPE_ID { get; set; }
            public string UNIQUEID { get; set; }
            public string URL_MENTIONS { get; set; }
            public string USER_MENTIONS { get; set; }
            public string USER_NAME { get; set; }
            public string VIDEO_URL { get; set; }
        }

        /// <summary>
        /// Envelope serialized by InsertPhoto; each constructor sets objList to an empty list, so
        /// it is not null after construction unless a caller replaces it.
        /// </summary>
        public class HdpReqRoot
        {
            public string AutoId { get; set; }
            public string FunctionId { get; set; }
            public string QueueId { get; set; }
            public string SM_Type { get; set; }
            public List<ObjList> objList { get; set; }

            public HdpReqRoot()
            {
                objList = new List<ObjList>();
            }

            /// <summary>
            /// Leaves FunctionId and QueueId null; InsertPhoto uses the four-argument form and
            /// passes null for both explicitly.
            /// </summary>
            public HdpReqRoot(string AutoId, string SM_Type)
            {
                this.AutoId = AutoId;
                this.SM_Type = SM_Type;
                this.objList = new List<ObjList>();
            }

            public HdpReqRoot(string AutoId, string FunctionId, string QueueId, string SM_Type)
            {
                this.AutoId = AutoId;
                this.FunctionId = FunctionId;
                this.QueueId = QueueId;
                this.SM_Type = SM_Type;
                this.objList = new List<ObjList>();
            }
        }

        /// <summary>
        /// Plain string holders; IDs and start and end positions are all kept as strings rather
        /// than numbers.
        /// </summary>
        public class UrlMentions
        {
            public string URLMID, URLMURL, URLMDisplay, URLMExpanded, URLMStart, URLMEnd;
        }

        public class UserMentions
        {
            public string USRMID, USRMSCR, USRMTWID, USRMNAME, USRMStart, USRMEnd;
        }

        public class HTMentions
        {
            public string HTMID, HTM, HTMStart, HTMEnd;
        }

        public class MedMentions
        {
            public string MEDMType, MEDMID, MEDMMediaUrl, MEDMUrlHttps, MEDMUrl, MEDMDisplayUrl, MEDMExpandedUrl, MEDMSizes;
        }

        //********START GET PERSON AND ACCOUNT DETAILS*************
        public Person_Account GetPersonDetailsByAutoID(string szAutoID, string szAppID)
        {
            // AutoId is copied in first so the result carries the requested id even when the query
            // returns no row; only the first row is read, with columns 0, 1 and 2 giving
            // AccountID, FamilyID and MemberID.
            Person_Account objPerson = new Person_Account();
            objPerson.AutoId = szAutoID;
            string sQuery;
            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "GET_FAMILY_MEMEBERS_DT");
            sQuery = sQuery.Replace("%1%", szAutoID);
            // Replaces the %%WITHNO%% marker with a nolock table hint; the same substitution
            // appears in most read queries below.
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");

            OA.DB.DBReader objDataReader = null;

            try
            {
                objDataReader = new DBReader(nDBEngine, gszConnectionString, false, sQuery, 0, null);
                if (objDataReader.Read())
                {
                    objPerson.AccountID = objDataReader.GetString(0);
                    objPerson.FamilyID = objDataReader.GetString(1);
                    objPerson.MemberID = objDataReader.GetString(2);
                }
                objDataReader.Close();
                objDataReader.Dispose();

                // The album lookup runs only when a member id was found, and stores null in
                // AlbumID when no album row exists.
                if (objPerson.MemberID != "")
                {
                    objPerson.AlbumID = CheckAlbumExists(szAutoID, szAppID);
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged, so the caller sees the original database
                // error.
                throw;
            }

            return objPerson;
        }

        public Person_Account GetPersonDetailsByUserID(string szUserName)
        {
            // Looks the person up by user name passed as the @USER_NAME parameter; only AccountID
            // and AutoId are filled, so FamilyID, MemberID and AlbumID stay "" and AutoId stays ""
            // when no row matches.
            Person_Account objPerson = new Person_Account();

            string sQuery;
            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "GET_FAMILY_MEMEBERS_DT_1");
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@USER_NAME", szUserName);

            OA.DB.DBReader objDataReader = null;

            try
            {
                objDataReader = new DBReader(nDBEngine, gszConnectionString, false, sQuery, 0, dicParams);
                if (objDataReader.Read())
                {
                    objPerson.AccountID = objDataReader.GetString(0);
                    objPerson.AutoId = objDataReader.GetString(1);
                }
                objDataReader.Close();
                objDataReader.Dispose();
            }
            catch (Exception ex)
            {
                throw;
            }

            return objPerson;
        }
        //**********END OF GET PERSON AND ACCOUNT DETAILS**********

        public string GetTableName(string szTableName, string szKeyID, string szKeyValue, string szReturnValue, string szConnectionString, int nDBEngine)
        {
            // Generic single-value lookup: %1 is the column to return, %2 the table, %3 the key
            // column and %4 the key value; it returns the first column of the first row or "" when
            // nothing matches, using the connection and engine passed in, which shadow the class
            // fields.
            string szID = "";
            string sQuery;
            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_GENERAL");

            sQuery = sQuery.Replace("%1", szReturnValue);
            sQuery = sQuery.Replace("%2", szTableName);
            sQuery = sQuery.Replace("%3", szKeyID);
            sQuery = sQuery.Replace("%4", szKeyValue);
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");


            OA.DB.DBReader objDataReader = new DBReader(nDBEngine, szConnectionString, false, sQuery, 0, null);

            if (objDataReader.Read())
                szID = objDataReader.GetString(0);

            objDataReader.Close();
            objDataReader.Dispose();

            return szID;
        }

        public string GetDefaultMember(string FID)
        {
            // Returns the first column of the first row for family FID, or "" when the family has
            // no row.
            string szID = "";
            string sQuery;
            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_DEFAULT_MEMBER");

            sQuery = sQuery.Replace("%1%", FID);
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");

            OA.DB.DBReader objDataReader = new DBReader(nDBEngine, gszConnectionString, false, sQuery, 0, null);

            if (objDataReader.Read())
            {
                szID = objDataReader.GetString(0);
            }

            objDataReader.Close();
            objDataReader.Dispose();

            return szID;
        }

        /// <summary>
        /// Links the user szUserID to the member szThisMeAutoID; when objDataAccess is null it
        /// opens its own connection and transaction, commits on success, rolls back on failure and
        /// disposes in finally, while a supplied DBAccess is left for the caller to commit or roll
        /// back. Returns true only when every command ran without an exception.
        /// </summary>
        public bool FnUpdateThisIsMe(string szThisMeAutoID, string szUserID, string szAppID, DBAccess objDataAccess)
        {
            bool bRetVal = false;
            bool bOwnTransaction = false;
            if (objDataAccess == null)
            {
                objDataAccess = new DBAccess(nDBEngine, gszConnectionString);
                objDataAccess.BeignTransaction();
                bOwnTransaction = true;
            }
            string sQuery = "";
            string szCreateBy = "";
            string szCreateDate = "";
            string szModBy = "";
            string szUserResources = "";
            string szResourceID = "";
            string szAdminResource = "";
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@USER_ID", szUserID);

            // These three lookups run before the try block on separate readers, so an exception
            // from them reaches the caller instead of producing a false result.
            Person_Account objpersonThisMe = GetPersonDetailsByAutoID(szThisMeAutoID, szAppID);
            string szDefaultAutoId = GetDefaultMember(objpersonThisMe.FamilyID);
            Person_Account objpersonCurUser = GetPersonDetailsByUserID(szUserID);
            // Resource statements are prepared only for a non-empty auto id; otherwise
            // szResourceID and szUserResources stay "" and are skipped after the member updates.
            if (szThisMeAutoID != "" && szThisMeAutoID != null)
            {
                //********START RESOURCES**********************
                string szAdminResourceName = "WS.FT." + szThisMeAutoID + "." + objpersonThisMe.FamilyID + ".BRANCH.ADMIN";
                // The resource name is built as WS.FT.<autoid>.<familyid>.BRANCH.ADMIN, so auto id
                // 42 in family 7 gives WS.FT.42.7.BRANCH.ADMIN, and its RES_ID is looked up in
                // RESOURCES by that name.
                string szAdminResourceID = GetTableName("RESOURCES", "RESOURCE_NAME", szAdminResourceName, "RES_ID", gszConnectionString, nDBEngine);
                // An existing resource id is reused and szResourceID stays "", so no insert runs;
                // otherwise a new GUID becomes the id and the insert text is only prepared here
                // and executed later inside the try.
                if (szAdminResourceID != "" && szAdminResourceID != null)
                {
                    szAdminResource = szAdminResourceID;
                }
                else
                {
                    Guid id = System.Guid.NewGuid();
                    szAdminResource = id.ToString();
                    szResourceID = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_RESOURCES");
                    szResourceID = szResourceID.Replace("%A%", szAdminResourceName);
                    szResourceID = szResourceID.Replace("%B%", szAdminResource);
                    // szCreateDate, szCreateBy and szModBy are never assigned, so these
                    // placeholders and the ones in the queries below are replaced with empty
                    // strings.
                    szResourceID = szResourceID.Replace("%2%", szCreateDate);
                    szResourceID = szResourceID.Replace("%3%", szCreateBy);
                    szResourceID = szResourceID.Replace("%4%", szCreateDate);
                    szResourceID = szResourceID.Replace("%5%", szModBy);
                }

                //**********userresources start********************
                szUserResources = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_USERS_RESOURCES_WITHCHECK");
                // The user-resource statement ties szUserID to the admin resource id, whether it
                // was found above or newly generated.
                szUserResources = szUserResources.Replace("%B%", szAdminResource);
                szUserResources = szUserResources.Replace("%1%", szUserID);
                szUserResources = szUserResources.Replace("%2%", szCreateDate);
                szUserResources = szUserResources.Replace("%3%", szCreateBy);
                szUserResources = szUserResources.Replace("%4%", szCreateDate);
                szUserResources = szUserResources.Replace("%5%", szModBy);
            }

            try
            {
                //Account with no member id.
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_ACCOUNT_NOMEMBER");
                // The current user's account gets the family's default member id in both %2% and
                // %4%, the chosen member's family id, and today's date in MM/dd/yyyy form, where
                // "/" is the current culture's date separator.
                sQuery = sQuery.Replace("%1%", objpersonCurUser.AccountID);
                sQuery = sQuery.Replace("%2%", szDefaultAutoId);
                sQuery = sQuery.Replace("%3%", objpersonThisMe.FamilyID);
                sQuery = sQuery.Replace("%4%", szDefaultAutoId);
                sQuery = sQuery.Replace("%5%", DateTime.Now.ToString("MM/dd/yyyy"));
                objDataAccess.ExecCommand(sQuery);

                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_MEMBER_EMAIL");
                // Only the chosen member's auto id is substituted into the text; the user id
                // reaches the query as the @USER_ID parameter.
                sQuery = sQuery.Replace("%%2%%", objpersonThisMe.AutoId);
                objDataAccess.ExecCommand(sQuery, dicParams);
                //ADD into member.
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_MEMBER_NOMEMBER");
                // Inserts the member link: %1% account id, %2% member id, %3% family id, %9% the
                // current user's auto id and %10% the chosen auto id; replacing "%1%" does not
                // touch "%10%" because that text does not contain "%1%".
                sQuery = sQuery.Replace("%1%", objpersonCurUser.AccountID);
                sQuery = sQuery.Replace("%2%", objpersonThisMe.MemberID);
                sQuery = sQuery.Replace("%3%", objpersonThisMe.FamilyID);
                sQuery = sQuery.Replace("%5%", szCreateDate);
                sQuery = sQuery.Replace("%6%", szCreateBy);
                sQuery = sQuery.Replace("%7%", szCreateDate);
                sQuery = sQuery.Replace("%8%", szModBy);
                sQuery = sQuery.Replace("%9%", objpersonCurUser.AutoId);
                sQuery = sQuery.Replace("%10%", objpersonThisMe.AutoId);
                objDataAccess.ExecCommand(sQuery, dicParams);

                // The resource inserts run after the member updates and in the same DBAccess, so a
                // failure in any of them rolls back all of them when this method owns the
                // transaction.
                if (szResourceID != "") objDataAccess.ExecCommand(szResourceID, dicParams);
                if (szUserResources != "") objDataAccess.ExecCommand(szUserResources, dicParams);

                bRetVal = true;
                // Commit happens only for a transaction this method opened; a caller's transaction
                // stays open.
                if (bOwnTransaction)
                    objDataAccess.CommitTranaction();

            }

            catch (Exception dup)
            {
                // Any failure in the commands is written to the trace and turns the result into
                // false; rollback is attempted only for an owned transaction, and a failing
                // rollback is caught and only written to the console.
                HttpContext.Current.Trace.Warn("This is FnUpdateThisIsMe Error", dup.ToString());
                bRetVal = false;
                if (bOwnTransaction)
                {
                    try
                    {
                        objDataAccess.RollBackTransaction();
                    }
                    catch (Exception ex2)
                    {
                        // Did we even connect?
                        if (objDataAccess.ConnectionString != null)
                        {
                            Console.WriteLine(
                               "An exception of type " + dup.GetType() +
                                    " was encountered while attempting to roll back the transaction.");
                        }
                    }
                    Console.WriteLine(
                        "An exception of type " + dup.GetType() +
                            "was encountered while inserting the data.");
                    Console.WriteLine("Neither record was written to database.");
                }
            }
            finally
            {
                // Only a DBAccess created here is disposed; a supplied one stays usable by the
                // caller.
                if (bOwnTransaction) objDataAccess.Dispose();
            }
            return bRetVal;
        }

        /// <summary>
        /// Posts the records as JSON to the configured solrRest base followed by InsertData and
        /// returns the response body, or "" when the request throws. The envelope carries autoID
        /// and SM_Type "14" with FunctionId and QueueId null.
        /// </summary>
        public string InsertPhoto(List<ObjList> objList, string autoID)
        {
            string szUser = System.Configuration.ConfigurationManager.AppSettings["USER"];
            string szPassword = System.Configuration.ConfigurationManager.AppSettings["PASS"];
            string szIsProxy = System.Configuration.ConfigurationManager.AppSettings["proxy"];
            string szInterDetect = System.Configuration.ConfigurationManager.AppSettings["InterDetect"];
            string szSolrRest = System.Configuration.ConfigurationManager.AppSettings["solrRest"];
            HttpContext.Current.Trace.Write("szSolrRest", szSolrRest);
            HttpContext.Current.Trace.Write("szIsProxy", szIsProxy);
            HttpContext.Current.Trace.Write("szUser", szUser);

            HdpReqRoot rObjList = new HdpReqRoot(autoID, null, null, "14");
            HttpContext.Current.Trace.Write("smtype", rObjList.SM_Type);
            HttpContext.Current.Trace.Write("autoID", autoID);

            rObjList.objList = objList;
            // The Newtonsoft string is only written to the trace; the body actually sent is
            // produced by DataContractJsonSerializer below.
            string hdpReq = JsonConvert.SerializeObject(rObjList);
            HttpContext.Current.Trace.Write("request", hdpReq);

            // For a type without contract attributes this serializer writes public fields and
            // properties, and DateTime values such as CREATED_AT appear in the \/Date(...)\/ form
            // rather than the ISO text seen in the trace.
            DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(HdpReqRoot));
            MemoryStream stream = new MemoryStream();
            jsonSerializer.WriteObject(stream, rObjList);
            // Decodes the whole stream as UTF-8; the length is cast to int from the stream's long
            // length.
            string data = Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);


            var wb = new WebClient();
            wb.Headers["Content-type"] = "application/json";
            wb.Encoding = Encoding.UTF8;

            string response = "";
            try
            {
                HttpContext.Current.Trace.Write("request", szSolrRest + "InsertData");
                HttpContext.Current.Trace.Write("data", data);
                // The URL is plain concatenation, so the solrRest setting must already end with
                // the separator before InsertData.
                response = wb.UploadString(szSolrRest + "InsertData", "POST", data);
            }

            catch (System.Exception E)
            {
                // A failed post is written to the trace and swallowed, leaving response as "".
                System.Web.HttpContext.Current.Trace.Warn("JSONPOST: " + E.Message);
            }
            return response;
        }

        /// <summary>
        /// Saves a base64 photo as a JPEG under family/M/member/album, writes a thumbnail, inserts
        /// the image row and related updates through objDataAccess, which is used without a null
        /// check and so must be supplied, and then posts a record through InsertPhoto. szIMAGE_ID
        /// receives the generated id, and the result is true only when the thumbnail write reports
        /// "1".
        /// </summary>
        public bool AddPhotos(out string szIMAGE_ID, string szAutoID, string szAppId, string szUserID, string szBinarydata, Person_Account objPerson, DBAccess objDataAccess, string szType, string szWidth, string szHeight)
        {
            string sQuery = "";
            string sGetSeqNo = "";
            string szImagePath = "";
            string szImageDir = "";
            string szPhysicalPath = "";
            string szPhysicalDir = "";
            string szThumbPath = "";
            string szThumbUrl = "";
            string szAlbumID = "";
            string szTHUMB_ID = "";
            string szTitle = "Mobile Photos";
            string szSize = "";
            bool success = false;
            // The client's IP address is stored as created user, modified user and IP address of
            // the image row.
            string oIP = HttpContext.Current.Request.UserHostAddress.ToString();
            byte[] fileBytes = null;
            Common objCommon = new Common();

            string szLong = objPerson.Long;
            string szLat = objPerson.Lat;
            string szLoc = objPerson.Loc;
            string szServerUploadDate = objPerson.Date;
            string szPicDate = objPerson.PicDate;

            szIMAGE_ID = "";
            // Human-readable location text, for example "Long: 1.5, Lat 2.5, Loc X, Date Uploaded
            // d, Date Taken p", saved in the COORDINATES column.
            string szCoordinates = "Long: " + szLong + ", Lat " + szLat + ", Loc " + szLoc + ", Date Uploaded " + szServerUploadDate + ", Date Taken " + szPicDate;
            szImageDir = objCommon.GetWebConfigValue("PHOTO_ALBUM_FOLDER", "0");
            // The physical directory is PHYSICALPATH_IMAGES joined to PHOTO_ALBUM_FOLDER, while
            // the stored web path starts from the album folder alone.
            szPhysicalDir = objCommon.GetWebConfigValue("PHYSICALPATH_IMAGES", "0") + "/" + szImageDir;
            fileBytes = null;
            // Convert.FromBase64String throws a FormatException on invalid input, which leaves the
            // method before any file or database write.
            fileBytes = Convert.FromBase64String(szBinarydata);
            //AlbumExists return AlbumID
            if (objPerson.AlbumID != "" && objPerson.AlbumID != null)
                szAlbumID = CheckAlbumExists(szAutoID, szAppId);
            // The album id is re-queried only when the person already carries one; a null from
            // CheckAlbumExists is turned into "" so the empty-string test below works.
            if (szAlbumID == null) szAlbumID = "";
            string szimgpath = "";

            string hdpres = "";

            HttpContext.Current.Trace.Write("Error", szAlbumID + " " + szType);
            List<ObjList> objList = new List<ObjList>();

            // For type MOB with no album, a new album is created in the caller's DBAccess and its
            // id stored back in objPerson so later calls with the same object reuse it.
            if (szAlbumID == "" && szType == "MOB")
            {
                HttpContext.Current.Trace.Write("Error", szAlbumID + " " + szAppId);
                szAlbumID = fnCreateMobileAlbum(szAutoID, szUserID, szAppId, objDataAccess, objPerson);
                objPerson.AlbumID = szAlbumID;
            }

            // Type P photos always use album folder "0".
            if (szType == "P")
                szAlbumID = "0";

            string szMEMBER_IMAGE = "";
            szTitle = "Mobile Photos";
            string szAdd = "0";
            // P photos get ADD_TO_ALBUM "1" and every other type "0"; any type other than P is
            // rewritten to "M", so IMG_TYPE is saved as P or M while the folder segment is always
            // M.
            if (szType == "P")
            {
                szMEMBER_IMAGE = "M";
                szAdd = "1";
            }
            else
            {
                szMEMBER_IMAGE = "M";
                szType = "M";
            }

            // For example folder Photos, family 7, member 3 and album 0 give Photos/7/M/3/0, and
            // the physical path has the same tail under the physical directory.
            szImagePath = szImageDir + "/" + objPerson.FamilyID + "/" + szMEMBER_IMAGE + "/" + objPerson.MemberID + "/" + szAlbumID;
            szPhysicalPath = szPhysicalDir + "/" + objPerson.FamilyID + "/" + szMEMBER_IMAGE + "/" + objPerson.MemberID + "/" + szAlbumID;

            HttpContext.Current.Trace.Write("szIMAGE_PATH " + szImagePath + " " + szPhysicalPath);

            // rand.Next(0, 999999) returns 0 to 999998, and the loop below left-pads it to six
            // digits, so 4521 becomes 004521.
            System.Random rand = new System.Random();
            int iObj = rand.Next(0, 999999);
            string szPart2 = iObj.ToString();
            int iPart2Len = szPart2.Length;
            int i = 0;
            int iPadLen = 6;

            for (i = iPart2Len; i < iPadLen; i++)
            {
                szPart2 = "0" + szPart2;
            }

            //Generate szIMAGE_ID and szTHUMB_ID
            string NumberPart1 = szPart2;

            // Each GenerateNo call reads and advances the counter for code "503" or "504", so the
            // id takes the form n004521_<counter503>_<counter504>.
            string NumberPart2 = GenerateNo("", "503", "", 0);
            string NumberPart3 = GenerateNo("", "504", "", 0);
            szIMAGE_ID = "n" + NumberPart1 + "_" + NumberPart2 + "_" + NumberPart3;

            //Same Code for the Thumb ID
            int iObj2 = rand.Next(0, 999999);
            // A second draw from the same Random is padded the same way; the thumbnail id uses
            // counters "505" and "506" and the prefix s.
            string szPart3 = iObj2.ToString();
            int iPart3Len = szPart3.Length;
            for (i = iPart3Len; i < iPadLen; i++)
            {
                szPart3 = "0" + szPart3;
            }
            string szthumbPart1 = szPart3;

            //Generate szTHUMB_ID

            string szthumbPart2 = GenerateNo("", "505", "", 0);
            string szthumbPart3 = GenerateNo("", "506", "", 0);

            HttpContext.Current.Trace.Write("szPart3 " + szthumbPart1 + " " + szthumbPart2 + " " + szthumbPart3);
            szTHUMB_ID = "s" + szthumbPart1 + "_" + szthumbPart2 + "_" + szthumbPart3;
            HttpContext.Current.Trace.Write("szTHUMB_ID " + szTHUMB_ID);
            // Both branches write the same file, the second creating the directory (and any
            // missing parents) first; FileMode.Create overwrites an existing file of the same
            // name, and the "1" set here is replaced by fnGenerateThumb's result.
            if (Directory.Exists(szPhysicalPath))
            {
                FileStream outfile = new FileStream(szPhysicalPath + "/" + szIMAGE_ID + ".jpg", FileMode.Create);
                HttpContext.Current.Trace.Write("Exists "); outfile.Write(fileBytes, 0, fileBytes.Length);
                outfile.Close();
                szThumbPath = "1";
                HttpContext.Current.Trace.Write("Exists2 ");
            }
            else
            {
                HttpContext.Current.Trace.Write("Exists3 ");
                Directory.CreateDirectory(szPhysicalPath);
                FileStream outfile = new FileStream(szPhysicalPath + "/" + szIMAGE_ID + ".jpg", FileMode.Create);
                outfile.Write(fileBytes, 0, fileBytes.Length);
                outfile.Close();
                szThumbPath = "1";
                HttpContext.Current.Trace.Write("Exists4 ");
            }
            // The stored paths are relative web paths; the thumbnail URL ends in .gif to match the
            // name fnGenerateThumb writes, although those bytes are JPEG-encoded.
            szimgpath = szImagePath + "/" + szIMAGE_ID + ".jpg";
            szThumbUrl = szImagePath + "/Thumb";
            szThumbPath = fnGenerateThumb(szPhysicalPath, szIMAGE_ID, szTHUMB_ID);
            szThumbUrl = szThumbUrl + "/" + szTHUMB_ID + ".gif";

            // Database and REST writes happen only when the thumbnail was written; otherwise the
            // method returns false with the full-size file already on disk.
            if (szThumbPath == "1")
            {
                ObjList objHdpList = new ObjList();
                objHdpList.SM_TYPE = 14;
                // int.Parse throws when the auto id is not a whole number, before any database
                // write.
                objHdpList.AUTO_ID = int.Parse(szAutoID);
                objHdpList.COL1 = "SYS";
                objHdpList.COL4 = "2";
                objHdpList.PIC_URL = szimgpath;
                // An empty or unparseable PicDate falls back to the current time.
                try
                {
                    objHdpList.CREATED_AT = DateTime.Parse(szPicDate);
                }
                catch (Exception ex)
                {
                    objHdpList.CREATED_AT = System.DateTime.Now;
                }
                objHdpList.TIME_STAMP = System.DateTime.Now;
                objHdpList.USER_NAME = szUserID;
                objList.Add(objHdpList);

                string json = JsonConvert.SerializeObject(objList);
                HttpContext.Current.Trace.Write("objList", json);

                HttpContext.Current.Trace.Write("szSaved ");
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_IMAGE_UPLOAD");
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("@IMAGE_ID", szIMAGE_ID);	//Gateway
                dicParams.Add("@F_ID", objPerson.FamilyID);
                dicParams.Add("@M_ID", objPerson.MemberID);
                dicParams.Add("@ALBUM_ID", szAlbumID);//ALBUM
                dicParams.Add("@IMAGE_PATH", szimgpath);//szImagePath
                dicParams.Add("@COMMENTS", szSize); //comments
                dicParams.Add("@THUMB_ID", szTHUMB_ID);
                dicParams.Add("@THUMB_URL", szThumbUrl);
                dicParams.Add("@TITLE", szTitle);
                dicParams.Add("@COORDINATES", szCoordinates);
                // IMG_SIZE is the byte count of the decoded image, not of the base64 text.
                dicParams.Add("@IMG_SIZE", fileBytes.Length);
                dicParams.Add("@MIME", "image/pjpeg");
                dicParams.Add("@IMG_WIDTH", szWidth);
                dicParams.Add("@IMG_HEIGHT", szHeight);
                dicParams.Add("@CREATED_USER_ID", szUserID);       //CREATED_USER_ID
                dicParams.Add("@CREATED_USER", oIP);            //CREATED_USER 
                dicParams.Add("@MODIFIED_USER", oIP);            //MODIFIED_USER
                dicParams.Add("@IP_ADDRESS", oIP);            //IP_ADDRESS
                // The LAT and LON columns are left empty; the supplied coordinates go into
                // LONGITUDE, LATITUDE and LOCATION.
                dicParams.Add("@LAT", "");             //LAT
                dicParams.Add("@LON", "");             //LON
                dicParams.Add("@IMG_TYPE", szType);         //TYPE
                dicParams.Add("@LONGITUDE", szLong);         //Longitude
                dicParams.Add("@LATITUDE", szLat);          //Latitude
                dicParams.Add("@LOCATION", szLoc);          //Location
                dicParams.Add("@UPLOAD_DATE", szServerUploadDate); //Date Uploaded
                dicParams.Add("@SM_AUTO_ID", szAutoID);       //SM_AUTO_ID
                dicParams.Add("@ADD_TO_ALBUM", szAdd);          //TO BE ADDED TO ALBUM
                HttpContext.Current.Trace.Write("szSQL " + sQuery);
                objDataAccess.ExecCommand(sQuery, dicParams);

                // Updates the family member row identified by the auto id after every successful
                // insert.
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_FAMILY_MEMBER_SR");
                sQuery = sQuery.Replace("%%A%%", szAutoID);
                objDataAccess.ExecCommand(sQuery);

                if (szType == "P")
                {
                    // For P photos an extra update keyed by member id and the new image id runs in
                    // the same DBAccess.
                    sQuery = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_IMAGE_UPLOAD_OLD");
                    sQuery = sQuery.Replace("%C%", objPerson.MemberID);
                    sQuery = sQuery.Replace("%A%", szIMAGE_ID);
                    objDataAccess.ExecCommand(sQuery);
                }

                HttpContext.Current.Trace.Write("Hadoop Photo");
                // The REST response is kept in hdpres only; success does not depend on it, so a
                // failed post still returns true.
                hdpres = InsertPhoto(objList, szAutoID);
                success = true;
            }

            return success;

        }

        /// <summary>
        /// Inserts a new album row through the caller's DBAccess and returns its id, a + six padded
        /// random digits + _ + counter "501" + _ + counter "502"; it does not check for an existing
        /// album, so callers test with CheckAlbumExists first.
        /// </summary>
        public string fnCreateMobileAlbum(string szAutoID, string szUserID, string szAPPID, DBAccess objDataAccess, Person_Account objPerson)
        {
            bool success = false;
            string oIP = HttpContext.Current.Request.UserHostAddress.ToString();
            string szIMAGE_ID = "";
            string sQuery = "";
            string szImageDir = "";
            string szTitle = "";
            string szType = "";
            string szPublished = "";
            string szServerUploadDate = "";
            string szATC = "";

            System.Random rand2 = new System.Random();
            int iObj = rand2.Next(0, 999999);

            // PadLeft(6, '0') gives the same six-digit form as the manual loops in AddPhotos, for
            // example 77 becomes 000077.
            string szPart3 = iObj.ToString().PadLeft(6, '0');
            string szAlbumPart2 = GenerateNo("", "501", "", 0);
            string szAlbumPart3 = GenerateNo("", "502", "", 0);

            szIMAGE_ID = "a" + szPart3 + "_" + szAlbumPart2 + "_" + szAlbumPart3;
            HttpContext.Current.Trace.Write("insidecreateAlbum", "1");

            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_IMAGE_ALBUM");
            sQuery = sQuery.Replace("%A%", szIMAGE_ID);	//Gateway
            sQuery = sQuery.Replace("%B%", objPerson.FamilyID);
            sQuery = sQuery.Replace("%C%", objPerson.MemberID);
            // szPublished, szServerUploadDate and szATC are never assigned, so these placeholders
            // receive empty strings.
            sQuery = sQuery.Replace("%E%", szPublished);
            sQuery = sQuery.Replace("%F%", szServerUploadDate);
            sQuery = sQuery.Replace("%H%", "");
            sQuery = sQuery.Replace("%J%", "");
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@CREATED_USER_ID", szUserID);
            // %2%, %3% and %4% all receive the client's IP address.
            sQuery = sQuery.Replace("%2%", oIP);
            sQuery = sQuery.Replace("%3%", oIP);
            sQuery = sQuery.Replace("%4%", oIP);
            sQuery = sQuery.Replace("%5%", "");
            sQuery = sQuery.Replace("%5%", "");
            // App "101" gets album type INV, %G% "1" and the title Private Photos; any other app
            // gets MOB, an empty %G% and Mobile Album, the same split CheckAlbumExists uses to
            // pick its query.
            if (szAPPID == "101")
            {
                sQuery = sQuery.Replace("%6%", "INV");
                sQuery = sQuery.Replace("%G%", "1");
                sQuery = sQuery.Replace("%D%", "Private Photos");
            }
            else
            {
                sQuery = sQuery.Replace("%6%", "MOB");
                sQuery = sQuery.Replace("%G%", szATC);
                sQuery = sQuery.Replace("%D%", "Mobile Album");
            }
            sQuery = sQuery.Replace("%7%", szAutoID);
            objDataAccess.ExecCommand(sQuery, dicParams);
            success = true;
            HttpContext.Current.Trace.Write("insidecreateAlbum", szIMAGE_ID);
            return szIMAGE_ID;

        }

        /// <summary>
        /// Returns the next value of the sequence szSEQ_NO: it reads the sequence settings
        /// (delimiter, digit count, start value), reads the current counter for the prefix or
        /// suffix key, increments it, writes it back with an update or an insert, and returns the
        /// padded value joined to the prefix or suffix. It opens its own DBAccess for the write
        /// instead of using any caller's one.
        /// </summary>
        public string GenerateNo(string szPrefix, string szSEQ_NO, string szSuffix, int iIncrement)
        {

            int digit = 0;
            int newworknum = 0;
            int newiIncrement = 0;
            string accountid = "";
            string sSeqNo = "";
            string szDelimiter = "", szSeqDigit = "", szStartWith = "";
            string sQuery = "";
            string szSeqNo = "";

            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_L_SEQ_MSTR");
            sQuery = sQuery.Replace("%A", szSEQ_NO);
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");
            DBReader objDataReader = new DBReader(nDBEngine, gszConnectionString, false, sQuery, 0, null);

            // When the settings row is missing, digit stays 0 (no padding), the delimiter is empty
            // and the start value is 0.
            if (objDataReader.Read())
            {
                szDelimiter = objDataReader.GetString("DELIMITER");
                szSeqDigit = objDataReader.GetString("DIGIT_NO");
                szStartWith = objDataReader.GetString("START_WITH");
            }
            objDataReader.Close();
            objDataReader.Dispose();

            sQuery = Common.GetQueryFromXML(strQueriesFilePath, "SELECT_L_SEQ_NO");
            sQuery = sQuery.Replace("%A", szSEQ_NO);
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");
            // The counter key is the prefix when one is given, otherwise the suffix; the callers
            // in this class pass "" for both.
            if (szPrefix != "" && szPrefix != null)
                sQuery = sQuery.Replace("%B", szPrefix);
            else
                sQuery = sQuery.Replace("%B", szSuffix);

            DBReader objDataReader2 = new DBReader(nDBEngine, gszConnectionString, false, sQuery, 0, null);

            // With an existing counter the next value is stored + 1, so 41 gives 42 and the row is
            // updated; an empty stored value counts as 0 and gives 1.
            if (objDataReader2.Read())
            {
                szSeqNo = objDataReader2.GetString("SEQ_NO");
                if (szSeqNo != "" && szSeqNo != null)
                    newiIncrement = Convert.ToInt32(szSeqNo);
                newiIncrement = newiIncrement + 1;
                szSeqNo = newiIncrement.ToString();
                sSeqNo = "update";
            }
            else
            {
                // With no counter row the start value is used as is, not incremented, so
                // START_WITH 1 yields 1 and a new row is inserted.
                if (szStartWith != "" && szStartWith != null) newiIncrement = Convert.ToInt32(szStartWith);
                szSeqNo = newiIncrement.ToString();
                sSeqNo = "add";
            }
            objDataReader2.Close();
            objDataReader2.Dispose();
            if (szSeqDigit != "" && szSeqDigit != null)
                digit = Convert.ToInt32(szSeqDigit);

            // Pads to the configured digit count, so 42 with DIGIT_NO 5 gives 00042; a value
            // already longer than the count is left unchanged.
            accountid = szSeqNo.PadLeft(digit, '0');

            // The value written back is the new number plus iIncrement - 1 when iIncrement is
            // non-zero, so iIncrement 3 with 42 stores 44 and the next call returns 45; with 0 the
            // number itself is stored. Both branches compute the same value and differ only in the
            // query.
            if (sSeqNo == "update")
            {
                if (iIncrement != 0)
                {
                    if (accountid != "" && accountid != null)
                        newworknum = Convert.ToInt32(accountid) + iIncrement - 1;
                }
                else
                {
                    if (accountid != "" && accountid != null)
                        newworknum = Convert.ToInt32(accountid);
                }
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "UPDATE_L_SEQ_NO");
                sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");
            }
            else
            {
                if (iIncrement != 0)
                {
                    if (accountid != "" && accountid != null)
                        newworknum = Convert.ToInt32(accountid) + iIncrement - 1;
                }
                else
                {
                    if (accountid != "" && accountid != null)
                        newworknum = Convert.ToInt32(accountid);
                }
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "INSERT_L_SEQ_NO");
                sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");
            }

            sQuery = sQuery.Replace("%A", szSEQ_NO);
            if (szPrefix != "" && szPrefix != null)
                sQuery = sQuery.Replace("%B", szPrefix);
            else
                sQuery = sQuery.Replace("%B", szSuffix);
            // %C receives the value to store; %A and %B carry the sequence code and key as in the
            // read query.
            sQuery = sQuery.Replace("%C", newworknum.ToString());

            DBAccess objDataAccess = new DBAccess(nDBEngine, gszConnectionString);
            objDataAccess.ExecCommand(sQuery);
            objDataAccess.Dispose();
            // A prefix goes in front with the delimiter trimmed, so prefix AB, delimiter "-" and
            // 00042 give AB-00042; otherwise the untrimmed delimiter and suffix go after, so an
            // empty suffix with delimiter "-" gives 00042-.
            if (szPrefix != "" && szPrefix != null)
            {
                if (szDelimiter != "" && szDelimiter != null)
                    accountid = szPrefix + szDelimiter.Trim() + accountid;
                else
                    accountid = szPrefix + accountid;
            }
            else
            {
                if (szDelimiter != "" && szDelimiter != null)
                    accountid = accountid + szDelimiter + szSuffix;
                else
                    accountid = accountid + szSuffix;
            }
            return accountid;
        }

        /// <summary>
        /// Returns the first column of the first album row for the auto id, or null rather than ""
        /// when none exists; app "101" uses its own query.
        /// </summary>
        public string CheckAlbumExists(string szAutoId, string szAppID)
        {
            string sQuery = "";
            string szAlbumID = "";

            HttpContext.Current.Trace.Write("AppInsideCheck", szAppID);

            if (szAppID == "101")
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "CHK_ALBUM_EXIST_INV");
            else
                sQuery = Common.GetQueryFromXML(strQueriesFilePath, "CHK_ALBUM_EXIST");

            sQuery = sQuery.Replace("%1%", szAutoId);
            sQuery = sQuery.Replace("%%WITHNO%%", " with(nolock)");
            OA.DB.DBReader objDataReader = null;

            objDataReader = new DBReader(nDBEngine, gszConnectionString, false, sQuery, 0, null);
            if (objDataReader.Read())
            {
                szAlbumID = objDataReader.GetString(0);
            }
            else
                szAlbumID = null;

            objDataReader.Close();
            objDataReader.Dispose();

            return szAlbumID;
        }

        /// <summary>
        /// Loads the saved JPEG, scales it to fit within 107 wide by 200 high keeping the aspect
        /// ratio, and writes it JPEG-encoded as &lt;dir&gt;/Thumb/&lt;thumbid&gt;.gif; returns "1"
        /// after the write and "0" only if no image was loaded. Image.FromFile throws on a missing
        /// or unreadable file, and that exception reaches the caller.
        /// </summary>
        public string fnGenerateThumb(string szImagePath, string szIMAGE_ID, string szTHUMB_ID)
        {
            Image img = null;
            string szImgPath = "";
            string szThumbPath = "0";

            //Create the thumb path

            Image objImage = System.Drawing.Image.FromFile(szImagePath + "/" + szIMAGE_ID + ".jpg");
            string szThumbDir = szImagePath + "/Thumb";

            int maxHeight = 0;
            int maxWidth = 0;
            int width = 0;
            int height = 0;
            int originalWidth = 0;
            int originalHeight = 0;
            maxWidth = 107;
            maxHeight = 200;

            if (objImage != null)
            {
                originalWidth = objImage.Width;
                originalHeight = objImage.Height;
                // Larger images are fitted with integer arithmetic: 1000x800 gives width 107 and
                // height 800*107/1000 = 85; 300x1200 first gives height 428, which is over 200, so
                // height becomes 200 and width 300*200/1200 = 50. Images within both limits keep
                // their size.
                if (originalWidth > maxWidth || originalHeight > maxHeight)
                {
                    width = maxWidth;
                    height = originalHeight * width / originalWidth;
                    if (height > maxHeight)
                    {
                        height = maxHeight;
                        width = originalWidth * height / originalHeight;
                    }
                }
                else
                {
                    width = originalWidth;
                    height = originalHeight;
                }

                string szThumbPhysicalPath = szImagePath + "/Thumb";
                //Create thumb with right aspect ratio
                img = objImage.GetThumbnailImage(width, height, null, new IntPtr());

                // The thumbnail is encoded to memory first; the position must be reset to 0 before
                // Read, otherwise the copy into imageBytes reads nothing.
                MemoryStream imageStream = new MemoryStream();
                img.Save(imageStream, ImageFormat.Jpeg);
                Byte[] imageBytes = new Byte[imageStream.Length];
                imageStream.Position = 0;
                imageStream.Read(imageBytes, 0, (int)imageStream.Length);
                Common objCommon = new Common();
                string szImageDir = objCommon.GetWebConfigValue("PHOTO_ALBUM_FOLDER", "0");
                szImgPath = szThumbDir + "/" + szTHUMB_ID + ".gif";
                // Both branches make the same write, the second creating the Thumb directory first
                // when it is missing.
                if (Directory.Exists(szThumbPhysicalPath))
                {
                    WriteToFile(szThumbPhysicalPath + "/" + szTHUMB_ID + ".gif", ref imageBytes);
                    szThumbPath = "1";
                }
                else
                {
                    Directory.CreateDirectory(szThumbPhysicalPath);
                    WriteToFile(szThumbPhysicalPath + "/" + szTHUMB_ID + ".gif", ref imageBytes);
                    szThumbPath = "1";
                }
            }
            return szThumbPath;
        }

        /// <summary>
        /// Creates or truncates the file at strPath and writes the whole buffer; the ref parameter
        /// does not change the array.
        /// </summary>
        private void WriteToFile(string strPath, ref byte[] Buffer)
        {
            // Create a file
            FileStream outfile = new FileStream(strPath, FileMode.Create);

            // Write the file
            outfile.Write(Buffer, 0, Buffer.Length);
            outfile.Close();
        }

    }
}
