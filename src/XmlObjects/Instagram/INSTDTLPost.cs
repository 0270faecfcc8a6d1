/*
 * Saves one Instagram account's profile snapshot as two rows, a details row and a counts row,
 * built from SQL templates loaded by name from configuration. Save first checks that the media's
 * screen name matches the account's user name. It then fills each template's %NAME% placeholders
 * with values whose single quotes are doubled, and runs the details insert before the counts
 * insert. While filling the details template it calls DrawImage, which may store the profile
 * picture locally and sets is_proc, so that call must come before %IS_PROC% is replaced.
 */
using OA.DB;
using System;
using System.Linq;
using System.Web;

namespace XmlObjects.Instagram
{
    public class INSTDTLPost
    {
        private evmeNia.Classes.Media _objMedia;
        /// <summary>
        /// Processing flag written into the details row: "1" when the picture was stored locally,
        /// "2" when storing failed; DrawImage leaves it untouched when photo saving is off.
        /// </summary>
        private string _is_proc;
        private DBAccess _objDA;
        private InstagramUserDetails _obj;


        public evmeNia.Classes.Media objMedia
        {
            get { return _objMedia; }
            set { _objMedia = value; }
        }

        public string is_proc
        {
            get { return _is_proc; }
            set { _is_proc = value; }
        }

        public DBAccess objDA
        {
            get { return _objDA; }
            set { _objDA = value; }
        }

        public InstagramUserDetails obj
        {
            get { return _obj; }
            set { _obj = value; }
        }

        public INSTDTLPost() { }

        public INSTDTLPost(InstagramUserDetails obj, DBAccess objDA, evmeNia.Classes.Media objMedia)
        {
            this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
        }

