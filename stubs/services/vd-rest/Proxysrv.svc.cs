// Stand-in for the image/video proxy REST service (AS[vd-rest-proxy] + "/Proxy/Proxysrv.svc", the client
// is midaLor.Classes.ProxyCls), which fetches media through a distributed IP for the crawler. Served through
// the httpHandlers entry for "Proxysrv.svc" in Web.config. The body is a ProxyReq as JSON; the answer is a
// ProxyResp as JSON (read with Newtonsoft):
//
//   POST .../PhotoObjByUrl       {Flag, Url}: Url is a per-IP link (http://IP + DistIP?link=<base64>), fetched
//     -> {"Flag":..,"Url":..,"ImageByte":"<base64 of the bytes>","Error":{"ERROR_ID":0,"ERROR_DESCRIPTION":""}}
//   POST .../PhotoObjByUrlMeta   {Flag, Url}: as above (DistIPNew link)
//     -> {..,"objCallResp":{"response":{"image":"data:<type>;base64,..","metadata":{"Artist":..,..}}}}
//        metadata: the EXIF fields kept in STUBS.DIST_PHOTO_META for the picture's own URL (the link),
//        null when none is kept
//   POST .../VideoObjByUrl       {Flag, Url, Ip}: Url is the video, Ip the per-IP address (http://IP + DistIPVideo);
//        the video is fetched through Ip?link=<base64 of Url>, zipped (<name>.zip holding <name>.<ext>) and
//        kept in STUBS.DIST_VIDEO_FILE under a new token
//     -> {..,"objVideoResp":{"respone":{"url":Url,"fileurl":["<host>/.../Proxysrv.svc/VideoFile/<token>/<name>.zip"],
//        "delurl":"<host>/.../Proxysrv.svc/VideoFile/<token>"}}}   (host/path without "http://", as the client adds it)
//   GET    .../VideoFile/<token>/<file>   the archive;   DELETE .../VideoFile/<token>   drops it (BODY emptied, DELETED_AT set)
// A failed fetch answers the ProxyResp with no data and Error {ERROR_ID -1, the reason}.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Stubs
{
    public class ProxySrv : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        [DataContract]
        public class ProxyReq
        {
            [DataMember] public string Flag;
            [DataMember] public string Url;
            [DataMember] public string Ip;
        }

        public void ProcessRequest(HttpContext context)
        {
            string op = VdRest.Operation(context, "Proxysrv.svc");
            string method = context.Request.HttpMethod;
            if (op.StartsWith("VideoFile/", StringComparison.OrdinalIgnoreCase) && (method == "GET" || method == "DELETE"))
            {
                VideoFile(context, op.Split('/')[1], method);
                return;
            }
            if (method != "POST")
            {
                Text(context, 405, op + " takes a POST");
                return;
            }
            ProxyReq req;
            try
            {
                context.Request.InputStream.Position = 0;
                req = (ProxyReq)new DataContractJsonSerializer(typeof(ProxyReq)).ReadObject(context.Request.InputStream);
            }
            catch (Exception e)
            {
                Text(context, 400, "the body must be a ProxyReq in JSON: " + e.Message);
                return;
            }

            string head = "{\"Flag\":" + JsonConvert.ToString(req.Flag) + ",\"Url\":" + JsonConvert.ToString(req.Url);
            try
            {
                string contentType;
                if (op.Equals("PhotoObjByUrl", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] data = VdRest.Fetch(req.Url, out contentType);
                    Json(context, head + ",\"ImageByte\":\"" + Convert.ToBase64String(data) + "\"" + Error(0, ""));
                }
                else if (op.Equals("PhotoObjByUrlMeta", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] data = VdRest.Fetch(req.Url, out contentType);
                    string image = "data:" + (contentType ?? "image/jpeg").Split(';')[0] + ";base64," + Convert.ToBase64String(data);
                    Json(context, head + ",\"objCallResp\":{\"response\":{\"image\":\"" + image + "\",\"metadata\":" + Metadata(PictureUrl(req.Url)) + "}}" + Error(0, ""));
                }
                else if (op.Equals("VideoObjByUrl", StringComparison.OrdinalIgnoreCase))
                    Json(context, head + ",\"objVideoResp\":{\"respone\":" + Video(context, req) + "}" + Error(0, ""));
                else
                    Text(context, 404, "no operation '" + op + "' (the stand-in has PhotoObjByUrl, PhotoObjByUrlMeta, VideoObjByUrl, VideoFile)");
            }
            catch (Exception e)
            {
                Json(context, head + Error(-1, e.Message));
            }
        }

        // the URL a per-IP link carries (the link itself when it carries none)
        static string PictureUrl(string url)
        {
            string link = HttpUtility.ParseQueryString(new Uri(url).Query)["link"];
            return link == null ? url : VdRest.Link(link);
        }

        static readonly string[] MetaFields = { "Artist", "Copyright", "ExifOffset", "ImageDescription", "Make", "XPAuthor", "XPComment", "XPKeywords", "XPSubject", "XPTitle" };

        static string Metadata(string url)
        {
            var rows = Store.Rows("SELECT ARTIST AS Artist, COPYRIGHT AS Copyright, EXIF_OFFSET AS ExifOffset, IMAGE_DESCRIPTION AS ImageDescription, MAKE AS Make, "
                + "XP_AUTHOR AS XPAuthor, XP_COMMENT AS XPComment, XP_KEYWORDS AS XPKeywords, XP_SUBJECT AS XPSubject, XP_TITLE AS XPTitle FROM DIST_PHOTO_META WHERE URL = @u",
                new Dictionary<string, object> { { "@u", url } });
            if (rows.Count == 0)
                return "null";
            var parts = new List<string>();
            foreach (string f in MetaFields)
                parts.Add("\"" + f + "\":" + JsonConvert.ToString(rows[0][f]));
            return "{" + string.Join(",", parts) + "}";
        }

        static string Video(HttpContext context, ProxyReq req)
        {
            string contentType;
            byte[] data = VdRest.Fetch(req.Ip + "?link=" + VdRest.LinkParam(req.Url), out contentType);
            string name = Path.GetFileName(new Uri(req.Url).AbsolutePath);
            if (name == "")
                name = "video.mp4";
            string zipName = Path.GetFileNameWithoutExtension(name) + ".zip";

            string token = Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Path.GetTempPath(), "vd-rest-" + token);
            byte[] zip;
            try
            {
                Directory.CreateDirectory(Path.Combine(dir, "in"));
                File.WriteAllBytes(Path.Combine(dir, "in", name), data);
                ZipFile.CreateFromDirectory(Path.Combine(dir, "in"), Path.Combine(dir, zipName));
                zip = File.ReadAllBytes(Path.Combine(dir, zipName));
            }
            finally
            {
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
            Store.Exec("INSERT INTO DIST_VIDEO_FILE (TOKEN, NAME, SOURCE_URL, BODY) VALUES (@t, @n, @u, @b)",
                new Dictionary<string, object> { { "@t", token }, { "@n", zipName }, { "@u", req.Url }, { "@b", zip } });

            string baseUrl = context.Request.Url.Authority + context.Request.FilePath + "/VideoFile/" + token;
            return "{\"url\":" + JsonConvert.ToString(req.Url) + ",\"fileurl\":[" + JsonConvert.ToString(baseUrl + "/" + zipName) + "],\"delurl\":" + JsonConvert.ToString(baseUrl) + "}";
        }

        static void VideoFile(HttpContext context, string token, string method)
        {
            var args = new Dictionary<string, object> { { "@t", token } };
            if (method == "DELETE")
            {
                int n = Store.Exec("UPDATE DIST_VIDEO_FILE SET BODY = NULL, DELETED_AT = NOW() WHERE TOKEN = @t AND DELETED_AT IS NULL", args);
                Text(context, n == 0 ? 404 : 200, n == 0 ? "no file " + token : "deleted");
                return;
            }
            var rows = Store.Rows("SELECT NAME, HEX(BODY) AS BODY FROM DIST_VIDEO_FILE WHERE TOKEN = @t AND DELETED_AT IS NULL", args);
            if (rows.Count == 0)
            {
                Text(context, 404, "no file " + token);
                return;
            }
            string hex = rows[0]["BODY"];
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            context.Response.ContentType = "application/zip";
            context.Response.AddHeader("Content-Disposition", "attachment; filename=" + rows[0]["NAME"]);
            context.Response.BinaryWrite(data);
        }

        static string Error(int id, string description)
        {
            return ",\"Error\":{\"ERROR_ID\":" + id + ",\"ERROR_DESCRIPTION\":" + JsonConvert.ToString(description) + "}}";
        }

        static void Json(HttpContext context, string json)
        {
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(json);
        }

        static void Text(HttpContext context, int status, string text)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain";
            context.Response.Write(text);
        }
    }
}
