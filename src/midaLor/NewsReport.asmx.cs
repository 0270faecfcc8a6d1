/*
 * Exposes a web method that asks a remote REST service to send a news report by posting to it.
 * fnNewsReport reads the service base URL and a proxy switch from app settings. It builds a JSON
 * WebClient with PrepareWebClient, which applies the proxy through overcomeProxy, and then posts
 * through ReturnResult. ReturnResult turns any request failure into an exception record string
 * instead of throwing. GetSerializedJson separately renders an object as a UTF-8 JSON string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Data;
using System.Net;
using System.Configuration;
using OA.DB;
using DBConn = OA.DB.clsDataAccess;


namespace midaLor
{
    /// <summary>
    /// Summary description for NewsReport
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class NewsReport : System.Web.Services.WebService
    {
        [WebMethod]
        public void fnNewsReport()
        {
            string data = "";

            // Both keys must exist: a missing key makes ToString throw a NullReferenceException
            // before the try block is reached.
            string vdrest = ConfigurationManager.AppSettings["vd-rest"].ToString();
            string Proxy = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();

            try
            {
                WebClient webClient = PrepareWebClient(Proxy);
                // The service path is concatenated straight onto the configured base with no
                // separator handling.
                string response = ReturnResult(webClient, data, "/MemberSrv.svc/fnSendNewsReport", vdrest);

            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        public static string GetSerializedJson(Type type, object obj)
        {
            DataContractJsonSerializer dcjs = new DataContractJsonSerializer(type);
            MemoryStream mStream = new MemoryStream();
            dcjs.WriteObject(mStream, obj);
            // ToArray returns exactly Length bytes, so the whole written buffer is decoded.
            string data = Encoding.UTF8.GetString(mStream.ToArray(), 0, (int)mStream.Length);
            return data;
        }


        public static string ReturnResult(WebClient webClient, string data, string service, string szVRest)
        {
            string result = null;
            try
            {
                result = webClient.UploadString(szVRest + service, "POST", data);
            }
            catch (Exception ex)
            {
                // Errors, including HTTP failures that WebClient raises as WebException, come back
                // as text wrapping ex.ToString(), so callers must inspect the string to tell
                // success from failure.
                result = "<Records><Exception>" + ex.ToString() + "</Exception></Records>";

            }

            return result;
        }

        public static WebClient PrepareWebClient(String proxy)
        {
            WebClient client = new WebClient();
            client.Headers["Content-type"] = "application/json";
            client.Encoding = Encoding.UTF8;
            overcomeProxy(client, proxy);
            return client;
        }
        public static void overcomeProxy(WebClient webClient, string Proxy)
        {


            // Only the exact value "1" enables the fixed proxy; any other value leaves the
            // client's default proxy in place.
            if (Proxy == "1")
            {
                try
                {
                    WebProxy proxyObject = new WebProxy();
                    Uri newUri = new Uri("http://10.64.60.42:8080");
                    proxyObject.Address = newUri;
                    // The proxy is authenticated with the running process's current credentials.
                    proxyObject.Credentials = CredentialCache.DefaultCredentials;
                    webClient.Proxy = proxyObject;

                }
                catch (Exception) { }
            }
        }
    }
}
