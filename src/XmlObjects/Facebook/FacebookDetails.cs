/*
 * Root type that XmlSerializer maps to a DocumentElement wrapper holding one PageDetails element.
 */
using System.Xml.Serialization;

namespace XmlObjects.Facebook {
    [XmlRoot(ElementName = "DocumentElement")]
    public class FacebookDetails {
        [XmlElement(ElementName = "PageDetails")]
        public PageDetails PageDetails { get; set; }
    }
}
