/*
 * Sends JSON requests to a REST proxy service and returns one member of each reply, and writes
 * image bytes to disk. Each request method builds a ProxyReq and turns it into JSON with
 * GetSerializedResult. It then takes a fresh WebClient from PrepareWebClient (JSON header, UTF-8,
 * optional proxy) and posts through ReturnResult to szVirtualRest plus a service path. Finally it
 * parses the reply with Json.NET into ProxyResp. The static settings are read once from
 * AppSettings and shared by every call. Except for GetSerializedResult, these methods trace
 * through HttpContext.Current, so they expect an HTTP request to be current.
 */
using evmeNia.Classes;
using System;
using System.Net;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace midaLor.Classes
{
    public class ProxyCls
    {

        /// <summary>
        /// overcomeProxy sets a proxy only when this value is exactly "1". Any other value, or a
        /// missing key, leaves the WebClient's default proxy in place.
        /// </summary>
        public static string szIsProxy = System.Configuration.ConfigurationManager.AppSettings["proxy"];
        public static string szUser = System.Configuration.ConfigurationManager.AppSettings["USER"];
        public static string szPassword = System.Configuration.ConfigurationManager.AppSettings["PASS"];
        /// <summary>
        /// Service paths that begin with a slash are appended by plain concatenation, so a base
        /// that ends with a slash produces two slashes in a row.
        /// </summary>
        public static string szVirtualRest = System.Configuration.ConfigurationManager.AppSettings["vd-rest-proxy"];
        

        /// <summary>
        /// Replaces the client's proxy with a fixed endpoint that authenticates with szUser and
        /// szPassword. Any exception while building it is swallowed, which leaves the client's
        /// previous proxy unchanged.
        /// </summary>
        public static void overcomeProxy(WebClient webClient, string Proxy)
        {
            System.Web.HttpContext.Current.Trace.Write("overcomePorxy");
            System.Web.HttpContext.Current.Trace.Write("Proxy", Proxy);
            if (Proxy == "1")
            {
                try
                {
                    WebProxy myProxy = new WebProxy();
                    Uri newUri = new Uri("http://10.64.60.33:8080");
                    myProxy.Address = newUri;
                    myProxy.Credentials = new NetworkCredential(szUser, szPassword);
                    webClient.Proxy = myProxy;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes obj as JSON into a memory stream and decodes the whole buffer as UTF-8. obj must
        /// be an instance of type and of a shape DataContractJsonSerializer can write; otherwise
        /// WriteObject throws to the caller.
        /// </summary>
        public static string GetSerializedResult(Type type, object obj)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(type);
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, obj);
            string data = System.Text.Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
            return data;
        }
        /// <summary>
        /// Each call builds a new client, so headers and proxy settings from one request never
        /// carry over to another.
        /// </summary>
        public static WebClient PrepareWebClient()
        {
            WebClient webClient = new System.Net.WebClient();
            webClient.Headers["Content-type"] = "application/json";
            webClient.Encoding = System.Text.Encoding.UTF8;
            overcomeProxy(webClient, szIsProxy);
            return webClient;
        }

        /// <summary>
        /// Returns the reply body, or null when UploadString throws. The exception text goes only
        /// to the trace, so null is the only failure signal callers receive, and the URL is traced
        /// only after a successful post.
        /// </summary>
        public static string ReturnResult(WebClient webClient, string data, string service)
        {
            string strResult = null;
            try
            {
                strResult = webClient.UploadString(szVirtualRest + service, "POST", data);
                System.Web.HttpContext.Current.Trace.Write(szVirtualRest + service);
            }
            catch (Exception ee)
            {
                System.Web.HttpContext.Current.Trace.Write(ee.ToString());
            }
            return strResult;
        }
        
        
        /// <summary>
        /// Posts a paged request and returns only the Result text of the response, or null when the
        /// call fails. The image, metadata and video overloads read other members of the same
        /// response type, and also give null when the call fails.
        /// </summary>
        public static string getProxyResponse(string flag, string url, string paging, string page, string pagesize)
        {
            ProxyReq objProxyReq = new ProxyReq(flag, url, paging, page, pagesize);
             
            string postData = GetSerializedResult(typeof(ProxyReq), objProxyReq);
            WebClient webClient = PrepareWebClient();
            string result = null;
              
            result = ReturnResult(webClient, postData, "/Proxy/Proxysrv.svc/ObjResult");
            if (result == null)
                return null;
            // Only a null result is handled above. A reply body that is not valid JSON makes
            // DeserializeObject throw out of this method.
            ProxyResp objProxyResp = (ProxyResp)JsonConvert.DeserializeObject(result, typeof(ProxyResp));
            var data = objProxyResp.Result;
            return data;
        }

        /// <summary>
        /// Posts to PhotoObjByUrl and returns ImageByte, which is the byte array SavePhotoByte
        /// takes.
        /// </summary>
        public static byte[] getProxyResponse(string flag, string url)
        {

            System.Web.HttpContext.Current.Trace.Write("getProxyResponse");
            ProxyReq objProxyReq = new ProxyReq(flag, url);

            System.Web.HttpContext.Current.Trace.Write("flag", flag);
            System.Web.HttpContext.Current.Trace.Write("url", url);


            string postData = GetSerializedResult(typeof(ProxyReq), objProxyReq);

            System.Web.HttpContext.Current.Trace.Write("request", postData);

            WebClient webClient = PrepareWebClient();
            string result = null;


            System.Web.HttpContext.Current.Trace.Write("Rest URL", szVirtualRest + "/Proxy/Proxysrv.svc/PhotoObjByUrl");

            result = ReturnResult(webClient, postData, "/Proxy/Proxysrv.svc/PhotoObjByUrl");

            System.Web.HttpContext.Current.Trace.Write("result", result);


            if (result == null)
                return null;
            ProxyResp objProxyResp = (ProxyResp)JsonConvert.DeserializeObject(result, typeof(ProxyResp));
            var data = objProxyResp.ImageByte;
            return data;
        }

        /// <summary>
        /// Follows the same sequence as the byte overload, but posts to PhotoObjByUrlMeta and
        /// returns the CallResp that carries the image string and metadata tags.
        /// </summary>
        public static CallResp getProxyResponseMeta(string flag, string url)
        {

            System.Web.HttpContext.Current.Trace.Write("getProxyResponseMeta");
            ProxyReq objProxyReq = new ProxyReq(flag, url);

            System.Web.HttpContext.Current.Trace.Write("flag", flag);
            System.Web.HttpContext.Current.Trace.Write("url", url);


            string postData = GetSerializedResult(typeof(ProxyReq), objProxyReq);

            System.Web.HttpContext.Current.Trace.Write("request", postData);

            WebClient webClient = PrepareWebClient();
            string result = null;


            System.Web.HttpContext.Current.Trace.Write("Rest URL", szVirtualRest + "/Proxy/Proxysrv.svc/PhotoObjByUrlMeta");

            result = ReturnResult(webClient, postData, "/Proxy/Proxysrv.svc/PhotoObjByUrlMeta");

            System.Web.HttpContext.Current.Trace.Write("result", result);


            if (result == null)
                return null;
            ProxyResp objProxyResp = (ProxyResp)JsonConvert.DeserializeObject(result, typeof(ProxyResp));
            var data = objProxyResp.objCallResp;
            return data;
        }

        
        /// <summary>
        /// Returns 1 when the bytes are written or when a file already exists at FolderPath; an
        /// existing file is left as it is. Returns -1 when byt is null, has two bytes or fewer, or
        /// the write throws. FolderPath is a full file path. Example: 3 bytes to a new path give 1
        /// and a 3-byte file, while 2 bytes give -1 and no file.
        /// </summary>
        public static int SavePhotoByte(byte[] byt, String FolderPath)
        {
            String myPhotoPath = "";
            String imageURL = "";
            int res = 1;

            System.Web.HttpContext.Current.Trace.Write("SavePhotoByte");
            System.Web.HttpContext.Current.Trace.Write(FolderPath);

            if (byt != null && byt.Length > 2)
            {
                bool exists = System.IO.File.Exists(FolderPath);
                if (!exists)
                {
                    try {
                        // File.Create throws when the target directory is missing. The catch turns
                        // that into -1 rather than creating the directory.
                        using (FileStream SourceStream = File.Create(FolderPath))
                        {
                            SourceStream.Write(byt, 0, byt.Length);
                            SourceStream.Close();
                        }
                        System.Web.HttpContext.Current.Trace.Write("imageURL " + imageURL);
                    }
                    catch (Exception e) {
                        System.Web.HttpContext.Current.Trace.Write("Image exception: " + e.ToString());
                        res = -1;
                    }
                }
            }
            else
            {
                System.Web.HttpContext.Current.Trace.Write("Im exception: ");
                myPhotoPath = "Im exception: ";
                res = -1;
            }
            System.Web.HttpContext.Current.Trace.Write(res.ToString());
            return res;
        }


        /// <summary>
        /// Passes Ip as the third ProxyReq argument, posts to VideoObjByUrl and returns the reply's
        /// objVideoResp.
        /// </summary>
        public static VideoResp getProxyResponseVideo(string flag, string url, string Ip)
        {

            System.Web.HttpContext.Current.Trace.Write("getProxyResponseVideo");
            ProxyReq objProxyReq = new ProxyReq(flag, url, Ip);


            System.Web.HttpContext.Current.Trace.Write("flag", flag);
            System.Web.HttpContext.Current.Trace.Write("url", url);


            string postData = GetSerializedResult(typeof(ProxyReq), objProxyReq);

            System.Web.HttpContext.Current.Trace.Write("request", postData);

            WebClient webClient = PrepareWebClient();
            string result = null;
            
            System.Web.HttpContext.Current.Trace.Write("Rest URL", szVirtualRest + "/Proxy/Proxysrv.svc/VideoObjByUrl");

            result = ReturnResult(webClient, postData, "/Proxy/Proxysrv.svc/VideoObjByUrl");

            System.Web.HttpContext.Current.Trace.Write("result", result);


            if (result == null)
                return null;
            ProxyResp objProxyResp = (ProxyResp)JsonConvert.DeserializeObject(result, typeof(ProxyResp));
            var data = objProxyResp.objVideoResp;
            return data;
        }

    }


    public class ERROR
    {
        private int ERROR_ID_FLD;
        private string ERROR_DESCRIPTION_FLD;

        public int ERROR_ID
        {
            get { return this.ERROR_ID_FLD; }
            set { this.ERROR_ID_FLD = value; }
        }

        public string ERROR_DESCRIPTION
        {
            get { return this.ERROR_DESCRIPTION_FLD; }
            set { this.ERROR_DESCRIPTION_FLD = value; }
        }

        /// <summary>
        /// Starts at 0 and an empty string, so neither property is null when an ERROR is created
        /// without arguments.
        /// </summary>
        public ERROR()
        {
            ERROR_ID = 0;
            ERROR_DESCRIPTION = "";
        }

        public ERROR(int ERROR_ID, string ERROR_DESCRIPTION)
        {
            this.ERROR_ID = ERROR_ID;
            this.ERROR_DESCRIPTION = ERROR_DESCRIPTION;

        }

    }
}
