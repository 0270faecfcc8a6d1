/*
 * Turns a list of profile records into two outputs per record: a row insert that runs at once
 * through the shared DBAccess, and a filled-in criteria fragment appended to the string Save
 * returns. Save fills two query templates loaded from configuration by replacing %NAME%
 * placeholders one at a time. It takes the row key either from objMedia.Auto_ID or from GetAutoID,
 * and it sends the picture URL through DrawImage, which may store the image and record the outcome
 * in is_proc. Insert values get their quotes doubled by EscapeSqlText, while criteria values go
 * through TWFRNDSPost.ImpalaText instead. The records, the database access and the media object
 * must be set before Save runs, and the steps write to the ASP.NET request trace, so a live
 * HttpContext is needed.
 */
using OA.DB;
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;
using evmeNia;
using evmeNia.Classes;
using System.Data.SqlClient;

namespace midaLor.Classes.XmlObjects.Twitter
{
    public class TWDTLPostEX
    {
        /// <summary>
        /// Media object consulted in two places: Save reads its Auto_ID as the row key when called
        /// with 1, and DrawImage passes its ModuleID, Auto_ID and Screen_Name when photo saving is
        /// on. It must be non-null on those paths, or a NullReferenceException follows.
        /// </summary>
        private Media _objMedia;
        /// <summary>
        /// Outcome of the most recent DrawImage call that tried to store a photo: "1" when the
        /// stored URL came back, "2" when the result held "Image exception" and the original URL
        /// was kept. It stays as it was when photo saving is off, and Save puts a literal "0" into
        /// %IS_PROC% instead of this value.
        /// </summary>
        private string _is_proc;
        /// <summary>
        /// Database access the per-record insert runs through; Save calls ExecCommand on it once
        /// for each record in objRec.
        /// </summary>
        OA.DB.DBAccess _objDA;
        /// <summary>
        /// Records that Save walks in list order. Save rewrites several of their fields in place
        /// (encoded text, blank counts set to "0"), so the caller's objects are changed by the
        /// call.
        /// </summary>
        List<RECORD> _objRec;

        public Media objMedia
        {
            get
            {
                return this._objMedia;
            }
            set
            {
                this._objMedia = value;
            }
        }

        public string is_proc
        {
            get
            {
                return this._is_proc;
            }
            set
            {
                this._is_proc = value;
            }
        }

        public DBAccess objDA
        {
            get
            {
                return this._objDA;
            }
            set
            {
                this._objDA = value;
            }
        }
        public List<RECORD> objRec
        {
            get
            {
                return this._objRec;
            }
            set
            {
                this._objRec = value;
            }
        }

        /// <summary>
        /// Leaves every field null. objRec and objDA must be assigned through the properties before
        /// Save, because a foreach over a null list throws NullReferenceException.
        /// </summary>
        public TWDTLPostEX()
        {

        }

        /// <summary>
        /// Stores the three references as passed. The list is not copied, so Save's in-place edits
        /// to the records are visible to whoever built the list.
        /// </summary>
        public TWDTLPostEX(List<RECORD> objRec, DBAccess objDA, Media objMedia)
        {
            this.objDA = objDA;
            this.objRec = objRec;
            this.objMedia = objMedia;
        }
        
