/*
 * Maps Google Plus activity records from XML and inserts them into the database. GooglePlusDetails
 * is the XML root and holds any number of GooglePlus records, each a flat set of string fields.
 * ProfileDetails takes one such record together with a DBAccess and a Media. Its Save fills the
 * INSERT_SM_GP_DTL SQL template loaded from configuration with the record's fields, doubling
 * single quotes, and then executes it. DrawImage separately turns a base64 image, with or without
 * a data URI prefix, into a stored file path, and returns an empty string when there is nothing to
 * save or saving fails.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;

namespace evmeNia.Classes.XmlObjects.GooglePlus
{
    /// <summary>
    /// Pairs one GooglePlus record with the database access object and with the Media whose Auto_ID
    /// and ModuleID key the inserted row and any saved image.
    /// </summary>
    public class ProfileDetails
    {
        private Media _objMedia;
        private string _is_proc;
        private GooglePlus _obj;

        private OA.DB.DBAccess _objDA;

        public Media objMedia
        {
            get { return _objMedia; }
            set { _objMedia = value; }
        }

        public string is_proc
        {
            get { return _is_proc; }
            set { _is_proc = value; }
        }

        public OA.DB.DBAccess objDA
        {
            get { return _objDA; }
            set { _objDA = value; }
        }

        public GooglePlus obj
        {
            get { return _obj; }
            set { _obj = value; }
        }


        /// <summary>
        /// Save dereferences all three arguments and DrawImage dereferences objMedia, so they must
        /// be non-null before those calls.
        /// </summary>
        public ProfileDetails(GooglePlus obj, OA.DB.DBAccess objDA, Media objMedia)
        {
            this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted SQL literals, e.g. it's becomes it''s; a
        /// null field stays null, and String.Replace then removes its placeholder entirely.
        /// </summary>
        private static string Sql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns nothing and catches nothing, so any exception from loading the template or from
        /// ExecCommand reaches the caller.
        /// </summary>
        public void Save()
        {
            string InsertQuery = "";
            // The template is looked up by name in configuration; each %NAME% token in it is
            // replaced below, and a token the template lacks leaves the query unchanged.
            InsertQuery = CONF.GetQueryFromXML("INSERT_SM_GP_DTL");

            // The schema name is inserted as is, without quote doubling, because it forms part of
            // the statement text rather than a literal value.
            InsertQuery = InsertQuery.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            // Only Auto_ID comes from the Media; every other value below comes from the GooglePlus
            // record.
            InsertQuery = InsertQuery.Replace("%AUTO_ID%", Sql(objMedia.Auto_ID));
            InsertQuery = InsertQuery.Replace("%RECORD_ID%", Sql(obj.RECORD_ID));
            InsertQuery = InsertQuery.Replace("%PLUS_ID%", Sql(obj.PLUS_ID));
            InsertQuery = InsertQuery.Replace("%DATA_ID%", Sql(obj.DATA_ID));
            InsertQuery = InsertQuery.Replace("%FROM_ID%", Sql(obj.FROM_ID));
            InsertQuery = InsertQuery.Replace("%FROM_NAME%", Sql(obj.FROM_NAME));
            InsertQuery = InsertQuery.Replace("%S_TITLE%", Sql(obj.S_TITLE));
            InsertQuery = InsertQuery.Replace("%S_UPDATED%", Sql(obj.S_UPDATED));
            InsertQuery = InsertQuery.Replace("%KIND%", Sql(obj.KIND));
            InsertQuery = InsertQuery.Replace("%TITLE%", Sql(obj.TITLE));
            InsertQuery = InsertQuery.Replace("%PLUS_URL%", Sql(obj.PLUS_URL));
            InsertQuery = InsertQuery.Replace("%VERB%", Sql(obj.VERB));
            // IMAGE is stored as received; Save does not call DrawImage, so any conversion to a
            // file path must happen before Save.
            InsertQuery = InsertQuery.Replace("%IMAGE%", Sql(obj.IMAGE));
            InsertQuery = InsertQuery.Replace("%DISPLAY%", Sql(obj.DISPLAY));
            InsertQuery = InsertQuery.Replace("%CONTENTS%", Sql(obj.CONTENTS));
            InsertQuery = InsertQuery.Replace("%CREATED_TIME%", Sql(obj.CREATED_TIME));
            InsertQuery = InsertQuery.Replace("%UPDATED_TIME%", Sql(obj.UPDATED_TIME));
            InsertQuery = InsertQuery.Replace("%ROW_INSERT_DATA%", Sql(obj.ROW_INSERT_DATA));
            InsertQuery = InsertQuery.Replace("%IS_DELETED%", Sql(obj.IS_DELETED));
            InsertQuery = InsertQuery.Replace("%USER_ID%", Sql(obj.USER_ID));
            InsertQuery = InsertQuery.Replace("%IP%", Sql(obj.IP));
            InsertQuery = InsertQuery.Replace("%CHECK_SUM%", Sql(obj.CHECK_SUM));
            InsertQuery = InsertQuery.Replace("%TIME_STAMP%", Sql(obj.TIME_STAMP));
            InsertQuery = InsertQuery.Replace("%SITE_ID%", Sql(obj.SITE_ID));
            InsertQuery = InsertQuery.Replace("%SYSTEM_ID%", Sql(obj.SYSTEM_ID));
            InsertQuery = InsertQuery.Replace("%IS_PROCESSED%", Sql(obj.IS_PROCESSED));
            InsertQuery = InsertQuery.Replace("%REPLIES%", Sql(obj.REPLIES));
            InsertQuery = InsertQuery.Replace("%PLUS_ONERS%", Sql(obj.PLUS_ONERS));
            InsertQuery = InsertQuery.Replace("%RESHARERS%", Sql(obj.RESHARERS));
            InsertQuery = InsertQuery.Replace("%VIDEOS%", Sql(obj.VIDEOS));
            InsertQuery = InsertQuery.Replace("%UNIQUE_KEY%", Sql(obj.UNIQUE_KEY));

            // Writes the finished statement to the ASP.NET trace, which needs HttpContext.Current
            // and therefore a running request.
            HttpContext.Current.Trace.Warn("sql", InsertQuery);

            objDA.ExecCommand(InsertQuery);

             
        }

        /// <summary>
        /// Saves a base64 image for this media under the given name and returns the stored path, or
        /// an empty string when picture is null or empty or when any exception occurs.
        /// </summary>
        public string DrawImage(string picture, string name)
        {
            ImageDraw objImageDraw = new ImageDraw();
            string physicalImg = "";

            try
            {
                // A null or empty picture skips saving and returns the initial empty string.
                if (picture != null && picture != "")
                {
                    // Removes every data URI header, matched case-insensitively, leaving the raw
                    // base64 payload; e.g. data:image/png;base64,AAAA becomes AAAA, and a string
                    // without the header passes through unchanged.
                    string img = System.Text.RegularExpressions.Regex.Replace(picture, "data:image/[^;]+;base64,", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    physicalImg = objImageDraw.SavePhotoBase64(objMedia.ModuleID, img, objMedia.Auto_ID, name);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one inside SavePhotoBase64, is logged and turned into an
                // empty result instead of propagating.
                physicalImg = "";
                HttpContext.Current.Trace.Warn("Error ", ex.ToString());
            }

             
            // The result is traced even when empty, so a blank value in the trace marks a skipped
            // or failed save.
            HttpContext.Current.Trace.Warn("physicalImg", physicalImg);

            return physicalImg;
        }
    }

    /// <summary>
    /// One activity record; every field is a string mapped to a child element of the same name, so
    /// numbers and dates are carried as text and substituted into the SQL template as text.
    /// </summary>
    [XmlRootAttribute(ElementName = "GooglePlus")]
    public class GooglePlus
    {
        private string _RECORD_ID;

        [XmlElement(ElementName = "RECORD_ID")]
        public string RECORD_ID
        {
            get { return _RECORD_ID; }
            set { _RECORD_ID = value; }
        }

        private string _PLUS_ID;

        [XmlElement(ElementName = "PLUS_ID")]
        public string PLUS_ID
        {
            get { return _PLUS_ID; }
            set { _PLUS_ID = value; }
        }

        private string _DATA_ID;

        [XmlElement(ElementName = "DATA_ID")]
        public string DATA_ID
        {
            get { return _DATA_ID; }
            set { _DATA_ID = value; }
        }

        private string _FROM_ID;

        [XmlElement(ElementName = "FROM_ID")]
        public string FROM_ID
        {
            get { return _FROM_ID; }
            set { _FROM_ID = value; }
        }

        private string _FROM_NAME;

        [XmlElement(ElementName = "FROM_NAME")]
        public string FROM_NAME
        {
            get { return _FROM_NAME; }
            set { _FROM_NAME = value; }
        }

        private string _S_TITLE;

        [XmlElement(ElementName = "S_TITLE")]
        public string S_TITLE
        {
            get { return _S_TITLE; }
            set { _S_TITLE = value; }
        }

        private string _S_UPDATED;

        [XmlElement(ElementName = "S_UPDATED")]
        public string S_UPDATED
        {
            get { return _S_UPDATED; }
            set { _S_UPDATED = value; }
        }

        private string _KIND;

        [XmlElement(ElementName = "KIND")]
        public string KIND
        {
            get { return _KIND; }
            set { _KIND = value; }
        }

        private string _TITLE;

        [XmlElement(ElementName = "TITLE")]
        public string TITLE
        {
            get { return _TITLE; }
            set { _TITLE = value; }
        }

        private string _PLUS_URL;

        [XmlElement(ElementName = "PLUS_URL")]
        public string PLUS_URL
        {
            get { return _PLUS_URL; }
            set { _PLUS_URL = value; }
        }

        private string _VERB;

        [XmlElement(ElementName = "VERB")]
        public string VERB
        {
            get { return _VERB; }
            set { _VERB = value; }
        }

        private string _IMAGE;

        [XmlElement(ElementName = "IMAGE")]
        public string IMAGE
        {
            get { return _IMAGE; }
            set { _IMAGE = value; }
        }

        private string _DISPLAY;

        [XmlElement(ElementName = "DISPLAY")]
        public string DISPLAY
        {
            get { return _DISPLAY; }
            set { _DISPLAY = value; }
        }

        private string _CONTENTS;

        [XmlElement(ElementName = "CONTENTS")]
        public string CONTENTS
        {
            get { return _CONTENTS; }
            set { _CONTENTS = value; }
        }

        private string _CREATED_TIME;

        [XmlElement(ElementName = "CREATED_TIME")]
        public string CREATED_TIME
        {
            get { return _CREATED_TIME; }
            set { _CREATED_TIME = value; }
        }

        private string _UPDATED_TIME;

        [XmlElement(ElementName = "UPDATED_TIME")]
        public string UPDATED_TIME
        {
            get { return _UPDATED_TIME; }
            set { _UPDATED_TIME = value; }
        }

        private string _ROW_INSERT_DATA;

        [XmlElement(ElementName = "ROW_INSERT_DATA")]
        public string ROW_INSERT_DATA
        {
            get { return _ROW_INSERT_DATA; }
            set { _ROW_INSERT_DATA = value; }
        }

        private string _IS_DELETED;

        [XmlElement(ElementName = "IS_DELETED")]
        public string IS_DELETED
        {
            get { return _IS_DELETED; }
            set { _IS_DELETED = value; }
        }

        private string _USER_ID;

        [XmlElement(ElementName = "USER_ID")]
        public string USER_ID
        {
            get { return _USER_ID; }
            set { _USER_ID = value; }
        }

        private string _IP;

        [XmlElement(ElementName = "IP")]
        public string IP
        {
            get { return _IP; }
            set { _IP = value; }
        }

        private string _CHECK_SUM;

        [XmlElement(ElementName = "CHECK_SUM")]
        public string CHECK_SUM
        {
            get { return _CHECK_SUM; }
            set { _CHECK_SUM = value; }
        }

        private string _TIME_STAMP;

        [XmlElement(ElementName = "TIME_STAMP")]
        public string TIME_STAMP
        {
            get { return _TIME_STAMP; }
            set { _TIME_STAMP = value; }
        }

        private string _SITE_ID;

        [XmlElement(ElementName = "SITE_ID")]
        public string SITE_ID
        {
            get { return _SITE_ID; }
            set { _SITE_ID = value; }
        }

        private string _SYSTEM_ID;

        [XmlElement(ElementName = "SYSTEM_ID")]
        public string SYSTEM_ID
        {
            get { return _SYSTEM_ID; }
            set { _SYSTEM_ID = value; }
        }

        private string _IS_PROCESSED;

        [XmlElement(ElementName = "IS_PROCESSED")]
        public string IS_PROCESSED
        {
            get { return _IS_PROCESSED; }
            set { _IS_PROCESSED = value; }
        }

        private string _REPLIES;

        [XmlElement(ElementName = "REPLIES")]
        public string REPLIES
        {
            get { return _REPLIES; }
            set { _REPLIES = value; }
        }

        private string _PLUS_ONERS;

        [XmlElement(ElementName = "PLUS_ONERS")]
        public string PLUS_ONERS
        {
            get { return _PLUS_ONERS; }
            set { _PLUS_ONERS = value; }
        }

        private string _RESHARERS;

        [XmlElement(ElementName = "RESHARERS")]
        public string RESHARERS
        {
            get { return _RESHARERS; }
            set { _RESHARERS = value; }
        }

        private string _VIDEOS;

        [XmlElement(ElementName = "VIDEOS")]
        public string VIDEOS
        {
            get { return _VIDEOS; }
            set { _VIDEOS = value; }
        }


        private string _UNIQUE_KEY;

        [XmlElement(ElementName = "UNIQUE_KEY")]
        public string UNIQUE_KEY
        {
            get { return _UNIQUE_KEY; }
            set { _UNIQUE_KEY = value; }
        }

    }


    /// <summary>
    /// Root element GooglePlusDTL, which wraps the list of records to deserialize.
    /// </summary>
    [XmlRootAttribute(ElementName = "GooglePlusDTL")]
    public class GooglePlusDetails
    {
        private GooglePlus[] _GooglePlus;

        /// <summary>
        /// XmlElement on the array makes each record a repeated GooglePlus child directly under the
        /// root, with no wrapper element around the list.
        /// </summary>
        [XmlElement(ElementName = "GooglePlus")]
        public GooglePlus[] GooglePlus
        {
            get { return _GooglePlus; }
            set { _GooglePlus = value; }
        }
    }
}
