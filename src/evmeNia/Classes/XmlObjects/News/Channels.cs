/*
 * Writes channel records from a deserialized DocumentElement document into the database.
 * ChannelsDetails is given a Channels object and a DBAccess, and Save walks the channel array,
 * filling a SQL template read through CONF with each channel's values. When a channel has a logo,
 * Save stores it through DrawImage and inserts the returned path. One command runs per channel.
 * Both methods write to HttpContext.Current.Trace, so they need a current HTTP request.
 */
using Newtonsoft.Json;
using OA.DB;
using System;
using System.Web;
using System.Xml.Serialization;

namespace evmeNia.Classes.XmlObjects.News
{
    public class ChannelsDetails
    {
        public Media objMedia
        {
            get { return _Media; }
            set { _Media = value; }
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

        public Channels obj
        {
            get { return _Channels; }
            set { _Channels = value; }
        }

        private Media _Media;
        private string _is_proc;
        private DBAccess _objDA;
        private Channels _Channels;

        public ChannelsDetails()
        {
        }

        /// <summary>
        /// Save reads obj and objDA, so set both, through this constructor or the properties,
        /// before calling it.
        /// </summary>
        public ChannelsDetails(Channels obj, DBAccess objDA, Media objMedia)
        {
            this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and string.Replace with a null replacement removes the
        /// placeholder.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Save()
        {
            string sql = "";
            // Each channel starts from a fresh copy of the template; a null GroupRSSLinks array
            // makes the foreach throw before any command runs.
            foreach (Channel item in obj.GroupRSSLinks)
            {
                sql = CONF.GetQueryFromXML("INSERT_CHANNEL");
                sql = sql.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                sql = sql.Replace("%CHANNEL_ID%", SqlText(item.CHANNEL_ID));
                sql = sql.Replace("%PARENT_CHANNEL_ID%", SqlText(item.PARENT_CHANNEL_ID));
                sql = sql.Replace("%NAME%", SqlText(item.NAME));
                sql = sql.Replace("%NAME_AR%", SqlText(item.NAME_AR));
                sql = sql.Replace("%URL%", SqlText(item.URL));
                sql = sql.Replace("%LANGUAGE%", SqlText(item.LANGUAGE));
                sql = sql.Replace("%COUNTRY_ID%", SqlText(item.COUNTRY_ID));
                sql = sql.Replace("%TYPE_ID%", SqlText(item.TYPE_ID));
                sql = sql.Replace("%TYPE_NAME%", SqlText(item.TYPE_NAME));
                sql = sql.Replace("%TYPE_NAME_AR%", SqlText(item.TYPE_NAME));
                sql = sql.Replace("%ESTABLISH_DATE%", SqlText(item.ESTABLISH_DATE));
                sql = sql.Replace("%IS_DELETED%", SqlText(item.IS_DEL));
                // A null or empty logo leaves the LOGO placeholder blank. Otherwise the path
                // returned by DrawImage, which is empty on failure, is quote-escaped and inserted.
                if (item.LOGO != null && item.LOGO != "")
                    sql = sql.Replace("%LOGO%", SqlText(DrawImage(item.LOGO, item.CHANNEL_ID, item.NAME)));
                else
                    sql = sql.Replace("%LOGO%", "");

                HttpContext.Current.Trace.Warn("sql", sql);
                // Commands run one at a time, so if a later channel fails, the inserts for earlier
                // channels have already executed.
                objDA.ExecCommand(sql);
            }
        }

        public string DrawImage(String picture, string channelID, string name)
        {
            ImageDraw objImageDraw = new ImageDraw();
            string physicalPath = "";

            try
            {
                if (picture != null && picture != "")
                {
                    // Strips a data URI header case-insensitively, e.g. data:image/png;base64,AAAA
                    // becomes AAAA; input without the header passes through unchanged.
                    string base64string = System.Text.RegularExpressions.Regex.Replace(picture, @"data:image/[^;]+;base64,", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    physicalPath = objImageDraw.SavePhotoBase64("Channels", base64string, channelID, name);
                }
            }
            catch (Exception ex)
            {
                // Any exception from decoding or saving yields an empty path and a trace entry
                // instead of propagating to Save.
                physicalPath = "";
                HttpContext.Current.Trace.Warn("Error ", ex.ToString());
            }

            HttpContext.Current.Trace.Warn("physicalImg", physicalPath);

            return physicalPath;
        }
    }

    [XmlRoot(ElementName = "DocumentElement")]
    public class Channels
    {
        private Channel[] _GroupRSSLinks;

        [XmlElement(ElementName = "GroupRSSLinks")]
        public Channel[] GroupRSSLinks
        {
            get
            {
                return this._GroupRSSLinks;
            }

            set
            {
                this._GroupRSSLinks = value;
            }
        }
    }
}