        /// <summary>
        /// Doubles each single quote so a value fits inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through, and String.Replace with a null replacement removes
        /// the placeholder.
        /// </summary>
        private static string Sql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public string Save()
        {
            // Both names are upper-cased, so 'Shop' matches 'SHOP'; a mismatch skips both inserts
            // and returns the account's user name, while success returns an empty string.
            if (objMedia.Screen_Name.ToUpper() == obj.USER_NAME.ToUpper())
            {
                string InsertQuery = evmeNia.Classes.CONF.GetQueryFromXML("INSERT_INST_DETAILS_DTL");
                InsertQuery = InsertQuery.Replace("%FTSM%", evmeNia.Classes.CONF.APP_FTSM_SCHEMA);
                InsertQuery = InsertQuery.Replace("%AUTO_ID%", Sql(objMedia.Auto_ID));
                InsertQuery = InsertQuery.Replace("%USER_NAME%", Sql(objMedia.Screen_Name));
                InsertQuery = InsertQuery.Replace("%User_ID%", Sql(obj.USER_ID));
                InsertQuery = InsertQuery.Replace("%FULL_NAME%", Sql(obj.FULL_NAME));
                // DrawImage runs here, before %IS_PROC% is filled below, because it sets is_proc
                // as a side effect.
                InsertQuery = InsertQuery.Replace("%PROF_PIC_URL%", Sql(DrawImage(obj.PROFILE_PICTURE_URL)));
                // GETDATE() goes in unquoted, so the database server stamps the row when the
                // statement executes.
                InsertQuery = InsertQuery.Replace("%TRAN_DATE%", "GETDATE()");
                InsertQuery = InsertQuery.Replace("%Type%", Sql(obj.INSTAGRAM_TYPE_ID));
                InsertQuery = InsertQuery.Replace("%WEBSITE%", Sql(obj.WEBSITE));
                InsertQuery = InsertQuery.Replace("%DESCR%", Sql(obj.DESCRIPTION));
                InsertQuery = InsertQuery.Replace("%INSTAGRAM_USER_ID%", Sql(obj.INSTAGRAM_USER_ID));
                InsertQuery = InsertQuery.Replace("%INSTAGRAM_ID%", Sql(obj.INSTAGRAM_ID));
                InsertQuery = InsertQuery.Replace("%MEDIA_COUNT%", Sql(obj.MEDIA_COUNT));
                InsertQuery = InsertQuery.Replace("%FOLLOWERS_COUNT%", Sql(obj.FOLLOWERS_COUNT));
                InsertQuery = InsertQuery.Replace("%FOLLOWING_COUNT%", Sql(obj.FOLLOWING_COUNT));
                InsertQuery = InsertQuery.Replace("%USERS_RECORD_ID%", "");
                InsertQuery = InsertQuery.Replace("%INT_URL%", Sql(obj.PROFILE_PICTURE_URL));
                InsertQuery = InsertQuery.Replace("%IS_PROC%", is_proc);
                
                // Trace output uses HttpContext.Current, so Save has to run inside an ASP.NET
                // request.
                HttpContext.Current.Trace.Warn("INSERT_INST_DETAILS_DTL ", InsertQuery);

                string InsertQuery2 = evmeNia.Classes.CONF.GetQueryFromXML("INSERT_INST_COUNT");

                InsertQuery2 = InsertQuery2.Replace("%FTSM%", evmeNia.Classes.CONF.APP_FTSM_SCHEMA);
                InsertQuery2 = InsertQuery2.Replace("%USER_ID%", Sql(obj.USER_ID));
                InsertQuery2 = InsertQuery2.Replace("%USER_NAME%", Sql(obj.FULL_NAME));
                InsertQuery2 = InsertQuery2.Replace("%TRAN_DATE%", "GETDATE()");
                InsertQuery2 = InsertQuery2.Replace("%AUTO_ID%", Sql(objMedia.Auto_ID));
                InsertQuery2 = InsertQuery2.Replace("%FLWR_COUNT%", Sql(obj.FOLLOWERS_COUNT));
                InsertQuery2 = InsertQuery2.Replace("%FLWG_COUNT%", Sql(obj.FOLLOWING_COUNT));
                InsertQuery2 = InsertQuery2.Replace("%MEDIA_COUNT%", Sql(obj.MEDIA_COUNT));
                 
                HttpContext.Current.Trace.Warn("INSERT_INST_COUNT " + InsertQuery2);

                // If this call throws, the counts insert below never executes.
                objDA.ExecCommand(InsertQuery);

                 
                HttpContext.Current.Trace.Warn("INSERT_INST_DETAILS_DTL DONE");

                objDA.ExecCommand(InsertQuery2);

                 
                HttpContext.Current.Trace.Warn("INSERT_INST_COUNT DONE");

                return "";
            }
            else
                return obj.USER_NAME;

        }

        /// <summary>
        /// Returns the value to store for the picture: with APP_PHOTO_SAVE equal to "1" it fetches
        /// the image bytes and saves them under the media's module, id and screen name; otherwise
        /// it returns the URL unchanged.
        /// </summary>
        public string DrawImage(string picture)
        {
            evmeNia.Classes.ImageDraw objImageDraw = new evmeNia.Classes.ImageDraw();
            string physicalImg;

            if (evmeNia.Classes.CONF.APP_PHOTO_SAVE == "1")
            {
                byte[] photo = null;

                photo = objImageDraw.GetPhoto(picture);
                physicalImg = objImageDraw.SavePhotoByte(objMedia.ModuleID, photo, objMedia.Auto_ID, objMedia.Screen_Name);

                is_proc = physicalImg != "" ? "1" : "2";

                // An empty result, or one containing "Image exception", counts as failure: is_proc
                // becomes "2" and the original URL is returned instead.
                if (physicalImg == "" || physicalImg.Contains("Image exception"))
                {
                    is_proc = "2";
                    physicalImg = picture;
                }
                else
                {
                    is_proc = "1";
                }
            }
            else
                physicalImg = picture;
            
               

            return physicalImg;
        }
    }
}
