/*
 * Turns Foursquare records from XML into model objects and writes them to the database. Each Parse
 * method makes a fresh model per record node and fills it by reflection in FillFromNode; the
 * single-record parsers keep only the last node. Each InsertOrUpdate method stamps the model with
 * the current time and loads its named query from the caller's queries file. It then puts in the
 * configured schema and runs the query through the caller's DBAccess, tracing rather than throwing
 * on failure. SavePhotoToServer can keep a local copy of a venue photo and sets its InternalUrl.
 */
using evmeNia.Classes;
using midaLor.Classes.XmlObjects.Foursquare;
using OA.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Web;
using System.Xml;

namespace midaLor.BusinessLogicLayer
{
    /// <summary>
    /// Reads the Foursquare records of the gateway's replies (one element per record, whose child
    /// elements are named as the properties of the Foursquare models) and stores them with the
    /// INSERT_UPDATE_FS_* queries of the queries file passed in.
    /// </summary>
    public class FoursquareBlo
    {
        /// <summary>
        /// Sets each public property of objTarget from the child element of the same name (case
        /// ignored). Empty elements leave non-string properties at their defaults; booleans accept
        /// true/false and 1/0; numbers are read in the invariant culture.
        /// </summary>
        private void FillFromNode(XmlNode objNode, object objTarget)
        {
            // Child elements map to properties one to one. An element with no matching writable
            // property, such as an extra field in the reply, is ignored.
            foreach (XmlNode objChild in objNode.ChildNodes)
            {
                // Text, comment and other non-element children between the fields are skipped.
                if (objChild.NodeType != XmlNodeType.Element)
                    continue;
                // The lookup ignores case, so a firstname element fills FirstName.
                PropertyInfo objProperty = objTarget.GetType().GetProperty(objChild.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (objProperty == null || !objProperty.CanWrite)
                    continue;
                // The trimmed text is used for the emptiness test and for every non-string
                // conversion.
                string strValue = objChild.InnerText.Trim();
                try
                {
                    // Strings get the untrimmed text, even when it is empty. Other types keep
                    // their current value when the text is empty. A bool is true only for "1" or
                    // "true" in any letter case, so "yes" gives false. Everything else goes
                    // through Convert.ChangeType in the invariant culture, so "12.5" reads as 12.5
                    // whatever the server locale.
                    if (objProperty.PropertyType == typeof(string))
                        objProperty.SetValue(objTarget, objChild.InnerText, null);
                    else if (strValue == string.Empty)
                        continue;
                    else if (objProperty.PropertyType == typeof(bool))
                        objProperty.SetValue(objTarget, strValue == "1" || strValue.ToLower() == "true", null);
                    else
                        objProperty.SetValue(objTarget, Convert.ChangeType(strValue, objProperty.PropertyType, CultureInfo.InvariantCulture), null);
                }
                catch (Exception ex)
                {
                    // A value that cannot be converted, such as "abc" for an int, is traced and
                    // its property keeps its value; the remaining elements are still read.
                    HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare field {0} = {1} \n Message: {2}", objChild.LocalName, strValue, ex.Message));
                }
            }
        }

        public ProfileDetails ParseFoursquareUserDetails(XmlNodeList objNodes)
        {
            // one user: the last record (the latest) is kept
            ProfileDetails objUserDetails = null;
            // No nodes returns null. Each node gets a new object, so fields of earlier records
            // never carry into the one returned.
            foreach (XmlNode objNode in objNodes)
            {
                objUserDetails = new ProfileDetails();
                FillFromNode(objNode, objUserDetails);
            }
            return objUserDetails;
        }

        public List<VenuePhotos> ParseFoursquareVenuePhotos(XmlNodeList objNodes)
        {
            List<VenuePhotos> lstVenuePhotos = new List<VenuePhotos>();
            // One model per node, in node order. An empty node list gives an empty list, not null.
            foreach (XmlNode objNode in objNodes)
            {
                VenuePhotos objVenuePhoto = new VenuePhotos();
                FillFromNode(objNode, objVenuePhoto);
                lstVenuePhotos.Add(objVenuePhoto);
            }
            return lstVenuePhotos;
        }

        public List<VenueFeedback> ParseFoursquareVenueFeedbacks(XmlNodeList objNodes)
        {
            List<VenueFeedback> lstVenueFeedbacks = new List<VenueFeedback>();
            // One filled VenueFeedback per node, in order; an empty node list gives an empty list.
            foreach (XmlNode objNode in objNodes)
            {
                VenueFeedback objVenueFeedback = new VenueFeedback();
                FillFromNode(objNode, objVenueFeedback);
                lstVenueFeedbacks.Add(objVenueFeedback);
            }
            return lstVenueFeedbacks;
        }

        public VenueDetails ParseFoursquareVenueDetails(XmlNodeList objNodes)
        {
            // one venue: the last record (the latest) is kept
            VenueDetails objVenueDetails = null;
            // Null when there are no nodes; otherwise the model is filled only from the last node.
            foreach (XmlNode objNode in objNodes)
            {
                objVenueDetails = new VenueDetails();
                FillFromNode(objNode, objVenueDetails);
            }
            return objVenueDetails;
        }

        public void InsertOrUpdateFoursquareUserDetails(string newQueriesFilePath, DBAccess objDataAccess, ProfileDetails objUser)
        {
            try
            {
                // The stamp is set on the caller's object, so it is still there after the call.
                objUser.TimeStamp = DateTime.Now;
                // The query is found by name in the file at newQueriesFilePath; its %FTSM%
                // placeholder becomes the configured schema.
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_USER");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                // The full SQL text goes to the page trace before it runs.
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                // Parameter names must match the placeholders of INSERT_UPDATE_FS_USER. Properties
                // that FillFromNode did not fill go in with whatever value the model holds.
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("@AUTO_ID", objUser.AutoId);
                dicParams.Add("@SCREEN_NAME", objUser.ScreenName);
                dicParams.Add("@FOURSQUARE_ID", objUser.FourSquareId);
                dicParams.Add("@FOURSQUARE_USER_ID", objUser.FourSquareUserId);
                dicParams.Add("@FIRST_NAME", objUser.FirstName);
                dicParams.Add("@LAST_NAME", objUser.LastName);
                dicParams.Add("@GENDER", objUser.Gender);
                dicParams.Add("@CANONICAL_URL", objUser.CanonicalUrl);
                dicParams.Add("@PHOTO_URL", objUser.PhotoUrl);
                dicParams.Add("@FRIENDS_COUNT", objUser.FriendsCount);
                dicParams.Add("@TIPS_COUNT", objUser.TipsCount);
                dicParams.Add("@HOME_CITY", objUser.HomeCity);
                dicParams.Add("@BIOGRAPHY", objUser.Biography);
                dicParams.Add("@CHECKIN_PINGS", objUser.CheckinPings);
                dicParams.Add("@PINGS", objUser.Pings);
                dicParams.Add("@FOURSQUARE_TYPE", objUser.FoursquareType);
                dicParams.Add("@MAYORSHIPS_COUNT", objUser.MayorshipsCount);
                dicParams.Add("@PHOTOS_COUNT", objUser.PhotosCount);
                dicParams.Add("@CHECKINS_COUNT", objUser.CheckinsCount);
                dicParams.Add("@LISTS_COUNT", objUser.ListsCount);
                dicParams.Add("@FOLLOWERS_COUNT", objUser.FollowersCount);
                dicParams.Add("@FOLLOWING_COUNT", objUser.FollowingCount);
                dicParams.Add("@IS_DELETED", objUser.IsDeleted);
                dicParams.Add("@UNIQUE_ID", objUser.UniqueId);
                dicParams.Add("@TIME_STAMP", objUser.TimeStamp);
                // One command per call; whether it inserts or updates depends on the query text.
                objDataAccess.ExecCommand(strSQL, dicParams);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare user done");
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the command is only traced, so the caller
                // cannot tell a failed write from a finished one.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare user \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        public void InsertOrUpdateFoursquareVenuePhotos(string newQueriesFilePath, DBAccess objDataAccess, VenuePhotos objVenuePhoto)
        {
            try
            {
                // Same steps as the user write, with INSERT_UPDATE_FS_VENUE_PHOTOS and the photo's
                // own timestamp.
                objVenuePhoto.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_VENUE_PHOTOS");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("@AUTO_ID", objVenuePhoto.AutoId);
                dicParams.Add("@SCREEN_NAME", objVenuePhoto.ScreenName);
                // InternalUrl is the field SavePhotoToServer sets; IsProc goes in as the model
                // holds it.
                dicParams.Add("@IS_PROC", objVenuePhoto.IsProc);
                dicParams.Add("@INT_URL", objVenuePhoto.InternalUrl);
                dicParams.Add("@FOURSQUARE_ID", objVenuePhoto.FoursquareId);
                dicParams.Add("@VENUE_PHOTO_ID", objVenuePhoto.VenuePhotoId);
                dicParams.Add("@CREATED_AT", objVenuePhoto.CreatedAt);
                dicParams.Add("@SOURCE_NAME", objVenuePhoto.SourceName);
                dicParams.Add("@SOURCE_URL", objVenuePhoto.SourceUrl);
                dicParams.Add("@PHOTO_URL", objVenuePhoto.PhotoUrl);
                dicParams.Add("@VISIBILITY", objVenuePhoto.Visibility);
                dicParams.Add("@FOURSQUARE_USER_ID", objVenuePhoto.FoursquareUserId);
                dicParams.Add("@FIRST_NAME", objVenuePhoto.FirstName);
                dicParams.Add("@LAST_NAME", objVenuePhoto.LastName);
                dicParams.Add("@GENDER", objVenuePhoto.Gender);
                dicParams.Add("@USER_PROFILE_URL", objVenuePhoto.UserProfileUrl);
                dicParams.Add("@IS_DELETED", objVenuePhoto.IsDeleted);
                dicParams.Add("@UNIQUE_KEY", objVenuePhoto.UniqueKey);
                dicParams.Add("@TIME_STAMP", objVenuePhoto.TimeStamp);
                // A single command per photo; a list of photos needs one call per item.
                objDataAccess.ExecCommand(strSQL, dicParams);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare venue photo done");
            }
            catch (Exception ex)
            {
                // Failures are traced and swallowed here too, so one failed photo does not stop a
                // caller looping over a list.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare venue photo \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        public void InsertOrUpdateFoursquareVenueFeedback(string newQueriesFilePath, DBAccess objDataAccess, VenueFeedback objVenueFeedback)
        {
            try
            {
                // Same steps again, stamped on the feedback object, with
                // INSERT_UPDATE_FS_VENUE_FEEDBACK.
                objVenueFeedback.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_VENUE_FEEDBACK");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("@AUTO_ID", objVenueFeedback.AutoId);
                dicParams.Add("@SCREEN_NAME", objVenueFeedback.ScreenName);
                dicParams.Add("@FOURSQUARE_ID", objVenueFeedback.FoursquareId);
                dicParams.Add("@FEEDBACK_ID", objVenueFeedback.FeedbackId);
                dicParams.Add("@CREATED_AT", objVenueFeedback.CreatedAt);
                dicParams.Add("@DESCRIPTION", objVenueFeedback.Description);
                dicParams.Add("@TYPE", objVenueFeedback.Type);
                dicParams.Add("@CANONICAL_URL", objVenueFeedback.CanonicalUrl);
                dicParams.Add("@LIKES_COUNT", objVenueFeedback.LikesCount);
                dicParams.Add("@FOURSQUARE_LIKE", objVenueFeedback.FoursquareLike);
                dicParams.Add("@LOG_VIEW", objVenueFeedback.LogView);
                dicParams.Add("@AGREE_COUNT", objVenueFeedback.AgreeCount);
                dicParams.Add("@DISAGREE_COUNT", objVenueFeedback.DisagreeCount);
                dicParams.Add("@TODO_COUNT", objVenueFeedback.TodoCount);
                dicParams.Add("@FOURSQUARE_USER_ID", objVenueFeedback.FoursquareUserId);
                dicParams.Add("@FIRST_NAME", objVenueFeedback.FirstName);
                dicParams.Add("@LAST_NAME", objVenueFeedback.LastName);
                dicParams.Add("@GENDER", objVenueFeedback.Gender);
                dicParams.Add("@USER_PROFILE_URL", objVenueFeedback.UserProfileUrl);
                dicParams.Add("@AUTHOR_INTERACTION_TYPE", objVenueFeedback.AuthorInteractionType);
                dicParams.Add("@IS_DELETED", objVenueFeedback.IsDeleted);
                dicParams.Add("@UNIQUE_KEY", objVenueFeedback.UniqueKey);
                dicParams.Add("@TIME_STAMP", objVenueFeedback.TimeStamp);
                // One command per feedback item; the query text decides between insert and update.
                objDataAccess.ExecCommand(strSQL, dicParams);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare venue feedback done");
            }
            catch (Exception ex)
            {
                // Traced and swallowed, like the other writes.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare venue feedback \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        public void InsertOrUpdateFoursquareVenueDetails(string newQueriesFilePath, DBAccess objDataAccess, VenueDetails objVenue)
        {
            try
            {
                // Same steps with INSERT_UPDATE_FS_VENUE, the widest parameter set of the four
                // writes.
                objVenue.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_VENUE");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                // Every placeholder of INSERT_UPDATE_FS_VENUE needs its entry here; adding a
                // column means adding both the parameter and the model property.
                dicParams.Add("@AUTO_ID", objVenue.AutoId);
                dicParams.Add("@SCREEN_NAME", objVenue.ScreenName);
                dicParams.Add("@RECEIVED_ID", objVenue.ReceivedId);
                dicParams.Add("@FOURSQUARE_ID", objVenue.FoursquareId);
                dicParams.Add("@CONTACT", objVenue.Contact);
                dicParams.Add("@LATITUDE", objVenue.Latitude);
                dicParams.Add("@LONGITUDE", objVenue.Longitude);
                dicParams.Add("@COUNTRY", objVenue.Country);
                dicParams.Add("@COUNTRY_CODE", objVenue.CountryCode);
                dicParams.Add("@STATE", objVenue.State);
                dicParams.Add("@CITY", objVenue.City);
                dicParams.Add("@FORMATTED_ADDRESS", objVenue.FormattedAddress);
                dicParams.Add("@URL", objVenue.Url);
                dicParams.Add("@CATEGORIES_ID", objVenue.CategoriesId);
                dicParams.Add("@CATEGORIES_NAME", objVenue.CategoriesName);
                dicParams.Add("@CATEGORIES_PLURAL_NAME", objVenue.CategoriesPluralName);
                dicParams.Add("@CATEGORIES_SHORT_NAME", objVenue.CategoriesShortName);
                dicParams.Add("@CATEGORIES_ICON", objVenue.CategoriesIcon);
                dicParams.Add("@VERIFIED", objVenue.Verified);
                dicParams.Add("@CHECKINS_COUNT", objVenue.CheckinsCount);
                dicParams.Add("@USER_COUNT", objVenue.UserCount);
                dicParams.Add("@TIP_COUNT", objVenue.TipCount);
                dicParams.Add("@VISITS_COUNT", objVenue.VisitsCount);
                dicParams.Add("@WEBSITE_URL", objVenue.WebsiteUrl);
                dicParams.Add("@HOURS", objVenue.Hours);
                dicParams.Add("@POPULAR", objVenue.Popular);
                dicParams.Add("@PRICE_TIER", objVenue.PriceTier);
                dicParams.Add("@PRICE_MESSAGE", objVenue.PriceMessage);
                dicParams.Add("@PRICE_CURRENCY", objVenue.PriceCurrency);
                dicParams.Add("@RATING", objVenue.Rating);
                dicParams.Add("@BEEN_HERE_COUNT", objVenue.BeenHereCount);
                dicParams.Add("@SPECIALS_COUNT", objVenue.SpecialsCount);
                dicParams.Add("@HERE_NOW_COUNT", objVenue.HereNowCount);
                dicParams.Add("@CREATED_AT", objVenue.CreatedAt);
                dicParams.Add("@TIPS_COUNT", objVenue.TipsCount);
                dicParams.Add("@LISTED_COUNT", objVenue.ListedCount);
                dicParams.Add("@TAGS", objVenue.Tags);
                dicParams.Add("@SHORT_URL", objVenue.ShortUrl);
                dicParams.Add("@PHOTOS_COUNT", objVenue.PhotosCount);
                dicParams.Add("@LIKES_COUNT", objVenue.LikesCount);
                dicParams.Add("@VENUE_LIKE", objVenue.VenueLike);
                dicParams.Add("@VENUE_DISLIKE", objVenue.VenueDislike);
                dicParams.Add("@FLAGS", objVenue.Flags);
                dicParams.Add("@IS_DELETED", objVenue.IsDeleted);
                dicParams.Add("@UNIQUE_KEY", objVenue.UniqueKey);
                dicParams.Add("@TIME_STAMP", objVenue.TimeStamp);
                // One command for the venue; the query text decides between insert and update.
                objDataAccess.ExecCommand(strSQL, dicParams);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare venue done");
            }
            catch (Exception ex)
            {
                // Traced and swallowed, like the other writes.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare venue \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Saves a copy of the photo when appSettings PhysicalSave is "1" and returns IsProc: 1 saved
        /// (InternalUrl = the copy's path), 2 failed, 0 not saved (InternalUrl = PhotoUrl then).
        /// </summary>
        public int SavePhotoToServer(VenuePhotos objVenuePhoto)
        {
            // Stays 0 unless a copy is attempted.
            int retVal = 0;
            // InternalUrl falls back to the remote PhotoUrl unless a copy is saved.
            string strdocPath = objVenuePhoto.PhotoUrl;
            try
            {
                // With a null or empty PhotoUrl nothing is tried: the result is 0 and InternalUrl
                // is that same null or empty value.
                if (objVenuePhoto.PhotoUrl != null && objVenuePhoto.PhotoUrl != string.Empty)
                {
                    // Any PhysicalSave value other than "1", or no value, gives 0 with InternalUrl
                    // set to PhotoUrl.
                    if (System.Configuration.ConfigurationManager.AppSettings["PhysicalSave"] == "1")
                    {
                        ImageDraw objWIF = new ImageDraw();
                        // A failed download returns null rather than throwing.
                        byte[] photo = objWIF.GetPhoto(objVenuePhoto.PhotoUrl);
                        // Saved as Foursquare/ScreenName/VenuePhotoId.jpg, with cleaned names,
                        // below the image folder. For example, an unreachable URL gives null
                        // bytes, so this returns "Image exception: no image data" and the result
                        // is 2 with InternalUrl set to PhotoUrl.
                        strdocPath = objWIF.SavePhotoByte("Foursquare", photo, objVenuePhoto.VenuePhotoId, objVenuePhoto.ScreenName);

                        //If image draw exception occurred return original url and flag 2
                        if (strdocPath.Contains("Image exception"))
                        {
                            retVal = 2;
                            strdocPath = objVenuePhoto.PhotoUrl;
                        }
                        else
                            retVal = 1;
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                // An unexpected exception is traced and counts as a failed copy: the result is 2
                // and InternalUrl is the remote URL.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare photo was not created \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
                //In case of any exception return original url and flag 2
                strdocPath = objVenuePhoto.PhotoUrl;
                retVal = 2;
                return retVal;
            }
            finally
            {
                // The finally block runs on every path, so InternalUrl is always set before the
                // method returns: the copy's relative path after a save, PhotoUrl otherwise.
                objVenuePhoto.InternalUrl = strdocPath;
            }
        }
    }
}
