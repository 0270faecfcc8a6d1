/*
 * Helpers for a web app that works with social media records, a SQL database and a remote web
 * service. They parse XML strings, read single values, route a Media record to a fetch method by
 * its function id, write per-function text logs, copy a row into a set of streaming tables in one
 * transaction, and check a data id against a cached or stored value. The four DrawImage methods
 * share one flow: pick a folder name from the module id, fetch and save image bytes through
 * ImageDraw, record a status, fill placeholders in a query loaded by tag and run it, with audit
 * calls on each path. TableArray carries the table list between fnInsertStream calls, so a call
 * with index "0" must come first on an instance.
 */
using System;
using System.Web;
using System.Xml;
using System.Configuration;
using midaLor.SocialMedia;
using OA.Security;
using OA.DB;
using System.Data;
using System.Net;
using System.IO;


namespace evmeNia.Classes
{
    [Serializable()]
    public partial class XMLProcessor
    {
        #region ".............Private Members.........."

        /// <summary>
        /// Table names filled by fnInsertStream when its index argument is "0" and reused by later
        /// calls with other indexes. It stays null until such a call has run on this instance.
        /// </summary>
        private string[] TableArray;

        #endregion

        /*
         * 
         *  FORM XML DOCUMENT FROM THE STRING.
         * *****************************************
         */
        public XmlDocument LoadXmlDoc(string strXML)
        {
            // Null and empty input both give null instead of a document. Any other text goes
            // straight to XmlDocument.LoadXml, which throws XmlException on malformed XML; nothing
            // here catches it, so the caller gets the exception.
            XmlDocument objXmlDoc = null;

            if (strXML == null)
                return null;
            else if (strXML.Length == 0)
                return null;
            else
            {
                objXmlDoc = new XmlDocument();
                objXmlDoc.LoadXml(strXML);
                return objXmlDoc;
            }
        }

        /// <summary>
        /// Runs the given SQL on the FT connection from CONF and returns the first column of the
        /// first row as text. It returns "0" when there is no row or when anything throws, because
        /// errors are swallowed, so a stored "0" and a failure look the same to the caller.
        /// </summary>
        public String CheckData(string sql)
        {
            DBReader Reader = null;
            string success = "0";
            try
            {
                Reader = new DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, sql, 0, null);
                if (Reader.Read())
                {
                    success = Reader.GetString(0);
                }
            }
            catch (Exception )
            {

            }
            finally
            {
                // The reader is released in finally whether or not the read worked. It is still
                // null if the constructor threw, hence the check.
                if (Reader != null)
                {
                    Reader.Dispose();
                    Reader.Close();
                }
            }

            return success;
        }

        /// <summary>
        /// Dispatches on the media record's function id, handing the same service and media objects
        /// to GetFacebookPosts, GetFacebookDetails or GetTweets. Any other function id falls
        /// through the switch and nothing happens.
        /// </summary>
        public void Process(Service objService, Media objMedia)
        {
            switch (objMedia.Function_ID)
            {
                case FUNC_ID.FB_POSTS:
                    this.GetFacebookPosts(objService, objMedia);
                    break;
                case FUNC_ID.FB_PROFILEINFO:
                    this.GetFacebookDetails(objService, objMedia);
                    break;
                case FUNC_ID.TW_TWEETS:
                    this.GetTweets(objService, objMedia);
                    break;
            }
        }

