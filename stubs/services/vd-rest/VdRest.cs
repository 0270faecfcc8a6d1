// Helpers shared by the stand-ins of the vd-rest services (Distributions.svc, Proxy/Proxysrv.svc and
// the per-IP relay Relay.ashx): the operation named after the service file, the per-IP link
// (?link=<base64 of a URL>) and the HTTP GET of a URL.
using System;
using System.Net;
using System.Text;
using System.Web;

namespace Stubs
{
    public static class VdRest
    {
        // "<service file>/<operation>[/more]": the path after the service file ("GetDistributedIP", "VideoFile/x/y.zip")
        public static string Operation(HttpContext context, string serviceFile)
        {
            string op = context.Request.PathInfo;
            if (string.IsNullOrEmpty(op))
            {
                string path = context.Request.Path;
                int i = path.IndexOf(serviceFile, StringComparison.OrdinalIgnoreCase);
                op = i >= 0 ? path.Substring(i + serviceFile.Length) : "";
            }
            return op.Trim('/');
        }

        // The link a per-IP URL carries: raw base64 in the query string, whose '+' arrives as ' '.
        public static string Link(string linkParam)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String((linkParam ?? "").Replace(' ', '+')));
        }

        public static string LinkParam(string url)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(url));
        }

        public static byte[] Fetch(string url, out string contentType)
        {
            using (var client = new WebClient())
            {
                byte[] data = client.DownloadData(url);
                contentType = client.ResponseHeaders == null ? null : client.ResponseHeaders["Content-Type"];
                return data;
            }
        }
    }
}
