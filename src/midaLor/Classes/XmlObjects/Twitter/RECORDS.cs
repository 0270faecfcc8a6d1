/*
 * Maps an XML document whose root element is RECORDS for XmlSerializer, holding its repeated
 * RECORD children as a list.
 */
namespace midaLor.Classes.XmlObjects.Twitter
{
    using System.Xml.Serialization;
    using System.Collections.Generic;

    [System.Xml.Serialization.XmlRootAttribute(ElementName = "RECORDS")]
    public class RECORDS
    {
        private List<RECORD> recordField = null;

        /// <summary>
        /// Because XmlElement is on a list, each RECORD element sits directly under RECORDS with no
        /// wrapping element, and the list stays null until it is set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("RECORD", IsNullable = false)]
        public List<RECORD> RECORD
        {
            get
            {
                return this.recordField;
            }
            set
            {
                this.recordField = value;
            }
        }
    }
}
