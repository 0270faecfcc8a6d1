// Stand-in for the relay every distributed IP runs: the per-IP URLs the client builds as
// "http://" + RECORD.IP + AS[DistIP] / AS[DistIPNew] / AS[DistIPVideo] (midaLor.Classes.Photos.DistIP),
// all three set to this handler:
//   GET <IP>/stubs/vd-rest/Relay.ashx?link=<base64 of a URL>   -> the bytes of that URL, fetched from "this IP"
// The link is raw base64 in the query string, so its '+' arrives as ' ' and is put back.
using System;
using System.Web;

namespace Stubs
{
    public class Relay : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string url;
            try
            {
                url = VdRest.Link(context.Request.QueryString["link"]);
            }
            catch (FormatException)
            {
                Fail(context, 400, "link must be the base64 of a URL");
                return;
            }
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                Fail(context, 400, "link must be the base64 of a URL");
                return;
            }
            try
            {
                string contentType;
                byte[] data = VdRest.Fetch(url, out contentType);
                context.Response.ContentType = contentType ?? "application/octet-stream";
                context.Response.BinaryWrite(data);
            }
            catch (System.Net.WebException e)
            {
                Fail(context, 502, url + ": " + e.Message);
            }
        }

        static void Fail(HttpContext context, int status, string message)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain";
            context.Response.Write(message);
        }
    }
}
