/*
 * Maps an XML document whose root is DocumentElement and which holds one InstagramUserDetails
 * record onto plain objects that XmlSerializer can read and write. InstagramDetails is the root
 * type, and its single property carries the nested record. InstagramUserDetails exposes each child
 * element as a string property backed by a private field. No property validates, converts or trims
 * its value, so callers read exactly the text the XML held, and whatever they set is written back
 * unchanged.
 */
using System;
using System.Web;
using System.Xml.Serialization;

namespace XmlObjects.Instagram
{
    /// <summary>
    /// The root name InstagramUserDetails applies only when this type is serialized on its own;
    /// when it is nested inside InstagramDetails, the element name on that property sets the tag.
    /// XmlSerializer relies on the implicit public parameterless constructor this class gets by
    /// declaring none.
    /// </summary>
    [XmlRoot(ElementName = "InstagramUserDetails")]
    public class InstagramUserDetails
    {
        /// <summary>
        /// Every backing field starts as null. An element that is absent from the input leaves its
        /// field null, and when writing, XmlSerializer leaves out any element whose string value is
        /// null.
        /// </summary>
        private String _INSTAGRAM_ID;
        private String _INSTAGRAM_TYPE_ID;
        private String _INSTAGRAM_QUERY;
        private String _IS_DELETED;
        private String _USER_ID;
        private String _IP;
        private String _CHECK_SUM;
        private String _TIME_STAMP;
        private String _SITE_ID;
        private String _SYSTEM_ID;
        private String _NEXT_URL;
        private String _NEXT_MAX_ID;
        private String _USER_NAME;
        private String _FULL_NAME;
        private String _PROFILE_PICTURE_URL;
        private String _MEDIA_COUNT;
        private String _FOLLOWERS_COUNT;
        private String _FOLLOWING_COUNT;
        private String _INSTAGRAM_USER_ID;
        private String _DESCRIPTION;
        private String _WEBSITE;
        private String _UPDATE_STATUS;
        private String _UPDATE_PROCESSED_AT;
        private String _IS_FAVORITE;
        private String _UPDATE_USER_INFO;
        private String _UNIQUE_KEY;

        /// <summary>
        /// Each element name matches its property name exactly, and XML name matching is
        /// case-sensitive. An input tag such as instagram_id would not bind, and the property would
        /// stay null.
        /// </summary>
        [XmlElement(ElementName = "INSTAGRAM_ID")]
        public String INSTAGRAM_ID
        {
            get
            {
                return this._INSTAGRAM_ID;
            }

            set
            {
                this._INSTAGRAM_ID = value;
            }
        }

        [XmlElement(ElementName = "INSTAGRAM_TYPE_ID")]
        public String INSTAGRAM_TYPE_ID
        {
            get
            {
                return this._INSTAGRAM_TYPE_ID;
            }

            set
            {
                this._INSTAGRAM_TYPE_ID = value;
            }
        }

        [XmlElement(ElementName = "INSTAGRAM_QUERY")]
        public String INSTAGRAM_QUERY
        {
            get
            {
                return this._INSTAGRAM_QUERY;
            }

            set
            {
                this._INSTAGRAM_QUERY = value;
            }
        }

        /// <summary>
        /// The flag is kept as raw text rather than a bool, so whatever encoding the source uses
        /// passes through unchanged and callers must compare strings themselves.
        /// </summary>
        [XmlElement(ElementName = "IS_DELETED")]
        public String IS_DELETED
        {
            get
            {
                return this._IS_DELETED;
            }

            set
            {
                this._IS_DELETED = value;
            }
        }

        [XmlElement(ElementName = "USER_ID")]
        public String USER_ID
        {
            get
            {
                return this._USER_ID;
            }

            set
            {
                this._USER_ID = value;
            }
        }

        [XmlElement(ElementName = "IP")]
        public String IP
        {
            get
            {
                return this._IP;
            }

            set
            {
                this._IP = value;
            }
        }

        /// <summary>
        /// The checksum is stored as given; nothing in this class computes it or checks it against
        /// the other fields.
        /// </summary>
        [XmlElement(ElementName = "CHECK_SUM")]
        public String CHECK_SUM
        {
            get
            {
                return this._CHECK_SUM;
            }

            set
            {
                this._CHECK_SUM = value;
            }
        }

        /// <summary>
        /// The text is not parsed as a date here, so its format is whatever the XML carried.
        /// </summary>
        [XmlElement(ElementName = "TIME_STAMP")]
        public String TIME_STAMP
        {
            get
            {
                return this._TIME_STAMP;
            }

            set
            {
                this._TIME_STAMP = value;
            }
        }

        [XmlElement(ElementName = "SITE_ID")]
        public String SITE_ID
        {
            get
            {
                return this._SITE_ID;
            }

            set
            {
                this._SITE_ID = value;
            }
        }

        [XmlElement(ElementName = "SYSTEM_ID")]
        public String SYSTEM_ID
        {
            get
            {
                return this._SYSTEM_ID;
            }

            set
            {
                this._SYSTEM_ID = value;
            }
        }

        [XmlElement(ElementName = "NEXT_URL")]
        public String NEXT_URL
        {
            get
            {
                return this._NEXT_URL;
            }

            set
            {
                this._NEXT_URL = value;
            }
        }

