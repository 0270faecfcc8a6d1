/*
 * Maps a StatusSource element for XmlSerializer, carrying its single child element named a as an A
 * object.
 */
namespace midaLor.Classes.XmlObjects.Twitter
{
    using System.Xml.Serialization;


    [System.Xml.Serialization.XmlRootAttribute(ElementName = "StatusSource")]
    public class StatusSource
    {

        private A aField;

        /// <summary>
        /// The lowercase element name differs from the property name, so this attribute is what
        /// ties the element a to the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "a")]
        public A A
        {
            get
            {
                return this.aField;
            }

            set
            {
                this.aField = value;
            }
        }
    }
}