        /// <summary>
        /// Returns the value exactly as given, so null in gives null out; no characters are
        /// changed.
        /// </summary>
        public string SpecialEncodeFormFieldData(String strFieldValString)
        {
            
                return strFieldValString;
        }
        /// <summary>
        /// Adds a block of request details and the raw XML to a text file named after fnName in the
        /// LOGPATH folder. Each function name gets its own file, and every call for that name adds
        /// one more block to it.
        /// </summary>
        public void writeFacebookToFile (string scrName, string fnName, string strXML, string request, string message, string url, string from, string page, string before, string after)
        {
            // A missing ALLOWLOGS key is null, which is not "0", so logging stays on unless the
            // key is set to exactly "0".
            if (ConfigurationManager.AppSettings["ALLOWLOGS"] != "0")
            {
                string tempPath = ConfigurationManager.AppSettings["LOGPATH"];

                // Creates the log folder on first use. Directory.CreateDirectory also builds any
                // missing parent folders, so a deep LOGPATH works.
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                // With LOGPATH set to Logs and fnName FB_POSTS, the path is Logs\FB_POSTS.txt. The
                // backslash is joined by hand, so a LOGPATH ending in a backslash gives a doubled
                // separator.
                string path = tempPath + "\\" + fnName + ".txt";

                // Both branches write the same block. The first creates the file and the second
                // appends to it, so earlier entries are kept.
                if (!File.Exists(path))
                {

                    // Create a file to write to. 
                    using (StreamWriter sw = File.CreateText(path))
                    {
                        // WriteLine of a NewLine writes two line breaks, which leaves blank lines
                        // between blocks.
                        sw.WriteLine(Environment.NewLine);
                        sw.WriteLine("From: " + from);
                        // The To line holds the current short date, while the From line holds
                        // whatever the caller passed in from.
                        sw.WriteLine("To: " + DateTime.Now.ToShortDateString());
                        sw.WriteLine("Function: " + fnName);
                        sw.WriteLine("Screen Name: " + scrName);
                        sw.WriteLine("Service URL: " + url);
                        sw.WriteLine("Request Id: " + request);
                        sw.WriteLine("Message: " + message);
                        sw.WriteLine("Time Before calling service: " + before);
                        sw.WriteLine("Time After calling service: " + after);
                        sw.WriteLine("=================================");
                        sw.WriteLine("XML");
                        sw.WriteLine(strXML);
                        sw.WriteLine("=================================");
                        sw.WriteLine(Environment.NewLine);
                        sw.WriteLine(Environment.NewLine);
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine(Environment.NewLine);
                        sw.WriteLine("From: " + from);
                        sw.WriteLine("To: " + DateTime.Now.ToShortDateString());
                        sw.WriteLine("Function: " + fnName);
                        sw.WriteLine("Screen Name: " + scrName);
                        sw.WriteLine("Service URL: " + url);
                        sw.WriteLine("Request Id: " + request);
                        sw.WriteLine("Message: " + message);
                        sw.WriteLine("Time Before calling service: " + before);
                        sw.WriteLine("Time After calling service: " + after);
                        sw.WriteLine("=================================");
                        sw.WriteLine("XML");
                        sw.WriteLine(strXML);
                        sw.WriteLine("=================================");
                        sw.WriteLine(Environment.NewLine);
                        sw.WriteLine(Environment.NewLine);
                    }
                }
            }
        }
        /// <summary>
        /// Returns true as soon as any element is null or empty. Example: {"a", "", "b"} stops at
        /// index 1 with true. An array with no such element gives false, and so does a zero-length
        /// array; a null array throws at Length.
        /// </summary>
        public bool isCountEmpty(string[] arr)
        {
            bool check = false;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == "" || arr[i] == null)
                {
                    check = true;
                    break;
                }
            }
            return check;
        }
        /// <summary>
        /// Inserts one row, keyed by the auto id, id and source id, into every table that the group
        /// query lists for szAutoId. The list is loaded only when szIndex is "0" and is kept in
        /// TableArray for later calls.
        /// </summary>
        public void fnInsertStream(string szAutoId, string szSourceID, string szId, string szIndex)
        {
            string szQuery = ""
            , szTableQuery = "";

            int iIndex = 0;
            // Connection string and engine number are stored in class members that compareDataID
            // also sets. DATABASEENGINE defaults to "0", and Int32.Parse throws if the setting is
            // not a number.
            gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
            nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));

        // Only index "0" reloads the table list; any other index reuses the TableArray left by an
        // earlier call on this instance.
        if (szIndex == "0")
           {
            // Query text is looked up by key in the queries file, and the %%FTSM%% marker is
            // swapped for the schema prefix before it runs.
            szQuery = Common.GetQueryFromXML(strNEWQueriesFilePath, "SELECT_GROUPS_STREAMING");
            szQuery = szQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
            System.Collections.Generic.Dictionary<string, object> dicAutoId = new System.Collections.Generic.Dictionary<string, object>();
            // The auto id goes in as a parameter rather than being spliced into the SQL text.
            dicAutoId.Add("@AUTOID", szAutoId);

            DBReader TableReader = new DBReader(nDBEngine, gszConnectionString, false, szQuery, 0, dicAutoId);

            // The array is sized from RecordsCount before reading, and each row's first column
            // fills the next slot in read order.
            TableArray = new string[TableReader.RecordsCount];
            while (TableReader.Read())
            {

                TableArray[iIndex] = TableReader.GetString(0);
                iIndex++;

            }

            TableReader.Dispose();
            TableReader.Close();
           }
           // When the group query returned no tables, the array has length zero and no insert or
           // transaction happens.
           if (TableArray.Length > 0)
           {
               DBAccess stream_con = new DBAccess(nDBEngine, gszConnectionString);
               szQuery = Common.GetQueryFromXML(strNEWQueriesFilePath, "INSERT_STREAMING_GP");
               szQuery = szQuery.Replace("%%FTSM%%", FTSM_SCHEMA);
               System.Collections.Generic.Dictionary<string, object> dicParams = new System.Collections.Generic.Dictionary<string, object>();
               dicParams.Add("@AUTO_ID", szAutoId);
               dicParams.Add("@ID", szId);
               dicParams.Add("@SOURCE_ID", szSourceID);

               // All inserts share one transaction. Every listed table gets the row, or, if any
               // command throws, the rollback undoes those already run and the exception is
               // rethrown to the caller.
               stream_con.BeignTransaction();

               try
               {
                   for (int x = 0; x < TableArray.Length; x++)
                   {
                       // szTableQuery restarts from the template on each pass so that the %TB%
                       // marker is there for every table. Example: tables A and B run the same
                       // parameters twice, first with A and then with B in place of %TB%.
                       szTableQuery = szQuery;

                       szTableQuery = szTableQuery.Replace("%TB%", TableArray[x]);

                       stream_con.ExecCommand(szTableQuery, dicParams);
                   }

                   stream_con.CommitTranaction();
               }
               catch (Exception)
               {
                   stream_con.RollBackTransaction();
                   throw;
               }
               finally
               {
                   // The connection is disposed after both commit and rollback.
                   stream_con.Dispose();
               }
           }
        }
        /// <summary>
        /// Returns "1" when szDataId equals the record's Data_ID and "0" otherwise. When Data_ID is
        /// empty, it first calls GetFacebookDetails, then reads one DATA_ID for the record's
        /// Auto_ID from FB_DTL, stores it on obj and compares against that.
        /// </summary>
        public string compareDataID(string szDataId, Media obj, Service objService)
        {
            string result = "0";
            DBReader Reader = null;
            // A Data_ID already set on the record skips both the service call and the query.
            if (obj.Data_ID != null && obj.Data_ID != "")
            {
                if (szDataId == obj.Data_ID)
                    result = "1";
                else
                    result = "0";
            }
            else
            {
                this.GetFacebookDetails(objService, obj);
                string szSql = "";
                gszConnectionString = ConfigurationManager.AppSettings["FTUsersConnectionString"];
                nDBEngine = Int32.Parse(CommonObj.GetWebConfigValue("DATABASEENGINE", "0"));
                long nAutoId;
                // The SQL is built only when Auto_ID parses as a long, so only a number is put
                // into the text. Otherwise szSql stays empty, no reader is made and the result
                // stays "0".
                if (long.TryParse(obj.Auto_ID, out nAutoId))
                    szSql = "SELECT TOP 1 DATA_ID FROM " + FTSM_SCHEMA + "FB_DTL (NOLOCK) WHERE AUTO_ID=" + nAutoId.ToString();
                try
                {
                    if (szSql.Length > 0)
                        Reader = new DBReader(nDBEngine, gszConnectionString, false, szSql, 0, null);

                    if (Reader != null && Reader.Read())
                    {
                        // The value read is kept on obj, so a later call with the same object
                        // takes the cached branch above.
                        obj.Data_ID = Reader.GetString(0);
                        if (szDataId == obj.Data_ID)
                            result = "1";
                        else
                            result = "0";
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // A query error is swallowed by the empty catch, leaving the result at "0";
                    // the reader is closed if one was made.
                    if (Reader != null)
                        Reader.Close();
                }
            }
            return result;
        }
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: it's
            // becomes it''s. Null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Maps an incoming type code to another code: "1" to "0", "2" to "2", "3" to "1" and "4"
        /// to "3". Any other value, null included, gives an empty string.
        /// </summary>
        public string adjustTweetType(string type)
        {
            string act_type = "";
            switch (type)
            {
                case "1":
                    act_type = "0";
                    break;
                case "2":
                    act_type = "2";
                    break;
                case "3":
                    act_type = "1";
                    break;
                case "4":
                    act_type = "3";
                    break;
            }
            return act_type;
        }
        /// <summary>
        /// Asks the remote social media web service for the distributed URL for a service and
        /// source number. The request sends credentials from configuration and the caller's address
        /// in an auth header. It returns an empty string when the call throws.
        /// </summary>
        public string GetDistributedServiceURL(int service, int source)
        {
            HttpContext.Current.Trace.Write("GetDistributedServiceURL");
            HttpContext.Current.Trace.Write("GetDistributedServiceURL service", service.ToString());
            HttpContext.Current.Trace.Write("GetDistributedServiceURL source", source.ToString());
            string SP_switch = "";
            string tempservice = "";
            string strUrl = "";

            // PROXYSWITCH must exist in configuration, because ToString on a missing setting
            // throws before any service call is made.
            SP_switch = ConfigurationManager.AppSettings["PROXYSWITCH"].ToString();

            midaLor.SocialMedia.Service objService = new midaLor.SocialMedia.Service();
            midaLor.SocialMedia.AuthHeader ValidationHeaderObj = new midaLor.SocialMedia.AuthHeader();
            OA.Security.ACLMain objACLMain = new OA.Security.ACLMain();
            // SM_SERVICE gives the service address and defaults to "0" when unset.
            tempservice = CommonObj.GetWebConfigValue("SM_SERVICE", "0");
            // Only the exact text "ON" sends calls through the fixed proxy, using the process's
            // default network credentials.
            if (SP_switch == "ON")
            {
                WebProxy wp = new WebProxy("http://10.64.60.42:8080", true);
                objService.Proxy = wp;
                objService.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            objService.Url = tempservice;
            objService.Timeout = iTimeout;
            HttpContext.Current.Trace.Write("gszTwitWebServUrl", tempservice);
            HttpContext.Current.Trace.Write("iTimeout", iTimeout.ToString());
            // The user name and password are each passed through ACL_EncryptData before going into
            // the header. The SoapHeaderUserName and SoapHeaderPassword keys must both exist.
            ValidationHeaderObj.userName = objACLMain.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderUserName"].ToString());
            ValidationHeaderObj.passWord = objACLMain.ACL_EncryptData(ConfigurationManager.AppSettings["SoapHeaderPassword"].ToString());
            // The client address of the current HTTP request is sent along. This, like the Trace
            // calls, needs a live HttpContext, so the method cannot run outside a web request.
            string userip = HttpContext.Current.Request.UserHostAddress;  
            ValidationHeaderObj.ipAddress = userip;  
            objService.AuthHeaderValue = ValidationHeaderObj;
            try
            {
                strUrl = objService.GetDistibutedServiceURL(service, source);
                objACLMain.Dispose();
            }
            catch (Exception exp)
            {
                // A failed call is only traced; strUrl keeps its empty default and is returned as
                // is.
                HttpContext.Current.Trace.Warn("exp", exp.ToString());
            }
            HttpContext.Current.Trace.Warn("dis_URL", strUrl);

            return strUrl;
        }

        /// <summary>
        /// Fetches the image at SourceUrl and saves it through SavePhotoByteFlat under a folder
        /// name chosen from ModuleID. It then runs the TagUpdate query with the saved path, or on
        /// failure the original URL, plus a status: 1 saved, 2 failed. Each outcome is also
        /// reported to DistIP.UpdateDistributedIP.
        /// </summary>
        public void DrawImageFlat(MediaPhoto obj)
        {
            HttpContext.Current.Trace.Warn("DrawImage ");
            midaLor.Classes.Photos.DistIP Dist = new midaLor.Classes.Photos.DistIP();
            midaLor.Classes.Photos.IPServiceResponse ipService = null;

            // The query is looked up by the record's TagUpdate key. %FTSM% is filled here for the
            // trace, so the later replacement of it finds nothing left.
            string szSQl = CONF.GetQueryFromXML(obj.TagUpdate);
            szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            HttpContext.Current.Trace.Warn("strSQL ", szSQl);

            ImageDraw im = new ImageDraw();
            string physicalImg = "";
            int is_proc = 0;
           
           DBAccess DBConn = null;
            string moduleID = "";
            // Known ids map to fixed folder names: "16" gives Vk. An unknown id such as "7" is
            // used as the folder name unchanged.
            switch (obj.ModuleID)
            {
                case "1":
                    moduleID = "Facebook";
                    break;
                case "2":
                    moduleID = "Twitter";
                    break;
                case "3":
                    moduleID = "Instagram";
                    break;
                case "16":
                    moduleID = "Vk";
                    break;
                default:
                    moduleID = obj.ModuleID;
                    break;
            }
            // When PhotoDistSave is anything but "1", missing included, neither the fetch nor the
            // update runs.
            if (ConfigurationManager.AppSettings["PhotoDistSave"] == "1")
                {
                   
                    HttpContext.Current.Trace.Warn("PhotoDistSave ", ConfigurationManager.AppSettings["PhotoDistSave"]);
                    byte[] imageByte=null;
                    try
                    {
                        // ipService is passed by ref and is handed on to UpdateDistributedIP on
                        // every path below, including the catch.
                        imageByte = im.GetB642Byte(obj.SourceUrl, obj.Function_ID, ref ipService);

                        HttpContext.Current.Trace.Warn("imageByte ", imageByte.Length.ToString());
                        // Fewer than three bytes counts as no image and takes the failure branch.
                        if (imageByte != null && imageByte.Length > 2)
                        {
                            physicalImg = im.SavePhotoByteFlat(moduleID, obj.Function_ID, imageByte);
                            HttpContext.Current.Trace.Warn("photo ID ", obj.Data_ID);
                            HttpContext.Current.Trace.Warn("physicalImg ", physicalImg);
                            // SavePhotoByteFlat's result is checked for the text "Image
                            // exception". That case is handled like a missing image: status 2,
                            // audit code 5000 with the returned text, the source URL kept as the
                            // path, and the IP marked failed.
                            if (physicalImg.Contains("Image exception"))
                            {
                                is_proc = 2;
                                SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                                physicalImg = obj.SourceUrl;
                                Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                                HttpContext.Current.Trace.Warn("Image exception 1 "); 
                            }
                            else
                            {
                                Dist.UpdateDistributedIP(ipService, true, obj.Function_ID);
                                HttpContext.Current.Trace.Warn("Image exception 0 "); 
                                is_proc = 1;
                            }

                        }
                        else
                        {
                            // The audit message here is physicalImg, which is still empty on this
                            // path; the source URL then becomes the stored path.
                            is_proc = 2;
                            SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                            physicalImg = obj.SourceUrl;
                            Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                            HttpContext.Current.Trace.Warn("Image exception 1 ");

                        }
                        HttpContext.Current.Trace.Warn("DrawImage , physicalImg=" + physicalImg);
                    }
                    catch (Exception Ex)
                    {
                        // An exception while fetching or saving also marks the IP failed and falls
                        // back to the source URL with status 2. It writes no audit entry, and the
                        // update below still runs.
                        Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                        HttpContext.Current.Trace.Warn("Image not created: " + Ex.ToString());

                        is_proc = 2;
                        physicalImg = obj.SourceUrl;
                    }
                    try
                    {


                        // Text values are quote-doubled before going into the SQL. A null field
                        // comes back null, and string.Replace with a null value removes the
                        // placeholder.
                        szSQl = szSQl.Replace("%INT_URL%", EscapeSqlText(obj.SourceUrl));
                        szSQl = szSQl.Replace("%POST_ID%", EscapeSqlText(obj.Data_ID));
                        // is_proc is 0 only if neither branch above set it; every path through the
                        // try or catch sets 1 or 2.
                        szSQl = szSQl.Replace("%IS_PROC%", is_proc.ToString());
                        szSQl = szSQl.Replace("%SOURCE_URL%", EscapeSqlText(physicalImg));
                        szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                        szSQl = szSQl.Replace("%FTDB%", CONF.APP_FT_SCHEMA);
                        szSQl = szSQl.Replace("%AUTO_ID%", EscapeSqlText(obj.Auto_ID));

                        HttpContext.Current.Trace.Warn("DrawImage ,Update strSQL=" + szSQl);

                        // A fresh connection is opened for each call and disposed in finally, even
                        // when ExecCommand throws.
                        DBConn = new DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);
                        HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                        HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                        DBConn.ExecCommand(szSQl);
                        // Audit code "0" with an empty message marks success and runs only if
                        // ExecCommand did not throw. So a failed image followed by a good update
                        // records a 5000 entry and then a 0 entry.
                        SetAuditInfo(obj, "0", "", "0", "0");
                    }
                    catch (Exception ex)
                    {
                        // A failed update is traced and audited with code 5000 and the exception
                        // text, and is not rethrown to the caller.
                        HttpContext.Current.Trace.Warn("DrawImage exp,", ex.ToString());
                        //write to log
                        SetAuditInfo(obj, "5000", ex.ToString(), "0", "0");

                    }
                    finally
                    {
                        if (DBConn != null)
                            DBConn.Dispose();

                    }


                }

        }
        /// <summary>
        /// Same flow as DrawImageFlat, except that the fetch goes through GetB642ByteNew, which
        /// also takes a metadata1 object by ref. The update query uses numbered placeholders: %1%
        /// the source URL, %2% the stored path or fallback, and %3% to %12% the metadata fields.
        /// </summary>
        public void DrawImageFlatNew(MediaPhoto obj)
        {
            HttpContext.Current.Trace.Warn("DrawImageFlatNew ");
            midaLor.Classes.Photos.DistIP Dist = new midaLor.Classes.Photos.DistIP();
            HttpContext.Current.Trace.Warn("obj.TagUpdate= " + obj.TagUpdate);
            // Starts as a new metadata1 whose fields go into the query whatever the fetch left in
            // them, including when the fetch throws.
            metadata1 metadata = new metadata1();
            midaLor.Classes.Photos.IPServiceResponse ipService = null;
            
            string szSQl = CONF.GetQueryFromXML(obj.TagUpdate);
            szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            HttpContext.Current.Trace.Warn("strSQL ", szSQl);

            ImageDraw im = new ImageDraw();
            string physicalImg = "";
            int is_proc = 0;

            DBAccess DBConn = null;
            
            string moduleID = "";
            switch (obj.ModuleID)
            {
                case "1":
                    moduleID = "Facebook";
                    break;
                case "2":
                    moduleID = "Twitter";
                    break;
                case "3":
                    moduleID = "Instagram";
                    break;
                case "16":
                    moduleID = "Vk";
                    break;
                default:
                    moduleID = obj.ModuleID;
                    break;
            }
            if (ConfigurationManager.AppSettings["PhotoDistSave"] == "1")
            {

                HttpContext.Current.Trace.Warn("PhotoDistSave ", ConfigurationManager.AppSettings["PhotoDistSave"]);
                byte[] imageByte = null;
                try
                {
                    // Besides ipService, metadata is passed by ref, and its fields are read into
                    // the query below.
                    imageByte = im.GetB642ByteNew(obj.SourceUrl, obj.Function_ID, ref ipService , ref metadata);

                    HttpContext.Current.Trace.Warn("imageByte ", imageByte.Length.ToString());
                    if (imageByte != null && imageByte.Length > 2)
                    {
                        physicalImg = im.SavePhotoByteFlat(moduleID, obj.Function_ID, imageByte);
                        HttpContext.Current.Trace.Warn("photo ID ", obj.Data_ID);
                        HttpContext.Current.Trace.Warn("physicalImg ", physicalImg);
                        // Same failure test as DrawImageFlat: text containing "Image exception"
                        // means status 2, audit 5000 and the source URL kept.
                        if (physicalImg.Contains("Image exception"))
                        {
                            is_proc = 2;
                            SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                            physicalImg = obj.SourceUrl;
                            Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                            HttpContext.Current.Trace.Warn("Image exception 1 ");
                        }
                        else
                        {
                            Dist.UpdateDistributedIP(ipService, true, obj.Function_ID);
                            HttpContext.Current.Trace.Warn("Image exception 0 ");
                            is_proc = 1;
                        }

                    }
                    else
                    {
                        is_proc = 2;
                        SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                        physicalImg = obj.SourceUrl;
                        Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                        HttpContext.Current.Trace.Warn("Image exception 1 ");

                    }
                    HttpContext.Current.Trace.Warn("DrawImage , physicalImg=" + physicalImg);
                }
                catch (Exception Ex)
                {
                    // Fetch or save exceptions fall back to the source URL with status 2 and no
                    // audit entry, and the update still runs.
                    Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                    HttpContext.Current.Trace.Warn("Image not created: " + Ex.ToString());

                    is_proc = 2;
                    physicalImg = obj.SourceUrl;
                }
                try
                {


                    // The short markers go first. None of %10%, %11% or %12% contains %1% or %2%
                    // as a substring, so replacing those first does not break the longer markers.
                    szSQl = szSQl.Replace("%1%", EscapeSqlText(obj.SourceUrl));
                    szSQl = szSQl.Replace("%IS_PROC%", is_proc.ToString());
                    szSQl = szSQl.Replace("%2%", EscapeSqlText(physicalImg));
                    szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                    szSQl = szSQl.Replace("%FTDB%", CONF.APP_FT_SCHEMA);
                    // Each metadata field is quote-doubled like the URLs; a null field removes its
                    // marker from the text.
                    szSQl = szSQl.Replace("%3%", EscapeSqlText(metadata.Artist));
                    szSQl = szSQl.Replace("%4%", EscapeSqlText(metadata.Copyright));
                    szSQl = szSQl.Replace("%5%", EscapeSqlText(metadata.ExifOffset));
                    szSQl = szSQl.Replace("%6%", EscapeSqlText(metadata.ImageDescription));
                    szSQl = szSQl.Replace("%7%", EscapeSqlText(metadata.Make));
                    szSQl = szSQl.Replace("%8%", EscapeSqlText(metadata.XPAuthor));
                    szSQl = szSQl.Replace("%9%", EscapeSqlText(metadata.XPComment));
                    szSQl = szSQl.Replace("%10%", EscapeSqlText(metadata.XPKeywords));
                    szSQl = szSQl.Replace("%11%", EscapeSqlText(metadata.XPSubject));
                    szSQl = szSQl.Replace("%12%", EscapeSqlText(metadata.XPTitle));


                    HttpContext.Current.Trace.Warn("DrawImage ,Update strSQL=" + szSQl);

                    DBConn = new DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);
                    HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                    HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                    DBConn.ExecCommand(szSQl);
                    // Success is audited only after the update ran without throwing.
                    SetAuditInfo(obj, "0", "", "0", "0");
                }
                catch (Exception ex)
                {
                    HttpContext.Current.Trace.Warn("DrawImage exp,", ex.ToString());
                    //write to log
                    SetAuditInfo(obj, "5000", ex.ToString(), "0", "0");

                }
                finally
                {
                    if (DBConn != null)
                        DBConn.Dispose();

                }


            }

        }


        /// <summary>
        /// Same flow as DrawImageFlat, but the folder name comes from the FBMode, TWMode or
        /// INSTMode settings, and saving uses SavePhotoByte with the post's Data_ID and
        /// Screen_Name. The status and update steps match DrawImageFlat.
        /// </summary>
        public void DrawImage(MediaPhoto obj)
        {
            HttpContext.Current.Trace.Warn("DrawImage ");
            midaLor.Classes.Photos.DistIP Dist = new midaLor.Classes.Photos.DistIP();
            midaLor.Classes.Photos.IPServiceResponse ipService = null;

            string szSQl = CONF.GetQueryFromXML(obj.TagUpdate);
            szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            HttpContext.Current.Trace.Warn("strSQL ", szSQl);

            ImageDraw im = new ImageDraw();
            string physicalImg = "";
            int is_proc = 0;
            DBAccess DBConn = null;
            string moduleID = "";
            // Module ids "1" to "3" read their folder names from configuration, so a missing key
            // gives null. "16" has no case here and is used as given, like any other id.
            switch (obj.ModuleID)
            {
                case "1":
                    moduleID = ConfigurationManager.AppSettings["FBMode"]; 
                    break;
                case "2":
                    moduleID = ConfigurationManager.AppSettings["TWMode"];
                    break;
                case "3":
                    moduleID = ConfigurationManager.AppSettings["INSTMode"];
                    break;
                default:
                    moduleID = obj.ModuleID;
                    break;
            }
            if (ConfigurationManager.AppSettings["PhotoDistSave"] == "1")
                {
                   
                    HttpContext.Current.Trace.Warn("PhotoDistSave ", ConfigurationManager.AppSettings["PhotoDistSave"]);
                    byte[] imageByte = null;
                    try
                    {
                        imageByte = im.GetB642Byte(obj.SourceUrl, obj.Function_ID, ref ipService);

                        HttpContext.Current.Trace.Warn("imageByte ", imageByte.Length.ToString());
                        if (imageByte != null && imageByte.Length > 2)
                        {
                            // TW_TWEETS_SH and YT_FEEDS records use the overload that takes the
                            // function id and Auto_ID where the module folder name goes. Every
                            // other function saves with moduleID.
                            if (obj.Function_ID != FUNC_ID.TW_TWEETS_SH && obj.Function_ID != FUNC_ID.YT_FEEDS)
                                physicalImg = im.SavePhotoByte(moduleID, imageByte, obj.Data_ID, obj.Screen_Name);
                            else
                            {
                                physicalImg = im.SavePhotoByte(obj.Function_ID, imageByte, obj.Auto_ID, obj.Data_ID, obj.Screen_Name);
                            }
                            HttpContext.Current.Trace.Warn("photo ID ", obj.Data_ID);
                            HttpContext.Current.Trace.Warn("physicalImg ", physicalImg);
                            // Failure is signalled by "Image exception" in the returned text; it
                            // gets status 2, audit 5000 and the source URL as the stored path.
                            if (physicalImg.Contains("Image exception"))
                            {
                                is_proc = 2;
                                SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                                physicalImg = obj.SourceUrl;
                                Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                                HttpContext.Current.Trace.Warn("Image exception 1 ");
                            }
                            else
                            {
                                Dist.UpdateDistributedIP(ipService, true, obj.Function_ID);
                                HttpContext.Current.Trace.Warn("Image exception 0 ");
                                is_proc = 1;
                            }

                        }
                        else
                        {
                            is_proc = 2;
                            SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                            physicalImg = obj.SourceUrl;
                            Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                            HttpContext.Current.Trace.Warn("Image exception 1 ");

                        }
                        HttpContext.Current.Trace.Warn("DrawImage , physicalImg=" + physicalImg);
                    }
                    catch (Exception Ex)
                    {
                        // Fetch or save exceptions mark the IP failed and fall back to the source
                        // URL with status 2, and the update still runs.
                        Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                        HttpContext.Current.Trace.Warn("Image not created: " + Ex.ToString());

                        is_proc = 2;
                        physicalImg = obj.SourceUrl;
                    }
                    try
                    {


                        // Uses the same named placeholders as DrawImageFlat, each text value
                        // quote-doubled, with null removing its marker.
                        szSQl = szSQl.Replace("%INT_URL%", EscapeSqlText(obj.SourceUrl));
                        szSQl = szSQl.Replace("%POST_ID%", EscapeSqlText(obj.Data_ID));
                        szSQl = szSQl.Replace("%IS_PROC%", is_proc.ToString());
                        szSQl = szSQl.Replace("%SOURCE_URL%", EscapeSqlText(physicalImg));
                        szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                        szSQl = szSQl.Replace("%FTDB%", CONF.APP_FT_SCHEMA);
                        szSQl = szSQl.Replace("%AUTO_ID%", EscapeSqlText(obj.Auto_ID));

                        HttpContext.Current.Trace.Warn("DrawImage ,Update strSQL=" + szSQl);

                        DBConn = new DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);
                        HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                        HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                        DBConn.ExecCommand(szSQl);
                        // Success is audited only when the update did not throw.
                        SetAuditInfo(obj, "0", "", "0", "0");
                    }
                    catch (Exception ex)
                    {
                        HttpContext.Current.Trace.Warn("DrawImage exp,", ex.ToString());
                        //write to log
                        SetAuditInfo(obj, "5000", ex.ToString(), "0", "0");

                    }
                    finally
                    {
                        if (DBConn != null)
                            DBConn.Dispose();

                    }


                }

        }
        /// <summary>
        /// Combines DrawImage's folder choice and SavePhotoByte calls with DrawImageFlatNew's
        /// metadata fetch and numbered placeholders.
        /// </summary>
        public void DrawImageNew(MediaPhoto obj)
        {
            HttpContext.Current.Trace.Warn("DrawImageNew");
            midaLor.Classes.Photos.DistIP Dist = new midaLor.Classes.Photos.DistIP();
            HttpContext.Current.Trace.Warn("obj.TagUpdate= " + obj.TagUpdate);
            midaLor.Classes.Photos.IPServiceResponse ipService = null;

            string szSQl = CONF.GetQueryFromXML(obj.TagUpdate);
            HttpContext.Current.Trace.Warn("strSQL ", szSQl);
            // Unlike the other three methods, the trace above shows the query before %FTSM% is
            // replaced.
            szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
            metadata1 metadata = new metadata1();

            ImageDraw im = new ImageDraw();
            string physicalImg = "";
            int is_proc = 0;
    

            DBAccess DBConn = null;
            string moduleID = "";
            switch (obj.ModuleID)
            {
                case "1":
                    moduleID = ConfigurationManager.AppSettings["FBMode"];
                    break;
                case "2":
                    moduleID = ConfigurationManager.AppSettings["TWMode"];
                    break;
                case "3":
                    moduleID = ConfigurationManager.AppSettings["INSTMode"];
                    break;
                default:
                    moduleID = obj.ModuleID;
                    break;
            }
            if (ConfigurationManager.AppSettings["PhotoDistSave"] == "1")
            {

                HttpContext.Current.Trace.Warn("PhotoDistSave ", ConfigurationManager.AppSettings["PhotoDistSave"]);
                byte[] imageByte = null;
                try
                {
                    // Fills ipService and metadata by ref for use in UpdateDistributedIP and the
                    // query below.
                    imageByte = im.GetB642ByteNew(obj.SourceUrl, obj.Function_ID, ref ipService , ref metadata);

                    HttpContext.Current.Trace.Warn("imageByte ", imageByte.Length.ToString());
                    if (imageByte != null && imageByte.Length > 2)
                    {
                        // Same split as DrawImage: TW_TWEETS_SH and YT_FEEDS save with the
                        // function id and Auto_ID, and the rest save under moduleID.
                        if (obj.Function_ID != FUNC_ID.TW_TWEETS_SH && obj.Function_ID != FUNC_ID.YT_FEEDS)
                            physicalImg = im.SavePhotoByte(moduleID, imageByte, obj.Data_ID, obj.Screen_Name);
                        else
                        {
                            physicalImg = im.SavePhotoByte(obj.Function_ID, imageByte, obj.Auto_ID,obj.Data_ID, obj.Screen_Name);
                        }
                        HttpContext.Current.Trace.Warn("photo ID ", obj.Data_ID);
                        HttpContext.Current.Trace.Warn("physicalImg ", physicalImg);
                        // The returned text is checked for "Image exception"; that case gets
                        // status 2, audit 5000 and the source URL kept.
                        if (physicalImg.Contains("Image exception"))
                        {
                            is_proc = 2;
                            SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                            physicalImg = obj.SourceUrl;
                            Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                            HttpContext.Current.Trace.Warn("Image exception 1 ");
                        }
                        else
                        {
                            Dist.UpdateDistributedIP(ipService, true, obj.Function_ID);
                            HttpContext.Current.Trace.Warn("Image exception 0 ");
                            is_proc = 1;
                        }

                    }
                    else
                    {
                        is_proc = 2;
                        SetAuditInfo(obj, "5000", physicalImg, "0", "0");
                        physicalImg = obj.SourceUrl;
                        Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                        HttpContext.Current.Trace.Warn("Image exception 1 ");

                    }
                    HttpContext.Current.Trace.Warn("DrawImage , physicalImg=" + physicalImg);
                }
                catch (Exception Ex)
                {
                    // Exceptions fall back to the source URL with status 2 and no audit entry, and
                    // the update below still runs.
                    Dist.UpdateDistributedIP(ipService, false, obj.Function_ID);
                    HttpContext.Current.Trace.Warn("Image not created: " + Ex.ToString());

                    is_proc = 2;
                    physicalImg = obj.SourceUrl;
                }
                try
                {


                    // %1% and %2% are replaced before %10% to %12%, which is safe because neither
                    // is a substring of those longer markers.
                    szSQl = szSQl.Replace("%1%", EscapeSqlText(obj.SourceUrl));
                    szSQl = szSQl.Replace("%IS_PROC%", is_proc.ToString());
                    szSQl = szSQl.Replace("%2%", EscapeSqlText(physicalImg));
                    szSQl = szSQl.Replace("%FTSM%", CONF.APP_FTSM_SCHEMA);
                    szSQl = szSQl.Replace("%FTDB%", CONF.APP_FT_SCHEMA);
                    szSQl = szSQl.Replace("%3%", EscapeSqlText(metadata.Artist));
                    szSQl = szSQl.Replace("%4%", EscapeSqlText(metadata.Copyright));
                    szSQl = szSQl.Replace("%5%", EscapeSqlText(metadata.ExifOffset));
                    szSQl = szSQl.Replace("%6%", EscapeSqlText(metadata.ImageDescription));
                    szSQl = szSQl.Replace("%7%", EscapeSqlText(metadata.Make));
                    szSQl = szSQl.Replace("%8%", EscapeSqlText(metadata.XPAuthor));
                    szSQl = szSQl.Replace("%9%", EscapeSqlText(metadata.XPComment));
                    szSQl = szSQl.Replace("%10%", EscapeSqlText(metadata.XPKeywords));
                    szSQl = szSQl.Replace("%11%", EscapeSqlText(metadata.XPSubject));
                    szSQl = szSQl.Replace("%12%", EscapeSqlText(metadata.XPTitle));

                    HttpContext.Current.Trace.Warn("DrawImage ,Update strSQL=" + szSQl);

                    DBConn = new DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);
                    HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                    HttpContext.Current.Trace.Warn("strSQL " + szSQl);
                    DBConn.ExecCommand(szSQl);
                    // Audit code "0" is written only after ExecCommand succeeds, so a failure
                    // branch above followed by a good update records both a 5000 entry and a 0
                    // entry.
                    SetAuditInfo(obj, "0", "", "0", "0");
                }
                catch (Exception ex)
                {
                    HttpContext.Current.Trace.Warn("DrawImage exp,", ex.ToString());
                    //write to log
                    SetAuditInfo(obj, "5000", ex.ToString(), "0", "0");

                }
                finally
                {
                    if (DBConn != null)
                        DBConn.Dispose();

                }


            }

        }
    }
}
