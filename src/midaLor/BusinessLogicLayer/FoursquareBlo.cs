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
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string BitValue(bool value)
        {
            return value ? "1" : "0";
        }

        /// <summary>
        /// Sets each public property of objTarget from the child element of the same name (case
        /// ignored). Empty elements leave non-string properties at their defaults; booleans accept
        /// true/false and 1/0; numbers are read in the invariant culture.
        /// </summary>
        private void FillFromNode(XmlNode objNode, object objTarget)
        {
            foreach (XmlNode objChild in objNode.ChildNodes)
            {
                if (objChild.NodeType != XmlNodeType.Element)
                    continue;
                PropertyInfo objProperty = objTarget.GetType().GetProperty(objChild.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (objProperty == null || !objProperty.CanWrite)
                    continue;
                string strValue = objChild.InnerText.Trim();
                try
                {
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
                    HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare field {0} = {1} \n Message: {2}", objChild.LocalName, strValue, ex.Message));
                }
            }
        }

        public ProfileDetails ParseFoursquareUserDetails(XmlNodeList objNodes)
        {
            // one user: the last record (the latest) is kept
            ProfileDetails objUserDetails = null;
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
                objUser.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_USER");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", EscapeSqlValue(objUser.AutoId));
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objUser.ScreenName));
                strSQL = strSQL.Replace("%FOURSQUARE_ID%", objUser.FourSquareId.ToString());
                strSQL = strSQL.Replace("%FOURSQUARE_USER_ID%", objUser.FourSquareUserId.ToString());
                strSQL = strSQL.Replace("%FIRST_NAME%", EscapeSqlValue(objUser.FirstName));
                strSQL = strSQL.Replace("%LAST_NAME%", EscapeSqlValue(objUser.LastName));
                strSQL = strSQL.Replace("%GENDER%", EscapeSqlValue(objUser.Gender));
                strSQL = strSQL.Replace("%CANONICAL_URL%", EscapeSqlValue(objUser.CanonicalUrl));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objUser.PhotoUrl));
                strSQL = strSQL.Replace("%FRIENDS_COUNT%", objUser.FriendsCount.ToString());
                strSQL = strSQL.Replace("%TIPS_COUNT%", objUser.TipsCount.ToString());
                strSQL = strSQL.Replace("%HOME_CITY%", EscapeSqlValue(objUser.HomeCity));
                strSQL = strSQL.Replace("%BIOGRAPHY%", EscapeSqlValue(objUser.Biography));
                strSQL = strSQL.Replace("%CHECKIN_PINGS%", EscapeSqlValue(objUser.CheckinPings));
                strSQL = strSQL.Replace("%PINGS%", BitValue(objUser.Pings));
                strSQL = strSQL.Replace("%FOURSQUARE_TYPE%", EscapeSqlValue(objUser.FoursquareType));
                strSQL = strSQL.Replace("%MAYORSHIPS_COUNT%", objUser.MayorshipsCount.ToString());
                strSQL = strSQL.Replace("%PHOTOS_COUNT%", objUser.PhotosCount.ToString());
                strSQL = strSQL.Replace("%CHECKINS_COUNT%", objUser.CheckinsCount.ToString());
                strSQL = strSQL.Replace("%LISTS_COUNT%", objUser.ListsCount.ToString());
                strSQL = strSQL.Replace("%FOLLOWERS_COUNT%", objUser.FollowersCount.ToString());
                strSQL = strSQL.Replace("%FOLLOWING_COUNT%", objUser.FollowingCount.ToString());
                strSQL = strSQL.Replace("%IS_DELETED%", BitValue(objUser.IsDeleted));
                strSQL = strSQL.Replace("%UNIQUE_ID%", EscapeSqlValue(objUser.UniqueId));
                strSQL = strSQL.Replace("%TIME_STAMP%", objUser.TimeStamp.ToString("s"));
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare user done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare user \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        public void InsertOrUpdateFoursquareVenuePhotos(string newQueriesFilePath, DBAccess objDataAccess, VenuePhotos objVenuePhoto)
        {
            try
            {
                objVenuePhoto.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_VENUE_PHOTOS");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", EscapeSqlValue(objVenuePhoto.AutoId));
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVenuePhoto.ScreenName));
                strSQL = strSQL.Replace("%IS_PROC%", objVenuePhoto.IsProc.ToString());
                strSQL = strSQL.Replace("%INT_URL%", EscapeSqlValue(objVenuePhoto.InternalUrl));
                strSQL = strSQL.Replace("%FOURSQUARE_ID%", objVenuePhoto.FoursquareId.ToString());
                strSQL = strSQL.Replace("%VENUE_PHOTO_ID%", EscapeSqlValue(objVenuePhoto.VenuePhotoId));
                strSQL = strSQL.Replace("%CREATED_AT%", EscapeSqlValue(objVenuePhoto.CreatedAt));
                strSQL = strSQL.Replace("%SOURCE_NAME%", EscapeSqlValue(objVenuePhoto.SourceName));
                strSQL = strSQL.Replace("%SOURCE_URL%", EscapeSqlValue(objVenuePhoto.SourceUrl));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objVenuePhoto.PhotoUrl));
                strSQL = strSQL.Replace("%VISIBILITY%", EscapeSqlValue(objVenuePhoto.Visibility));
                strSQL = strSQL.Replace("%FOURSQUARE_USER_ID%", EscapeSqlValue(objVenuePhoto.FoursquareUserId));
                strSQL = strSQL.Replace("%FIRST_NAME%", EscapeSqlValue(objVenuePhoto.FirstName));
                strSQL = strSQL.Replace("%LAST_NAME%", EscapeSqlValue(objVenuePhoto.LastName));
                strSQL = strSQL.Replace("%GENDER%", EscapeSqlValue(objVenuePhoto.Gender));
                strSQL = strSQL.Replace("%USER_PROFILE_URL%", EscapeSqlValue(objVenuePhoto.UserProfileUrl));
                strSQL = strSQL.Replace("%IS_DELETED%", BitValue(objVenuePhoto.IsDeleted));
                strSQL = strSQL.Replace("%UNIQUE_KEY%", EscapeSqlValue(objVenuePhoto.UniqueKey));
                strSQL = strSQL.Replace("%TIME_STAMP%", objVenuePhoto.TimeStamp.ToString("s"));
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare venue photo done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare venue photo \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        public void InsertOrUpdateFoursquareVenueFeedback(string newQueriesFilePath, DBAccess objDataAccess, VenueFeedback objVenueFeedback)
        {
            try
            {
                objVenueFeedback.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_VENUE_FEEDBACK");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", EscapeSqlValue(objVenueFeedback.AutoId));
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVenueFeedback.ScreenName));
                strSQL = strSQL.Replace("%FOURSQUARE_ID%", objVenueFeedback.FoursquareId.ToString());
                strSQL = strSQL.Replace("%FEEDBACK_ID%", EscapeSqlValue(objVenueFeedback.FeedbackId));
                strSQL = strSQL.Replace("%CREATED_AT%", EscapeSqlValue(objVenueFeedback.CreatedAt));
                strSQL = strSQL.Replace("%DESCRIPTION%", EscapeSqlValue(objVenueFeedback.Description));
                strSQL = strSQL.Replace("%TYPE%", EscapeSqlValue(objVenueFeedback.Type));
                strSQL = strSQL.Replace("%CANONICAL_URL%", EscapeSqlValue(objVenueFeedback.CanonicalUrl));
                strSQL = strSQL.Replace("%LIKES_COUNT%", objVenueFeedback.LikesCount.ToString());
                strSQL = strSQL.Replace("%FOURSQUARE_LIKE%", BitValue(objVenueFeedback.FoursquareLike));
                strSQL = strSQL.Replace("%LOG_VIEW%", BitValue(objVenueFeedback.LogView));
                strSQL = strSQL.Replace("%AGREE_COUNT%", objVenueFeedback.AgreeCount.ToString());
                strSQL = strSQL.Replace("%DISAGREE_COUNT%", objVenueFeedback.DisagreeCount.ToString());
                strSQL = strSQL.Replace("%TODO_COUNT%", objVenueFeedback.TodoCount.ToString());
                strSQL = strSQL.Replace("%FOURSQUARE_USER_ID%", EscapeSqlValue(objVenueFeedback.FoursquareUserId));
                strSQL = strSQL.Replace("%FIRST_NAME%", EscapeSqlValue(objVenueFeedback.FirstName));
                strSQL = strSQL.Replace("%LAST_NAME%", EscapeSqlValue(objVenueFeedback.LastName));
                strSQL = strSQL.Replace("%GENDER%", EscapeSqlValue(objVenueFeedback.Gender));
                strSQL = strSQL.Replace("%USER_PROFILE_URL%", EscapeSqlValue(objVenueFeedback.UserProfileUrl));
                strSQL = strSQL.Replace("%AUTHOR_INTERACTION_TYPE%", EscapeSqlValue(objVenueFeedback.AuthorInteractionType));
                strSQL = strSQL.Replace("%IS_DELETED%", BitValue(objVenueFeedback.IsDeleted));
                strSQL = strSQL.Replace("%UNIQUE_KEY%", EscapeSqlValue(objVenueFeedback.UniqueKey));
                strSQL = strSQL.Replace("%TIME_STAMP%", objVenueFeedback.TimeStamp.ToString("s"));
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare venue feedback done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare venue feedback \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        public void InsertOrUpdateFoursquareVenueDetails(string newQueriesFilePath, DBAccess objDataAccess, VenueDetails objVenue)
        {
            try
            {
                objVenue.TimeStamp = DateTime.Now;
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_FS_VENUE");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", EscapeSqlValue(objVenue.AutoId));
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVenue.ScreenName));
                strSQL = strSQL.Replace("%RECEIVED_ID%", EscapeSqlValue(objVenue.ReceivedId));
                strSQL = strSQL.Replace("%FOURSQUARE_ID%", objVenue.FoursquareId.ToString());
                strSQL = strSQL.Replace("%CONTACT%", EscapeSqlValue(objVenue.Contact));
                strSQL = strSQL.Replace("%LATITUDE%", objVenue.Latitude.ToString(CultureInfo.InvariantCulture));
                strSQL = strSQL.Replace("%LONGITUDE%", objVenue.Longitude.ToString(CultureInfo.InvariantCulture));
                strSQL = strSQL.Replace("%COUNTRY%", EscapeSqlValue(objVenue.Country));
                strSQL = strSQL.Replace("%COUNTRY_CODE%", EscapeSqlValue(objVenue.CountryCode));
                strSQL = strSQL.Replace("%STATE%", EscapeSqlValue(objVenue.State));
                strSQL = strSQL.Replace("%CITY%", EscapeSqlValue(objVenue.City));
                strSQL = strSQL.Replace("%FORMATTED_ADDRESS%", EscapeSqlValue(objVenue.FormattedAddress));
                strSQL = strSQL.Replace("%URL%", EscapeSqlValue(objVenue.Url));
                strSQL = strSQL.Replace("%CATEGORIES_ID%", EscapeSqlValue(objVenue.CategoriesId));
                strSQL = strSQL.Replace("%CATEGORIES_NAME%", EscapeSqlValue(objVenue.CategoriesName));
                strSQL = strSQL.Replace("%CATEGORIES_PLURAL_NAME%", EscapeSqlValue(objVenue.CategoriesPluralName));
                strSQL = strSQL.Replace("%CATEGORIES_SHORT_NAME%", EscapeSqlValue(objVenue.CategoriesShortName));
                strSQL = strSQL.Replace("%CATEGORIES_ICON%", EscapeSqlValue(objVenue.CategoriesIcon));
                strSQL = strSQL.Replace("%VERIFIED%", BitValue(objVenue.Verified));
                strSQL = strSQL.Replace("%CHECKINS_COUNT%", objVenue.CheckinsCount.ToString());
                strSQL = strSQL.Replace("%USER_COUNT%", objVenue.UserCount.ToString());
                strSQL = strSQL.Replace("%TIP_COUNT%", objVenue.TipCount.ToString());
                strSQL = strSQL.Replace("%VISITS_COUNT%", objVenue.VisitsCount.ToString());
                strSQL = strSQL.Replace("%WEBSITE_URL%", EscapeSqlValue(objVenue.WebsiteUrl));
                strSQL = strSQL.Replace("%HOURS%", EscapeSqlValue(objVenue.Hours));
                strSQL = strSQL.Replace("%POPULAR%", EscapeSqlValue(objVenue.Popular));
                strSQL = strSQL.Replace("%PRICE_TIER%", objVenue.PriceTier.ToString());
                strSQL = strSQL.Replace("%PRICE_MESSAGE%", EscapeSqlValue(objVenue.PriceMessage));
                strSQL = strSQL.Replace("%PRICE_CURRENCY%", EscapeSqlValue(objVenue.PriceCurrency));
                strSQL = strSQL.Replace("%RATING%", objVenue.Rating.ToString(CultureInfo.InvariantCulture));
                strSQL = strSQL.Replace("%BEEN_HERE_COUNT%", objVenue.BeenHereCount.ToString());
                strSQL = strSQL.Replace("%SPECIALS_COUNT%", objVenue.SpecialsCount.ToString());
                strSQL = strSQL.Replace("%HERE_NOW_COUNT%", objVenue.HereNowCount.ToString());
                strSQL = strSQL.Replace("%CREATED_AT%", EscapeSqlValue(objVenue.CreatedAt));
                strSQL = strSQL.Replace("%TIPS_COUNT%", objVenue.TipsCount.ToString());
                strSQL = strSQL.Replace("%LISTED_COUNT%", objVenue.ListedCount.ToString());
                strSQL = strSQL.Replace("%TAGS%", EscapeSqlValue(objVenue.Tags));
                strSQL = strSQL.Replace("%SHORT_URL%", EscapeSqlValue(objVenue.ShortUrl));
                strSQL = strSQL.Replace("%PHOTOS_COUNT%", objVenue.PhotosCount.ToString());
                strSQL = strSQL.Replace("%LIKES_COUNT%", objVenue.LikesCount.ToString());
                strSQL = strSQL.Replace("%VENUE_LIKE%", BitValue(objVenue.VenueLike));
                strSQL = strSQL.Replace("%VENUE_DISLIKE%", BitValue(objVenue.VenueDislike));
                strSQL = strSQL.Replace("%FLAGS%", BitValue(objVenue.Flags));
                strSQL = strSQL.Replace("%IS_DELETED%", BitValue(objVenue.IsDeleted));
                strSQL = strSQL.Replace("%UNIQUE_KEY%", EscapeSqlValue(objVenue.UniqueKey));
                strSQL = strSQL.Replace("%TIME_STAMP%", objVenue.TimeStamp.ToString("s"));
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update Foursquare venue done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update Foursquare venue \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Saves a copy of the photo when appSettings PhysicalSave is "1" and returns IsProc: 1 saved
        /// (InternalUrl = the copy's path), 2 failed, 0 not saved (InternalUrl = PhotoUrl then).
        /// </summary>
        public int SavePhotoToServer(VenuePhotos objVenuePhoto)
        {
            int retVal = 0;
            string strdocPath = objVenuePhoto.PhotoUrl;
            try
            {
                if (objVenuePhoto.PhotoUrl != null && objVenuePhoto.PhotoUrl != string.Empty)
                {
                    if (System.Configuration.ConfigurationManager.AppSettings["PhysicalSave"] == "1")
                    {
                        ImageDraw objWIF = new ImageDraw();
                        byte[] photo = objWIF.GetPhoto(objVenuePhoto.PhotoUrl);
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
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Foursquare photo was not created \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
                //In case of any exception return original url and flag 2
                strdocPath = objVenuePhoto.PhotoUrl;
                retVal = 2;
                return retVal;
            }
            finally
            {
                objVenuePhoto.InternalUrl = strdocPath;
            }
        }
    }
}
