/*
 * Declares an empty ProfilePosts class with no members or behaviour.
 */
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;

namespace evmeNia.Classes.XmlObjects.GooglePlus
{
    public class ProfilePosts
    {
       
    }
}
