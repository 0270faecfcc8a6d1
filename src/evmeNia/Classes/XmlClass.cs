using OA.DB;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using evmeNia.OADB.Extensions.Helper;
using midaLor.Classes.Solr;
using evmeNia.OADB.Extensions.XMLHelper;
using evmeNia.OADB.Extensions.GeoHelper;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using RestSharp;
using OA.Tools;
using Newtonsoft.Json;
using SolrNet;
using midaLor.ENTRepoitory;
using midaLor.Classes;
using midaLor.Classes.ENTRepoitory;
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
