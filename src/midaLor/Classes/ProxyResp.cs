/*
 * Holds the reply to a ProxyReq: the request's flag, URL and paging values echoed back, a string
 * result, image bytes, an ERROR and an optional call or video payload. Every constructor sets
 * Error to an ERROR built from -1 and an empty string, so Error is non-null on any new instance.
 */
using evmeNia.Classes;
using System.Web;

namespace midaLor.Classes
{
    public class ProxyResp
    {
        private string _Flag;
        private string _Url;
        private string _Paging;
        private string _Page;
        private string _PageSize;
        private string _Result;
        private byte[] _Image;
        private ERROR _Error;
        private evmeNia.Classes.CallResp _CallResp;
        private evmeNia.Classes.VideoResp _VideoResp;



        public string Flag { get => _Flag; set => _Flag = value; }
        public string Url { get => _Url; set => _Url = value; }
        public string Paging { get => _Paging; set => _Paging = value; }
        public string Page { get => _Page; set => _Page = value; }
        public string PageSize { get => _PageSize; set => _PageSize = value; }
        public string Result { get => _Result; set => _Result = value; }
        public byte[] ImageByte { get => _Image; set => _Image = value; }
        public ERROR Error { get => _Error; set => _Error = value; }
        public evmeNia.Classes.CallResp objCallResp { get => _CallResp; set => _CallResp = value; }

        public evmeNia.Classes.VideoResp objVideoResp { get => _VideoResp; set => _VideoResp = value; }

        public ProxyResp()
        {
            Error = new ERROR(-1, "");
        }
        /// <summary>
        /// Copies flag, URL and paging from the request but not Ip, which this class has no field
        /// for; a null proxyReq throws NullReferenceException.
        /// </summary>
        public ProxyResp(ProxyReq proxyReq)
        {
            this.Flag = proxyReq.Flag;
            this.Url = proxyReq.Url;
            this.Paging = proxyReq.Paging;
            this.Page = proxyReq.Page;
            this.PageSize = proxyReq.PageSize;
            this.Error = new ERROR(-1, "");
        }

        /// <summary>
        /// Stores only the call payload; proxyReq is never read, so Flag, Url and paging stay null.
        /// </summary>
        public ProxyResp(ProxyReq proxyReq, evmeNia.Classes.CallResp objCallResp)
        {
            this.objCallResp = objCallResp;
            this.Error = new ERROR(-1, "");

        }
        /// <summary>
        /// Like the call form, for a video payload; no request values are copied.
        /// </summary>
        public ProxyResp(ProxyReq proxyReq, evmeNia.Classes.VideoResp objVideoResp)
        {
            this.objVideoResp = objVideoResp;
            this.Error = new ERROR(-1, "");
        }
    }
}