        /// <summary>
        /// This value is stored alongside NEXT_URL as opaque text; this class neither follows nor
        /// combines them.
        /// </summary>
        [XmlElement(ElementName = "NEXT_MAX_ID")]
        public String NEXT_MAX_ID
        {
            get
            {
                return this._NEXT_MAX_ID;
            }

            set
            {
                this._NEXT_MAX_ID = value;
            }
        }

        [XmlElement(ElementName = "USER_NAME")]
        public String USER_NAME
        {
            get
            {
                return this._USER_NAME;
            }

            set
            {
                this._USER_NAME = value;
            }
        }

        [XmlElement(ElementName = "FULL_NAME")]
        public String FULL_NAME
        {
            get
            {
                return this._FULL_NAME;
            }

            set
            {
                this._FULL_NAME = value;
            }
        }

        [XmlElement(ElementName = "PROFILE_PICTURE_URL")]
        public String PROFILE_PICTURE_URL
        {
            get
            {
                return this._PROFILE_PICTURE_URL;
            }

            set
            {
                this._PROFILE_PICTURE_URL = value;
            }
        }

        /// <summary>
        /// Like the two count properties after it, this is a string. An empty element gives an
        /// empty string rather than zero, and any arithmetic needs the caller to parse it, e.g.
        /// int.Parse("42") gives 42.
        /// </summary>
        [XmlElement(ElementName = "MEDIA_COUNT")]
        public String MEDIA_COUNT
        {
            get
            {
                return this._MEDIA_COUNT;
            }

            set
            {
                this._MEDIA_COUNT = value;
            }
        }

        [XmlElement(ElementName = "FOLLOWERS_COUNT")]
        public String FOLLOWERS_COUNT
        {
            get
            {
                return this._FOLLOWERS_COUNT;
            }

            set
            {
                this._FOLLOWERS_COUNT = value;
            }
        }

        [XmlElement(ElementName = "FOLLOWING_COUNT")]
        public String FOLLOWING_COUNT
        {
            get
            {
                return this._FOLLOWING_COUNT;
            }

            set
            {
                this._FOLLOWING_COUNT = value;
            }
        }

        /// <summary>
        /// This is a separate element from INSTAGRAM_ID and USER_ID, and the class keeps all three
        /// without relating them to each other.
        /// </summary>
        [XmlElement(ElementName = "INSTAGRAM_USER_ID")]
        public String INSTAGRAM_USER_ID
        {
            get
            {
                return this._INSTAGRAM_USER_ID;
            }

            set
            {
                this._INSTAGRAM_USER_ID = value;
            }
        }

        /// <summary>
        /// Free text is stored as-is; XmlSerializer escapes characters such as &lt; and &amp; when
        /// writing and unescapes them when reading.
        /// </summary>
        [XmlElement(ElementName = "DESCRIPTION")]
        public String DESCRIPTION
        {
            get
            {
                return this._DESCRIPTION;
            }

            set
            {
                this._DESCRIPTION = value;
            }
        }

        [XmlElement(ElementName = "WEBSITE")]
        public String WEBSITE
        {
            get
            {
                return this._WEBSITE;
            }

            set
            {
                this._WEBSITE = value;
            }
        }

        [XmlElement(ElementName = "UPDATE_STATUS")]
        public String UPDATE_STATUS
        {
            get
            {
                return this._UPDATE_STATUS;
            }

            set
            {
                this._UPDATE_STATUS = value;
            }
        }

        [XmlElement(ElementName = "UPDATE_PROCESSED_AT")]
        public String UPDATE_PROCESSED_AT
        {
            get
            {
                return this._UPDATE_PROCESSED_AT;
            }

            set
            {
                this._UPDATE_PROCESSED_AT = value;
            }
        }

        [XmlElement(ElementName = "IS_FAVORITE")]
        public String IS_FAVORITE
        {
            get
            {
                return this._IS_FAVORITE;
            }

            set
            {
                this._IS_FAVORITE = value;
            }
        }

        [XmlElement(ElementName = "UPDATE_USER_INFO")]
        public String UPDATE_USER_INFO
        {
            get
            {
                return this._UPDATE_USER_INFO;
            }

            set
            {
                this._UPDATE_USER_INFO = value;
            }
        }

        /// <summary>
        /// Nothing here enforces uniqueness; the key is stored like any other element.
        /// </summary>
        [XmlElement(ElementName = "UNIQUE_KEY")]
        public String UNIQUE_KEY
        {
            get
            {
                return this._UNIQUE_KEY;
            }

            set
            {
                this._UNIQUE_KEY = value;
            }
        }
    }

    /// <summary>
    /// This is the root wrapper for the whole document: deserializing input whose root is
    /// DocumentElement yields this object, and the record inside is reached through the
    /// InstagramUserDetails property.
    /// </summary>
    [XmlRoot(ElementName = "DocumentElement")]
    public class InstagramDetails
    {
        private InstagramUserDetails _InstagramUserDetails;
        /// <summary>
        /// The property holds at most one record and is null when the input has no
        /// InstagramUserDetails element.
        /// </summary>
        [XmlElement(ElementName = "InstagramUserDetails")]
        public InstagramUserDetails InstagramUserDetails
        {
            get
            {
                return this._InstagramUserDetails;
            }

            set
            {
                this._InstagramUserDetails = value;
            }
        }
    }
}
