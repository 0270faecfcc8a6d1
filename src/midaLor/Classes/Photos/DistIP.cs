/*
 * Requests a distribution host address from a REST service and builds links that point at the
 * returned host. GetDistributedIP fills a DistributedIP with details of the current request,
 * serializes it to JSON and POSTs it through a WebClient set up by the proxy switch. It then
 * parses the XML reply into IPServiceResponse. The BuildUrl methods read RECORDS.RECORD.IP from
 * that reply, and UpdateDistributedIP reports a success or a failure for the same record. The XML
 * classes at the end map the reply's ServiceResponse, RECORDS, RECORD and RequestResult elements.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace midaLor.Classes.Photos
{
    public class DistIP
    {
        /// <summary>
        /// Read from appSettings for each instance; a missing key leaves the field null, which
        /// overcomeProxy treats as off.
        /// </summary>
        private string ProxySwitch = ConfigurationManager.AppSettings["PROXYSWITCH"];
        private string szUser = ConfigurationManager.AppSettings["USER"];
        private string szPassword = ConfigurationManager.AppSettings["PASS"];
        /// <summary>
        /// Base address that ReturnResult puts in front of each service path, such as
        /// /Distributions.svc/GetDistributedIP.
        /// </summary>
        private string szVirtualRest = ConfigurationManager.AppSettings["vd-rest"];


        /// <summary>
        /// Writes obj with a data-contract JSON serializer into memory and decodes the bytes as
        /// UTF-8; type must be a contract type that obj fits, or WriteObject throws.
        /// </summary>
        public string GetSerializedJson(Type type, object obj)
        {
            var js = new DataContractJsonSerializer(type);
            var msObj = new MemoryStream();
            js.WriteObject(msObj, obj);
            var szJson = Encoding.UTF8.GetString(msObj.ToArray(), 0,
                (int)msObj.Length);
            return szJson;
        }

        /// <summary>
        /// Posts data to szVRest + service. Any failure becomes an XML string with a Records root
        /// instead of an exception. GetDistributedIP cannot map that Records root to
        /// ServiceResponse, so there such a reply ends up as a null result.
        /// </summary>
        public string ReturnResult(WebClient webClient, string data, string service, string szVRest)
        {

            var webResponse = "";
            try
            {
                webResponse = webClient.UploadString(szVRest + service, "POST", data);
            }
            catch (Exception ex)
            {

                 webResponse = "<Records><Exception>" + ex.ToString() + "</Exception></Records>";
            }
            
            return webResponse;
        }

        /// <summary>
        /// Each call creates a new client with a JSON content type and UTF-8, so the string from
        /// GetSerializedJson goes out as it is.
        /// </summary>
        public WebClient PrepareWebClient(string proxy)
        {
            var webClient = new WebClient();
            webClient.Headers["Content-type"] = "application/json";
            webClient.Encoding = Encoding.UTF8;
            overcomeProxy(webClient, proxy);
            return webClient;
        }
        public void overcomeProxy(WebClient webClient, string Proxy)
        {
           
            // The comparison is exact and case-sensitive: only "1" or "ON" turn the proxy on;
            // null, "on" or any other value leave the client's default proxy.
            if ((Proxy == "1") || (Proxy == "ON"))
            {
                try
                {
                    var proxy = new WebProxy();
                    var proxyuri = new Uri("http://10.64.60.42:8080");
                    proxy.Address = proxyuri;
                    // Authenticates to the proxy with the credentials of the account the process
                    // runs under.
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                    webClient.Proxy = proxy;
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Reads the browser name and version, host name and host address from the current request.
        /// All four outputs start empty, so they are assigned even when reading throws, for example
        /// when HttpContext.Current is null outside a request. szCheckSum stays empty in every
        /// case.
        /// </summary>
        public void GetGeneralInfo(out string szComputerName, out string szIP, out string szCheckSum, out string  szBrowserType)
         {
            szComputerName = "";
            szIP = "";
            szCheckSum = "";
            szBrowserType = "";
            try
            {
                var szBrowserCaps = HttpContext.Current.Request.Browser;
                szBrowserType = szBrowserCaps.Browser + " " + szBrowserCaps.Version;
                szComputerName = HttpContext.Current.Request.UserHostName.ToString();
                szIP = HttpContext.Current.Request.UserHostAddress.ToString();
                szCheckSum = "";
            }
            catch (Exception excErr)
            {
                 string error = excErr.ToString(); 
            }
        }
        /// <summary>
        /// Combines the request details from GetGeneralInfo with fixed account and site values;
        /// callers add the type, module and date fields before sending.
        /// </summary>
        public DistributedIP CreateDIPRequest()
        {
            string szComputerName;
            string szIP;
            string szCheckSum;
            string szBrowserType;
            GetGeneralInfo(out szComputerName, out szIP, out szCheckSum, out szBrowserType);
            var dist = new DistributedIP
            {
                Username = "service.user@example.example",
                Password = "PASSWORD_HASH_PLACEHOLDER",
                IpAddress = szIP,
                Browser = szBrowserType,
                DeviceId = szComputerName,
                SITE_ID = "1",
                CHECK_SUM = "0"
            };

            return dist;
        }

        public string BuildUrlIP(IPServiceResponse IPSrv, string domain)
        {
            
                HttpContext.Current.Trace.Warn("domain ", domain);
                HttpContext.Current.Trace.Warn("IP ", IPSrv.RECORDS.RECORD.IP);
           
                string url = "http://" + IPSrv.RECORDS.RECORD.IP + ConfigurationManager.AppSettings["DistIP"] + "?link=" + Encryptdata(domain);
            HttpContext.Current.Trace.Warn("Built-URL: ", url);
            
            return url;
        }

        public string BuildUrlIPNew(IPServiceResponse IPSrv, string domain)
        {

            HttpContext.Current.Trace.Warn("domain ", domain);
            HttpContext.Current.Trace.Warn("IP ", IPSrv.RECORDS.RECORD.IP);
            // This is the same as BuildUrlIP, except that it appends the path from the DistIPNew
            // setting.
            string url = "http://" + IPSrv.RECORDS.RECORD.IP + ConfigurationManager.AppSettings["DistIPNew"] + "?link=" + Encryptdata(domain);
            HttpContext.Current.Trace.Warn("Built-URL: ", url);
            return url;
        }

        /// <summary>
        /// Unlike the other two builders, it adds no link parameter, only the DistIPVideo path
        /// after the host.
        /// </summary>
        public string BuildUrlIPVideo(IPServiceResponse IPSrv)
        {

          
            HttpContext.Current.Trace.Warn("IP ", IPSrv.RECORDS.RECORD.IP);
            string url = "http://" + IPSrv.RECORDS.RECORD.IP + ConfigurationManager.AppSettings["DistIPVideo"];
            HttpContext.Current.Trace.Warn("Built-URL: ", url);
            return url;
        }

        /// <summary>
        /// Does one round trip for a module: builds the request, posts it to GetDistributedIP and
        /// deserializes the XML reply. Returns null when the reply does not parse as a
        /// ServiceResponse, and that includes the Records error text from ReturnResult.
        /// </summary>
        public IPServiceResponse GetDistributedIP(string Module)
        {
           
            DistributedIP dist = CreateDIPRequest();

            dist.TYPE_ID = "1";
            dist.MODULE_ID = Module;
            dist.DATE = DateTime.Today.ToShortDateString();
            // DateTime.Today has a midnight time, and ToShortDateString formats with the current
            // culture, so DATE and TIME_STAMP carry the same date-only text.
            dist.TIME_STAMP = DateTime.Today.ToShortDateString();

            string data = GetSerializedJson(typeof (DistributedIP), dist);
            WebClient webClient = PrepareWebClient(ProxySwitch);
            string webResponse = ReturnResult(webClient, data, "/Distributions.svc/GetDistributedIP",szVirtualRest);


            var serializer = new XmlSerializer(typeof(IPServiceResponse));
            IPServiceResponse result;

            using (TextReader reader = new StringReader(
              webResponse))
            {
                
                try
                {
                    result = (IPServiceResponse)serializer.Deserialize(reader);

                }
                catch (Exception)
                {
                    result = null;

                }
            }



            return result;

        }

        /// <summary>
        /// Reports the outcome of using the record from GetDistributedIP: b true sends NO_SUCCESS
        /// "1" and NO_FAILED "0", and false sends the reverse. IP.RECORDS.RECORD must be non-null.
        /// </summary>
        public void UpdateDistributedIP(IPServiceResponse IP, bool b, string module)
        {
          
            DistributedIP dist = CreateDIPRequest();                     
            dist.TYPE_ID = "1";
            dist.MODULE_ID = module;
            dist.DATE = DateTime.Today.ToShortDateString();
            dist.TIME_STAMP = DateTime.Today.ToShortDateString();
                       
            dist.IP_ID = IP.RECORDS.RECORD.IP_ID;
            dist.IP =  IP.RECORDS.RECORD.IP;
            // USER_IP repeats the returned host address, not the caller's address held in
            // IpAddress.
            dist.USER_IP = dist.IP;
            if (b == true)
            {
                dist.NO_SUCCESS = "1";
                dist.NO_FAILED = "0";
            }
            else
            {
                dist.NO_SUCCESS = "0";
                dist.NO_FAILED = "1";
            }

            dist.DATE = DateTime.Today.ToShortDateString();
            dist.LAST_RUN = DateTime.Today.ToShortDateString();
            dist.TIME_STAMP = DateTime.Today.ToShortDateString();

            string data = GetSerializedJson(typeof (DistributedIP), dist);
            WebClient webClient = PrepareWebClient(ProxySwitch);
            string webResponse = ReturnResult(webClient, data, "/Distributions.svc/UpdateDistIP", szVirtualRest);


        }


       


        /// <summary>
        /// Returns the Base64 of the UTF-8 bytes, which Decryptdata reverses; for example "ab"
        /// becomes the bytes 0x61 0x62 and then "YWI=". A null password throws at password.Length.
        /// </summary>
        public string Encryptdata(string password)
        {
            string strmsg = string.Empty;
            byte[] encode = new byte[password.Length];
            encode = System.Text.Encoding.UTF8.GetBytes(password);
            strmsg = Convert.ToBase64String(encode);
            return strmsg;
        }
        /// <summary>
        /// Reverses Encryptdata: "YWI=" decodes to the bytes 0x61 0x62 and then to "ab". Input that
        /// is not valid Base64 makes FromBase64String throw a FormatException, and nothing here
        /// catches it.
        /// </summary>
        public string Decryptdata(string encryptpwd)
        {
            string decryptpwd = string.Empty;
            UTF8Encoding encodepwd = new UTF8Encoding();
            Decoder Decode = encodepwd.GetDecoder();
            byte[] todecode_byte = Convert.FromBase64String(encryptpwd);
            int charCount = Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
            char[] decoded_char = new char[charCount];
            Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
            decryptpwd = new String(decoded_char);
            return decryptpwd;
        }


    }

    /// <summary>
    /// Request body that GetSerializedJson serializes; every field is a string, so counts and dates
    /// are sent as text.
    /// </summary>
    public class DistributedIP : DCAuthenticate
    {
        public string IP_ID { get; set; }
        public string IP { get; set; }
        public string KEY { get; set; }
        public string TYPE_ID { get; set; }
        public string MODULE_ID { get; set; }
        public string DATE { get; set; }
        public string LAST_RUN { get; set; }
        public string TOT_OF_USED { get; set; }
        public string NO_SUCCESS { get; set; }
        public string NO_FAILED { get; set; }
        public string USER { get; set; }
        public string USER_IP { get; set; }
        public string SYSTEM_ID { get; set; }
        public string SITE_ID { get; set; }
        public string CHECK_SUM { get; set; }
        public string TIME_STAMP { get; set; }
    }

    [XmlRoot(ElementName="RECORD")]
    public class IPRECORD {
        [XmlElement(ElementName="IP_ID")]
        public string IP_ID { get; set; }
        [XmlElement(ElementName="IP")]
        public string IP { get; set; }
    }

    [XmlRoot(ElementName="RECORDS")]
    public class IPRECORDS {
        [XmlElement(ElementName="RECORD")]
        public IPRECORD RECORD { get; set; }
    }

    [XmlRoot(ElementName="RequestResult")]
    public class IPRequestResult {
        [XmlElement(ElementName="Result")]
        public string Result { get; set; }
        [XmlElement(ElementName="ErrorID")]
        public string ErrorID { get; set; }
        [XmlElement(ElementName="ErrorDesc")]
        public string ErrorDesc { get; set; }
    }

    /// <summary>
    /// Root of the XML reply. RECORDS.RECORD holds the single IP_ID and IP pair that the BuildUrl
    /// methods and UpdateDistributedIP read, and RequestResult carries the service's result and
    /// error fields.
    /// </summary>
    [XmlRoot(ElementName="ServiceResponse")]
    public class IPServiceResponse {
        [XmlElement(ElementName="RECCOUNT")]
        public string RECCOUNT { get; set; }
        [XmlElement(ElementName="RECORDS")]
        public IPRECORDS RECORDS { get; set; }
        [XmlElement(ElementName="RequestResult")]
        public IPRequestResult RequestResult { get; set; }
    }


}
