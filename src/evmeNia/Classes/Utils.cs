/*
 * Builds configured web service clients for three remote services, and provides small helpers for
 * request info, XML escaping, log files, coordinate conversion and id generation. Each
 * PrepareClient method creates a client and passes it to its matching overcomeProxy method. It
 * then sets the client's URL and timeout, and builds an authentication header. That header holds a
 * user name and password encrypted by ACLMain and the caller's address from HttpContext.Current.
 * The client builders and GetGeneralInfo therefore need a live HTTP request, while the static
 * helpers do not.
 */
using System;
using System.Web;
using midaLor.SocialMedia;
using System.Net;
using OA.Security;
using System.Web.UI.WebControls;
using System.Web.UI;
using midaLor.Whatsapp;
using midaLor.ImgProc;

namespace evmeNia.Classes
{
    public class Utils
    {

        /// <summary>
        /// The proxy is applied before the URL and header are set. ACLMain is disposed only after
        /// both credentials are encrypted. Trace output and UserHostAddress both read
        /// HttpContext.Current, so calling this outside a request fails.
        /// </summary>
        public Service PrepareClient()
        {
            HttpContext.Current.Trace.Write("PrepareClient");
            Service objClient = new Service();
            midaLor.SocialMedia.AuthHeader objAuthHeader = new midaLor.SocialMedia.AuthHeader();
            ACLMain acl = new ACLMain();
            overcomeProxy(objClient);
            
            objClient.Url = CONF.SRV_URL;
            HttpContext.Current.Trace.Write(CONF.SRV_URL);
           
            objAuthHeader.userName = acl.ACL_EncryptData(CONF.SRV_HDRUSER);
            objAuthHeader.passWord = acl.ACL_EncryptData(CONF.SRV_HDRPASS);
            HttpContext.Current.Trace.Write(CONF.SRV_HDRUSER);
            string ip = HttpContext.Current.Request.UserHostAddress;
            objAuthHeader.ipAddress = ip;
            HttpContext.Current.Trace.Write(ip);
            
            objClient.AuthHeaderValue = objAuthHeader;
            objClient.Timeout = CONF.SRV_TIMEOUT;
            HttpContext.Current.Trace.Write(CONF.SRV_TIMEOUT.ToString());
            
            acl.Dispose();
            return objClient;
        }
        /// <summary>
        /// Follows the same steps as PrepareClient for the WhatsApp service, without trace output.
        /// It reuses SRV_TIMEOUT rather than a separate timeout setting.
        /// </summary>
        public midaLor.Whatsapp.WhatsAppServices PrepareClient2()
        {
            
            midaLor.Whatsapp.WhatsAppServices objClient = new midaLor.Whatsapp.WhatsAppServices();
            midaLor.Whatsapp.AuthHeader objAuthHeader = new midaLor.Whatsapp.AuthHeader();
            ACLMain acl = new ACLMain();
            overcomeProxy2(objClient);
            objClient.Url = CONF.WHATSAPP_URL;
            objAuthHeader.userName = acl.ACL_EncryptData(CONF.WHATSAPP_USR);
            objAuthHeader.passWord = acl.ACL_EncryptData(CONF.WHATSAPP_PASS);
            string ip = HttpContext.Current.Request.UserHostAddress;
            objAuthHeader.ipAddress = ip;
            
            objClient.AuthHeaderValue = objAuthHeader;
            objClient.Timeout = CONF.SRV_TIMEOUT;
            acl.Dispose();
            return objClient;
        }

        public midaLor.ImgProc.ImgProc PrepareClient3()
        {

            midaLor.ImgProc.ImgProc objClient = new midaLor.ImgProc.ImgProc();
            midaLor.Whatsapp.AuthHeader objAuthHeader = new midaLor.Whatsapp.AuthHeader();
            ACLMain acl = new ACLMain();
            overcomeProxy3(objClient);
            objClient.Url = CONF.IMGPROC_URL;
            objAuthHeader.userName = acl.ACL_EncryptData(CONF.WHATSAPP_USR);
            objAuthHeader.passWord = acl.ACL_EncryptData(CONF.WHATSAPP_PASS);
            string ip = HttpContext.Current.Request.UserHostAddress;
            objAuthHeader.ipAddress = ip;
            objClient.Timeout = CONF.SRV_TIMEOUT;
            acl.Dispose();
            return objClient;
        }

