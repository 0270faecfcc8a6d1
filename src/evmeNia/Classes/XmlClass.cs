/*
 * Declares XmlClass, an empty public class in evmeNia.Classes with only a parameterless
 * constructor and no members.
 */
using OA.DB;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using midaLor.Classes.Solr;
using Newtonsoft.Json;
using midaLor.Classes;
using midaLor.Classes.Solr.Model;
using midaLor.SocialMedia;

namespace evmeNia.Classes
{
    public class XmlClass
    {
        public XmlClass()
        {
        }
    }
}
