/*
 * Defines XmlSerializer shapes for error payloads. ERROR1 reads an error id, description and time
 * stamp from a RECORD element. ERROR2 reads a DocumentElement holding one ERROR with an id and
 * message. Errors declares no members.
 */
using System.Web;
using System.Xml.Serialization;

namespace midaLor.Classes.XmlObjects.Error
{
    public class Errors
    {
    }

    /// <summary>
    /// TIME_STAMP stays a string, so its format is whatever the source XML contains.
    /// </summary>
    [XmlRoot(ElementName = "RECORD")]
    public class ERROR1
    {
        string eRROR_ID;
        string eRROR_DESCRIPTION;
        string tIME_STAMP;

        [XmlElement(ElementName = "ERROR_ID")]
        public string ERROR_ID
        {
            get { return eRROR_ID; }
            set { eRROR_ID = value; }
        }

        [XmlElement(ElementName = "ERROR_DESCRIPTION")]
        public string ERROR_DESCRIPTION
        {
            get { return eRROR_DESCRIPTION; }
            set { eRROR_DESCRIPTION = value; }
        }

        [XmlElement(ElementName = "TIME_STAMP")]
        public string TIME_STAMP
        {
            get { return tIME_STAMP; }
            set { tIME_STAMP = value; }
        }
    }

    [XmlRoot(ElementName = "ERROR")]
    public class ERROR
    {
        string eRROR_ID;
        string eRROR_MESSAGE;

        [XmlElement(ElementName = "ERROR_ID")]
        public string ERROR_ID
        {
            get { return eRROR_ID; }
            set { eRROR_ID = value; }
        }

        [XmlElement(ElementName = "ERROR_MESSAGE")]
        public string ERROR_MESSAGE
        {
            get { return eRROR_MESSAGE; }
            set { eRROR_MESSAGE = value; }
        }
    }

    /// <summary>
    /// Holds one ERROR child; a document without an ERROR element leaves the property null.
    /// </summary>
    [XmlRoot(ElementName = "DocumentElement")]
    public class ERROR2
    {
        ERROR eRROR;

        [XmlElement(ElementName = "ERROR")]
        public ERROR ERROR
        {
            get { return eRROR; }
            set { eRROR = value; }
        }
    }
}
