/*
 * Maps VK profile, wall, friend, community wall, album and photo objects onto database rows by
 * filling SQL templates and running them, and stores album photos locally. Each Insert/Update
 * method looks up a named query in the XML file at newQueriesFilePath and replaces its %NAME%
 * placeholders with field values. Text goes through EscapeSqlValue, while numbers and dates are
 * formatted directly, and the finished statement runs through the supplied DBAccess. Errors inside
 * each try are written to the ASP.NET trace and not rethrown, so a caller cannot tell from the
 * call whether a row was saved. SavePhotoToServer sets InternalUrl on a photo object, which
 * InsertOrUpdateVkProfileAlbumPhoto then writes to %INT_URL%, so it has to run first for the row
 * to carry the stored path.
 */
using evmeNia.Classes;
using midaLor.Classes.XmlObjects.VK;
using OA.DB;
using System;
using System.Reflection;
using System.Web;

namespace midaLor.BusinessLogicLayer
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; the instance is only used
    /// for GetType().Name in the error messages.
    /// </summary>
    public class VkBlo
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. Null comes back as null, and string.Replace with a null
        /// replacement removes the placeholder, so a missing field leaves an empty spot in the
        /// query text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rewrites BIRTH_DATE in place from day.month.year to month/day/year, then fills the
        /// INSERT_UPDATE_VK_USER template and executes it. The caller's objVkUser keeps the
        /// rewritten date even if the query later fails.
        /// </summary>
        public void InsertOrUpdateVkUserDetails(string newQueriesFilePath, DBAccess objDataAccess, Classes.XmlObjects.VK.SingleProfileDetails objVkUser)
        {
            // Sits outside the try block, so when HttpContext.Current is null this line throws to
            // the caller instead of being traced.
            HttpContext.Current.Trace.Warn("InsertOrUpdateVkUserDetails");
            try
            {
                if (objVkUser.BIRTH_DATE != null)
                {
                    try
                    {
                        // Exact parse with a one- or two-digit day and month and a four-digit
                        // year: 5.3.1990 is read as day 5, month 3 and rewritten as 3/5/1990.
                        // Invariant culture keeps both patterns fixed whatever the server culture
                        // is.
                        var date = DateTime.ParseExact(objVkUser.BIRTH_DATE, "d.M.yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        objVkUser.BIRTH_DATE = date.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        HttpContext.Current.Trace.Warn("BIRTH_DATE1", objVkUser.BIRTH_DATE);
                    }
                    catch (Exception exx)
                    {
                        // The parse failure is traced before the fallback runs, so the trace shows
                        // which route each date took.
                        HttpContext.Current.Trace.Warn("BIRTH_DATE2", exx.ToString());
                        try
                        {
                            // Fallback when the exact parse fails: it swaps the first two
                            // dot-separated parts without checking that they are numbers, so x.y.z
                            // becomes y/x/z. A value with fewer than three parts, such as 5.3,
                            // throws on dateArr[2] and lands in the inner catch.
                            string[] dateArr = objVkUser.BIRTH_DATE.Split(new Char[] { '.' });
                            objVkUser.BIRTH_DATE = dateArr[1] + "/" + dateArr[0] + "/" + dateArr[2];
                            HttpContext.Current.Trace.Warn("BIRTH_DATE3", objVkUser.BIRTH_DATE);
                        }
                        catch (Exception exxx)
                        {
                            HttpContext.Current.Trace.Warn("BIRTH_DATE4", exxx.ToString());
                            // A date that neither step can handle is stored as an empty string,
                            // and the save continues.
                            objVkUser.BIRTH_DATE = "";
                        }
                    }
                }
                else
                    objVkUser.BIRTH_DATE = "";

                HttpContext.Current.Trace.Warn("BIRTH_DATE", objVkUser.BIRTH_DATE);
                // The template is looked up by key in the XML query file, and %FTSM% becomes the
                // schema name from CONF, so one template serves whichever schema is configured.
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_VK_USER");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                // Counters and ids of non-string type go in through ToString without escaping, so
                // the template decides whether they are quoted.
                strSQL = strSQL.Replace("%AUTO_ID%", objVkUser.AutoId.ToString());
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVkUser.ScreenName));
                strSQL = strSQL.Replace("%VK_USER_ID%", EscapeSqlValue(objVkUser.VK_USER_ID));
                strSQL = strSQL.Replace("%VK_ID%", EscapeSqlValue(objVkUser.VK_ID));
                strSQL = strSQL.Replace("%UNIQUE_IDENTIFIER%", EscapeSqlValue(objVkUser.UNIQUE_IDENTIFIER));
                strSQL = strSQL.Replace("%FIRST_NAME%", EscapeSqlValue(objVkUser.FIRST_NAME));
                strSQL = strSQL.Replace("%LAST_NAME%", EscapeSqlValue(objVkUser.LAST_NAME));
                strSQL = strSQL.Replace("%GENDER%", EscapeSqlValue(objVkUser.GENDER));
                strSQL = strSQL.Replace("%DOMAIN%", EscapeSqlValue(objVkUser.DOMAIN));
                // By this point BIRTH_DATE holds M/d/yyyy, the swapped fallback, or an empty
                // string.
                strSQL = strSQL.Replace("%BIRTH_DATE%", EscapeSqlValue(objVkUser.BIRTH_DATE));
                strSQL = strSQL.Replace("%CITY%", EscapeSqlValue(objVkUser.CITY));
                strSQL = strSQL.Replace("%COUNTRY%", EscapeSqlValue(objVkUser.COUNTRY));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objVkUser.PHOTO_URL));
                strSQL = strSQL.Replace("%STATUS%", EscapeSqlValue(objVkUser.STATUS));
                strSQL = strSQL.Replace("%LAST_SEEN_TIME%", objVkUser.LAST_SEEN_TIME.ToString());
                strSQL = strSQL.Replace("%ALBUMS_COUNT%", objVkUser.ALBUMS_COUNT.ToString());
                strSQL = strSQL.Replace("%VIDEOS_COUNT%", objVkUser.VIDEOS_COUNT.ToString());
                strSQL = strSQL.Replace("%AUDIOS_COUNT%", objVkUser.AUDIOS_COUNT.ToString());
                strSQL = strSQL.Replace("%NOTE_COUNT%", objVkUser.NOTE_COUNT.ToString());
                strSQL = strSQL.Replace("%PHOTOS_COUNT%", objVkUser.PHOTOS_COUNT.ToString());
                strSQL = strSQL.Replace("%GROUPS_COUNT%", objVkUser.GROUPS_COUNT.ToString());
                strSQL = strSQL.Replace("%FOLLOWERS_COUNT%", objVkUser.FOLLOWERS_COUNT.ToString());
                // Uses server local time in the current culture's default format, unlike the "s"
                // format used for record dates elsewhere in this class, so the database has to
                // accept that format.
                strSQL = strSQL.Replace("%TIME_STAMP%", DateTime.Now.ToString());
                // The full statement, values included, is traced before it runs, so the trace
                // shows exactly what was sent when an error follows.
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                // Nothing here chooses between insert and update; whatever the template's SQL does
                // runs as a single command.
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update VK user done");
            }
            catch (Exception ex)
            {
                // Traces the class, method, message and stack and then returns normally, so the
                // caller carries on as if the save had succeeded.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update VK user \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Follows the same fill-and-run pattern for one profile wall post, with no values
        /// reformatted beforehand.
        /// </summary>
        public void InsertOrUpdateVkWall(string newQueriesFilePath, DBAccess objDataAccess, ProfileWall objVkProfileWall)
        {
            try
            {
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_VK_WALL");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", objVkProfileWall.AutoId.ToString());
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVkProfileWall.ScreenName));
                strSQL = strSQL.Replace("%VK_WALL_ID%", EscapeSqlValue(objVkProfileWall.VK_WALL_ID));
                strSQL = strSQL.Replace("%VK_ID%", EscapeSqlValue(objVkProfileWall.VK_ID));

                strSQL = strSQL.Replace("%TOTAL_POST%", EscapeSqlValue(objVkProfileWall.TOTAL_POST));
                strSQL = strSQL.Replace("%FROM_ID%", EscapeSqlValue(objVkProfileWall.FROM_ID));
                strSQL = strSQL.Replace("%TO_ID%", EscapeSqlValue(objVkProfileWall.TO_ID));
                // The "s" format gives a culture-independent yyyy-MM-ddTHH:mm:ss value with no
                // time zone part.
                strSQL = strSQL.Replace("%CREATED_DATE%", objVkProfileWall.CREATED_DATE.ToString("s"));
                strSQL = strSQL.Replace("%WALL_TEXT%", EscapeSqlValue(objVkProfileWall.WALL_TEXT));
                strSQL = strSQL.Replace("%COMMENTS%", EscapeSqlValue(objVkProfileWall.COMMENTS));
                strSQL = strSQL.Replace("%TOTAL_LIKES%", objVkProfileWall.TOTAL_LIKES.ToString());
                strSQL = strSQL.Replace("%TOTAL_REPOSTS%", objVkProfileWall.TOTAL_REPOSTS.ToString());
                strSQL = strSQL.Replace("%FIRST_NAME%", EscapeSqlValue(objVkProfileWall.FIRST_NAME));
                strSQL = strSQL.Replace("%LAST_NAME%", EscapeSqlValue(objVkProfileWall.LAST_NAME));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objVkProfileWall.PHOTO_URL));

                strSQL = strSQL.Replace("%WALL_POST_TYPE%", EscapeSqlValue(objVkProfileWall.WALL_POST_TYPE));
                strSQL = strSQL.Replace("%WALL_POST_URL%", EscapeSqlValue(objVkProfileWall.WALL_POST_URL));
                // %URL% cannot clip %WALL_POST_URL% or %PHOTO_URL%, because in those tokens URL
                // follows an underscore, not a percent sign, so these replacements work in any
                // order.
                strSQL = strSQL.Replace("%URL%", EscapeSqlValue(objVkProfileWall.URL));
                strSQL = strSQL.Replace("%TITLE%", EscapeSqlValue(objVkProfileWall.TITLE));
                strSQL = strSQL.Replace("%DESCRIPTION%", EscapeSqlValue(objVkProfileWall.DESCRIPTION));

                strSQL = strSQL.Replace("%TIME_STAMP%", DateTime.Now.ToString());
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update VK wall done");
            }
            catch (Exception ex)
            {
                // As with the other methods, a failure reaches only the trace.
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update VK wall \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Stores one friend link. FRIEND_TYPE goes in through ToString unescaped, and the object's
        /// DESCRIPTION property fills the %DESCR% placeholder, not %DESCRIPTION%.
        /// </summary>
        public void InsertOrUpdateVkFriends(string newQueriesFilePath, DBAccess objDataAccess, VKFriend objVkFriend)
        {
            try
            {
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_VK_FRIEND");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", objVkFriend.AutoId.ToString());
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVkFriend.ScreenName));
                strSQL = strSQL.Replace("%VK_FRIEND_ID%", EscapeSqlValue(objVkFriend.VK_FRIEND_ID));
                strSQL = strSQL.Replace("%VK_ID%", EscapeSqlValue(objVkFriend.VK_ID));
                strSQL = strSQL.Replace("%FRIEND_TYPE%", objVkFriend.FRIEND_TYPE.ToString());
                strSQL = strSQL.Replace("%DESCR%", EscapeSqlValue(objVkFriend.DESCRIPTION));
                strSQL = strSQL.Replace("%TIME_STAMP%", DateTime.Now.ToString());
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update VK friend done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update VK friend \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Fills the same placeholder set as InsertOrUpdateVkWall, differing only in the template
        /// key, so the two methods and their templates have to stay in step when a field is added.
        /// </summary>
        public void InsertOrUpdateVkCommunityWallPost(string newQueriesFilePath, DBAccess objDataAccess, CommunityWall objVkCommunityWallPost)
        {
            try
            {
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_VK_COMMUNITY_WALL_POST");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", objVkCommunityWallPost.AutoId.ToString());
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVkCommunityWallPost.ScreenName));
                strSQL = strSQL.Replace("%VK_WALL_ID%", EscapeSqlValue(objVkCommunityWallPost.VK_WALL_ID));
                strSQL = strSQL.Replace("%VK_ID%", EscapeSqlValue(objVkCommunityWallPost.VK_ID));

                strSQL = strSQL.Replace("%TOTAL_POST%", EscapeSqlValue(objVkCommunityWallPost.TOTAL_POST));
                strSQL = strSQL.Replace("%FROM_ID%", EscapeSqlValue(objVkCommunityWallPost.FROM_ID));
                strSQL = strSQL.Replace("%TO_ID%", EscapeSqlValue(objVkCommunityWallPost.TO_ID));
                strSQL = strSQL.Replace("%CREATED_DATE%", objVkCommunityWallPost.CREATED_DATE.ToString("s"));
                strSQL = strSQL.Replace("%WALL_TEXT%", EscapeSqlValue(objVkCommunityWallPost.WALL_TEXT));
                strSQL = strSQL.Replace("%COMMENTS%", EscapeSqlValue(objVkCommunityWallPost.COMMENTS));
                strSQL = strSQL.Replace("%TOTAL_LIKES%", objVkCommunityWallPost.TOTAL_LIKES.ToString());
                strSQL = strSQL.Replace("%TOTAL_REPOSTS%", objVkCommunityWallPost.TOTAL_REPOSTS.ToString());
                strSQL = strSQL.Replace("%FIRST_NAME%", EscapeSqlValue(objVkCommunityWallPost.FIRST_NAME));
                strSQL = strSQL.Replace("%LAST_NAME%", EscapeSqlValue(objVkCommunityWallPost.LAST_NAME));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objVkCommunityWallPost.PHOTO_URL));

                strSQL = strSQL.Replace("%WALL_POST_TYPE%", EscapeSqlValue(objVkCommunityWallPost.WALL_POST_TYPE));
                strSQL = strSQL.Replace("%WALL_POST_URL%", EscapeSqlValue(objVkCommunityWallPost.WALL_POST_URL));
                strSQL = strSQL.Replace("%URL%", EscapeSqlValue(objVkCommunityWallPost.URL));
                strSQL = strSQL.Replace("%TITLE%", EscapeSqlValue(objVkCommunityWallPost.TITLE));
                strSQL = strSQL.Replace("%DESCRIPTION%", EscapeSqlValue(objVkCommunityWallPost.DESCRIPTION));

                strSQL = strSQL.Replace("%TIME_STAMP%", DateTime.Now.ToString());
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update community wall post done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update community wall posts \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Saves album metadata. VK_ID is converted to text before escaping, and both the created
        /// and updated times use the culture-independent "s" format.
        /// </summary>
        public void InsertOrUpdateVkProfileAlbum(string newQueriesFilePath, DBAccess objDataAccess, ProfileAlbum objVkProfileAlbum)
        {
            try
            {
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_VK_ALBUM");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", objVkProfileAlbum.AutoId.ToString());
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVkProfileAlbum.ScreenName));
                strSQL = strSQL.Replace("%VK_ID%", EscapeSqlValue(objVkProfileAlbum.VK_ID.ToString()));
                strSQL = strSQL.Replace("%UNIQUE_IDENTIFIER%", EscapeSqlValue(objVkProfileAlbum.UNIQUE_IDENTIFIER));
                strSQL = strSQL.Replace("%ALBUM_ID%", EscapeSqlValue(objVkProfileAlbum.ALBUM_ID));

                strSQL = strSQL.Replace("%ALBUM_NAME%", EscapeSqlValue(objVkProfileAlbum.ALBUM_NAME));
                strSQL = strSQL.Replace("%ALBUM_DESCRIPTION%", EscapeSqlValue(objVkProfileAlbum.ALBUM_DESCRIPTION));
                strSQL = strSQL.Replace("%ALBUM_PHOTO_COUNT%", objVkProfileAlbum.ALBUM_PHOTO_COUNT.ToString());
                strSQL = strSQL.Replace("%CREATED_TIME%", objVkProfileAlbum.CREATED_TIME.ToString("s"));
                strSQL = strSQL.Replace("%UPDATED_TIME%", objVkProfileAlbum.UPDATED_TIME.ToString("s"));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objVkProfileAlbum.PHOTO_URL));

                strSQL = strSQL.Replace("%TIME_STAMP%", DateTime.Now.ToString());
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update profile album done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update profile album \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Writes one album photo row, including IsProc and InternalUrl. If SavePhotoToServer has
        /// not run for this object, InternalUrl holds whatever value the object already had.
        /// </summary>
        public void InsertOrUpdateVkProfileAlbumPhoto(string newQueriesFilePath, DBAccess objDataAccess, ProfileAlbumPhoto objVkProfileAlbumPhoto)
        {
            try
            {
                string strSQL = evmeNia.Common.GetQueryFromXML(newQueriesFilePath, "INSERT_UPDATE_VK_ALBUM_PHOTOS");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", objVkProfileAlbumPhoto.AutoId.ToString());
                strSQL = strSQL.Replace("%SCREEN_NAME%", EscapeSqlValue(objVkProfileAlbumPhoto.ScreenName));
                strSQL = strSQL.Replace("%IS_PROC%", objVkProfileAlbumPhoto.IsProc.ToString());
                strSQL = strSQL.Replace("%INT_URL%", EscapeSqlValue(objVkProfileAlbumPhoto.InternalUrl));

                strSQL = strSQL.Replace("%VK_ID%", EscapeSqlValue(objVkProfileAlbumPhoto.VK_ID));
                strSQL = strSQL.Replace("%UNIQUE_IDENTIFIER%", EscapeSqlValue(objVkProfileAlbumPhoto.UNIQUE_IDENTIFIER));
                // ALBUM_ID and PHOTO_ID are turned into text before escaping.
                strSQL = strSQL.Replace("%ALBUM_ID%", EscapeSqlValue(objVkProfileAlbumPhoto.ALBUM_ID.ToString()));
                strSQL = strSQL.Replace("%PHOTO_ID%", EscapeSqlValue(objVkProfileAlbumPhoto.PHOTO_ID.ToString()));
                strSQL = strSQL.Replace("%PHOTO_URL%", EscapeSqlValue(objVkProfileAlbumPhoto.PHOTO_URL));

                strSQL = strSQL.Replace("%CREATED_TIME%", objVkProfileAlbumPhoto.CREATED_TIME.ToString("s"));
                strSQL = strSQL.Replace("%TEXT%", EscapeSqlValue(objVkProfileAlbumPhoto.TEXT));
                strSQL = strSQL.Replace("%USER_LIKES%", objVkProfileAlbumPhoto.USER_LIKES.ToString());
                strSQL = strSQL.Replace("%LIKES_COUNT%", objVkProfileAlbumPhoto.LIKES_COUNT.ToString());
                // %COMMENTS% and %COMMENTS_COUNT% do not collide, because in the longer token
                // COMMENTS is followed by an underscore rather than a percent sign.
                strSQL = strSQL.Replace("%COMMENTS%", EscapeSqlValue(objVkProfileAlbumPhoto.COMMENTS));
                strSQL = strSQL.Replace("%COMMENTS_COUNT%", objVkProfileAlbumPhoto.COMMENTS_COUNT.ToString());

                strSQL = strSQL.Replace("%TIME_STAMP%", DateTime.Now.ToString());
                HttpContext.Current.Trace.Write("strSQL " + strSQL);
                objDataAccess.ExecCommand(strSQL);
                HttpContext.Current.Trace.Write("Insert/Update profile album photo done");
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: Insert/Update profile album photo \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Downloads the photo and stores it through ImageDraw when the PhysicalSave app setting is
        /// "1". It returns 0 when there is no URL or saving is switched off, 1 when the store
        /// succeeded and 2 when it failed. On every path the finally block sets InternalUrl.
        /// </summary>
        public int SavePhotoToServer(ProfileAlbumPhoto objVkProfileAlbumPhoto)
        {
            int retVal = 0;
            string strdocPath = objVkProfileAlbumPhoto.PHOTO_URL;
            try
            {
                // A null or empty URL is skipped with 0, and InternalUrl ends up equal to
                // PHOTO_URL.
                if (objVkProfileAlbumPhoto.PHOTO_URL != null && objVkProfileAlbumPhoto.PHOTO_URL != string.Empty)
                {
                    // This is an exact string comparison: a missing setting is null, and any value
                    // other than "1", such as "true", turns saving off.
                    if (System.Configuration.ConfigurationManager.AppSettings["PhysicalSave"] == "1")
                    {
                        // A new ImageDraw is created for each call, so nothing carries over
                        // between photos.
                        ImageDraw objWIF = new ImageDraw();
                        byte[] photo = null;
                        photo = objWIF.GetPhoto(objVkProfileAlbumPhoto.PHOTO_URL);
                        // SavePhotoByte receives the "VK" label, the photo id and the screen name.
                        // Its return value is taken as the stored path unless the text shows an
                        // image error.
                        strdocPath = objWIF.SavePhotoByte("VK", photo, objVkProfileAlbumPhoto.PHOTO_ID.ToString(), objVkProfileAlbumPhoto.ScreenName);

                        //If image draw exception occurred return original url and flag 2
                        if (strdocPath.Contains("Image exception"))
                        {
                            // Failure here is signalled by text inside the returned path, not by
                            // an exception, so this substring test is the only place that case is
                            // caught.
                            retVal = 2;
                            strdocPath = objVkProfileAlbumPhoto.PHOTO_URL;
                        }
                        else
                            retVal = 1;
                    }
                    else
                        retVal = 0;
                }
                else
                    retVal = 0;

                return retVal;
            }
            catch (Exception ex)
            {
                HttpContext.Current.Trace.Warn(string.Format("ERROR: VK photo was not created \n Class: {0} \n Method: {1} \n Message: {2} \n StackTrace: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, ex.Message, ex.StackTrace));
                //In case of any exception return original url and flag 2
                strdocPath = objVkProfileAlbumPhoto.PHOTO_URL;
                // Any thrown error ends here with flag 2 and the original URL, including the case
                // where SavePhotoByte returns null and Contains then throws.
                retVal = 2;
                return retVal;
            }
            finally
            {
                // Runs on every path after the return value is fixed. InternalUrl therefore
                // becomes the stored path for 1 and the original PHOTO_URL for 0 and 2.
                objVkProfileAlbumPhoto.InternalUrl = strdocPath;
            }
        }
    }
}
