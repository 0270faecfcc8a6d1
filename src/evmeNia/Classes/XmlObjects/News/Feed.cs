/*
 * Describes news items as XML-serializable types. Feed binds one News element, and Feeds binds an
 * ArrayOfNews root whose News children are collected into a list. Every value, including dates,
 * flags and ids, is held as a string in a private field behind a get/set pair, with no parsing,
 * defaulting or validation, so callers see exactly the text in the XML. Deserialize with an
 * XmlSerializer for Feeds to get all items at once, or for Feed to read a single News element.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace evmeNia.Classes.XmlObjects.News
{
    /// <summary>
    /// The root name News applies only when a Feed is the document root; inside Feeds, the element
    /// name comes from the News property, which uses the same tag.
    /// </summary>
    [XmlRoot(ElementName = "News")]
    public class Feed
    {
        /// <summary>
        /// Every backing field starts as null and stays null when its element is absent from the
        /// input.
        /// </summary>
        private String _TIME_STAMP;
        private String _SITE_ID;
        private String _NEWS_ID;
        private String _CHANNEL_ID;
        private String _TITLE;
        private String _CHANNEL_NAME;
        private String _CHANNEL_NAME_AR;
        private String _DESCRIPTION;
        private String _STRIPPED_DESCRIPTION;
        private String _PUBLISHED_DATE;
        private String _SWITCHED_PUBLISHED_DATE;
        private String _LINK_URL;
        private String _ROW_INSERT_DATE;
        private String _IS_DELETED;
        private String _IS_PROCESSED;
        private String _IS_STREAM_PROCESSED;
        private String _GROUP_ID;
        private String _ROW;
        private String _UNIQUE_KEY;
        private String _PARENT_CHANNEL_ID;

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

        /// <summary>
        /// This is identifier text only; the class does not check that NEWS_ID or UNIQUE_KEY is
        /// unique within a Feeds list.
        /// </summary>
        [XmlElement(ElementName = "NEWS_ID")]
        public String NEWS_ID
        {
            get
            {
                return this._NEWS_ID;
            }

            set
            {
                this._NEWS_ID = value;
            }
        }

        [XmlElement(ElementName = "CHANNEL_ID")]
        public String CHANNEL_ID
        {
            get
            {
                return this._CHANNEL_ID;
            }

            set
            {
                this._CHANNEL_ID = value;
            }
        }

        [XmlElement(ElementName = "TITLE")]
        public String TITLE
        {
            get
            {
                return this._TITLE;
            }

            set
            {
                this._TITLE = value;
            }
        }

        /// <summary>
        /// CHANNEL_NAME and CHANNEL_NAME_AR are separate elements; if one is missing it stays null,
        /// with no fallback to the other.
        /// </summary>
        [XmlElement(ElementName = "CHANNEL_NAME")]
        public String CHANNEL_NAME
        {
            get
            {
                return this._CHANNEL_NAME;
            }

            set
            {
                this._CHANNEL_NAME = value;
            }
        }

        [XmlElement(ElementName = "CHANNEL_NAME_AR")]
        public String CHANNEL_NAME_AR
        {
            get
            {
                return this._CHANNEL_NAME_AR;
            }

            set
            {
                this._CHANNEL_NAME_AR = value;
            }
        }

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

        /// <summary>
        /// This is held separately from DESCRIPTION, and this class never derives one from the
        /// other, so the source must supply both.
        /// </summary>
        [XmlElement(ElementName = "STRIPPED_DESCRIPTION")]
        public String STRIPPED_DESCRIPTION
        {
            get
            {
                return this._STRIPPED_DESCRIPTION;
            }

            set
            {
                this._STRIPPED_DESCRIPTION = value;
            }
        }

        /// <summary>
        /// Dates are text, not DateTime, so no culture or format conversion happens here, and any
        /// comparison on this value is a string comparison.
        /// </summary>
        [XmlElement(ElementName = "PUBLISHED_DATE")]
        public String PUBLISHED_DATE
        {
            get
            {
                return this._PUBLISHED_DATE;
            }

            set
            {
                this._PUBLISHED_DATE = value;
            }
        }

        /// <summary>
        /// This is independent of PUBLISHED_DATE; nothing here keeps the two in step.
        /// </summary>
        [XmlElement(ElementName = "SWITCHED_PUBLISHED_DATE")]
        public String SWITCHED_PUBLISHED_DATE
        {
            get
            {
                return this._SWITCHED_PUBLISHED_DATE;
            }

            set
            {
                this._SWITCHED_PUBLISHED_DATE = value;
            }
        }

        [XmlElement(ElementName = "LINK_URL")]
        public String LINK_URL
        {
            get
            {
                return this._LINK_URL;
            }

            set
            {
                this._LINK_URL = value;
            }
        }

        [XmlElement(ElementName = "ROW_INSERT_DATE")]
        public String ROW_INSERT_DATE
        {
            get
            {
                return this._ROW_INSERT_DATE;
            }

            set
            {
                this._ROW_INSERT_DATE = value;
            }
        }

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

        /// <summary>
        /// Processing flags are strings like IS_DELETED above; setting one changes only this
        /// object, since the class has no persistence of its own.
        /// </summary>
        [XmlElement(ElementName = "IS_PROCESSED")]
        public String IS_PROCESSED
        {
            get
            {
                return this._IS_PROCESSED;
            }

            set
            {
                this._IS_PROCESSED = value;
            }
        }        

        [XmlElement(ElementName = "IS_STREAM_PROCESSED")]
        public String IS_STREAM_PROCESSED
        {
            get
            {
                return this._IS_STREAM_PROCESSED;
            }

            set
            {
                this._IS_STREAM_PROCESSED = value;
            }
        }

        [XmlElement(ElementName = "GROUP_ID")]
        public String GROUP_ID
        {
            get
            {
                return this._GROUP_ID;
            }

            set
            {
                this._GROUP_ID = value;
            }
        }

        /// <summary>
        /// This text value is not computed from the item's position in Feeds.News.
        /// </summary>
        [XmlElement(ElementName = "ROW")]
        public String ROW
        {
            get
            {
                return this._ROW;
            }

            set
            {
                this._ROW = value;
            }
        }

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

        /// <summary>
        /// This is stored independently of CHANNEL_ID; nothing here resolves or validates the
        /// parent link.
        /// </summary>
        [XmlElement(ElementName = "PARENT_CHANNEL_ID")]
        public String PARENT_CHANNEL_ID
        {
            get
            {
                return this._PARENT_CHANNEL_ID;
            }

            set
            {
                this._PARENT_CHANNEL_ID = value;
            }
        }
    }    

    /// <summary>
    /// This is the document root for a batch of items, with the namespace attributes below sitting
    /// alongside the list.
    /// </summary>
    [XmlRoot(ElementName = "ArrayOfNews")]
    public class Feeds
    {
        private List<Feed> _News;
        private String _Xsd;
        private String _Xsi;

        /// <summary>
        /// XmlElement on the list places the News elements directly under ArrayOfNews with no
        /// wrapping element, one Feed per News element, in document order.
        /// </summary>
        [XmlElement(ElementName = "News")]
        public List<Feed> News
        {
            get
            {
                return this._News;
            }

            set
            {
                this._News = value;
            }
        }

        /// <summary>
        /// The attribute is bound in the reserved xmlns namespace, so it corresponds to the
        /// xmlns:xsd declaration on the root rather than to ordinary data.
        /// </summary>
        [XmlAttribute(AttributeName = "xsd", Namespace = "http://www.w3.org/2000/xmlns/")]
        public String Xsd
        {
            get
            {
                return this._Xsd;
            }

            set
            {
                this._Xsd = value;
            }
        }

        /// <summary>
        /// This uses the same mapping as Xsd, for the xsi prefix; both are plain strings, and
        /// nothing here checks their values.
        /// </summary>
        [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
        public String Xsi
        {
            get
            {
                return this._Xsi;
            }

            set
            {
                this._Xsi = value;
            }
        }        
    }
}
