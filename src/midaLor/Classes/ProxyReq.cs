/*
 * Carries one request's parameters as strings: a flag, a URL, optional paging values and an IP.
 * Each constructor fills only the fields it takes, leaving the rest null.
 */
using System.Web;

namespace midaLor.Classes
{
    public class ProxyReq
    {
        private string _Flag;
        private string _Url;
        private string _Paging;
        private string _Page;
        private string _PageSize;
        private string _Ip;
        public string Flag { get => _Flag; set => _Flag = value; }
        public string Url { get => _Url; set => _Url = value; }
        public string Paging { get => _Paging; set => _Paging = value; }
        public string Page { get => _Page; set => _Page = value; }
        public string PageSize { get => _PageSize; set => _PageSize = value; }
        public string Ip { get => _Ip; set => _Ip = value; }

        public ProxyReq()
        {

        }
        /// <summary>
        /// Sets flag, URL and IP; Paging, Page and PageSize stay null.
        /// </summary>
        public ProxyReq(string Flag,string Url,string Ip)
        {
            this.Flag = Flag;
            this.Url = Url;
            this.Ip = Ip;
        }

        /// <summary>
        /// Sets only flag and URL; every other field stays null.
        /// </summary>
        public ProxyReq(string Flag, string Url)
        {
            this.Flag = Flag;
            this.Url = Url;
        }

        /// <summary>
        /// Paging form; Ip stays null. The paging values are kept as strings and are not parsed or
        /// checked here.
        /// </summary>
        public ProxyReq(string Flag, string Url, string Paging, string Page, string PageSize)
        {
            this.Flag = Flag;
            this.Url = Url;
            this.Paging = Paging;
            this.Page = Page;
            this.PageSize = PageSize;
        }
    }
}
