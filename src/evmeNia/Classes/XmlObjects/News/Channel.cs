/*
 * Maps one XML record to a plain object for XmlSerializer, with twelve string properties, each
 * bound to a child element of the same name. Every value is kept as raw text, with no parsing or
 * checks. An element that is absent from the input leaves its property null. An element that is
 * present but empty gives an empty string.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;


namespace evmeNia.Classes.XmlObjects.News
{
    /// <summary>
    /// This root name applies only when a Channel is serialized as the document root. When it is
    /// nested inside another serialized type, that type's attributes choose the element name.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "GroupRSSLinks")]
    public class Channel
    {
        /// <summary>
        /// Backing fields start as null. The serializer fills them only through the public setters
        /// below.
        /// </summary>
        private string cHANNEL_IDField;
        private string pARENT_CHANNEL_IDField;
        private string nAMEField;
        private string nAME_ARField;
        private string uRLField;
        private string lANGUAGEField;
        private string lOGOField;
        private string eSTABLISH_DATEField;
        private string cOUNTRY_IDField;
        private string tYPE_IDField;
        private string tYPE_NAMEField;
        private string iS_DELField;



        /// <summary>
        /// Element names are matched case-sensitively. An input element spelled differently, such
        /// as "Channel_Id", is ignored and leaves this property null.
        /// </summary>
        [XmlElement(ElementName ="CHANNEL_ID")]
        public string CHANNEL_ID
        {
            get
            {
                return this.cHANNEL_IDField;
            }
            set
            {
                this.cHANNEL_IDField = value;
            }
        }

        /// <summary>
        /// The ID is held as text, so "007" and "7" stay distinct. Any comparison between IDs is
        /// plain string comparison.
        /// </summary>
        [XmlElement(ElementName = "PARENT_CHANNEL_ID")]
        public string PARENT_CHANNEL_ID
        {
            get
            {
                return this.pARENT_CHANNEL_IDField;
            }
            set
            {
                this.pARENT_CHANNEL_IDField = value;
            }
        }

        [XmlElement(ElementName = "NAME")]
        public string NAME
        {
            get
            {
                return this.nAMEField;
            }
            set
            {
                this.nAMEField = value;
            }
        }

        [XmlElement(ElementName = "NAME_AR")]
        public string NAME_AR
        {
            get
            {
                return this.nAME_ARField;
            }
            set
            {
                this.nAME_ARField = value;
            }
        }

        [XmlElement(ElementName = "URL")]
        public string URL
        {
            get
            {
                return this.uRLField;
            }
            set
            {
                this.uRLField = value;
            }
        }

        [XmlElement(ElementName = "LANGUAGE")]
        public string LANGUAGE
        {
            get
            {
                return this.lANGUAGEField;
            }
            set
            {
                this.lANGUAGEField = value;
            }
        }

        [XmlElement(ElementName = "LOGO")]
        public string LOGO
        {
            get
            {
                return this.lOGOField;
            }
            set
            {
                this.lOGOField = value;
            }
        }

        /// <summary>
        /// The date is stored as unparsed text. Callers must parse it themselves and handle
        /// whatever format or culture the source uses.
        /// </summary>
        [XmlElement(ElementName = "ESTABLISH_DATE")]
        public string ESTABLISH_DATE
        {
            get
            {
                return this.eSTABLISH_DATEField;
            }
            set
            {
                this.eSTABLISH_DATEField = value;
            }
        }

        [XmlElement(ElementName = "COUNTRY_ID")]
        public string COUNTRY_ID
        {
            get
            {
                return this.cOUNTRY_IDField;
            }
            set
            {
                this.cOUNTRY_IDField = value;
            }
        }

        /// <summary>
        /// TYPE_ID and TYPE_NAME are read independently. Nothing here keeps the two consistent with
        /// each other.
        /// </summary>
        [XmlElement(ElementName = "TYPE_ID")]
        public string TYPE_ID
        {
            get
            {
                return this.tYPE_IDField;
            }
            set
            {
                this.tYPE_IDField = value;
            }
        }

        [XmlElement(ElementName = "TYPE_NAME")]
        public string TYPE_NAME
        {
            get
            {
                return this.tYPE_NAMEField;
            }
            set
            {
                this.tYPE_NAMEField = value;
            }
        }

        /// <summary>
        /// The flag stays a string, so values such as "0", "1", "true" or "" reach callers
        /// unchanged.
        /// </summary>
        [XmlElement(ElementName = "IS_DEL")]
        public string IS_DEL
        {
            get
            {
                return this.iS_DELField;
            }
            set
            {
                this.iS_DELField = value;
            }
        }


    }
}
