/*
 * Writes one page profile row to the database from a PageDetails record and its Media context.
 * Save runs only when the media screen name matches the record's username. It then fills a query
 * template loaded through CONF, replacing each %...% placeholder with a field value whose single
 * quotes are doubled, and runs the result through objDA. DrawImage may download and store the
 * profile picture, and it sets is_proc, so the picture must be processed before %IS_PROC% is
 * filled. All three collaborators must be assigned before Save is called.
 */
using System;
using System.Linq;
using System.Web;
using OA.DB;
using evmeNia.Classes;
using System.Net.Mail;

namespace XmlObjects.Facebook
{
    public class FBDTLPost
    {
        Media _objMedia;
        public Media objMedia
        {
            get { return _objMedia; }
            set { _objMedia = value; }
        }
        /// <summary>
        /// Flag written into %IS_PROC%. DrawImage sets it to "1" when a picture is stored, or "2"
        /// when storing hit an image exception. When photo saving is off, it keeps whatever the
        /// caller set, and a null value makes the placeholder vanish from the query.
        /// </summary>
        string _is_proc;
        public string is_proc
        {
            get { return _is_proc; }
            set { _is_proc = value; }
        }
        DBAccess _objDA;
        public DBAccess objDA
        {
            get { return _objDA; }
            set { _objDA = value; }
        }
        PageDetails _obj;
        public PageDetails obj
        {
            get { return _obj; }
            set { _obj = value; }
        }

        /// <summary>
        /// Leaves all collaborators null, so they must be set through the properties before Save or
        /// DrawImage dereferences them.
        /// </summary>
        public FBDTLPost() { }

        public FBDTLPost(PageDetails obj, DBAccess objDA, Media objMedia)
        {
            this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
        }


