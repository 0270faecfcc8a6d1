/*
 * Dispatches one queued account's crawler job. Process prepares a client and clears any earlier
 * audit on the Media. It then hands the Media to the XMLProcessor method its Function_ID selects,
 * and posts the audit that method leaves on it. Two groups prepare the Media first. The news feeds
 * load their group's keywords through GetGroupKeywords, and the VK functions derive PostType from
 * the function id.
 */
using System;
using System.Collections.Generic;
using midaLor.SocialMedia;
using OA.DB;

namespace evmeNia.Classes
{
    /// <summary>
    /// Runs the crawler job of a Media (one account of a module) selected by its Function_ID, then
    /// writes the job's audit row.
    /// </summary>
    public class Medias
    {
        public void Process(Media objMedia)
        {
            Utils objUtils = new Utils();
            XMLProcessor objProcessor = new XMLProcessor();
            // A new client is prepared on every Process call.
            Service objService = objUtils.PrepareClient();
            // Cleared first, so an audit left on this Media from an earlier run is not posted
            // again when this job sets none.
            objMedia.Audit = null;

            // A Function_ID not listed here runs nothing and, with Audit null, posts nothing.
            switch (objMedia.Function_ID)
            {
                case FUNC_ID.FB_POSTS:
                case FUNC_ID.FB_PROFILEINFO:
                case FUNC_ID.TW_TWEETS:
                    objProcessor.Process(objService, objMedia);
                    break;
                case FUNC_ID.TW_DTL:
                    objProcessor.GetTwitterDetails(objService, objMedia);
                    break;
                case FUNC_ID.TW_DTL_EX:
                case FUNC_ID.TW_DTL_EX1:
                    objProcessor.GetTwitterDetailsEX(objService, objMedia);
                    break;
                case FUNC_ID.TW_DTL_EX2:
                    // a non-empty strKeywords makes EX2 look up the account's unscreened friends (Impala)
                    objMedia.strKeywords = objMedia.Screen_Name;
                    objProcessor.GetTwitterDetailsEX2(objService, objMedia);
                    break;
                case FUNC_ID.TW_FLWR:
                    objProcessor.GetTweetsFollowers(objService, objMedia);
                    break;
                case FUNC_ID.TW_FLWG:
                    objProcessor.GetTweetsFollowing(objService, objMedia);
                    break;
                case FUNC_ID.INST_PHOTOS:
                    objProcessor.GetInstagramPhotos(objService, objMedia);
                    break;
                case FUNC_ID.NW_FEEDS:
                    objMedia.objKeywords = GetGroupKeywords(objMedia.Screen_Name);
                    // The group's keywords are kept on the Media and also passed on as Search
                    // items: ID is kept and Value becomes Keyword. A group with no rows gives an
                    // empty array.
                    objProcessor.GetNewsFeeds(objService, Array.ConvertAll(objMedia.objKeywords, k => new Search { ID = k.ID, Keyword = k.Value }), objMedia);
                    break;
                case FUNC_ID.CHNL:
                    objProcessor.GetChannels(objService, objMedia);
                    break;
                case FUNC_ID.MAILS_DTL:
                    objProcessor.GetMailsInfo(objService, objMedia);
                    break;
                case FUNC_ID.YT_FEEDS:
                    objProcessor.GetYouTube(objService, objMedia, null);
                    break;
                case FUNC_ID.VK_USR:
                case FUNC_ID.VK_WALL:
                case FUNC_ID.VK_FRIENDS:
                case FUNC_ID.VK_FOLLOWERS:
                case FUNC_ID.VK_COM_USERS:
                case FUNC_ID.VK_COM_WALL:
                case FUNC_ID.VK_ALBUMS:
                case FUNC_ID.VK_ALBUM_PHOTOS:
                    // GetVk_New picks the data set by PostType 1-8 (551 = 1 ... 558 = 8)
                    objMedia.PostType = (int.Parse(objMedia.Function_ID) - 550).ToString();
                    // This overwrites the PostType read from the queue; for example, Function_ID
                    // 553 runs with PostType "3".
                    objProcessor.GetVk_New(objService, objMedia);
                    break;
                case FUNC_ID.FS_USER_DTL:
                    objProcessor.GetFourSquareUserDetails(objService, objMedia);
                    break;
                case FUNC_ID.FS_VENUES_PHOTO:
                    objProcessor.GetFourSquareVenuePhotos(objService, objMedia);
                    break;
                case FUNC_ID.FS_VENUES_FEEDBACK:
                    objProcessor.GetFourSquareVenueFeedback(objService, objMedia);
                    break;
                case FUNC_ID.FS_VENUES_DTL:
                    objProcessor.GetFourSquareVenueDetails(objService, objMedia);
                    break;
            }

            // The audit is written here, once per job, and only when the dispatched method set
            // one.
            if (objMedia.Audit != null)
                objProcessor.PostAuditToDB(objMedia);
        }

        // The keywords of a news group (Screen_Name of a news account).
        private Keyword[] GetGroupKeywords(string szGroup)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("@GROUP_ID", szGroup ?? "");
            // Columns by position: 0 ID, 1 Group, 2 Value, 3 LastUpdate. A null group is sent as
            // an empty string.
            DBReader objReader = new DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, CONF.GetQueryFromXML("SELECT_GROUP_KEYWORDS"), 0, dicParams);
            List<Keyword> lstKeywords = new List<Keyword>();
            while (objReader.Read())
                lstKeywords.Add(new Keyword { ID = objReader.GetString(0), Group = objReader.GetString(1), Value = objReader.GetString(2), LastUpdate = objReader.GetString(3) });
            objReader.Close();
            return lstKeywords.ToArray();
        }
    }
}
