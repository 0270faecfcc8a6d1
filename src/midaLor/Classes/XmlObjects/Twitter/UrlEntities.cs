/*
 * Maps a UrlEntities element for XmlSerializer, holding one child UrlEntity element.
 */
namespace midaLor.Classes.XmlObjects.Twitter
{
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlRootAttribute(ElementName = "UrlEntities")]
    public class UrlEntities
    {
        private UrlEntity urlEntityField;

        /// <summary>
        /// This is declared as a single object, so it maps one UrlEntity element rather than a
        /// repeated set like RECORDS.RECORD.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("UrlEntity")]
        public UrlEntity UrlEntity
        {
            get
            {
                return this.urlEntityField;
            }
            set
            {
                this.urlEntityField = value;
            }
        }
    }
}
