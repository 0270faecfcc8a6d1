using System.Xml.Serialization;

namespace evmeNia.XMLClasses
{
    /// <summary>
    /// One Customer element of Customers (AppClasses.cs); no member of it is read anywhere.
    /// </summary>
    [XmlRoot(ElementName = "Customer")]
    public class Customer
    {
    }
}
