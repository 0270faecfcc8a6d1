/*
 * Holds a response header's status and query time, both kept as strings, and a HadoopParams
 * object, each behind a plain get/set property.
 */
using midaLor.Classes.Solr;
using OA.DB;
using System.Web;

namespace midaLor.Classes.Solr
{
    public class HadoopRespHead
    {
        private string _status;
        private string _QTime;
        private HadoopParams _params;

        public string status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string QTime
        {
            get { return _QTime; }
            set { _QTime = value; }
        }

        /// <summary>
        /// The @ prefix lets the C# keyword params serve as this property's name.
        /// </summary>
        public HadoopParams @params
        {
            get { return _params; }
            set { _params = value; }
        }


    }
}
