/*
 * Declares XmlSerializer mapping classes. RECORD reads a content item's subject, publish date,
 * category, link, source and reference link, and ContentDBDTL wraps one RECORD under a
 * DocumentElements root. xmlTest wraps Customers, which wraps one Customer, under a Root element.
 * Every value is kept as a raw string with no parsing or validation.
 */
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using evmeNia.XMLClasses;
using OA.DB;

namespace evmeNia.Classes
{
    /// <summary>
    /// XmlSerializer matches element names case-sensitively, so child tags must be upper case as
    /// declared; a missing element leaves its property null.
    /// </summary>
    [XmlRoot(ElementName = "RECORD")]
    public class RECORD
    {
        string sUBJECT;
        string pUBLISH_DATE;
        string cATEGORY;
        string lINK;
        string sOURCE;
        string rEFERENCE_LINK;

        [XmlElement(ElementName = "SUBJECT")]
        public string SUBJECT
        {
            get { return sUBJECT; }
            set { sUBJECT = value; }
        }

        [XmlElement(ElementName = "PUBLISH_DATE")]
        public string PUBLISH_DATE
        {
            get { return pUBLISH_DATE; }
            set { pUBLISH_DATE = value; }
        }

        [XmlElement(ElementName = "CATEGORY")]
        public string CATEGORY
        {
            get { return cATEGORY; }
            set { cATEGORY = value; }
        }

        [XmlElement(ElementName = "LINK")]
        public string LINK
        {
            get { return lINK; }
            set { lINK = value; }
        }

        [XmlElement(ElementName = "SOURCE")]
        public string SOURCE
        {
            get { return sOURCE; }
            set { sOURCE = value; }
        }

        [XmlElement(ElementName = "REFERENCE_LINK")]
        public string REFERENCE_LINK
        {
            get { return rEFERENCE_LINK; }
            set { rEFERENCE_LINK = value; }
        }
    }

    /// <summary>
    /// Holds a single RECORD rather than a list, under a root named DocumentElements.
    /// </summary>
    [XmlRoot(ElementName = "DocumentElements")]
    public class ContentDBDTL
    {
        RECORD rECORD;

        [XmlElement(ElementName = "RECORD")]
        public RECORD RECORD
        {
            get { return rECORD; }
            set { rECORD = value; }
        }
    }
    [XmlRoot(ElementName = "Customers")]
    public class Customers
    {
        Customer customer;

        [XmlElement(ElementName = "Customer")]
        public Customer Customer
        {
            get { return customer; }
            set { customer = value; }
        }
    }

    /// <summary>
    /// Root is the outermost element, and deserializing reaches Customer through Customers.
    /// </summary>
    [XmlRoot(ElementName = "Root")]
    public class xmlTest
    {
        Customers customers;

        [XmlElement(ElementName = "Customers")]
        public Customers Customers
        {
            get { return customers; }
            set { customers = value; }
        }
    }
}
