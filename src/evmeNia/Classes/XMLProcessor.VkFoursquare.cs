/*
 * Pulls VK and Foursquare data through a Service object for the account described by a Media,
 * parses the returned XML and writes it to the database through a DBAccess opened for each call,
 * recording the outcome with SetAuditInfo. Each method rebuilds the class-level nDBEngine and
 * gszConnectionString fields from configuration, creates its own DBAccess and releases it with
 * CleanUp and Dispose in finally. Response text first goes through getXMLDoc, and only a non-null
 * document leads to parsing, stamping records with the Media's Auto_ID and Screen_Name, and
 * passing them with strNEWQueriesFilePath to a VkBlo or FoursquareBlo insert-or-update call. VK
 * responses are deserialized with XmlSerializer into a type chosen by post type, while Foursquare
 * responses are selected with XPath and parsed by FoursquareBlo. Success is audited with code "0",
 * detected empty results with "20002" and exceptions with "5000" plus the exception text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;
using System.Reflection;
using System.Diagnostics;
using midaLor.BusinessLogicLayer;
using midaLor.SocialMedia;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Web;

using midaLor.Classes.XmlObjects.VK;
using System.Web.Services;
using OA.DB;
using Foursquare = midaLor.Classes.XmlObjects.Foursquare;

namespace evmeNia.Classes
{
    public partial class XMLProcessor 
    {
        #region Get VK Details New

        /// <summary>
        /// Fetches one kind of VK data for objMedia, chosen by objMedia.PostType, and stores it in
        /// one transaction. Only post type 8 pages through results; every other type handles just
        /// the response for page 1. A post type outside 1 to 8 matches no case, yet the transaction
        /// still commits and, unless Function_ID is VK_ALBUM_PHOTOS, a success audit with count "1"
        /// is written.
        /// </summary>
        public void GetVk_New(Service objService, Media objMedia)
        {
            // Filled by the out parameters of GetVKDetails and overwritten on every call, so the
            // paging loop in case 8 always tests against the counts from the latest response.
            long lngTotalRecordCount = 0;
            long lngTotalPageCount = 0;
            // The first request always asks for page 1; case 8 increments from there.
            int intPageNumber = 1;
            int intPostType = 0;
            DateTime? dateFrom = null;
            DateTime? dateTo = null;
            
            // Declared outside try so catch and finally can see it; it stays null if configuration
            // parsing or the DBAccess constructor throws, and the null checks below rely on that.
            DBAccess objDB = null;
            // This runs before the try, so the method depends on HttpContext.Current being set,
            // that is, on being called within an ASP.NET request; the same holds for every Trace
            // call in this file.
            HttpContext.Current.Trace.Warn("GetVk_New");

            try
            {
                // Both values go into class fields rather than locals, so they are shared with
                // other members of this partial class; int.Parse throws FormatException if the
                // setting is not integer text, and the catch turns that into a 5000 audit.
                nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
                gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                objDB = new DBAccess(nDBEngine, gszConnectionString);
                // Convert.ToDateTime parses with the current culture and throws on unparseable
                // text, so a bad date ends in the catch before any service call is made.
                if (objMedia.DateFrom != null && objMedia.DateFrom != "")
                    dateFrom = Convert.ToDateTime(objMedia.DateFrom);

                HttpContext.Current.Trace.Warn("dateFrom");

                if (objMedia.DateTo != null && objMedia.DateTo != "")
                    dateTo = Convert.ToDateTime(objMedia.DateTo);


                HttpContext.Current.Trace.Warn("dateTo");

                HttpContext.Current.Trace.Warn("Params");
                HttpContext.Current.Trace.Warn("======");
                HttpContext.Current.Trace.Warn("postType", objMedia.PostType);
                HttpContext.Current.Trace.Warn("Screen_Name", objMedia.Screen_Name);
                HttpContext.Current.Trace.Warn("AutoID", objMedia.Data_ID);

                // PostType must be integer text; null makes int.Parse throw ArgumentNullException
                // and other non-numeric text FormatException, both ending in the catch.
                intPostType = int.Parse(objMedia.PostType);
                // Only post type 8 keeps Data_ID; for every other type it is overwritten with "0"
                // on the caller's objMedia, so the change is visible after return and the
                // int.Parse of Data_ID below cannot fail for those types. For type 8, Data_ID must
                // hold integer text.
                if (intPostType != 8)
                    objMedia.Data_ID = "0";

                // First page request; lngTotalPageCount and lngTotalRecordCount come back through
                // out parameters and drive the paging in case 8.
                ResponseResult objResult = objService.GetVKDetails(intPostType, objMedia.Screen_Name,
                                                            int.Parse(objMedia.Data_ID), dateFrom, dateTo,
                                                            intPageNumber, out lngTotalPageCount,
                                                            out lngTotalRecordCount);

                HttpContext.Current.Trace.Warn(objResult.ResponseXML); 
                
                // A null result skips all parsing and records "20002" No Record Found. The cases
                // below deserialize objResult.ResponseXML directly; xDoc itself is only tested for
                // null here and in the case 8 loop.
                XmlDocument xDoc = getXMLDoc(objResult, objMedia, objDB);
                if (xDoc != null)
                {
                    HttpContext.Current.Trace.Warn("1");
                    // One transaction wraps every insert or update of this call, including all
                    // pages in case 8; it is committed only after UpdateLastAccessDate, so an
                    // exception anywhere in the switch leaves it uncommitted.
                    objDB.BeignTransaction();
                    XmlSerializer xSerializer;
                    VkBlo objBlo = new VkBlo();
                    // Each case deserializes the raw ResponseXML into its own root type, stamps
                    // each record with objMedia.Auto_ID and Screen_Name, and hands it to VkBlo
                    // with strNEWQueriesFilePath and the open objDB.
                    switch (intPostType)
                    {
                        case 1:     // Get Profile Details
                            
                            xSerializer = new XmlSerializer(typeof(ProfileDetails));
                            using (StringReader reader = new StringReader(objResult.ResponseXML))
                            {
                                ProfileDetails objProfileDetails = (ProfileDetails)xSerializer.Deserialize(reader);
                                HttpContext.Current.Trace.Warn("2");
                                if (objProfileDetails != null)
                                {
                                    // Convert.ToInt32 throws if Auto_ID cannot be converted, which
                                    // ends in the catch; the same conversion repeats for every
                                    // record in the list cases.
                                    objProfileDetails.ProfileDetailsObject.AutoId = Convert.ToInt32(objMedia.Auto_ID);
                                    objProfileDetails.ProfileDetailsObject.ScreenName = objMedia.Screen_Name;

                                    HttpContext.Current.Trace.Warn("3");
                                    objBlo.InsertOrUpdateVkUserDetails(strNEWQueriesFilePath, objDB, objProfileDetails.ProfileDetailsObject);
                                }
                            }
                            break;

                        case 2:     // Get Profile Wall Posts

                            xSerializer = new XmlSerializer(typeof(ProfileWallPosts));
                            using (StringReader reader = new StringReader(objResult.ResponseXML))
                            {
                                ProfileWallPosts objWallPosts = (ProfileWallPosts)xSerializer.Deserialize(reader);
                                if (objWallPosts != null)
                                {
                                    // Each wall post is written by its own call; if one throws,
                                    // the remaining posts are skipped and the commit is never
                                    // reached.
                                    foreach (ProfileWall objProfileWall in objWallPosts.ProfileWallPostsList)
                                    {
                                        objProfileWall.AutoId = Convert.ToInt32(objMedia.Auto_ID);
                                        objProfileWall.ScreenName = objMedia.Screen_Name;
                                        objBlo.InsertOrUpdateVkWall(strNEWQueriesFilePath, objDB, objProfileWall);
                                    }
                                }
                            }
                            break;

                        // Friends, subscriptions and followers share the ProfileFriends shape; the
                        // post type (3, 4 or 5) is copied into FRIEND_TYPE on each record before
                        // its insert, and that value is the only thing here that tells the three
                        // lists apart.
                        case 3: case 4: case 5:     // Get Friends, Get Subscriptions, Get followers
                            xSerializer = new XmlSerializer(typeof(ProfileFriends));
                            using (StringReader reader = new StringReader(objResult.ResponseXML))
                            {
                                ProfileFriends objProfileFriends = (ProfileFriends)xSerializer.Deserialize(reader);
                                if (objProfileFriends != null)
                                {
                                    foreach (VKFriend objProfileFriend in objProfileFriends.ProfileFriendsList)
                                    {
                                        objProfileFriend.AutoId = Convert.ToInt32(objMedia.Auto_ID);
                                        objProfileFriend.ScreenName = objMedia.Screen_Name;
                                        objProfileFriend.FRIEND_TYPE = intPostType;
                                        objBlo.InsertOrUpdateVkFriends(strNEWQueriesFilePath, objDB, objProfileFriend);
                                    }
                                }
                            }
                            break;

                        case 6:     // Get Community Wall Posts
                            xSerializer = new XmlSerializer(typeof(CommunityWallPosts));
                            using (StringReader reader = new StringReader(objResult.ResponseXML))
                            {
                                CommunityWallPosts objCommunityWallPosts = (CommunityWallPosts)xSerializer.Deserialize(reader);
                                if (objCommunityWallPosts != null)
                                {
                                    foreach (CommunityWall objCommunityWall in objCommunityWallPosts.CommunityWallPostsList)
                                    {
                                        objCommunityWall.AutoId = Convert.ToInt32(objMedia.Auto_ID);
                                        objCommunityWall.ScreenName = objMedia.Screen_Name;
                                        objBlo.InsertOrUpdateVkCommunityWallPost(strNEWQueriesFilePath, objDB, objCommunityWall);
                                    }
                                }
                            }
                            break;

                        case 7:     // Get Profile Albums
                            xSerializer = new XmlSerializer(typeof(ProfileAlbums));
                            using (StringReader reader = new StringReader(objResult.ResponseXML))
                            {
                                ProfileAlbums objProfileAlbums = (ProfileAlbums)xSerializer.Deserialize(reader);
                                if (objProfileAlbums != null)
                                {
                                    foreach (ProfileAlbum objProfileAlbum in objProfileAlbums.ProfileAlbumsList)
                                    {
                                        objProfileAlbum.AutoId = Convert.ToInt32(objMedia.Auto_ID);
                                        objProfileAlbum.ScreenName = objMedia.Screen_Name;
                                        objBlo.InsertOrUpdateVkProfileAlbum(strNEWQueriesFilePath, objDB, objProfileAlbum);
                                    }
                                }
                            }
                            break;

                        case 8:     // Get Profile Album Photos
                            // Paging runs only when the first response reported at least one
                            // record; with zero, no page is deserialized and "20002" is audited.
                            // Example: if the first call reports 3 pages, the loop handles pages
                            // 1, 2 and 3, then requests page 4, after which 4 exceeds 3 and the
                            // loop ends.
                            if (lngTotalRecordCount > 0)
                            {
                                // Stops when the page number passes the latest total page count or
                                // when getXMLDoc rejects the next response.
                                while (intPageNumber <= lngTotalPageCount && xDoc != null)
                                {
                                    xSerializer = new XmlSerializer(typeof(ProfileAlbumPhotos));
                                    // objResult is replaced at the bottom of each pass, so this
                                    // always reads the page fetched most recently.
                                    using (StringReader reader = new StringReader(objResult.ResponseXML))
                                    {
                                        ProfileAlbumPhotos objProfileAlbumPhotos = (ProfileAlbumPhotos)xSerializer.Deserialize(reader);
                                        if (objProfileAlbumPhotos != null)
                                        {
                                            foreach (ProfileAlbumPhoto objProfileAlbumPhoto in objProfileAlbumPhotos.ProfileAlbumPhotosList)
                                            {
                                                objProfileAlbumPhoto.AutoId = Convert.ToInt32(objMedia.Auto_ID);
                                                objProfileAlbumPhoto.ScreenName = objMedia.Screen_Name;
                                                // The SavePhotoToServer result is stored in IsProc
                                                // before the row is written, so each row carries the
                                                // outcome of its own photo save.
                                                objProfileAlbumPhoto.IsProc = objBlo.SavePhotoToServer(objProfileAlbumPhoto);
                                                objBlo.InsertOrUpdateVkProfileAlbumPhoto(strNEWQueriesFilePath, objDB, objProfileAlbumPhoto);
                                            }
                                        }
                                    }
                                    // The next page is requested after every pass, including the
                                    // last, and that extra response is what ends the loop through
                                    // the page test or a null xDoc.
                                    intPageNumber = intPageNumber + 1;
                                    objResult = objService.GetVKDetails(intPostType, objMedia.Screen_Name,
                                        int.Parse(objMedia.Data_ID), dateFrom, dateTo,
                                        intPageNumber, out lngTotalPageCount,
                                        out lngTotalRecordCount); 
                                    // A null document here ends the loop before the next pass, so
                                    // no later pages are read.
                                    xDoc = getXMLDoc(objResult, objMedia, objDB);
                                }
                                // The count comes from the most recent response, which is the
                                // request made after the last processed page.
                                SetAuditInfo(objMedia, "0", "", "NULL", lngTotalRecordCount.ToString());
                            }
                            else
                                SetAuditInfo(objMedia, "20002", "No Record Found", "0", "0");
                            break;
                    }
                    // Case 8 has already written its own audit; this success audit with count "1"
                    // follows it whenever Function_ID differs from VK_ALBUM_PHOTOS, in case 8 as
                    // well.
                    if (objMedia.Function_ID != FUNC_ID.VK_ALBUM_PHOTOS)
                        SetAuditInfo(objMedia, "0", "", "NULL", "1");


                    // Runs inside the transaction, so the last-access update is committed together
                    // with the data.
                    UpdateLastAccessDate(objMedia, objDB);

                    objDB.CommitTranaction();
                }
                else
                    SetAuditInfo(objMedia, "20002", "No Record Found", "0", "0");
            }
            catch (Exception exc)
            {
                // Failures from configuration, date or number parsing, the service,
                // deserialization or the database all end here; the error is traced and the full
                // exception text goes into a 5000 audit.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: VK \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}",
                                                            GetType().Name,
                                                            MethodBase.GetCurrentMethod().Name, exc.Message, exc.StackTrace));

                SetAuditInfo(objMedia, "5000", exc.ToString(), "0", "0");
                // objDB is null only if the failure came before or during its construction;
                // otherwise UpdateLastAccessDate is still called after a failure.
                if (objDB != null)
                    UpdateLastAccessDate(objMedia, objDB);
            }
            finally
            {
                // Runs on success and failure alike; CleanUp is called before Dispose.
                if (objDB != null)
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }           
        }

        #endregion

        #region Foursquare User Details

        /// <summary>
        /// Reads one Foursquare user profile for objMedia.Screen_Name and saves it. A null xDoc or
        /// missing document element leads to no audit and no last-access update in this method.
        /// </summary>
        public void GetFourSquareUserDetails(Service objService, Media objMedia)
        {
            DBAccess objDB = null;
            try
            {
                nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
                gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                objDB = new DBAccess(nDBEngine, gszConnectionString);
                // The service returns XML text rather than a ResponseResult; wrapping it in one at
                // the next lines lets getXMLDoc check it the same way as the VK responses.
                string strFourSquareUserDetails = objService.GetFourSquareUserDetails(objMedia.Screen_Name);

                ResponseResult objResult = new ResponseResult();
                objResult.ResponseXML = strFourSquareUserDetails;
                XmlDocument xDoc = getXMLDoc(objResult, objMedia, objDB);
                if (xDoc != null)
                {
                    // DocumentElement is null when the document has no root element, and then
                    // nothing further happens.
                    XmlNode xDocNode = xDoc.DocumentElement;
                    if (xDocNode != null)
                    {
                        XmlNodeList objUserDetaillist;
                        // Prefix "x" is bound to the root element's namespace URI because XPath
                        // 1.0 treats unprefixed names as having no namespace; with a default
                        // namespace declared on the root, "/DocumentElement/FourSquareUserDetails"
                        // would match nothing, while the prefixed path matches.
                        XmlNamespaceManager objXMLNamespaceManager = new XmlNamespaceManager(xDocNode.OwnerDocument.NameTable);
                        objXMLNamespaceManager.AddNamespace("x", xDocNode.OwnerDocument.DocumentElement.NamespaceURI);
                        // Absolute path: only FourSquareUserDetails elements directly under a root
                        // named DocumentElement are selected.
                        objUserDetaillist = xDocNode.SelectNodes("/x:DocumentElement/x:FourSquareUserDetails", objXMLNamespaceManager);

                        FoursquareBlo objFoursquareBlo = new FoursquareBlo();
                        Foursquare.ProfileDetails objUserDetails = null;
                        // An empty node list skips parsing and leaves objUserDetails null, so the
                        // 20002 branch runs.
                        if (objUserDetaillist.Count > 0)
                            objUserDetails = objFoursquareBlo.ParseFoursquareUserDetails(objUserDetaillist);
                        if (objUserDetails != null)
                        {
                            // The transaction begins only once a parsed profile exists, and the
                            // audit, last-access update and commit all sit inside this branch, so
                            // the no-record path neither begins nor commits a transaction here.
                            objDB.BeignTransaction();
                            objUserDetails.AutoId = objMedia.Auto_ID;
                            objUserDetails.ScreenName = objMedia.Screen_Name;

                            objFoursquareBlo.InsertOrUpdateFoursquareUserDetails(strNEWQueriesFilePath, objDB, objUserDetails);

                            SetAuditInfo(objMedia, "0", string.Empty, "NULL", "1");
                            UpdateLastAccessDate(objMedia, objDB);
                            objDB.CommitTranaction();
                        }
                        else
                            SetAuditInfo(objMedia, "20002", "No Record Found", "0", "0");
                    }
                }
            }
            catch (Exception exc)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare user Details \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}",
                                                            GetType().Name,
                                                            MethodBase.GetCurrentMethod().Name, exc.Message, exc.StackTrace));

                SetAuditInfo(objMedia, "5000", exc.ToString(), "0", "0");
                if (objDB != null)
                    UpdateLastAccessDate(objMedia, objDB);

                // RollBackTransaction sits in its own empty catch so that a failing rollback, for
                // instance a NullReferenceException when objDB is null, cannot throw out of the
                // handler after the 5000 audit is recorded.
                try
                {
                    objDB.RollBackTransaction();
                }
                catch(Exception)
                {
                }
            }
            finally
            {
                // Runs on every path; CleanUp is called before Dispose.
                if (objDB != null)
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }

        }
        #endregion
        #region Foursquare Venue Photos

        /// <summary>
        /// Reads Foursquare venue photos for objMedia.Screen_Name within the optional date range,
        /// saves each photo through SavePhotoToServer and stores one row per photo.
        /// </summary>
        public void GetFourSquareVenuePhotos(Service objService, Media objMedia)
        {
            DateTime? dateFrom = null;
            DateTime? dateTo = null;
            DBAccess objDB = null;
            try
            {
                nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
                gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                objDB = new DBAccess(nDBEngine, gszConnectionString);
                // Null or empty leaves the bound unset, as in GetVk_New.
                if (objMedia.DateFrom != null && objMedia.DateFrom != "")
                    dateFrom = Convert.ToDateTime(objMedia.DateFrom);
                if (objMedia.DateTo != null && objMedia.DateTo != "")
                    dateTo = Convert.ToDateTime(objMedia.DateTo);

                // Either bound may be null here; both are forwarded to the service unchanged.
                string strFourSquareVenuePhotos = objService.GetFourSquareVenuesPhotos(objMedia.Screen_Name, dateFrom, dateTo);

                ResponseResult objResult = new ResponseResult();
                objResult.ResponseXML = strFourSquareVenuePhotos;
                XmlDocument xDoc = getXMLDoc(objResult, objMedia, objDB);
                if (xDoc != null)
                {
                    XmlNode xDocNode = xDoc.DocumentElement;
                    if (xDocNode != null)
                    {
                        XmlNodeList objVenuePhotolist;
                        XmlNamespaceManager objXMLNamespaceManager = new XmlNamespaceManager(xDocNode.OwnerDocument.NameTable);
                        objXMLNamespaceManager.AddNamespace("x", xDocNode.OwnerDocument.DocumentElement.NamespaceURI);
                        // The same namespace binding as in GetFourSquareUserDetails, here
                        // selecting FourSquareVenuesPhotos elements under the root.
                        objVenuePhotolist = xDocNode.SelectNodes("/x:DocumentElement/x:FourSquareVenuesPhotos", objXMLNamespaceManager);

                        FoursquareBlo objFoursquareBlo = new FoursquareBlo();
                        List<Foursquare.VenuePhotos> objVenuePhotos = null;
                        if (objVenuePhotolist.Count > 0)
                            objVenuePhotos = objFoursquareBlo.ParseFoursquareVenuePhotos(objVenuePhotolist);
                        // A null list takes the 20002 branch; an empty but non-null list from the
                        // parser would instead audit success with count "0".
                        if (objVenuePhotos != null)
                        {
                            objDB.BeignTransaction();
                            foreach (Foursquare.VenuePhotos objVenuePhoto in objVenuePhotos)
                            {
                                objVenuePhoto.AutoId = objMedia.Auto_ID;
                                objVenuePhoto.ScreenName = objMedia.Screen_Name;
                                // As in the VK album photos, the save result is stored in IsProc
                                // before the row is written.
                                objVenuePhoto.IsProc = objFoursquareBlo.SavePhotoToServer(objVenuePhoto);
                                objFoursquareBlo.InsertOrUpdateFoursquareVenuePhotos(strNEWQueriesFilePath, objDB, objVenuePhoto);
                            }
                            // The count is the size of the parsed list, so three photos give "3"
                            // whatever each IsProc holds.
                            SetAuditInfo(objMedia, "0", string.Empty, "NULL", objVenuePhotos.Count.ToString());
                        }
                        else
                            SetAuditInfo(objMedia, "20002", "No Records Found", "0", "0");
                        // Runs whether or not photos were found, so a 20002 result also moves the
                        // last-access date forward, unlike in GetFourSquareUserDetails.
                        UpdateLastAccessDate(objMedia, objDB);
                        objDB.CommitTranaction();
                    }
                }
            }
            catch (Exception exc)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare venue photos \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}",
                                                            GetType().Name,
                                                            MethodBase.GetCurrentMethod().Name, exc.Message, exc.StackTrace));

                SetAuditInfo(objMedia, "5000", exc.ToString(), "0", "0");
                if (objDB != null)
                    UpdateLastAccessDate(objMedia, objDB);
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
        #endregion
        #region Foursquare Venue Feedback
        /// <summary>
        /// Follows the same flow as GetFourSquareVenuePhotos for venue feedback, with no photo
        /// save; records come from FourSquareVenuesFeedback elements.
        /// </summary>
        public void GetFourSquareVenueFeedback(Service objService, Media objMedia)
        {
            DateTime? dateFrom = null;
            DateTime? dateTo = null;
            DBAccess objDB = null;
            try
            {
                nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
                gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                objDB = new DBAccess(nDBEngine, gszConnectionString);
                // Null or empty leaves the bound unset, as in GetVk_New.
                if (objMedia.DateFrom != null && objMedia.DateFrom != "")
                    dateFrom = Convert.ToDateTime(objMedia.DateFrom);
                if (objMedia.DateTo != null && objMedia.DateTo != "")
                    dateTo = Convert.ToDateTime(objMedia.DateTo);

                // Either date bound may be null and is forwarded unchanged.
                string strFourSquareVenueFeedback = objService.GetFourSquareVenuesFeedback(objMedia.Screen_Name, dateFrom, dateTo);

                ResponseResult objResult = new ResponseResult();
                objResult.ResponseXML = strFourSquareVenueFeedback;
                XmlDocument xDoc = getXMLDoc(objResult, objMedia, objDB);
                if (xDoc != null)
                {
                    XmlNode xDocNode = xDoc.DocumentElement;
                    if (xDocNode != null)
                    {
                        XmlNodeList objVenueFeedbackList;
                        XmlNamespaceManager objXMLNamespaceManager = new XmlNamespaceManager(xDocNode.OwnerDocument.NameTable);
                        objXMLNamespaceManager.AddNamespace("x", xDocNode.OwnerDocument.DocumentElement.NamespaceURI);
                        objVenueFeedbackList = xDocNode.SelectNodes("/x:DocumentElement/x:FourSquareVenuesFeedback", objXMLNamespaceManager);

                        FoursquareBlo objFoursquareBlo = new FoursquareBlo();
                        List<Foursquare.VenueFeedback> objVenueFeedbacks = null;
                        // The count check keeps the parser from being called with no nodes; the
                        // null list that remains then selects the 20002 branch.
                        if (objVenueFeedbackList.Count > 0)
                            objVenueFeedbacks = objFoursquareBlo.ParseFoursquareVenueFeedbacks(objVenueFeedbackList);
                        if (objVenueFeedbacks != null)
                        {
                            objDB.BeignTransaction();
                            foreach (Foursquare.VenueFeedback objVenueFeedback in objVenueFeedbacks)
                            {
                                objVenueFeedback.AutoId = objMedia.Auto_ID;
                                objVenueFeedback.ScreenName = objMedia.Screen_Name;
                                objFoursquareBlo.InsertOrUpdateFoursquareVenueFeedback(strNEWQueriesFilePath, objDB, objVenueFeedback);
                            }
                            // Audits the number of parsed feedback entries, for example "5" for
                            // five entries.
                            SetAuditInfo(objMedia, "0", string.Empty, "NULL", objVenueFeedbacks.Count.ToString());
                        }
                        else
                            SetAuditInfo(objMedia, "20002", "No Records Found", "0", "0");
                        // As with venue photos, this runs on both the found and the not-found
                        // path.
                        UpdateLastAccessDate(objMedia, objDB);
                        objDB.CommitTranaction();
                    }
                }
            }
            catch (Exception exc)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare venue photos \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}",
                                                            GetType().Name,
                                                            MethodBase.GetCurrentMethod().Name, exc.Message, exc.StackTrace));

                SetAuditInfo(objMedia, "5000", exc.ToString(), "0", "0");
                if (objDB != null)
                    UpdateLastAccessDate(objMedia, objDB);
                // A failing rollback is swallowed, as in GetFourSquareUserDetails, so it cannot
                // throw out of the handler.
                try
                {
                    objDB.RollBackTransaction();
                }
                catch (Exception)
                {
                }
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
        #endregion
        #region Foursquare Venue Details

        /// <summary>
        /// Stores a single Foursquare venue record for objMedia.Screen_Name; no date range is read,
        /// and both bounds go to the service as null.
        /// </summary>
        public void GetFourSquareVenueDetails(Service objService, Media objMedia)
        {
            DBAccess objDB = null;
            try
            {
                nDBEngine = int.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
                gszConnectionString = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
                objDB = new DBAccess(nDBEngine, gszConnectionString);
                string strFourSquareVenueDetails = objService.GetFourSquareVenuesDetails(objMedia.Screen_Name, null, null);

                ResponseResult objResult = new ResponseResult();
                objResult.ResponseXML = strFourSquareVenueDetails;
                XmlDocument xDoc = getXMLDoc(objResult, objMedia, objDB);
                if (xDoc != null)
                {
                    XmlNode xDocNode = xDoc.DocumentElement;
                    if (xDocNode != null)
                    {
                        XmlNodeList objVenueDetaillist;
                        XmlNamespaceManager objXMLNamespaceManager = new XmlNamespaceManager(xDocNode.OwnerDocument.NameTable);
                        objXMLNamespaceManager.AddNamespace("x", xDocNode.OwnerDocument.DocumentElement.NamespaceURI);
                        // Selects FourSquareVenuesDetails elements under the root with the same
                        // namespace binding as the other Foursquare methods.
                        objVenueDetaillist = xDocNode.SelectNodes("/x:DocumentElement/x:FourSquareVenuesDetails", objXMLNamespaceManager);

                        FoursquareBlo objFoursquareBlo = new FoursquareBlo();
                        Foursquare.VenueDetails objVenueDetails = null;
                        if (objVenueDetaillist.Count > 0)
                            objVenueDetails = objFoursquareBlo.ParseFoursquareVenueDetails(objVenueDetaillist);
                        // As in the user-details method, the transaction begin, the audit with
                        // count "1", the last-access update and the commit happen only when a
                        // venue was parsed.
                        if (objVenueDetails != null)
                        {
                            objDB.BeignTransaction();
                            objVenueDetails.AutoId = objMedia.Auto_ID;
                            objVenueDetails.ScreenName = objMedia.Screen_Name;
                          
                            objFoursquareBlo.InsertOrUpdateFoursquareVenueDetails(strNEWQueriesFilePath, objDB, objVenueDetails);

                            SetAuditInfo(objMedia, "0", string.Empty, "NULL", "1");
                            UpdateLastAccessDate(objMedia, objDB);
                            objDB.CommitTranaction();
                        }
                        else
                            SetAuditInfo(objMedia, "20002", "No Records Found", "0", "0");
                    }
                }
            }
            catch (Exception exc)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare venue Details \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}",
                                                            GetType().Name,
                                                            MethodBase.GetCurrentMethod().Name, exc.Message, exc.StackTrace));

                SetAuditInfo(objMedia, "5000", exc.ToString(), "0", "0");
                if (objDB != null)
                    UpdateLastAccessDate(objMedia, objDB);

                // A failing rollback is swallowed here too, so the 5000 audit already recorded
                // stands as the outcome.
                try
                {
                    objDB.RollBackTransaction();
                }
                catch (Exception)
                {
                }

            }
            finally
            {
                // Runs on every path; CleanUp is called before Dispose.
                if (objDB != null)
                {
                    objDB.CleanUp();
                    objDB.Dispose();
                }
            }
        }
        #endregion
    }
}