        /// <summary>
        /// ScreenNameExist picks the row key: 1 uses objMedia.Auto_ID, 2 looks one up per record
        /// with GetAutoID, and any other value leaves the key at "0". The return value joins the
        /// criteria fragments, each followed by a comma, so two records give "c1,c2," and an empty
        /// list gives "". A record whose criteria build throws is left out of the result, yet its
        /// insert is still attempted.
        /// </summary>
        public string Save(int ScreenNameExist)
        {
            
            // Declared outside the loop. With 2 it is replaced for every record; with any other
            // value it keeps its "0" for the whole call.
            string fID = "0";
            int i = 0;
            // Both templates come from the XML file named by the ImpalaQueriesFilePath setting and
            // are read once before the loop. criteria1 itself is never changed; each record copies
            // it into criteria2, so every record starts with fresh placeholders.
            string strCommand1 = Common.GetQueryFromXML(System.Configuration.ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "INSERT_TWITTER_DTL");
            string criteria1 = Common.GetQueryFromXML(System.Configuration.ConfigurationManager.AppSettings["ImpalaQueriesFilePath"], "CRITERIA_INSERT_TWITTER_DTL");
            string tw = "";
            // HttpContext.Current is null outside a web request, so these trace calls throw before
            // any record is handled when Save runs without one.
            HttpContext.Current.Trace.Warn("strCommand1", strCommand1);
            HttpContext.Current.Trace.Warn("criteria1", criteria1);

            foreach (RECORD obj in objRec)
            {
                Common objCommon = new Common();
                // Free-text fields are passed through EncodeFormFieldData only when they hold
                // text; null and "" are left as they are. The encoded value replaces the field on
                // the record itself, so running Save twice on the same list encodes it twice.
                if (obj.StatusText != null && obj.StatusText != "")
                    obj.StatusText = objCommon.EncodeFormFieldData(obj.StatusText);
                if (obj.Description != null && obj.Description != "")
                    obj.Description = objCommon.EncodeFormFieldData(obj.Description);
                if (obj.Name != "" && obj.Name != null)
                    obj.Name = objCommon.EncodeFormFieldData(obj.Name);
                // Count and ID fields that are empty strings become "0", so numeric placeholders
                // get a number. Null values are not changed here. EscapeSqlText returns them as
                // null, and String.Replace with a null replacement removes the placeholder,
                // leaving empty text in the insert.
                if (obj.StatusID != null && obj.StatusID == "")
                    obj.StatusID = "0";
                if (obj.FollowersCount != null && obj.FollowersCount == "")
                    obj.FollowersCount = "0";
                if (obj.FriendsCount != null && obj.FriendsCount == "")
                    obj.FriendsCount = "0";
                if (obj.ListedCount != null && obj.ListedCount == "")
                    obj.ListedCount = "0";
                if (obj.FavoritesCount != null && obj.FavoritesCount == "")
                    obj.FavoritesCount = "0";
                if (obj.StatusesCount != null && obj.StatusesCount == "")
                    obj.StatusesCount = "0";
                if (obj.RetweetedStatusCount != null && obj.RetweetedStatusCount == "")
                    obj.RetweetedStatusCount = "0";
                if (obj.StatusFavoriteCount != null && obj.StatusFavoriteCount == "")
                    obj.StatusFavoriteCount = "0";

                if (obj.Location != null && obj.Location != "")
                    obj.Location = objCommon.EncodeFormFieldData(obj.Location);

                // Looks up the key for each record from its screen name, name and description,
                // with the fixed module "2", the user ID "crawler" and the mbrID_Range setting.
                // When the lookup finds no row or fails, the record is written with key "0".
                if (ScreenNameExist == 2)
                    fID = GetAutoID(obj.ScreenName, "2", obj.Name, obj.Description, "crawler", System.Configuration.ConfigurationManager.AppSettings["mbrID_Range"]);
                
                string[] temp1Date = null;
                string[] temp2Date = null;

                // Splits on single spaces: the first token is the date and the second is the time,
                // e.g. "25/12/2020 14:30:00" becomes ["25/12/2020", "14:30:00"].
                if (obj.CreatedAt != "" && obj.CreatedAt != null)
                    temp1Date = obj.CreatedAt.Split(' ');

                if (obj.StatusCreatedAt != "" && obj.StatusCreatedAt != null)
                    temp2Date = obj.StatusCreatedAt.Split(' ');

                string actDate1 = "";
                string actDate2 = "";
                string[] formatString = { "MM/dd/yyyy" };
                // Reads day-first dates with the invariant culture and rewrites them month-first,
                // e.g. "25/12/2020" becomes "12/25/2020". When CreatedAt is null or empty,
                // temp1Date stays null and indexing it throws into the catch, so the status date
                // is dropped too even if it was present. A token in any other shape, such as
                // "2020-12-25", also lands in the catch.
                try
                {
                    actDate1 = DateTime.ParseExact(temp1Date[0], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    // The status date is optional: it is parsed only when StatusCreatedAt had
                    // text, and otherwise actDate2 stays "".
                    if (temp2Date != null)
                        actDate2 = DateTime.ParseExact(temp2Date[0], "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    // A failure in either parse clears both dates, so one bad value removes the
                    // other date as well.
                    actDate1 = "";
                    actDate2 = "";
                }


                // The insert template is fetched again for every record, so each record's
                // substitutions start from an untouched copy.
                string strCommand2 = CONF.GetQueryFromXML("INSERT_TW_DTL_EX");
                string strCommand3 = CONF.GetQueryFromXML("UPDATE_TWITTER_FLSCR");
                strCommand3 = strCommand3.Replace("%TW_ACCOUNT_SCREEN%", obj.ScreenName);
                strCommand3 = strCommand3.Replace("%TW_ACCOUNT_NBR%", obj.UserID);
                strCommand3 = strCommand3.Replace("%AUTO_ID%", fID);
                string strCommand4 = CONF.GetQueryFromXML("INSERT_SM_PROFILE_PRIOR");
                strCommand4 = strCommand4.Replace("%FT_LIVE%", CONF.APP_FTDB_SCHEMA);
                strCommand4 = strCommand4.Replace("%AUTO_ID%", fID);
                strCommand4 = strCommand4.Replace("%TIME_STAMP%", System.DateTime.Now.ToString());
                // The numbered trace markers after each replacement show in the request trace how
                // far substitution got before an exception. The catch below records that exception
                // and moves on to the insert.
                try
                {
                    HttpContext.Current.Trace.Warn("obj.ScreenName", obj.ScreenName);
                    HttpContext.Current.Trace.Warn("1");
                    // The schema placeholder comes from configuration, so the same template can
                    // target the schema named in CONF.APP_FTSM_SCHEMA.
                    strCommand2 = strCommand2.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                    HttpContext.Current.Trace.Warn("2");
                    // Same key rule as criteria2 below. Both outputs for a record must carry the
                    // same key.
                    if (ScreenNameExist == 1)
                        strCommand2 = strCommand2.Replace("%AUTO_ID%", objMedia.Auto_ID);
                    else
                        strCommand2 = strCommand2.Replace("%AUTO_ID%", fID);
                    HttpContext.Current.Trace.Warn("3");
                    // Doubles each single quote, which is how a quote is written inside a SQL
                    // string literal, e.g. "O'Neil" becomes "O''Neil".
                    strCommand2 = strCommand2.Replace("%TW_ID%", EscapeSqlText(obj.ScreenName));
                    HttpContext.Current.Trace.Warn("4");
                    strCommand2 = strCommand2.Replace("%TW_USER_ID%", EscapeSqlText(obj.UserID));
                    HttpContext.Current.Trace.Warn("5");
                    strCommand2 = strCommand2.Replace("%USER_NAME%", obj.Name);
                    HttpContext.Current.Trace.Warn("6");
                    strCommand2 = strCommand2.Replace("%DESCR%", obj.Description);
                    HttpContext.Current.Trace.Warn("7");
                    // DrawImage may download and store the picture and returns either the stored
                    // URL or the original. It is called again for the criteria below, so when
                    // photo saving is on the photo is fetched and stored twice per record.
                    strCommand2 = strCommand2.Replace("%PICTURE_URL%", EscapeSqlText(DrawImage(obj.ProfileImageUrl)));
                    HttpContext.Current.Trace.Warn("8");
                    strCommand2 = strCommand2.Replace("%LOCATION%", obj.Location);
                    HttpContext.Current.Trace.Warn("9");
                    strCommand2 = strCommand2.Replace("%URL%", EscapeSqlText(obj.Url));
                    HttpContext.Current.Trace.Warn("10");


                    // A parsed creation date fills both the date and the time placeholders. If
                    // CreatedAt had no space, temp1Date has one element, and temp1Date[1] throws
                    // IndexOutOfRangeException into the catch.
                    if (actDate1 != "" && actDate1 != null)
                    {
                        strCommand2 = strCommand2.Replace("%CREATED_AT%", actDate1);
                        strCommand2 = strCommand2.Replace("%CREATED_TIME%", EscapeSqlText(temp1Date[1]));
                    }
                    else
                    {
                        // With no date, the placeholder together with its surrounding single
                        // quotes becomes a bare NULL. This only matches where the template writes
                        // the placeholder as '%CREATED_AT%'; an unquoted placeholder would stay in
                        // the text.
                        strCommand2 = strCommand2.Replace("'%CREATED_AT%'", "NULL");
                        strCommand2 = strCommand2.Replace("'%CREATED_TIME%'", "NULL");

                    }
                    HttpContext.Current.Trace.Warn("11");
                    strCommand2 = strCommand2.Replace("%TIMEZONE%", EscapeSqlText(obj.TimeZone));
                    HttpContext.Current.Trace.Warn("12");
                    strCommand2 = strCommand2.Replace("%FOLLOWERS_COUNT%", EscapeSqlText(obj.FollowersCount));
                    HttpContext.Current.Trace.Warn("13");
                    strCommand2 = strCommand2.Replace("%FOLLOWING_COUNT%", EscapeSqlText(obj.FriendsCount));
                    HttpContext.Current.Trace.Warn("14");
                    strCommand2 = strCommand2.Replace("%TWEETS_COUNT%", EscapeSqlText(obj.StatusesCount));
                    HttpContext.Current.Trace.Warn("15");
                    strCommand2 = strCommand2.Replace("%LISTED_COUNT%", EscapeSqlText(obj.ListedCount));
                    HttpContext.Current.Trace.Warn("16");
                    strCommand2 = strCommand2.Replace("%FAVORITES_COUNT%", EscapeSqlText(obj.FavoritesCount));
                    HttpContext.Current.Trace.Warn("17");
                    // Flags compare the upper-cased text with "TRUE", so "true" and "True" give
                    // "1" and anything else, including "", gives "0". A null flag throws
                    // NullReferenceException, which ends the substitution in the catch.
                    strCommand2 = strCommand2.Replace("%VERIFIED%", obj.Verified.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("18");
                    strCommand2 = strCommand2.Replace("%PROTECTED%", obj.Protected.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("19");
                    strCommand2 = strCommand2.Replace("%STATUS%", obj.StatusText);
                    HttpContext.Current.Trace.Warn("20");
                    strCommand2 = strCommand2.Replace("%INT_URL%", EscapeSqlText(obj.ProfileImageUrl));
                    HttpContext.Current.Trace.Warn("21");
                    strCommand2 = strCommand2.Replace("%IS_PROC%", "0");
                    HttpContext.Current.Trace.Warn("22");
                    // DateTime.Now.ToString() uses the server's local time and current culture
                    // format, so the timestamp text depends on server settings.
                    strCommand2 = strCommand2.Replace("%TIME_STAMP%", System.DateTime.Now.ToString());
                    HttpContext.Current.Trace.Warn("23");
                    strCommand2 = strCommand2.Replace("%UTC_OFFSET%", EscapeSqlText(obj.UtcOffset));
                    HttpContext.Current.Trace.Warn("24");
                    strCommand2 = strCommand2.Replace("%GEO_ENABLED%", obj.GeoEnabled.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("25");
                    strCommand2 = strCommand2.Replace("%PICTURE_URL_HTTPS%", EscapeSqlText(obj.ProfileImageUrlHttps));
                    HttpContext.Current.Trace.Warn("26");
                    strCommand2 = strCommand2.Replace("%BACK_COLOR%", EscapeSqlText(obj.ProfileBackgroundColor));
                    HttpContext.Current.Trace.Warn("27");
                    strCommand2 = strCommand2.Replace("%BACK_IMG%", EscapeSqlText(obj.ProfileBackgroundImageUrl));
                    HttpContext.Current.Trace.Warn("28");
                    strCommand2 = strCommand2.Replace("%BACK_IMG_HTTPS%", EscapeSqlText(obj.ProfileBackgroundImageUrlHttps));
                    HttpContext.Current.Trace.Warn("29");
                    strCommand2 = strCommand2.Replace("%BACK_TITLE%", EscapeSqlText(obj.ProfileBackgroundTile));
                    HttpContext.Current.Trace.Warn("30");
                    strCommand2 = strCommand2.Replace("%BANNER_URL%", EscapeSqlText(obj.ProfileBannerUrl));
                    HttpContext.Current.Trace.Warn("31");
                    strCommand2 = strCommand2.Replace("%LINK_COLOR%", EscapeSqlText(obj.ProfileLinkColor));
                    HttpContext.Current.Trace.Warn("32");
                    strCommand2 = strCommand2.Replace("%SIDEBAR_BCOLOR%", EscapeSqlText(obj.ProfileSidebarBorderColor));
                    HttpContext.Current.Trace.Warn("33");
                    strCommand2 = strCommand2.Replace("%SIDEBAR_FCOLOR%", EscapeSqlText(obj.ProfileSidebarFillColor));
                    HttpContext.Current.Trace.Warn("34");
                    strCommand2 = strCommand2.Replace("%TEXT_FCOLOR%", EscapeSqlText(obj.ProfileTextColor));
                    HttpContext.Current.Trace.Warn("35");
                    strCommand2 = strCommand2.Replace("%USE_BACK_IMG%", obj.ProfileUseBackgroundImage.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("36");
                    strCommand2 = strCommand2.Replace("%IS_DEF%", obj.DefaultProfile.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("37");
                    strCommand2 = strCommand2.Replace("%IS_DEF_IMG%", obj.DefaultProfileImage.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("38");
                    // "01/01/0001" is what DateTime.MinValue prints in MM/dd/yyyy, and also what a
                    // status date of 01/01/0001 parses to; either way it is treated as no date and
                    // becomes NULL.
                    if (actDate2 != "" && actDate2 != null && actDate2 != "01/01/0001")
                    {
                        strCommand2 = strCommand2.Replace("%STATUS_CREATED_AT%", actDate2);
                    }
                    else
                    {
                        strCommand2 = strCommand2.Replace("'%STATUS_CREATED_AT%'", "NULL");
                    }
                    HttpContext.Current.Trace.Warn("39");
                    strCommand2 = strCommand2.Replace("%STATUS_ID%", EscapeSqlText(obj.StatusID));
                    HttpContext.Current.Trace.Warn("40");

                    strCommand2 = strCommand2.Replace("%STATUS_TRUNCATED%", obj.StatusTruncated.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("41");

                    // When StatusSource.A is null, both source placeholders become empty text.
                    // StatusSource itself is dereferenced without a check and must be non-null.
                    if (obj.StatusSource.A != null)
                    {
                        strCommand2 = strCommand2.Replace("%STATUS_SRC_TEXT%", EscapeSqlText(obj.StatusSource.A.Text));
                        HttpContext.Current.Trace.Warn("42");
                        strCommand2 = strCommand2.Replace("%STATUS_SRC_URL%", EscapeSqlText(obj.StatusSource.A.Href));
                    }
                    else
                    {
                        strCommand2 = strCommand2.Replace("%STATUS_SRC_TEXT%", "");
                        HttpContext.Current.Trace.Warn("42");
                        strCommand2 = strCommand2.Replace("%STATUS_SRC_URL%", "");
                    }

                    HttpContext.Current.Trace.Warn("43");
                    strCommand2 = strCommand2.Replace("%RETWEETED_STATUS_COUNT%", EscapeSqlText(obj.RetweetedStatusCount));
                    HttpContext.Current.Trace.Warn("44");
                    strCommand2 = strCommand2.Replace("%STATUS_FAV_COUNT%", EscapeSqlText(obj.StatusFavoriteCount));
                    HttpContext.Current.Trace.Warn("45");
                    strCommand2 = strCommand2.Replace("%STATUS_FAV%", obj.StatusFavorited.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("46");
                    strCommand2 = strCommand2.Replace("%STATUS_RET%", obj.StatusRetweeted.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("47");
                    strCommand2 = strCommand2.Replace("%STATUS_LANG%", EscapeSqlText(obj.StatusLang));
                    HttpContext.Current.Trace.Warn("48");
                    // The coordinates and place objects are dereferenced directly, so a null one
                    // throws into the catch and leaves the remaining placeholders unfilled.
                    strCommand2 = strCommand2.Replace("%STATUS_LON%", EscapeSqlText(obj.StatusCoordinates.Longitude));
                    strCommand2 = strCommand2.Replace("%STATUS_LAT%", EscapeSqlText(obj.StatusCoordinates.Latitude));
                    strCommand2 = strCommand2.Replace("%STATUS_TYPE%", EscapeSqlText(obj.StatusCoordinates.Type));
                    strCommand2 = strCommand2.Replace("%STATUS_COUNTRY%", EscapeSqlText(obj.StatusPlace.Country));
                    strCommand2 = strCommand2.Replace("%STATUS_COUNTRY_CODE%", EscapeSqlText(obj.StatusPlace.CountryCode));
                    strCommand2 = strCommand2.Replace("%STATUS_FULL_NAME%", EscapeSqlText(obj.StatusPlace.FullName));
                    strCommand2 = strCommand2.Replace("%STATUS_NAME%", EscapeSqlText(obj.StatusPlace.Name));
                    strCommand2 = strCommand2.Replace("%STATUS_PLACE_TYPE%", EscapeSqlText(obj.StatusPlace.PlaceType));
                    strCommand2 = strCommand2.Replace("%STATUS_PLACE_URL%", EscapeSqlText(obj.StatusPlace.Url));
                    strCommand2 = strCommand2.Replace("%STATUS_PLACE_ID%", EscapeSqlText(obj.StatusPlace.ID));
                    strCommand2 = strCommand2.Replace("%FLWG%", obj.Following.ToUpper() == "TRUE" ? "1" : "0");
                    strCommand2 = strCommand2.Replace("%FLWG_REQ_SENT%", obj.FollowRequestSent.ToUpper() == "TRUE" ? "1" : "0");
                    strCommand2 = strCommand2.Replace("%NOTIFICATIONS%", obj.Notifications.ToUpper() == "TRUE" ? "1" : "0");
                    strCommand2 = strCommand2.Replace("%IN_REPLY_STATUS_ID%", EscapeSqlText(obj.InReplyToStatusID));
                    strCommand2 = strCommand2.Replace("%IN_REPLY_STATUS_STRID%", EscapeSqlText(obj.InReplyToStatusIDStr));
                    strCommand2 = strCommand2.Replace("%IN_REPLY_USER_ID%", EscapeSqlText(obj.InReplyToUserID));
                    strCommand2 = strCommand2.Replace("%IN_REPLY_USER_STRID%", EscapeSqlText(obj.InReplyToUserIDStr));
                    strCommand2 = strCommand2.Replace("%IN_REPLY_SCREEN%", EscapeSqlText(obj.InReplyToScreenName));
                    strCommand2 = strCommand2.Replace("%CONTRIBUTORS%", EscapeSqlText(obj.Contributors));
                    strCommand2 = strCommand2.Replace("%CONTRIBUTORS_ENABLED%", obj.ContributorsEnabled.ToUpper() == "TRUE" ? "1" : "0");
                    strCommand2 = strCommand2.Replace("%IS_TRANSLATOR%", obj.IsTranslator.ToUpper() == "TRUE" ? "1" : "0");
                    strCommand2 = strCommand2.Replace("%IS_TRANSLATOR_ENABLED%", obj.IsTranslationEnabled.ToUpper() == "TRUE" ? "1" : "0");
                    strCommand2 = strCommand2.Replace("%LANG%", EscapeSqlText(obj.Lang));

                    // The criteria fragment repeats the insert's placeholders with the same
                    // values. A placeholder added to one template needs a matching Replace in both
                    // blocks.
                    string criteria2 = criteria1;
                    if (ScreenNameExist == 1)
                        criteria2 = criteria2.Replace("%AUTO_ID%", objMedia.Auto_ID);
                    else
                        criteria2 = criteria2.Replace("%AUTO_ID%", fID);

                    HttpContext.Current.Trace.Warn("3");
                    // Values here go through TWFRNDSPost.ImpalaText rather than EscapeSqlText; the
                    // flags, dates and encoded text use the same rules as the insert.
                    criteria2 = criteria2.Replace("%TW_ID%", TWFRNDSPost.ImpalaText(obj.ScreenName));
                    HttpContext.Current.Trace.Warn("4");
                    criteria2 = criteria2.Replace("%TW_USER_ID%", TWFRNDSPost.ImpalaText(obj.UserID));
                    HttpContext.Current.Trace.Warn("5");
                    criteria2 = criteria2.Replace("%USER_NAME%", obj.Name);
                    HttpContext.Current.Trace.Warn("6");
                    criteria2 = criteria2.Replace("%DESCR%", obj.Description);
                    HttpContext.Current.Trace.Warn("7");
                    criteria2 = criteria2.Replace("%PICTURE_URL%", TWFRNDSPost.ImpalaText(DrawImage(obj.ProfileImageUrl)));
                    HttpContext.Current.Trace.Warn("8");
                    criteria2 = criteria2.Replace("%LOCATION%", obj.Location);
                    HttpContext.Current.Trace.Warn("9");
                    criteria2 = criteria2.Replace("%URL%", TWFRNDSPost.ImpalaText(obj.Url));
                    HttpContext.Current.Trace.Warn("10");


                    if (actDate1 != "" && actDate1 != null)
                    {
                        criteria2 = criteria2.Replace("%CREATED_AT%", actDate1);
                        criteria2 = criteria2.Replace("%CREATED_TIME%", TWFRNDSPost.ImpalaText(temp1Date[1]));
                    }
                    else
                    {
                        criteria2 = criteria2.Replace("'%CREATED_AT%'", "NULL");
                        criteria2 = criteria2.Replace("'%CREATED_TIME%'", "NULL");

                    }
                    HttpContext.Current.Trace.Warn("11");
                    criteria2 = criteria2.Replace("%TIMEZONE%", TWFRNDSPost.ImpalaText(obj.TimeZone));
                    HttpContext.Current.Trace.Warn("12");
                    criteria2 = criteria2.Replace("%FOLLOWERS_COUNT%", TWFRNDSPost.ImpalaText(obj.FollowersCount));
                    HttpContext.Current.Trace.Warn("13");
                    criteria2 = criteria2.Replace("%FOLLOWING_COUNT%", TWFRNDSPost.ImpalaText(obj.FriendsCount));
                    HttpContext.Current.Trace.Warn("14");
                    criteria2 = criteria2.Replace("%TWEETS_COUNT%", TWFRNDSPost.ImpalaText(obj.StatusesCount));
                    HttpContext.Current.Trace.Warn("15");
                    criteria2 = criteria2.Replace("%LISTED_COUNT%", TWFRNDSPost.ImpalaText(obj.ListedCount));
                    HttpContext.Current.Trace.Warn("16");
                    criteria2 = criteria2.Replace("%FAVORITES_COUNT%", TWFRNDSPost.ImpalaText(obj.FavoritesCount));
                    HttpContext.Current.Trace.Warn("17");
                    criteria2 = criteria2.Replace("%VERIFIED%", obj.Verified.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("18");
                    criteria2 = criteria2.Replace("%PROTECTED%", obj.Protected.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("19");
                    criteria2 = criteria2.Replace("%STATUS%", obj.StatusText);
                    HttpContext.Current.Trace.Warn("20");
                    criteria2 = criteria2.Replace("%INT_URL%", TWFRNDSPost.ImpalaText(obj.ProfileImageUrl));
                    HttpContext.Current.Trace.Warn("21");
                    criteria2 = criteria2.Replace("%IS_PROC%", "0");
                    HttpContext.Current.Trace.Warn("22");
                    // A separate DateTime.Now call, so this timestamp can differ slightly from the
                    // one in the insert.
                    criteria2 = criteria2.Replace("%TIME_STAMP%", System.DateTime.Now.ToString());
                    HttpContext.Current.Trace.Warn("23");
                    criteria2 = criteria2.Replace("%UTC_OFFSET%", TWFRNDSPost.ImpalaText(obj.UtcOffset));
                    HttpContext.Current.Trace.Warn("24");
                    criteria2 = criteria2.Replace("%GEO_ENABLED%", obj.GeoEnabled.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("25");
                    criteria2 = criteria2.Replace("%PICTURE_URL_HTTPS%", TWFRNDSPost.ImpalaText(obj.ProfileImageUrlHttps));
                    HttpContext.Current.Trace.Warn("26");
                    criteria2 = criteria2.Replace("%BACK_COLOR%", TWFRNDSPost.ImpalaText(obj.ProfileBackgroundColor));
                    HttpContext.Current.Trace.Warn("27");
                    criteria2 = criteria2.Replace("%BACK_IMG%", TWFRNDSPost.ImpalaText(obj.ProfileBackgroundImageUrl));
                    HttpContext.Current.Trace.Warn("28");
                    criteria2 = criteria2.Replace("%BACK_IMG_HTTPS%", TWFRNDSPost.ImpalaText(obj.ProfileBackgroundImageUrlHttps));
                    HttpContext.Current.Trace.Warn("29");
                    criteria2 = criteria2.Replace("%BACK_TITLE%", TWFRNDSPost.ImpalaText(obj.ProfileBackgroundTile));
                    HttpContext.Current.Trace.Warn("30");
                    criteria2 = criteria2.Replace("%BANNER_URL%", TWFRNDSPost.ImpalaText(obj.ProfileBannerUrl));
                    HttpContext.Current.Trace.Warn("31");
                    criteria2 = criteria2.Replace("%LINK_COLOR%", TWFRNDSPost.ImpalaText(obj.ProfileLinkColor));
                    HttpContext.Current.Trace.Warn("32");
                    criteria2 = criteria2.Replace("%SIDEBAR_BCOLOR%", TWFRNDSPost.ImpalaText(obj.ProfileSidebarBorderColor));
                    HttpContext.Current.Trace.Warn("33");
                    criteria2 = criteria2.Replace("%SIDEBAR_FCOLOR%", TWFRNDSPost.ImpalaText(obj.ProfileSidebarFillColor));
                    HttpContext.Current.Trace.Warn("34");
                    criteria2 = criteria2.Replace("%TEXT_FCOLOR%", TWFRNDSPost.ImpalaText(obj.ProfileTextColor));
                    HttpContext.Current.Trace.Warn("35");
                    criteria2 = criteria2.Replace("%USE_BACK_IMG%", obj.ProfileUseBackgroundImage.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("36");
                    criteria2 = criteria2.Replace("%IS_DEF%", obj.DefaultProfile.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("37");
                    criteria2 = criteria2.Replace("%IS_DEF_IMG%", obj.DefaultProfileImage.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("38");
                    // Same no-date rule as the insert: an empty or minimum status date turns the
                    // quoted placeholder into NULL.
                    if (actDate2 != "" && actDate2 != null && actDate2 != "01/01/0001")
                    {
                        criteria2 = criteria2.Replace("%STATUS_CREATED_AT%", actDate2);
                    }
                    else
                    {
                        criteria2 = criteria2.Replace("'%STATUS_CREATED_AT%'", "NULL");
                    }
                    HttpContext.Current.Trace.Warn("39");
                    criteria2 = criteria2.Replace("%STATUS_ID%", TWFRNDSPost.ImpalaText(obj.StatusID));
                    HttpContext.Current.Trace.Warn("40");
                    criteria2 = criteria2.Replace("%STATUS_TRUNCATED%", obj.StatusTruncated.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("41");

                    if (obj.StatusSource.A != null)
                    {
                        criteria2 = criteria2.Replace("%STATUS_SRC_TEXT%", TWFRNDSPost.ImpalaText(obj.StatusSource.A.Text));
                        HttpContext.Current.Trace.Warn("42");
                        criteria2 = criteria2.Replace("%STATUS_SRC_URL%", TWFRNDSPost.ImpalaText(obj.StatusSource.A.Href));
                    }
                    else
                    {
                        criteria2 = criteria2.Replace("%STATUS_SRC_TEXT%", "");
                        HttpContext.Current.Trace.Warn("42");
                        criteria2 = criteria2.Replace("%STATUS_SRC_URL%", "");
                    }

                    HttpContext.Current.Trace.Warn("43");
                    criteria2 = criteria2.Replace("%RETWEETED_STATUS_COUNT%", TWFRNDSPost.ImpalaText(obj.RetweetedStatusCount));
                    HttpContext.Current.Trace.Warn("44");
                    criteria2 = criteria2.Replace("%STATUS_FAV_COUNT%", TWFRNDSPost.ImpalaText(obj.StatusFavoriteCount));
                    HttpContext.Current.Trace.Warn("45");
                    criteria2 = criteria2.Replace("%STATUS_FAV%", obj.StatusFavorited.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("46");
                    criteria2 = criteria2.Replace("%STATUS_RET%", obj.StatusRetweeted.ToUpper() == "TRUE" ? "1" : "0");
                    HttpContext.Current.Trace.Warn("47");
                    criteria2 = criteria2.Replace("%STATUS_LANG%", TWFRNDSPost.ImpalaText(obj.StatusLang));
                    HttpContext.Current.Trace.Warn("48");
                    criteria2 = criteria2.Replace("%STATUS_LON%", TWFRNDSPost.ImpalaText(obj.StatusCoordinates.Longitude));
                    criteria2 = criteria2.Replace("%STATUS_LAT%", TWFRNDSPost.ImpalaText(obj.StatusCoordinates.Latitude));
                    criteria2 = criteria2.Replace("%STATUS_TYPE%", TWFRNDSPost.ImpalaText(obj.StatusCoordinates.Type));
                    criteria2 = criteria2.Replace("%STATUS_COUNTRY%", TWFRNDSPost.ImpalaText(obj.StatusPlace.Country));
                    criteria2 = criteria2.Replace("%STATUS_COUNTRY_CODE%", TWFRNDSPost.ImpalaText(obj.StatusPlace.CountryCode));
                    criteria2 = criteria2.Replace("%STATUS_FULL_NAME%", TWFRNDSPost.ImpalaText(obj.StatusPlace.FullName));
                    criteria2 = criteria2.Replace("%STATUS_NAME%", TWFRNDSPost.ImpalaText(obj.StatusPlace.Name));
                    criteria2 = criteria2.Replace("%STATUS_PLACE_TYPE%", TWFRNDSPost.ImpalaText(obj.StatusPlace.PlaceType));
                    criteria2 = criteria2.Replace("%STATUS_PLACE_URL%", TWFRNDSPost.ImpalaText(obj.StatusPlace.Url));
                    criteria2 = criteria2.Replace("%STATUS_PLACE_ID%", TWFRNDSPost.ImpalaText(obj.StatusPlace.ID));
                    criteria2 = criteria2.Replace("%FLWG%", obj.Following.ToUpper() == "TRUE" ? "1" : "0");
                    criteria2 = criteria2.Replace("%FLWG_REQ_SENT%", obj.FollowRequestSent.ToUpper() == "TRUE" ? "1" : "0");
                    criteria2 = criteria2.Replace("%NOTIFICATIONS%", obj.Notifications.ToUpper() == "TRUE" ? "1" : "0");
                    criteria2 = criteria2.Replace("%IN_REPLY_STATUS_ID%", TWFRNDSPost.ImpalaText(obj.InReplyToStatusID));
                    criteria2 = criteria2.Replace("%IN_REPLY_STATUS_STRID%", TWFRNDSPost.ImpalaText(obj.InReplyToStatusIDStr));
                    criteria2 = criteria2.Replace("%IN_REPLY_USER_ID%", TWFRNDSPost.ImpalaText(obj.InReplyToUserID));
                    criteria2 = criteria2.Replace("%IN_REPLY_USER_STRID%", TWFRNDSPost.ImpalaText(obj.InReplyToUserIDStr));
                    criteria2 = criteria2.Replace("%IN_REPLY_SCREEN%", TWFRNDSPost.ImpalaText(obj.InReplyToScreenName));
                    criteria2 = criteria2.Replace("%CONTRIBUTORS%", TWFRNDSPost.ImpalaText(obj.Contributors));
                    criteria2 = criteria2.Replace("%CONTRIBUTORS_ENABLED%", obj.ContributorsEnabled.ToUpper() == "TRUE" ? "1" : "0");
                    criteria2 = criteria2.Replace("%IS_TRANSLATOR%", obj.IsTranslator.ToUpper() == "TRUE" ? "1" : "0");
                    criteria2 = criteria2.Replace("%IS_TRANSLATOR_ENABLED%", obj.IsTranslationEnabled.ToUpper() == "TRUE" ? "1" : "0");
                    criteria2 = criteria2.Replace("%LANG%", TWFRNDSPost.ImpalaText(obj.Lang));

                    // Reached only when every criteria substitution succeeded. The trailing comma
                    // is added per record, so the returned string always ends with one when it is
                    // not empty.
                    strCommand1 = strCommand1 + criteria2 + ",";
                    tw = tw + criteria2 + ",";
                    i = i + 1;
                }
                catch (Exception excp)
                {
                    HttpContext.Current.Trace.Warn("e", excp.ToString());
                }

                // The insert runs in its own try after the substitution block, so it is attempted
                // even when that block threw, using whatever replacements were done by then. A
                // database error is traced and the loop continues with the next record.
                try
                {
                    objDA.ExecCommand(strCommand2);
                    // Traced only after ExecCommand returns, so a command that failed shows up in
                    // the trace only through its exception.
                    HttpContext.Current.Trace.Warn(strCommand2);
                }
                catch (Exception excp)
                {
                    HttpContext.Current.Trace.Warn("e", excp.ToString());
                }
            }


            return tw;
        }

        /// <summary>
        /// When CONF.APP_PHOTO_SAVE is "1", fetches the picture bytes with GetPhoto and stores them
        /// with SavePhotoByte, using objMedia for the module, key and screen name. A result
        /// containing "Image exception" counts as failure: the original URL is returned and is_proc
        /// becomes "2". Any other result is returned with is_proc "1". When the setting is anything
        /// else, the URL passes through unchanged and is_proc is not touched.
        /// </summary>
        public string DrawImage(string picture)
        {
            ImageDraw imageDraw = new ImageDraw();
            string imgURL;
            if (CONF.APP_PHOTO_SAVE == "1")
            {
                byte[] advImage = null;
                advImage = imageDraw.GetPhoto(picture);
                imgURL = imageDraw.SavePhotoByte(objMedia.ModuleID, advImage, objMedia.Auto_ID, objMedia.Screen_Name);

                // The branch below sets is_proc again in both cases, so the final value depends
                // only on whether the result contains "Image exception". An empty result therefore
                // ends with "1", and "" is returned.
                is_proc = (imgURL != "" ? "1" : "2");
                if (imgURL.Contains("Image exception"))
                {
                    is_proc = "2";
                    imgURL = picture;
                }
                else
                {
                    is_proc = "1";
                }
            }
            else
                imgURL = picture;
            return (imgURL);
        }

        /// <summary>
        /// Finds the key for a profile by running the GET_SM_DATA_AUTO_ID query, filled with the
        /// screen name, module, a first and last name split from fullName, the bio, the user ID and
        /// the range. It returns the first column of the last row read, or "0" when there is no row
        /// or the query throws.
        /// </summary>
        public string GetAutoID(string ScreenName, string module, string fullName, string bio, string user_ID, string range_id)
        {
            string strSQL = "";
            string autoID = "";
            DBReader reader = null;
            int connNO = 1;
            string strConn = System.Configuration.ConfigurationManager.AppSettings["FTUsersConnectionString"];
            // int.Parse runs outside the try, so a missing or non-numeric HOME_CACHE setting
            // throws to the caller instead of giving "0". The parsed number is passed to DBReader
            // as the cache time.
            double dblCacheTime = int.Parse(System.Configuration.ConfigurationManager.AppSettings["HOME_CACHE"]);

            string first_name = "";
            string last_name = "";

            //Splitiing variables to match fname and lname in variant.
            if (fullName != "" && fullName != null)
            {
                if (fullName.Contains(" "))
                {
                    // The first token is the first name, e.g. "Ana Maria de Souza" gives "Ana".
                    string[] temp = fullName.Split(' ');
                    first_name = temp[0];
                    HttpContext.Current.Trace.Warn("fname: " + first_name);
                    
                    string templastname = "";
                    // The remaining tokens are joined back with single spaces, e.g. "Maria de
                    // Souza". Split on a double space yields an empty token, so "Ana  Lee" gives
                    // the last name " Lee" with a leading space.
                    for (int i = 1; i < temp.Length; i++)
                    {
                        if (i == temp.Length - 1)
                            templastname = templastname + temp[i];
                        else
                            templastname = templastname + temp[i] + " ";
                    }
                    last_name = templastname;
                    HttpContext.Current.Trace.Warn("lname: " + last_name);
                }
                else
                {
                    first_name = fullName;
                    HttpContext.Current.Trace.Warn("fname: " + first_name);
                }
            }

            // Traced again after both branches, so the trace shows the final split even for a
            // one-word name.
            HttpContext.Current.Trace.Warn("fname: " + first_name);
            HttpContext.Current.Trace.Warn("lname: " + last_name);

            strSQL = CONF.GetQueryFromXML("GET_SM_DATA_AUTO_ID");
            // The screen name, module, user ID and range get their quotes doubled; the name parts
            // and bio are inserted as given.
            strSQL = strSQL.Replace("%SCR%", EscapeSqlText(ScreenName));
            strSQL = strSQL.Replace("%MOD%", EscapeSqlText(module));
            strSQL = strSQL.Replace("%FNAME%", first_name);
            strSQL = strSQL.Replace("%LNAME%", last_name);
            strSQL = strSQL.Replace("%BIO%", bio);
            strSQL = strSQL.Replace("%USER_ID%", EscapeSqlText(user_ID));
            strSQL = strSQL.Replace("%RANGE_ID%", EscapeSqlText(range_id));
            // The doubled-percent placeholder becomes the SQL Server with(nolock) table hint,
            // which reads without taking shared locks and can return rows that are not yet
            // committed.
            strSQL = strSQL.Replace("%%WITHNO%%", " with(nolock)");
            HttpContext.Current.Trace.Warn("strSQL", strSQL);

            try
            {
                reader = new DBReader(connNO, strConn, false, strSQL, dblCacheTime, null);
                // Each row overwrites autoID, so the last row's first column wins, e.g. with three
                // rows the third row's value is returned. With no rows the result is "0".
                if (reader.Read())
                {
                    do
                    {
                        autoID = reader.GetString(0);
                    }
                    while (reader.Read());
                }
                else
                    autoID = "0";
            }
            catch (Exception excep)
            {
                // Any failure, including a connection or query error, gives "0", the same value as
                // no match, so the caller cannot tell the two apart.
                autoID = "0";
            }
            finally
            {
                // reader is still null when the DBReader constructor threw, so it is closed and
                // disposed only if it was created.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
            return autoID;
        }

        /// <summary>
        /// Returns null as null, which String.Replace then treats as removing the placeholder.
        /// Otherwise it doubles every single quote, e.g. "it's" becomes "it''s".
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

    }
}