        /// <summary>
        /// Returns an empty string after inserting, or the record's USERNAME when it differs from
        /// objMedia.Screen_Name ignoring case; for example, "MyPage" and "MYPAGE" match. Nothing is
        /// written on a mismatch, and a null on either name throws.
        /// </summary>
        public string Save()
        {
            if (objMedia.Screen_Name.ToUpper() == obj.USERNAME.ToUpper())
            {
                // Replacing a placeholder the template lacks changes nothing, and a null from
                // SqlSafe removes the placeholder entirely, as string.Replace does with a null
                // replacement.
                string _qry = CONF.GetQueryFromXML("INSERT_FB_DTL");
                _qry = _qry.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                _qry = _qry.Replace("%AUTO_ID%", SqlSafe(objMedia.Auto_ID));
                _qry = _qry.Replace("%PAGE_NAME%", SqlSafe(objMedia.Screen_Name));
                _qry = _qry.Replace("%FB_ID%", SqlSafe(obj.FACEBOOK_ID));
                _qry = _qry.Replace("%DATA_ID%", SqlSafe(obj.DATA_ID));
                _qry = _qry.Replace("%ABOUT%", SqlSafe(obj.ABOUT));
                _qry = _qry.Replace("%APP_ID%", SqlSafe(obj.APP_ID));
                _qry = _qry.Replace("%BIO%", SqlSafe(obj.BIO));
                _qry = _qry.Replace("%DOB%", SqlSafe(obj.BIRTH_DATE));
                _qry = _qry.Replace("%CHECKINS%", SqlSafe(obj.CHECKINS));
                _qry = _qry.Replace("%CATEGORY%", SqlSafe(obj.CATEGORY));
                _qry = _qry.Replace("%CAN_POST%", SqlSafe(obj.CAN_POST));
                _qry = _qry.Replace("%COVER_ID%", SqlSafe(obj.COVER_ID));
                _qry = _qry.Replace("%COVER_SOURCE%", SqlSafe(obj.COVER_SOURCE));
                _qry = _qry.Replace("%COVER_SET_Y%", SqlSafe(obj.COVER_OFFSET_Y));
                _qry = _qry.Replace("%COVER_SET_X%", SqlSafe(obj.COVER_OFFSET_X));
                _qry = _qry.Replace("%DESCRIPTION%", SqlSafe(obj.DESCRIPTION));
                _qry = _qry.Replace("%GENRE%", SqlSafe(obj.GENRE));
                _qry = _qry.Replace("%HAS_ADDED_APP%", SqlSafe(obj.HAS_ADDED_APP));
                _qry = _qry.Replace("%IS_COM_PAGE%", SqlSafe(obj.IS_COMMUNITY_PAGE));
                _qry = _qry.Replace("%IS_PUBLISHED%", SqlSafe(obj.IS_PUBLISHED));
                _qry = _qry.Replace("%LIKES%", SqlSafe(obj.LIKES));
                _qry = _qry.Replace("%LINK%", SqlSafe(obj.LINK));
                _qry = _qry.Replace("%STREET%", SqlSafe(obj.STREET));
                _qry = _qry.Replace("%CITY%", SqlSafe(obj.CITY));
                _qry = _qry.Replace("%STATE%", SqlSafe(obj.STATE));
                _qry = _qry.Replace("%COUNTRY%", SqlSafe(obj.COUNTRY));
                _qry = _qry.Replace("%LATITUDE%", SqlSafe(obj.LATITUDE));
                _qry = _qry.Replace("%LONGITUDE%", SqlSafe(obj.LONGITUDE));
                _qry = _qry.Replace("%NAME%", SqlSafe(obj.NAME));
                _qry = _qry.Replace("%TKG_ABT_COUNT%", SqlSafe(obj.TALKING_ABOUT_COUNT));
                _qry = _qry.Replace("%RECORD_LABEL%", SqlSafe(obj.RECORD_LABEL));
                _qry = _qry.Replace("%USERNAME%", SqlSafe(obj.USERNAME));
                _qry = _qry.Replace("%WEBSITE%", SqlSafe(obj.WEBSITE));
                _qry = _qry.Replace("%WERE_HERE_COUNT%", SqlSafe(obj.WERE_HERE_COUNT));
                _qry = _qry.Replace("%PERSONAL_INFO%", SqlSafe(obj.PERSONAL_INFO));
                _qry = _qry.Replace("%HOME_TOWN%", SqlSafe(obj.HOME_TOWN));
                _qry = _qry.Replace("%PRESENT_CONTACT%", SqlSafe(obj.PRESENT_CONTACT));
                _qry = _qry.Replace("%CURRENT_LOCATION%", SqlSafe(obj.CURRENT_LOCATION));
                _qry = _qry.Replace("%ZIP%", SqlSafe(obj.ZIP));
                // Inserted unquoted so the database evaluates GETDATE() when the statement runs.
                _qry = _qry.Replace("%TRAN_DATE%", "GETDATE()");
                // Calls DrawImage here, which may store the picture and sets is_proc; %IS_PROC%
                // below reads that flag, so this line must stay ahead of it.
                _qry = _qry.Replace("%PROF_PIC%", SqlSafe(DrawImage(obj.PICTURE)));
                _qry = _qry.Replace("%IS_SILHOUETTE%", SqlSafe(obj.IS_SILHOUETTE));
                _qry = _qry.Replace("%FIRST_NAME%", SqlSafe(obj.FIRST_NAME));
                _qry = _qry.Replace("%LAST_NAME%", SqlSafe(obj.LAST_NAME));
                _qry = _qry.Replace("%MIDDLE_NAME%", SqlSafe(obj.MIDDLE_NAME));
                _qry = _qry.Replace("%LOCAL%", SqlSafe(obj.LOCALE));
                _qry = _qry.Replace("%INSTALL_TYPE%", SqlSafe(obj.INSTALL_TYPE));
                _qry = _qry.Replace("%NAME_FORMAT%", SqlSafe(obj.NAME_FORMAT));
                _qry = _qry.Replace("%GENDER%", SqlSafe(obj.GENDER));
                _qry = _qry.Replace("%UPDATED_TIME%", SqlSafe(obj.UPDATED_TIME));
                _qry = _qry.Replace("%BAND_MEMBERS%", SqlSafe(obj.BAND_MEMBERS));
                _qry = _qry.Replace("%INFLUENCES%", SqlSafe(obj.INFLUENCES));
                _qry = _qry.Replace("%BAND_INTEREST%", SqlSafe(obj.BAND_INTEREST));
                _qry = _qry.Replace("%PERSONAL_INTEREST%", SqlSafe(obj.PERSONAL_INTEREST));
                _qry = _qry.Replace("%AFFILATION%", SqlSafe(obj.AFFILATION));
                _qry = _qry.Replace("%PHONE%", SqlSafe(obj.PHONE));
                _qry = _qry.Replace("%FOUNDED%", SqlSafe(obj.FOUNDED));
                _qry = _qry.Replace("%RELIGION%", SqlSafe(obj.RELIGION));
                _qry = _qry.Replace("%RELATIONSHIP_STATUS%", SqlSafe(obj.RELATIONSHIP_STATUS));
                _qry = _qry.Replace("%EMAIL%", SqlSafe(obj.EMAIL));
                _qry = _qry.Replace("%TIMEZONE%", SqlSafe(obj.TIMEZONE));
                _qry = _qry.Replace("%AWARDS%", SqlSafe(obj.AWARDS));
                _qry = _qry.Replace("%ARTISTS_WE_LIKE%", SqlSafe(obj.ARTISTS_WE_LIKE));
                _qry = _qry.Replace("%GENERAL_MANAGER%", SqlSafe(obj.GENERAL_MANAGER));
                _qry = _qry.Replace("%BOOKING_AGENT%", SqlSafe(obj.BOOKING_AGENT));

                // Keeps the original picture URL, since %PROF_PIC% may hold a stored file name
                // instead.
                _qry = _qry.Replace("%INT_URL%", SqlSafe(obj.PICTURE));
                _qry = _qry.Replace("%IS_PROC%", SqlSafe(is_proc));
                objDA.ExecCommand(_qry);
                return "";
            }
            else
                return obj.USERNAME;
        }        

        /// <summary>
        /// When APP_PHOTO_SAVE is "1", fetches the picture's bytes via ImageDraw and returns the
        /// name SavePhotoByte gives back, falling back to picture itself when that name contains
        /// "Image exception". Any other setting returns picture unchanged and leaves is_proc alone.
        /// </summary>
        public string DrawImage(string picture)
        {
            ImageDraw _img = new ImageDraw();
            string _filenm;
            if (CONF.APP_PHOTO_SAVE == "1")
            {
                byte[] barr = null;
                barr = _img.GetPhoto(picture);
                // The stored file is identified by the media module id, auto id and screen name.
                _filenm = _img.SavePhotoByte(objMedia.ModuleID, barr, objMedia.Auto_ID, objMedia.Screen_Name);
                is_proc = ((_filenm != "") ? "1" : "2");
                // A result containing "Image exception" marks a failed save: the flag becomes "2"
                // and the original URL is returned so the row still references a picture.
                if (_filenm.Contains("Image exception"))
                {
                    is_proc = "2";
                    _filenm = picture;
                }
                else
                {
                    is_proc = "1";
                }
            }
            else
                _filenm = picture;
            return _filenm;
        }

        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil and stays inside a quoted SQL
        /// literal; null passes through as null.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
