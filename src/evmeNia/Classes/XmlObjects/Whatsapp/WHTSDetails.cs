/*
 * Stores WhatsApp contact records that arrive as RECORDS XML, one database row per MOBILE entry.
 * Callers fill the record list, the database access object and the media object, through the
 * three-argument constructor or the properties, before calling Save. For each entry, Save loads a
 * query template, fills its placeholders with quote-escaped values, and runs it. When an entry has
 * a base64 profile photo, DrawImage writes it to disk and its returned path goes into the query.
 * The decoded bytes are also bound as a separate parameter.
 */
using OA.DB;
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace evmeNia.Classes.XmlObjects.Whatsapp
{

    public class WHTSDetails
    {
        Media _objmedia;
        String _isproc;
        OA.DB.DBAccess _objDA;
        WhatsappDetails _obj;

        public Media objMedia
        {
            get { return _objmedia; }
            set { _objmedia = value; }
        }
        public string is_proc
        {
            get { return _isproc; }
            set { _isproc = value; }
        }
        public OA.DB.DBAccess objDA
        {
            get { return _objDA; }
            set { _objDA = value; }
        }
        public WhatsappDetails obj
        {
            get { return _obj; }
            set { _obj = value; }
        }
        public WHTSDetails()
        { }
        public WHTSDetails(WhatsappDetails obj, OA.DB.DBAccess objDA, Media objMedia)
        {
            this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL literal, e.g. O'Brien becomes
        /// O''Brien. Null stays null, and string.Replace with a null replacement removes the
        /// placeholder.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// A null record array throws on the foreach, and an empty one runs nothing. Each row runs
        /// as it is built, so if a later row throws, earlier inserts stay done.
        /// </summary>
        public void Save()
        {
            string strSQL = "";
            foreach (MOBILE objs in obj.MOBILE)
            {
                // The template is reloaded for every row because the Replace calls below consume
                // its placeholders.
                strSQL = CONF.GetQueryFromXML("INSERT_WAHTSAPP_DTL");
                // A new dictionary per row keeps Add from throwing on a repeated @IMGBNR key.
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                strSQL = strSQL.Replace("%AUTO_ID%", SqlEscape(objMedia.Auto_ID));
                strSQL = strSQL.Replace("%MOBILE_NO%", SqlEscape(objs.MOBILE_NO));
                strSQL = strSQL.Replace("%CONTACT_NAME%", SqlEscape(objs.CONTACT_NAME));
                strSQL = strSQL.Replace("%REFERENCE_NO%", SqlEscape(objs.REFERENCE_NO));

                if (objs.PROFILE_PHOTO != null && objs.PROFILE_PHOTO != "")
                {
                    strSQL = strSQL.Replace("%PROFILE_PHOTO%", SqlEscape(DrawImage(objs.PROFILE_PHOTO, objs.MOBILE_NO)));
                }
                else
                    strSQL = strSQL.Replace("%PROFILE_PHOTO%", "");
                strSQL = strSQL.Replace("%STATUS%", SqlEscape(objs.STATUS));
                strSQL = strSQL.Replace("%CREATED_AT%", SqlEscape(objs.CREATED_AT));

                if (objs.PROFILE_PHOTO != null && objs.PROFILE_PHOTO != "")
                {
                    // Strips a data URI prefix such as data:image/png;base64, before decoding.
                    // Invalid base64 throws FormatException here, which is not caught.
                    String base64result = System.Text.RegularExpressions.Regex.Replace(objs.PROFILE_PHOTO, @"data:image/[^;]+;base64,", String.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    byte[] outputb = Convert.FromBase64String(base64result);

                    // Replacing the quoted placeholder turns the string literal into a bound
                    // binary parameter. This only matches if the template wraps %IMGBNR% in single
                    // quotes.
                    strSQL = strSQL.Replace("'%IMGBNR%'", "@IMGBNR");
                    dicParams.Add("@IMGBNR", outputb);
                }
                else
                    strSQL = strSQL.Replace("%IMGBNR%", "");

                // HttpContext.Current is only set inside a web request, so Save and DrawImage
                // expect to run in one.
                System.Web.HttpContext.Current.Trace.Warn("sql", strSQL);

                objDA.ExecCommand(strSQL, dicParams);
            }
        }

        /// <summary>
        /// Returns the saved file's path, or an empty string when the picture is empty or saving
        /// throws. Errors go to the request trace instead of the caller.
        /// </summary>
        public string DrawImage(String picture, String name)
        {
            ImageDraw objdraw = new ImageDraw();
            String physicalImg = "";
            try
            {
                if (picture != null && picture != "")
                {

                    String base64result = System.Text.RegularExpressions.Regex.Replace(picture, @"data:image/[^;]+;base64,", String.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    physicalImg = objdraw.SavePhotoBase64(objMedia.ModuleID, base64result, objMedia.Auto_ID, name);

                }
            }
            catch (Exception ex)
            {
                physicalImg = "";
                System.Web.HttpContext.Current.Trace.Warn("Error ", ex.ToString());
            }
            System.Web.HttpContext.Current.Trace.Warn("physicalImg", physicalImg);
            return physicalImg;
        }
    }
    [XmlRoot(ElementName = "MOBILE")]
    public class MOBILE
    {
        [XmlElement(ElementName = "MOBILE_NO")]
        public string MOBILE_NO { get; set; }
        [XmlElement(ElementName = "CONTACT_NAME")]
        public string CONTACT_NAME { get; set; }
        [XmlElement(ElementName = "REFERENCE_NO")]
        public string REFERENCE_NO { get; set; }
        [XmlElement(ElementName = "PROFILE_PHOTO")]
        public string PROFILE_PHOTO { get; set; }
        [XmlElement(ElementName = "STATUS")]
        public string STATUS { get; set; }
        [XmlElement(ElementName = "CREATED_AT")]
        public string CREATED_AT { get; set; }
    }

    [XmlRoot(ElementName = "RECORDS")]
    public class WhatsappDetails
    {
        /// <summary>
        /// Because this is XmlElement on an array, MOBILE elements sit directly under RECORDS with
        /// no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "MOBILE")]
        public MOBILE[] MOBILE { get; set; }
    }
}
