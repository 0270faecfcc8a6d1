/*
 * Pairs a response header object with a response body object; both backing fields start null and
 * stay null until a caller assigns them, so readers must check before use.
 */
using System.Web;

namespace midaLor.Classes.Solr
{
    public class HadoopResp
    {
        HadoopRespHead _responseHeader = null;
        public HadoopRespHead responseHeader
        {
            get { return _responseHeader; }
            set { _responseHeader = value; }
        }

        HadoopRespBody _response = null;
        public HadoopRespBody response
        {
            get { return _response; }
            set { _response = value; }
        }
    }
}
