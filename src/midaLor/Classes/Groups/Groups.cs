/*
 * Maps GROUPS, MONITORS and DETAILS XML documents onto plain classes through XmlSerializer
 * attributes, and writes parsed groups to the database. GroupsPost holds a deserialized GROUPS
 * object and a DBAccess connection. Both must be set, through the constructor or the properties,
 * before Save is called. Save turns each GROUP into one insert statement built from a query
 * template, then traces and executes the statements one at a time.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using OA.DB;
using evmeNia.Classes;
using Newtonsoft.Json;

namespace midaLor.Classes.Groups
{
    public class GroupsPost
    {
        private evmeNia.Classes.Media _objMedia;
        public evmeNia.Classes.Media objMedia
        {
            get { return _objMedia; }
            set { _objMedia = value; }
        }

        private string _is_proc;
        public string is_proc
        {
            get { return _is_proc; }
            set { _is_proc = value; }
        }

        private OA.DB.DBAccess _objDA;
        public OA.DB.DBAccess objDA
        {
            get { return _objDA; }
            set { _objDA = value; }
        }

        private GROUPS _obj;
        public GROUPS obj
        {
            get { return _obj; }
            set { _obj = value; }
        }

        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        public GroupsPost()
        {

        }

        /// <summary>
        /// Stores the arguments as they are. Save reads obj and objDA, so neither may be null when
        /// it runs.
        /// </summary>
        public GroupsPost(GROUPS obj, OA.DB.DBAccess objDA, evmeNia.Classes.Media objMedia, string type)
        {
            this.objDA = objDA;
            this.obj = obj;
            this.objMedia = objMedia;
            this.type = type;
        }

        /// <summary>
        /// Runs one statement per GROUP element. An empty array executes nothing, and a null array
        /// makes the foreach throw NullReferenceException. Each statement goes to ExecCommand
        /// separately, so if a later group fails, earlier ones have already been sent.
        /// </summary>
        public void Save()
        {
            string strSQL = "";
            foreach (GROUP objGroup in obj.GROUP)
            {
                // The template is fetched again on every pass because Replace returns a new
                // string. Reusing the filled text would leave no placeholders for the next group.
                strSQL = CONF.GetQueryFromXML("INSERT_FT_GRP");
                strSQL = strSQL.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                // Replace substitutes every occurrence of a placeholder, and each value has its
                // quotes doubled first.
                strSQL = strSQL.Replace("%GROUP_ID%", EscapeSql(objGroup.GROUP_ID));
                strSQL = strSQL.Replace("%GROUP_NAME%", EscapeSql(objGroup.GROUP_NAME));
                strSQL = strSQL.Replace("%CREATE_AT%", EscapeSql(objGroup.CREATED_DATE));
                // Writes the final statement to the ASP.NET trace under the category "sql" before
                // it runs.
                HttpContext.Current.Trace.Warn("sql", strSQL);
                objDA.ExecCommand(strSQL);

            }
        }

        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil. Null stays null, and
        /// string.Replace with a null new value removes the placeholder text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

    [XmlRoot(ElementName = "GROUP")]
    public class GROUP
    {
        [XmlElement(ElementName = "GROUP_ID")]
        public string GROUP_ID { get; set; }
        [XmlElement(ElementName = "GROUP_NAME")]
        public string GROUP_NAME { get; set; }
        [XmlElement(ElementName = "CREATED_DATE")]
        public string CREATED_DATE { get; set; }
    }

    [XmlRoot(ElementName = "GROUPS")]
    public class GROUPS
    {
        /// <summary>
        /// An array marked with XmlElement maps to repeated GROUP children directly under GROUPS,
        /// with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "GROUP")]
        public GROUP[] GROUP { get; set; }
    }

    [XmlRoot(ElementName = "MONITOR")]
    public class MONITOR
    {
        [XmlElement(ElementName = "MONITOR_ID")]
        public string MONITOR_ID { get; set; }
        [XmlElement(ElementName = "MONITOR_NAME")]
        public string MONITOR_NAME { get; set; }
        [XmlElement(ElementName = "KEYWORD")]
        public string KEYWORD { get; set; }
        [XmlElement(ElementName = "SITE")]
        public string SITE { get; set; }
        [XmlElement(ElementName = "SOURCE")]
        public string SOURCE { get; set; }
    }

    [XmlRoot(ElementName = "MONITORS")]
    public class MONITORS
    {
        [XmlElement(ElementName = "MONITOR")]
        public MONITOR[] MONITOR { get; set; }
    }

    [XmlRoot(ElementName = "DETAIL")]
    public class DETAIL
    {
        [XmlElement(ElementName = "TITLE")]
        public string TITLE { get; set; }
        [XmlElement(ElementName = "PUBLISHED_DATE")]
        public string PUBLISHED_DATE { get; set; }
        [XmlElement(ElementName = "RECEIVE_DATE")]
        public string RECEIVE_DATE { get; set; }
        [XmlElement(ElementName = "SOURCE")]
        public string SOURCE { get; set; }
        [XmlElement(ElementName = "AUTHOR")]
        public string AUTHOR { get; set; }
        [XmlElement(ElementName = "DISPLAY")]
        public string DISPLAY { get; set; }
        [XmlElement(ElementName = "LINK")]
        public string LINK { get; set; }
    }

    [XmlRoot(ElementName = "DETAILS")]
    public class DETAILS
    {
        [XmlElement(ElementName = "DETAIL")]
        public DETAIL[] DETAIL { get; set; }
    }
}
