/*
 * Defines the shapes that proxy replies deserialize into, a static class of application settings,
 * function identifier constants, and the job records passed between fetch steps. CallResp wraps a
 * response1 that pairs an image string with a metadata1 block of text tags. VideoResp wraps a
 * VideoResp1 with one URL, a list of file URLs and a delete URL, and the proxy helpers in ProxyCls
 * return both from their JSON replies. CONF reads all of its static fields from AppSettings once,
 * when the class is first used, and its GetQueryFromXML looks up named query text in an XML file.
 * Media and its subclasses describe one scheduled fetch: its identifiers, date range, status and
 * an Audit of the outcome.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Xml.Serialization;
using System.Xml;
using System;


namespace evmeNia.Classes
{
    public class Settings
    {
    }

    /// <summary>
    /// Holds one response1. Json.NET binds it by property name, so renaming response, image or
    /// metadata changes which reply members get filled.
    /// </summary>
    public class CallResp
    {
        private response1 responseField;

        public response1 response
        {
            get
            {
                return this.responseField;
            }
            set
            {
                this.responseField = value;
            }
        }
    }
    /// <summary>
    /// Pairs the image string with its tag block. Neither property is checked or given a default
    /// here, so a reply that lacks either one leaves it null.
    /// </summary>
    public class response1
    {

        private string imageField;

        private metadata1 metadataField;

        public string image
        {
            get
            {
                return this.imageField;
            }
            set
            {
                this.imageField = value;
            }
        }

        public metadata1 metadata
        {
            get
            {
                return this.metadataField;
            }
            set
            {
                this.metadataField = value;
            }
        }
    }
    /// <summary>
    /// Every tag is stored as plain text, ExifOffset included, so numeric or date values arrive
    /// unparsed and callers must convert them. Any tag missing from the reply stays null.
    /// </summary>
    public class metadata1

    {
        private string CopyrightField;
        private string XPCommentField;
        private string ArtistField;
        private string MakeField;
        private string ImageDescriptionField;
        private string XPTitleField;
        private string ExifOffsetField;
        private string XPKeywordsField;
        private string XPAuthorField;
        private string XPSubjectField;


        public string Copyright
        {
            get
            {
                return this.CopyrightField;
            }
            set
            {
                this.CopyrightField = value;
            }
         }



        public string XPComment
        {
            get
            {
                return this.XPCommentField;
            }
            set
            {
                this.XPCommentField = value;
            }
        }
       

        public string Artist
        {
            get
            {
                return this.ArtistField;
            }
            set
            {
                this.ArtistField = value;
            }
        }

        public string Make
        {
            get
            {
                return this.MakeField;
            }
            set
            {
                this.MakeField = value;
            }
        }

        public string ImageDescription
        {
            get
            {
                return this.ImageDescriptionField;
            }
            set
            {
                this.ImageDescriptionField = value;
            }
        }

        public string XPTitle
        {
            get
            {
                return this.XPTitleField;
            }
            set
            {
                this.XPTitleField = value;
            }
        }

        public string ExifOffset
        {
            get
            {
                return this.ExifOffsetField;
            }
            set
            {
                this.ExifOffsetField = value;
            }
        }

        public string XPKeywords
        {
            get
            {
                return this.XPKeywordsField;
            }
            set
            {
                this.XPKeywordsField = value;
            }
        }

        public string XPAuthor
        {
            get
            {
                return this.XPAuthorField;
            }
            set
            {
                this.XPAuthorField = value;
            }
        }

        public string XPSubject
        {
            get
            {
                return this.XPSubjectField;
            }
            set
            {
                this.XPSubjectField = value;
            }
        }
    }


    /// <summary>
    /// Holds one VideoResp1. Serializers and callers reach it through the property name respone,
    /// not through the name of its backing field.
    /// </summary>
    public class VideoResp
    {
        private VideoResp1 responseField;

        public VideoResp1 respone
        {
            get
            {
                return this.responseField;
            }
            set
            {
                this.responseField = value;
            }
        }

    }

    /// <summary>
    /// url holds a single address, while fileurl can hold several. The list is not created here, so
    /// it stays null unless the reply supplies it, and callers must check it before they iterate.
    /// </summary>
    public class VideoResp1 {

        private string urlField;
        private List<string> fileurlField;
        private string delurlField;


        public string url
        {
            get
            {
                return this.urlField;
            }
            set
            {
                this.urlField = value;
            }
        }

        public List<string> fileurl
        {
            get
            {
                return this.fileurlField;
            }
            set
            {
                this.fileurlField = value;
            }
        }

        public string delurl
        {
            get
            {
                return this.delurlField;
            }
            set
            {
                this.delurlField = value;
            }
        }
    }

    /// <summary>
    /// All fields are static initializers, and they run together the first time any member of CONF
    /// is touched. If one initializer throws, the type fails to load, and that use and every later
    /// use of CONF throws TypeInitializationException.
    /// </summary>
    public class CONF
    {
        public static string APP_SM_QUERY = ConfigurationManager.AppSettings["SMQueriesFilePath"];
        /// <summary>
        /// GetQueryFromXML loads its queries from this path. The key NEWQueriesFilePath differs
        /// from the key that APP_NEW_QUERY reads only in letter case, and AppSettings matches keys
        /// without regard to case, so both fields hold the same path.
        /// </summary>
        public static string APP_PROC_QUERY = ConfigurationManager.AppSettings["NEWQueriesFilePath"];
        public static string APP_CR_QUERY = ConfigurationManager.AppSettings["CRQueriesFilePath"];
        public static string APP_NEW_QUERY = ConfigurationManager.AppSettings["NewQueriesFilePath"];

        public static string APP_FTSM_SCHEMA = ConfigurationManager.AppSettings["FTSM_SCHEMA"];
        public static string APP_FTDB_SCHEMA = ConfigurationManager.AppSettings["FT_SCHEMA"];
        public static string APP_FTDBCON = ConfigurationManager.AppSettings["FTUsersConnectionString"];
        public static string APP_SMDBCON = ConfigurationManager.AppSettings["FTSMConnectionString"];
        /// <summary>
        /// Int32.Parse runs during type initialization. A missing key passes null and throws
        /// ArgumentNullException, and a non-numeric value throws FormatException; either one stops
        /// CONF from loading. SRV_TIMEOUT, YT_TYPE and APP_NO_CACHE follow the same rule.
        /// </summary>
        public static int APP_DBENGINE = Int32.Parse(ConfigurationManager.AppSettings["FTUsersDBEngine"]);
        /// <summary>
        /// Calling ToString() on a missing key throws NullReferenceException while the type
        /// initializes. Plain reads such as APP_FTSM_SCHEMA just hold null when their key is
        /// absent, so these ToString() keys are required.
        /// </summary>
        public static string APP_PROXY = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();
        public static int SRV_TIMEOUT = Int32.Parse(ConfigurationManager.AppSettings["SERVICE_TIMEOUT"]);
        public static string SRV_URL = ConfigurationManager.AppSettings["SM_SERVICE"].ToString();
        public static string SRV_HDRUSER = ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString();
        public static string SRV_HDRPASS = ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString();

        public static string APP_INSTANCE_ID = ConfigurationManager.AppSettings["INSTANCE_ID"].ToString();

        public static string APP_FT_SCHEMA = ConfigurationManager.AppSettings["FTUsersDBName"];
        public static string APP_GROUP_NAME = ConfigurationManager.AppSettings["GROUPNAME"];
        public static string APP_DATE_FORMAT = ConfigurationManager.AppSettings["DATE_FORMAT"];
        public static string APP_PHOTO_SAVE = ConfigurationManager.AppSettings["PhysicalSave"];
        public static string APP_IMG_PATH = ConfigurationManager.AppSettings["ImagePhysicalPath"];
        public static string APP_IMGTHUMB_PATH = ConfigurationManager.AppSettings["ImageThumb"];
        public static int YT_TYPE = Int32.Parse(ConfigurationManager.AppSettings["YTType"]);

        public static string APP_MAIL_HOUR = ConfigurationManager.AppSettings["DownH"];
        public static string APP_MAIL_SUBJECT = ConfigurationManager.AppSettings["DownSubject"];

        public static string APP_MAIL_PATH = ConfigurationManager.AppSettings["OAMRUrl"];
        public static string APP_MAIL_APP_ID = ConfigurationManager.AppSettings["MailerAppID"];
        public static string APP_MAIL_APP_NAME = ConfigurationManager.AppSettings["MailerAppName"];
        public static string APP_MAIL_EVENT = ConfigurationManager.AppSettings["MailerEventID"];
        public static string APP_MAIL_SENDER = ConfigurationManager.AppSettings["MailerSender"];
        public static string APP_MAIL_RECEIVER = ConfigurationManager.AppSettings["MailerReceiver"];
        public static string APP_MAIL_CC = ConfigurationManager.AppSettings["MailerCC"];
        public static string APP_MAIL_BCC = ConfigurationManager.AppSettings["MailerBCC"];
        public static string APP_AGENTLIST = ConfigurationManager.AppSettings["AgentList"];

        
        public static string WHATSAPP_URL = ConfigurationManager.AppSettings["WhatsappService"].ToString();
        public static string WHATSAPP_USR = ConfigurationManager.AppSettings["WhatsAppSoapHeaderUserName"].ToString();
        public static string WHATSAPP_PASS = ConfigurationManager.AppSettings["WhatsAppSoapHeaderPassword"].ToString();

        public static string APP_PHOTO_PATH = ConfigurationManager.AppSettings["phVD"];
        public static string APP_PHOTO_FOLDER = ConfigurationManager.AppSettings["phIMG"];
        public static string IMGPROC_URL = ConfigurationManager.AppSettings["ImgProcService"].ToString();

        public static string APP_MAIL_NOTIFY = ConfigurationManager.AppSettings["CrawlerNotification"];
        public static string APP_MAIL_RECEIVER_EX = ConfigurationManager.AppSettings["MailerReceiverEx"];
        public static string APP_MAIL_CRAWLER_SUBJECT = ConfigurationManager.AppSettings["CrawlerSubject"];
        public static string APP_MAIL_CRAWLER_ID = ConfigurationManager.AppSettings["CrawlerAppID"];
        public static string APP_MAIL_CRAWLER_NAME = ConfigurationManager.AppSettings["CrawlerAppName"];
        public static string APP_MAIL_CRAWLER_EVENT = ConfigurationManager.AppSettings["CrawlerEventID"];
        /// <summary>
        /// These two values stay raw strings, unlike SRV_TIMEOUT, so a bad value fails only at the
        /// point where a caller converts it, not when CONF loads.
        /// </summary>
        public static string APP_TW_RT_COUNT = ConfigurationManager.AppSettings["RTWCount"];
        public static string APP_CRAWLER_DIFF_SEC = ConfigurationManager.AppSettings["DiffSeconds"];
        public static string APP_MAIL_CRAWLER_PERFORMANCE_SUBJECT = ConfigurationManager.AppSettings["CrawlerPerformaceSubject"];
        public static string APP_MAIL_CRAWLER_PERFORMANCE_EVENT = ConfigurationManager.AppSettings["CrawlerPerformaceEventID"];

        public static string APP_CON_FTSMG = ConfigurationManager.AppSettings["FTSMGConnectionString"];
        public static string APP_FTSMG_SCHEMA = ConfigurationManager.AppSettings["FTSMG_SCHEMA"];
        public static int APP_NO_CACHE = int.Parse(ConfigurationManager.AppSettings["NO_CACHE"]);
        public static string SRV_MEDIA_UP = ConfigurationManager.AppSettings["MEDIA_UP"];


        /// <summary>
        /// Reloads the file at APP_PROC_QUERY from disk on every call, selects the element
        /// QUERIES/strQueryName and returns its text with newlines and tabs removed. Carriage
        /// returns and spaces are kept. For example, a node holding "SELECT *\n\tFROM T" comes back
        /// as "SELECT *FROM T", so query text needs its own spaces between words written on
        /// separate lines.
        /// </summary>
        public static string GetQueryFromXML(string strQueryName)
        {
            string strQuery = "";
            XmlDocument xmlQueries = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file refers
            // to.
            xmlQueries.XmlResolver = null;
            try
            {

                xmlQueries.Load(APP_PROC_QUERY);
                // strQueryName becomes part of an XPath expression, so it must be a valid element
                // name. Other input changes which node matches or makes SelectSingleNode throw,
                // and that exception also reaches the caller.
                XmlNode node = xmlQueries.SelectSingleNode("QUERIES/" + strQueryName);

                // Only an InnerText that is exactly empty counts as missing. An element holding
                // only whitespace passes this check and comes back as spaces or an empty string
                // once tabs and newlines are stripped.
                if (node == null || node.InnerText == "")
                    throw new Exception(strQueryName + " Not found in Queries file");

                strQuery = node.InnerText;
                strQuery = strQuery.Replace("\n", "");
                strQuery = strQuery.Replace("\t", "");
                strQuery = strQuery.Replace("\t", "");

            }
            catch (Exception e)
            {
                // Every failure reaches the caller: a missing file, malformed XML or the not-found
                // check. Nothing is swallowed, so callers get an exception, never an empty query.
                throw e;
            }
            return strQuery;
        }
    }

    /// <summary>
    /// The values are strings, so they compare directly with Media.Function_ID without conversion.
    /// String comparison is exact, which means "09" would not match YT_USER. No two constants share
    /// a value, so a Function_ID maps to at most one name.
    /// </summary>
    public class FUNC_ID
    {



        public const string FS_USER_DTL = "87";
        public const string FS_VENUES_PHOTO = "88";
        public const string FS_VENUES_FEEDBACK = "89";
        public const string FS_VENUES_DTL = "90";

        public const string TW_FLWR = "10";
        public const string TW_FLWG = "11";
        public const string TW_TWEETS = "43";
        public const string TW_COUNT = "18";
        public const string TW_DTL = "19";
        public const string TW_RETWEETS = "29";
        public const string TW_HASHTAGS = "431";
        public const string TW_TWEETS_SH = "45";
        public const string TW_DTL_EX = "91";
        public const string TW_DTL_EX1 = "911";
        public const string TW_DTL_EX2 = "912";

        public const string INST_PHOTOS = "24";
        public const string INST_PROFILEINFO = "25";
        public const string INST_MEDIA = "63";
        public const string INST_USR_SRCH = "65";
        public const string INST_USR_MEDIA = "64";
        public const string INST_USR_DTL = "66";
        public const string INST_PRV_USR_DTL = "77";
        public const string INST_USR_COMMENTS = "83";

        public const string FB_COUNT = "17";
        public const string FB_POSTS = "28";
        public const string FB_PHOTOS = "35";
        public const string FB_PROFILEINFO = "20";
        public const string FB_POSTCOMMENTS = "21";

        public const string NW_FEEDS = "40";
        public const string SK_LONLAT = "62";
        public const string MAILS_DTL = "201";
        public const string WHTS_DTL = "79";


        public const string GP_DTL = "14";
        public const string GP_POSTS = "49";

        public const string CHNL = "58";

        public const string GRP_INFO = "80";
        public const string GRP_MNTR_INFO = "81";
        public const string GRP_MNTR_DTL = "82";

        public const string VK_USR = "551";
        public const string VK_WALL = "552";
        public const string VK_FRIENDS = "553";
        public const string VK_FOLLOWERS = "554";
        public const string VK_COM_USERS = "555";
        public const string VK_COM_WALL = "556";
        public const string VK_ALBUMS = "557";
        public const string VK_ALBUM_PHOTOS = "558";

        public const string YT_USER = "9";
        public const string YT_CHNL = "901";
        public const string YT_FEEDS = "902";

        public const string PHOTO_DIST_GENERAL = "600";


    }

    /// <summary>
    /// Records the outcome of one run for a Media job. ErrorCode and Records are stored as text, so
    /// numeric checks need parsing.
    /// </summary>
    public class Audit
    {
        public string Remark;
        public string ErrorCode;
        public string Records;
        public string ErrorType;
    }

    /// <summary>
    /// The Serializable attribute is needed on the base class and on each derived class. Audit and
    /// Keyword are not marked Serializable, so binary serialization needs them to be serializable
    /// too.
    /// </summary>
    [Serializable]
    public class Media
    {
        public string  Sm_d_ID;
        public string  Screen_Name;
        public string  Auto_ID;
        public string  Data_ID;
        /// <summary>
        /// Dates and times in this record are strings in whatever format the writer used.
        /// CONF.APP_DATE_FORMAT holds a configured format, but nothing in this class applies it.
        /// </summary>
        public string  Last_Update;
        public string  Last_Run;
        public string  ModuleID;
        public string  Function_ID;
        public string  Status_ID;
        public string  Priority;
        public string  Email;
        public string  DateFrom;
        public string  DateTo;
        public string  PostType;
        public string  CallStartDate;
        public string  CallEndDate;
        public string  SrvStartDate;
        public string  SrvEndDate;
        public Audit Audit;
        public string DailyRefresh;
        /// <summary>
        /// strKeywords keeps the keywords as one string, and objKeywords keeps them as Keyword
        /// objects. They are separate fields, and nothing here keeps them in step.
        /// </summary>
        public string strKeywords;
        public Keyword[] objKeywords;
        
    }

    [Serializable]
    public class MediaPhoto: Media
    {
        public string TagSelect;
        public string TagUpdate;
        public string SourceUrl;
    } 

    [Serializable]
    public class Facebook : Media
    {
        public string PostID;
        /// <summary>
        /// ProfileType is the only numeric field in these Media types, and it stays 0 unless
        /// something sets it.
        /// </summary>
        public int ProfileType;
    }

    [Serializable]
    public class Twitter: Media
    {
        public Twitter()
        {

        }
    }
    
    [Serializable]
    public class Instagram : Media
    {
        public Instagram()
        {

        }
    }

    /// <summary>
    /// Every field is a string, including counts and ids such as TopCount and CountryId, so a
    /// consumer parses them itself. Any field left unset stays null.
    /// </summary>
    public class DistributedData
    {
        public string  AutoId;
        public string  InstanceId;
        public string  FunctionId;
        public string  ModuleId;
        public string  TagName;
        public string  CatId;
        public string  CountryId;
        public string  GrpId;
        public string  TypeId;
        public string  TopCount;
        public string ServiceUrl;
        public string DateFormat;
        public string  TagPhSelect;
        public string  TagPhUpdate;
        public string FlagWizard;
        public string CountryOpr;

    }

    /// <summary>
    /// Links a photo's Id and UniqueId to its external URL, all held as strings.
    /// </summary>
    public class SMPhotos
    {
        public string Id;
        public string UrlExternal;
        public string UniqueId;
    }

}