        public void overcomeProxy(Service objClient)
        {
            HttpContext.Current.Trace.Write("overcomePorxy");
            try
            {
                // The proxy is set only when APP_PROXY is exactly "ON", a case-sensitive match.
                // Otherwise the client keeps its default proxy. Passing true bypasses the proxy
                // for local addresses, and the process's default credentials authenticate to it.
                // Any exception here is caught and discarded, so client setup continues.
                if (CONF.APP_PROXY == "ON")
                {
                    WebProxy myProxy = new WebProxy("http://203.0.113.42:8080", true);
                    objClient.Proxy = myProxy;
                    objClient.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Behaves the same as overcomeProxy for the WhatsApp client, without trace output.
        /// </summary>
        public void overcomeProxy2(midaLor.Whatsapp.WhatsAppServices objClient)
        {
            try
            {
                if (CONF.APP_PROXY == "ON")
                {
                    WebProxy myProxy = new WebProxy("http://203.0.113.42:8080", true);
                    objClient.Proxy = myProxy;
                    objClient.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Behaves the same as overcomeProxy for the image processing client.
        /// </summary>
        public void overcomeProxy3(midaLor.ImgProc.ImgProc objClient)
        {
            try
            {
                if (CONF.APP_PROXY == "ON")
                {
                    WebProxy myProxy = new WebProxy("http://203.0.113.42:8080", true);
                    objClient.Proxy = myProxy;
                    objClient.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
            }
            catch (Exception ex) { }
        }

        public void GetGeneralInfo(out string szComputerName, out string szIP, out string szUserId, out string szCheckSum)
        {
            // The outputs start as empty strings so callers still get non-null values if reading
            // the request throws. szUserId repeats the client IP, and szCheckSum is always empty.
            szComputerName = "";
            szIP = "";
            szUserId = "";
            szCheckSum = "";
            try
            {
                szComputerName = HttpContext.Current.Request.UserHostName.ToString();
                szIP = HttpContext.Current.Request.UserHostAddress.ToString();
                szUserId = szIP;
                szCheckSum = "";
            }
            catch (Exception)
            {
            }
        }

        public static string XMLEncodeMeta(string lpszValue)
        {
            string xmlstr = lpszValue;

            // Null or empty input is returned unchanged.
            if (xmlstr != "" && xmlstr != null)
            {
                // The ampersand is replaced first so the entities added by later replacements are
                // not escaped again. For example, "a<b" becomes "a&lt;b".
                xmlstr = xmlstr.Replace("&", "&amp;");
                xmlstr = xmlstr.Replace("<", "&lt;");
                xmlstr = xmlstr.Replace(">", "&gt;");
                xmlstr = xmlstr.Replace("\"", "&quot;");
                xmlstr = xmlstr.Replace("'", "&apos;");

            }
            return xmlstr;
        }
        public static void writeToFile(string fnName, string sql)
        {
            // Logging is on unless ALLOWLOGS is exactly "0", so a missing setting enables it.
            if (System.Configuration.ConfigurationManager.AppSettings["ALLOWLOGS"] != "0")
            {
                string path = System.Configuration.ConfigurationManager.AppSettings["LOGPATH"];
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                path += @"\" + fnName + ".txt";
                // A file is written only when none exists under that name, so later calls with the
                // same fnName leave the first entry untouched.
                if (!System.IO.File.Exists(path))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(path))
                    {
                        sw.WriteLine("SQL: " + sql);
                        sw.WriteLine("=================================");
                        sw.WriteLine(Environment.NewLine);
                    }
                }
            }
        }

        /// <summary>
        /// Expects three space-separated tokens, each ending in one unit character that is stripped
        /// before parsing with the current culture. For example, "30° 15' 36s" gives minutes 15 +
        /// 36/60 = 15.6, then degrees 30 + 15.6/60 = 30.26. Fewer than three tokens throws.
        /// </summary>
        public static double convertToDecimal(string dim)
        {

            string[] sArray = dim.Split(' ');

            double degrees = double.Parse(sArray[0].Substring(0, sArray[0].Length - 1));
            double minutes = double.Parse(sArray[1].Substring(0, sArray[1].Length - 1));
            double seconds = double.Parse(sArray[2].Substring(0, sArray[2].Length - 1));


            double decMin = minutes + (seconds / 60);

            double decDegree = degrees + (decMin / 60);

            return decDegree;
        }

        /// <summary>
        /// Performs the same conversion as convertToDecimal, but returns the result as text
        /// formatted by the current culture.
        /// </summary>
        public static string convertToDecimalStr(string dim)
        {

            string[] sArray = dim.Split(' ');

            double degrees = double.Parse(sArray[0].Substring(0, sArray[0].Length - 1));
            double minutes = double.Parse(sArray[1].Substring(0, sArray[1].Length - 1));
            double seconds = double.Parse(sArray[2].Substring(0, sArray[2].Length - 1));


            double decMin = minutes + (seconds / 60);

            double decDegree = degrees + (decMin / 60);

            return decDegree.ToString();
        }

        public static string GenerateId(string pref)
        {
            Random random = new Random();
            // The upper bound of random.Next is exclusive, so the padded part ranges from 000000
            // to 999998. For example, prefix "A" and 42 give "A000042_" followed by the timestamp
            // and GUID parts.
            int randomNumber = random.Next(0, 999999);
            string zeroTemplateString = randomNumber.ToString().PadLeft(6, '0');
            string res = pref + zeroTemplateString + "_" + GetPart2() + "_" + GetPart3();
            return res;
        }

        public static string GetPart2()
        {
            string part = "";
            DateTime d1 = new DateTime(1970, 1, 1);
            // Counts milliseconds since 1970 from local DateTime.Now, not UTC. The decimal point
            // is stripped, so the fractional digits join the integer part.
            part = DateTime.Now.Subtract(d1).TotalMilliseconds.ToString();
            part = part.Replace(".", "");
            return part;
        }

        public static string GetPart3()
        {
            string part = "";
            long i = 1;
            // Multiplies (byte + 1) over the 16 GUID bytes. In the default unchecked context the
            // long product wraps on overflow and may turn negative, so removing "-" keeps only
            // digits.
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            part = i.ToString();
            part = part.Replace("-", "");
            part = part.Replace("+", "");
            return part;
        }
    }
}
